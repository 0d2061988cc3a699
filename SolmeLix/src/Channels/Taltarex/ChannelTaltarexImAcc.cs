/*
 * Accelerometer channel in g. A full-scale range of 2, 4, 8 or 16 maps to index 0 to 3 of
 * ScaleFactor, the counts per g for that range, and any other range throws
 * ChannelBindingException.
 */
using System;
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex
{
    public class ChannelTaltarexImAcc : ChannelTaltarex
    {
        int Range;
        int mRange ;
        int OdrDivider ;
        int Odr ;
        int DLPF ;
        int Decimator ;
        bool SelfTest;
        bool Unsigned;
        internal readonly float[] ScaleFactor = new float[] { 16384.0f, 8192.0f, 4096.0f, 2048.0f };
        internal ChannelTaltarexImAcc(int samplesPerFrame, int sampleSize, int range, bool unsigned = false) : base(samplesPerFrame, sampleSize, Units.G)
        {
            Unsigned = unsigned;
            Range = range;

            if (Range == 2) mRange = 0;
            else if (Range == 4) mRange = 1;
            else if (Range == 8) mRange = 2;
            else if (Range == 16) mRange = 3;
            else throw new ChannelBindingException("Error: mode not available");


        }

        public override double GetScaledSample(double sample)
        {
            // Unsigned readings are shifted down by 32768 so the short cast yields a signed count
            // centred on zero.
            if (Unsigned) sample = sample - 32768;
            // Example: raw 8192 at range 4 divides by 8192 counts per g and yields 1.0 g; with
            // SelfTest set, the signed count is returned unscaled.
            return SelfTest ? (short)sample : (short)sample / ScaleFactor[mRange];
        }
    }
}
