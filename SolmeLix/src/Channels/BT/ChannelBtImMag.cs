/*
 * Turns raw magnetometer readings into microtesla with one fixed factor and no range choice, and
 * self-test mode returns the raw 16-bit value instead.
 */
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Channels.BT
{
	public class ChannelBtImMag : ChannelBt
	{
		private float Range_To_Mt_Factor;

		private bool IsSelfTest;

		internal ChannelBtImMag(int samplesPerFrame, int sampleSize, double frameInterval, bool selfTest)
			: base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.MAG, Units.MICROTESLA)
		{
			IsSelfTest = selfTest;
			MinValue = -100.0;
			MaxValue = 100.0;
			Gain = 1.0;
			return;
		}

		public override double GetScaledSample(double sample)
		{
			if (IsSelfTest)
			{
				return (short)sample;
			}
			// For example, a raw 1000 gives 1000 × 4915 / 32768 ≈ 150.
			return (short)sample * 4915f / 32768f;
		}
	}
}
