using System.Threading.Tasks;

using System.Linq;
using System.Collections.Concurrent;
using System.Threading;
using System;
using System.Collections.Generic;
using SolmeLix.DataSources;
using SolmeLix.Events;
using SolmeLix.Frames;
using Stateless;
using SolmeLix.Configurations;
using SolmeLix.EvrelixDevices;
using SolmeLix.Transforms;
using SolmeLix.Exceptions;
using SolmeLix.Licensing;
using Plugin.BLE.Abstractions.Contracts;
using SolmeLix.Utils;
using SolmeLix.Utils.Taltarex;
using SolmeLix.Components;
using SolmeLix.Contracts;

namespace SolmeLix.Pipelines
{
    /// <summary>
    /// Responsible for control and input/output configuration. Provides interfaces to configure and set the collection process.
    /// Also provides outgoing dataststructures holding the results of the selected collection process.
    /// </summary>
    public sealed class Pipeline
    {
        /// <summary>
        /// Capped so that RunTime * 2000 fits in an int. The timeout below is built from RunTime *
        /// 1000 * 2 milliseconds.
        /// </summary>
        double _runTime;
        CancellationTokenSource cts;
        BlockingCollection<FwFrame> mFrameQueue;
        internal DataSource mDataSource;
        internal TransformManager mTransformManager;
        Consumer mConsumer;
        StateMachine<ProcessState, Command> mPipelineState;
        DataSourceConfig mConfiguration;
        internal IFileThing mFileThing;
        readonly IEvrelixDevice mDeviceType;
        /// <summary>
        /// Stored by SetFileInterface but never read in this class. The consumer uses mFileThing
        /// instead.
        /// </summary>
        IFileThing mFileInterface;

        /// <summary>
        /// Returns the current state of the process.
        /// Valid states are: Off, Connected, InputsConfigured, OutputsConfigured, Armed, Running, Finished
        /// </summary>
        public ProcessState CurrentState
        {
            get { return mPipelineState.State; }
        }

        /// <summary>
        /// Returns a list of dictionary containing information defined by the included datasource.
        /// </summary>
        public List<Dictionary<string,string>> DataSourceInfo
        {
            get { return mDataSource.Info; }
        }

        /// <summary>
        /// Returns the name of the allocated datasource
        /// </summary>
        public string DataSourceName
        {
            get { return mDataSource.ProductName; }
        }

        /// <summary>
        /// Returns the transform manager for the pipeline
        /// </summary>
        public ITransformManager TransformManager
        {
            get { return mTransformManager; }
        }

        /// <summary>
        /// Returns the included TaltarexRfManager interface for configuring and setting the collection process.
        /// if an invalid datasource is configured, throws an exception
        /// </summary>
        public ITaltarexRfManager TaltarexRfManager
        {
            get {
                if(mDeviceType.CurrentSourceType != SourceType.TALTAREX_RF)
                {
                    throw new PipelineException("Error, system not configured for Taltarex RF subsystem");
                }
                return mDataSource as TaltarexRfDataSource;
            }
        }

        /// <summary>
        /// Returns the included TaltarexBtManager interface for configuring and setting the collection process.
        /// if an invalid datasource is configured, throws an exception
        /// </summary>
        public ITaltarexBtManager TaltarexBtManager
        {
            get {
                if (mDeviceType.CurrentSourceType != SourceType.TALTAREX_BT)
                {
                    throw new PipelineException("Error, system not configured for Taltarex BT subsystem");
                }
                return mDataSource as TaltarexBtDataSource;
            }
        }

        /// <summary>
        /// Returns the included TaltarexSimulartedManager interface for configuring and setting the collection process.
        /// if an invalid datasource is configured, throws an exception
        /// </summary>
        public ITaltarexSimulatedManager TaltarexSimulatedManager
        {
            get {
                if (mDeviceType.CurrentSourceType != SourceType.SIMULATED)
                {
                    throw new PipelineException("Error, system not configured for a simulated subsystem");
                }
                return mDataSource as SimulatedDataSource;
            }
        }

        /// <summary>
        /// Run time of the collection in seconds.
        /// </summary>
        public double RunTime
        {
            get { return _runTime; }
            set
            {
                // For example, with int.MaxValue at 2147483647, integer division gives 1073741 s.
                if (value*2000 > int.MaxValue)
                {
                    _runTime = int.MaxValue / 2000;
                    return;
                }
                _runTime = value;

            }
        }

