/*
 * Scales signed 32-bit raw orientation values by 2^-30 and reports limits of −1 to 1.
 */
using System;
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Channels.BT
{
	public class ChannelBtImOrientation : ChannelBt
	{
		internal ChannelBtImOrientation(int samplesPerFrame, int sampleSize, double frameInterval)
			: base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.ORIENTATION, Units.Orientation)
		{
			MinValue = -1.0;
			MaxValue = 1.0;
			Gain = 1.0;
			return;
		}

		public override double GetScaledSample(double sample)
		{
			// For example, a raw 2^29 (536870912) gives 0.5.
			return (int)sample * Math.Pow(2, -30);
		}
	}
}
