using System;

namespace SolmeLix.Utils.Simulated
{
    /// <summary>
    /// Produces one value of a waveform for a point in time (milliseconds since the start). The
    /// periodic waves swing between -1 and 1 at Frequency Hz; the noises are random in the same
    /// range (GaussNoise: mean 0, standard deviation 1/3); Constant and UserDefined give the value
    /// set with SetConstantValue.
    /// </summary>
    public class SignalGenerator
    {
        const double PulseDuty = 0.1;

        readonly Random mRandom = new Random();
        float mConstantValue;

        public SignalType SignalType { get; set; }

        /// <summary>
        /// Cycles per second.
        /// </summary>
        public float Frequency { get; set; } = 1f;

        /// <summary>
        /// Offset into the cycle, as a fraction of one period.
        /// </summary>
        public double Phase { get; set; }

        public SignalGenerator() : this(SignalType.Sine)
        {
        }

        public SignalGenerator(SignalType signalType)
        {
            SignalType = signalType;
        }

        public void SetConstantValue(float value)
        {
            mConstantValue = value;
        }

        /// <summary>
        /// Takes over the reference's phase, so both start their cycles together; each keeps its
        /// own frequency.
        /// </summary>
        public void Synchronize(SignalGenerator reference)
        {
            Phase = reference.Phase;
        }

        public double GetValue(int elapsedMs)
        {
            double cycles = Frequency * elapsedMs / 1000.0 + Phase;
            double x = cycles - Math.Floor(cycles);
            switch (SignalType)
            {
                case SignalType.Sine:
                    return Math.Sin(2 * Math.PI * x);
                case SignalType.Square:
                    return x < 0.5 ? 1.0 : -1.0;
                case SignalType.Triangle:
                    return 1.0 - 4.0 * Math.Abs(x - 0.5);
                case SignalType.Sawtooth:
                    return 2.0 * x - 1.0;
                case SignalType.Pulse:
                    return x < PulseDuty ? 1.0 : 0.0;
                case SignalType.WhiteNoise:
                    return 2.0 * mRandom.NextDouble() - 1.0;
                case SignalType.GaussNoise:
                    double p;
                    do { p = mRandom.NextDouble(); } while (p <= 0.0);
                    return StatisticFunction.NORMINV(p, 0.0, 1.0 / 3.0);
                case SignalType.DigitalNoise:
                    return mRandom.Next(2) == 0 ? -1.0 : 1.0;
                case SignalType.Constant:
                case SignalType.UserDefined:
                    return mConstantValue;
                default:
                    throw new ArgumentOutOfRangeException(nameof(SignalType), SignalType, null);
            }
        }
    }
}
