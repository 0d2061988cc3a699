/*
 * Maps raw median-frequency values to Hz by adding Y/2 and then multiplying by a gain, both fixed
 * in the constructor from the rate, interval and size arguments.
 */
using System;
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Channels.BT
{
	internal class ChannelBtMedianFrequency : ChannelBt
	{
		private double InternalGain;
		private double frequency;
		private int size;
		private int nativeSize;
		private double Y;

		public ChannelBtMedianFrequency(int samplesPerFrame, int rawsampleSize, double frameIntervalAsSec, int range, int winSize, int adcSampleRate)
			: base(samplesPerFrame, rawsampleSize, frameIntervalAsSec, ChannelTypes.MedianFrequency, Units.Hz)
		{
			frequency = adcSampleRate / frameIntervalAsSec;
			size = rawsampleSize;
			nativeSize = (int)Math.Log(winSize, 2) -1;
			// With winSize 256 and raw size 16, nativeSize is 7, Y = 2^9 = 512 and the gain is
			// frequency / 2^17. If size is at most nativeSize, Y is 1, and a window that is not a
			// power of two has its log truncated.
			Y = size > nativeSize ? Math.Pow(2, size - nativeSize) : 1;
			InternalGain = frequency / Math.Pow(2, (size + 1));
			Gain = 1.0;
			return;
		}

		public override double GetScaledSample(double sample)
		{
			return (sample + Y / 2.0) * InternalGain;
		}
	}
}
