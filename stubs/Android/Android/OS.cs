// Stand-in for the Android host (not the real API): Android.OS - bundles, the UI thread's message
// queue (Looper.MainLooper), handlers, messages, the storage folders and the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Android.OS
{
    /// <summary>Keys and values, as put.</summary>
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        public ICollection<string> KeySet() => mValues.Keys;

        internal void Put(string key, object value) => mValues[key] = value;
        internal T Get<T>(string key, T defaultValue) => mValues.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public void PutString(string key, string value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutStringArrayList(string key, IList<string> value) => Put(key, value == null ? null : new List<string>(value));

        public string GetString(string key) => Get<string>(key, null);
        public bool GetBoolean(string key) => Get(key, false);
        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
    }

    public class PersistableBundle : Bundle
    {
    }

    public interface IBinder
    {
    }

    public interface IParcelable
    {
    }

    /// <summary>
    /// The host's UI thread: a queue of messages run in order on the thread that prepared it (the
    /// host's, see Android.App.Host). While the host runs the app's code there, a
    /// SynchronizationContext is set so the app's awaits come back to the queue.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private readonly object mLock = new object();
        private readonly List<Entry> mQueue = new List<Entry>();
        private readonly List<Func<bool>> mLayoutPasses = new List<Func<bool>>();
        private long mSequence;

        private sealed class Entry
        {
            public long Due;
            public long Sequence;
            public Action Action;
            public object Token;
        }

        private Looper()
        {
        }

        public static Looper MainLooper { get; } = new Looper();

        public Thread Thread { get; private set; }

        public bool IsCurrentThread => Thread == Thread.CurrentThread;

        public static Looper MyLooper() => MainLooper.IsCurrentThread ? MainLooper : null;

        /// <summary>Makes the calling thread the UI thread.</summary>
        public static void PrepareMainLooper()
        {
            MainLooper.Thread = Thread.CurrentThread;
        }

        /// <summary>Runs the action with the UI thread's SynchronizationContext set.</summary>
        internal static T OnUi<T>(Func<T> action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            try
            {
                return action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        internal static long Now => System.Environment.TickCount64;

        internal void Enqueue(Action action, long delayMillis, object token)
        {
            lock (mLock)
            {
                mQueue.Add(new Entry { Due = Now + Math.Max(0, delayMillis), Sequence = mSequence++, Action = action, Token = token });
                Monitor.PulseAll(mLock);
            }
        }

        internal void Clear()
        {
            lock (mLock)
            {
                mQueue.Clear();
                mLayoutPasses.Clear();
            }
        }

        /// <summary>The next message due now, or null.</summary>
        private Action TakeDue()
        {
            lock (mLock)
            {
                var next = mQueue.Where(e => e.Due <= Now).OrderBy(e => e.Due).ThenBy(e => e.Sequence).FirstOrDefault();
                if (next == null)
                {
                    return null;
                }
                mQueue.Remove(next);
                return next.Action;
            }
        }

        /// <summary>A layout pass: asked after the messages until it answers true (done).</summary>
        internal void RequestLayoutPass(Func<bool> pass)
        {
            lock (mLock)
            {
                mLayoutPasses.Add(pass);
            }
        }

        /// <summary>Runs the messages that are due, and those they post, then the layout passes, until nothing is left to do.</summary>
        internal int RunDue()
        {
            int count = 0;
            while (true)
            {
                for (var action = TakeDue(); action != null; action = TakeDue())
                {
                    OnUi(() => { action(); return 0; });
                    count++;
                }
                List<Func<bool>> passes;
                lock (mLock)
                {
                    passes = mLayoutPasses.ToList();
                }
                var done = passes.Where(pass => OnUi(pass)).ToList();
                lock (mLock)
                {
                    mLayoutPasses.RemoveAll(done.Contains);
                }
                count += done.Count;
                if (done.Count == 0)
                {
                    return count;
                }
            }
        }

        /// <summary>Waits up to the time given for a message to be posted or come due.</summary>
        internal void WaitForMessage(int millis)
        {
            lock (mLock)
            {
                long wait = millis;
                if (mQueue.Count > 0)
                {
                    wait = Math.Min(wait, Math.Max(0, mQueue.Min(e => e.Due) - Now));
                }
                if (wait > 0)
                {
                    Monitor.Wait(mLock, (int)wait);
                }
            }
        }

        private sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainLooper.Enqueue(() => d(state), 0, null);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (MainLooper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    MainLooper.Enqueue(() => { try { d(state); } finally { done.Set(); } }, 0, null);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Message : Java.Lang.Object
    {
        public Java.Lang.Object Obj { get; set; }
        public Handler Target { get; set; }

        public static Message Obtain() => new Message();

    }

    /// <summary>Posts runnables and messages to its looper's queue (the UI thread's).</summary>
    public class Handler : Java.Lang.Object
    {
        private readonly Action<Message> mHandler;

        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public bool Post(Action r)
        {
            Looper.Enqueue(r, 0, this);
            return true;
        }

        public bool SendMessage(Message msg)
        {
            msg.Target = this;
            Looper.Enqueue(() => HandleMessage(msg), 0, this);
            return true;
        }

        public Handler(Action<Message> handler) : this()
        {
            mHandler = handler;
        }

        public Looper Looper { get; }

        public virtual void HandleMessage(Message msg)
        {
            mHandler?.Invoke(msg);
        }

    }

    /// <summary>Storage folders: under $ANDROID_ROOT (default: a folder under the system temp dir).</summary>
    public static class Environment
    {
        public static readonly string DirectoryDownloads = "Download";

        public static string Root
        {
            get
            {
                string root = System.Environment.GetEnvironmentVariable("ANDROID_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "android-stand-in") : root;
            }
        }

        internal static Java.IO.File Folder(params string[] parts)
        {
            string path = Path.Combine(new[] { Root }.Concat(parts).ToArray());
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Folder("sdcard", type);
    }

    public static class Process
    {
        /// <summary>Set when the app asked for its process to end; the host stops there.</summary>
        public static bool Killed { get; private set; }

        public static int MyPid() => System.Environment.ProcessId;

        public static void KillProcess(int pid)
        {
            Killed = true;
            Console.WriteLine("[Process] killed");
        }
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.O;
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26
    }

    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds)
        {
        }
    }
}
