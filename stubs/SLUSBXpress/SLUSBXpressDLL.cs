// Stand-in for the USB bridge library of the RF base station (not the real library): in-memory bases that a
// test attaches; each keeps the bytes written to it and hands out the bytes queued for reading.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace SolmeLix.Utils.Taltarex
{
    /// <summary>An attached base station: what it answers and what it was sent.</summary>
    public class UsbBase
    {
        readonly Queue<byte> mRead = new Queue<byte>();

        /// <summary>Returned for SI_RETURN_SERIAL_NUMBER; the library looks for bases by the "base_" prefix.</summary>
        public string SerialNumber { get; set; } = "base_0001";
        public string Description { get; set; } = "USB base station";
        /// <summary>How long a read waits for bytes before it times out (capped by SI_SetTimeouts).</summary>
        public int ReadWaitMs { get; set; } = 20;
        /// <summary>Called with every write; the bytes it returns are queued for reading (the base's reply).</summary>
        public Func<byte[], byte[]> OnWrite { get; set; }
        /// <summary>Every write, in order.</summary>
        public List<byte[]> Writes { get; } = new List<byte[]>();
        public bool IsOpen { get; internal set; }

        /// <summary>Queues bytes for the library to read.</summary>
        public void Feed(params byte[] data)
        {
            lock (mRead)
            {
                foreach (var b in data) mRead.Enqueue(b);
                Monitor.PulseAll(mRead);
            }
        }

        public int Pending
        {
            get { lock (mRead) return mRead.Count; }
        }

        internal int Read(Span<byte> target, int timeoutMs)
        {
            lock (mRead)
            {
                var until = DateTime.UtcNow.AddMilliseconds(Math.Min(timeoutMs, ReadWaitMs));
                while (mRead.Count == 0)
                {
                    var left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(mRead, left)) break;
                }
                int n = Math.Min(target.Length, mRead.Count);
                for (int i = 0; i < n; i++) target[i] = mRead.Dequeue();
                return n;
            }
        }

        internal void Write(byte[] data)
        {
            lock (Writes) Writes.Add(data);
            var reply = OnWrite?.Invoke(data);
            if (reply != null && reply.Length > 0) Feed(reply);
        }

        internal void Flush()
        {
            lock (mRead) mRead.Clear();
        }
    }

    public static class SLUSBXpressDLL
    {
        public const int SI_SUCCESS = 0x00;
        public const int SI_RETURN_SERIAL_NUMBER = 0x00;
        public const int SI_RETURN_DESCRIPTION = 0x01;
        const int SI_INVALID_HANDLE = 0x01;
        const int SI_READ_TIMED_OUT = 0x12;
        const int SI_DEVICE_NOT_FOUND = 0xFF;

        static readonly List<UsbBase> Bases = new List<UsbBase>();
        static int ReadTimeout = 1000;

        /// <summary>Plugs a base in.</summary>
        public static void Attach(UsbBase usbBase)
        {
            lock (Bases) Bases.Add(usbBase);
        }

        /// <summary>Unplugs a base; its handle stops working.</summary>
        public static void Detach(UsbBase usbBase)
        {
            lock (Bases) Bases.Remove(usbBase);
            usbBase.IsOpen = false;
        }

        static UsbBase ByIndex(int index)
        {
            lock (Bases) return index >= 0 && index < Bases.Count ? Bases[index] : null;
        }

        static UsbBase ByHandle(uint handle)
        {
            var b = ByIndex((int)handle - 1);
            return b != null && b.IsOpen ? b : null;
        }

        public static int SI_GetNumDevices(ref int numDevices)
        {
            lock (Bases) numDevices = Bases.Count;
            return SI_SUCCESS;
        }

        public static int SI_GetProductString(int deviceNum, StringBuilder productString, int options)
        {
            var b = ByIndex(deviceNum);
            if (b == null) return SI_DEVICE_NOT_FOUND;
            productString.Clear().Append(options == SI_RETURN_SERIAL_NUMBER ? b.SerialNumber : b.Description);
            return SI_SUCCESS;
        }

        public static int SI_Open(int deviceNum, ref uint handle)
        {
            var b = ByIndex(deviceNum);
            if (b == null) return SI_DEVICE_NOT_FOUND;
            b.IsOpen = true;
            handle = (uint)deviceNum + 1;
            return SI_SUCCESS;
        }

        public static int SI_Close(uint handle)
        {
            var b = ByHandle(handle);
            if (b == null) return SI_INVALID_HANDLE;
            b.IsOpen = false;
            return SI_SUCCESS;
        }

        public static int SI_SetTimeouts(int readTimeout, int writeTimeout)
        {
            ReadTimeout = readTimeout;
            return SI_SUCCESS;
        }

        /// <summary>Reads up to bytesToRead bytes into the buffer starting at the given element.</summary>
        public static int SI_Read(uint handle, ref byte buffer, int bytesToRead, ref int bytesReturned, int overlapped)
        {
            bytesReturned = 0;
            var b = ByHandle(handle);
            if (b == null) return SI_INVALID_HANDLE;
            bytesReturned = b.Read(MemoryMarshal.CreateSpan(ref buffer, bytesToRead), ReadTimeout);
            return bytesReturned > 0 ? SI_SUCCESS : SI_READ_TIMED_OUT;
        }

        public static int SI_Write(uint handle, ref byte buffer, int bytesToWrite, ref int bytesWritten, int overlapped)
        {
            bytesWritten = 0;
            var b = ByHandle(handle);
            if (b == null) return SI_INVALID_HANDLE;
            b.Write(MemoryMarshal.CreateSpan(ref buffer, bytesToWrite).ToArray());
            bytesWritten = bytesToWrite;
            return SI_SUCCESS;
        }

        public static int SI_Write(uint handle, byte[] buffer, int bytesToWrite, ref uint bytesWritten, int overlapped)
        {
            int written = 0;
            int status = SI_Write(handle, ref buffer[0], bytesToWrite, ref written, overlapped);
            bytesWritten = (uint)written;
            return status;
        }

        public static int SI_CheckRXQueue(uint handle, ref uint numBytesInQueue, ref uint queueStatus)
        {
            var b = ByHandle(handle);
            if (b == null) return SI_INVALID_HANDLE;
            numBytesInQueue = (uint)b.Pending;
            queueStatus = numBytesInQueue > 0 ? 1u : 0u;
            return SI_SUCCESS;
        }

        public static int SI_FlushBuffers(uint handle, byte flushTransmit, byte flushReceive)
        {
            var b = ByHandle(handle);
            if (b == null) return SI_INVALID_HANDLE;
            if (flushReceive != 0) b.Flush();
            return SI_SUCCESS;
        }
    }
}