        /// <summary>
        /// Event which is raised after the Collection Process has started.
        /// </summary>
        public event EventHandler<CollectionStartedEvent> CollectionStarted = (b, c) => { };

        /// <summary>
        /// Event which is raised after the Collection Process is complete.
        /// </summary>
        public event EventHandler<CollectionCompleteEvent> CollectionComplete = (b, c) => { };

        /// <summary>
        /// Event which is raised when collection data is ready.
        /// </summary>
        public event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady = (b, c) => { };
        public event EventHandler<ComponentScanCompletedEventArgs> ScanComponentReady = (b, c) => { };

        internal Pipeline(IEvrelixDevice dev)
        {
            mDeviceType = dev;
            // The steps run in this order: the data source first, then the state machine, then
            // transforms. The first failure throws, leaving the pipeline unusable.
            if (!InitDataSource(dev))
            {
                throw new PipelineException("Error in DataSource Initialization...");
            }

            if (!InitStateMachine())
            {
                throw new PipelineException("Error in State Machine Initialization...");
            }

            if (!InitTransformManager())
            {
                throw new PipelineException("Error in Transform Manager Initialization...");
            }
        }

        internal bool VerifyLicense()
        {
            return Licensing.Licensing.VerifyLicense(mDeviceType.License, mDeviceType.Key);
        }

        public void SetInputConfiguration(DataSourceConfig inConfig)
        {
            // Only the configuration type is compared. Each data source's config type is fixed in
            // InitDataSource.
            if (inConfig.Type != mConfiguration.Type)
            {
                throw new PipelineException("Error, configuration does not match datasource type...");
            }

            mDataSource.SetConfiguration(inConfig);
        }

        /// <summary>
        /// Set the interface to the IFileThing subsystem
        /// This call creates an internal reference to a system handler which provides file I/O solutions
        /// based upon the underlying operating system.  Mobile and Desktop system requirements both
        /// reference the <see cref="IFileThing">IFileThing</see> interface.
        /// For example, Android systems, require additional components which provides write access to
        /// the underling filesystem
        /// </summary>
        /// <param name="thing">object which implements the IFileThing interface</param>
        public void SetFileInterface(IFileThing thing)
        {
            mFileInterface = thing;
        }

        private bool FoundBadTransition(Command cmd)
        {

            // Checked before firing, because Stateless throws on a trigger the current state does
            // not permit.
            if (!mPipelineState.CanFire(cmd))
            {
                ApiTrace.Message("Error, cannot transition from {0} via {1} command", mPipelineState.State, cmd);
                return true;
            }
            return false;
        }

        #region Pipeline Controllers

        /// <summary>
        /// For the given datasource, provide a mechanism for detecting available components (sensors).
        /// This exposes a portion of the underlying technology associated with the datasource.
        /// In another world, this would be an input/unput (IO) subsystem detection mechanism.
        /// </summary>
        /// <returns>True of the scan process was kicked off, false if the process cannot be executed 
        /// from current internal state</returns>
        public async Task<bool>  Scan()
        {
            if (FoundBadTransition(Command.Scan)) return false;

            await mPipelineState.FireAsync(Command.Scan);
            return true;

        }

