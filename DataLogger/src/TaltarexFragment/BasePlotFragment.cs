/*
 * Shared base for plot pages. It mirrors the activity's task and record events in flags and drives
 * the first pipeline of PipelineController with a sensor configuration. A subclass supplies
 * mActivity, the plot dictionaries and LockSensor. StartPlot takes the config from LockSensor,
 * re-arms the pipeline through ArmSensor and then asks the activity to start the task. TaskStart
 * and TaskComplete set mStartFlag and mRecordAvailableFlag, and RecordDataStart and RecordDataStop
 * set mRecordFlag, which StartRecording and StopRecording check. SelfCheck and RelinkSensor
 * compare the Bluetooth manager's component selection with the shared sensor list.
 */
using Android.App;
using Android.Content;

using DataLogger.TaltarexActivity;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexInterface;
using DataLogger.TaltarexSensor;

using SolmeLix.Components.TaltarexBT;
using SolmeLix.Configurations;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using SolmeLix.Utils;

using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Widget;

namespace DataLogger.TaltarexFragment
{
    public abstract class BasePlotFragment : Fragment, IMvcFragment
    {
        public abstract string MajorFragmentTag { get; }

        /// <summary>
        /// ResetPlotModel iterates mPlotModelDictionary and mDataLineDictionary, so a subclass must
        /// assign both before it runs.
        /// </summary>
        protected Dictionary<Guid, PlotModel> mPlotModelDictionary;
        protected Dictionary<Guid, PlotModel> mSpinnerAdapterDictionary;
        protected Dictionary<Guid, IPlotDataSeries> mDataLineDictionary;

        protected abstract TopActivity mActivity { get; set; }

        /// <summary>
        /// These four values are copied once when the fragment is constructed. Later changes in
        /// GlobalPlotDataBase reach them only through ResetPlotXaxis.
        /// </summary>
        protected float X_Min = GlobalPlotDataBase.Instance.X_TimeLine_Min;
        protected float X_Max = GlobalPlotDataBase.Instance.X_TimeLine_Max;
        protected float X_Range = GlobalPlotDataBase.Instance.X_TimeLine_Range;
        protected float X_Current = GlobalPlotDataBase.Instance.X_TimeLine_Current;

        protected float mDataIndex = 0;
        /// <summary>
        /// True between the activity's TaskStart and TaskComplete events.
        /// </summary>
        protected bool mStartFlag = false;
        /// <summary>
        /// True between RecordDataStart and RecordDataStop. StartRecording and StopRecording check
        /// it before calling the activity.
        /// </summary>
        protected bool mRecordFlag = false;

        /// <summary>
        /// Both counters only number the log lines for task completions and relinks.
        /// </summary>
        private int index;
        private int relinkCount;

        /// <summary>
        /// Set back to true when RelinkSensor finishes its loop.
        /// </summary>
        public bool mMvcFlag { get; set; } = true;

        /// <summary>
        /// Written by SelfCheck: true when at least one component is allocated.
        /// </summary>
        public virtual bool mAvailableFlag { get; set; } = false;

        public virtual bool mRecordAvailableFlag { get; set; } = false;

        /// <summary>
        /// Copy of mStartFlag, taken whenever a task starts or completes; only this class can set
        /// it.
        /// </summary>
        public bool mStartFlagBackup { get; private set; } = false;

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // mActivity must already be set here. The framework's OnAttach(Context), run just
            // above, calls the Activity overload, which is where a subclass such as
            // AppSettingFragment assigns mActivity.
            mActivity.TaskStart += MActivity_TaskStart;
            mActivity.TaskComplete += MActivity_TaskComplete;
            mActivity.ScanComplete += MActivity_ScanComplete;
            mActivity.RecordDataStart += MActivity_RecordDataStart;
            mActivity.RecordDataStop += MActivity_RecordDataStop;
        }

        private void MActivity_RecordDataStop(object sender, RecordStopEventArgs e)
        {
            mRecordFlag = false;
        }

        private void MActivity_RecordDataStart(object sender, RecordStartEventArgs e)
        {
            mRecordFlag = true;
        }

        private void MActivity_DrawerClose(object sender, OnDrawerCloseEventArgs e)
        {
            if (!mStartFlag)
            {
                SelfCheck();
            }
        }

        protected virtual void MActivity_ScanComplete(object sender, OnSensorScanCompleteEventArgs e)
        {
            // Each completed scan refreshes mAvailableFlag. SelfCheck throws if the Bluetooth
            // manager is still null.
            SelfCheck();
        }

        protected virtual void MActivity_TaskComplete(object sender, TaskCompleteEventArgs e)
        {
            Console.WriteLine("Task Complete notifiction received in Line Plot Fragment: {0}", index++);
            mStartFlag = false;
            mStartFlagBackup = mStartFlag;
            mRecordAvailableFlag = false;
        }

        protected virtual void MActivity_TaskStart(object sender, TaskStartEventArgs e)
        {
            Console.WriteLine("Task Start notifiction received in Line Plot Fragment");
            mStartFlag = true;
            mStartFlagBackup = mStartFlag;
            mRecordAvailableFlag = true;
        }

        protected abstract BTDsConfig LockSensor();

