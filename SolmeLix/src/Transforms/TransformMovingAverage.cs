/*
 * Works on raw samples, not scaled ones, and the mean is cumulative rather than windowed. Every
 * sample emits the mean so far, and the input's lost-frame flags are copied as one block after
 * that channel's samples.
 */
using System;

namespace SolmeLix.Transforms 
{
    /// <summary>
    /// Keeps a running mean for each input channel.
    /// </summary>
    public class TransformMovingAverage : Transform
    {
        private float[] mAverage;
        private int[] mSamples;

        public TransformMovingAverage(int inputChans, int outputChans)
            : base(inputChans, outputChans)
        {
            mAverage = new float[inputChans];
            mSamples = new int[inputChans];
        }

        public override void ProcessData()
        {
            for (var i = 0; i < InputChannels.Count; i++)
            {
                foreach (var sample in InputChannels[i].Samples)
                {
                    // The mean is updated without storing past samples: inputs 2, 4, 6 give 2, 3,
                    // 4.
                    mAverage[i] = (float)(sample + mAverage[i] * mSamples[i]) / (mSamples[i] + 1);
                    mSamples[i]++;
                    OutputChannels[i].AddSample(mAverage[i]);
                }
                OutputChannels[i].LostFrameFlag.AddRange(InputChannels[i].LostFrameFlag);
            }
        }

        /// <summary>
        /// channel must be below the input count given at construction, since the array is sized
        /// from it.
        /// </summary>
        public float GetAverage(int channel = 0)
        {
            return mAverage[channel];
        }

        public override bool VerifySampleRates()
        {
            return true;
        }
    }
}
