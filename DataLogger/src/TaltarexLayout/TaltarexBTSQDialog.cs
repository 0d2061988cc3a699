using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using DataLogger.TaltarexEvent;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Contracts;
using SolmeLix.Configurations.Component;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using SolmeLix.Configurations;
using DataLogger.TaltarexSensor;
using DataLogger.TaltarexSummary;
using DataLogger.TaltarexInterface;
using Com.Syncfusion.Gauges.SfCircularGauge;
using Com.Syncfusion.Charts;
using System.Collections.ObjectModel;
using DataLogger.Util;
using System.Threading;
using DataLogger.TaltarexLayout;
using DataLogger.TaltarexActivity;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Utils.TaltarexBt;
using SolmeLix.Utils;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;
using DataLogger.TaltarexGlobal;
using Com.Syncfusion.Charts.Enums;
using Com.Syncfusion.Gauges.SfCircularGauge.Enums;
using static Com.Syncfusion.Charts.ChartAxis;
using Android.Support.V4.App;
using Com.Syncfusion.Charts.Renderer;
using static Com.Syncfusion.Charts.ColumnSeries;

namespace DataLogger.TaltarexLayout
{
    /// <summary>
    /// Dialog that configures one wireless sensor for live capture, shows three dial gauges and a
    /// clipping flag, and can add a scrolling plot of the raw signal. It also acts as a major
    /// fragment through the switch, show and hide events.
    /// </summary>
    public class TaltarexBTSQDialog : Android.App.DialogFragment, IMajorFragment
    {

        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        public event EventHandler<OnHideFragmentEventArgs> HideFragment;

        public string MajorFragmentTag => Tag;
        private TopActivity mActivity;

        private SensorTaltarexBt mComponent;
        private ITaltarexBtManager mComponentManager;
        private SensorItem mItem;
        private ITransformManager mTransformManager;

        private bool mLockFlag = false;
        private bool mStartFlag = false;

        private TextView mTitleText;
        private Button mCancelButton;
        private Button mStartButton;
        private Android.Widget.RelativeLayout mPlotLayout;

        private TextView mIsClip;
        public bool IsFirstRun = false;

        /// <summary>
        /// Starts at 0 with a maximum of 1, so the cancel handler blocks until the task-complete
        /// handler releases it once. A second Release before a wait would throw
        /// SemaphoreFullException because the count can't go above 1.
        /// </summary>
        private SemaphoreSlim mSignal = new SemaphoreSlim(0, 1);

        /// <summary>
        /// These are the initial visible time window of the plot in seconds. ResetPlotXaxis
        /// replaces them with the global timeline values.
        /// </summary>
        private float X_Max = 13;
        private float X_Min = 0;
        public float mDataIndex = 0;
        private float X_Range = 13;
        private float X_Current = 0;

        private float snr;
        private float linescore;

        private float clippingscore;
        private float baselinescore;

        private Button DisplayGraph;
        private bool isGraphShown = false;

        private ObservableCollection<SfChartDataPoint> data;
        private FrameLayout mframe_snr;
        private FrameLayout mframe_clipping;
        private FrameLayout mframe_linescore;

        private SfCircularGauge circularGauge1;
        private CircularScale circularScale1;
        private TickSetting majorTickstings1;
        private NeedlePointer needlePointer1;
        private RangePointer rangePointer1;

        private SfCircularGauge circularGauge2;
        private CircularScale circularScale2;
        private TickSetting majorTickstings2;
        private NeedlePointer needlePointer2;
        private RangePointer rangePointer2;

        private SfCircularGauge circularGauge3;
        private CircularScale circularScale3;
        private TickSetting majorTickstings3;
        private NeedlePointer needlePointer3;
        private RangePointer rangePointer3;

        private Dictionary<Guid, IPlotDataSeries> mDataLineDictionary;
        private Dictionary<Guid, PlotModel> mPlotModelDictionary;
        private BlackBox mform2;
        private Android.App.Fragment mfragment;

        private SfChart chart;
        private Button mdisplayGraph;
   
