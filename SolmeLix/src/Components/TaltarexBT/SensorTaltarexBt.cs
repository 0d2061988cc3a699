/*
 * Turns a sensor's stored configuration into a channel list and a table of bit positions, then
 * uses that table to split each incoming frame into per-channel samples. LoadConfiguration must
 * run before ParseFrames, because it fills Chans, ByteBoundaryList and SampleNum and sets the
 * fault-log flag that picks how ParseFrames reads a frame. Each ByteBoundary records where one
 * sample's bits start and end in the frame, the sample's bit width, the width it is scaled to, and
 * the index in Chans of the channel that receives it. The three subclasses differ only in the
 * argument they pass when choosing a default sample mode at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolmeLix.Channels;
using SolmeLix.Configurations;
using SolmeLix.Configurations.Component;
using SolmeLix.Frames;
using SolmeLix.Utils;
using SolmeLix.Channels.BT;
using SolmeLix.Utils.TaltarexBt;
using SolmeLix.Exceptions;

namespace SolmeLix.Components.TaltarexBT
{
    class NamespaceDoc
    {
        // just to make doxygen happy.
    }

    /// <summary>
    /// Taltarex BT sensor
    /// </summary>
    public class SensorTaltarexBt : Component
    {
        #region Class properties and variables

        /// <summary>
        /// The Default Mode used, may not be used in actual mode
        /// </summary>
        public int DefaultMode;
        /// <summary>
        /// The Friendly name of this Sensor
        /// </summary>
        public string Name;

        /// <summary>
        /// Gets the channel list as the derived type, ChannelBt
        /// </summary>
        public List<ChannelBt> BtChannels
        {
            get
            {
                // Cast throws InvalidCastException as soon as it reaches a channel that is not a
                // ChannelBt. ToList builds a new list on every call, so adding to or removing from
                // the result leaves Chans unchanged.
                return Chans.Cast<ChannelBt>().ToList();
            }
        }
        /// <summary>
        /// Gets the generic Sensor Configuration object of derived type BTCompConfig
        /// </summary>
        public BTCompConfig Configuration
        {
            get
            {
                // Returns null when InternalConfiguration holds anything other than a
                // BTCompConfig.
                return InternalConfiguration as BTCompConfig;
            }
        }

        /// <summary>
        /// Gets the Taltarex BT specific component's properties
        /// </summary>
        public TaltarexBtProperties Properties
        {
            get
            {
                // Returns null when InternalProperties holds anything other than a
                // TaltarexBtProperties.
                return InternalProperties as TaltarexBtProperties;
            }
            set
            {
                InternalProperties = value;
            }
        }

        /// <summary>
        /// How many samples are available in this sensor for collecting.
        /// </summary>
        internal int SampleNum;

        /// <summary>
        /// LoadConfiguration sets this. When it is true, ParseFrames treats every frame as one
        /// fault-log record for Chans[0] and never reads ByteBoundaryList.
        /// </summary>
        internal bool mIsFaultLogEnabled;

        /// <summary>
        /// Holds one entry per sample slot of a frame, in the order the slots appear. ParseFrames
        /// walks the first SampleNum entries, so LoadConfiguration keeps SampleNum equal to the
        /// number of entries it adds here.
        /// </summary>
        internal List<ByteBoundary> ByteBoundaryList;

        private bool mIsIdentifying; // a flag indicating that the sensor has been instructed to identify itself
        internal bool IsIdentifying
        {
            get { return mIsIdentifying; }
            set
            {
                mIsIdentifying = value;
            }
        }

        #endregion
        /// <summary>
        /// CTOR
        /// </summary>
        public SensorTaltarexBt(Guid id, string name) :
            base(id)
        {
            State = SelectionState.Available;
            Name = name;
            Chans = new List<Channel>();
            mIsIdentifying = false;

            // Properties and configuration are created here so that subclass constructors, which
            // run after this one, can call Configuration without getting null.
            Properties = new TaltarexBtProperties();
            InternalConfiguration = new BTCompConfig();

        }

        #region Class Overrides
        /// <summary>
        /// Configuration is no longer loaded
        /// </summary>
        internal override void UnloadConfiguration()
        {
            // Only the channel list is emptied. ByteBoundaryList, SampleNum and the fault-log flag
            // keep their values until the next LoadConfiguration replaces them.
            Chans.Clear();
        }

        /// <summary>
        /// Build channel list from available channels on sensor
        /// </summary>
        internal override void LoadConfiguration()
        {
            // Despite its name, this counts sample slots, not bits: each block adds exactly as
            // many as it adds boundaries, and the total becomes SampleNum.
            int TotalBitNum = 0;
            // Running bit position in the frame. Each sample advances it by its size, and each
            // block first rounds it up to a whole byte.
            int CumulativeBitNumOfChan = 0;
            // Target width handed to each ByteBoundary. ParseFrames shifts every raw sample to
            // this many bits.
            int RemBsBitNumOfChan = 0;
            // Index in Chans of the next channel to be added. It grows by the number of channels
            // each block adds, so before every block it equals Chans.Count.
            int nextByteInx = 0;
            int nextBsInx = 0;
            Chans = new List<Channel>();

            ByteBoundaryList = new List<ByteBoundary>();

            BTCompConfig btConfig = this.Configuration as BTCompConfig;


            // An unavailable component fails before any channel is built, which leaves Chans and
            // ByteBoundaryList empty.
            if (!btConfig.IsComponentAvailable())
            {
                throw new ComponentException("Sensor Inappropriate Configuration, Re-Config Sensors");
            }
            else
            {
                //if the fault log is enabled, there is only one chann for it, then we are done
                if (btConfig.IsFaultLogEnabled)
                {
                    // A fault-log configuration gets a single channel and no boundaries. On that
                    // path ParseFrames reads neither ByteBoundaryList nor SampleNum.
                    Chans.Add(new ChannelBtFaultLog(1, 16, btConfig.FrameIntervalAsSeconds, btConfig.GPIO));
                    SampleNum = 1;
                    mIsFaultLogEnabled = true;
                    return;
                }
                else
                {
                    mIsFaultLogEnabled = false;
                    // Here i indexes the configuration entries, while the Chans index is
                    // nextByteInx. The two differ once a channel has been skipped or multiplexed.
                    for (int i = 0; i < btConfig.NumChannels; ++i)
                    {
                        // An unavailable source channel adds no channel and takes no bit space, so
                        // later channels move forward both in Chans and in the frame.
                        if (!btConfig.IsChannelAvailable(i))
                        {
                            continue;
                        }

                        // Rounds the bit position up to the next multiple of 8, so each source
                        // channel's data starts on a byte. For example, 12 becomes 12/8+1 = 2
                        // bytes, then 16 bits, while 16 stays 16. This happens once per source
                        // channel, not once per multiplexed copy.
                        CumulativeBitNumOfChan = (CumulativeBitNumOfChan % 8 == 0) ? (CumulativeBitNumOfChan / 8) : ((CumulativeBitNumOfChan / 8) + 1);
                        CumulativeBitNumOfChan *= 8;

                        // Each multiplexed copy becomes its own channel, with its own run of
                        // sample slots placed directly after the previous copy's bits.
                        for (int j = 0; j < btConfig.GetChanMultiplex(i); j++)
                        {
                            // The operation type picks the channel class and the width raw samples
                            // are scaled to: 16 bits for types 0 and 1, 32 for RMS, and the sample
                            // size itself for median frequency, which therefore needs no shift.
                            // Any other type throws a plain Exception, and channels added earlier
                            // stay in Chans.
                            switch (btConfig.GetChanOperationType(i))
                            {
                                //EMG
                                case 0:
                                    Chans.Add(new ChannelBtEmg(btConfig.GetChanSamplingRateValue(i), (int)btConfig.GetChanSamplingSize(i), btConfig.FrameIntervalAsSeconds, btConfig.GPIO));
                                    RemBsBitNumOfChan = 16;
                                    nextBsInx = 32768;
                                    break;
                                //Arithmetic Mean
                                case 1:
                                    Chans.Add(new ChannelBtArithmeticMean(btConfig.GetChanOperateUpdateRate(i), btConfig.GetChanSamplingSize(i), btConfig.FrameIntervalAsSeconds, btConfig.GPIO));
                                    RemBsBitNumOfChan = 16;
                                    nextBsInx = 0;
                                    break;
                                //RMS
                                case 2:
                                    Chans.Add(new ChannelBtRMS(btConfig.GetChanOperateUpdateRate(i), btConfig.GetChanSamplingSize(i), btConfig.FrameIntervalAsSeconds, btConfig.GPIO));
                                    RemBsBitNumOfChan = 32;
                                    nextBsInx = 0;
                                    break;
                                //Median Frequency
                                case 3:
                                    Chans.Add(new ChannelBtMedianFrequency(btConfig.GetChanOperateUpdateRate(i), btConfig.GetChanSamplingSize(i), btConfig.FrameIntervalAsSeconds, btConfig.GPIO, btConfig.GetChanOperateWindowSize(i), btConfig.GetChanSamplingRateValue(i)));
                                    RemBsBitNumOfChan = btConfig.GetChanSamplingSize(i);
                                    nextBsInx = 0;
                                    break;
                                default:
                                    throw new Exception("Invalid Channel Operation Type ");
                            }

                            // Operated channels deliver their update-rate count of samples per
                            // frame and raw ones their sampling-rate count. The same number goes
                            // into TotalBitNum and into the loop below, which keeps the two in
                            // step.
                            int smpNum = btConfig.IsChanOperated(i) ? btConfig.GetChanOperateUpdateRate(i) : btConfig.GetChanSamplingRateValue(i);
                            TotalBitNum += smpNum;
                            for (int j1 = 0; j1 < smpNum; j1++)
                            {
                                // Worked example with the position at 16 and a 12-bit sample:
                                // begin byte 2 at offset 0, the position moves to 28, the last bit
                                // is bit 27, so the end is byte 3 at offset 3. Offsets count from
                                // the most significant bit, which is how ParseFrames masks and
                                // shifts them.
                                Int32 bytIdx = CumulativeBitNumOfChan / 8; ;
                                Int32 bsIdx = CumulativeBitNumOfChan % 8; ;
                                CumulativeBitNumOfChan += btConfig.GetChanSamplingSize(i);
                                Int32 c_byteIdx = (CumulativeBitNumOfChan - 1) / 8;
                                Int32 c_bsIdx = (CumulativeBitNumOfChan - 1) % 8;

                                ByteBoundary newBoundary = new ByteBoundary(bytIdx, bsIdx, c_byteIdx, c_bsIdx, btConfig.GetChanSamplingSize(i), RemBsBitNumOfChan, nextBsInx, nextByteInx);

                                ByteBoundaryList.Add(newBoundary);
                            }

                            // One channel was added for this copy, so the channel index advances
                            // by one.
                            nextByteInx++;
                        }
                    }
                   

                    // Acc
                    if (btConfig.IsAccEnabled)
                    {
                        // Acceleration is laid out as AccSampleRate groups of three slots, one per
                        // axis channel. Like every block, it starts byte-aligned and is scaled to
                        // 16 bits.
                        CumulativeBitNumOfChan = (CumulativeBitNumOfChan % 8 == 0) ? (CumulativeBitNumOfChan / 8) : ((CumulativeBitNumOfChan / 8) + 1);
                        CumulativeBitNumOfChan *= 8;

                        RemBsBitNumOfChan = 16;
                        nextBsInx = 0;

                        int accsmpNum = btConfig.AccSampleRate;
                        TotalBitNum += accsmpNum * 3;

                        Chans.Add(new ChannelBtImAcc(btConfig.AccSampleRate, btConfig.AccSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.AccRange, btConfig.AccSelfTest));
                        Chans.Add(new ChannelBtImAcc(btConfig.AccSampleRate, btConfig.AccSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.AccRange, btConfig.AccSelfTest));
                        Chans.Add(new ChannelBtImAcc(btConfig.AccSampleRate, btConfig.AccSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.AccRange, btConfig.AccSelfTest));

                        for (int j1 = 0; j1 < accsmpNum * 3; j1++)
                        {
                            Int32 bytIdx = CumulativeBitNumOfChan / 8; ;
                            Int32 bsIdx = CumulativeBitNumOfChan % 8; ;
                            CumulativeBitNumOfChan += btConfig.AccSampleSize;
                            Int32 c_byteIdx = (CumulativeBitNumOfChan - 1) / 8;
                            Int32 c_bsIdx = (CumulativeBitNumOfChan - 1) % 8;

                            // j1 % 3 sends the slots to the three axis channels in turn: slots 0,
                            // 3 and 6 go to the first, 1, 4 and 7 to the second, and 2, 5 and 8 to
                            // the third.
                            ByteBoundary newBoundary = new ByteBoundary(bytIdx, bsIdx, c_byteIdx, c_bsIdx, btConfig.AccSampleSize, RemBsBitNumOfChan, nextBsInx, nextByteInx + j1 % 3);

                            ByteBoundaryList.Add(newBoundary);
                        }

                        // Three channels were added for this block.
                        nextByteInx += 3;
                    }

                    // Gyro
                    if (btConfig.IsGyroEnabled)
                    {
                        // Uses the same interleaved three-axis layout as acceleration, with the
                        // gyro rate and size.
                        CumulativeBitNumOfChan = (CumulativeBitNumOfChan % 8 == 0) ? (CumulativeBitNumOfChan / 8) : ((CumulativeBitNumOfChan / 8) + 1);
                        CumulativeBitNumOfChan *= 8;

                        RemBsBitNumOfChan = 16;
                        nextBsInx = 0;

                        int gyroSmpNum = btConfig.GyroSampleRate;
                        TotalBitNum += gyroSmpNum * 3;

                        Chans.Add(new ChannelBtImGyro(btConfig.GyroSampleRate, btConfig.GyroSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.GyroRange, btConfig.GyroSelfTest));
                        Chans.Add(new ChannelBtImGyro(btConfig.GyroSampleRate, btConfig.GyroSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.GyroRange, btConfig.GyroSelfTest));
                        Chans.Add(new ChannelBtImGyro(btConfig.GyroSampleRate, btConfig.GyroSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.GyroRange, btConfig.GyroSelfTest));

                        for (int j1 = 0; j1 < gyroSmpNum * 3; j1++)
                        {
                            Int32 bytIdx = CumulativeBitNumOfChan / 8; ;
                            Int32 bsIdx = CumulativeBitNumOfChan % 8; ;
                            CumulativeBitNumOfChan += btConfig.GyroSampleSize;
                            Int32 c_byteIdx = (CumulativeBitNumOfChan - 1) / 8;
                            Int32 c_bsIdx = (CumulativeBitNumOfChan - 1) % 8;

                            ByteBoundary newBoundary = new ByteBoundary(bytIdx, bsIdx, c_byteIdx, c_bsIdx, btConfig.GyroSampleSize, RemBsBitNumOfChan, nextBsInx, nextByteInx + j1 % 3);

                            ByteBoundaryList.Add(newBoundary);
                        }

                        nextByteInx += 3;
                    }

                    if (btConfig.IsMagEnabled)
                    {
                        // Uses the same interleaved three-axis layout as acceleration, with the
                        // magnetometer rate and size.
                        CumulativeBitNumOfChan = (CumulativeBitNumOfChan % 8 == 0) ? (CumulativeBitNumOfChan / 8) : ((CumulativeBitNumOfChan / 8) + 1);
                        CumulativeBitNumOfChan *= 8;

                        RemBsBitNumOfChan = 16;
                        nextBsInx = 0;

                        int magSmpNum = btConfig.MagSampleRate;
                        TotalBitNum += magSmpNum * 3;

                        Chans.Add(new ChannelBtImMag(btConfig.MagSampleRate, btConfig.MagSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.MagSelfTest));
                        Chans.Add(new ChannelBtImMag(btConfig.MagSampleRate, btConfig.MagSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.MagSelfTest));
                        Chans.Add(new ChannelBtImMag(btConfig.MagSampleRate, btConfig.MagSampleSize, btConfig.FrameIntervalAsSeconds, btConfig.MagSelfTest));

                        for (int j1 = 0; j1 < magSmpNum * 3; j1++)
                        {
                            Int32 bytIdx = CumulativeBitNumOfChan / 8; ;
                            Int32 bsIdx = CumulativeBitNumOfChan % 8; ;
                            CumulativeBitNumOfChan += btConfig.MagSampleSize;
                            Int32 c_byteIdx = (CumulativeBitNumOfChan - 1) / 8;
                            Int32 c_bsIdx = (CumulativeBitNumOfChan - 1) % 8;

                            ByteBoundary newBoundary = new ByteBoundary(bytIdx, bsIdx, c_byteIdx, c_bsIdx, btConfig.MagSampleSize, RemBsBitNumOfChan, nextBsInx, nextByteInx + j1 % 3);

                            ByteBoundaryList.Add(newBoundary);
                        }

                        nextByteInx += 3;
                    }

                    if (btConfig.IsOrientationEnabled)
                    {
                        // Orientation adds four orientation channels plus one accuracy channel and
                        // lays out groups of five slots, routed to those five channels in order,
                        // with a 32-bit target width.
                        CumulativeBitNumOfChan = (CumulativeBitNumOfChan % 8 == 0) ? (CumulativeBitNumOfChan / 8) : ((CumulativeBitNumOfChan / 8) + 1);
                        CumulativeBitNumOfChan *= 8;

                        RemBsBitNumOfChan = 32;
                        nextBsInx = 0;

                        int orientationSmpNum = btConfig.OrientationSampleRate;
                        TotalBitNum += orientationSmpNum * 5;

                        Chans.Add(new ChannelBtImOrientation(btConfig.OrientationSampleRate, btConfig.OrientationSampleSize, btConfig.FrameIntervalAsSeconds));
                        Chans.Add(new ChannelBtImOrientation(btConfig.OrientationSampleRate, btConfig.OrientationSampleSize, btConfig.FrameIntervalAsSeconds));
                        Chans.Add(new ChannelBtImOrientation(btConfig.OrientationSampleRate, btConfig.OrientationSampleSize, btConfig.FrameIntervalAsSeconds));
                        Chans.Add(new ChannelBtImOrientation(btConfig.OrientationSampleRate, btConfig.OrientationSampleSize, btConfig.FrameIntervalAsSeconds));
                        Chans.Add(new ChannelBtImOrientationAccuracy(btConfig.OrientationAccuracySampleRate,  btConfig.FrameIntervalAsSeconds));
                        for (int j1 = 0; j1 < orientationSmpNum * 5; j1++)
                        {
                            Int32 bytIdx = CumulativeBitNumOfChan / 8; ;
                            Int32 bsIdx = CumulativeBitNumOfChan % 8; ;

                            // Every fifth slot advances the bit position by the accuracy sample
                            // size instead of the orientation size. For example, with sizes 32 and
                            // 8, each group spans 4*32+8 = 136 bits.
                            CumulativeBitNumOfChan += (j1 % 5) == 4 ? btConfig.OrientationAccuracySampleSize : btConfig.OrientationSampleSize;

                            Int32 c_byteIdx = (CumulativeBitNumOfChan - 1) / 8;
                            Int32 c_bsIdx = (CumulativeBitNumOfChan - 1) % 8;

                            ByteBoundary newBoundary = new ByteBoundary(bytIdx, bsIdx, c_byteIdx, c_bsIdx, btConfig.OrientationSampleSize, RemBsBitNumOfChan, nextBsInx, nextByteInx + j1 % 5);

                            ByteBoundaryList.Add(newBoundary);
                        }

                        // Five channels were added for this block.
                        nextByteInx += 5;
                    }
                }

            }
             

            // On this path SampleNum equals the number of boundaries added, because every block
            // adds the same count to TotalBitNum as it adds entries.
            SampleNum = TotalBitNum;
        }

        /// <summary>
        /// This method parses incoming Taltarex BT frames into samples.
        /// It uses the TaltarexBtConfig class to get the configuration information stored in the component.
        /// </summary>
        internal override void ParseFrames(FwFrame f)
        {
            byte[] rcvBytes; // For getting the raw bytes
            // The frame must be a BtFrame. Otherwise the as-cast yields null and reading ByteBuff
            // on the next line throws NullReferenceException.
            BtFrame btFrame = (f as BtFrame); // Get current frame

            rcvBytes = btFrame.ByteBuff; // Retrieve packet data

            // Grab full BT configuration to be used to properly unbuild frames.
            TaltarexBTConfig btConfig = PortableIoc.Instance.Resolve<TaltarexBTConfig>("");

            // Each fault-log frame adds exactly one placeholder sample of 0 to Chans[0]. The
            // record's contents go only to the trace.
            if (mIsFaultLogEnabled)
            {
                if (btFrame.DroppedFrame)
                { 
                    Chans[0].AddSample(0);
                    Chans[0].AddLostFrameFlag(true);
                }
                else
                {
                    // A received fault record must be exactly 56 bytes: six 4-byte fields at
                    // offsets 0 to 20, followed by a 32-byte name at offset 24 (24 + 32 = 56).
                    if (rcvBytes.Length != 56)
                    {
                        throw new Exception("FaultLog Frame Size Wrong");
                    }
                    byte[] Cumulative_on_time = new byte[4];
                    byte[] Fault_identifier_value = new byte[4];
                    byte[] Program_counter = new byte[4];
                    byte[] Fault_information = new byte[4];
                    byte[] Error_Code = new byte[4];
                    byte[] Line_Number = new byte[4];
                    byte[] File_Name = new byte[32];

                    System.Array.Copy(rcvBytes, 0, Cumulative_on_time, 0, 4);
                    System.Array.Copy(rcvBytes, 4, Fault_identifier_value, 0, 4);
                    System.Array.Copy(rcvBytes, 8, Program_counter, 0, 4);
                    System.Array.Copy(rcvBytes, 12, Fault_information, 0, 4);
                    System.Array.Copy(rcvBytes, 16, Error_Code, 0, 4);
                    System.Array.Copy(rcvBytes, 20, Line_Number, 0, 4);
                    System.Array.Copy(rcvBytes, 24, File_Name, 0, 32);

                    ApiTrace.Message("FaultLog Frame #{0}", btFrame.FrameNumber);
                    ApiTrace.Message("Cumulative on time:{0}", TaltarexBTUtils.GetLittleEndianIntegerFrom4ByteArray(Cumulative_on_time, 0));
                    ApiTrace.Message("Fault identifier:{0}", TaltarexBTUtils.GetLittleEndianIntegerFrom4ByteArray(Fault_identifier_value, 0));
                    ApiTrace.Message("Program counter:{0}", TaltarexBTUtils.GetLittleEndianIntegerFrom4ByteArray(Program_counter, 0));
                    ApiTrace.Message("Fault information:{0}", TaltarexBTUtils.GetLittleEndianIntegerFrom4ByteArray(Fault_information, 0));
                    ApiTrace.Message("Error code:{0}", TaltarexBTUtils.GetLittleEndianIntegerFrom4ByteArray(Error_Code, 0));
                    ApiTrace.Message("Line number:{0}", TaltarexBTUtils.GetLittleEndianIntegerFrom4ByteArray(Line_Number, 0));
                    // All 32 name bytes are decoded, so any zero padding stays in the traced
                    // string as NUL characters.
                    ApiTrace.Message("File name:{0}", Encoding.UTF8.GetString(File_Name, 0, 32));

                    Chans[0].AddSample(0);
                    Chans[0].AddLostFrameFlag(false);
                }
            }
            else
            {
                // In Emg mode every boundary is read from the frame. In Simulate mode only the
                // first 13 bytes are used. Any other EOS value adds no samples.
                if (btConfig.EOS == EmgOrSimulate.Emg)
                {
                    for (int i = 0; i < SampleNum; i++)
                    {
                        // Boundary i and the channel at its ChannelIndex both come from
                        // LoadConfiguration, so the frame layout must match the configuration that
                        // was loaded.
                        ByteBoundary currBoundary = ByteBoundaryList[i];

                        long tempvalue = 0;
                        if (!btFrame.DroppedFrame)
                        {
                            // Gathers the bytes from BeginIndex to EndIndex, most significant
                            // first. The first byte is masked with 0xff >> BeginOffset to drop
                            // bits that belong to the previous sample, and every byte except the
                            // last is followed by an 8-bit left shift.
                            int j = currBoundary.BeginIndex;
                            for (; j != currBoundary.EndIndex; j++)
                            {

                                if (j == currBoundary.BeginIndex)
                                {
                                    tempvalue += (rcvBytes[j] & (0xff >> currBoundary.BeginOffset));
                                    tempvalue <<= 8;
                                }
                                else
                                {
                                    tempvalue += rcvBytes[j];
                                    tempvalue <<= 8;
                                }
                            }

                            // When the sample lies within a single byte, the loop above did
                            // nothing, so the mask is applied here instead.
                            if (j == currBoundary.BeginIndex)
                            {
                                tempvalue += (rcvBytes[j] & (0xff >> currBoundary.BeginOffset));

                            }
                            else
                            {
                                tempvalue += rcvBytes[j];
                            }

                            // Shifting right by 7 - EndOffset drops the bits after the sample's
                            // last bit. Example: a 12-bit sample from byte 2 offset 0 to byte 3
                            // offset 3 gives (b2 << 8) + b3, and shifting right by 4 leaves the 12
                            // sample bits.
                            tempvalue >>= (8 - 1 - currBoundary.EndOffset);

                            // Scales the raw value to the boundary's target width. A 12-bit sample
                            // with a 16-bit target is shifted left by 4; a sample wider than its
                            // target loses low bits instead.
                            if (currBoundary.NativeSize >= currBoundary.SampleSize)
                            {
                                tempvalue <<= currBoundary.NativeSize - currBoundary.SampleSize;
                            }
                            else
                            {
                                tempvalue >>= currBoundary.SampleSize - currBoundary.NativeSize;
                            }

                            Chans[currBoundary.ChannelIndex].AddSample(tempvalue);
                            Chans[currBoundary.ChannelIndex].AddLostFrameFlag(false);
                        }
                        else
                        {
                            // A dropped frame still adds one zero sample with a lost-frame flag
                            // per slot, so each channel gets its usual number of samples for the
                            // frame.
                            Chans[currBoundary.ChannelIndex].AddSample(0);
                            Chans[currBoundary.ChannelIndex].AddLostFrameFlag(true);
                        }
                    }
                }
                else if (btConfig.EOS == EmgOrSimulate.Simulate)
                {
                    // Simulate mode feeds each of the first 13 raw bytes as a sample into
                    // Chans[0], but only when that channel is a ChannelBtDebug. Otherwise the
                    // null-conditional calls add nothing.
                    for (int i = 0; i < 13; i++)
                    {
                        if (!btFrame.DroppedFrame)
                        {
                            (Chans[0] as ChannelBtDebug)?.AddSample(rcvBytes[i]);
                            (Chans[0] as ChannelBtDebug)?.AddLostFrameFlag(false);
                        }
                        else
                        {
                            (Chans[0] as ChannelBtDebug)?.AddSample(0);
                            (Chans[0] as ChannelBtDebug)?.AddLostFrameFlag(true);
                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Describes one sample slot in a frame and is never changed after construction. It holds the
    /// begin and end byte indices, bit offsets counted from the most significant bit, the sample's
    /// bit width, the target width, a native offset and the index in the sensor's channel list that
    /// receives the value.
    /// </summary>
    internal class ByteBoundary
    {
        private int mBeginByteIndex;
        private int mBeginByteOffset;
        private int mEndByteIndex;
        private int mEndByteOffset;

        private int mChannelIndex;
        

        // sample size
        private int mSampleSize;

        // native size
        private int mNativeSize;

        // native offset
        private int mNativeOffset;

        /// <summary>
        /// Arguments, in order: begin byte, begin bit offset, end byte, end bit offset, sample
        /// width, target width, native offset and channel index. LoadConfiguration passes them in
        /// this order.
        /// </summary>
        public ByteBoundary(int bi, int bo, int ei, int eo, int size, int ns, int no, int ch)
        {
            mBeginByteIndex = bi;
            mBeginByteOffset = bo;
            mEndByteIndex = ei;
            mEndByteOffset = eo;
            mSampleSize = size;
            mNativeSize = ns;
            mNativeOffset = no;
            mChannelIndex = ch;
        }

        internal int NativeSize
        {
            get
            {
                return mNativeSize;
            }
        }
        internal int NativeOffset
        {
            get
            {
                return mNativeOffset;
            }
        }
        internal int BeginIndex
        {
            get
            {
                return mBeginByteIndex;
            }
        }
        internal int BeginOffset
        {
            get
            {
                return mBeginByteOffset;
            }
        }
        internal int EndIndex
        {
            get
            {
                return mEndByteIndex;
            }
        }
        internal int EndOffset
        {
            get
            {
                return mEndByteOffset;
            }
        }
        public int SampleSize
        {
            get
            {
                return mSampleSize;
            }
        }

        public int ChannelIndex
        {
            get
            {
                return mChannelIndex;
            }
        }
    }

    /// <summary>
    /// Sets its default sample mode through the BTCompConfig created by the base constructor, then
    /// loads that mode's information. It passes the same argument as SensorTaltarexBtType16.
    /// </summary>
    public class SensorTaltarexBtType17 : SensorTaltarexBt
    {
        public SensorTaltarexBtType17(Guid id, string name) : base(id, name)
        {
            DefaultMode = Configuration.PopulateSampleModes("16");
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }

    public class SensorTaltarexBtType16 : SensorTaltarexBt
    {
        public SensorTaltarexBtType16(Guid id, string name) : base(id, name)
        {
            DefaultMode = Configuration.PopulateSampleModes("16");
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }

    /// <summary>
    /// Differs from the other two subclasses only in the argument passed to PopulateSampleModes.
    /// </summary>
    internal class SensorTaltarexBtType18 : SensorTaltarexBt
    {
        public SensorTaltarexBtType18(Guid id, string name) : base(id, name)
        {
            DefaultMode = Configuration.PopulateSampleModes("14");
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }

}
