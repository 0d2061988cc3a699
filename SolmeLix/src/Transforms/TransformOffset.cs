/*
 * Adds the constructor's offset to each raw sample of input i and writes the result to output i,
 * then appends the input's lost-frame flags. Each input and output pair must share a sample rate.
 * Example: an offset of 5 turns a raw sample of 10 into 15.
 */
namespace SolmeLix.Transforms
{
    /// <summary>
    /// Adds a whole-number offset to every raw sample.
    /// </summary>
    public class TransformOffset : Transform
    {
        private int mOffset;
        public TransformOffset(int inputChans, int outputChans, int offset)
            : base(inputChans, outputChans)
        {
            mOffset = offset;
        }

        public override bool VerifySampleRates()
        {
            for (var i = 0; i < InputChannels.Count; i++)
            {
                if (System.Math.Abs(InputChannels[i].SampleRate - OutputChannels[i].SampleRate) != 0)
                    return false;
            }
            return true;
        }

        public override void ProcessData()
        {
            for (var i = 0; i < InputChannels.Count; i++)
            {
                foreach (var sample in InputChannels[i].Samples)
                {
                    OutputChannels[i].AddSample(sample + mOffset);
                }
                OutputChannels[i].LostFrameFlag.AddRange(InputChannels[i].LostFrameFlag);
            }
        }
    }
}
