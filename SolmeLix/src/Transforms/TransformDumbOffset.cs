/*
 * Internal abstract transform whose ProcessData does nothing; subclasses must still implement
 * VerifySampleRates.
 */
namespace SolmeLix.Transforms
{
    abstract class TransformDumbOffset : Transform
    {
        public override void ProcessData()
        {
        }

        public TransformDumbOffset(int inputChans, int outputChans) : base(inputChans, outputChans)
        {
        }
    }
}
