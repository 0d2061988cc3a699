/*
 * Gyroscope channel in degrees per second. Range 250, 500, 1000 or 2000 maps to index 0 to 3 of
 * ScaleFactor, the counts per degree per second, and any other range throws
 * ChannelBindingException.
 */
using System;
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex
{
    public class ChannelTaltarexImGyro : ChannelTaltarex
    {
        int Range;
        int mRange;
        int OdrDivider;
        int Odr;
        int DLPF;
        int Decimator;
        bool SelfTest;
        bool Unsigned;

        internal readonly float[] ScaleFactor = new float[] { 131f, 65.5f, 32.8f, 16.4f };
        internal ChannelTaltarexImGyro(int samplesPerFrame, int sampleSize, int range, bool unsigned = false) : base(samplesPerFrame, sampleSize, Units.DEG_S)
        {
            Unsigned = unsigned;
            Range = range;

            if (Range == 250) mRange = 0;
            else if (Range == 500) mRange = 1;
            else if (Range == 1000) mRange = 2;
            else if (Range == 2000) mRange = 3;
            else throw new ChannelBindingException("Error: mode not available");


        }

        public override double GetScaledSample(double sample)
        {
            // Unsigned readings are shifted down by 32768 so the short cast yields a signed count
            // centred on zero.
            if (Unsigned) sample = sample - 32768;
            // Example: raw 1310 at range 250 divides by 131 and yields 10 deg/s; with SelfTest
            // set, the signed count is returned unscaled.
            return SelfTest ? (short)sample : (short)sample / ScaleFactor[mRange];
        }
    }
}
