namespace SolmeLix.Transforms
{
    /// <summary>
    /// Internal class with only an empty public constructor and no members.
    /// </summary>
    class TransformSimpleMath
    {
        public TransformSimpleMath()
        {
        }
    }
}
