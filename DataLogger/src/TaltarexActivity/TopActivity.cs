/*
 * Abstract base activity holding the state shared by the data-logging screens: the Bluetooth
 * component manager, transform manager and pipeline, the output channels keyed by sensor id, the
 * SHP export objects, the service and location intents, and the run flags. Subclasses supply task
 * and recording control through the abstract members. They report progress by calling the
 * protected raiser methods, which fire the matching public events. Each raiser uses ?.Invoke, so
 * raising an event with no subscribers does nothing.
 */
using System.Collections.Generic;
using System;

using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Support.V4.App;

using Syncfusion.Licensing;

using Shpf;
using Newtonsoft.Json;

using SolmeLix.Contracts;
using SolmeLix.Components;
using SolmeLix.Configurations;
using SolmeLix.DataSources;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using System.Threading.Tasks;

using DataLogger.TaltarexSensor;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexLayout;
using DataLogger.TaltarexInterface;

using Android.Locations;
using Android.Provider;


namespace DataLogger.TaltarexActivity
{
    /// <summary>
    /// The ITaskEventHandler contract is met by the public TaskStart and TaskComplete events
    /// declared below.
    /// </summary>
    public abstract class TopActivity : AppCompatActivity,
                                        ITaskEventHandler
    {

        public LinearLayout rootLayout;

        public ITaltarexBtManager mComponentManager;
        public SolmeLix.Contracts.ITransformManager mTransformManager;
        public Pipeline mPipeline;

        /// <summary>
        /// Null until a fragment is assigned, so code reading it must handle null.
        /// </summary>
        public IMajorFragment mCurrentDialogFrag = null;

        public Dictionary<System.Guid, TaltarexChannel> mOuputChannelDict; // e.g. key(Sensor ID), TaltarexChannel Object

        // export to SHP file
        public ShpfFile mShpfFile;
        public ShpfHeader mShpfHeader;
        public List<ShpfChannelParameter> mShpfChannelList;

        public Intent startServiceIntent;
        public Intent stopServiceIntent;
        public Intent startLocationServiceIntent;
        public Intent stopLocationServiceIntent;

        public LocationManager locationManager;

        // Delsys SDK related boolean values
        public bool isStarted = false;
        public bool finalFlag = false; // to confirm all sensors are valid.

        public bool IsDrawerOpenFlag { get; set; } = false;

        public bool sensor_allocated_flag = false;
        public bool GPS_enabled_flag = false;

        // Abstract
        public abstract bool IsChangeSettingAllowed { get; } 
        public abstract void StartTask();
        /// <summary>
        /// StopTask returns a Task so callers can await it, unlike the void start and record
        /// members.
        /// </summary>
        public abstract Task StopTask();
        public abstract void StartRecord();
        public abstract void StopRecord();
        public abstract OutputConfig GenerateTransforms();
        public abstract void UpdateSensorList();

        public event EventHandler<TaskStartEventArgs> TaskStart;
        public event EventHandler<TaskCompleteEventArgs> TaskComplete;
        public event EventHandler<RecordStartEventArgs> RecordDataStart;
        public event EventHandler<RecordStopEventArgs> RecordDataStop;
        public event EventHandler<OnSensorScanCompleteEventArgs> ScanComplete;

        public event EventHandler<ComponentLostEventArgs> ComponentLost;
        public event EventHandler<OnDataLoggingStartEventArgs> StartDataStreaming;

        public event EventHandler<BPMEventArgs> UpdateHRMonitor;


        // Events function
        public event EventHandler StartButtonClicked;
        public event EventHandler StopButtonClicked;
        /// <summary>
        /// The raisers are virtual, so a subclass can override one to add work before or after
        /// notifying subscribers; it should call base to keep the event firing.
        /// </summary>
        protected virtual void OnStartButtonClicked(EventArgs e) { StartButtonClicked?.Invoke(this, e); }
        protected virtual void OnStopButtonClicked(EventArgs e) { StopButtonClicked?.Invoke(this, e); }

        protected virtual void OnRecordDataStart(RecordStartEventArgs e) { RecordDataStart?.Invoke(this, e); }
        protected virtual void OnRecordDataStop(RecordStopEventArgs e) { RecordDataStop?.Invoke(this, e); }

        protected virtual void OnTaskStart(TaskStartEventArgs e) { TaskStart?.Invoke(this, e); }
        protected virtual void OnTaskComplete(TaskCompleteEventArgs e) { TaskComplete?.Invoke(this, e); }

        protected virtual void OnSensorScanComplete(OnSensorScanCompleteEventArgs e) { ScanComplete?.Invoke(this, e); }

        protected virtual void OnComponentLost(ComponentLostEventArgs e)
        {
            ComponentLost?.Invoke(this, e);
        }

        protected virtual void AllConditionsMet_StartDataStreaming(OnDataLoggingStartEventArgs e)
        {
            // ?. nullable check
            StartDataStreaming?.Invoke(this, e);
        }

        protected virtual void AlertHomePageforBeatsPerMinAnimation(BPMEventArgs e) {
            UpdateHRMonitor?.Invoke(this, e);
        }


        /// <summary>
        /// Plain flags that default to false; nothing in this class sets them.
        /// </summary>
        public bool IsTaskRunning { get; set; } = false;
        public bool IsRecordRunning { get; set; } = false;
    }
}