        /// <summary>
        /// Keeps the calling fragment so the dialog can relink the sensor on dismiss, and the
        /// activity so it can drive start and stop. The activity is cast with "as", so a context
        /// that is not a TopActivity leaves mActivity null and the later calls fail.
        /// </summary>
        public TaltarexBTSQDialog(Android.App.Fragment fragment, Android.App.Activity context, SensorTaltarexBt component, ITaltarexBtManager manager,
            SensorItem item)
        {
            this.mfragment = fragment;
            this.mActivity = context as TopActivity;
            this.mComponent = component;
            this.mComponentManager = manager;
            this.mItem = item;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The manager handed to the constructor is replaced here by the activity's, so the
            // activity's instance is the one actually used.
            this.mComponentManager = mActivity.mComponentManager;
            this.mTransformManager = mActivity.mTransformManager;
            // Registers this dialog as the current one on the activity. The cancel handler clears
            // it again before dismissing.
            this.mActivity.mCurrentDialogFrag = this;

            // The activity raises these events when capture starts or finishes. The button label
            // and the cancel handshake depend on them.
            this.mActivity.TaskStart += MActivity_TaskStart;
            this.mActivity.TaskComplete += MActivity_TaskComplete;
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var root = inflater.Inflate(Resource.Layout.taltarex_bt_sq_dialog, null);

            this.mTitleText = root.FindViewById<TextView>(Resource.Id.fragment_bt_imu_title);
            this.mTitleText.Text = String.IsNullOrEmpty(this.mItem.AliasName) ?
                this.mItem.SensorName : this.mItem.AliasName;

            this.mCancelButton = root.FindViewById<Button>(Resource.Id.taltarex_bt_sq_cancel_button);
            this.mCancelButton.Click += MCancelButton_Click;
            this.mStartButton = root.FindViewById<Button>(Resource.Id.taltarex_bt_sq_start_button);
            this.mStartButton.Click += MStartButton_Click;

            mframe_snr = root.FindViewById<FrameLayout>(Resource.Id.frame_snr);
            mframe_clipping = root.FindViewById<FrameLayout>(Resource.Id.frame_clipping);
            mframe_linescore = root.FindViewById<FrameLayout>(Resource.Id.frame_linescore);

            this.mPlotLayout = root.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.taltarex_bt_sq_plot_layout);

            mIsClip = root.FindViewById<TextView>(Resource.Id.IsClipped);

            mdisplayGraph = root.FindViewById<Button>(Resource.Id.displayGraph);
            mdisplayGraph.Click += DisplayGraph_Click;

            return root;
        }

