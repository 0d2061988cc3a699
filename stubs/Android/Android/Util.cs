// Stand-in for the Android host (not the real API): Android.Util.
using System;
using System.Collections.Generic;

namespace Android.Util
{
    /// <summary>The attributes of a layout element, by name without namespace.</summary>
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeValue(string namespaceUri, string name);
    }

    public static class FloatMath
    {
        public static float Sqrt(float value)
        {
            return (float)Math.Sqrt(value);
        }
    }
}
