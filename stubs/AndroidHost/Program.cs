// The host's part of the start (not the real host): loads DataLogger, starts the activity marked
// MainLauncher = true on the Android stand-in, runs the UI thread's queue until it is idle and
// prints what the screen shows. An exception the app does not catch ends the start, as a crash.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main()
        {
            var launcher = typeof(DataLogger.Resource).Assembly.GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            try
            {
                Host.Start(new Intent(Host.Application, launcher));
                Host.RunUntilIdle();
                PrintScreen();
                return 0;
            }
            catch (Exception e)
            {
                PrintScreen();
                Console.WriteLine("FATAL EXCEPTION: main " + e.GetType().FullName + ": " + e.Message);
                return 1;
            }
        }

        private static void PrintScreen()
        {
            var activity = Host.Activities.LastOrDefault();
            if (activity == null)
            {
                return;
            }
            string title = (activity as AppCompatActivity)?.SupportActionBar.Title ?? activity.Title;
            Console.WriteLine("[Screen] " + activity.GetType().Name + " - " + title);
            if (activity.ContentView != null)
            {
                Print(activity, activity.ContentView, 1);
            }
        }

        /// <summary>One line per visible view: its class, id name and text.</summary>
        private static void Print(Context context, View view, int depth)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            string id = view.Id == 0 ? "" : " #" + context.Resources.GetResourceEntryName(view.Id);
            string text = view is TextView t && t.Text.Length > 0 ? " \"" + t.Text + "\"" : "";
            Console.WriteLine(new string(' ', depth * 2) + view.GetType().Name + id + text);
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Print(context, group.GetChildAt(i), depth + 1);
                }
            }
        }
    }
}
