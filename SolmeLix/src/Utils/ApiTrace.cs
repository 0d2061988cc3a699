using System;

namespace SolmeLix.Utils
{
    /// <summary>
    /// Library trace output. Lines go to TraceImplementation (set through
    /// DeviceSource.SetDebugOutputStream) as a format string and its arguments; with none set they
    /// are dropped.
    /// </summary>
    public static class ApiTrace
    {
        public static Action<string, object[]> TraceImplementation { get; set; }

        public static void Message(string format, params object[] args)
        {
            TraceImplementation?.Invoke(format, args);
        }
    }
}