        /// <summary>
        /// Configure the input datasource.  The parameters passed in define how the underlyng
        /// datasource (ie Taltarex Bluetooth or Taltarex RF) will be configured.  If successfully
        /// configured, all allocated components will also be configured.
        /// </summary>
        /// <param name="dsConfig">The <see cref="DataSourceConfig"></see> associated with
        /// the underlying datasource. This parameter will also have different configurations
        /// for Taltarex RF and Taltarex Bluetooth underlying datasource.</param>
        public bool ApplyInputConfigurations(DataSourceConfig dsConfig)
        {
            if (FoundBadTransition(Command.ArmInputConfig)) return false;

            // check to see if we have any components to use

            if(mDataSource.ComponentRegistry.Values.Count == 0)
            {
                ApiTrace.Message("Error: no components found");
                return false;
            }

            // At least one component must be allocated, or the consumer would track nothing.
            if (mDataSource.ComponentRegistry.Values.Count(x => x.State == SelectionState.Allocated) == 0)
            {
                ApiTrace.Message("Error: no components allocated, please select a component to continue");
                return false;
            }

            // The configuration is applied before the transition, because the entry actions of
            // InputsConfigured read it.
            SetInputConfiguration(dsConfig);

            mPipelineState.Fire(Command.ArmInputConfig);
            return true;
        }

        
        /// <summary>
        /// Method to store a new OutputConfig in the TransformManager
        /// </summary>
        /// <param name="outConfig">New OutputConfig</param>
        /// <returns>True if successful else false</returns>
        public bool ApplyOutputConfigurations(OutputConfig outConfig)
        {
            if (FoundBadTransition(Command.ArmOutputConfig)) return false;

            mTransformManager.SetOutputConfig(outConfig);
            mPipelineState.Fire(Command.ArmOutputConfig);
            return true;
        }

        
        /// <summary>
        /// Method to allow the user to disarm the DataSource.
        /// </summary>

        public async Task<bool>  DisarmPipeline()
        {
            if (FoundBadTransition(Command.Disarm)) return false;

            await mPipelineState.FireAsync(Command.Disarm);
            return true;
        }
        /// <summary>
        /// Starts the Run until either a manual stop or a timeout event is received ( if RunTime is set)
        /// </summary>
        public async Task<bool> Start()
        {
            if (FoundBadTransition(Command.Start)) return false;

            // RunTime is checked after the transition check, so an invalid run time only throws
            // when Start would otherwise be allowed.
            if (RunTime <= 0)
            {
                throw new PipelineException("Error: Cannot Start Collection with a runtime of Zero or less...");
            }

            lock (mRunEndLock)
            {
                mIsStopFromOutside = false;
                mRunEnded = false;
            }
            await mPipelineState.FireAsync(Command.Start);
            return true;
        }

        /// <summary>
        /// Stop the collection run.
        /// </summary>
        public async Task<bool> Stop()
        {
            if (FoundBadTransition(Command.Stop)) return false;

            lock (mRunEndLock)
            {
                if (mRunEnded) return false;
                mIsStopFromOutside = true;
            }
            await mPipelineState.FireAsync(Command.Stop);
            return true;
        }

        #endregion

        #region State Machine Implementation

        /// <summary>
        /// Status of the collection process
        /// </summary>
        public enum ProcessState
        {
            /// <summary>
            /// The pipeline is initially ready ( the pipelline has been initiated and transforms are defined),
            /// but no components have been scanned yet.
            /// </summary>
            Off,
            /// <summary>
            /// The scan process has been successfully completed and all available wireless
            /// components ( sensors) were found and created.
            /// </summary>
            Connected,
            /// <summary>
            /// In this state, one or more collection components  have been
            /// configured ( sample rates, filtering, emg/mhodes selected)
            /// </summary>
            InputsConfigured,
            /// <summary>
            /// Transform generation and configuration has completed. 
            /// </summary>
            OutputsConfigured,
            /// <summary>
            /// The pipeline is ready for a collection run.  RunTime must be greater than Zero at this point to 
            /// allow for a collection run to be preformed
            /// </summary>
            Armed,
            /// <summary>
            /// Data Acquisition has started, state will remain here until either a timeout event occurs
            /// or a Stop message is executed by a user or software controller.
            /// </summary>
            Running,
            /// <summary>
            /// Data collection has finished, the data is available to the client via the
            /// <see cref="CollectionComplete">CollectionComplete </see>event.
            /// </summary>
            Finished,
        }

        internal enum Command
        {
            Scan,
            Disarm,
            ArmInputConfig,
            ArmOutputConfig,
            /// <summary>
            /// Fired internally by OnArm when OutputsConfigured is entered, never by callers.
            /// </summary>
            Arm,
            Start,
            Stop,
            /// <summary>
            /// Fired by OnRun when the consumer or reader finishes without a Stop command.
            /// </summary>
            Timeout
        }

        #endregion

        #region State machine Method Implementations

