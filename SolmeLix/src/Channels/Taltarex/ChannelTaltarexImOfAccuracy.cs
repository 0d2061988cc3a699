/*
 * Channel whose raw value is a fixed-point number with 13 fractional bits; the caller supplies the
 * unit.
 */
using System;
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex
{
    internal class ChannelTaltarexImOfAccuracy : ChannelTaltarex
    {

        internal ChannelTaltarexImOfAccuracy(int samplesPerFrame, int sampleSize, SolmeLix.Utils.Units unit) : base(samplesPerFrame, sampleSize, unit)
        {
        }

        public override double GetScaledSample(double sample)
        {
            // Example: raw 8192 (2^13) gives 1.0, and 4096 gives 0.5.
            return ((int)sample) * (Math.Pow(2, -13));
        }
    }
}
