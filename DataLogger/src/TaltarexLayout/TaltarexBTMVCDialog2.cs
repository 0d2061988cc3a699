/*
 * Runs a timed MVC measurement for one sensor inside a dialog. LockSensor gives pipeline 0 a fixed
 * sample configuration, Start_Click starts the activity task, and InvalidateFragment then receives
 * batches of transform data. InvalidateFragment plots each batch on a Syncfusion chart and moves
 * mState through Prepare, Record, Calculate and Finish by elapsed seconds. While recording it
 * buffers gain-scaled samples, then hands them to Calculate_MVC, which shows the largest windowed
 * RMS. Past RELAX_PERIOD it stops the task, and the activity's TaskStart and TaskComplete events
 * keep mStartFlag, mState and the play button in step. Save_Click and Cancel_Click wait on mSignal
 * for that completion when a run is active, then disarm the pipeline and dismiss; Save_Click also
 * writes mMVC to the sensor item and raises OnSaveMVC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Preferences;
using Android.Support.Design.Widget;


using SolmeLix.Pipelines;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Configurations.Component;
using SolmeLix.Contracts;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using SolmeLix.Utils.TaltarexBt;

using DataLogger;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexInterface;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexSensor;
using DataLogger.TaltarexSummary;
using DataLogger.Util;

using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.PlotView;

using Com.Syncfusion.Charts;
using System.Collections.ObjectModel;
using System.Timers;

namespace DataLogger.TaltarexLayout
{
    public class TaltarexBTMVCDialog2 : DialogFragment,IMajorFragment
    {
        /// <summary>
        /// Raised by Save_Click with a new SensorSetting holding only TargetMVC and IsTarget,
        /// before any running task is stopped.
        /// </summary>
        public event EventHandler<OnMVCSaveEventArgs> OnSaveMVC;
        public event EventHandler<OnMVCDismissEventArgs> OnDismissMVC;

        //switch fragment
        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        public event EventHandler<OnHideFragmentEventArgs> HideFragment;


        private TopActivity mActivity;

        private ITaltarexBtManager mComponentManager;
        private ITransformManager mTransformManager;
        /// <summary>
        /// Measurement stage. InvalidateFragment sets it from elapsed seconds, and the task event
        /// handlers set Prepare and Idle.
        /// </summary>
        private  MVCState mState;

        private SensorTaltarexBt mComponent;
        private SensorItem mItem;

        private Button mSaveButton;
        private TextView mTitleText;
        private Button mCancelButton;
        private Button mStartButton;
        private RelativeLayout mPlotLayout;
        public TextView MVCvalue;
        private TextView InfoTextView;

        /// <summary>
        /// True while a run is active. TaskStart and Start_Click set it; TaskComplete and
        /// Start_Click clear it.
        /// </summary>
        private bool mStartFlag = false;
        /// <summary>
        /// Set by Save_Click or Cancel_Click just before they stop the task, so that
        /// MActivity_TaskComplete knows a close is waiting on mSignal and releases it once.
        /// </summary>
        private bool mLockFlag = false;
        /// <summary>
        /// Loaded from the item in RefreshUI and replaced by Calculate_MVC, so saving without a new
        /// run writes back the stored value.
        /// </summary>
        private double mMVC;
        private bool IsFirstRun = false;
        /// <summary>
        /// Gain-scaled samples collected during the Record stage. Start creates a fresh list, so
        /// Start must run before a Record batch arrives.
        /// </summary>
        private List<double> mDataCopy;

        /// <summary>
        /// Visible x window in seconds. ResetPlotXaxis sets it to 0 to 13, and InvalidateFragment
        /// moves it forward by X_Range once the data reaches X_Max. The chart axes read these
        /// fields only when the chart is built.
        /// </summary>
        private float X_Min, X_Current;
        private float X_Max = 13f;
        private float X_Range = 13f;
        /// <summary>
        /// Starts at zero with a maximum of one, so WaitAsync blocks until TaskComplete releases
        /// it. A second Release before a wait would exceed the maximum and throw
        /// SemaphoreFullException, which the mLockFlag check prevents.
        /// </summary>
        private SemaphoreSlim mSignal = new SemaphoreSlim(0, 1);

        private readonly float PREPARE_BEFORE_START = 5f; //the end of prepare stage
        private readonly float CONTRACT_PERIOD = 10f; //the end of contract stage
        private readonly float RELAX_PERIOD = 12f; //the end of relax stage

        //plot
        private Dictionary<Guid, IPlotDataSeries> mDataLineDictionary;
        /// <summary>
        /// Models are keyed by their own new Guid. mDataLineDictionary is keyed by channel Guid,
        /// the key InvalidateFragment looks up from TransformData.Id.
        /// </summary>
        private Dictionary<Guid, PlotModel> mPlotModelDictionary;
        private float mDataIndex;
        private PlotViewWrapperContainer mMVCPlotViewWrapperContainer;
        private PlotterTheme mtheme;

        private SfChart chart;
        /// <summary>
        /// Items source of the chart's only series. InitializeSfChart replaces it for each new
        /// chart, and InvalidateFragment appends every plotted point to it.
        /// </summary>
        ObservableCollection<SfChartDataPoint> data;

        //Activity window
        int displayHeight;

        private Fragment fragment;

        /// <summary>
        /// Keeps the host fragment, which OnDismiss casts to IMvcFragment. OnCreate replaces the
        /// manager passed here with the activity's own.
        /// </summary>
        public TaltarexBTMVCDialog2(Fragment fragment, TopActivity mActivity, SensorTaltarexBt mComponent, SensorItem mSensorItem, ITaltarexBtManager mComponentManager)
        {
            this.fragment = fragment;
            this.mActivity = mActivity;
            this.mComponent = mComponent;
            this.mItem = mSensorItem;
            this.mComponentManager = mComponentManager;

        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Takes both managers from the activity, overwriting the constructor's manager
            // argument. The mCurrentDialogFrag registration is undone by Save_Click and
            // Cancel_Click.
            mComponentManager = mActivity.mComponentManager;
            mTransformManager = mActivity.mTransformManager;
            mActivity.mCurrentDialogFrag = this;

            // Subscribed before any run, so the button icon and flags follow the task's reported
            // start and completion.
            mActivity.TaskStart += MActivity_TaskStart;
            mActivity.TaskComplete += MActivity_TaskComplete;

            // Display height in pixels. OnCreateView gives the plot layout a third of it; for
            // example, 1920 becomes 640.
            displayHeight = mActivity.WindowManager.DefaultDisplay.Height;

            mState = MVCState.Idle;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.trignobtmvc_layout, null);

            //Save
            mSaveButton = view.FindViewById<Button>(Resource.Id.trignobtmvc_save_button);
            mSaveButton.Click += Save_Click;

            //sensor name
            mTitleText = view.FindViewById<TextView>(Resource.Id.trignobt_mvc_titletext);
            mTitleText.Text = string.IsNullOrEmpty(mItem.AliasName) ? mItem.SensorName : mItem.AliasName;

            //Cancel
            mCancelButton = view.FindViewById<Button>(Resource.Id.trignobtmvc_cancel_button);
            mCancelButton.Click += Cancel_Click;

            //Start
            mStartButton = view.FindViewById<Button>(Resource.Id.trignobtmvc_start_button);
            mStartButton.Click += Start_Click;

            //plot layout
            mPlotLayout = view.FindViewById<RelativeLayout>(Resource.Id.trignobt_plot_layout);
            var param1 = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, displayHeight / 3);
            mPlotLayout.LayoutParameters = param1;


            MVCvalue = view.FindViewById<TextView>(Resource.Id.trignobt_mvc_value);
            InfoTextView = view.FindViewById<TextView>(Resource.Id.trignobtmvc_info);


            return view;
        }
        public override void OnResume()
        {
            base.OnResume();

            // Each resume reconfigures the pipeline and builds a fresh plot and chart, so a run
            // starts from x = 0. RefreshUI then shows the stored MVC.
            LockSensor();
            GeneratePlotModel(ChartType.Line);
            ResetPlotModel();
            AddSyncfusionPlot ();

            IsFirstRun = true;
            InfoTextView.Text = "Click Play to Begin";

            RefreshUI();

        }
        public override void OnDismiss(IDialogInterface dialog)
        {
            // After dismissal the host fragment relinks its sensor. The host must implement
            // IMvcFragment, or the cast throws InvalidCastException.
            base.OnDismiss(dialog);

            ((IMvcFragment)fragment).RelinkSensor();
        }
        private void RefreshUI()
        {
            // Example: a TargetMVC of 0.12345 is shown as "MVC = 0.12mV".
            mMVC = mItem.TargetMVC;
            MVCvalue.Text = "MVC = " + $"{Math.Round(mMVC,2)}" + "mV";

        }
        public void InvalidateFragment(TransformData[] someData)
        {
            // Exactly one series per batch is accepted, matching the single EMG line built by
            // GeneratePlotModel.
            if (someData.Length != 1)
            {
                throw new Exception("MVC data not compatible");
            }

            // This test uses the mState left by the previous batch, because the stage is updated
            // only after plotting. The batch that first crosses 5 s is therefore plotted but not
            // buffered, while the batch crossing 10 s is still buffered.
            if (mState == MVCState.Record)
            {
                Guid tmpKey  = someData[0].Id;

                // Scales by the series gain so that buffered values match the plotted y values. An
                // Id with no entry in mDataLineDictionary throws KeyNotFoundException.
                var xxx = someData[0].Data.Select(i => i *  mDataLineDictionary[tmpKey].GainFactor);

                mDataCopy.AddRange(xxx);
            }

            // Calculate was set by the previous batch when it reached CONTRACT_PERIOD, so the MVC
            // is computed one batch later from everything buffered during Record. The stage block
            // below then moves the state to Finish.
            if (mState == MVCState.Calculate)
            {
                Console.WriteLine("Length of datacopy = {0}", mDataCopy.Count);

                double[] MVC_Data = new double[mDataCopy.Count];
                MVC_Data = mDataCopy.ToArray();
                Calculate_MVC(MVC_Data);
            }

            //invalidation of plot
            for (int i = 0; i < someData.Length; i++)
            {
                List<double> tmpList = someData[i].Data;
                Guid tmpKey = someData[i].Id;

                DataPoint[] tmpDataArray = new DataPoint[tmpList.Count];
                for (int j = 0; j < tmpList.Count; j++)
                {
                    // x is the series' running sample index divided by its frequency, giving
                    // seconds; for example, Index 5000 at 2000 Hz plots at x = 2.5. y is scaled by
                    // the same gain used for recording.
                    tmpDataArray[j] = new DataPoint((float)(mDataLineDictionary[tmpKey].Index / mDataLineDictionary[tmpKey].SeriesFrequency), (float)tmpList[j]* mDataLineDictionary[tmpKey].GainFactor);
                    mDataLineDictionary[tmpKey].Index += 1;
                    // Ends up as the x of the batch's last sample, which drives the stage choice
                    // below.
                    mDataIndex = tmpDataArray[j].X;
                    data.Add(new SfChartDataPoint(tmpDataArray[j].X, tmpDataArray[j].Y));
                }

                // Also feeds the points to the CynoNo series, alongside the Syncfusion data.
                mDataLineDictionary[tmpKey].ReadData(tmpDataArray);

            }

            //end of task
            if (mDataIndex < PREPARE_BEFORE_START)
            {
                //not start yet
                mState = MVCState.Prepare;
                // The countdown rounds the remaining seconds: at mDataIndex 2.3 it shows 3 secs.
                // Math.Round's default round-to-even turns an exact 2.5 into 2.
                InfoTextView.Text = "Contract muscle in " + $"{(int)Math.Round((PREPARE_BEFORE_START - mDataIndex),0)}" + " secs";
            }
            else if(mDataIndex>= PREPARE_BEFORE_START && mDataIndex < CONTRACT_PERIOD)
            {
                //recoding now
                mState = MVCState.Record;
                // Example: at mDataIndex 7.6 the remaining 2.4 seconds round down to "Recording
                // end in 2 secs".
                InfoTextView.Text = "Recording end in " + $"{(int)Math.Round((CONTRACT_PERIOD - mDataIndex), 0)}" + " secs";
            }
            else if (mDataIndex >= CONTRACT_PERIOD && mDataIndex < RELAX_PERIOD)
            {
                // Only the first batch after recording moves to Calculate. Any later batch in this
                // window, including the one that computed the MVC, ends at Finish.
                if(mState == MVCState.Record)
                {
                    mState = MVCState.Calculate;
                }
                else
                {
                    mState = MVCState.Finish;
                    InfoTextView.Text = "Done";
                }
                
            }
            else
            {
                //ended
                mState = MVCState.Idle;
                InfoTextView.Text = "Click Play to Begin";

                // StopTask is called without awaiting. MActivity_TaskComplete then resets the
                // flags, the stage and the play icon.
                mActivity.StopTask();
            }

            //for plotting purpose
            if (mDataIndex >= X_Max)
            {
                // The window jumps rather than scrolls: at mDataIndex 13.2 it becomes 13.2 to
                // 26.2.
                X_Min = mDataIndex;
                X_Max = mDataIndex + X_Range;
                X_Current = mDataIndex;
            } else
            {
                X_Current = mDataIndex;
            }
        }

        //UI Access
        private async void Save_Click(object sender, EventArgs e)
        {
            // Writes the item in place before raising OnSaveMVC, so handlers already see the new
            // TargetMVC.
            mItem.TargetMVC = mMVC;
            SensorSetting tmpSetting = new SensorSetting()
                                                        {
                                                            TargetMVC = mMVC,
                                                            IsTarget = mItem.IsTarget,
                                                        };

           OnSaveMVC?.Invoke(this, new OnMVCSaveEventArgs(tmpSetting));

            //temporary work around. :(
            if (mStartFlag)
            {
                // The running task is stopped first, and the close then waits on mSignal until
                // MActivity_TaskComplete, seeing mLockFlag, releases it. Without the flag that
                // handler would not release, and this await would not return.
                mLockFlag = true;
                await mActivity.StopTask();
               
                await mSignal.WaitAsync();
                System.Console.WriteLine("signal capture");
            }

            // Only a pipeline whose capture is finished (Finished, then Armed) is disarmed. Other states
            // are left unchanged.
            if ((PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Finished )||
                (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed))
            {
                await PipelineController.Instance.PipelineIds[0].DisarmPipeline();
            }

            // Undoes the registration made in OnCreate before dismissing. OnDismiss then calls
            // RelinkSensor on the host fragment.
            mActivity.mCurrentDialogFrag = null;
            this.Dismiss();
        }
        /// <summary>
        /// Same stop, wait, disarm and dismiss sequence as Save_Click, but nothing is written to
        /// the item and OnSaveMVC is not raised.
        /// </summary>
        private async void Cancel_Click(object sender, EventArgs e)
        {
            //temporary work around. :(
            if (mStartFlag)
            {
                mLockFlag = true;
                await mActivity.StopTask();
                
                await mSignal.WaitAsync();
                System.Console.WriteLine("signal capture");
            }

            if ((PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Finished) ||
                (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed))
            {
                await PipelineController.Instance.PipelineIds[0].DisarmPipeline();
            }

            mActivity.mCurrentDialogFrag = null;
            this.Dismiss();
        }
        private void Start_Click(object sender, EventArgs e)
        {
            // Toggles on mStartFlag. The icon and flag set here are set again by the TaskStart and
            // TaskComplete handlers when the activity reports those events.
            if (mStartFlag)
            {
                mStartButton.SetBackgroundResource(Resource.Drawable.btn_play);
                mStartFlag = !mStartFlag;

                Stop();
            }
            else
            {
                mStartButton.SetBackgroundResource(Resource.Drawable.btn_pause);
                mStartFlag = !mStartFlag;

                Start();
            }
        }

        //Operation   
        private void Stop()   //pipeline
        {
            // Stops without awaiting; the state reset comes from MActivity_TaskComplete.
            mActivity.StopTask();

        }
        private void Start() //pipeline
        {
            //Set Sensor First
            LockSensor();
            GeneratePlotModel(ChartType.Line);
            ResetPlotModel();
            AddSyncfusionPlot();
            mDataCopy = new List<double>();

            mActivity.StartTask();
        }
        private void LockSensor()
        {
            Console.WriteLine("Lock Sensor");
            TaltarexBTConfig tbc = new TaltarexBTConfig();
            tbc.EOS = EmgOrSimulate.Emg;
            
            // Replaces any existing registration, so only one TaltarexBTConfig is resolvable under
            // the "" key.
            if (PortableIoc.Instance.CanResolve<TaltarexBTConfig>(""))
            {
                PortableIoc.Instance.Unregister<TaltarexBTConfig>("");
            }
            PortableIoc.Instance.Register<TaltarexBTConfig>(ioc => tbc , "");

            BTDsConfig TrigBTConfig = new BTDsConfig();
            // NumberOfSensors counts every component known to pipeline 0's manager, not only
            // allocated ones.
            TrigBTConfig.NumberOfSensors = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components.Count;

            // Exactly one allocated component is required. Zero or several throw before the sample
            // configuration is built or applied.
            if (mComponentManager.Components.Where(x => x.State == SelectionState.Allocated).ToList().Count != 1)
            {
                throw new Exception("Taltarex MVC should be only 1 ");
            }

            BTCompConfig _config = new BTCompConfig();

            // The channel, sensor and timing values below are passed to the SolmeLix
            // configuration as fixed arguments.
            _config.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana1, 30, 16, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.None, 0, 0);
            _config.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana2, 0, 16, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.QuadraticMean, 500, 2);
            _config.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana3, 0, 30, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.None, 500, 1);
            _config.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana4, 0, 9, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.None, 500, 1);
            
            _config.SetAccConfiguration(0, 16, 0, 11, 7, 2, 0);
            _config.SetGyroConfiguration(0, 16, 0, 11, 0, 3, 0);

            _config.SetMagConfiguration(0, 16, 0);
            _config.SetOrientationConfiguration(0, 32, 9);

            //default
            _config.SetConnectionSupervisionTimeout(5000);
            _config.SetFrameInterval(15000);
            _config.SetGPIO(2);

            // Applies the fixed configuration to this dialog's sensor component.
            mComponent.Configuration.SelectSampleConfig(_config);

            // Uses the same disarm rule as the close handlers, here without awaiting. Input and
            // then output configurations are then applied to pipeline 0, with the outputs built
            // from the activity's transforms.
            if ((PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Finished) ||
                (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed))
            {
                PipelineController.Instance.PipelineIds[0].DisarmPipeline();
            }

			PipelineController.Instance.PipelineIds[0].ApplyInputConfigurations(TrigBTConfig);
            var datasource = mActivity.GenerateTransforms();       

            PipelineController.Instance.PipelineIds[0].ApplyOutputConfigurations(datasource);

            // With unlimited run time, the pipeline is not ended by its run time. A run ends
            // through InvalidateFragment's StopTask after RELAX_PERIOD, or through the pause
            // button.
            PipelineController.Instance.PipelineIds[0].RunTime = double.MaxValue; // for later stopping
        }

        //Plot Related
        private void GeneratePlotModel(ChartType type1)
        {
            // index stays 0, so the single series takes the first palette colour.
            int index = 0;
            ChartType mType = type1;

            //clear all collection first
            mDataLineDictionary = new Dictionary<Guid, IPlotDataSeries>();
            mPlotModelDictionary = new Dictionary<Guid, PlotModel>();

            //first available channel in Source Dictionary    
            TaltarexChannel tmpChannel = mActivity.mOuputChannelDict.Values.Where(t => t.ParentGuid == mItem.SensorID && t.Type == TaltarexChannelTypes.EMG).FirstOrDefault();
            // The channel picked above is the first EMG channel whose ParentGuid equals this
            // sensor's ID. If there is none, tmpChannel is null and the switch throws
            // NullReferenceException. TEST and factor 1 remain when no range matches.
            DataFormat sensorMode = DataFormat.TEST;
            float factor = 1;
            string str = string.Empty;
            // Each case maps the channel's MaxValue to a DataFormat and picks a gain factor and a
            // title suffix. A channel type not listed throws.
            switch (tmpChannel.Type)
            {
                case TaltarexChannelTypes.EMG:
                    // Ranges are matched within 0.0001. A range that matches nothing keeps the
                    // default DataFormat.TEST.
                    if (Math.Abs(tmpChannel.MaxValue - 0.0055) < 0.0001)
                    {
                        sensorMode = DataFormat.EMG_6mV;
                    }
                    else if (Math.Abs(tmpChannel.MaxValue - 0.012) < 0.0001)
                    {
                        sensorMode = DataFormat.EMG_12mV;
                    }

                    // EMG and RMS use a factor of 1000, and every other type uses 1. The factor is
                    // the series' last constructor argument.
                    factor = 1000f;
                    str = "EMG";
                    break;
                case TaltarexChannelTypes.RMS:
                    if (Math.Abs(tmpChannel.MaxValue - 0.0055) < 0.0001)
                    {
                        sensorMode = DataFormat.RMS_6mV;
                    }
                    else if (Math.Abs(tmpChannel.MaxValue - 0.012) < 0.0001)
                    {
                        sensorMode = DataFormat.RMS_12mV;
                    }

                    factor = 1000f;
                    str = "RMS";
                    break;
                case TaltarexChannelTypes.ACC:
                    if (Math.Abs(tmpChannel.MaxValue - 2) < 0.0001)
                    {
                        sensorMode = DataFormat.ACC_2G;
                    }
                    else if (Math.Abs(tmpChannel.MaxValue - 4) < 0.0001)
                    {
                        sensorMode = DataFormat.ACC_4G;
                    }
                    else if (Math.Abs(tmpChannel.MaxValue - 8) < 0.0001)
                    {
                        sensorMode = DataFormat.ACC_8G;
                    }
                    else if (Math.Abs(tmpChannel.MaxValue - 16) < 0.0001)
                    {
                        sensorMode = DataFormat.ACC_16G;
                    }

                    factor = 1f;
                    str = "ACC";
                    break;
                case TaltarexChannelTypes.GYRO:
                    if (Math.Abs(tmpChannel.MaxValue - 250) < 0.0001)
                    {
                        sensorMode = DataFormat.GYRO_250DPS;
                    }
                    else if (Math.Abs(tmpChannel.MaxValue - 500) < 0.0001)
                    {
                        sensorMode = DataFormat.GYRO_500DPS;
                    }
                    else if (Math.Abs(tmpChannel.MaxValue - 1000) < 0.0001)
                    {
                        sensorMode = DataFormat.GYRO_1000DPS;
                    }
                    else if (Math.Abs(tmpChannel.MaxValue - 2000) < 0.0001)
                    {
                        sensorMode = DataFormat.GYRO_2000DPS;
                    }

                    factor = 1f;
                    str = "GYRO";
                    break;
                case TaltarexChannelTypes.MAG:
                    sensorMode = DataFormat.MAG;

                    factor = 1f;
                    str = "MAG";
                    break;
                case TaltarexChannelTypes.ORIENTATION:
                    sensorMode = DataFormat.Orientation;

                    factor = 1f;
                    str = "Quaternion";
                    break;
				case TaltarexChannelTypes.PitchRollYaw:
					sensorMode = DataFormat.PitchRollYaw;

					factor = 1f;
					str = "PitchRollYaw";
					break;
				case TaltarexChannelTypes.ACCURACY:
                    sensorMode = DataFormat.Accuracy;

                    factor = 1f;
                    str = "Accuracy";
                    break;
                default:
                    throw new Exception("Not supported format");
            }

            // The title joins parent name and type label; for example, a parent named "S1" with an
            // EMG channel gives "S1 EMG".
            PlotModel tmpModel = new PlotModel(Guid.NewGuid(), mComponent.Id, sensorMode, string.Format("{0} {1}", tmpChannel.ParentName , str), mType, false);
            // Keyed by ChannelGuid, which is the Id that incoming TransformData must carry. The
            // series also receives the item's TargetMVC and MVCRatio and the channel frequency.
            IPlotDataSeries tmpDataLine = new CynoNo.AndroidPlot.Model.LineSeries(tmpChannel.ChannelGuid, tmpModel.SensorID, tmpChannel.ChannelName, tmpChannel.ParentName, (float)tmpChannel.Frequency, false, (float)mItem.TargetMVC, mItem.MVCRatio, factor);
            // The colour comes from the light or dark palette according to the app theme; the
            // modulo keeps index inside the list.
            tmpDataLine.SeriesPaint.Color = TaltarexGlobal.Singleton.Instance.AppSetting.IsLightTheme ? CynoNo.AndroidPlot.Global.PlotColors.LightPlotColorsList[index % CynoNo.AndroidPlot.Global.PlotColors.LightPlotColorsList.Count] : CynoNo.AndroidPlot.Global.PlotColors.PlotColorsList[index % CynoNo.AndroidPlot.Global.PlotColors.PlotColorsList.Count];

            mDataLineDictionary.Add(tmpChannel.ChannelGuid, tmpDataLine);
            tmpModel.AddSeries(tmpChannel.ChannelGuid, tmpDataLine);

            mPlotModelDictionary.Add(tmpModel.ID, tmpModel);
        }
        public void ResetPlotModel()
        {
            // Putting mDataIndex back at 0 means the first batch of a new run is judged as
            // Prepare.
            ResetPlotXaxis();

            mDataIndex = 0;

            foreach (PlotModel tmpModel in mPlotModelDictionary.Values)
            {
                tmpModel.Reset();
            }
        }
        private void AddPlotViewWrapper()
        { 
            // Builds the CynoNo plot container over the current x window and theme, replacing
            // whatever the plot layout held.
            mtheme = TaltarexGlobal.Singleton.Instance.AppSetting.IsLightTheme ? PlotterTheme.Light : PlotterTheme.Dark;

            mPlotLayout.RemoveAllViews();
            mMVCPlotViewWrapperContainer = new PlotViewWrapperContainer(mActivity, mPlotModelDictionary, X_Min, X_Max, ChartType.Line, mtheme);
            mMVCPlotViewWrapperContainer.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            mMVCPlotViewWrapperContainer.SetTitle("MVC");
            mPlotLayout.AddView(mMVCPlotViewWrapperContainer);
        }
        private void AddSyncfusionPlot ()
        {
            if (mPlotLayout.ChildCount > 0)
                mPlotLayout.RemoveAllViews();

            InitializeSfChart();
            mPlotLayout.AddView(chart);
        }
        private void InitializeSfChart()
        {
            // A new collection for each chart, so points from an earlier run are not carried into
            // the new series.
            data = new ObservableCollection<SfChartDataPoint>();

            // Both branches create a new chart, so each call works on a chart with no series.
            if (chart == null)
            {
                chart = new SfChart(mActivity);
            }
            else
            {
                chart = null;
                chart = new SfChart(mActivity);
            }
            chart.SetBackgroundColor(Android.Graphics.Color.White);
            chart.ColorModel.ColorPalette = ChartColorPalette.Custom;
            chart.ColorModel.CustomColors = DataLogger.Util.PlotColors.LightPlotColorsList;

            // Initialize the numerical x-axis
            NumericalAxis primaryAxis = new NumericalAxis();
            primaryAxis.Visibility = Visibility.Visible; //Changing the visibility of x-axis
            primaryAxis.ShowMajorGridLines = true; //Enable x-axis lines for series
            primaryAxis.Title.Text = "Time (s)";
            // The x range is read from the window fields once; after ResetPlotXaxis it spans 0 to
            // 13 s.
            primaryAxis.Minimum = (double)X_Min;
            primaryAxis.Maximum = (double)X_Max;
            //Adding the axis to Chart.PrimaryAxis
            chart.PrimaryAxis = primaryAxis;
            chart.PrimaryAxis.Title.MarginBottom = 15;
            chart.PrimaryAxis.Title.MarginTop = 0;
            // Initialize the numerical y-axis
            NumericalAxis secondaryAxis = new NumericalAxis();
            secondaryAxis.Visibility = Visibility.Visible; //Changing the visibility of y-axis
            secondaryAxis.ShowMajorGridLines = true; //Enable y-axis lines for series
            secondaryAxis.Title.Text = "mV";
            // The y axis is fixed at -5 to 5 whatever the data.
            secondaryAxis.Minimum = -5;
            secondaryAxis.Maximum = 5;
            //Adding the axis to Chart.SecondaryAxis
            chart.SecondaryAxis = secondaryAxis;
            chart.SecondaryAxis.Title.MarginBottom = 0;
            chart.SecondaryAxis.Title.MarginTop = 0;
            chart.SecondaryAxis.Title.MarginLeft = 0;
            chart.SecondaryAxis.Title.MarginRight = 0;
            if (chart.Series.Count > 0)
            {
                // Remove the old EMGRMS data before readding the
                // current EMGRMS values (creating a scrolling effect)
                chart.Series.Clear();
            }

            // Create a line series; a line series plots a
            // numeric XValue with a numeric YValue
            FastLineSeries fastLineSeries = new FastLineSeries()
            {
                ItemsSource = data,
                XBindingPath = "XValue",
                YBindingPath = "YValue",
                StrokeWidth = 1,
                EnableAntiAliasing = false
            };
            // Binds by property name to SfChartDataPoint's XValue and YValue, so points added to
            // data appear on this series.
            chart.Series.Add(fastLineSeries);

            // Disabling ToleranceCoefficient to get good rendering performance.
            Type type = typeof(FastLineSeries);
            // ToleranceCoefficient is non-public, so it is set through reflection. GetProperty
            // returns null if the library has no such property, and SetValue then throws.
            type.GetProperty("ToleranceCoefficient", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(fastLineSeries, 4);
        }

        /// <summary>
        /// Runs on each task completion: it releases a close waiting on mSignal, then resets the
        /// run flag, the stage and the play icon.
        /// </summary>
        private void MActivity_TaskComplete(object sender, TaskCompleteEventArgs e)
        {
            if (mLockFlag)
            {
                // Cleared before Release, so a later completion does not release again past the
                // semaphore's maximum of one.
                mLockFlag = false;
                mSignal.Release();
                System.Console.WriteLine("signal release");
            }

            mStartFlag = false;
            mState = MVCState.Idle;

            mStartButton.SetBackgroundResource(Resource.Drawable.btn_play);
        }
        private void MActivity_TaskStart(object sender, TaskStartEventArgs e)
        {
            mStartFlag = true;
            // Marks the run active and enters Prepare, matching the stage InvalidateFragment
            // expects before 5 s.
            mState = MVCState.Prepare;
            mStartButton.SetBackgroundResource(Resource.Drawable.btn_pause);
        }

        /// <summary>
        /// RMS over windows of 600 samples that step by 300, each overlapping the previous by half.
        /// The MVC is the largest window RMS. A window that runs past the end of the data counts the
        /// missing samples as zero.
        /// </summary>
        public void Calculate_MVC(double[] Data)
        {
            // Worked example: 1000 samples give windows starting at 0, 300, 600 and 900, the last
            // two padded with zeros, before first reaches 1200 and the loop ends.
            int point_count = 600;
            int first = 0;
            double sum2 = 0;
            // One slot larger than the window. The last slot is never written and stays zero, so
            // the sum covers exactly 600 squares.
            double[] evl_Data = new double[point_count + 1];
            List<double> r = new List<double>();
            while (first < Data.Length)
            {//iterate all AGE
                for (int i = first; i < (first + point_count); i++)
                {//square values different from first value selected.
                    evl_Data[(i - first)] = i < Data.Length ? (Data[i] * Data[i]) : 0;

                }
                sum2 = evl_Data.Sum();

                // Always divides by 600, so padding lowers a partial window's RMS. Example: 600
                // samples of 2.0 give sqrt(2400/600) = 2.
                r.Add(Math.Sqrt(sum2 / point_count));
                first += point_count / 2;

            }
            //to get max value.

            mMVC = (r.Max());
            Console.WriteLine("MVC value is = {0}", mMVC);
            // Shown with two decimals, as in RefreshUI, but written to the item only by
            // Save_Click.
            MVCvalue.Text = "MVC = " + $"{Math.Round(mMVC, 2)}" + "mV";
        }

        public string MajorFragmentTag {
            // Exposes the dialog fragment's own Tag for IMajorFragment.
            get => Tag;     
        }

        public void ResetPlotXaxis()
        {

            // Matches the field initialisers: a 13-second window from 0, longer than RELAX_PERIOD,
            // so a whole run fits without the window moving.
            X_Min = 0;
            X_Max = 13f;
            X_Range = 13f;
            X_Current = 0;

        }
        public void SelfCheck()
        {
            
        }
    }
}
