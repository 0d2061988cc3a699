/*
 * Reads legacy sensor frames for a subclass of SensorTaltarexRf. LoadConfiguration picks one of
 * two channel layouts from the sensor's type number, and ParseFrames unpacks each frame into those
 * channels. In each frame, the first 52 bytes hold 26 big-endian 16-bit samples for Chans[0], and
 * the next 8 bytes hold two groups of three packed 10-bit values for the secondary channels.
 * Countdowns computed for the start and stop frames decide which samples are kept, and the flags
 * HasAccelerometer and IsGoni, set during configuration, decide which secondary channels receive
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLix.Channels;
using SolmeLix.Channels.BT;
using SolmeLix.Channels.Taltarex;
using SolmeLix.Channels.Taltarex.Legacy;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Frames;
using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    public class TaltarexRFLegacy : SensorTaltarexRf
    {
        /// <summary>
        /// Set during configuration. It gates whether ParseFrames writes the packed values to
        /// Chans[1] through Chans[3].
        /// </summary>
        private bool HasAccelerometer;
        
        /// <summary>
        /// Types that take the all-analog layout. Every other type gets one EMG channel plus three
        /// accelerometer channels.
        /// </summary>
        private List<int> AllAnalogTypes = new List<int>() { 4, 6, 7, 10, 12, 13 };

        /// <summary>
        /// Set only for type 7. The last value of each frame's packed data then goes to Chans[1].
        /// </summary>
        private bool IsGoni;
        private int ChannelCount;

        protected TaltarexRFLegacy(Guid id) : base(id)
        {
           
            State = SelectionState.Available;
        }

        internal override void LoadConfiguration()
        {
            //LoadConfiguration overriden to determine legacy type - all analog or with accelerometer
            if (AllAnalogTypes.Contains(Properties.Type))
            {
                LegacyConfigurationAllAnalog();
            }
            else
            {
                LegacyConfigurationWithAcc();
            }
        }

        internal void LegacyConfigurationAllAnalog()
        {
            ApiTrace.Message("Sensor detected as [ALL ANALOG] type " + Properties.Type);
            Chans = new List<Channels.Channel>();
            mBoundary = new List<ByteBoundary>();
            int type = Properties.Type;
            // Types 4, 10 and 12 give four channels with HasAccelerometer set, 6 and 13 give one
            // channel, and 7 gives two channels with IsGoni set. LoadConfiguration calls this
            // method only for types in AllAnalogTypes.
            switch (type) //single or dual channel
            {
                case 4:
                case 10:
                    ChannelCount = 4;
                    HasAccelerometer = true;
                    break;
                case 12:
                    ChannelCount = 4;
                    HasAccelerometer = true;
                    break;
                case 6:
                case 13:
                    ChannelCount = 1;
                    break;
                case 7:
                    ChannelCount = 2;
                    IsGoni = true;
                    break;
            }

            int samplingRate;
            int avgCount;
            // Channel 0 takes Sample_Rate and every other channel takes Sample_Rate_4. All
            // channels are 16-bit with averaging off and are marked ANALOG, in volts from -5 to 5.
            for (int i = 0; i < ChannelCount; i++)
            {
                //samplinh rate based on base vs aux channel
                samplingRate = (i == 0) ? Configuration.Attributes[Configurations.Component.TaltarexRfCompConfig.RfDictionary.Sample_Rate] : Configuration.Attributes[Configurations.Component.TaltarexRfCompConfig.RfDictionary.Sample_Rate_4];

                //legacy mode
                const int sampleSize = 16;
                avgCount = 0;


                var chan = new Channels.Taltarex.ChannelTaltarexLegacyAnalog(
                    samplingRate, //sampling rate
                    sampleSize, //size
                    avgCount,
                    ChannelTaltarexLegacyAnalog.OpType.None,
                    Configuration.Attributes[Configurations.Component.TaltarexRfCompConfig.RfDictionary.Mode], //16 bit mode
                    Properties.Type
                );

                chan.Name = GetAnalogChannelName();
                chan.Type = ChannelTypes.ANALOG;
                chan.Unit = Units.VOLTS;
                chan.MinValue = -5;
                chan.MaxValue = 5;
                Chans.Add(chan);
            }
        }

        internal void LegacyConfigurationWithAcc()
        {
            // This layout always has an accelerometer: channel 0 is EMG, and channels 1 to 3 are
            // accelerometer channels in G.
            HasAccelerometer = true;
            ApiTrace.Message("Sensor detected as [WITH ACC] type " + Properties.Type);

            ChannelCount = 4;


            //Init a new channel list and byte boundary list - not like other appraoces where configuration is based off of count parameter in response (this is why init here)
            Chans = new List<Channels.Channel>();
            mBoundary = new List<ByteBoundary>();

            int samplingRate;
            int avgCount;
            for (int i = 0; i < ChannelCount; i++)
            {
                samplingRate = (i == 0) ? Configuration.Attributes[Configurations.Component.TaltarexRfCompConfig.RfDictionary.Sample_Rate] : Configuration.Attributes[Configurations.Component.TaltarexRfCompConfig.RfDictionary.Sample_Rate_4];

                //legacy mode
                const int sampleSize = 16;
                avgCount = 0;


                //EMG legacy channel
                if (i == 0)
                {
                    var chan = new ChannelTaltarexLegacyAnalog(
                    samplingRate, //sampling rate
                    sampleSize, //size
                    avgCount,
                    ChannelTaltarexLegacyAnalog.OpType.None,
                    Configuration.Attributes[Configurations.Component.TaltarexRfCompConfig.RfDictionary.Mode], //16 bit mode
                    Properties.Type
                    );

                    chan.Name = GetAnalogChannelName();
                    chan.Type = ChannelTypes.EMG; //since it is single channel
                    chan.Unit = Units.VOLTS;
                    chan.MinValue = -5;
                    chan.MaxValue = 5;
                    Chans.Add(chan);
                }
                else //accelerometer legacy channel
                {
                    var chan = new ChannelTaltarexLegacyAcc( //acc channel type
                       samplingRate, //sampling rate
                       sampleSize, //size
                       Configuration.Attributes[Configurations.Component.TaltarexRfCompConfig.RfDictionary.Mode], //16 bit mode
                       Properties.Type
                       );

                    chan.Name = GetAnalogChannelName();
                    chan.Type = ChannelTypes.ACC;
                    chan.Unit = Units.G;
                    chan.MinValue = -5;
                    chan.MaxValue = 5;
                    Chans.Add(chan);
                }
            }
        }

       

        internal override void UnloadConfiguration()
        {
            Chans.Clear();
        }

        internal override void ParseFrames(FwFrame frame)
        {
            TaltarexFrame taltarexFrame = frame as TaltarexFrame; // Get current frame

            // Countdowns for this frame. The start values are the EMG slots and packed groups
            // still to skip; the stop values are the EMG slots and groups still to keep. The
            // defaults of 26 and 2 keep the whole frame, which has 26 EMG slots and 2 groups.
            short startFrameRemain = 0;
            short startSampleRemain = 0;
            short stopFrameRemain = 26;
            short stopSampleRemain = 2;

            //if first frame, calculate remaining samples and num frames
            if (taltarexFrame.FrameNumber == taltarexFrame.StartFrame)
            {
                // Skip count for the start frame: StartTime times 1e-06 times the constant,
                // truncated to a byte. The group skip count is that value divided by 13, since
                // each packed group spans 13 EMG slots. Example: a product of 20.4 gives rem 20,
                // which skips EMG slots 0 to 19 and the first packed group.
                byte rem = (byte)((taltarexFrame.StartTime * 1e-06) * 1925.9259259259258);

                if (rem > 0)
                {
                    startFrameRemain = rem;
                    startSampleRemain = (short)(rem / 13);
                }
            }
            else
            {
                startFrameRemain = 0;
                startSampleRemain = 0;
            }

            //if last frame, calculate remaining samples and num frames
            if (taltarexFrame.FrameNumber == taltarexFrame.StopFrame)
            {
                // Keep count for the stop frame, computed the same way from StopTime. Example: rem
                // 10 keeps EMG slots 0 to 9, and 10/13 = 0 keeps no packed group. A result of 0
                // leaves the defaults, so the whole stop frame is kept.
                byte rem = (byte)((taltarexFrame.StopTime * 1e-06) * 1925.9259259259258);

                if (rem > 0)
                {
                    stopFrameRemain = rem;
                    stopSampleRemain = (short)(rem / 13);
                }
            }
            else if (taltarexFrame.FrameNumber > taltarexFrame.StopFrame && taltarexFrame.StopFrame != 0)
            {
                stopFrameRemain = 0;
                stopSampleRemain = 0;
            }

            // Frames before StartFrame are ignored entirely and add no samples or lost flags.
            if (taltarexFrame.FrameNumber >= taltarexFrame.StartFrame)
            {
                var rcvBytes = taltarexFrame.GetFrameData();

                for (int x = 0; x < 52; x=x+2)
                {
                    //emg processing
                    if (!taltarexFrame.DroppedFrame)
                    {
                        ushort sample = rcvBytes[x];
                        sample <<= 8;
                        sample += rcvBytes[x + 1];

                        // A slot is kept only once the start countdown has reached zero and while
                        // the stop countdown is still positive. Both drop after every slot, so a
                        // start count of 3 skips slots 0 to 2 and keeps slot 3 onward.
                        if (startFrameRemain <= 0 && stopFrameRemain > 0)
                        {
                            Chans[0].AddSample(sample);
                            Chans[0].AddLostFrameFlag(false);
                        }
                    }
                    else
                    {
                        if (startFrameRemain <= 0 && stopFrameRemain > 0)
                        {
                            Chans[0].AddSample(0);
                            Chans[0].AddLostFrameFlag(true);
                        }
                    }
                    startFrameRemain--;
                    stopFrameRemain--;
                }
                
                if (!taltarexFrame.DroppedFrame)
                {
                    //put the 8 bytes in LittleEndian order
                    byte[] dest = new byte[8];
                    Array.Copy(rcvBytes, 52, dest, 0, 8);
                    // Reversing the bytes means that, when BitConverter reads them on a
                    // little-endian host, byte 52 becomes the most significant byte, so bit 63 is
                    // the first bit in the frame.
                    Array.Reverse(dest);
                    var longSample = BitConverter.ToUInt64(dest, 0);

                    // The six 10-bit values are interleaved. The first group is in bits 63-54,
                    // 43-34 and 23-14; the second group is in bits 53-44, 33-24 and 13-4. Bits 3
                    // to 0 are not read.
                    ulong mask = 0xFFC0_0000_0000_0000;

                    //first sample
                    short interSample = (short)(ushort) ((longSample & mask) >> 48);
                    if (startSampleRemain <= 0 && stopSampleRemain > 0 && HasAccelerometer)
                    {
                        Chans[1].AddSample(interSample);
                        Chans[1].AddLostFrameFlag(false);
                    }


                    // Shifting the mask right by 20 moves to the next value in the same group:
                    // bits 43-34 here, then 23-14.
                    mask >>= 20;
                    interSample = (short)(ushort)((longSample & mask) >> 28);
                    if (startSampleRemain <= 0 && stopSampleRemain > 0 && HasAccelerometer)
                    {
                        Chans[2].AddSample(interSample);
                        Chans[2].AddLostFrameFlag(false);
                    }

                    mask >>= 20;
                    interSample = (short)(ushort)((longSample & mask) >> 8);
                    if (startSampleRemain <= 0 && stopSampleRemain > 0 && HasAccelerometer)
                    {
                        Chans[3].AddSample(interSample);
                        Chans[3].AddLostFrameFlag(false);
                    }

                    startSampleRemain--;

                    // The second group starts 10 bits lower, at bits 53-44, and steps by 20 bits
                    // like the first.
                    mask = 0x003F_F000_0000_0000;

                    //first sample
                    interSample = (short)(ushort)((longSample & mask) >> 38);
                    if (startSampleRemain <= 0 && stopSampleRemain > 0 && HasAccelerometer)
                    {
                        Chans[1].AddSample(interSample);
                        Chans[1].AddLostFrameFlag(false);
                    }


                    mask >>= 20;
                    interSample = (short)(ushort)((longSample & mask) >> 18);
                    
                    if (startSampleRemain <= 0 && stopSampleRemain > 0 && HasAccelerometer)
                    {
                        Chans[2].AddSample(interSample);
                        Chans[2].AddLostFrameFlag(false);
                    }

                    mask >>= 20;
                    // This field sits in bits 13-4, so it is shifted left by 2 to reach bits 15-6.
                    interSample = (short)(ushort)((longSample & mask) << 2);

                    if (startSampleRemain <= 0 && stopSampleRemain > 0
                        && (HasAccelerometer || IsGoni))
                    {
                        // For type 7 this value belongs to the second channel, Chans[1]. Otherwise
                        // it is the third axis and goes to Chans[3].
                        if (IsGoni)
                        {
                            Chans[1].AddSample(interSample);
                            Chans[1].AddLostFrameFlag(false);
                        }
                        else
                        {
                            Chans[3].AddSample(interSample);
                            Chans[3].AddLostFrameFlag(false);
                        }
                    }

                    startSampleRemain--;
                }
                else //all analog legacy dropframe required
                {
                    // A dropped frame with an accelerometer gives each of Chans[1] to Chans[3] two
                    // zero samples flagged lost, one per packed group. Both groups are decided by
                    // this single check.
                    if (startSampleRemain <= 0 && stopSampleRemain > 0 && HasAccelerometer)
                    {
                        Chans[1].AddSample(0);
                        Chans[2].AddSample(0);
                        Chans[3].AddSample(0);

                        Chans[1].AddSample(0);
                        Chans[2].AddSample(0);
                        Chans[3].AddSample(0);

                        Chans[1].AddLostFrameFlag(true);
                        Chans[2].AddLostFrameFlag(true);
                        Chans[3].AddLostFrameFlag(true);

                        Chans[1].AddLostFrameFlag(true);
                        Chans[2].AddLostFrameFlag(true);
                        Chans[3].AddLostFrameFlag(true);
                    }

                    startSampleRemain--;

                    // A goni sensor gets one zero sample with a lost flag on Chans[1], matching
                    // the single value a goni frame delivers.
                    if (startSampleRemain <= 0 && stopSampleRemain > 0 && IsGoni)
                    {
                        Chans[1].AddSample(0);
                        Chans[1].AddLostFrameFlag(true);
                    }
                }
            }
        }
    }
}
