// Stand-in for the Android host (not the real API): Android.Util.
using System;

namespace Android.Util
{
    /// <summary>The attributes of a layout element.</summary>
    public interface IAttributeSet
    {
    }

    public static class FloatMath
    {
        public static float Sqrt(float value)
        {
            return (float)Math.Sqrt(value);
        }
    }
}
