/*
 * Turns a raw accumulated value into an RMS voltage. It takes the square root, converts counts to
 * volts as 3.3 over 65535, and then divides by the factor the range index selects.
 */
using System;
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Channels.BT
{
	internal class ChannelBtRMS : ChannelBt
	{
		private float InternalGain;

		private readonly float[] _MinRange = new float[4]
		{
			0f,
			0f,
			0f,
			0f
		};

		private readonly float[] _MaxRange = new float[4]
		{
			0.012f,
			0.012f,
			0.0055f,
			0.0055f
		};

		private readonly float[] _SensitivityScaleFactor = new float[4]
		{
			150f,
			150f,
			300f,
			300f
		};

		internal ChannelBtRMS(int samplesPerFrame, int sampleSize, double frameInterval, int range)
			: base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.RMS, Units.VOLTS)
		{
			InternalGain = _SensitivityScaleFactor[range];
			MinValue = _MinRange[range];
			MaxValue = _MaxRange[range];
			Gain = _SensitivityScaleFactor[range];
			return;
		}

		public override double GetScaledSample(double sample)
		{
			// For example, at range 0 a raw 65535² gives 65535 × 3.3 / 65535 / 150 = 0.022 V. A
			// negative raw value yields NaN from Math.Sqrt.
			return Math.Sqrt(sample) * 3.3 / 65535.0 / InternalGain;

		}
	}
}
