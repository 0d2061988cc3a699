/*
 * Converts raw 16-bit analog readings from the Taltarex sensor into volts. For sensor types 30 and
 * 15 the result stays in volts; for other types it is multiplied by 1000 and divided by a gain
 * chosen by range. When an operation update rate is given, it replaces SamplesPerFrame, so
 * SampleRate follows the operated output.
 */
using System;
using SolmeLix.Exceptions;
using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Channels.Taltarex
{
    public class ChannelTaltarexAnalog : ChannelTaltarex
    {
        public enum OpType
        {
            None,
            Mean,
            Rms,
        };
        private int NumMuxSignals;
        private OpType Type;
        private int OpWindowSize;
        private int OpUpdateRate;
        private float InternalGain;
        private int ConversionFactor;



        internal readonly float[] ScaleFactor = new float[] { 150, 150, 300, 300 };
        internal ChannelTaltarexAnalog(int samplesPerFrame, int sampleSize, int opUpdateRate, OpType opType, int range, int type) : base(samplesPerFrame, sampleSize, Units.VOLTS)
        {
            //pure emg sensor required 
            if (type == 30 || type == 15)
            {
                InternalGain = 1;
                ConversionFactor = 1;
            }
            else
            {
                // Here range indexes ScaleFactor, so it must be 0 to 3; types 30 and 15 never read
                // it.
                InternalGain = ScaleFactor[range];
                ConversionFactor = 1000;
            }

            OpUpdateRate = opUpdateRate;
            Type = opType;

            //adjust posdatalen to be within bounds
            if (OpUpdateRate > 0)
            {
                // NativeSampleRate is recomputed from the constructor argument, so it keeps the
                // raw rate while SampleRate uses the update rate.
                this.SamplesPerFrame = OpUpdateRate;
                NativeSampleRate = samplesPerFrame / FrameInterval;
            }

        }

        public override double GetScaledSample(double sample)
        {
            // Example: raw 49152 centres to 16384, and 16384 × 3.3 / 65535 ≈ 0.825; with gain 150
            // and factor 1000 the result is about 5.5.
            return ((((short)(sample - 32768)) * 3.3) / 65535) / InternalGain * ConversionFactor;
        }
    }
}
