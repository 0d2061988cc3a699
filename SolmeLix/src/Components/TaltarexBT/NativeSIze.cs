/*
 * Gives each channel kind a bit width: QuadraticMean, RMS and Orientation are 32, and all others
 * are 16.
 */
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexBT
{
	internal enum NativeSize
	{
		EMG = 16,
		ArithmeticMean = 16,
		QuadraticMean = 32,
		MedianFrequency = 16,
		RMS = 32,
		ACC = 16,
		GYRO = 16,
		MAG = 16,
		Orientation = 32,
		Accuracy = 16
	}
}
