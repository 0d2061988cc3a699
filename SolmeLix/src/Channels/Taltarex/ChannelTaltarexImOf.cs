/*
 * Channel whose raw value is a signed fixed-point number with 30 fractional bits; the caller
 * supplies the unit.
 */
using System;
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex
{
    internal class ChannelTaltarexImOf : ChannelTaltarex
    {
        int Odr;
        internal ChannelTaltarexImOf(int samplesPerFrame, int sampleSize, SolmeLix.Utils.Units unit) : base(samplesPerFrame, sampleSize, unit)
        {
        }

        public override double GetScaledSample(double sample)
        {
            
            // Example: raw 1073741824 (2^30) scales to 1.0, and 536870912 scales to 0.5.
            return ((int)sample)*(Math.Pow(2, -30));
        }
    }
}
