/*
 * Copies each input's scaled samples and lost-frame flags, index by index, to the output at the
 * same position; VerifySampleRates requires each pair to share a sample rate.
 */
namespace SolmeLix.Transforms
{
    public class TransformRawData : Transform
    {
        public TransformRawData(int inputChans, int outputChans) : base(inputChans, outputChans)
        {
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
                var samples = InputChannels[i].ScaledSamples;
                for (var j = 0; j < samples.Count; j++)
                {
                    OutputChannels[i].AddSample(samples[j]);
                    // Flags are read at the same index, so each input needs a flag for every
                    // scaled sample.
                    OutputChannels[i].AddLostFrameFlag(InputChannels[i].LostFrameFlag[j]);
                }
            }
        }
    }
}
