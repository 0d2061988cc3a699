/*
 * Lists offsets per channel kind, and only EMG is nonzero. Because several members share 0,
 * converting 0 back to a name does not identify one member.
 */
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexBT
{
	internal enum NativeOffset
	{
		EMG = 32768,
		ArithmeticMean = 0,
		QuadraticMean = 0,
		MedianFrequency = 0,
		RMS = 0,
		ACC = 0,
		GYRO = 0,
		MAG = 0,
		Orientation = 0,
		Accuracy = 0
	}
}
