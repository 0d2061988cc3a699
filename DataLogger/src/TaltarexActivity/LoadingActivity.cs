/*
 * Shows a full-screen busy indicator while it builds an intent for SummaryActivity that carries
 * the recording details it was started with, then launches that activity. OnCreate copies the
 * incoming extras into fields and adds the indicator to the layout. OnResume starts a worker
 * thread that runs SimulateStartup to build the intent and then posts StartActivity to the UI
 * thread. The fields are the only state shared between these steps, so OnCreate must have run
 * before the thread reads them.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Product = Com.Syncfusion.Sfbusyindicator.Enums;
using System;
using Com.Syncfusion.Sfbusyindicator;
using Com.Syncfusion.Sfbusyindicator.Enums;
using System.Threading;




namespace DataLogger.TaltarexActivity
{
    /// <summary>
    /// NoHistory takes this screen off the back stack once the user leaves it, so Back from the
    /// summary does not return to the spinner.
    /// </summary>
    [Activity(Label = "Summary", Theme = "@style/MyTheme", NoHistory = true)]
    public class LoadingActivity : AppCompatActivity
    {
        Android.Support.V7.App.ActionBar actionbar;
        private LinearLayout rootLoadingscreen;
        private String _DataFile, _Elapsedtime, _Starttime, _Stoptime;
        private Bundle _MVCstriplineList;
        Com.Syncfusion.Sfbusyindicator.SfBusyIndicator sfBusyIndicator;
        Intent summaryactivity = null;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            sfBusyIndicator = new Com.Syncfusion.Sfbusyindicator.SfBusyIndicator(this);

            // Each string extra falls back to a readable message when it is absent. GetBundleExtra
            // has no fallback and yields null if the sender left it out, and that null is passed
            // on as is.
            _DataFile = Intent.GetStringExtra("datafile") ?? "Data not available";
            _Elapsedtime = Intent.GetStringExtra("elapsedtime") ?? "Timer not available";
            _Starttime = Intent.GetStringExtra("starttime") ?? "Start time not available";
            _Stoptime = Intent.GetStringExtra("stoptime") ?? "Stop time not available";
            _MVCstriplineList = Intent.GetBundleExtra("MVCstriplineList");
            SetContentView(Resource.Layout.LoadingActivityLayout);
            actionbar = SupportActionBar;
            rootLoadingscreen = FindViewById<LinearLayout>(Resource.Id.rootLoadingscreen);

            // Busy indicator
            sfBusyIndicator.IsBusy = true;
            sfBusyIndicator.TextColor = Color.Rgb(62, 101, 254); // text "Loading...." color
            sfBusyIndicator.AnimationType = Product.AnimationTypes.DoubleCircle;
            sfBusyIndicator.ViewBoxWidth = 50;
            sfBusyIndicator.ViewBoxHeight = 50;
            sfBusyIndicator.TextSize = 20; // size of Loading text
            sfBusyIndicator.Title = GetString(Resource.String.toast_message9);
            sfBusyIndicator.SetBackgroundColor(Color.Rgb(255, 255, 255));


            rootLoadingscreen.AddView(sfBusyIndicator);

        }

        protected override void OnResume()
        {
            base.OnResume();
            // SimulateStartup contains no await, so it runs to completion on this worker thread
            // before the UI post is queued. That is what makes summaryactivity assigned by the
            // time StartActivity reads it.
            Thread thread = new Thread(new ThreadStart(() =>
             {                 
                 SimulateStartup();
                 RunOnUiThread(() =>
                  {
                      StartActivity(summaryactivity);
                  });
             }
            ));
            thread.Start();   //the activity has to be a separate thread to the busy indicator otherwise it doesn't appear.
        }

        private async void SimulateStartup()
        {

            summaryactivity = new Intent(this, typeof(SummaryActivity));
            summaryactivity.PutExtra("datafile", _DataFile);
            summaryactivity.PutExtra("elapsedtime", _Elapsedtime);
            summaryactivity.PutExtra("starttime", _Starttime);
            summaryactivity.PutExtra("stoptime", _Stoptime);
            summaryactivity.PutExtra("MVCstriplineList", _MVCstriplineList);
            summaryactivity.SetFlags(ActivityFlags.NoHistory | ActivityFlags.TaskOnHome);

        }

    }
}
