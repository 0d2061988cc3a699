/*
 * Works on raw samples, emitting the peak so far for every sample and then the input's lost-frame
 * flags as one block.
 */
using System;
using System.Linq;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Outputs the running maximum of each input channel, kept between calls.
    /// </summary>
    public class TransformPeakValue : Transform
    {
        private float[] mPeak;

        public TransformPeakValue(int inputChans, int outputChans)
            : base(inputChans, outputChans)
        {
            // Starting at Single.MinValue means the first sample always becomes the peak: inputs
            // 3, 1, 5 give 3, 3, 5.
            mPeak = Enumerable.Repeat(Single.MinValue, inputChans).ToArray();
        }

        public override void ProcessData()
        {
            for (var i = 0; i < InputChannels.Count; i++)
            {
                foreach (var sample in InputChannels[i].Samples)
                {
                    if (sample > mPeak[i])
                    {
                        mPeak[i] = (float)sample;
                    }
                    OutputChannels[i].AddSample(mPeak[i]);
                }
                OutputChannels[i].LostFrameFlag.AddRange(InputChannels[i].LostFrameFlag);
            }
        }

        public float GetPeakValue()
        {
            // Returns the largest peak over all channels; with no channels Max throws, since the
            // sequence is empty.
            return mPeak.Max();
        }

        public override bool VerifySampleRates()
        {
            return true;
        }
    }
}
