using SolmeLix.Channels;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Transform differentiate.
    /// </summary>
    public class TransformDifferentiate : TransformWindowed
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformDifferentiate"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="windowTime">Window time.</param>
        public TransformDifferentiate(int inputChans, int outputChans, float windowTime) : base(inputChans, outputChans, windowTime)
        {
        }

        /// <summary>
        /// Windows the full event.
        /// </summary>
        public override void WindowFullEvent()
        {
            base.WindowFullEvent();

            // Process the differential
            for (int x = 0; x < AnalysisWindowValues.Count; x++)
            {
                for (int i = 0; i < AnalysisWindowValues[x].Count - 1; ++i)
                {
                    // Finite difference times sample rate gives change per second. For example,
                    // 1.0 to 1.5 at 100 Hz gives 50. A window of n samples gives n - 1 outputs,
                    // and no difference is taken across window boundaries.
                    var diff = (AnalysisWindowValues[x][i + 1] - AnalysisWindowValues[x][i]) * this.InputChannels[x].SampleRate;
                    this.OutputChannels[x].AddSample(diff);
                    this.OutputChannels[x].AddLostFrameFlag(false);
                }
            }
        }
    }
}