        private bool InitDataSource(IEvrelixDevice ds)
        {
            SolmeLix.Utils.ApiTrace.Message("Initializing new data source . . . ");
            switch (ds.CurrentSourceType)
            {
                case SourceType.TALTAREX_BT:
                    mDataSource = new TaltarexBtDataSource((IAdapter)ds.SourceTemplate,ds.Name);
                    mConfiguration = new Configurations.DataSource.BTDsConfig();
                    break;
                case SourceType.TALTAREX_RF:
                    // One BaseComms is created per connected base, indexed from 0. If none are
                    // connected, the data source gets an empty array.
                    var numConnectedBases = BaseComms.CountConnectedBases();
                    var basesConnected = new BaseComms[numConnectedBases];
                    for (var currBaseIdx = 0; currBaseIdx < numConnectedBases; currBaseIdx++)
                    {
                        basesConnected[currBaseIdx] = new BaseComms(currBaseIdx);
                    }
                    mDataSource = new TaltarexRfDataSource(basesConnected,ds.Name);
                    mConfiguration = new Configurations.DataSource.TaltarexDsConfig();
                    break;
                case SourceType.SIMULATED:
                    mDataSource = new SimulatedDataSource(ds.Name);
                    mConfiguration = new Configurations.DataSource.SimDsConfig();
                    break;
                case SourceType.OTHER:
                    // OTHER leaves mDataSource and mConfiguration null but still reports success.
                    break;
                default:
                    throw new ArgumentOutOfRangeException();

            }
            return true;
        }
        private bool InitStateMachine()
        {
            try
            {
                ApiTrace.Message("Initializing State Machine...");
                mPipelineState = new StateMachine<ProcessState, Command>(ProcessState.Off);



                ApiTrace.Message("Initializing Off State...");
                mPipelineState.Configure(ProcessState.Off)
                   .Permit(Command.Scan, ProcessState.Connected);

                ApiTrace.Message("Initializing Connected State...");
                mPipelineState.Configure(ProcessState.Connected)
                   .OnEntryFromAsync(Command.Scan, async () => await OnConnect())
                    .OnEntryFromAsync(Command.Disarm, async ()=> await OnUnconfigure())
                   .Permit(Command.ArmInputConfig, ProcessState.InputsConfigured)
                   .PermitReentry(Command.Scan);

                ApiTrace.Message("Initializing Input Configuration State...");
                mPipelineState.Configure(ProcessState.InputsConfigured)
                    .OnEntryFrom(Command.ArmInputConfig, OnConfigureDataSource)
                    .OnEntryFrom(Command.ArmInputConfig, OnConfigureComponents)
                    .Permit(Command.Disarm, ProcessState.Connected)
                    .Permit(Command.ArmOutputConfig, ProcessState.OutputsConfigured);

                ApiTrace.Message("Initializing Output Configuration State...");
                mPipelineState.Configure(ProcessState.OutputsConfigured)
                    .OnEntryFrom(Command.ArmOutputConfig, OnConfigureTransforms)
                    .OnEntryFrom(Command.ArmOutputConfig, OnArm)
                    .Permit(Command.Arm, ProcessState.Armed)
                    .Permit(Command.Disarm, ProcessState.Connected);

                ApiTrace.Message("Initializing Ready State...");
                mPipelineState.Configure(ProcessState.Armed)
                    .Permit(Command.Start, ProcessState.Running)
                    .Permit(Command.Disarm, ProcessState.Connected);

                ApiTrace.Message("Initializing Running State...");
                mPipelineState.Configure(ProcessState.Running)
                    .OnEntry(OnRun)
                    .Permit(Command.Stop, ProcessState.Finished)
                    .Permit(Command.Timeout, ProcessState.Finished);

                ApiTrace.Message("Initializing Finished State...");
                mPipelineState.Configure(ProcessState.Finished)
                    .OnEntryFrom(Command.Stop, async () => await OnFinish()) 
                    .OnEntryFrom(Command.Timeout, async () => await OnTimeout())
                    .Permit(Command.ArmOutputConfig, ProcessState.Armed);

                return true;
            }
            catch (Exception )
            {
                ApiTrace.Message("State Machine could not be initialized...");
                return false;
            }

        }

