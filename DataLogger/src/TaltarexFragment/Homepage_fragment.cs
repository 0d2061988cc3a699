/*
 * Runs the home page of the logger. It shows three tiles: a sensor count gauge, a GPS gauge that
 * works as a toggle, and a heart-rate gauge that gives way to a live beats-per-minute readout once
 * a monitor reports a connection. The three digital gauges are created in OnCreate, then styled
 * and placed in OnCreateView. The host activity's scan, component-lost, streaming-start and
 * heart-rate events, subscribed in OnAttach, drive every later update. The sensor grid is rebuilt
 * from the global SensorList each time, padded to four tiles, with every tile tagged by its sensor
 * ID. LockSensor registers an EMG Bluetooth config and pushes each allocated sensor's mode and
 * GPIO before logging starts.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using DataLogger.TaltarexActivity;
using DataLogger.TaltarexAnimInterpolator;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexSensor;

using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using SolmeLix.Utils.TaltarexBt;

using Java.Lang;

using Com.Syncfusion.Gauges.RadialGauge;
using Com.Syncfusion.Gauges.SfDigitalGauge;
using Com.Syncfusion.Gauges.SfLinearGauge;

namespace DataLogger.TaltarexFragment
{
    public class Homepage_fragment : BasePlotFragment, DataLogger.TaltarexInterface.IMajorFragment
    {
        /// <summary>
        /// Returns the fragment's own Tag, the string it was added under, so the host can find this
        /// page again.
        /// </summary>
        public override string MajorFragmentTag => Tag;

        /// <summary>
        /// Set only in OnAttach, so every handler and view method here assumes the fragment is
        /// already attached to a TopActivity.
        /// </summary>
        protected override TopActivity mActivity { get; set; } = null;
        private LinearLayout mGPSframeLayout;
        private LinearLayout mHeartrateFrameLayout;
        private LinearLayout mSensorFrameLayout;
        private ImageButton start_button;

        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment = delegate { };
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment = delegate { };
        public event EventHandler<OnHideFragmentEventArgs> HideFragment = delegate { };
        public event EventHandler StartWorkoutScreen = delegate { };
        /// <summary>
        /// Static, so it is shared by every instance and rewritten on each attach.
        /// </summary>
        private static string PACKAGE_NAME;
        private SfDigitalGauge mSensorGauge;
        private SfDigitalGauge mGPSGauge;
        private SfDigitalGauge mHeartrateGauge;
        private TextView heartrate_text;
        private TextView gps_text;
        private TextView sensor_text;
        /// <summary>
        /// Holds the display height (see OnCreateView), and InitializeGauges uses it to size the
        /// gauges.
        /// </summary>
        private int displayWidth;

        private GridLayout mgridLayout;

        private TextView SensorName;
        private TextView SensorMode;
        private ImageView battery_status;
        private ImageView ledstatus;
        private ImageView sensorTypeIcon;

        /// <summary>
        /// Tiles now in the grid, each tagged with its sensor ID string. It is only created at the
        /// end of OnCreateView, so the scan and component-lost handlers need the view to exist
        /// first.
        /// </summary>
        private List<View> sensor_tile;

        private LinearLayout mheartrateLayout;
        private LinearLayout mgpsLayout;

        /// <summary>
        /// The gauges are built once per fragment instance, before any view exists, and styled
        /// later by InitializeGauges when OnCreateView runs.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            mSensorGauge = new SfDigitalGauge(Context);
            mGPSGauge = new SfDigitalGauge(Context);
            mHeartrateGauge = new SfDigitalGauge(Context);
        }

        /// <summary>
        /// The cast means only a TopActivity host works; another activity type throws
        /// InvalidCastException. All four activity events are wired here, before any view is
        /// created.
        /// </summary>
        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            mActivity = (TopActivity)activity;
            mActivity.ScanComplete += MActivity_ScanComplete;
            mActivity.ComponentLost += MActivity_ComponentLost;
            mActivity.StartDataStreaming += MActivity_StartDataStreaming;
            mActivity.UpdateHRMonitor += MActivity_UpdateHRMonitor;
            PACKAGE_NAME = mActivity.PackageName;
        }

        private TextView bpm_figure;
        private ImageView heart;
        private TextView bpm;
        /// <summary>
        /// Heart-rate display state: 0 means the live readout is not set up yet. The first
        /// connected reading sets it to 1. A disconnect or hiding the fragment sets it back to 0.
        /// </summary>
        private int track;
        private RelativeLayout child_heartrate_gauge;
        /// <summary>
        /// The order matters: views are found first, then the heart-rate readout is hidden, then
        /// RefreshPage puts the gauges into their frames. After that the grid gets four placeholder
        /// tiles, and the tile list is created last.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.homepage_details, null);

            mSensorFrameLayout = view.FindViewById<LinearLayout>(Resource.Id.sensor_layout);
            mGPSframeLayout = view.FindViewById<LinearLayout>(Resource.Id.gps_layout);
            mHeartrateFrameLayout = view.FindViewById<LinearLayout>(Resource.Id.heartrate_layout);
            // Reads the display height, not the width, and this value sets the size of all three
            // gauges.
            displayWidth = ((Activity)mActivity).WindowManager.DefaultDisplay.Height;
            mgridLayout = view.FindViewById<GridLayout>(Resource.Id.frameLayout1);
            mSensorFrameLayout.Click += MSensorFrameLayout_Click;
            mHeartrateFrameLayout.Click += MHeartrateFrameLayout_Click;
            mGPSframeLayout.Click += MGPSframeLayout_Click;
            child_heartrate_gauge = view.FindViewById<RelativeLayout>(Resource.Id.child_heartrate_gauge);
            bpm_figure = view.FindViewById<TextView>(Resource.Id.bpm_figure);
            heart = view.FindViewById<ImageView>(Resource.Id.heart_animation);
            bpm = view.FindViewById<TextView>(Resource.Id.bpm);
            // The live heart-rate widgets stay hidden until MActivity_UpdateHRMonitor gets a
            // connected reading.
            child_heartrate_gauge.Visibility = ViewStates.Gone;
            bpm_figure.Visibility = ViewStates.Gone;
            heart.Visibility = ViewStates.Gone;
            bpm.Visibility = ViewStates.Gone;
            start_button = view.FindViewById<ImageButton>(Resource.Id.start_button);
            start_button.Click += Start_button_Click;
            sensor_text = view.FindViewById<TextView>(Resource.Id.sensor_text);
            gps_text = view.FindViewById<TextView>(Resource.Id.gps_text);
            heartrate_text = view.FindViewById<TextView>(Resource.Id.heartrate_text);
            sensor_text.SetTextColor(Color.Black);
            gps_text.SetTextColor(Color.Black);
            heartrate_text.SetTextColor(Color.Black);
            sensor_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
            gps_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
            heartrate_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 19);
            // Must follow the FindViewById calls and the displayWidth read, because it adds the
            // gauges to those frames and sizes them from that value.
            RefreshPage();
            // Fills the grid with four empty tiles until a scan or UpdateHomePage supplies real
            // sensors.
            AddDummySensor();
            sensor_tile = new List<View>();
            return view;
        }

        /// <summary>
        /// Hiding only resets track, so the next connected heart-rate reading runs the full show
        /// sequence again and restarts the heart animation. Showing sets the title, raises
        /// ShowFragment and rebuilds the grid. Any exception thrown while posting is discarded.
        /// </summary>
        public override void OnHiddenChanged(bool hidden)
        {
            if (hidden) { track = 0; return; }

            mActivity.SupportActionBar.SetTitle(Resource.String.title_homepage);
            ShowFragment(this, new OnShowFragmentEventArgs(this));
            try
            {
                mActivity.RunOnUiThread(() =>
                {
                    UpdateHomePage();
                });
            }
            catch (System.Exception ex)
            {

            }
        }
        public override void OnResume()
        {
            base.OnResume();
        }
        /// <summary>
        /// Clears the grid and inserts four placeholder tiles at positions 0 to 3.
        /// </summary>
        private void AddDummySensor()
        {
            var inflater = mActivity.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            mgridLayout.RemoveAllViews();
            for (int i = 0; i < 4; i++)
            {
                var grid_tile = inflater.Inflate(Resource.Layout.homepage_tiledata_empty, null);
                mgridLayout.AddView(grid_tile, i);
            }

        }
        /// <summary>
        /// Tiles are tagged with SensorID.ToString(), so the lost component's Id is turned into a
        /// string and compared as a Java string. The page is rebuilt only if the lost sensor has a
        /// tile.
        /// </summary>
        private void MActivity_ComponentLost(object sender, ComponentLostEventArgs e)
        {
            var deviceId = e.Component.Id;
            var existingView = sensor_tile.FirstOrDefault(m => m.Tag != null && m.Tag.Equals((Java.Lang.Object)deviceId.ToString()));
            if (existingView != null)
            {
                mActivity.RunOnUiThread(() =>
                {
                    UpdateHomePage();
                });
            }
        }
        /// <summary>
        /// Callers post this to the UI thread. It brings the GPS gauge in line with the global
        /// flag, then rebuilds the grid from SensorList.
        /// </summary>
        public void UpdateHomePage()
        {
            if (TaltarexGlobal.Singleton.Instance.IsGPSAllowed)
            {
                UpdateGPSgauge(true);
            }
            else
            {
                UpdateGPSgauge(false);
            }
            List<SensorItem> sensor_list = TaltarexGlobal.Singleton.Instance.SensorList;
            int sensor_count = sensor_list.Count();
            // RowCount becomes 3 only for 5 to 7 sensors and is never set back, so it stays 3
            // after the count drops. For example, 6 sensors set it to 3, while 4 or 8 leave it
            // unchanged.
            if (sensor_count > 4 && sensor_count < 8)
            {
                mgridLayout.RowCount = 3;
            }
            sensor_tile.Clear();
            // GenerateGrid returns a new list, so the cleared list is replaced rather than
            // refilled.
            sensor_tile = GenerateGrid(sensor_list);
            var position = 0;
            mgridLayout.RemoveAllViews();
            foreach (View _view in sensor_tile)
            {
                mgridLayout.AddView(_view, position);
                var tag = _view.Tag;
                position++;
            }
        }
        /// <summary>
        /// True shows the enabled text in green and false shows the disabled text in amber. The
        /// dimmed segments get the same colour as the characters.
        /// </summary>
        public void UpdateGPSgauge(bool status)
        {
            if (status)
            {

                if (mGPSGauge != null)
                {
                    mGPSGauge.Value = GetString(Resource.String.title_enableGPS).ToUpper();
                    mGPSGauge.CharacterStroke = (int)Color.Rgb(2, 186, 94);
                    mGPSGauge.DimmedSegmentColor = (int)Color.Rgb(2, 186, 94);
                }
            }
            else
            {
                if (mGPSGauge != null)
                {
                    mGPSGauge.Value = GetString(Resource.String.title_disableGPS).ToUpper();
                    mGPSGauge.CharacterStroke = (int)Color.Rgb(219, 153, 7);
                    mGPSGauge.DimmedSegmentColor = (int)Color.Rgb(219, 153, 7);
                }
            }
        }
        /// <summary>
        /// Posted to the UI thread because it changes views. On the first connected reading (track
        /// 0) the static gauge is swapped out for the live readout and the heart animation starts.
        /// Later readings only change the number. A disconnect hides the readout, resets track and
        /// puts the gauge back.
        /// </summary>
        private void MActivity_UpdateHRMonitor(object sender, BPMEventArgs e)
        {
            mActivity.RunOnUiThread(() =>
            {
                if (e.IsConnected)
                {
                    if (track == 0)
                    {
                        // The gauge leaves the frame so the live readout can take its place there.
                        mHeartrateFrameLayout.RemoveView(mHeartrateGauge);
                        track++;
                        child_heartrate_gauge.Visibility = ViewStates.Visible;
                        bpm_figure.Visibility = ViewStates.Visible;
                        heart.Visibility = ViewStates.Visible;
                        bpm.Visibility = ViewStates.Visible;
                        bpm_figure.SetText(e.BeatsPerMinute.ToString(), TextView.BufferType.Normal);
                        heart.StartAnimation(Android.Views.Animations.AnimationUtils.LoadAnimation(mActivity, Resource.Animation.heart_beating));
                    }
                    else
                    {
                        bpm_figure.SetText(e.BeatsPerMinute.ToString(), TextView.BufferType.Normal);
                    }
                }
                else
                {
                    child_heartrate_gauge.Visibility = ViewStates.Gone;
                    bpm_figure.Visibility = ViewStates.Gone;
                    heart.Visibility = ViewStates.Gone;
                    bpm.Visibility = ViewStates.Gone;
                    track = 0;
                    // Puts back the gauge that was removed when the first connected reading
                    // arrived.
                    mHeartrateFrameLayout.AddView(mHeartrateGauge);
                }
            });
        }
        /// <summary>
        /// Asks the host to switch from this page, identified by its Tag, to the sensor page.
        /// </summary>
        private void MSensorFrameLayout_Click(object sender, EventArgs e)
        {
            SwitchFragment(this, new OnSwitchFragmentEventArgs(Tag, FragmentTag.SensorPageTag));
        }
        /// <summary>
        /// Asks the host to switch from this page to the heart-rate page.
        /// </summary>
        private void MHeartrateFrameLayout_Click(object sender, EventArgs e)
        {
            SwitchFragment(this, new OnSwitchFragmentEventArgs(Tag, FragmentTag.HeartratePageTag));
        }
        /// <summary>
        /// The GPS tile acts as a toggle. It flips the global IsGPSAllowed flag and repaints the
        /// gauge to match; it does not open another page.
        /// </summary>
        private void MGPSframeLayout_Click(object sender, EventArgs e)
        {
            if (TaltarexGlobal.Singleton.Instance.IsGPSAllowed)
            {
                TaltarexGlobal.Singleton.Instance.IsGPSAllowed = false;
                UpdateGPSgauge(false);
            }
            else
            {
                TaltarexGlobal.Singleton.Instance.IsGPSAllowed = true;
                UpdateGPSgauge(true);
            }
        }
        /// <summary>
        /// Styles the gauges, then adds the GPS and heart-rate gauges to their frames. The sensor
        /// gauge is styled here but not added. Failures are logged at debug level, with the
        /// exception source as the tag.
        /// </summary>
        private void RefreshPage()
        {
            try
            {
                InitializeGauges();
                this.mGPSframeLayout.AddView(this.mGPSGauge);
                this.mHeartrateFrameLayout.AddView(this.mHeartrateGauge);
            }
            catch (System.Exception ex)
            {
                Log.Debug(ex.Source, ex.Message);
            }
        }
        /// <summary>
        /// Each gauge gets the same segment size, spacing and dim alpha. The sensor gauge shows the
        /// SensorList count in blue. The GPS gauge takes its colour and text from IsGPSAllowed. The
        /// heart-rate gauge is always amber and shows the same text as the GPS disabled state.
        /// </summary>
        private void InitializeGauges()
        {
            //For Digital Gauge
            this.mSensorGauge.CharacterType = CharacterTypes.SegmentSeven;
            mSensorGauge.CharacterStroke = (int)Color.Rgb(20, 108, 237);
            this.mSensorGauge.CharacterHeight = 25;
            this.mSensorGauge.CharactersSpacing = 2;
            this.mSensorGauge.CharacterWidth = 12;
            mSensorGauge.SegmentStrokeWidth = 2;
            mSensorGauge.DimmedSegmentColor = (int)Color.Rgb(20, 108, 237);
            mSensorGauge.DimmedSegmentAlpha = 30;

            // One LayoutParams object is shared by all three gauges. The side is the display
            // height divided by 8 with integer division, so a height of 1920 gives 240 px square
            // gauges.
            Android.Widget.LinearLayout.LayoutParams mLayout = new Android.Widget.LinearLayout.LayoutParams(displayWidth / 8, displayWidth / 8);
            this.mSensorGauge.LayoutParameters = mLayout;

            mSensorGauge.Value = TaltarexGlobal.Singleton.Instance.SensorList.Count.ToString();

            //For GPS Gauge
            this.mGPSGauge.CharacterType = CharacterTypes.EightCrossEightDotMatrix;


            mGPSGauge.CharacterStroke = (int)(TaltarexGlobal.Singleton.Instance.IsGPSAllowed ? Color.Rgb(2, 186, 94) : Color.Rgb(219, 153, 7));
            this.mGPSGauge.CharacterHeight = 25;
            this.mGPSGauge.CharactersSpacing = 2;
            this.mGPSGauge.CharacterWidth = 12;
            mGPSGauge.SegmentStrokeWidth = 2;
            mGPSGauge.DimmedSegmentColor = (int)(TaltarexGlobal.Singleton.Instance.IsGPSAllowed ? Color.Rgb(2, 186, 94) : Color.Rgb(219, 153, 7));
            mGPSGauge.DimmedSegmentAlpha = 30;

            this.mGPSGauge.LayoutParameters = mLayout;

            mGPSGauge.Value = TaltarexGlobal.Singleton.Instance.IsGPSAllowed ? GetString(Resource.String.title_enableGPS).ToUpper() : GetString(Resource.String.title_disableGPS).ToUpper();

            //For Heartrate Gauge
            this.mHeartrateGauge.CharacterType = CharacterTypes.EightCrossEightDotMatrix;
            mHeartrateGauge.CharacterStroke = (int)Color.Rgb(219, 153, 7);
            this.mHeartrateGauge.CharacterHeight = 25;
            this.mHeartrateGauge.CharactersSpacing = 2;
            this.mHeartrateGauge.CharacterWidth = 12;
            mHeartrateGauge.SegmentStrokeWidth = 2;
            mHeartrateGauge.DimmedSegmentColor = (int)Color.Rgb(219, 153, 7);
            mHeartrateGauge.DimmedSegmentAlpha = 30;

            this.mHeartrateGauge.LayoutParameters = mLayout;

            mHeartrateGauge.Value = GetString(Resource.String.title_disableGPS).ToUpper();

        }

        /// <summary>
        /// Plays the start-button bounce, using the custom interpolator with arguments 0.05 and 10,
        /// and raises StartWorkoutScreen at once without waiting for the animation to finish.
        /// </summary>
        private void Start_button_Click(object sender, EventArgs e)
        {
            Animation anim = Android.Views.Animations.AnimationUtils.LoadAnimation(mActivity, Resource.Animation.start_button_anim);
            MyBounceInterpolator interpolator = new MyBounceInterpolator(0.05, 10);
            anim.Interpolator = interpolator;
            start_button.StartAnimation(anim);
            StartWorkoutScreen(this, new EventArgs());
        }

        /// <summary>
        /// Logging starts only when a sensor is allocated and GPS is enabled, and only if plotting
        /// is not already running. It starts plotting, then recording, then switches to the workout
        /// page. The sensor flag is checked first, so if both flags are false the sensor toast is
        /// shown.
        /// </summary>
        private void MActivity_StartDataStreaming(object sender, OnDataLoggingStartEventArgs e)
        {
            if (e.SensorAllocatedFlag && e.GPSEnabledFlag)
            {
                if (!mStartFlag)
                {
                    StartPlot();
                    StartRecording();
                    SwitchFragment(this, new OnSwitchFragmentEventArgs(Tag, FragmentTag.WorkoutPageTag));
                }
            }
            else if (!e.SensorAllocatedFlag)
            {
                Toast.MakeText(mActivity, Resource.String.toast_please_enable_atleast_one_sensor, ToastLength.Long).Show();
            }
            else
            {
                // Reached only when a sensor is allocated but GPS is not enabled.
                Toast.MakeText(mActivity, "Cannot start DataLogging", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Refreshes the sensor count gauge, then rebuilds the grid from the new SensorList.
        /// </summary>
        private void MActivity_ScanComplete(object sender, OnSensorScanCompleteEventArgs e)
        {
            mSensorGauge.Value = TaltarexGlobal.Singleton.Instance.SensorList.Count.ToString();
            AddSensor();
        }
        /// <summary>
        /// Like UpdateHomePage, but the GPS gauge is left alone and only the tile building and grid
        /// filling are posted to the UI thread. The row count and list clearing happen on the
        /// calling thread.
        /// </summary>
        private void AddSensor()
        {
            List<SensorItem> sensor_list = TaltarexGlobal.Singleton.Instance.SensorList;
            int sensor_count = sensor_list.Count();
            if (sensor_count > 4 && sensor_count < 8)
            {
                mgridLayout.RowCount = 3;
            }
            sensor_tile.Clear();
            // The tiles are built and the grid filled in one posted callback, so the views are
            // touched on the UI thread and the grid gets the new tile list.
            mActivity.RunOnUiThread(() =>
            {
                sensor_tile = GenerateGrid(sensor_list);
                var position = 0;
                mgridLayout.RemoveAllViews();
                foreach (View _view in sensor_tile)
                {
                    mgridLayout.AddView(_view, position);
                    var tag = _view.Tag;
                    position++;
                }
            });
        }

        /// <summary>
        /// Inflates one tile per sensor, tagging the tile and its child views with the sensor ID
        /// string so MActivity_ComponentLost can match them. One to three sensors are padded with
        /// empty tiles up to four, four or more get no padding, and an empty list gives four empty
        /// tiles. For example, 2 sensors give 2 sensor tiles and 2 empty ones.
        /// </summary>
        private List<View> GenerateGrid(List<SensorItem> sensor_list)
        {
            var inflater = mActivity.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            List<View> tile = new List<View>();
            if (sensor_list.Count > 0)
            {
                foreach (SensorItem item in sensor_list)
                {
                    // Only the type codes "14", "16" and "17" choose a specific icon; any other
                    // code falls back to the EMG logo.
                    int logo = Resource.Drawable.logo_EMG;
                    switch (item.SensorType)
                    {
                        case "14":
                            logo = Resource.Drawable.logo_EMG;
                            break;
                        case "16":
                            logo = Resource.Drawable.LogoGyroscope;
                            break;
                        case "17":
                            logo = Resource.Drawable.AccelerometerLogo;
                            break;
                        default:
                            logo = Resource.Drawable.logo_EMG;
                            break;
                    }

                    View grid_tile = inflater.Inflate(Resource.Layout.homepage_tiledata_generic, null);
                    grid_tile.Tag = item.SensorID.ToString();
                    // These view fields are overwritten for each tile, so after the loop they
                    // point to the last sensor's views.
                    SensorName = grid_tile.FindViewById<TextView>(Resource.Id.sensor_name);
                    SensorName.Tag = item.SensorID.ToString();
                    // A non-empty alias wins over the sensor's own name.
                    string sensorDisplayName = string.IsNullOrEmpty(item.AliasName) ? item.SensorName : item.AliasName;
                    SensorName.Text = sensorDisplayName;
                    SensorName.Selected = true;
                    SensorName.Ellipsize = Android.Text.TextUtils.TruncateAt.Marquee;
                    SensorName.SetSingleLine(true);
                    SensorMode = grid_tile.FindViewById<TextView>(Resource.Id.sensor_mode);
                    SensorMode.Tag = item.SensorID.ToString();
                    // Keeps only the text before the first comma and turns colons and spaces into
                    // non-breaking spaces, so the text does not wrap. For example, "A: B,C"
                    // becomes "A", two non-breaking spaces, then "B".
                    SensorMode.Text = System.Text.RegularExpressions.Regex.Split(item.SensorMode, ",")[0].Replace(':', '\u00A0').Replace(' ', '\u00A0');
                    SensorMode.Selected = true;
                    SensorMode.Ellipsize = Android.Text.TextUtils.TruncateAt.Marquee;
                    SensorMode.SetSingleLine(true);
                    battery_status = grid_tile.FindViewById<ImageView>(Resource.Id.battery_status);
                    battery_status.Tag = item.SensorID.ToString();
                    // Not awaited, so the tile goes into the list straight away and the battery
                    // icon is set later, when the query completes.
                    SetBatteryImage(item, battery_status);
                    ledstatus = grid_tile.FindViewById<ImageView>(Resource.Id.ledstatus);
                    ledstatus.Tag = item.SensorID.ToString();
                    sensorTypeIcon = grid_tile.FindViewById<ImageView>(Resource.Id.sensorTypeIcon);
                    sensorTypeIcon.SetImageResource(logo);
                    tile.Add(grid_tile);
                }
                if (tile.Count > 0 && tile.Count < 4)
                {
                    var remainingTiles = 4 - tile.Count;
                    for (int j = 0; j < remainingTiles; j++)
                    {
                        View grid_tile1 = inflater.Inflate(Resource.Layout.homepage_tiledata_empty, null);
                        tile.Add(grid_tile1);
                    }
                }
                return tile;
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    View grid_tile = inflater.Inflate(Resource.Layout.homepage_tiledata_empty, null);
                    tile.Add(grid_tile);
                }
                return tile;
            }
        }
        /// <summary>
        /// Asks the first pipeline's Bluetooth manager for the charge fraction. Below 0.1 shows
        /// bat_00, 0.1 to under 0.35 shows bat_10, 0.35 to under 0.7 shows bat_25, 0.7 to under 0.9
        /// shows bat_50, and 0.9 or above shows bat_100; for example, 0.5 shows bat_25. A null
        /// result leaves the layout's default image, and exceptions are caught and dropped.
        /// </summary>
        private async void SetBatteryImage(SensorItem sensor, ImageView battery_status)
        {
            try
            {
                var batterylife = await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.QueryBatteryComponentAsync(sensor.Sensor as Component);
                if (batterylife != null)
                {
                    if ((double)batterylife < 0.1)
                    {
                        battery_status.SetImageResource(Resource.Drawable.bat_00);
                    }
                    else if ((double)batterylife >= 0.1 && (double)batterylife < 0.35)
                    {
                        battery_status.SetImageResource(Resource.Drawable.bat_10);
                    }
                    else if ((double)batterylife >= 0.35 && (double)batterylife < 0.7)
                    {
                        battery_status.SetImageResource(Resource.Drawable.bat_25);
                    }
                    else if ((double)batterylife >= 0.7 && (double)batterylife < 0.9)
                    {
                        battery_status.SetImageResource(Resource.Drawable.bat_50);
                    }
                    else if ((double)batterylife >= 0.9)
                    {
                        battery_status.SetImageResource(Resource.Drawable.bat_100);
                    }
                }
            }
            catch (System.Exception e)
            {
                string message = e.Message;
            }
        }

        /// <summary>
        /// This page shows no plotted data, so incoming transform frames are ignored.
        /// </summary>
        public override void InvalidateFragment(TransformData[] data)
        {
        }

        public void SelfCheck()
        {
        }
        /// <summary>
        /// Builds the logging config. NumberOfSensors counts every component of the first pipeline,
        /// allocated or not. Only allocated components get their sample mode and GPIO set from the
        /// matching SensorList entry.
        /// </summary>
        protected override BTDsConfig LockSensor()
        {
            System.Console.WriteLine("Lock Sensor");
            // Any earlier TaltarexBTConfig registered under the empty key is removed first, so the
            // new EMG config replaces it and is not registered twice.
            TaltarexBTConfig tbc = new TaltarexBTConfig() { EOS = EmgOrSimulate.Emg };
            if (PortableIoc.Instance.CanResolve<TaltarexBTConfig>(""))
            {
                PortableIoc.Instance.Unregister<TaltarexBTConfig>("");
            }
            PortableIoc.Instance.Register<TaltarexBTConfig>(ioc => tbc, "");

            BTDsConfig bt = new BTDsConfig();

            // Counts all components, including those not allocated, so it can be larger than the
            // number configured below.
            bt.NumberOfSensors = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components.Count;

            // Each allocated component is cast to SensorTaltarexBt, so a component of another type
            // throws InvalidCastException.
            foreach (SensorTaltarexBt somecomp in PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components.Where(x => x.State == SelectionState.Allocated))
            {
                // Stops the whole lock with an exception as soon as an allocated sensor has no
                // configuration, and sensors later in the loop are left untouched.
                if (somecomp.Configuration == null)
                {
                    throw new System.Exception("No available configuraion");
                }

                // A SensorList entry with the same ID is required. Without one, FirstOrDefault
                // returns null and the next line throws NullReferenceException.
                var sensorItem = TaltarexGlobal.Singleton.Instance.SensorList.FirstOrDefault(s => s.SensorID.Equals(somecomp.Id));
                somecomp.Configuration.SelectSampleMode(sensorItem.SensorMode);
                somecomp.Configuration.SetGPIO(sensorItem.SensorGPIO);
            }
            return bt;
        }
    }
}
