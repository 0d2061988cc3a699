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

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    /// <summary>The host's screen: 1080 x 1920 pixels at density 3.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 3;
    }

    /// <summary>The log goes nowhere but the console's error stream when $ANDROID_LOG is set.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write("D", tag, string.Format(format, args));
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Info(string tag, string format, params object[] args) => Write("I", tag, string.Format(format, args));

        private static int Write(string level, string tag, string msg)
        {
            if (!string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("ANDROID_LOG")))
            {
                Console.Error.WriteLine(level + "/" + tag + ": " + msg);
            }
            return 0;
        }
    }
}
