using SolmeLix.Channels;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Transform average burst RM.
    /// </summary>
    public abstract class TransformAverageBurstRMS : Transform
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformAverageBurstRMS"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        protected TransformAverageBurstRMS(int inputChans, int outputChans) : base(inputChans, outputChans)
        {
        }
    }
}
