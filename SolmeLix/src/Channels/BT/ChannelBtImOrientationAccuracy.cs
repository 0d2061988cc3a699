/*
 * Scales raw orientation accuracy values by 2^-13, with the sample size fixed at 32 bits instead
 * of taken from the caller.
 */
using System;
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Channels.BT
{
    public class ChannelBtImOrientationAccuracy : ChannelBt
    {
        internal ChannelBtImOrientationAccuracy(int samplesPerFrame, double frameInterval) : 
            base(samplesPerFrame, 32, frameInterval, ChannelTypes.ACCURACY, Units.OrientationAccuracy) {
            this.MinValue = -1.0;
            this.MaxValue = 1.0;
            this.Gain = 1.0;
        }

        public override double GetScaledSample(double sample)
        {
            // For example, a raw 8192 gives 1.0.
            return (Int32)sample * Math.Pow(2, -13);
        }
    }
}