        protected virtual void ArmSensor(BTDsConfig config)
        {
            // An Armed or InputsConfigured pipeline is disarmed and a Running one is stopped
            // before new inputs are applied. Because the disarm check comes first, a Running
            // pipeline is only stopped here, not disarmed.
            if (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed ||
                    PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.InputsConfigured)
            {
                PipelineController.Instance.PipelineIds[0].DisarmPipeline();
            }

            if (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Running)
            {
                PipelineController.Instance.PipelineIds[0].Stop();
            }

            var currentState = PipelineController.Instance.PipelineIds[0].CurrentState;

            // Inputs come from the caller's config and outputs from the transforms the activity
            // generates, applied in that order.
            PipelineController.Instance.PipelineIds[0].ApplyInputConfigurations(config);

            OutputConfig outputConfig = mActivity.GenerateTransforms();

            PipelineController.Instance.PipelineIds[0].ApplyOutputConfigurations(outputConfig);

            PipelineController.Instance.PipelineIds[0].RunTime = double.MaxValue;
        }

        public abstract void InvalidateFragment(TransformData[] data);

        /// <summary>
        /// Restores the x-axis window from GlobalPlotDataBase, restarts the data index at zero and
        /// clears every data series and plot model.
        /// </summary>
        protected virtual void ResetPlotModel()
        {
            ResetPlotXaxis();
            mDataIndex = 0;

            // Reset plot data source.
            foreach (var dataline in mDataLineDictionary.Values)
            {
                dataline.Reset();
            }

            // Reset Plot global range.
            foreach (var pm in mPlotModelDictionary.Values)
            {
                pm.Reset();
            }
        }

        protected virtual void ResetPlotXaxis()
        {
            X_Min = GlobalPlotDataBase.Instance.X_TimeLine_Min;
            X_Max = GlobalPlotDataBase.Instance.X_TimeLine_Max;
            X_Range = GlobalPlotDataBase.Instance.X_TimeLine_Range;
            X_Current = GlobalPlotDataBase.Instance.X_TimeLine_Current;
        }

        /// <summary>
        /// When LockSensor gives null, it stops at the toast, so the pipeline is not touched and no
        /// task starts.
        /// </summary>
        protected virtual void StartPlot()
        {
            BTDsConfig config = LockSensor();

            // No sensor selected.
            if (config is null)
            {
                Toast.MakeText(Application.Context, Resources.GetString(Resource.String.TALTAREX_NO_SELECT), ToastLength.Long).Show();
                return;
            }
            ArmSensor(config);
            // StartTask runs only after the pipeline has been re-armed with the new inputs and
            // outputs.
            mActivity.StartTask();
        }

        protected virtual void StartRecording()
        {
            // mRecordFlag is set by the activity's RecordDataStart event, not by this method.
            if (!mRecordFlag)
            {
                mActivity.StartRecord();
            }
        }

        protected virtual void StopPlot()
        {
            mActivity.StopTask();
        }

        protected virtual void StopRecording()
        {
            if (mRecordFlag)
            {
                mActivity.StopRecord();
            }

        }

        /// <summary>
        /// Re-arms the pipeline with the subclass config and clears the plots, without starting a
        /// task.
        /// </summary>
        protected virtual void UpdateUI()
        {
            BTDsConfig config = LockSensor();
            ArmSensor(config);
            ResetPlotModel();
        }

        public virtual void SelfCheck()
        {
            // Throws while the pipeline has no Bluetooth manager, so callers such as the scan
            // handler need one in place.
            if (PipelineController.Instance.PipelineIds[0].TaltarexBtManager == null)
            {
                throw new Exception("No component ready yet!");
            }

            // Counts components in the Allocated state. A count of zero sets mAvailableFlag to
            // false; any count above zero sets it to true.
            if (PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components.Where(x => x.State == SelectionState.Allocated).ToList().Count == 0)
            {
                mAvailableFlag = false;
                Console.WriteLine("No component selected");
            }
            else
            {
                mAvailableFlag = true;
            }
        }

        /// <summary>
        /// Brings the manager's selection in line with each SensorItem's IsPreviousSelected value,
        /// awaiting one select or deselect at a time in list order. Only items whose IsSelected
        /// differs from IsPreviousSelected trigger a call.
        /// </summary>
        public virtual async void RelinkSensor()
        {
            var state = PipelineController.Instance.PipelineIds[0].CurrentState;
            Console.WriteLine("Statue: {0}", state.ToString());
            var item = Singleton.Instance.SensorList;

            foreach (SensorItem it in Singleton.Instance.SensorList)
            {
                if (it.IsPreviousSelected)
                {
                    if (it.IsSelected == false)
                    {
                        var res = await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.SelectComponentAsync(it.Sensor);
                        if (res == false)
                        {
                            Console.WriteLine("Sensor select failed");
                        }
                        // IsSelected follows the result. A failed select leaves it false, so the
                        // item is selected again on the next relink.
                        it.IsSelected = res;
                    }
                }
                else
                {
                    if (it.IsSelected == true)
                    {
                        var res = await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.DeselectComponentAsync(it.Sensor);
                        if (res == false)
                        {
                            Console.WriteLine("Sensor deselect failed");
                        }
                        // A successful deselect clears IsSelected; a failed one leaves it true.
                        it.IsSelected = !res;
                    }
                }
            }

            // This point is reached after every sensor has been processed.
            mMvcFlag = true;
            Console.WriteLine("relink sensor complete:{0}", relinkCount++);
        }
    }
}
