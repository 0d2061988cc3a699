/*
 * Builds the channel list and the bit-level frame layout for a Bluetooth sensor using sample mode
 * set "30". LoadConfiguration reads the BTCompConfig held in InternalConfiguration. If fault
 * logging is enabled, it creates one fault-log channel and stops. Otherwise it walks the enabled
 * inputs in a fixed order: analog channels, then accelerometer, gyroscope, magnetometer and
 * orientation. For each block it appends channels to Chans and one ByteBoundary per sample to
 * ByteBoundaryList, advancing a shared bit cursor that is realigned to a byte at each block start.
 * The total count of samples per frame is stored in SampleNum at the end.
 */
using SolmeLix.Channels;
using SolmeLix.Channels.BT;
using SolmeLix.Configurations.Component;
using SolmeLix.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeLix.Components.TaltarexBT
{
    public class SensorTaltarexBtType30 : SensorTaltarexBt
    {
        /// <summary>
        /// //Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public SensorTaltarexBtType30(Guid id,string name) : base(id,name)
        {
            // PopulateSampleModes returns the mode that is loaded next, so these two calls must
            // stay in this order.
            DefaultMode = Configuration.PopulateSampleModes("30");
            Configuration.LoadSampleModeInfo(DefaultMode);
        }


        /// <summary>
        /// Rebuilds Chans and ByteBoundaryList from scratch on each call. Each id step matches
        /// exactly one channel added in the same order, so a ByteBoundary id equals the index of
        /// its channel in Chans.
        /// </summary>
        internal override void LoadConfiguration()
        {
            //general variables used for loading config
            int sampleNum = 0;
            // currBit is the running bit offset into the frame payload; each sample's start byte
            // is currBit / 8 and its start bit is currBit % 8.
            int currBit = 0; 
            int byteStart = 0;
            // byteEnd and bitEnd are not computed positions. Each operation or sensor block sets
            // them to fixed values, and they are forwarded unchanged to every ByteBoundary in that
            // block.
            int byteEnd = 0;
            int bitEnd = 0;

            //TaltarexBT Used
            int id = 0;

            //Load Channels
            Chans = new List<Channel>();

            //create byte boundary list
            ByteBoundaryList = new List<ByteBoundary>();

            //local config variable
            var config = this.InternalConfiguration as BTCompConfig;

            //pseudo intelligence to figure out if component is avail
            if (config.IsComponentAvailable())
            {
                //depending on mode, setting to be active
                if (config.IsFaultLogEnabled)
                {
                    //adding a fault log channel
                    Chans.Add(new ChannelBtFaultLog(1, 16, config.FrameIntervalAsSeconds, config.GPIO));
                    // This early return leaves ByteBoundaryList empty and skips the final
                    // SampleNum assignment, so SampleNum stays 1.
                    SampleNum = 1;//setting sample num for fw frames

                    //setting the enabled flag
                    mIsFaultLogEnabled = true;

                    //im done
                    return;
                }
                // Cleared here so a sensor reloaded without fault logging does not keep the flag
                // from an earlier load.
                mIsFaultLogEnabled = false;

                //loading EMG and Analog 
                for (int i = 0; i < config.NumChannels; i++)
                {
                    //load the emg and analog chans
                    if (config.IsChannelAvailable(i))
                    {
                        // Rounds currBit up to the next multiple of 8 so each available channel
                        // starts on a byte; e.g. 20 becomes 24 and 16 stays 16. Multiplexed copies
                        // in the inner loop are not realigned.
                        currBit = (currBit % 8 == 0 ? (currBit / 8) : ((currBit / 8) + 1)) * 8;
                        //load chans from taltarex system
                        for (int j = 0; j < config.GetChanMultiplex(i); j++)
                        {
                            //operation type
                            int OpType = config.GetChanOperationType(i);

                            // Each operation type creates a different channel class. An unknown
                            // value throws after earlier channels were already added, leaving
                            // Chans and ByteBoundaryList partly filled.
                            switch (OpType)
                            {
                                case 0: //none
                                    // The trailing 30 makes ChannelBtEmg use a gain of 1, so its
                                    // samples scale to plain volts rather than volts divided by a
                                    // range gain.
                                    Chans.Add(new ChannelBtEmg(config.GetChanSamplingRateValue(i), (int)config.GetChanSamplingSize(i), (double)config.FrameIntervalAsSeconds, (int)config.GPIO,30));
                                    byteEnd = 16;
                                    bitEnd = 32768;
                                    break;
                                case 1: //mean
                                    // Operated channels such as mean, RMS and median frequency are
                                    // sized by the operation update rate instead of the raw
                                    // sampling rate.
                                    Chans.Add(new ChannelBtArithmeticMean(
                                         config.GetChanOperateUpdateRate(i),
                                         config.GetChanSamplingSize(i),
                                         config.FrameIntervalAsSeconds,
                                         config.GPIO));
                                    byteEnd = 16;
                                    bitEnd = 0;
                                    break;
                                case 2: //rms
                                    Chans.Add(new ChannelBtRMS(
                                        config.GetChanOperateUpdateRate(i),
                                        config.GetChanSamplingSize(i),
                                        config.FrameIntervalAsSeconds,
                                        config.GPIO));
                                    byteEnd = 32;
                                    bitEnd = 0;
                                    break;

                                case 3: //MPF
                                    Chans.Add(new ChannelBtMedianFrequency(
                                       config.GetChanOperateUpdateRate(i),
                                       config.GetChanSamplingSize(i),
                                       config.FrameIntervalAsSeconds,
                                       config.GPIO,
                                       config.GetChanOperateWindowSize(i),
                                       config.GetChanSamplingRateValue(i)));
                                    byteEnd = config.GetChanSamplingSize(i);
                                    bitEnd = 0;
                                    break;
                                default:
                                    throw new Exception("Invalid Channel Operation Type ");

                            }



                            //how many packets in the frame
                            int samplesPerFrame = config.IsChanOperated(i) ? config.GetChanOperateUpdateRate(i) : config.GetChanSamplingRateValue(i);

                            // sampleNum counts every sample the frame carries; e.g. two analog
                            // channels at 10 samples each plus an accelerometer at 5 give 20 + 15
                            // = 35.
                            sampleNum = sampleNum + samplesPerFrame;

                            //loop through the packets in the frame
                            for (int k = 0; k < samplesPerFrame; k++)
                            {
                                //init byte boundary
                                int bStart = currBit / 8;
                                // Worked layout with 12-bit samples starting at bit 16: the first
                                // sample spans byte 2 bit 0 to byte 3 bit 3, and the next starts
                                // at byte 3 bit 4, so samples within one channel are packed with
                                // no padding.
                                byteStart = currBit % 8;
                                // The cursor advances by this channel's own sample size, so
                                // different channels can use different widths in the same frame.
                                currBit = currBit + config.GetChanSamplingSize(i);
                                // currBit now points one past the sample, so currBit - 1 is its
                                // last bit; a 16-bit sample from bit 0 ends at byte 1, bit 7.
                                int byteEndC = (currBit - 1) / 8;
                                int bitEndC = (currBit - 1) % 8;
                                ByteBoundary bb = new ByteBoundary(
                                    bStart,
                                    byteStart,
                                    byteEndC,
                                    bitEndC,
                                    config.GetChanSamplingSize(i),
                                    byteEnd,
                                    bitEnd,
                                    id);
                                ByteBoundaryList.Add(bb);
                                
                            }

                            //update id
                            id = id + 1;
                        }
                    }
                }

                //Acc
                if (config.IsAccEnabled)
                {
                    //setting to next byte
                    currBit = (currBit % 8 == 0 ? (currBit / 8) : ((currBit / 8) + 1)) * 8;

                    //byte boundary variables
                    byteEnd = 16;
                    bitEnd = 0;

                    //accs
                    int samplesPerFrame = config.AccSampleRate;

                    //sample num
                    sampleNum = sampleNum + samplesPerFrame * 3;

                    //adding 3 chans
                    Chans.Add(new ChannelBtImAcc(config.AccSampleRate, config.AccSampleSize, config.FrameIntervalAsSeconds, config.AccRange, config.AccSelfTest));
                    // The three channels are built with identical settings; only their position in
                    // Chans, and hence their id, tells them apart.
                    Chans.Add(new ChannelBtImAcc(config.AccSampleRate, config.AccSampleSize, config.FrameIntervalAsSeconds, config.AccRange, config.AccSelfTest));
                    Chans.Add(new ChannelBtImAcc(config.AccSampleRate, config.AccSampleSize, config.FrameIntervalAsSeconds, config.AccRange, config.AccSelfTest));

                    //loop through 3 packets
                    for (int k = 0; k < samplesPerFrame * 3; k++)
                    {
                        //init byte boundary
                        int bStart = currBit / 8;
                        byteStart = currBit % 8;
                        currBit = currBit + config.AccSampleSize;
                        int byteEndC = (currBit - 1) / 8;
                        int bitEndC = (currBit - 1) % 8;
                        // id + k % 3 cycles through the three accelerometer channels, so the
                        // payload is read as interleaved triples: k = 0, 1, 2 map to id, id+1,
                        // id+2, and k = 3 starts again at id.
                        ByteBoundary bb = new ByteBoundary(
                            bStart,
                            byteStart,
                            byteEndC,
                            bitEndC,
                            config.AccSampleSize,
                            byteEnd,
                            bitEnd,
                            id + (k % 3));//type specific
                        ByteBoundaryList.Add(bb);
                    }

                    //update id
                    id = id + 3;
                }

                //Gyro
                if (config.IsGyroEnabled)
                {
                    //setting to next byte
                    currBit = (currBit % 8 == 0 ? (currBit / 8) : ((currBit / 8) + 1)) * 8;

                    //byte boundary variables
                    byteEnd = 16;
                    bitEnd = 0;

                    //gyro
                    int samplesPerFrame = config.GyroSampleRate;

                    //sample num
                    sampleNum = sampleNum + samplesPerFrame * 3;

                    //adding 3 chans
                    Chans.Add(new ChannelBtImGyro(config.GyroSampleRate, config.GyroSampleSize, config.FrameIntervalAsSeconds, config.GyroRange, config.GyroSelfTest));
                    // These three gyroscope channels take the ids right after the accelerometer
                    // block, or start where analog channels ended if the accelerometer is off.
                    Chans.Add(new ChannelBtImGyro(config.GyroSampleRate, config.GyroSampleSize, config.FrameIntervalAsSeconds, config.GyroRange, config.GyroSelfTest));
                    Chans.Add(new ChannelBtImGyro(config.GyroSampleRate, config.GyroSampleSize, config.FrameIntervalAsSeconds, config.GyroRange, config.GyroSelfTest));

                    //loop through 3 packets
                    for (int k = 0; k < samplesPerFrame * 3; k++)
                    {
                        //init byte boundary
                        int bStart = currBit / 8;
                        byteStart = currBit % 8;
                        currBit = currBit + config.GyroSampleSize;
                        int byteEndC = (currBit - 1) / 8;
                        int bitEndC = (currBit - 1) % 8;
                        // Gyroscope samples use the same interleaved triple layout as the
                        // accelerometer, each advancing the cursor by GyroSampleSize.
                        ByteBoundary bb = new ByteBoundary(
                            bStart,
                            byteStart,
                            byteEndC,
                            bitEndC,
                            config.GyroSampleSize,
                            byteEnd,
                            bitEnd,
                            id + (k % 3));//type specific
                        ByteBoundaryList.Add(bb);
                    }

                    //update id
                    id = id + 3;
                }

                //Mag
                if (config.IsMagEnabled)
                {
                    //setting to next byte
                    currBit = (currBit % 8 == 0 ? (currBit / 8) : ((currBit / 8) + 1)) * 8;

                    //byte boundary variables
                    byteEnd = 16;
                    bitEnd = 0;

                    //mag
                    int samplesPerFrame = config.MagSampleRate;

                    //sample num
                    sampleNum = sampleNum + samplesPerFrame * 3;

                    //adding 3 chans
                    Chans.Add(new ChannelBtImMag(config.MagSampleRate, config.MagSampleSize, config.FrameIntervalAsSeconds, config.MagSelfTest));
                    // The magnetometer block follows the same pattern, with three channels and
                    // interleaved ids stepping by one per sample.
                    Chans.Add(new ChannelBtImMag(config.MagSampleRate, config.MagSampleSize, config.FrameIntervalAsSeconds, config.MagSelfTest));
                    Chans.Add(new ChannelBtImMag(config.MagSampleRate, config.MagSampleSize, config.FrameIntervalAsSeconds, config.MagSelfTest));

                    //loop through 3 packets
                    for (int k = 0; k < samplesPerFrame * 3; k++)
                    {
                        //init byte boundary
                        int bStart = currBit / 8;
                        byteStart = currBit % 8;
                        currBit = currBit + config.MagSampleSize;
                        int byteEndC = (currBit - 1) / 8;
                        int bitEndC = (currBit - 1) % 8;
                        ByteBoundary bb = new ByteBoundary(
                            bStart,
                            byteStart,
                            byteEndC,
                            bitEndC,
                            config.MagSampleSize,
                            byteEnd,
                            bitEnd,
                            id + (k % 3));//type specific
                        ByteBoundaryList.Add(bb);
                    }

                    //update id
                    id = id + 3;

                }

                //if DMP is enabled...
                if (config.IsOrientationEnabled)
                {
                    //setting to next byte
                    currBit = (currBit % 8 == 0 ? (currBit / 8) : ((currBit / 8) + 1)) * 8;

                    //byte boundary variables
                    byteEnd = 32;
                    // Orientation values are forwarded with byteEnd 32, unlike the 16 used by the
                    // other motion blocks.
                    bitEnd = 0;

                    //orientation
                    int samplesPerFrame = config.OrientationSampleRate;

                    //sample num
                    sampleNum = sampleNum + samplesPerFrame * 5;

                    //adding 5 chans
                    Chans.Add(new ChannelBtImOrientation(config.OrientationSampleRate, config.OrientationSampleSize, config.FrameIntervalAsSeconds));
                    Chans.Add(new ChannelBtImOrientation(config.OrientationSampleRate, config.OrientationSampleSize, config.FrameIntervalAsSeconds));
                    Chans.Add(new ChannelBtImOrientation(config.OrientationSampleRate, config.OrientationSampleSize, config.FrameIntervalAsSeconds));
                    Chans.Add(new ChannelBtImOrientation(config.OrientationSampleRate, config.OrientationSampleSize, config.FrameIntervalAsSeconds));
                    // The accuracy channel is built with OrientationAccuracySampleRate, while the
                    // layout loop below counts OrientationSampleRate groups of five.
                    Chans.Add(new ChannelBtImOrientationAccuracy(config.OrientationAccuracySampleRate, config.FrameIntervalAsSeconds));

                    //loop through 5 packets
                    for (int k = 0; k < samplesPerFrame * 5; k++)
                    {
                        //init byte boundary
                        int bStart = currBit / 8;
                        byteStart = currBit % 8;
                        // Every fifth slot (k % 5 == 4) is the accuracy value and advances by
                        // OrientationAccuracySampleSize; the other four advance by
                        // OrientationSampleSize. E.g. with 32 and 16 bits, one group spans 4 × 32
                        // + 16 = 144 bits.
                        currBit = currBit + ((k % 5 == ((5-1))) ? config.OrientationAccuracySampleSize : config.OrientationSampleSize);
                        int byteEndC = (currBit - 1) / 8;
                        int bitEndC = (currBit - 1) % 8;
                        ByteBoundary bb = new ByteBoundary(
                            bStart,
                            byteStart,
                            byteEndC,
                            bitEndC,
                            config.OrientationSampleSize,
                            byteEnd,
                            bitEnd,
                            id + (k % 5));//type specific
                        ByteBoundaryList.Add(bb);
                    }

                    //update id
                    id = id + 5;
                }
            }
            else
            {
                // Chans and ByteBoundaryList were already reset above, so both are left empty when
                // this is thrown.
                throw new ComponentException("Sensor Inappropriate Configuration, Re-Config Sensors");
            }


            //setting the sample num
            SampleNum = sampleNum;

        }

       
    }
}
