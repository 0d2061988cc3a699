// Stand-in for the Android host (not the real API): Java.Lang base types, plain .NET objects.
using System;
using System.Diagnostics;

namespace Java.Lang
{
    /// <summary>Base of every host object (views, drawables, adapters' items).</summary>
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public static class JavaSystem
    {
        public static long NanoTime()
        {
            return Stopwatch.GetTimestamp() * (1000000000L / Stopwatch.Frequency);
        }
    }
}
