/*
 * Shows a workout screen with three seven-segment gauges for timer, speed and distance, plus a
 * speed chart, and runs a stopwatch on the timer gauge. The gauges, chart and timer are created
 * once in OnCreate and placed into the inflated layout by RefreshSample each time OnCreateView
 * runs. A System.Timers.Timer ticks every 100 ms, advances the shared mins, secs and millisecond
 * counters and posts the new text to the UI thread. Once plotting has started, the stop button
 * raises the stop and switch events and halts the timer.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Graphics;
using System.Timers;
using System.Collections.Concurrent;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexManager;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexInterface;
using DataLogger.TaltarexGlobal;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using Com.Syncfusion.Gauges.SfDigitalGauge;
using Com.Syncfusion.Charts;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Events;

namespace DataLogger.TaltarexFragment
{
    public class workout_fragment : BasePlotFragment, IMajorFragment
    {
        /// <summary>
        /// SwitchFragment and StopWorkoutScreen are raised by StopButton_Click to leave this
        /// screen; ShowFragment and HideFragment are declared for IMajorFragment and are not raised
        /// in this class.
        /// </summary>
        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        public event EventHandler<OnHideFragmentEventArgs> HideFragment;
        public event EventHandler StopWorkoutScreen;

        public override string MajorFragmentTag => Tag;
        private FrameLayout distanceGauge_layout, speedGauge_layout, timerGauge_layout;
        private LinearLayout graph_layout;
        private SfDigitalGauge distanceGauge;
        private SfDigitalGauge timerGauge;
        private SfDigitalGauge speedGauge;
        private SfChart speedChart;
        private System.Timers.Timer timer;
        private int mins, secs;
        /// <summary>
        /// Starts at 1, so the first tick shows 0:00:101 and ten ticks make 1001. The reset then
        /// sets it to 0, and each later second takes ten ticks to go from 0 to 1000.
        /// </summary>
        private int millisecond=1;
        string PACKAGE_NAME;
        protected override TopActivity mActivity { get; set; }
        private Android.Widget.Button stopButton;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // These are built once per fragment instance so they survive view recreation;
            // RefreshSample reattaches them to each new layout.
            distanceGauge = new SfDigitalGauge(Context);
            speedGauge = new SfDigitalGauge(Context);
            timerGauge = new SfDigitalGauge(Context);
            speedChart = new SfChart(Context);
            timer = new System.Timers.Timer();
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View myView = inflater.Inflate(Resource.Layout.workout_layout, null);
            distanceGauge_layout = myView.FindViewById<FrameLayout>(Resource.Id.workout_distanceGauege_layout);
            speedGauge_layout = myView.FindViewById<FrameLayout>(Resource.Id.workout_speedGauege_layout);
            timerGauge_layout = myView.FindViewById<FrameLayout>(Resource.Id.workout_timerGauege_layout);
            graph_layout = myView.FindViewById<LinearLayout>(Resource.Id.workout_graph_layout);
            stopButton = myView.FindViewById<Button>(Resource.Id.stop_plot_button);
            stopButton.Click += StopButton_Click;
            // Unsubscribing before subscribing keeps exactly one Elapsed handler when OnCreateView
            // runs again. Start resumes counting from the current counters, which are not reset.
            timer.Interval = 100;
            timer.Elapsed -= Timer_Elapsed;
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
            RefreshSample();

            return myView;
        }
        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The host must be a TopActivity, or this cast throws InvalidCastException. The two
            // activity events are subscribed again on every attach.
            mActivity = (TopActivity)activity;
            mActivity.ScanComplete += MActivity_ScanComplete;
            mActivity.ComponentLost += MActivity_ComponentLost;
            PACKAGE_NAME = mActivity.PackageName;
        }
        public override void OnResume()
        {
            base.OnResume();
        }
        public override void OnDestroy()
        {
            // Stopping the timer here ends the background ticks that would otherwise keep posting
            // to the activity.
            timer.Stop();
            base.OnDestroy();
        }
        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);
        }
        void StopButton_Click(object sender, EventArgs e) {
            // mStartFlag comes from the base class, and when it is false the tap does nothing.
            // Listeners hear StopWorkoutScreen before plotting stops and before the switch to the
            // homepage, and the timer stops last.
            if (mStartFlag)
            {
                StopWorkoutScreen?.Invoke(this, new EventArgs());
                StopPlot();
                SwitchFragment?.Invoke(this, new OnSwitchFragmentEventArgs(Tag, FragmentTag.HomepageTag));
                timer.Stop();
            }
        }
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the counters change off
        /// the UI thread and only the gauge text is posted back. When secs reaches 60, mins goes up
        /// and secs returns to 0, so 0:59 rolls over to 1:00.
        /// </summary>
        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            millisecond += (int)timer.Interval;
            if (millisecond >= 1000)
            {
                secs++;
                millisecond = 0;
            }

            if (secs >= 60)
            {
                mins++;
                secs = 0;
            }

            mActivity.RunOnUiThread(() => {
 
                // The format pads seconds to two digits and milliseconds to three, for example
                // 2:05:300.
                timerGauge.Value = string.Format("{0}:{1:00}:{2:000}", mins, secs, millisecond);

            });
        }
        /// <summary>
        /// Any exception from setup or AddView is only logged, so a failure can leave some gauges
        /// unattached.
        /// </summary>
        private void RefreshSample()
        {
            try
            {
                InitializeGauges();
                InitializeChart();
                // AddView throws if a view already has a parent, so views kept from an earlier
                // layout are detached from it first.
                (timerGauge.Parent as ViewGroup)?.RemoveView(timerGauge);
                (speedGauge.Parent as ViewGroup)?.RemoveView(speedGauge);
                (distanceGauge.Parent as ViewGroup)?.RemoveView(distanceGauge);
                (speedChart.Parent as ViewGroup)?.RemoveView(speedChart);
                timerGauge_layout.AddView(timerGauge);
                speedGauge_layout.AddView(speedGauge);
                distanceGauge_layout.AddView(distanceGauge);
                graph_layout.AddView(speedChart);
            }
            catch (Exception E)
            {
                Log.Debug(E.Source, E.Message);
            }
        }
        /// <summary>
        /// The horizontal axis is a date-time axis stepped every 5 minutes with no range padding.
        /// The vertical axis runs from 0 to 30 in steps of 5 with additional padding, and the
        /// titles are set as written below.
        /// </summary>
        private void InitializeChart()
        {
            NumericalAxis primaryAxis = new NumericalAxis();
            DateTimeAxis time = new DateTimeAxis()
            {
                IntervalType = DateTimeIntervalType.Minutes,

                Interval = 5,
                RangePadding = DateTimeRangePadding.None,

            };
            speedChart.PrimaryAxis = time;
            speedChart.PrimaryAxis.Title.Text = "speed(m/s)";
            NumericalAxis secondaryAxis = new NumericalAxis()
            {
                Minimum=0,
                Maximum=30,
                Interval = 5,
                RangePadding = NumericalPadding.Additional,

            };
         
            speedChart.SecondaryAxis = secondaryAxis;
            speedChart.SecondaryAxis.Title.Text = "Time (mins)";
            speedChart.Title.SetTextColor(Android.Graphics.Color.Blue);
        }
        /// <summary>
        /// All three gauges share size and spacing and use their stroke colour at alpha 30 for
        /// unlit segments, so dimmed segments show faintly in the same hue. Speed and distance get
        /// fixed starting values.
        /// </summary>
        private void InitializeGauges()
        {
            timerGauge.CharacterType = CharacterTypes.SegmentSeven;
            timerGauge.CharacterStroke = Color.Rgb(20, 108, 237);
            timerGauge.CharacterHeight = 25;
            timerGauge.CharactersSpacing = 2;
            timerGauge.CharacterWidth = 12;
            timerGauge.SegmentStrokeWidth = 2;
            timerGauge.DimmedSegmentColor = Color.Rgb(20, 108, 237);
            timerGauge.DimmedSegmentAlpha = 30;

            speedGauge.CharacterType = CharacterTypes.SegmentSeven;
            speedGauge.CharacterStroke = Color.Rgb(2, 186, 94);
            speedGauge.CharacterHeight = 25;
            speedGauge.CharactersSpacing = 2;
            speedGauge.CharacterWidth = 12;
            speedGauge.SegmentStrokeWidth = 2;
            speedGauge.DimmedSegmentColor = Color.Rgb(2, 186, 94);
            speedGauge.DimmedSegmentAlpha = 30;
            speedGauge.Value = "10";

            distanceGauge.CharacterType = CharacterTypes.SegmentSeven;

            distanceGauge.CharacterStroke = Color.Rgb(219, 153, 7);
            distanceGauge.CharacterHeight = 25;
            distanceGauge.CharactersSpacing = 2;
            distanceGauge.CharacterWidth = 12;
            distanceGauge.SegmentStrokeWidth = 2;
            distanceGauge.DimmedSegmentColor = Color.Rgb(219, 153, 7);
            distanceGauge.DimmedSegmentAlpha = 30;

            distanceGauge.Value = "0.5";
        }
        private FrameLayout Getcontent_distance(Context context)
        {
            SfDigitalGauge gauge = new SfDigitalGauge(context);
            gauge.CharacterType = CharacterTypes.EightCrossEightDotMatrix;
            gauge.Value = "24";
            FrameLayout frameLayout = new FrameLayout(context);
            frameLayout.AddView(gauge);
            return frameLayout;
        }
        void MActivity_ComponentLost(object sender, ComponentLostEventArgs e)
        {
        }


        protected override BTDsConfig LockSensor()
        {
            return null;
        }

        public override void InvalidateFragment(TransformData[] data)
        {
        }
    }
}
