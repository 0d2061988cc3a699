/*
 * Runs the live workout screen while data is recorded. The activity's RecordDataStart event resets
 * the MVC dictionary, builds one grid tile per selected sensor and starts a one-second timer that
 * drives the clock text and progress bar. RecordDataStop clears the sensor list, zeroes the
 * counters and disposes of the timer. During recording, the stop button stops recording and
 * plotting, raises StopWorkoutScreen, opens SummaryActivity with the data file, the times and the
 * MVC targets, and asks for the home page. Losing a displayed sensor during recording vibrates,
 * stops the same way and shows a dialog that leads home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections.Concurrent;
using System.IO;
using System.Timers;



using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Bluetooth;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Graphics;
using Android.Content.PM;
using Android.Text;
using Android.Util;
using Android.Provider;
using Android.Views.Animations;
using Android.Support.V4.App;
using Android.Support.V4.Content;


using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Configurations;
using SolmeLix.Pipelines;
using SolmeLix.Events;
using SolmeLix.Transforms;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexAnimInterpolator;
using DataLogger.TaltarexSensor;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexInterface;


namespace DataLogger.TaltarexFragment
{
    public class SimpleWorkoutFragment : BasePlotFragment, IMajorFragment
    {
        string PACKAGE_NAME;
        LinearLayout timerLayout, stopButtonContainer;
        ImageButton stopButton;
        LinearLayout.LayoutParams layoutParams;
        TextView txtTimer;
        System.Timers.Timer timer;
        int mins = 0;
        int secs = 0;
        int millisecond = 1;
        TextView myTextProgress;
        ProgressBar progressBar;
        Vibrator myVib;
        private string _DataFile;
        /// <summary>
        /// StartTime is taken at record start and StopTime at the stop press. elapsed_time combines
        /// StopTime's date with the hour, min and sec counters.
        /// </summary>
        DateTime elapsed_time, StartTime, StopTime;
        /// <summary>
        /// Clock counters advanced by Timer_Elapsed on the timer's thread, read by StopButton_Click
        /// and zeroed by RecordDataStop.
        /// </summary>
        int hour = 0;
        int min = 0;
        int sec = 0;

        LinearLayout sensorstatusLayout;
        GridLayout gridlayout;
        double rowCount;
        /// <summary>
        /// A double, so the row count division in InitializeGridView is not truncated.
        /// </summary>
        double columnCount = 2;
        /// <summary>
        /// items is SensorList itself, and sensor_list is the subset with IsSelected set, one grid
        /// tile each.
        /// </summary>
        List<SensorItem> items, sensor_list;
        ImageView battery_status;
        TextView SensorName;
        TextView SensorMode;
        LinearLayout rootscreen;

        int displayWidth;

        ProgressDialog progress;
        Handler handler;

        View progressOverlay = null;
        ImageView ledstatus;

        GridLayout gridLayout1;

        RelativeLayout heart_rate_layout;
        ImageView heart;
        TextView bpm_figure;

        /// <summary>
        /// Maps a sensor's display name to its TargetMVC as text, one entry per EMG tile. It is
        /// flattened into the summary intent on stop.
        /// </summary>
        Dictionary<string, string> MVCstripLineDict;

        /*
         * IMajorFragment implement properties/events/methods
         * 
         */
        public override string MajorFragmentTag => base.Tag;
        protected override TopActivity mActivity { get; set; }

        public event EventHandler<OnHideFragmentEventArgs> HideFragment;
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        public event EventHandler StopWorkoutScreen;











        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Half the display width and half its height, in pixels.
            layoutParams = new LinearLayout.LayoutParams(Context.Resources.DisplayMetrics.WidthPixels / 2, Context.Resources.DisplayMetrics.HeightPixels / 2);





        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {



            View view = inflater.Inflate(Resource.Layout.simple_workout_screen_layout, null);


            displayWidth = mActivity.WindowManager.DefaultDisplay.Height;



            /**
             * connected sensor status
             * 
             * 
             */

            sensorstatusLayout = view.FindViewById<LinearLayout>(Resource.Id.simpleworkout_senso_status_layout);

            /**
             * timer part
             */
            timerLayout = view.FindViewById<LinearLayout>(Resource.Id.Simple_workout_timer_layout);
            myTextProgress = view.FindViewById<TextView>(Resource.Id.simple_workout_timer);


            /**
             * stop button part
             */
            stopButton = view.FindViewById<ImageButton>(Resource.Id.simpleworkout_stop_btn);
            stopButton.Click += StopButton_Click;
            stopButton.SetBackgroundColor(Color.Transparent);


            gridLayout1 = view.FindViewById<GridLayout>(Resource.Id.simple_workout_sensor_layout_container);


            heart_rate_layout = view.FindViewById<RelativeLayout>(Resource.Id.simpleworkout_heartrate_info_container);
            // Hidden until OnHiddenChanged finds a heart rate sensor connected.
            heart_rate_layout.Visibility = ViewStates.Gone;

            heart = view.FindViewById<ImageView>(Resource.Id.simpleworkout_heart_imgview);
            bpm_figure = view.FindViewById<TextView>(Resource.Id.simpleworkout_heartrate_number_txt);

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.simpleworkout_progressbar);

            progressOverlay = view.FindViewById<FrameLayout>(Resource.Id.progressOverlay);



            // Used for the one-second vibration when a displayed sensor is lost during recording.
            myVib = (Vibrator)mActivity.GetSystemService(Context.VibratorService);

            InitializeTimerView();


            return view;
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            mActivity = (TopActivity)activity;


            mActivity.ScanComplete += MActivity_ScanComplete;
            mActivity.ComponentLost += MActivity_ComponentLost;
            mActivity.RecordDataStart += MActivity_RecordDataStart;
            mActivity.RecordDataStop += MActivity_RecordDataStop;

            mActivity.UpdateHRMonitor += MActivity_UpdateHRMonitor;

            PACKAGE_NAME = mActivity.PackageName;
        }


        public override void OnHiddenChanged(bool hidden)
        {
            if (!hidden)
            {
                mActivity.SupportActionBar.SetTitle(Resource.String.simpleworkout_title);
                ShowFragment?.Invoke(this, new OnShowFragmentEventArgs(this));



                // Shows and animates the heart rate panel only when Singleton reports a heart rate
                // sensor connected, and hides it otherwise.
                if (Singleton.Instance.IsHeartrateSensorConnected)
                {
                    StartHRAnimation(true);
                }
                else
                {
                    StartHRAnimation(false);
                }


                Console.WriteLine("PIPELINE STATE IS: {0}", PipelineController.Instance.PipelineIds[0].CurrentState);
            }

        }


        private void MActivity_UpdateHRMonitor(object sender, BPMEventArgs e)
        {

            // BPM values arriving while the panel is hidden are dropped, not stored for later.
            if (heart_rate_layout.Visibility == ViewStates.Visible)
            {
                mActivity.RunOnUiThread(() =>
                {
                    bpm_figure.SetText(e.BeatsPerMinute.ToString(), TextView.BufferType.Normal);
                });
            }
        }

        public override void OnResume()
        {
            base.OnResume(); //This needs to be here otherwise the app will bug

            // The dictionary is created once and kept across a pause, so values collected before
            // it survive; each recording start begins with a fresh one.
            if (MVCstripLineDict == null)
                MVCstripLineDict = new Dictionary<string, string>();
        }

        private void InitializeTimerView()
        {
            // A 40 sp centred clock, which Timer_Elapsed fills as hh:mm:ss.
            myTextProgress.SetTextSize(Android.Util.ComplexUnitType.Sp, 40);
            myTextProgress.Gravity = GravityFlags.Center;
        }




        private async void StopButton_Click(object sender, EventArgs e)
        {

            // The bounce animation plays on every tap, but only a tap during recording does
            // anything further.
            Animation animation = AnimationUtils.LoadAnimation(mActivity, Resource.Animation.test_scale);
            MyBounceInterpolator interp = new MyBounceInterpolator(0.05, 10);
            animation.Interpolator = interp;
            stopButton.StartAnimation(animation);


            //When record has started or pipeline has started after the user press start
            //Always start with a record ready to stop situation means you have to press record start
            if (mRecordFlag)
            {

                // Recording stops before plotting, and StopWorkoutScreen is raised last. The
                // component-lost path raises that event before StopPlot.
                StopRecording();
                StopPlot();
                StopWorkoutScreen?.Invoke(this, new EventArgs());

                string FavLoc = Singleton.Instance.AppSetting._FavouriteDataLocation;
                // RunIndex seems to point at the next run, so one is subtracted. For example,
                // RunIndex 4 gives Run3.shpf inside the favourite data folder.
                int RunIndex = Singleton.Instance.AppSetting._FileRecordDictionary[FavLoc].RunIndex - 1;

                _DataFile = System.IO.Path.Combine(FavLoc, String.Format("Run{0}.shpf", RunIndex));

                StopTime = DateTime.Now;

                // Uses StopTime's date with the counters. At 0 h 12 min 7 s this gives 00:12:07 on
                // that day. DateTime's constructor accepts hours 0 to 23 only.
                elapsed_time = new DateTime(StopTime.Year, StopTime.Month, StopTime.Day, hour, min, sec);

                Intent intent = new Intent(mActivity, typeof(SummaryActivity));
                intent.PutExtra("datafile", _DataFile);
                intent.PutExtra("elapsedtime", elapsed_time.ToString());
                intent.PutExtra("starttime", StartTime.ToString());
                intent.PutExtra("stoptime", StopTime.ToString());

                // Flattened as key then value, for example two EMG sensors give [LeftArm, 80,
                // RightArm, 75], wrapped in a Bundle under the same name.
                List<string> temp = new List<string>();
                Bundle bundle = new Bundle();
                // Both branches add the extra, the else branch with an empty list, so the receiver
                // always finds MVCstriplineList.
                if (MVCstripLineDict.Count > 0)
                {
                    foreach (KeyValuePair<string, string> entry in MVCstripLineDict)
                    {
                        temp.Add(entry.Key);
                        temp.Add(entry.Value);
                    }
                    bundle.PutStringArrayList("MVCstriplineList", temp);
                    intent.PutExtra("MVCstriplineList", bundle);
                }
                else
                {

                    bundle.PutStringArrayList("MVCstriplineList", temp);
                    intent.PutExtra("MVCstriplineList", bundle);
                }

                // NoHistory keeps SummaryActivity out of the back stack once the user leaves it.
                intent.SetFlags(ActivityFlags.NoHistory | ActivityFlags.TaskOnHome);
                StartActivity(intent);


                // Asks the host to show the home page behind the summary that was just started.
                SwitchFragment?.Invoke(this, new OnSwitchFragmentEventArgs(Tag, FragmentTag.HomepageTag));

            }
        }


        /// <summary>
        /// Runs once a second on a timer thread. sec carries into min at 60 and min into hour at
        /// 60, so from 00:59:59 the next tick shows 01:00:00.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {

            sec++;

            if (sec == 60)
            {
                min++;
                sec = 0;
            }

            if (min == 60)
            {
                hour++;
                min = 0;
            }

            //Force this to the UI thread otherwise will get exception
            mActivity.RunOnUiThread(() =>
            {
                myTextProgress.Text = string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
                // The bar follows sec, so it restarts from 0 each minute.
                progressBar.Progress = sec;
            });
        }


        private void InitializeGridView()
        {

            // RunOnUiThread runs the lambda at once when already on the UI thread. From another
            // thread it is queued and runs later.
            mActivity.RunOnUiThread(() =>
            {
                gridLayout1.RemoveAllViews();
            });


            items = new List<SensorItem>();
            sensor_list = new List<SensorItem>();

            List<Android.Views.View> sensor_tile = new List<View>();

            items = Singleton.Instance.SensorList;
            // Only selected sensors get tiles.
            sensor_list = items.Where(x => x.IsSelected).ToList();



            // For example, 3 selected sensors over 2 columns gives 1.5, rounded up to 2 rows. Zero
            // sensors gives 0 rows.
            rowCount = System.Math.Ceiling(sensor_list.Count / columnCount);



            gridLayout1.RowCount = (int)rowCount;

            //This is used to dynamically generate the view
            mActivity.RunOnUiThread(() =>
            {
                // On the UI thread, sensor_tile is filled here before the count check below reads
                // it.
                sensor_tile = GenerateGrid();
            });

            if (sensor_tile.Count > 0)
            {
                int tmpCount = 0;

                foreach (View v in sensor_tile)
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        // tmpCount places tiles in sensor_list order.
                        gridLayout1.AddView(v, tmpCount);
                    });


                    var which = v.Tag;
                    tmpCount++;
                }
            }
        }

        /// <summary>
        /// This method will generate the emg/other sensor display views which has the plot and the imiglist_sensor_detail_grid_layouted sensor info:
        /// sensor name
        /// emg/acc/gyro (whatever that sensor is doing)
        /// battery status
        /// sensor LED status
        /// 
        /// </summary>
        /// <returns></returns>
        private List<View> GenerateGrid()
        {





            LayoutInflater inflater = (LayoutInflater)mActivity.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;


            List<View> sensor_view_list_temp = new List<View>();


            if (sensor_list.Count > 0)
            {
                foreach (SensorItem i in sensor_list)
                {
                    View view = inflater.Inflate(Resource.Layout.simple_workout_sensor_item_layout, null);


                    // Every tile and each of its child views carry the SensorID as text in Tag.
                    view.Tag = i.SensorID.ToString();


                    // These fields are overwritten for each tile, so after the loop they refer to
                    // the last tile's views.
                    SensorName = view.FindViewById<TextView>(Resource.Id.simpleworkout_sensorname_txt);
                    SensorName.Tag = i.SensorID.ToString();

                    // Here an empty alias also falls back to SensorName, unlike the sensor page
                    // list, which checks only for null.
                    string sensorName = string.IsNullOrEmpty(i.AliasName) ? i.SensorName : i.AliasName;

                    SensorName.Text = sensorName;
                    SensorName.Selected = true;
                    SensorName.Ellipsize = TextUtils.TruncateAt.Marquee;
                    SensorName.SetSingleLine(true);

                    SensorMode = view.FindViewById<TextView>(Resource.Id.simpleworkout_sensordetail_txt);
                    SensorMode.Tag = i.SensorID.ToString();
                    // Keeps the text before the first comma and turns colons and spaces into
                    // non-breaking spaces. For example, "EMG 1000,x" shows as "EMG 1000" with a
                    // non-breaking space.
                    SensorMode.Text = Regex.Split(i.SensorMode, ",")[0].Replace(':', '\u00A0').Replace(' ', '\u00A0');


                    // Any mode containing EMG in any letter case records its TargetMVC.
                    if (SensorMode.Text.IndexOf("EMG", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // Keyed by display name, so two sensors with the same name share one entry
                        // and the later one wins. The dictionary must exist, which OnResume and
                        // RecordDataStart ensure.
                        if (MVCstripLineDict.ContainsKey(sensorName))
                        {
                            MVCstripLineDict[sensorName] = i.TargetMVC.ToString();
                        }
                        else
                        {
                            MVCstripLineDict.Add(sensorName, i.TargetMVC.ToString());
                        }

                    }



                    SensorMode.Selected = true;
                    SensorMode.Ellipsize = TextUtils.TruncateAt.Marquee;
                    SensorMode.SetSingleLine(true);

                    battery_status = view.FindViewById<ImageView>(Resource.Id.simpleworkout_singlebattery_status_img);
                    battery_status.Tag = i.SensorID.ToString();

                    ledstatus = view.FindViewById<ImageView>(Resource.Id.simpleworkout_led_status_img);
                    ledstatus.Tag = i.SensorID.ToString();


                    sensor_view_list_temp.Add(view);


                }

                return sensor_view_list_temp;
            }

            return sensor_view_list_temp;

        }



        /// <summary>
        /// Queries the battery level and picks one of five images. A null result leaves the image
        /// unchanged, and any exception is caught and ignored.
        /// </summary>
        private async void SetBatteryImage(SensorItem sensor, ImageView battery_status)
        {

            try
            {
                float? batteryQuery = await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.QueryBatteryComponentAsync(sensor.Sensor);

                if (batteryQuery.HasValue)
                {
                    // For example, 0.05 gives the 20 image, 0.5 the 60 image and 0.95 the 100
                    // image.
                    if (batteryQuery < 0.1)
                    {
                        battery_status.SetImageResource(Resource.Drawable.battery_indicator_20);
                    }
                    else if (batteryQuery >= 0.1 && batteryQuery < 0.35)
                    {
                        battery_status.SetImageResource(Resource.Drawable.battery_indicator_40);
                    }
                    else if (batteryQuery >= 0.35 && batteryQuery < 0.7)
                    {
                        battery_status.SetImageResource(Resource.Drawable.battery_indicator_60);
                    }
                    else if (batteryQuery >= 0.7 && batteryQuery < 0.9)
                    {
                        battery_status.SetImageResource(Resource.Drawable.battery_indicator_80);
                    }
                    else if (batteryQuery >= 0.9)
                    {
                        battery_status.SetImageResource(Resource.Drawable.battery_indicator_100);
                    }
                }


            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }



        }

        private void MActivity_RecordDataStart(object sender, RecordStartEventArgs e)
        {

            // A fresh dictionary is made before the grid is built, so only sensors shown in this
            // run go into the summary.
            MVCstripLineDict = new Dictionary<string, string>();
            InitializeGridView();
            /*
             * Timer object and timer settings
             * 
             * 
             */
            timer = new System.Timers.Timer();
            // Each start creates a new timer, which RecordDataStop stops, disposes of and sets to
            // null.
            timer.Interval = 1000; // 1 second
            timer.Elapsed += Timer_Elapsed;
            timer.Start();


            // StartTime is taken after the grid is built, just after the timer starts.
            StartTime = DateTime.Now;



        }

        private void MActivity_RecordDataStop(object sender, RecordStopEventArgs e)
        {
            try
            {
                // The empty catch covers a null sensor_list when no recording has started yet.
                sensor_list.Clear();
            }
            catch
            {
            }

            hour = 0;
            min = 0;
            sec = 0;
            // The counters reset before the timer stops, so a tick already in flight can still
            // move sec from 0 to 1. The timer is nulled here, and a second stop without a start in
            // between finds no timer to stop.
            timer?.Stop();
            timer?.Dispose();
            timer = null;

        }

        private void MActivity_ComponentLost(object sender, ComponentLostEventArgs e)
        {

            SensorItem locateFirst = null;

            try
            {
                // The catch also covers a null sensor_list, leaving locateFirst null so the loss
                // is ignored.
                locateFirst = sensor_list.FirstOrDefault(m => m.SensorID.Equals(e.Component.Id));
            }
            catch
            {
            }


            if (locateFirst != null)
            {

                // A lost sensor only matters during recording. Otherwise nothing happens here.
                if (mRecordFlag)
                {
                    myVib.Vibrate(1000);

                    StopRecording();
                    StopWorkoutScreen?.Invoke(this, new EventArgs());
                    StopPlot();

                    // The dialog is built on the UI thread because this event can arrive on
                    // another thread.
                    mActivity.RunOnUiThread(() =>
                    {
                        ConnectionLost();
                    });
                }
            }


        }


        private void ConnectionLost()
        {

            // Not cancelable, so its one button is the only way out, and it switches to the home
            // page.
            AlertDialog.Builder alert_new = new AlertDialog.Builder(mActivity);
            alert_new.SetTitle(base.GetString(Resource.String.simpleworkout_onconnectionlostmsg));
            alert_new.SetPositiveButton(Resource.String.simpleworkout_onconnectionlostconfirm, (senderAlert, args) =>
            {
                SwitchFragment?.Invoke(this, new OnSwitchFragmentEventArgs(Tag, FragmentTag.HomepageTag));
            });

            alert_new.SetCancelable(false);
            alert_new.Show();
        }

        /// <summary>
        /// No transform data is drawn on this page.
        /// </summary>
        public override void InvalidateFragment(TransformData[] data)
        {
        }

        /// <summary>
        /// This page only stops the run; the home page locks the sensors and starts it.
        /// </summary>
        protected override SolmeLix.Configurations.DataSource.BTDsConfig LockSensor()
        {
            // Returns no sensor config.
            return null;
        }

        private void StartHRAnimation(bool isConnected)
        {
            if (isConnected)
            {
                // The heartrate animation starts each time the panel is shown. Hiding the panel
                // only sets it to Gone.
                heart_rate_layout.Visibility = ViewStates.Visible;
                heart.StartAnimation(AnimationUtils.LoadAnimation(mActivity, Resource.Animation.heartrate));
            }
            else
            {
                heart_rate_layout.Visibility = ViewStates.Gone;
            }
        }


    }
}
