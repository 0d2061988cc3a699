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