        /// <summary>
        /// Each resume configures the sensor and pipeline and rebuilds the plot model before the
        /// gauges are added. It also marks the next Start as the first run, so Start doesn't repeat
        /// this setup.
        /// </summary>
        public override void OnResume()
        {
            
            base.OnResume();
            LockSensor();
            GeneratePlotModel(ChartType.Line);
            ResetPlotModel();
            AddPlotViewWrapper();

            this.IsFirstRun = true;
            // Clears each frame and adds a new gauge view to it, so a later resume replaces the
            // gauges instead of stacking another set.
            RefreshSample();
        }


        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            // The fragment passed to the constructor must implement IMvcFragment. Otherwise this
            // cast throws an InvalidCastException on dismiss.
            IMvcFragment mvcFrag = (IMvcFragment)this.mfragment;
             mvcFrag.RelinkSensor();
            
        }



        /// <summary>
        /// Runs when the activity reports the capture task finished. If a cancel is waiting, it
        /// clears the lock flag and releases the semaphore so the cancel handler can go on.
        /// </summary>
        private void MActivity_TaskComplete(object sender, TaskCompleteEventArgs e)
        {
            // Set only by the cancel path. A plain Stop leaves it false, so the semaphore is not
            // released and the count stays at 0.
            if (this.mLockFlag)   //maually stop
            {
                //lastly when the signle released and the task returns the message "Task Complete all the jobs"
                this.mLockFlag = false;
                this.mSignal.Release();
                Console.WriteLine("signal release");
            }
            this.mStartFlag = false;
            this.mStartButton.Text = "Start";
        }

        private void MActivity_TaskStart(object sender, TaskStartEventArgs e)
        {
            this.mStartFlag = true;
            this.mStartButton.Text = "Stop";
        }

        /// <summary>
        /// A single button toggles capture. mStartFlag follows the activity's start and complete
        /// events rather than the click itself.
        /// </summary>
        private void MStartButton_Click(object sender, EventArgs e)
        {
            if (this.mStartFlag)
            {
                Stop();
            }
            else
            {
                Start();
            }      

        }

        /// <summary>
        /// Cancel first stops any running capture and waits for the task-complete handshake. Then
        /// it disarms the pipeline if it is armed or connected, and only then dismisses.
        /// </summary>
        public async void MCancelButton_Click(object sender, EventArgs e)
        {
            if (this.mStartFlag)
            {
                // The flag tells the task-complete handler that this handler is waiting on the
                // semaphore.
                this.mLockFlag = true;
                await this.mActivity.StopTask();                
                await mSignal.WaitAsync();      //jump out here is caused by signal release. at this time task.end has not unlocked signal yet;
                 //jump out when the signle released and this await first implement and return at the end.
                Console.WriteLine("signal capture");      
            }
            // Only pipeline 0 is checked. This dialog assumes it is the pipeline carrying this
            // sensor's data.
            if (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed ||
                        PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Connected)
            {
                await PipelineController.Instance.PipelineIds[0].DisarmPipeline();
            }
            this.mActivity.mCurrentDialogFrag = null;
            this.Dismiss();
        }

        
        private void Stop()
        {
            this.mActivity.StopTask();
        }

        /// <summary>
        /// The first Start after OnResume reuses the configuration OnResume already applied. Later
        /// Starts reconfigure the sensor and rebuild the plot model, which resets the axis and
        /// sample index before capture resumes.
        /// </summary>
        private void Start()
        {
            if (!this.IsFirstRun)
            {           
                LockSensor();
                GeneratePlotModel(ChartType.Line);
                ResetPlotModel();
                AddPlotViewWrapper();
                mActivity.StartTask();
            }
            else
            {
                this.mActivity.StartTask();
                // Cleared so that every later Start goes through the full reconfiguration branch.
                this.IsFirstRun = false;
            }
        }
        /// <summary>
        /// The chart is built only once per dialog. The button is hidden, so it can't be shown
        /// twice and data can't be reset from here.
        /// </summary>
        private void DisplayGraph_Click(object sender, EventArgs e)
        {
            if (!isGraphShown)
            {
                isGraphShown = true;
                mdisplayGraph.Visibility = ViewStates.Gone;
                GenerateSfChart();
                AddSfChartToPlotViewWrapper();
            }
        }

        /// <summary>
        /// Makes a fresh data collection and chart and binds a single fast line series to it. The x
        /// axis uses the current window, and the y axis is fixed at -5 to 5 mV.
        /// </summary>
        private void GenerateSfChart()
        {
            data = new ObservableCollection<SfChartDataPoint>();
            if (chart == null)
                chart = new SfChart(mActivity);
            else
            {
                chart = null;
                chart = new SfChart(mActivity);
            }

            chart.SetBackgroundColor(Color.White);
            chart.ColorModel.ColorPalette = ChartColorPalette.Custom;
            chart.ColorModel.CustomColors = DataLogger.Util.PlotColors.LightPlotColorsList;
            NumericalAxis primaryAxis = new NumericalAxis();
            primaryAxis.Visibility = Visibility.Visible;
            primaryAxis.ShowMajorGridLines = true;
           
            primaryAxis.Title.Text = "Time (s)";
            primaryAxis.Minimum = X_Min;
            primaryAxis.Maximum = X_Max;

            //primary x axis (label,title)
            chart.PrimaryAxis = primaryAxis;
            chart.PrimaryAxis.Title.MarginBottom = 15;
            chart.PrimaryAxis.Title.MarginTop = 0;
            //secondary y axis
            NumericalAxis secondaryAxis = new NumericalAxis();
            secondaryAxis.Visibility = Visibility.Visible;
            secondaryAxis.ShowMajorGridLines = true;
            secondaryAxis.Title.Text = "mV";
            secondaryAxis.Minimum = -5;
            secondaryAxis.Maximum = 5;
            chart.SecondaryAxis = secondaryAxis;
            chart.SecondaryAxis.Title.MarginBottom = 0;
            chart.SecondaryAxis.Title.MarginTop = 0;
            chart.SecondaryAxis.Title.MarginLeft = 0;
            chart.SecondaryAxis.Title.MarginRight = 0;
              
            if (chart.Series.Count > 0) chart.Series.Clear();
            FastLineSeries emgLine = new FastLineSeries();
            emgLine.ItemsSource = data;
            // These names must match the property names of SfChartDataPoint, or the series draws
            // nothing.
            emgLine.XBindingPath = "XValue";
            emgLine.YBindingPath = "YValue";
            emgLine.StrokeWidth = 1;
            FastLineSeries emgSeries = emgLine;
            emgSeries.EnableAntiAliasing = false;
            chart.Series.Add(emgSeries);
            // Sets a non-public property by reflection. If the library renames or removes it,
            // GetProperty returns null and this line throws a NullReferenceException.
            typeof(FastLineSeries).GetProperty("ToleranceCoefficient", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(emgSeries, 10);

        }

        private void AddSfChartToPlotViewWrapper()
        {
            // The plot layout holds at most the one chart. Existing views are removed before it is
            // added.
            if (this.mPlotLayout.ChildCount > 0)
            {
                // remove exist FrameLayout plotview
                this.mPlotLayout.RemoveAllViews();
            }
            //add plotview
            this.mPlotLayout.AddView(chart);
        }
        private void RefreshSample()
        {
            var plotView_snr = Getcontent_snr(this.Activity);
            var plotView_clipping = Getcontent_baselinenoise(this.mActivity);
            var plotView_linescore = Getcontent_linescore(this.mActivity);

            mframe_snr.RemoveAllViews();
            mframe_clipping.RemoveAllViews();
            mframe_linescore.RemoveAllViews();
            mframe_snr.AddView(plotView_snr);
            mframe_clipping.AddView(plotView_clipping);
            mframe_linescore.AddView(plotView_linescore);
        }
        
        private FrameLayout Getcontent_snr(Context con)
        {
            circularGauge1 = new SfCircularGauge(con);

            ObservableCollection<CircularScale> circularScaleCollection = new ObservableCollection<CircularScale>();
            ObservableCollection<CircularPointer> circularPointerCollection = new ObservableCollection<CircularPointer>();
            ObservableCollection<Header> headerCollection = new ObservableCollection<Header>();


            //Initialize primary scale
            circularScale1 = new CircularScale();

            //Specify the start and end value to range.
            circularScale1.StartValue = 0;
            // The SNR dial spans 0 to 40 with ticks every 5. animate_snr passes the value through
            // without clamping.
            circularScale1.EndValue = 40;
          

            //Specify the gap between label and scale ticks (circular scale).
            circularScale1.LabelOffset = 0.7;

            //Specify the rim/scale line color for the scale (circular scale).
            circularScale1.RimColor = (int)Color.ParseColor("#77FF77");


            //Specify the radius factor of the scale (circular scale).
            circularScale1.RadiusFactor = 1;

            //Specify the rim/scale line width (circular scale).
            circularScale1.RimWidth = 5;


            //Specify the major tick interval for circular scale and sets the interval dynamically.
            circularScale1.Interval = 5;

            //Specify the distance between the rim of the circular scale to the start of the tick.
            circularScale1.MajorTickSettings.Offset = 1;

            //Sets the tickline color to the particular color for the ticks.
            circularScale1.MajorTickSettings.Color = (int)Color.Black;


            //Create a new instance of NeedlePointer.
            needlePointer1 = new NeedlePointer();

            //Set the value to render the NeedlePointer.
            needlePointer1.Value = 0;

            //Customize the appearance of the needle pointer knob. (customize the needle pointer design)
            needlePointer1.KnobColor = (int)Color.ParseColor("#2BBFB8");

            //Specify the radius of the needle pointer knob.
            needlePointer1.KnobRadius = 7;

            //Customize the appearance of the needle pointer.
            needlePointer1.Type = NeedleType.LineStyle;

            //Specify the needle length from the center.
            needlePointer1.LengthFactor = 0.7;

            //Specify the needle width of the needlepointer
            needlePointer1.Width = 4;

            //sets the needle color to the need pointer
            needlePointer1.Color = (int)Color.Gray;

            //Enable the animation for the needle pointer
            needlePointer1.EnableAnimation = true;

            circularPointerCollection.Add(needlePointer1);

            circularScale1.CircularPointers = circularPointerCollection;

            //Initialize range pointer
            rangePointer1 = new RangePointer();

            //Specify the range value of the range pointer.
            rangePointer1.Value = 1.25;

            //Specify the noffset.
            rangePointer1.Offset = 1;

            //Specify the color of the range pointer.
            rangePointer1.Color = (int)Color.ParseColor("#D14646");

            rangePointer1.EnableAnimation = true;

            circularPointerCollection.Add(rangePointer1);

            circularScale1.CircularPointers = circularPointerCollection;
            

            //Add circular scales into circular scale collection.
            circularScaleCollection.Add(circularScale1);

            //Add circular scale collection to the Gauge.
            circularGauge1.CircularScales = circularScaleCollection;

            //Add gauge to the form.
            FrameLayout plotView_snr = new FrameLayout(con);
            plotView_snr.AddView(circularGauge1);
            plotView_snr.SetPadding(15, 15, 15, 15);
            plotView_snr.SetBackgroundColor(Color.White);
            return plotView_snr;
        }

        private FrameLayout Getcontent_baselinenoise(Context con)
        {
            circularGauge2 = new SfCircularGauge(con);
            ObservableCollection<CircularScale> circularScaleCollection = new ObservableCollection<CircularScale>();
            ObservableCollection<CircularPointer> circularPointerCollection = new ObservableCollection<CircularPointer>();
            ObservableCollection<Header> headerCollection = new ObservableCollection<Header>();

            //Initialize primary scale 
            circularScale2 = new CircularScale();

            //Specify the start and end value to range.
            circularScale2.StartValue = 0;
            // The baseline noise dial spans 0 to 40. The coloured bands below split it at 15 and
            // 20.
            circularScale2.EndValue = 40;

            //Specify the gap between label and scale ticks (circular scale).
            circularScale2.LabelOffset = 0.7;

            //Specify the major tick interval for circular scale and sets the interval dynamically.
            circularScale2.Interval = 5;

            //Specify the distance between the rim of the circular scale to the start of the tick.
            circularScale2.MajorTickSettings.Offset = 1;

            //Sets the tickline color to the particular color for the ticks.
            circularScale2.MajorTickSettings.Color = (int)Color.Black;



            //Create a new instance of NeedlePointer.
            needlePointer2 = new NeedlePointer();

            //Set the value to render the NeedlePointer.
            needlePointer2.Value = 0;

            //Customize the appearance of the needle pointer knob. (customize the needle pointer design)
            needlePointer2.KnobColor = (int)Color.ParseColor("#2BBFB8");

            //Specify the radius of the needle pointer knob.
            needlePointer2.KnobRadius = 7;

            //Customize the appearance of the needle pointer.
            needlePointer2.Type = NeedleType.LineStyle;

            //Specify the needle length from the center.
            needlePointer2.LengthFactor = 0.7;

            //Specify the needle width of the needlepointer
            needlePointer2.Width = 4;

            //sets the needle color to the need pointer
            needlePointer2.Color = (int)Color.Gray;

            //Enable the animation for the needle pointer
            needlePointer2.EnableAnimation = true;

            circularPointerCollection.Add(needlePointer2);

            circularScale2.CircularPointers = circularPointerCollection;

            ObservableCollection<CircularRange> CircularRangeList = new ObservableCollection<CircularRange>();

            CircularRange cr3 = new CircularRange();
            cr3.StartValue = 0;
            cr3.EndValue = 15;
            cr3.Offset = 1;
            cr3.Width = 5;
            cr3.Color = (int)Color.ParseColor("#77FF77");

            CircularRange cr4 = new CircularRange();
            cr4.StartValue = 15;
            cr4.EndValue = 20;
            cr4.Offset = 1;
            cr4.Width = 5;
            cr4.Color = (int)Color.ParseColor("#FFFF66");

            CircularRange cr5 = new CircularRange();
            cr5.StartValue = 20;
            cr5.EndValue = 40;
            cr5.Offset = 1;
            cr5.Width = 5;
            cr5.Color = (int)Color.ParseColor("#D14646");

            CircularRangeList.Add(cr3);
            CircularRangeList.Add(cr4);
            CircularRangeList.Add(cr5);

            circularScale2.CircularRanges = CircularRangeList;

            //Add circular scales into circular scale collection.
            circularScaleCollection.Add(circularScale2);

            //Add circular scale collection to the Gauge.
            circularGauge2.CircularScales = circularScaleCollection;

            //Add gauge to the form.
            FrameLayout plotView_clipping = new FrameLayout(con);
            plotView_clipping.AddView(circularGauge2);
            plotView_clipping.SetPadding(15, 15, 15, 15);
            plotView_clipping.SetBackgroundColor(Color.White);
            return plotView_clipping;
        }

        private FrameLayout Getcontent_linescore(Context con)
        {
            circularGauge3 = new SfCircularGauge(con);
    
            ObservableCollection<CircularScale> circularScaleCollection = new ObservableCollection<CircularScale>();
            ObservableCollection<CircularPointer> circularPointerCollection = new ObservableCollection<CircularPointer>();
            ObservableCollection<Header> headerCollection = new ObservableCollection<Header>();

            //Initialize primary scale
            circularScale3 = new CircularScale();
            //Specify the start and end value to range.
            circularScale3.StartValue = 0;
            // The line-interference dial spans only 0 to 10, but animate_linescore clamps to 0 to
            // 40. A value between 10 and 40 is therefore passed to the needle unchanged.
            circularScale3.EndValue = 10;

            //Specify the gap between label and scale ticks (circular scale).
            circularScale3.LabelOffset = 0.7;

            //Specify the rim/scale line color for the scale (circular scale).
            circularScale3.RimColor = (int)Color.ParseColor("#D14646");

            //Specify the radius factor of the scale (circular scale).
            circularScale3.RadiusFactor = 1;

            //Specify the rim/scale line width (circular scale).
            circularScale3.RimWidth = 5;

            //Specify the major tick interval for circular scale and sets the interval dynamically.
            circularScale3.Interval = 2;

            //Specify the distance between the rim of the circular scale to the start of the tick.
            circularScale3.MajorTickSettings.Offset = 1;

            //Sets the tickline color to the particular color for the ticks.
            circularScale3.MajorTickSettings.Color = (int)Color.Black;


            needlePointer3 = new NeedlePointer();
            //Set the value to render the NeedlePointer.
            needlePointer3.Value = 10;

            //Customize the appearance of the needle pointer knob. (customize the needle pointer design)
            needlePointer3.KnobColor = (int)Color.ParseColor("#2BBFB8");

            //Specify the radius of the needle pointer knob.
            needlePointer3.KnobRadius = 7;

            //Customize the appearance of the needle pointer.
            needlePointer3.Type = NeedleType.LineStyle;

            //Specify the needle length from the center.
            needlePointer3.LengthFactor = 0.7;

            //Specify the needle width of the needlepointer
            needlePointer3.Width = 4;

            //sets the needle color to the need pointer
            needlePointer3.Color = (int)Color.Gray;

            //Enable the animation for the needle pointer
            needlePointer3.EnableAnimation = true;

            circularPointerCollection.Add(needlePointer3);



            //Initialize range pointer
            rangePointer3 = new RangePointer();

            //Specify the range value of the range pointer.
            rangePointer3.Value = 3;

            //Specify the noffset.
            rangePointer3.Offset = 1;

            //Specify the color of the range pointer.
            rangePointer3.Color = (int)Color.ParseColor("#77FF77");

            //Specify the width of the range pointer
            rangePointer3.Width = 5;

            rangePointer3.EnableAnimation = true;

            circularPointerCollection.Add(rangePointer3);


            circularScale3.CircularPointers = circularPointerCollection;

            //Add circular scales into circular scale collection.
            circularScaleCollection.Add(circularScale3);

            //Add circular scale collection to the Gauge.
            circularGauge3.CircularScales = circularScaleCollection;

            //Add gauge to the form.
            FrameLayout plotView_linescore = new FrameLayout(con);
            plotView_linescore.AddView(circularGauge3);
            plotView_linescore.SetPadding(15, 15, 15, 15);
            plotView_linescore.SetBackgroundColor(Color.White);

            return plotView_linescore;

        }


        //animate snr function
        private void animate_snr(float x)
        {
            needlePointer1.Value = x;

        }
        /// <summary>
        /// Clamps the baseline value into the dial's 0 to 40 range. For example, -3 shows as 0, 55
        /// shows as 40, and 12.5 stays 12.5.
        /// </summary>
        private void animate_baseline(double y)
        {
            double currentValue = needlePointer2.Value;    //should be 0-40
            double value;
            if (y.CompareTo(0.0) < 0)
            {
                value = 0.0;
            }
            else if (y.CompareTo(40) > 0)
            {
                value = 40.0;
            }
            else
            {
                value = y;
            }
            needlePointer2.Value = value;
        }

        /// <summary>
        /// Clamps the value to 0 to 40 before setting the needle.
        /// </summary>
        private void animate_linescore(float y)
        {
            double currentValue = needlePointer3.Value;

            double value;
            if (y.CompareTo(0) < 0)
            {
                value = 0.0;
            }
            else if (y.CompareTo(40) > 0)
            {
                value = 40.0;
            }
            else
            {
                value = y;
            }
            needlePointer3.Value = value;
 
        }
        /// <summary>
        /// Registers a fresh TaltarexBTConfig, builds the input and sensor channel configuration,
        /// disarms pipeline 0 if needed, applies input and output configuration, and sets an
        /// unbounded run time.
        /// </summary>
        private void LockSensor()
        {
            Console.WriteLine("Lock Sensor");
            TaltarexBTConfig tbc = new TaltarexBTConfig()
            {
                EOS = EmgOrSimulate.Emg
            };

            //register TaltarexBTConfig into PortableIoC
            if (PortableIoc.Instance.CanResolve<TaltarexBTConfig>("")) PortableIoc.Instance.Unregister<TaltarexBTConfig>("");
            PortableIoc.Instance.Register<TaltarexBTConfig>(ioc => tbc, "");

            //Configure Input of Pipeline object
            BTDsConfig btDSConfig = new BTDsConfig();
            // The number of sensors is the count of all components, selected or not. The selected
            // count computed on the next line is not used further.
            btDSConfig.NumberOfSensors = mComponentManager.Components.Count;
            var count = mComponentManager.Components.Where(x => x.State == SelectionState.Allocated).ToList().Count;

            //Configure Component of Pipeline object
            BTCompConfig btCConfig = new BTCompConfig();
            btCConfig.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana1, 30, 16, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.None, 0, 0);
            btCConfig.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana2, 0, 16, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.None, 500, 2);
            btCConfig.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana3, 0, 30, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.None, 500, 1);
            btCConfig.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana4, 0, 9, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.None, 500, 1);
            btCConfig.SetAccConfiguration(0, 16, 0, 11, 7, 2, 0);
            btCConfig.SetGyroConfiguration(0, 16, 0, 11, 0, 3, 0);
            btCConfig.SetMagConfiguration(0, 16, 0);
            btCConfig.SetOrientationConfiguration(0, 32, 9);
            btCConfig.SetConnectionSupervisionTimeout(5000);
            btCConfig.SetFrameInterval(15000);
            btCConfig.SetGPIO(2);
            mComponent.Configuration.SelectSampleConfig(btCConfig);

            //Pre confuiguration
            if (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed ||
                        PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Connected)
            {
                PipelineController.Instance.PipelineIds[0].DisarmPipeline();
            }
            PipelineController.Instance.PipelineIds[0].ApplyInputConfigurations(btDSConfig);

            OutputConfig outputConfig = this.mActivity.GenerateTransforms();
            PipelineController.Instance.PipelineIds[0].ApplyOutputConfigurations(outputConfig);

            // A run time of double.MaxValue means capture effectively runs until it is stopped or
            // cancelled.
            PipelineController.Instance.PipelineIds[0].RunTime = double.MaxValue;
        }

        /// <summary>
        /// Builds a plot model with one line series for this sensor's EMG output channel. It also
        /// creates the BlackBox that computes the quality scores at that channel's frequency.
        /// </summary>
        private void GeneratePlotModel(ChartType type1)
        {
            int sampleIndex = 0;
            ChartType type2 = type1;
            mDataLineDictionary = new Dictionary<Guid, IPlotDataSeries>();
            mPlotModelDictionary = new Dictionary<Guid, PlotModel>();

            // The query keeps only EMG channels, so only the EMG case below is reached. If the
            // sensor has no EMG output channel, FirstOrDefault gives null and the switch throws a
            // NullReferenceException.
            TaltarexChannel tempChannel = this.mActivity.mOuputChannelDict.Values.Where(t => t.ParentGuid == mItem.SensorID && t.Type == TaltarexChannelTypes.EMG).FirstOrDefault();
            DataFormat dataFormatCode = DataFormat.TEST;
            string plotTitle = string.Empty;
            switch (tempChannel.Type)
            {
                case TaltarexChannelTypes.EMG:
                    // MaxValue is in volts, so 5500 * 1e-6 = 0.0055 and 12000 * 1e-6 = 0.012, each
                    // matched within 0.0001. Any other range leaves the format as TEST.
                    if (Math.Abs(tempChannel.MaxValue - 5500 * 1e-6) < 0.0001)
                    {
                        dataFormatCode = DataFormat.EMG_6mV;
                    }
                    else if (Math.Abs(tempChannel.MaxValue - 12000 * 1e-6) < 0.0001)
                    {
                        dataFormatCode = DataFormat.EMG_12mV;
                    }
                    plotTitle = "EMG";
                    break;
                case TaltarexChannelTypes.RMS:
                    if (Math.Abs(tempChannel.MaxValue - 5500 * 1e-6) < 0.0001)
                    {
                        dataFormatCode = DataFormat.RMS_6mV;
                    }
                    else if (Math.Abs(tempChannel.MaxValue - 12000 * 1e-6) < 0.0001)
                    {
                        dataFormatCode = DataFormat.RMS_12mV;
                    }
                    plotTitle = "RMS";
                    break;
                case TaltarexChannelTypes.ACC:
                    if (Math.Abs(tempChannel.MaxValue - 2) < 0.0001)
                    {
                        dataFormatCode = DataFormat.ACC_2G;
                    }
                    else if (Math.Abs(tempChannel.MaxValue - 4) < 0.0001)
                    {
                        dataFormatCode = DataFormat.ACC_4G;
                    }
                    else if (Math.Abs(tempChannel.MaxValue - 8) < 0.0001)
                    {
                        dataFormatCode = DataFormat.ACC_8G;
                    }
                    else if (Math.Abs(tempChannel.MaxValue - 16) < 0.0001)
                    {
                        dataFormatCode = DataFormat.ACC_16G;
                    }
                    plotTitle = "ACC";
                    break;
                case TaltarexChannelTypes.GYRO:
                    if (Math.Abs(tempChannel.MaxValue - 250) < 0.0001)
                    {
                        dataFormatCode = DataFormat.GYRO_250DPS;
                    }
                    else if (Math.Abs(tempChannel.MaxValue - 500) < 0.0001)
                    {
                        dataFormatCode = DataFormat.GYRO_500DPS;
                    }
                    else if (Math.Abs(tempChannel.MaxValue - 1000) < 0.0001)
                    {
                        dataFormatCode = DataFormat.GYRO_1000DPS;
                    }
                    else if (Math.Abs(tempChannel.MaxValue - 2000) < 0.0001)
                    {
                        dataFormatCode = DataFormat.GYRO_2000DPS;
                    }
                    plotTitle = "GYRO";
                    break;
                case TaltarexChannelTypes.MAG:
                    dataFormatCode = DataFormat.MAG;
                    plotTitle = "MAG";
                    break;
                case TaltarexChannelTypes.ORIENTATION:
                    dataFormatCode = DataFormat.Orientation;
                    plotTitle = "Quaternion";
                    break;
                case TaltarexChannelTypes.PitchRollYaw:
                    dataFormatCode = DataFormat.PitchRollYaw;
                    plotTitle = "PitchRollYaw";
                    break;
                case TaltarexChannelTypes.ACCURACY:
                    dataFormatCode = DataFormat.Accuracy;
                    plotTitle = "Accuracy";
                    break;
                default:
                    // Any channel type not listed stops plot creation with an exception.
                    throw new Exception("Not supported format");

            }
            PlotModel model = new PlotModel(Guid.NewGuid(), mComponent.Id, dataFormatCode, tempChannel.ParentName + " " + plotTitle, type2, false);
            IPlotDataSeries ipds = new CynoNo.AndroidPlot.Model.LineSeries(tempChannel.ChannelGuid, model.SensorID, tempChannel.ChannelName, tempChannel.ParentName,
                (float)tempChannel.Frequency, mItem.IsTarget, (float)mItem.TargetMVC, mItem.MVCRatio, 1000f);
            // sampleIndex is always 0 here, so the series takes the first colour of the theme's
            // palette.
            ipds.SeriesPaint.Color = TaltarexGlobal.Singleton.Instance.AppSetting.IsLightTheme ? CynoNo.AndroidPlot.Global.PlotColors.LightPlotColorsList[(sampleIndex) % CynoNo.AndroidPlot.Global.PlotColors.LightPlotColorsList.Count] : CynoNo.AndroidPlot.Global.PlotColors.PlotColorsList[(sampleIndex) % CynoNo.AndroidPlot.Global.PlotColors.PlotColorsList.Count];
            mDataLineDictionary.Add(tempChannel.ChannelGuid, ipds);
            model.AddSeries(tempChannel.ChannelGuid, ipds);
            mPlotModelDictionary.Add(model.ID, model);

            mform2 = new BlackBox(tempChannel.Frequency);
        }

        /// <summary>
        /// Resets the time window and sample index and clears every plot model. The chart's data
        /// collection only exists once the graph is shown, so it is cleared only then.
        /// </summary>
        public void ResetPlotModel()
        {
            ResetPlotXaxis();
            mDataIndex = 0;
            foreach (var model in mPlotModelDictionary.Values)
            {
                model.Reset();
            }
            if (isGraphShown)
            {
                data.Clear();
                UpdateSfChart(X_Min, X_Max);
            }
        }

        public void ResetPlotXaxis()
        {
            X_Min = GlobalPlotDataBase.Instance.X_TimeLine_Min;
            X_Max = GlobalPlotDataBase.Instance.X_TimeLine_Max;
            X_Range = GlobalPlotDataBase.Instance.X_TimeLine_Range;
            X_Current = GlobalPlotDataBase.Instance.X_TimeLine_Current;
        }

        private void AddPlotViewWrapper()
        {
            
        }

        /// <summary>
        /// Called with each new block of transformed data. Only the first entry is used, and it
        /// must carry the EMG channel id registered in GeneratePlotModel.
        /// </summary>
        public void InvalidateFragment(TransformData[] someData)
        {
            // The block goes into the BlackBox first, so the scores read below reflect the current
            // block.
            mform2.PreCompleteCurrentBuffer(someData[0].Data);

            clippingscore = mform2.sqstuff1.ClippingScore;
           
            // The clipping flag is shown only when the score is 10, within 0.001. For example, 9.9
            // hides it and 10.0005 shows it.
            bool clippingcondition = ((Math.Abs(clippingscore - 10)) < 0.001);  //issue #C847
            mIsClip.Visibility = (clippingcondition  ? ViewStates.Visible : ViewStates.Invisible);

            this.snr = mform2.sqstuff1.SNR;
            this.linescore = mform2.sqstuff1.LineScore;

            this.baselinescore = mform2.sqstuff1.baseline_acrms;
            animate_snr(snr);

            animate_linescore(linescore);

            // The baseline value is scaled by 1,000,000 to fit the 0 to 40 dial. For example,
            // 0.000012 becomes 12 and lands in the first band.
            animate_baseline(baselinescore*1000000);

            var tempList = someData[0].Data;
            var id = someData[0].Id;
            DataPoint[] tempArray1 = new DataPoint[tempList.Count];
            for (int i = 0; i < tempList.Count; i++)
            {
                // Time is the running sample count divided by the series frequency. For example,
                // sample 3000 at 2000 Hz is at 1.5 s. The value is scaled by the series gain.
                tempArray1[i] = new DataPoint((float)mDataLineDictionary[id].Index / mDataLineDictionary[id].SeriesFrequency, (float)tempList[i] * mDataLineDictionary[id].GainFactor);
                mDataLineDictionary[id].Index += 1;
                mDataIndex = tempArray1[i].X;
                if (isGraphShown) data.Add(new SfChartDataPoint(tempArray1[i].X, (float)tempArray1[i].Y));
            }
      
            mDataLineDictionary[id].ReadData(tempArray1);

            // When the newest sample reaches the right edge, the window jumps forward by a full
            // range. For example, with a range of 13 and the last point at 13.0, the window
            // becomes 13 to 26 and the earlier points scroll out of view.
            if (mDataIndex >= X_Max)
            {
                this.X_Min = mDataIndex;
                this.X_Max = mDataIndex + this.X_Range;
                X_Current = mDataIndex;
                if(isGraphShown) UpdateSfChart(X_Min, X_Max);
            }
            else
            {
                this.X_Current = mDataIndex;
            }
        }

        /// <summary>
        /// Moves only the x axis window. The data points themselves are left in the collection.
        /// </summary>
        private void UpdateSfChart(float x_min, float x_max)
        {
            var axis = (NumericalAxis)chart.PrimaryAxis;
            axis.Minimum = x_min;
            axis.Maximum = x_max;
        }

        public void SelfCheck()
        {
        }
    }
}
