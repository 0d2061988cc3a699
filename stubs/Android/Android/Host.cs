// Stand-in for the Android host (not the real API): the host itself - it starts activities from
// intents and runs their lifecycle, runs services, runs the UI thread's queue, and is the screen:
// what is shown is printed as one line each to standard output and kept in Screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public static class Host
    {
        private static readonly List<Activity> sActivities = new List<Activity>();
        private static readonly Dictionary<Type, Service> sServices = new Dictionary<Type, Service>();
        private static readonly List<string> sScreen = new List<string>();
        private static readonly List<Intent> sIntents = new List<Intent>();
        private static Application sApplication;
        private static int sStartId;

        /// <summary>The app's application context.</summary>
        public static Application Application => sApplication ??= new Application();

        /// <summary>Every line shown so far (toasts, dialogs, snackbars, menus, notifications).</summary>
        public static IReadOnlyList<string> Screen
        {
            get { lock (sScreen) { return sScreen.ToList(); } }
        }

        /// <summary>The running activities, the one in front last.</summary>
        public static IReadOnlyList<Activity> Activities => sActivities.ToList();

        public static Activity CurrentActivity => sActivities.LastOrDefault();

        /// <summary>Intents no activity of the app handles (share, view, enable Bluetooth ...), as sent.</summary>
        public static IReadOnlyList<Intent> OtherIntents => sIntents.ToList();

        public static IReadOnlyCollection<Service> Services => sServices.Values.ToList();

        /// <summary>Makes the calling thread the UI thread and starts the activity of the type given.</summary>
        public static T Start<T>() where T : Activity => (T)Start(new Intent(Application, typeof(T)));

        /// <summary>Makes the calling thread the UI thread and starts the intent's activity: created, started, resumed.</summary>
        public static Activity Start(Intent intent)
        {
            Looper.PrepareMainLooper();
            return Looper.OnUi(() => StartActivity(intent, null, -1));
        }

        /// <summary>
        /// Carries an activity on to resumed from where its start stopped (started, resumed): for a
        /// test that did by hand what an OnCreate that threw left undone.
        /// </summary>
        public static void Resume(Activity activity)
        {
            Looper.OnUi(() =>
            {
                if (activity.State < ActivityState.Started)
                {
                    activity.PerformStart(false);
                }
                if (activity.State != ActivityState.Resumed)
                {
                    activity.PerformResume();
                }
                return 0;
            });
        }

        /// <summary>For the next test: finishes every activity, stops every service, empties the UI queue and the screen.</summary>
        public static void Reset()
        {
            Looper.PrepareMainLooper();
            foreach (var activity in Enumerable.Reverse(sActivities.ToList()))
            {
                try
                {
                    activity.Finish();
                }
                catch (Exception)
                {
                }
            }
            sActivities.Clear();
            foreach (var type in sServices.Keys.ToList())
            {
                StopService(type);
            }
            foreach (var dialog in Dialog.Showing)
            {
                dialog.Dismiss();
            }
            Looper.MainLooper.Clear();
            lock (sScreen)
            {
                sScreen.Clear();
            }
            sIntents.Clear();
            Net.ConnectivityManager.Network = null;
            lock (Java.Net.URL.Opened) Java.Net.URL.Opened.Clear();
        }

        /// <summary>
        /// Runs what a user does (a tap: view.PerformClick(), a pick: spinner.SetSelection(i)) as the
        /// UI thread runs it, so the app's awaits come back to the queue; then runs the queue until idle.
        /// </summary>
        public static void Run(Action userAction)
        {
            Looper.OnUi(() => { userAction(); return 0; });
            RunUntilIdle();
        }

        /// <summary>A tap on a menu item (options menu or popup menu): it goes to the menu's owner.</summary>
        public static bool Tap(Views.IMenuItem item) => Looper.OnUi(() => Views.MenuImpl.Of(item).Tap(item));

        /// <summary>The options menu of the activity in front, once the host made it (after its first resume).</summary>
        public static Views.IMenu OptionsMenu => CurrentActivity?.OptionsMenu;

        /// <summary>The back key: the dialog in front is cancelled when it may be, else the activity in front hears OnBackPressed.</summary>
        public static void PressBack() => Looper.OnUi(() =>
        {
            var dialog = Dialog.Showing.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
                return 0;
            }
            CurrentActivity?.OnBackPressed();
            return 0;
        });

        public static void Print(string line)
        {
            lock (sScreen)
            {
                sScreen.Add(line);
            }
            Console.WriteLine(line);
        }

        /// <summary>Runs the UI thread's messages that are due (and device callbacks) until none is left.</summary>
        public static int RunUntilIdle()
        {
            int count = 0;
            while (true)
            {
                int n = Looper.MainLooper.RunDue() + DeviceThread.WaitIdle();
                if (n == 0 && !DeviceThread.Busy)
                {
                    return count;
                }
                count += n;
            }
        }

        /// <summary>Runs the UI thread until the condition holds (true) or the time is up (false).</summary>
        public static bool RunUntil(Func<bool> condition, int timeoutMillis = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                RunUntilIdle();
                if (condition())
                {
                    return true;
                }
                long left = timeoutMillis - watch.ElapsedMilliseconds;
                if (left <= 0)
                {
                    return false;
                }
                Looper.MainLooper.WaitForMessage((int)Math.Min(left, 20));
            }
        }

        /// <summary>Runs the UI thread for the time given, delayed messages included.</summary>
        public static void RunFor(int millis)
        {
            RunUntil(() => false, millis);
        }

        internal static Activity StartActivity(Intent intent, Activity caller, int requestCode, Fragment resultFragment = null)
        {
            var type = intent.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                if (intent.Action != Intent.ActionChooser && intent.Action != Bluetooth.BluetoothAdapter.ActionRequestEnable)
                {
                    throw new ActivityNotFoundException("No Activity found to handle " + intent);
                }
                sIntents.Add(intent);
                Print("[Intent] " + intent);
                return null;
            }
            var previous = CurrentActivity;
            previous?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            activity.ResultFragment = resultFragment;
            var attribute = (ActivityAttribute)Attribute.GetCustomAttribute(type, typeof(ActivityAttribute));
            activity.Title = attribute?.Label;
            sActivities.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart(false);
            activity.PerformResume();
            previous?.PerformStop();
            return activity;
        }

        /// <summary>Pause, stop, destroy; the activity below comes back (restart, start, resume).</summary>
        internal static void Finish(Activity activity)
        {
            bool front = activity == CurrentActivity;
            if (activity.State == ActivityState.Resumed)
            {
                activity.PerformPause();
            }
            sActivities.Remove(activity);
            var below = front ? CurrentActivity : null;
            if (below != null)
            {
                if (activity.Caller == below && activity.RequestCode >= 0)
                {
                    if (activity.ResultFragment != null)
                    {
                        activity.ResultFragment.OnActivityResult(activity.RequestCode, Result.Canceled, null);
                    }
                    else
                    {
                        below.DispatchActivityResult(activity.RequestCode, Result.Canceled, null);
                    }
                }
                below.PerformStart(true);
                below.PerformResume();
            }
            if (activity.State != ActivityState.Stopped)
            {
                activity.PerformStop();
            }
            activity.PerformDestroy();
        }

        internal static ComponentName StartService(Intent intent)
        {
            var type = intent.ComponentType ?? throw new ArgumentException("Service Intent must be explicit: " + intent);
            if (!sServices.TryGetValue(type, out Service service))
            {
                service = (Service)Activator.CreateInstance(type, true);
                sServices.Add(type, service);
                service.OnCreate();
            }
            service.OnStartCommand(intent, 0, ++sStartId);
            return new ComponentName(Application, type);
        }

        internal static bool StopService(Type type)
        {
            if (type == null || !sServices.Remove(type, out Service service))
            {
                return false;
            }
            service.OnDestroy();
            return true;
        }
    }
}

