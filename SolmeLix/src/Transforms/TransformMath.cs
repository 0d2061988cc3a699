/*
 * Static class with four parameterless void methods whose bodies are empty, so each call returns
 * immediately.
 */
namespace SolmeLix.Transforms
{
    public static class TransformMath
    {
        public static void Threshold()
        {
        }

        public static void ThresholdSplit()
        {
        }

        public static void ThresholdFind()
        {
        }
        public static void Convolve()
        {
        }
    }
}
