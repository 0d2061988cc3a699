using System;

namespace SolmeLix.Transforms 
{
    /// <summary>
    /// Keeps one running mean across all input channels, so later channels carry on from the
    /// earlier ones.
    /// </summary>
    public class TransformMovingAverage : Transform
    {
        private float mAverage;
        private int mSamples;

        public TransformMovingAverage(int inputChans, int outputChans)
            : base(inputChans, outputChans)
        {
            // The starting value has no effect, because the first sample is multiplied by a count
            // of zero.
            mAverage = Single.MinValue;
            mSamples = 0;
        }

        public override void ProcessData()
        {
            for (var i = 0; i < InputChannels.Count; i++)
            {
                foreach (var sample in InputChannels[i].Samples)
                {
                    // Incremental mean: a mean of 2 over 3 samples plus a new 6 gives (6+2*3)/4 =
                    // 3.
                    mAverage = (float)(sample + mAverage * mSamples) / (mSamples + 1);
                    mSamples++;
                    OutputChannels[i].AddSample(mAverage);
                }
            }
        }

        public float GetAverage()
        {
            return mAverage;
        }

        public override bool VerifySampleRates()
        {
            return true;
        }
    }
}