namespace Android.Views.Animations
{
    /// <summary>An animation from res/anim; views keep the one started on them.</summary>
    public class Animation : Java.Lang.Object
    {
        public IInterpolator Interpolator { get; set; }
        public long Duration { get; set; }

        public void Cancel()
        {
        }

        public void Reset()
        {
        }
    }

    public class RotateAnimation : Animation
    {
    }

    public interface IInterpolator
    {
        float GetInterpolation(float input);
    }

    /// <summary>Bounces at the end: four parabolas, each lower than the one before.</summary>
    public class BounceInterpolator : Java.Lang.Object, IInterpolator
    {
        private static float Bounce(float t)
        {
            return t * t * 8.0f;
        }

        public virtual float GetInterpolation(float input)
        {
            float t = input * 1.1226f;
            if (t < 0.3535f) return Bounce(t);
            if (t < 0.7408f) return Bounce(t - 0.54719f) + 0.7f;
            if (t < 0.9644f) return Bounce(t - 0.8526f) + 0.9f;
            return Bounce(t - 1.0435f) + 0.95f;
        }
    }

    public static class AnimationUtils
    {
        /// <summary>The animation of res/anim/&lt;name&gt;.xml; Resources.NotFoundException when there is none.</summary>
        public static Animation LoadAnimation(Content.Context context, int id)
        {
            if (context.Resources.FileOf(id, "anim") == null)
            {
                throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return new Animation();
        }
    }
}
