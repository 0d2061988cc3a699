/*
 * Models an RF sensor whose channels and frame bit layout come from the attributes of its current
 * sample mode. LoadConfiguration creates channels group by group (four analog groups, then
 * accelerometer, gyroscope, magnetometer and orientation) and then walks them in list order to
 * build one ByteBoundary per sample, tracking a running bit offset. ParseFrames walks the same
 * channels with a single cursor into that boundary list and pulls each sample's bits out of the
 * frame bytes, so it depends on LoadConfiguration having run and on both walks visiting channels
 * in the same order. Trigger handling reads and sets static flags on TaltarexRfDataSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolmeLix.Channels.Taltarex;
using SolmeLix.Configurations;
using SolmeLix.Configurations.Component;
using SolmeLix.DataSources;
using SolmeLix.Exceptions;
using SolmeLix.Frames;
using SolmeLix.Utils;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Contracts;

namespace SolmeLix.Components.TaltarexRf
{
    /// <summary>
    /// Properties and Configuration are typed views over the base component's InternalProperties
    /// and InternalConfiguration; both constructors create fresh instances of each.
    /// </summary>
    public class SensorTaltarexRf : Component, ITaltarexRfComponent
    {

        /// <summary>
        /// Holds the array passed to the constructor, or a single -1 entry when the id-only
        /// constructor is used.
        /// </summary>
        public int[] Slots;

        /// <summary>
        /// Starts at -1; nothing in this class assigns it.
        /// </summary>
        public int PairNumber = -1;
        /// <summary>
        /// Letter counter for GetAnalogChannelName; it starts at 0, so the first name ends in 'A'.
        /// </summary>
        private int AnalogChannelIndex;

        /// <summary>
        /// One entry per sample slot of a frame, in the order ParseFrames consumes them;
        /// LoadConfiguration replaces it with a new list each time.
        /// </summary>
        internal List<ByteBoundary> mBoundary;

        internal List<int> LegacyAnalogTypes = new List<int> { 4, 6, 7, 10, 13 };

        /// <summary>
        /// The slots array reference is stored as given, so later changes to the caller's array
        /// show through Slots.
        /// </summary>
        internal SensorTaltarexRf(Guid id, int[] slots) : base(id)
        {
            Properties = new TaltarexProperties();
            InternalConfiguration = new TaltarexRfCompConfig();
            Slots = slots;

        }

        /// <summary>
        /// Used by every sensor subclass here, each of which then picks a sample-mode set and
        /// default mode in its own constructor.
        /// </summary>
        internal SensorTaltarexRf(Guid id) : base(id)
        {
            Properties = new TaltarexProperties();
            InternalConfiguration = new TaltarexRfCompConfig();
            Slots = new int[] { -1 };

        }

        /// <summary>
        /// Returns the current letter and then advances the counter, so successive calls give
        /// "Analog A", "Analog B", "Analog C"; the counter is per instance and shared by all four
        /// analog groups.
        /// </summary>
        public string GetAnalogChannelName()
        {
            return "Analog " + (char)('A' + AnalogChannelIndex++);
        }

        public List<ChannelTaltarex> TaltarexChannels
        {
            // Builds a new list on every access, and the cast throws if any channel is not a
            // ChannelTaltarex.
            get { return this.Chans.Cast<ChannelTaltarex>().ToList(); }
        }

        /// <summary>
        /// Placeholder text; each sensor subclass overrides this with a get-only property that it
        /// assigns in its constructor before calling LoadSampleModeInfo with it.
        /// </summary>
        public virtual string DefaultMode
        {
            get { return "No default mode set"; }
        }


        /// <summary>
        /// The 'as' cast returns null if InternalConfiguration holds some other config type.
        /// </summary>
        public TaltarexRfCompConfig Configuration
        {
            get { return InternalConfiguration as TaltarexRfCompConfig; }
            set { InternalConfiguration = value; }
        }

        /// <summary>
        /// Same pattern as Configuration, over InternalProperties; the 'as' cast gives null for any
        /// other properties type.
        /// </summary>
        public TaltarexProperties Properties
        {
            get { return InternalProperties as TaltarexProperties; }
            set { InternalProperties = value; }
        }

        /// <summary>
        /// Throws ComponentException before the base call, so a config of any other ConfigType is
        /// never applied.
        /// </summary>
        internal override void UpdateConfiguration(ComponentConfig config)
        {
            if (config.Type != ConfigType.TaltarexRf)
            {
                throw new ComponentException("Error, incorrect configuration applied to taltarex sensor ");
            }
            base.UpdateConfiguration(config);

        }

        /// <summary>
        /// Reads the current sample mode's attributes from Configuration; each group is skipped
        /// when its sample rate is 0 or below, so a mode with every rate at 0 leaves no channels
        /// and no boundaries.
        /// </summary>
        internal override void LoadConfiguration()
        {
            ApiTrace.Message("Sensor detected as type " + Properties.Type);

            // Both lists are replaced rather than appended to, so a repeat load starts from empty;
            // the fixed group order used below to fill Chans is the order the boundary walk and
            // ParseFrames rely on.
            Chans = new List<Channels.Channel>();
            mBoundary = new List<ByteBoundary>();

            bool isEMG = false;
            // True when SampleMode is 7 or lower and the firmware string is anything other than
            // "28-18"; e.g. mode 5 with other firmware gives true, mode 5 with "28-18" gives
            // false, and mode 8 gives false. The flag is passed to the accelerometer, gyroscope
            // and magnetometer channels.
            bool legacyImu = Configuration.SampleMode <= 7 && Properties.Fw != "28-18";
            // Index 0 is used only by the four orientation channels; the three-axis groups start
            // at index 1 for X, Y and Z.
            String[] Axis = new String[] { "W", "X", "Y", "Z" };

            // string.Contains is an ordinal, case-sensitive match, so a lower-case "emg" leaves
            // isEMG false; this one flag governs the naming and type of all four analog groups.
            if(Configuration.Description.Contains("EMG"))
            {
                isEMG = true;
            }

            // Each analog group is built only when its rate is positive, and adds Num_Mux_Signals
            // channels that share that group's rate, sample size and update rate; a mux count of 0
            // adds none.
            if (Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate] > 0)
            {
                for (int i = 0; i < Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Num_Mux_Signals]; i++)
                {
                    ChannelTaltarexAnalog c = new ChannelTaltarexAnalog(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate],
                                      Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Size],
                                      Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Op_Update_Rate],
                                      ChannelTaltarexAnalog.OpType.None,
                                      3, Properties.Type);

                    // In EMG mode every channel of this group gets the same name "EMG", so a mux
                    // count above 1 gives duplicate names.
                    if (isEMG == true)
                    {
                        c.Name = "EMG";
                        c.Type = ChannelTypes.EMG;
                    }
                    else
                    {
                        // Non-EMG channels draw letters from the shared counter, so lettering runs
                        // on across groups in creation order; e.g. two group-0 channels then one
                        // group-1 channel give A, B, C.
                        c.Name = GetAnalogChannelName();
                        c.Type = ChannelTypes.ANALOG;
                    }
                    
                    // Unit and the ±5 bounds are fixed for every analog channel, whatever the
                    // mode.
                    c.Unit = Units.VOLTS;
                    c.MinValue = -5.0;
                    c.MaxValue = 5.0;
                    Chans.Add(c);
                }
            }

            // Groups 1 to 3 repeat group 0 with their own attribute keys; only the EMG name suffix
            // (B, C, D) differs.
            if (Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_1] > 0)
            {
                for (int i = 0; i < Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Num_Mux_Signals_1]; i++)
                {
                    ChannelTaltarexAnalog c = new ChannelTaltarexAnalog(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_1],
                                                       Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Size_1],
                                                       Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Op_Update_Rate_1],
                                                       ChannelTaltarexAnalog.OpType.None,
                                                       3, Properties.Type);

                    if (isEMG == true)
                    {
                        c.Name = "EMG B";
                        c.Type = ChannelTypes.EMG;
                    }
                    else
                    {
                        c.Name = GetAnalogChannelName();
                        c.Type = ChannelTypes.ANALOG;
                    }

                    c.Unit = Units.VOLTS;
                    c.MinValue = -5.0;
                    c.MaxValue = 5.0;
                    Chans.Add(c);
                }
            }

            if (Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_2] > 0)
            {
                for (int i = 0; i < Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Num_Mux_Signals_2]; i++)
                {
                    ChannelTaltarexAnalog c = new ChannelTaltarexAnalog(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_2],
                                                       Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Size_2],
                                                       Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Op_Update_Rate_2],
                                                       ChannelTaltarexAnalog.OpType.None,
                                                       3, Properties.Type);

                    if (isEMG == true)
                    {
                        c.Name = "EMG C";
                        c.Type = ChannelTypes.EMG;
                    }
                    else
                    {
                        c.Name = GetAnalogChannelName();
                        c.Type = ChannelTypes.ANALOG;
                    }

                    c.Unit = Units.VOLTS;
                    c.MinValue = -5.0;
                    c.MaxValue = 5.0;
                    Chans.Add(c);
                }
            }



            if (Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_3] > 0)
            {
                for (int i = 0; i < Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Num_Mux_Signals_3]; i++)
                {
                    ChannelTaltarexAnalog c = new ChannelTaltarexAnalog(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_3],
                                                       Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Size_3],
                                                       Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Op_Update_Rate_3],
                                                       ChannelTaltarexAnalog.OpType.None,
                                                       3, Properties.Type);

                    if (isEMG == true)
                    {
                        c.Name = "EMG D";
                        c.Type = ChannelTypes.EMG;
                    }
                    else
                    {
                        c.Name = GetAnalogChannelName();
                        c.Type = ChannelTypes.ANALOG;
                    }

                    c.Unit = Units.VOLTS;
                    c.MinValue = -5.0;
                    c.MaxValue = 5.0;
                    Chans.Add(c);
                }
            }

            // The inertial groups ignore mux counts and always add exactly three channels, one
            // each for X, Y and Z.
            if (Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_4] > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    ChannelTaltarexImAcc c = new ChannelTaltarexImAcc(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_4],
                                                    Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Size_Per_Axis_4],
                                                    Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Range_4], legacyImu);
                    c.Name = "ACC " + Axis[i + 1];
                    c.Type = ChannelTypes.ACC;
                    c.Unit = Units.G;
                    c.MinValue = -5.0;
                    c.MaxValue = 5.0;
                    Chans.Add(c);
                }
            }

            // Gyroscope channels are built like the accelerometer ones, from the group-5 rate,
            // per-axis sample size and range.
            if (Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_5] > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    ChannelTaltarexImGyro c = new ChannelTaltarexImGyro(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_5],
                                                               Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Size_Per_Axis_5],
                                                               Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Range_5], legacyImu);
                    c.Name = "GYRO " + Axis[i + 1];
                    c.Type = ChannelTypes.GYRO;
                    c.Unit = Units.Quaternion;
                    c.MinValue = -5.0;
                    c.MaxValue = 5.0;
                    Chans.Add(c);
                }
            }

            if (Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_6] > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Unlike the other two inertial groups, magnetometer channels take no range
                    // attribute.
                    ChannelTaltarexImMagnetometer c = new ChannelTaltarexImMagnetometer(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_6],
                                                                              Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Size_Per_Axis_6], legacyImu);
                    c.Name = "MAG " + Axis[i + 1];
                    c.Type = ChannelTypes.MAG;
                    c.Unit = Units.MICROTESLA;
                    c.MinValue = -5.0;
                    c.MaxValue = 5.0;
                    Chans.Add(c);
                }
            }

            // Orientation adds four channels named W, X, Y and Z and then one accuracy channel,
            // five in all, each at the group-7 rate.
            if (Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_7] > 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    ChannelTaltarexImOf c = new ChannelTaltarexImOf(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_7],
                                                                Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Element_Size_7], Units.Orientation);
                    c.Name = "ORIENTATION " + Axis[i];
                    c.Type = ChannelTypes.ORIENTATION;
                    c.Unit = Units.Orientation;
                    c.MinValue = -5.0;
                    c.MaxValue = 5.0;
                    Chans.Add(c);
                }

                // Accuracy uses half the orientation element size with integer division; an
                // Element_Size_7 of 32 gives 16, and 33 also gives 16.
                ChannelTaltarexImOfAccuracy c1 = new ChannelTaltarexImOfAccuracy(Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Sample_Rate_7],
                                                                Configuration.Attributes[TaltarexRfCompConfig.RfDictionary.Element_Size_7] / 2, Units.OrientationAccuracy);
                c1.Name = "ORIENTATION ACCURACY";
                c1.Type = ChannelTypes.ACCURACY;
                c1.Unit = Units.OrientationAccuracy;
                c1.MinValue = -5.0;
                c1.MaxValue = 5.0;
                Chans.Add(c1);
            }

            // Setup the boundaries

            int offset = 0;

            // bi is the position of the channel being walked and the channel index stored on most
            // boundaries; acceli and gyroi record the position of the first accelerometer and
            // first gyroscope channel, while ii and gi count samples across all channels of those
            // two groups.
            int bi = 0;
            int ii = 0;
            int gi = 0;
            int mi = 0;
            int acceli = -1;
            int gyroi = -1;

            // Iterates in Chans order, the same order ParseFrames follows, so the k-th boundary
            // added here is the k-th one it reads; each sample's bits start right after the
            // previous sample's, whatever the channel type.
            foreach (ChannelTaltarex c in TaltarexChannels)
            {
                if (c is ChannelTaltarexAnalog)
                {
                    for (int i = 0; i < c.SamplesPerFrame; i++)
                    {
                        // Start byte and bit come from the running offset, end byte and bit from
                        // the sample's last bit; e.g. offset 12 with SampleSize 16 gives start
                        // byte 1 bit 4, offset then becomes 28, and last bit 27 gives end byte 3
                        // bit 3.
                        int cip = offset / 8;
                        int cii = offset % 8;

                        // Calculate end offset
                        offset += c.SampleSize;

                        // Calculate end boundary.
                        int cep = (offset - 1) / 8;
                        int cei = (offset - 1) % 8;

                        // Analog boundaries use native size 16 and point at the channel being
                        // walked.
                        mBoundary.Add(new ByteBoundary(cip, cii, cep, cei, c.SampleSize, 16, 32768, bi));
                    }
                }

                if (c is ChannelTaltarexImAcc)
                {
                    // acceli is set only once, at the first accelerometer channel reached.
                    if (acceli == -1)
                    {
                        acceli = bi;
                    }

                    for (int i = 0; i < c.SamplesPerFrame; i++)
                    {
                        int cip = offset / 8;
                        int cii = offset % 8;
                        offset += c.SampleSize;
                        int cep = (offset - 1) / 8;
                        int cei = (offset - 1) % 8;
                        // Samples are spread round-robin over the three accelerometer channels
                        // instead of staying on the current one; e.g. with acceli 4 and two
                        // samples per frame, channel 4's samples go to 4 and 5, channel 5's to 6
                        // and 4, and channel 6's to 5 and 6.
                        mBoundary.Add(new ByteBoundary(cip, cii, cep, cei, c.SampleSize, 16, 0, (ii % 3) + acceli));
                        ii++;
                    }
                }

                if (c is ChannelTaltarexImGyro)
                {
                    if (gyroi == -1)
                    {
                        gyroi = bi;
                    }

                    for (int i = 0; i < c.SamplesPerFrame; i++)
                    {
                        int cip = offset / 8;
                        int cii = offset % 8;
                        offset += c.SampleSize;
                        int cep = (offset - 1) / 8;
                        int cei = (offset - 1) % 8;
                        // The gyroscope group uses the same round-robin mapping, based on gyroi
                        // and its own counter gi.
                        mBoundary.Add(new ByteBoundary(cip, cii, cep, cei, c.SampleSize, 16, 0, (gi % 3) + gyroi));
                        gi++;
                    }
                }

                if (c is ChannelTaltarexImMagnetometer)
                {
                    for (int i = 0; i < c.SamplesPerFrame; i++)
                    {
                        int cip = offset / 8;
                        int cii = offset % 8;
                        offset += c.SampleSize;
                        int cep = (offset - 1) / 8;
                        int cei = (offset - 1) % 8;
                        // Magnetometer samples stay with the channel being walked.
                        mBoundary.Add(new ByteBoundary(cip, cii, cep, cei, c.SampleSize, 16, 0, bi));
                    }
                }

                if (c is ChannelTaltarexImOf)
                {
                    for (int i = 0; i < c.SamplesPerFrame; i++)
                    {
                        int cip = offset / 8;
                        int cii = offset % 8;
                        offset += c.SampleSize;
                        int cep = (offset - 1) / 8;
                        int cei = (offset - 1) % 8;
                        // Orientation boundaries use native size 32 instead of 16.
                        mBoundary.Add(new ByteBoundary(cip, cii, cep, cei, c.SampleSize, 32, 0, bi));
                    }
                }

                if (c is ChannelTaltarexImOfAccuracy)
                {
                    for (int i = 0; i < c.SamplesPerFrame; i++)
                    {
                        int cip = offset / 8;
                        int cii = offset % 8;
                        offset += c.SampleSize;
                        int cep = (offset - 1) / 8;
                        int cei = (offset - 1) % 8;
                        mBoundary.Add(new ByteBoundary(cip, cii, cep, cei, c.SampleSize, 16, 0, bi));
                    }
                }

                // Advances once per channel of any type, keeping bi equal to the channel's
                // position in Chans.
                bi++;
            }
        }

        /// <summary>
        /// Only the channels are cleared; mBoundary keeps its entries until the next
        /// LoadConfiguration replaces it.
        /// </summary>
        internal override void UnloadConfiguration()
        {
            Chans.Clear();
        }

        /// <summary>
        /// Consumes one frame. For each channel it reads SamplesPerFrame boundaries through one
        /// cursor into mBoundary, and each sample goes to the channel that the boundary names,
        /// which for the accelerometer and gyroscope groups is often not the loop's channel.
        /// Samples skipped by trigger padding still advance the cursor, so later boundaries stay
        /// aligned.
        /// </summary>
        internal override void ParseFrames(FwFrame f)
        {
            // A frame of any other type makes tf null, and the next line then throws
            // NullReferenceException.
            TaltarexFrame tf = f as TaltarexFrame;
            byte[] data = tf.GetFrameData();

            // Here offset indexes mBoundary entries, not bits, and runs across all channels of the
            // frame.
            int offset = 0;

            for (int channel = 0; channel < TaltarexChannels.Count; channel++)
            {
                // Counts this channel's samples in the current frame, whether kept or skipped, for
                // comparison with the trigger padding.
                int samplesCaptured = 0;

                int samplesPerFrame = TaltarexChannels[channel].SamplesPerFrame;

                double frameIntervalUs = TaltarexChannels[channel].FrameInterval;

                for (int spf = 0; spf < TaltarexChannels[channel].SamplesPerFrame; spf++)
                {

                    ByteBoundary bound = this.mBoundary[offset];

                    // A dropped frame still yields one zero sample and a true lost-frame flag per
                    // boundary, so each channel grows by the same count as for a received frame;
                    // the trigger and frame-number checks are bypassed.
                    if (tf.DroppedFrame)
                    {
                        // This is a dropped frame - add a zero sample.

                        TaltarexChannels[bound.ChannelIndex].AddSample(0);
                        TaltarexChannels[bound.ChannelIndex].AddLostFrameFlag(true);

                        // Skip to next boundary since we're throwing bytes out.
                        offset++;
                        samplesCaptured++;
                    }
                    else
                    {
                        // On the start frame, while awaiting a start trigger, the first padding
                        // samples of each channel are skipped, with padding = StartTime × 0.000001
                        // × samplesPerFrame / frameIntervalUs, truncated; e.g. StartTime
                        // 1,500,000, 4 samples per frame and interval 2 give 1.5 × 2 = 3, so
                        // samples 0 to 2 are dropped and sample 3 is kept.
                        if (TaltarexRfDataSource.AWAIT_START_TRIGGER)
                            if (tf.FrameNumber == tf.StartFrame)
                            {
                                int padding = (int)(0.000001 * tf.StartTime * (samplesPerFrame / frameIntervalUs));
                                ApiTrace.Message("Starting start trigger frame @ {0} since Samples Per Frame = {1} & Frame Interval = {2}", padding, samplesPerFrame, frameIntervalUs);
                                TaltarexRfDataSource.FOUND_START_TRIGGER = true;

                                if (samplesCaptured < padding)
                                {
                                    offset++;
                                    samplesCaptured++;
                                    continue;
                                }
                            }

                        // On the stop frame it is reversed: samples whose index is above padding
                        // are skipped, so padding + 1 samples are kept; with padding 3, indices 0
                        // to 3 are kept. FOUND_STOP_TRIGGER is set as soon as the stop frame is
                        // seen.
                        if (TaltarexRfDataSource.AWAIT_STOP_TRIGGER)
                            if (tf.FrameNumber == tf.StopFrame)
                            {
                                int padding = (int)(0.000001 * tf.StopTime * (samplesPerFrame / frameIntervalUs));
                                TaltarexRfDataSource.FOUND_STOP_TRIGGER = true;

                                if (samplesCaptured > padding)
                                {
                                    offset++;
                                    samplesCaptured++;
                                    continue;
                                }
                            }

                        // A StopFrame of 0 disables this cut-off; otherwise frames after the stop
                        // frame add nothing, and the check below likewise drops frames before
                        // StartFrame.
                        if (tf.FrameNumber > tf.StopFrame && tf.StopFrame != 0)
                            continue;

                        // A valid frame with valid data - sort out bits.
                        if (tf.FrameNumber >= tf.StartFrame)
                        {
                            // The sample is assembled big-endian from bytes BeginIndex to
                            // EndIndex, then trimmed to its exact bits and aligned to NativeSize.
                            long sample = 0;

                            // Read bits from the correct bytes.
                            int i = bound.BeginIndex;


                            // Each byte before EndIndex is added and then shifted up 8, and only
                            // the first has the bits before BeginOffset masked off; e.g.
                            // BeginIndex 1, BeginOffset 4, EndIndex 3, EndOffset 3: byte 1 & 0x0F,
                            // byte 2, then byte 3 after the loop give 20 significant bits, and the
                            // right shift by 7 - 3 = 4 that follows leaves 16.
                            for (; i != bound.EndIndex; i++)
                            {
                                if (i == bound.BeginIndex)
                                {
                                    sample = sample + (data[i] & (0xFF >> bound.BeginOffset));
                                    sample = sample << 8;
                                }
                                else
                                {
                                    sample = sample + data[i];
                                    sample = sample << 8;
                                }
                            }

                            // When the sample lies within one byte the loop never runs, so the
                            // first-byte mask is applied here; e.g. byte 2 with offsets 2 and 5
                            // keeps its low 6 bits, then the shift right by 2 leaves 4.
                            if (i == bound.BeginIndex)
                            {
                                sample = sample + (data[i] & (0xFF >> bound.BeginOffset));
                            }
                            else
                            {
                                sample = sample + data[i];
                            }

                            // Knock off the extra bits.
                            sample = sample >> (7 - bound.EndOffset);

                            // Align the signal bits into more natural bit positions, if needed.
                            if (bound.NativeSize >= bound.SampleSize)
                            {
                                // A sample narrower than NativeSize is moved up to fill it; e.g.
                                // SampleSize 12 with NativeSize 16 shifts left 4, so 0xFFF becomes
                                // 0xFFF0.
                                sample = sample << (bound.NativeSize - bound.SampleSize);
                            }
                            else
                            {
                                // A wider sample loses its lowest bits; SampleSize 20 with
                                // NativeSize 16 shifts right 4.
                                sample = sample >> (bound.SampleSize - bound.NativeSize);
                            }

                            // Convert the sample
                            TaltarexChannels[bound.ChannelIndex].AddSample(sample);
                            // Each kept sample is paired with a false lost-frame flag, matching
                            // the sample-and-flag pair that dropped frames add.
                            TaltarexChannels[bound.ChannelIndex].AddLostFrameFlag(false);

                            offset++;
                            samplesCaptured++;
                        }
                    }
                }

            }
        }
    }
}
