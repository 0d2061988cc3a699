/*
 * Generates synthetic sensor data. ScanForComponents registers one SensorSim, ConfigureDatasource
 * adds copies up to NumberOfSensors, and ConfigureComponents builds one SignalGenerator per
 * component from the SimDsConfig. ReadFrames then starts a Timer whose ticks push (Id, value)
 * pairs into mBridge, while the same call drains mBridge into a per-component SimFrameBuilder that
 * writes to the output queue. StopReadFrames or Destroy cancels the timer and completes mBridge,
 * ending that loop. The calls must come in this order, since each step indexes what the one before
 * it built.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SolmeLix.Components;
using SolmeLix.Components.Simulated;
using SolmeLix.Configurations;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Contracts;
using SolmeLix.EvrelixDevices;
using SolmeLix.Frames;
using SolmeLix.Utils;
using SolmeLix.Utils.Simulated;

namespace SolmeLix.DataSources
{
    sealed class SimulatedDataSource : DataSource, ITaltarexSimulatedManager
    {
        /// <summary>
        /// One generator per component Id; OnTimerTick indexes it for every registered component,
        /// so each component needs an entry before ticks start.
        /// </summary>
        Dictionary<Guid, SignalGenerator> mSignalGenerator;
        int mNumSensors;
        /// <summary>
        /// Tick period and elapsed-time step in milliseconds; ConfigureDatasource replaces it with
        /// the configured Interval.
        /// </summary>
        int mInterval = 100;
        /// <summary>
        /// Delay before the first tick, in milliseconds.
        /// </summary>
        int mLength = 3000;
        public List<SensorSim> Components
        {
            // Builds a new list on each read and casts every registered value to SensorSim, so a
            // non-SensorSim in the registry makes it throw.
            get { return ComponentRegistry.Values.ToList().Cast<SensorSim>().ToList(); }
        }

        /// <summary>
        /// Hands tick values from the timer callbacks to the ReadFrames loop; ReadFrames and
        /// Destroy replace it because a completed collection cannot take new items.
        /// </summary>
        private BlockingCollection<Tuple<Guid,double>> mBridge = new BlockingCollection<Tuple<Guid, double>>();
        public  Dictionary<Guid, SimFrameBuilder> FrameProcessors = new Dictionary<Guid, SimFrameBuilder>();
        Timer mTimer;
        /// <summary>
        /// Milliseconds of simulated time, grown by mInterval on each tick; only OnTimerTick writes
        /// it, so it carries over between runs.
        /// </summary>
        private int mElapsed;

        public SimulatedDataSource(string internalName) : base("Simulated Data Source", internalName)
        {
            mSignalGenerator = new Dictionary<Guid,SignalGenerator>();
        }

        private void OnTimerTick(object state)
        {
            // Advanced before sampling, so the first tick samples at mInterval; with mInterval
            // 100, the third tick asks for 300.
            mElapsed += mInterval;
            foreach (var kvp in ComponentRegistry)
            {
                // One value per channel, all requested for the same elapsed time; two components
                // with three channels each put six pairs into the bridge per tick.
                for (int j = 0; j < kvp.Value.Chans.Count; j++)
                { 
                    var val = mSignalGenerator[kvp.Key].GetValue(mElapsed);
                    mBridge.Add(new Tuple<Guid,double>(kvp.Key,val));
                }
            }  
        }

        /// <summary>
        /// Removes the per-component builders and generators so that ConfigureComponents and
        /// ReadFrames can add them again without duplicate-key errors.
        /// </summary>
        internal override void UnconfigureComponents()
        {
            foreach (var component in Components)
            {
                component.UnloadConfiguration();
                FrameProcessors.Remove(component.Id);
                mSignalGenerator.Remove(component.Id);
            }
        }

        internal override async Task ReadFrames(BlockingCollection<FwFrame> outputQueue)
        {
            //Resync the data generators.
            for(int i = 0; i < mSignalGenerator.Count;i++)
            {
                // Every generator after the first is synchronized to the first in Values order;
                // the list is rebuilt on each pass.
                if(i>0) mSignalGenerator.Values.ToList()[i].Synchronize(mSignalGenerator.Values.ToList()[0]);
            }

            // A fresh collection is needed because GetConsumingEnumerable on one completed by an
            // earlier stop would end at once.
            mBridge = new BlockingCollection<Tuple<Guid, double>>();
            foreach(var component in ComponentRegistry)
            {
                // Dictionary.Add throws on an Id already present, so FrameProcessors must be empty
                // here, as StopReadFrames and Destroy leave it.
                FrameProcessors.Add(component.Key,new SimFrameBuilder(component.Key,outputQueue,mInterval));
            }
            
            // Started after the builders exist; the first tick comes after mLength, then one every
            // mInterval. With no await in this method, the whole loop below runs on the calling
            // thread before the returned task completes.
            mTimer = new Timer(OnTimerTick,mElapsed,mLength,mInterval);
            // Blocks this task until StopReadFrames or Destroy completes mBridge.
            foreach (var val in mBridge.GetConsumingEnumerable())
            {
                FrameProcessors[val.Item1].ProcessFrame(val.Item2);
            }
          
        }

        internal override async Task StopReadFrames()
        {
            // Cancels the tick loop and ends ReadFrames. Throws NullReferenceException if
            // ReadFrames never created the timer.
            mTimer.Dispose();
            mBridge.CompleteAdding();
            // Clearing lets the next ReadFrames add a builder for each component again.
            FrameProcessors.Clear();
        }

        internal override void SetConfiguration(DataSourceConfig dsconfig)
        { 
            DsConfig = dsconfig;
        }

        internal override void ConfigureDatasource()
        {
            // Requires DsConfig to be a SimDsConfig set through SetConfiguration; the mInterval
            // set here is read later by ReadFrames for the timer period and for each
            // SimFrameBuilder.
            var config = DsConfig as SimDsConfig;
            mInterval = config.Interval;
            // Adds NumberOfSensors - 1 sensors to the one a Scan gives, each configured as that
            // one; example: 4 gives 3.
            for (int i = 0; i < config.NumberOfSensors - 1; i++)
            {
                var sens2 = new SensorSim(Guid.NewGuid()) { Configuration = Components[0].Configuration };
                AddPhysicalComponent(sens2);
            }
        }

        internal override void ConfigureComponents()
        {
            var config = DsConfig as SimDsConfig;
            // Index i ties each component to the i-th entry of SimSignalType and SimSamplingRates
            // in Components order, so those lists need at least one entry per component;
            // Components is rebuilt on each access.
            for (int i = 0; i < Components.Count; i++)
            {
                var comp = Components[i];
                var generator = new SignalGenerator(config.SimSignalType[i]);
                generator.SetConstantValue(config.constantValue);
                generator.Frequency = config.SimSamplingRates[i];
                // Add throws if this Id already has a generator, so UnconfigureComponents or
                // Destroy must run before configuring again.
                mSignalGenerator.Add(comp.Id,generator);
                // Only Allocated components load their configuration; the others still get a
                // generator and still produce ticks.
                if (comp.State == SelectionState.Allocated)
                    comp.LoadConfiguration();
            }
        }

        /// <summary>
        /// Each call registers one new SensorSim with a fresh Id, which raises ComponentAdded, and
        /// reports success.
        /// </summary>
        internal override async Task<bool> ScanForComponents()
        {
            var sens2 = new SensorSim(Guid.NewGuid());
            AddPhysicalComponent(sens2);
            return true;
           
        }

        internal override async Task<bool> EnableSelectedComponent(Component component)
        {
            // Any registered component is accepted; the state change runs on the thread pool and
            // success is always reported.
            await Task.Run(() => component.State = SelectionState.Allocated);
            return true;
        }

        /// <summary>
        /// Steps down one state per call: an Allocated component becomes Available and stays
        /// registered, a second call removes it from the registry with ComponentRemoved, and an
        /// Invalid component is refused.
        /// </summary>
        internal override async Task<bool> DisableSelectedComponent(Component component)
        {
            if (component.State == SelectionState.Allocated)
            {
                component.State = SelectionState.Available;
                return true;
            }
            if(component.State == SelectionState.Available)
            {
                var availcomponent = new SensorSim(component.Id) {State = SelectionState.Invalid};
                RemovePhysicalComponent(component);
                return true;
            }
            if (component.State == SelectionState.Invalid)
                ApiTrace.Message("Error, cannot disable an invalid component");
            return false;
        }

        internal override Task Destroy()
        {
            // Stops the tick loop and completes the bridge, as StopReadFrames does, so a ReadFrames
            // in progress ends; then replaces the collections rather than clearing them.
            return Task.Factory.StartNew(() =>
            {
                mTimer?.Dispose();
                mBridge.CompleteAdding();
                mSignalGenerator = new Dictionary<Guid, SignalGenerator>();
                FrameProcessors = new Dictionary<Guid, SimFrameBuilder>();
                mBridge = new BlockingCollection<Tuple<Guid, double>>();
            });
        }

        /// <summary>
        /// Fixed single-entry info for the simulated source.
        /// </summary>
        protected override Dictionary<string, string> LoadDeviceInfo()
        {
            var score = new Dictionary<string, string> {{"Base ID", "Simulated"}};
            return score;
        }
    }

    /// <summary>
    /// Declared in this namespace, so inside it the name Timer refers to this class rather than
    /// System.Threading.Timer. Callbacks start after dueTime milliseconds; a period of -1 runs the
    /// callback once, and any other period repeats it until cancelled.
    /// </summary>
    sealed class Timer : CancellationTokenSource, IDisposable
    {
        public Timer(TimerCallback callback, object state, int dueTime, int period)
        {
            if (period == -1)
            {
                // If cancelled during the initial delay, OnlyOnRanToCompletion stops the
                // continuation from running at all.
                Task.Delay(dueTime, Token).ContinueWith((t, s) =>
                {
                    var tuple = (Tuple<TimerCallback, object>)s;
                    tuple.Item1(tuple.Item2);
                }, Tuple.Create(callback, state),
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
            }
            else
            {
                Task.Delay(dueTime, Token).ContinueWith(async (t, s) =>
                {
                    var tuple = (Tuple<TimerCallback, object>)s;

                    while (!IsCancellationRequested)
                    {
                        // Each callback is queued without waiting, so a slow callback can overlap
                        // the next one on OnTimerTick's unsynchronized state.
                        Task.Run(() => tuple.Item1(tuple.Item2));
                        // This delay takes no token, so after Dispose the loop still waits out the
                        // current period before the check ends it.
                        await Task.Delay(period);
                    }
                }, Tuple.Create(callback, state),
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
            }
        }

        /// <summary>
        /// Only cancels the token; the IDisposable listed on the class maps to this method, so
        /// disposal through that interface also just cancels.
        /// </summary>
        public void Dispose()
        {
            this.Cancel();
        } 
    }
}
