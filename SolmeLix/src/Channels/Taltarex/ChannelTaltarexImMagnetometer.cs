/*
 * Magnetometer channel in microtesla that recentres unsigned readings and scales the signed count
 * by 9800 / 65535.
 */
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex
{
    public class ChannelTaltarexImMagnetometer : ChannelTaltarex
    {
        bool SelfTest;
        bool Unsigned;
        internal ChannelTaltarexImMagnetometer(int samplesPerFrame, int sampleSize, bool unsigned = false) : base(samplesPerFrame, sampleSize, Units.MICROTESLA)
        {
            Unsigned = unsigned;
        }

        public override double GetScaledSample(double sample)
        {
            if (Unsigned) sample -= 32768;
            // Both operands are integers, so the division truncates: raw 1000 gives 9800000 /
            // 65535 = 149.
            return SelfTest ? (short)sample : (short)sample * 9800 / 65535;
        }
    }
}
