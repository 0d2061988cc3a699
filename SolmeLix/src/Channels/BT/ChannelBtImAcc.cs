/*
 * Turns raw accelerometer readings into g. A range index from 0 to 3, given at construction, picks
 * the divisor and the reported min and max, and self-test mode returns readings unscaled.
 */
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Channels.BT
{
	public class ChannelBtImAcc : ChannelBt
	{
		private float Range_To_G_Factor;

		private bool IsSelfTest;
		
		private readonly float[] _MinRange = new float[4]
		{
			-2f,
			-4f,
			-8f,
			-16f
		};

		private readonly float[] _MaxRange = new float[4]
		{
			2f,
			4f,
			8f,
			16f
		};

		internal readonly float[] _SensitivityScaleFactor = new float[4]
		{
			16384f,
			8192f,
			4096f,
			2048f
		};


		internal ChannelBtImAcc(int samplesPerFrame, int sampleSize, double frameInterval, int range, bool selfTest)
			: base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.ACC, Units.G)
		{
			IsSelfTest = selfTest;
			// A range outside 0 to 3 throws IndexOutOfRangeException here.
			Range_To_G_Factor = _SensitivityScaleFactor[range];
			MinValue = _MinRange[range];
			MaxValue = _MaxRange[range];
			Gain = 1.0;
			return;
		}

		public override double GetScaledSample(double sample)
		{
			if (IsSelfTest)
			{
				return (short)sample;
			}
			// For example, at index 0 a raw 8192 gives 8192 / 16384 = 0.5 g.
			return (short)sample / Range_To_G_Factor;
		}
	}
}
