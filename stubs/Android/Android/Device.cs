// Stand-in for the Android host (not the real API): the thread on which the host delivers what
// devices report (Bluetooth GATT and scan callbacks), one callback after another, as a binder
// thread does.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    internal static class DeviceThread
    {
        private static readonly Queue<Action> sQueue = new Queue<Action>();
        private static readonly object sLock = new object();
        private static Thread sThread;
        private static bool sRunning;
        private static ExceptionDispatchInfo sFault;

        public static bool Busy
        {
            get { lock (sLock) { return sRunning || sQueue.Count > 0; } }
        }

        public static void Post(Action action)
        {
            lock (sLock)
            {
                sQueue.Enqueue(action);
                if (sThread == null)
                {
                    sThread = new Thread(Loop) { IsBackground = true, Name = "Binder" };
                    sThread.Start();
                }
                Monitor.PulseAll(sLock);
            }
        }

        /// <summary>Waits until every callback posted has run; a callback's exception is thrown here. 1 when it waited.</summary>
        public static int WaitIdle()
        {
            int waited = 0;
            lock (sLock)
            {
                while (sRunning || sQueue.Count > 0)
                {
                    waited = 1;
                    Monitor.Wait(sLock, 10);
                }
                var fault = sFault;
                sFault = null;
                fault?.Throw();
            }
            return waited;
        }

        private static void Loop()
        {
            while (true)
            {
                Action action;
                lock (sLock)
                {
                    while (sQueue.Count == 0)
                    {
                        Monitor.Wait(sLock);
                    }
                    action = sQueue.Dequeue();
                    sRunning = true;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    lock (sLock)
                    {
                        sFault ??= ExceptionDispatchInfo.Capture(e);
                    }
                }
                lock (sLock)
                {
                    sRunning = false;
                    Monitor.PulseAll(sLock);
                }
            }
        }
    }
}

namespace Android.OS
{
    /// <summary>Sizes of the file system that holds a path (System.IO.DriveInfo), in 4096-byte blocks.</summary>
    public class StatFs : Java.Lang.Object
    {
        private readonly System.IO.DriveInfo mDrive;

        public StatFs(string path)
        {
            mDrive = new System.IO.DriveInfo(System.IO.Path.GetFullPath(path));
        }

        public long BlockSizeLong => 4096;
        public long BlockCountLong => mDrive.TotalSize / BlockSizeLong;
        public long AvailableBlocksLong => mDrive.AvailableFreeSpace / BlockSizeLong;
        public long FreeBlocksLong => mDrive.TotalFreeSpace / BlockSizeLong;
        public int BlockSize => (int)BlockSizeLong;
        public int BlockCount => (int)Math.Min(int.MaxValue, BlockCountLong);
        public int AvailableBlocks => (int)Math.Min(int.MaxValue, AvailableBlocksLong);
        public int FreeBlocks => (int)Math.Min(int.MaxValue, FreeBlocksLong);
    }
}

namespace Android.App
{
    /// <summary>The memory of this process's machine (the runtime's view of it).</summary>
    public class ActivityManager : Java.Lang.Object
    {
        public class MemoryInfo : Java.Lang.Object
        {
            public long AvailMem { get; set; }
            public long TotalMem { get; set; }
            public long Threshold { get; set; }
            public bool LowMemory { get; set; }
        }

        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            var info = GC.GetGCMemoryInfo();
            outInfo.TotalMem = info.TotalAvailableMemoryBytes;
            outInfo.AvailMem = Math.Max(0, info.TotalAvailableMemoryBytes - info.MemoryLoadBytes);
            outInfo.Threshold = outInfo.TotalMem / 10;
            outInfo.LowMemory = outInfo.AvailMem < outInfo.Threshold;
        }
    }
}

namespace Android.Net
{
    /// <summary>The host's network: none (this machine has none), unless a test reports one.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>The network reported: null none, false one not connected, true one connected.</summary>
        public static bool? Network;

        public NetworkInfo ActiveNetworkInfo => Network == null ? null : new NetworkInfo { IsConnected = Network.Value };
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }
}
