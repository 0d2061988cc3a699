using System;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Streaming second-order Butterworth filter (bilinear transform). Each Update feeds one
    /// sample; Value is the latest output. The two previous inputs and outputs carry over between
    /// calls. The low-pass coefficients are those of TransformButterworthLowPassFilter.Butterworth.
    /// </summary>
    public class FilterButterworth
    {
        public enum PassType
        {
            Highpass,
            Lowpass
        }

        readonly double mA1, mA2, mA3, mB1, mB2;
        readonly double[] mInputHistory = new double[2];
        readonly double[] mOutputHistory = new double[2];

        public double Value { get; private set; }

        /// <param name="frequency">Cut-off frequency in Hz, below half the sample rate.</param>
        /// <param name="sampleRate">Samples per second.</param>
        /// <param name="resonance">Damping; 1.414213562 (square root of 2) gives the flat Butterworth response.</param>
        public FilterButterworth(double frequency, double sampleRate, PassType passType, double resonance = 1.414213562)
        {
            double c;
            switch (passType)
            {
                case PassType.Lowpass:
                    c = 1.0 / Math.Tan(Math.PI * frequency / sampleRate);
                    mA1 = 1.0 / (1.0 + resonance * c + c * c);
                    mA2 = 2.0 * mA1;
                    mA3 = mA1;
                    mB1 = 2.0 * (1.0 - c * c) * mA1;
                    mB2 = (1.0 - resonance * c + c * c) * mA1;
                    break;
                case PassType.Highpass:
                    c = Math.Tan(Math.PI * frequency / sampleRate);
                    mA1 = 1.0 / (1.0 + resonance * c + c * c);
                    mA2 = -2.0 * mA1;
                    mA3 = mA1;
                    mB1 = 2.0 * (c * c - 1.0) * mA1;
                    mB2 = (1.0 - resonance * c + c * c) * mA1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(passType), passType, null);
            }
        }

        public void Update(double newInput)
        {
            double output = mA1 * newInput + mA2 * mInputHistory[0] + mA3 * mInputHistory[1]
                            - mB1 * mOutputHistory[0] - mB2 * mOutputHistory[1];
            mInputHistory[1] = mInputHistory[0];
            mInputHistory[0] = newInput;
            mOutputHistory[1] = mOutputHistory[0];
            mOutputHistory[0] = output;
            Value = output;
        }
    }
}