        private bool InitTransformManager()
        {
            try
            {
                mTransformManager = new TransformManager();
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        public bool InitLogFile(IFileThing filething)
        {
            try
            {
                mFileThing = filething;
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        async Task OnConnect()
        {
            await mDataSource.Scan();
        }

        async Task OnUnconfigure()
        {
            mDataSource.UnconfigureComponents();
            mTransformManager.ResetTransforms();
        }

        void OnConfigureTransforms()
        {
            mTransformManager.GenerateTopology();
        }

        void OnConfigureComponents()
        {
            mDataSource.ConfigureComponents();
        }

        void OnConfigureDataSource()
        {
            mDataSource.ConfigureDatasource();


        }

        void OnArm()
        {
            mPipelineState.Fire(Command.Arm);

        }

        async void OnRun()
        {
            mFrameQueue = new BlockingCollection<FwFrame>();
            mConsumer = new Consumer(mDeviceType.Name);
            // The token times out at twice the run time, as a backstop in case the consumer's own
            // time check is never reached.
            cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(RunTime * 1000 * 2));
            var runCts = cts;

            mConsumer.SendData += RaiseDataReady;
            CollectionStarted(this, new CollectionStartedEvent());
            // Wait blocks a thread-pool thread until ReadFrames completes.
            var taskDataSource = Task.Run(() => { mDataSource.ReadFrames(mFrameQueue).Wait(); });
            var taskConsumer = Task.Run(() => mConsumer.Start(mFrameQueue, RunTime, DateTime.Now,cts));
            await Task.WhenAny(new Task[] {taskConsumer, taskDataSource});
            // When this run was stopped and the next one started before this line ran, cts is the
            // next run's; the stale end is dropped so it does not end the next run.
            if (cts != runCts) return;
            // Set by Stop and OnFinish. It tells an external Stop apart from a natural end, so Timeout is
            // not fired from Finished, where it is not permitted.
            lock (mRunEndLock)
            {
                if (mIsStopFromOutside)
                {
                    mIsStopFromOutside = false;
                }
                else
                {
                    mRunEnded = true;
                    mPipelineState.Fire(Command.Timeout);
                }
            }
        }

        readonly object mRunEndLock = new object();
        bool mRunEnded = false;
        bool mIsStopFromOutside = false;
        async Task OnFinish()
        {
            // The flag must be set before cancelling, because cancelling can wake the wait in
            // OnRun.
            mIsStopFromOutside = true;
            ApiTrace.Message("PipelineController OnFinish");
            cts.Cancel();
            await mDataSource.StopReadFrames();
            // Clearing the handler stops the consumer from raising data to the pipeline after the
            // run has finished.
            mConsumer.SendData = null;
            string msg = "";
            if (mDataSource is TaltarexBtDataSource)
            {
                
                (mDataSource as TaltarexBtDataSource)?.ComponentRegistry.Values.
                    Where(x => x.State == SelectionState.Allocated).
                        ToList().ForEach(x => { msg += (mDataSource as TaltarexBtDataSource).CalculateThroughputStats(x) + ","; });

            }
            // Returns to Armed before CollectionComplete is raised, so handlers can start another
            // run.
            mPipelineState.Fire(Command.ArmOutputConfig);
            CollectionComplete(this, new CollectionCompleteEvent { msg = msg});
            
        }

        async Task OnTimeout()
        {
            ApiTrace.Message("PipelineController OnTimeout");
            await mDataSource.StopReadFrames();
            mConsumer.SendData = null;
            string msg = "";
            if (mDataSource is TaltarexBtDataSource)
            {

                (mDataSource as TaltarexBtDataSource)?.ComponentRegistry.Values.
                    Where(x => x.State == SelectionState.Allocated).
                        ToList().ForEach(x => { msg += (mDataSource as TaltarexBtDataSource).CalculateThroughputStats(x) + ","; });

            }
            mPipelineState.Fire(Command.ArmOutputConfig);
            CollectionComplete(this, new CollectionCompleteEvent { msg = msg });
        }



        async Task OnDisconnect()
        {
            if (cts != null)
            {
                cts.Cancel();
            }

            await mDataSource.Destroy();

            if (!InitStateMachine())
            {
                throw new PipelineException("Error in State Machine Initialization...");
            }
        }
        #endregion


        #region Event Handlers

        void RaiseDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            CollectionDataReady(this, e);
        }
        #endregion
    }
}
