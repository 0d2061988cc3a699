using System;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Outputs the running maximum, shared across all input channels and kept between calls.
    /// </summary>
    public class TransformPeakValue : Transform
    {
        private float mPeak;

        public TransformPeakValue(int inputChans, int outputChans)
            : base(inputChans, outputChans)
        {
            // The start value is below any float, so the first sample always becomes the peak.
            mPeak = Single.MinValue;
        }

        public override void ProcessData()
        {
            for (var i = 0; i < InputChannels.Count; i++)
            {
                foreach (var sample in InputChannels[i].Samples)
                {
                    if (sample > mPeak)
                    {
                        // Larger double samples lose precision when they are narrowed to float.
                        mPeak = (float)sample;
                    }
                    OutputChannels[i].AddSample(mPeak);
                }
            }
        }

        public float GetPeakValue()
        {
            return mPeak;
        }

        public override bool VerifySampleRates()
        {
            return true;
        }
    }
}
