/*
 * Turns raw gyroscope readings into degrees per second. A range index from 0 to 3 selects the
 * divisor and the ±250 to ±2000 limits, and self-test mode returns the raw value.
 */
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Channels.BT
{
	public class ChannelBtImGyro : ChannelBt
	{
		private float Range_To_Deg_Factor;

		private bool IsSelfTest;
		
		private readonly float[] _MinRange = new float[4]
		{
			-250f,
			-500f,
			-1000f,
			-2000f
		};

		private readonly float[] _MaxRange = new float[4]
		{
			250f,
			500f,
			1000f,
			2000f
		};

		internal readonly float[] _SensitivityScaleFactor = new float[4]
		{
			131f,
			65.5f,
			32.8f,
			16.4f
		};


		internal ChannelBtImGyro(int samplesPerFrame, int sampleSize, double frameInterval, int range, bool selfTest)
			: base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.GYRO, Units.DEG_S)
		{
			IsSelfTest = selfTest;
			// A range outside 0 to 3 throws IndexOutOfRangeException here.
			Range_To_Deg_Factor = _SensitivityScaleFactor[range];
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
			// For example, at index 1 a raw 655 gives 655 / 65.5 = 10 deg/s.
			var val = (short)sample / Range_To_Deg_Factor;
			return val;
		}
	}
}
