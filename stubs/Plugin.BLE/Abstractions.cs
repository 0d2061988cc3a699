// Stand-in for the Plugin.BLE library (not the real library): trace hook and the exception the callers catch.
using System;

namespace Plugin.BLE.Abstractions
{
    public static class Trace
    {
        /// <summary>Receives every trace line; none by default.</summary>
        public static Action<string, object[]> TraceImplementation { get; set; }

        public static void Message(string format, params object[] args)
        {
            TraceImplementation?.Invoke(format, args);
        }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    public class DeviceConnectionException : Exception
    {
        public Guid DeviceId { get; }

        public DeviceConnectionException(Guid deviceId, string message) : base(message)
        {
            DeviceId = deviceId;
        }
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
    }

    public class DeviceErrorEventArgs : DeviceEventArgs
    {
        public string ErrorMessage { get; set; }
    }
}
