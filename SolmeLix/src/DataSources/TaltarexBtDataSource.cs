/*
 * Manages a set of Bluetooth LE sensors through a Plugin.BLE adapter. Discovery connects devices
 * whose name begins with "Taltarex", and when a scan times out, connected devices become registry
 * components and their identity is read. ReadFrames then configures and streams the allocated
 * sensors. Every read and write finds the device by component id among the adapter's connected
 * devices, then finds a service and characteristic by UUID. Streaming follows fixed steps:
 * per-sensor dictionaries are rebuilt, the data characteristic is hooked to the shared mBridge
 * collection, settings are written and checked, notifications and a device mode are switched on,
 * and mBridge is consumed into per-sensor FrameBuilder objects until a token is cancelled by
 * StopReadFrames or by a timer that finds no allocated sensor left.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using System.Diagnostics;
using SolmeLix.Components;
using SolmeLix.Configurations;
using SolmeLix.Configurations.Component;
using SolmeLix.Contracts;
using SolmeLix.Exceptions;
using SolmeLix.Frames;
using SolmeLix.Utils;
using SolmeLix.Utils.TaltarexBt;
using SolmeLix.Components.TaltarexBT;

namespace SolmeLix.DataSources
{

    /// <summary>
    /// Adapter callbacks arrive while ReadFrames runs its consumer loop, and both work on the
    /// component registry. Each component's State (Available, Allocated or Invalid) decides which
    /// sensors each step touches.
    /// </summary>
    internal class TaltarexBtDataSource : DataSource,ITaltarexBtManager
    {
        /// <summary>
        /// Builds a new list on every call, and the cast throws if the registry holds any component
        /// that is not a SensorTaltarexBt.
        /// </summary>
        public List<SensorTaltarexBt> Components => ComponentRegistry.Values.Cast<SensorTaltarexBt>().ToList();
        /// <summary>
        /// Every read, write and disconnect below finds its device by component id in this
        /// adapter's ConnectedDevices list.
        /// </summary>
        readonly IAdapter mAdapter;
        /// <summary>
        /// Maps a command name to its (service UUID, characteristic UUID) pair. Only
        /// ReadBTCharacteristicString and ReadBTCharacteristicInt consult it, while the streaming
        /// code passes the same UUIDs as literals.
        /// </summary>
        Dictionary<string, Tuple<string, string>> mCommandLookups;

        /// <summary>
        /// Cancels the mBridge consumer loop in ReadFrames. A new source is created for each
        /// streaming run, and StopReadFrames and RegularCheck cancel it.
        /// </summary>
        CancellationTokenSource _Cts;
        /// <summary>
        /// Started by ReadFrames to run RegularCheck periodically. StopReadFrames disposes it.
        /// </summary>
        Timer RegularTimer;

        /// <summary>
        /// Stored on the adapter itself, not in this class, so reading it returns whatever value
        /// the adapter currently holds.
        /// </summary>
        int ITaltarexBtManager.ScanTimeout
        {
            get { return mAdapter.ScanTimeout; }
            set { mAdapter.ScanTimeout = value; }
        }

        /// <summary>
        /// Per-sensor streaming state keyed by component id. ReadFrames replaces these dictionaries
        /// with new empty ones at the start of every run and adds one entry per allocated,
        /// available sensor. Times holds a running stopwatch per sensor and ThroughputCounts counts
        /// consumed chunks, and CalculateThroughputStats combines the two.
        /// </summary>
        public Dictionary<Guid, Stopwatch> Times = new Dictionary<Guid, Stopwatch>();
        public Dictionary<Guid, int> ThroughputCounts = new Dictionary<Guid, int>();
        public Dictionary<Guid, byte[]> RequestedIntervals = new Dictionary<Guid, byte[]>();
        public Dictionary<Guid, byte[]> CurrentIntervals = new Dictionary<Guid, byte[]>();
        public Dictionary<Guid, FrameBuilder> FrameProcessors = new Dictionary<Guid, FrameBuilder>();
        /// <summary>
        /// Each item pairs a device id with one received chunk of bytes. ReadFrames makes a new
        /// collection for each run and consumes it until cancelled.
        /// </summary>
        BlockingCollection<Tuple<Guid, byte[]>> mBridge = new BlockingCollection<Tuple<Guid, byte[]>>();


       
        /// <summary>
        /// Device value caches. ReadFrames resets most of them each run and puts a null placeholder
        /// into BatteryVoltage for each streamed sensor. CurrentSupervisionTimeout is filled by the
        /// supervision-timeout check and is not reset between runs.
        /// </summary>
        public Dictionary<Guid, byte[]> BatteryVoltage = new Dictionary<Guid, byte[]>();
        public Dictionary<Guid, byte[]> PowerOnCount = new Dictionary<Guid, byte[]>();
        public Dictionary<Guid, byte[]> AnalogPowerStatus = new Dictionary<Guid, byte[]>();
        public Dictionary<Guid, byte[]> DigitalOutputValue = new Dictionary<Guid, byte[]>();
        public Dictionary<Guid, byte[]> CumulativeOnTime = new Dictionary<Guid, byte[]>();
        public Dictionary<Guid, byte[]> RequestedSupervisionTimeout = new Dictionary<Guid, byte[]>();
        public Dictionary<Guid, byte[]> CurrentSupervisionTimeout = new Dictionary<Guid, byte[]>();
        /// <summary>
        /// Substring filters on device ids. When the list is empty, discovery connects every
        /// Taltarex device; otherwise it connects only ids that contain at least one filter.
        /// </summary>
        public List<String> DeviceIDFilters = new List<string>();
        /// <summary>
        /// Set to NeedCheck when streaming is set up for a sensor, and to Normal whenever a chunk
        /// from that sensor is consumed. ErrorStateCallBack moves it back.
        /// </summary>
        private Dictionary<Guid, SensorState> SensorCurrentState = new Dictionary<Guid, SensorState>();
        private byte[] mFrameinterval = { 0x98, 0x3A, 0x0, 0x0 };

        /// <summary>
        /// ReadFrames adds one null slot per streamed sensor. StopReadFrames disposes only the
        /// timers that are not null.
        /// </summary>
        Dictionary<Guid, Timer> ErrorStateTimer = new Dictionary<Guid, Timer>();
        private int ERROR_STATE_TIMEOUT = 30000;

        /// <summary>
        /// The handlers attached here stay attached, because nothing below removes them. So each
        /// instance reacts to every discovery, connection, loss and scan-timeout event this adapter
        /// raises.
        /// </summary>
        public TaltarexBtDataSource(IAdapter adapter, string productName) : base("Taltarex Bluetooth Device", productName)
        {
            ApiTrace.Message("Adding BLE callbacks . . . ");
            mAdapter = adapter;

            mAdapter.DeviceDiscovered += AdapterOnDeviceDiscovered;
            mAdapter.DeviceConnected += AdapterOnDeviceConnected;
            mAdapter.DeviceConnectionLost += AdapterOnDeviceConnectionLost;
            mAdapter.DeviceDisconnected += AdapterOnDeviceDisconnected;
            mAdapter.ScanTimeoutElapsed += AdapterOnScanTimeoutElapsed;

            // The table must exist before any property read, because ReadBTCharacteristicString
            // indexes it directly and throws KeyNotFoundException for an unknown name.
            InitLookups();
           

        }


        /// <summary>
        /// The first ten entries use the standard Bluetooth Device Information service (0x180A)
        /// with its manufacturer, model, serial, hardware and firmware string characteristics. The
        /// rest use one custom service. GET and SET names share a characteristic, so the prefix
        /// only marks the intended direction. A duplicate key in this initializer would throw
        /// ArgumentException when the constructor runs.
        /// </summary>
        private void InitLookups()
        {
            mCommandLookups = new Dictionary<string, Tuple<string, string>>
            {
                {"GET_MF_STR",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a29-0000-1000-8000-00805f9b34fb")},
                {"SET_MF_STR",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a29-0000-1000-8000-00805f9b34fb") },
                {"GET_MODEL_NUMBER_STRING",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a24-0000-1000-8000-00805f9b34fb") },
                {"SET_MODEL_NUMBER_STRING",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a24-0000-1000-8000-00805f9b34fb") },
                {"GET_SERIAL_NUMBER_STRING",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a25-0000-1000-8000-00805f9b34fb") },
                {"SET_SERIAL_NUMBER_STRING",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a25-0000-1000-8000-00805f9b34fb") },
                {"GET_HARDWARE_REVISION_STRING",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a27-0000-1000-8000-00805f9b34fb") },
                {"SET_HARDWARE_REVISOIN_STRING",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a27-0000-1000-8000-00805f9b34fb") },
                {"GET_FIRMWARE_REVISION_STRING",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a26-0000-1000-8000-00805f9b34fb") },
                {"SET_FIRMWARE_REVISOIN_STRING",Tuple.Create<string,string>("0000180a-0000-1000-8000-00805f9b34fb","00002a26-0000-1000-8000-00805f9b34fb") },
                {"GET_DS",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de01-662d-4219-be0c-7b1b71c12082") },
                {"SET_DS",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de01-662d-4219-be0c-7b1b71c12082") },
                {"GET_DEVICE_MODE",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de02-662d-4219-be0c-7b1b71c12082") },
                {"SET_DEVICE_MODE",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de02-662d-4219-be0c-7b1b71c12082") },
                {"GET_CURRENT_FRAME_INTERVAL",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de03-662d-4219-be0c-7b1b71c12082") },
                {"GET_REQUESTED_FRAME_INT",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de04-662d-4219-be0c-7b1b71c12082") },
                {"SET_REQUESTED_FRAME_INT",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de04-662d-4219-be0c-7b1b71c12082") },
                {"GET_ANALOG_CONFIG_0",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de05-662d-4219-be0c-7b1b71c12082") },
                {"SET_ANALOG_CONFIG_0",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de05-662d-4219-be0c-7b1b71c12082") },
                {"GET_ANALOG_CONFIG_1",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de06-662d-4219-be0c-7b1b71c12082") },
                {"SET_ANALOG_CONFIG_1",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de06-662d-4219-be0c-7b1b71c12082") },
                {"GET_ANALOG_CONFIG_2",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de07-662d-4219-be0c-7b1b71c12082") },
                {"SET_ANALOG_CONFIG_2",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de07-662d-4219-be0c-7b1b71c12082") },
                {"GET_ANALOG_CONFIG_3",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de08-662d-4219-be0c-7b1b71c12082") },
                {"SET_ANALOG_CONFIG_3",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de08-662d-4219-be0c-7b1b71c12082") },
                {"GET_ACC_CONFIG",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de09-662d-4219-be0c-7b1b71c12082") },
                {"Set_ACC_CONFIG",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de09-662d-4219-be0c-7b1b71c12082") },
                {"GET_ANALOG_PWR",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0a-662d-4219-be0c-7b1b71c12082") },
                {"SET_ANALOG_PWR",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0a-662d-4219-be0c-7b1b71c12082") },
                {"GET_DO_VAL",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0b-662d-4219-be0c-7b1b71c12082") },
                {"SET_DO_VAL",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0b-662d-4219-be0c-7b1b71c12082") },
                {"GET_BATT_V",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0c-662d-4219-be0c-7b1b71c12082") },
                {"GET_PWR_CT",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0d-662d-4219-be0c-7b1b71c12082") },
                {"GET_CUMULATIVE_ON_TIME",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0e-662d-4219-be0c-7b1b71c12082") },
                {"GET_GYRO_CONFIG",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0f-662d-4219-be0c-7b1b71c12082") },
                {"SET_GYRO_CONFIG",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de0f-662d-4219-be0c-7b1b71c12082") },
                {"GET_MAG_CONFIG",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de10-662d-4219-be0c-7b1b71c12082") },
                {"SET_MAG_CONFIG",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de10-662d-4219-be0c-7b1b71c12082") },
                {"GET_SELFTEST_INFORMATION",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de11-662d-4219-be0c-7b1b71c12082") },
                {"GET_ERROR_STATUS",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de12-662d-4219-be0c-7b1b71c12082") },
                {"SET_ERROR_STATUS",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de12-662d-4219-be0c-7b1b71c12082") },
                {"GET_CURRENT_SUPERVISION_TIMEOUT",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de13-662d-4219-be0c-7b1b71c12082") },
                {"SET_REQUESTED_SUPERVISION_TIMEOUT",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de14-662d-4219-be0c-7b1b71c12082") },
                {"GET_REQUESTED_SUPERVISION_TIMEOUT",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de14-662d-4219-be0c-7b1b71c12082") },
                {"GET_ORIENTATION_CONFIG",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de15-662d-4219-be0c-7b1b71c12082") },
                {"SET_ORIENTATION_CONFIG",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de15-662d-4219-be0c-7b1b71c12082") },
                {"GET_FAULTLOG_CONFIGURATION",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de16-662d-4219-be0c-7b1b71c12082") },
                {"SET_FAULTLOG_CONFIGURATION",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de16-662d-4219-be0c-7b1b71c12082") },
                {"GET_FAULTLOG_COUNT",Tuple.Create<string,string>("13e1de00-662d-4219-be0c-7b1b71c12082","13e1de17-662d-4219-be0c-7b1b71c12082") },
            };
        }
     


        /// <summary>
        /// Runs when the adapter's scan window ends and settles the registry in order. Connected
        /// devices missing from the registry are re-added as Available, Invalid entries are
        /// dropped, scanning stops, and properties are loaded. Components without a serial number
        /// are then removed, and only after that is ScanComplete raised.
        /// </summary>
        async void AdapterOnScanTimeoutElapsed(object sender, EventArgs e)
        {
            ApiTrace.Message("Avanti devices found:");
            // A device can stay connected to the adapter while absent from the registry. Such a
            // device comes back as a fresh Available component with its advertised name.
            foreach (IDevice device in mAdapter.ConnectedDevices)
            {
                if (!ComponentRegistry.ContainsKey(device.Id))
                {
                    ApiTrace.Message("Device {0} already connected. Readding component . . .", device.Id);
                    var component = new SensorTaltarexBt(device.Id, device.Name);
                    component.State = SelectionState.Available;
                    AddPhysicalComponent(component);
                }
            }

            // ToList takes a snapshot, so entries can be removed while looping. This removes
            // Invalid entries, such as those AdapterOnDeviceConnectionLost marked.
            foreach (var component in ComponentRegistry.ToList())
            {
                if (component.Value.State == SelectionState.Invalid)
                {
                    Component comp;
                    ComponentRegistry.TryRemove(component.Key, out comp);
                }
            }

            await mAdapter.StopScanningForDevicesAsync();

           

            // Any exception from LoadSensorProperty is ignored, so that RemoveEmptyComponents and
            // the ScanComplete event still run. Any sensor whose SerialNumber is still null is
            // removed by the next call.
            try
            {
                await LoadSensorProperty();
            }catch (Exception ex)
            {
            }
            RemoveEmptyComponents();
            ProcessComponentEvent(ComponentEvent.ScanComplete, null);

        }


        /// <summary>
        /// The registry indexer throws KeyNotFoundException for an unregistered id before anything
        /// else happens. That exception is caught and only logged, so a disconnect for a component
        /// already removed, for example by DisconnectComponentAsync, does nothing more.
        /// </summary>
        void AdapterOnDeviceDisconnected(object sender, DeviceEventArgs e)
        {
            try
            {
                var dc = ComponentRegistry[e.Device.Id];
                
                mAdapter.DisconnectDeviceSoftware(e.Device);
                RemovePhysicalComponent(dc);
                ApiTrace.Message("Device {0} disconnected", e.Device.Id );
                
            }
            catch (KeyNotFoundException ex)
            {
                ApiTrace.Message("Device no longer exists");
            }
        }
        /// <summary>
        /// A connection loss for a device that is not registered is only logged.
        /// </summary>
        async void AdapterOnDeviceConnectionLost(object sender, DeviceErrorEventArgs e)
        {
            // The component stays registered but is marked Invalid. RegularCheck then no longer
            // counts it as allocated, Identify, Idle and QueryBattery decline it, and the next
            // scan timeout removes it.
            Component cp;
            if (!ComponentRegistry.TryGetValue(e.Device.Id, out cp))
            {
                ApiTrace.Message("Device no longer exists");
                return;
            }
            cp.State = SelectionState.Invalid;
            LostComponent(cp, true);
            ApiTrace.Message("Device {0} has lost connection", e.Device.Id );
        }

        /// <summary>
        /// Each connection creates a new SensorTaltarexBt. The log line appears only when
        /// AddPhysicalComponent returns true.
        /// </summary>
        void AdapterOnDeviceConnected(object sender, DeviceEventArgs e)
        {
            if (AddPhysicalComponent(new SensorTaltarexBt(e.Device.Id, e.Device.Name))) {
                ApiTrace.Message("Device {0} connected", e.Device.Id );
            }
        }

        /// <summary>
        /// Duplicates are allowed, and RemoveDeviceIDFilter removes one occurrence per call.
        /// </summary>
        public void AddDeviceIDFilter(string filter)
        {
            DeviceIDFilters.Add(filter);
        }

        public void RemoveDeviceIDFilter(string filter)
        {
            if (DeviceIDFilters.Contains(filter)) {
                DeviceIDFilters.Remove(filter);
                ApiTrace.Message("Successfully removed device with id : {0}", filter);
            } else
            {
                ApiTrace.Message("No filter found matching with id : {0}", filter);
            }
        }

        /// <summary>
        /// An empty filter list means no filtering, so after clearing, discovery connects every
        /// Taltarex device again.
        /// </summary>
        public void ClearDeviceIDFilter()
        {
            DeviceIDFilters.Clear();
        }

        /// <summary>
        /// Only devices whose advertised name begins with "Taltarex" are considered. Every other
        /// device is ignored and left as it is.
        /// </summary>
        async void AdapterOnDeviceDiscovered(object sender, DeviceEventArgs e)
        {
            // Filters are matched as substrings of the Guid's default text form, which is
            // lowercase hex with hyphens. A filter "3fa8" accepts an id such as 1c2b3fa8-...,
            // while an uppercase filter never matches.
            if (e.Device.Name != null && e.Device.Name.StartsWith("Taltarex"))
            {
                //Core device filter
                bool shouldConnectToDevice = DeviceIDFilters.Count==0;
                foreach (string deviceIDFilter in DeviceIDFilters)
                {
                    if (e.Device.Id.ToString().Contains(deviceIDFilter))
                    {
                        shouldConnectToDevice = true;
                    }
                }
                // A DeviceConnectionException is swallowed. Components are added only from the
                // DeviceConnected event, so a failed attempt adds nothing.
                if (shouldConnectToDevice) {
                    try
                    {
                        await mAdapter.ConnectToDeviceAsync(e.Device);
                    }
                    catch (DeviceConnectionException ex)
                    {
                    }
                } else
                {
                    // Taltarex devices that match no filter are actively disconnected, not merely
                    // skipped.
                    mAdapter.DisconnectDeviceSoftware(e.Device);
                }
            }
        }

        /// <summary>
        /// Resolves the command name to its service and characteristic, reads the raw value and
        /// decodes all of it as UTF-8. An unknown name throws KeyNotFoundException before any
        /// device access.
        /// </summary>
        private async Task<string> ReadBTCharacteristicString(Component component, string input)
        {
            var serviceString = mCommandLookups[input].Item1;
            var characteristicString = mCommandLookups[input].Item2;
            byte[] result = await ReadCharacteristicAsync(component, serviceString,
                characteristicString);
            return Encoding.UTF8.GetString(result, 0, result.Length);
        }

        /// <summary>
        /// The size picks the 2-byte or 4-byte helper in TaltarexBTUtils, reading from offset 0.
        /// Any other size throws BTCharacteristicReadFailedException, but only after the device
        /// read has already happened.
        /// </summary>
        private async Task<int> ReadBTCharacteristicInt(Component component, string input, int size)
        {
            var serviceString = mCommandLookups[input].Item1;
            var characteristicString = mCommandLookups[input].Item2;
            byte[] result = await ReadCharacteristicAsync(component, serviceString, characteristicString);
            if (size == 2)
            {
                return TaltarexBTUtils.GetLittleEndianIntegerFrom2ByteArray(result, 0);
            }else if(size == 4)
            {
                return TaltarexBTUtils.GetLittleEndianIntegerFrom4ByteArray(result, 0);
            }
            else
            {
                throw new BTCharacteristicReadFailedException("Error reading BT characteristic for " + component.Id);
            }
        }

        void RemoveDisconnectedSensors()
        {
        }

        /// <summary>
        /// This runs in two passes. The first pass replaces each Available component with a
        /// type-specific subclass chosen by its hardware revision string. The second pass fills in
        /// identity and battery properties, and drops the sensors whose identity or battery read
        /// fails.
        /// </summary>
        async Task LoadSensorProperty()
        {
            // The keys are snapshotted with ToList because the switch below removes and re-adds
            // entries while the loop runs.
            foreach (Guid key in ComponentRegistry.Keys.ToList())
            {
                if (ComponentRegistry[key].State == SelectionState.Available)
                {
                    var name = (ComponentRegistry[key] as SensorTaltarexBt).Name;
                    var id = ComponentRegistry[key].Id;

                    string salelist = null;
                    // Any exception leaves salelist null. Such a sensor is taken out with
                    // TryRemove only, without going through RemovePhysicalComponent.
                    try
                    {
                        salelist = await ReadBTCharacteristicString(ComponentRegistry[key], "GET_HARDWARE_REVISION_STRING");
                    }
                    catch (Exception)
                    {
                        salelist = null;
                    }
                    if (salelist == null)
                    {
                        Component removed;
                        ComponentRegistry.TryRemove(key, out removed);
                        continue;
                    }

                    // The revision text picks the subclass; for example, "16" builds a
                    // SensorTaltarexBtType16 with the same id and name. "30" and every
                    // unrecognised value, such as "31", build SensorTaltarexBtType30. The old
                    // component is removed first, so the replacement takes the same key.
                    switch (salelist)
                    {
                        case "14":
                            RemovePhysicalComponent(ComponentRegistry[key]);
                            AddPhysicalComponent(new SensorTaltarexBtType14(id, name));
                            break;
                        case "15":
                            RemovePhysicalComponent(ComponentRegistry[key]);
                            AddPhysicalComponent(new SensorTaltarexBtType15(id, name));
                            break;
                        case "16":
                            RemovePhysicalComponent(ComponentRegistry[key]);
                            AddPhysicalComponent(new SensorTaltarexBtType16(id, name));
                            break;
                        case "17":
                            RemovePhysicalComponent(ComponentRegistry[key]);
                            AddPhysicalComponent(new SensorTaltarexBtType17(id, name));
                            break;
                        case "18":
                            RemovePhysicalComponent(ComponentRegistry[key]);
                            AddPhysicalComponent(new SensorTaltarexBtType18(id, name));
                            break;
                        case "30":
                            RemovePhysicalComponent(ComponentRegistry[key]);
                            AddPhysicalComponent(new SensorTaltarexBtType30(id, name));
                            break;
                        default:
                            RemovePhysicalComponent(ComponentRegistry[key]);
                            AddPhysicalComponent(new SensorTaltarexBtType30(id, name));
                            break;
                    }

                }
            }

            // In the second pass only components whose State is Available are read. A failure in
            // any of the five string reads skips the battery read for that sensor, and a battery
            // failure also marks it. Strings already read stay set on its Properties even when the
            // sensor is later removed.
            List<Guid> unavailableSensors = new List<Guid>();
            foreach (var selectedComponent in ComponentRegistry.Where(x => x.Value.State == SelectionState.Available).ToList())
            {
                TaltarexBtProperties property = (selectedComponent.Value as SensorTaltarexBt).Properties;
                
                try
                {
                property.ManuName = await ReadBTCharacteristicString((selectedComponent.Value as SensorTaltarexBt), "GET_MF_STR");

                property.ModelName = await ReadBTCharacteristicString((selectedComponent.Value as SensorTaltarexBt), "GET_MODEL_NUMBER_STRING");

                property.SerialNumber = await ReadBTCharacteristicString((selectedComponent.Value as SensorTaltarexBt), "GET_SERIAL_NUMBER_STRING");

                // The hardware revision is read a second time here and stored as SensorType.
                property.SensorType = await ReadBTCharacteristicString((selectedComponent.Value as SensorTaltarexBt), "GET_HARDWARE_REVISION_STRING");

                property.FirmwareRevision = await ReadBTCharacteristicString((selectedComponent.Value as SensorTaltarexBt), "GET_FIRMWARE_REVISION_STRING");
                }
                catch (Exception)
                {
                    unavailableSensors.Add(selectedComponent.Key);
                    continue;
                }

                try
                {
                    // Vbatt keeps the raw integer from the characteristic.
                    // QueryBatteryComponentAsync derives a voltage from the same characteristic.
                    property.Vbatt = await ReadBTCharacteristicInt((selectedComponent.Value as SensorTaltarexBt), "GET_BATT_V", 2);
                }
                catch
                {
                    unavailableSensors.Add(selectedComponent.Key);
                }
                
                

            }
            // These sensors are removed with TryRemove only, after the loop, which enumerated its
            // own snapshot list.
            foreach (var id in unavailableSensors)
            {
                Component component;
                ComponentRegistry.TryRemove(id, out component);
            }
        }


        /// <summary>
        /// Throws KeyNotFoundException for an unknown id. It throws NullReferenceException when the
        /// entry is not a SensorTaltarexBt, because the as-cast then yields null.
        /// </summary>
        TaltarexBtProperties GetSensorProperties(Guid id)
        {
            return (ComponentRegistry[id] as SensorTaltarexBt).Properties;
        }

        /// <summary>
        /// Runs one whole streaming session and returns only when the consumer loop ends, the token
        /// is cancelled, or no component has channels. Each setting is written and then read back
        /// until it matches before notifications and the device mode are switched on, so data flows
        /// only after the negotiated values are in place.
        /// </summary>
        internal override async Task ReadFrames(BlockingCollection<FwFrame> outputQueue)
        {
            //Ready stopwatch for timing for R3 throughput
            ThroughputCounts = new Dictionary<Guid, int>();
            FrameProcessors = new Dictionary<Guid, FrameBuilder>();
            Times = new Dictionary<Guid, Stopwatch>();
            RequestedIntervals = new Dictionary<Guid, byte[]>();
            CurrentIntervals = new Dictionary<Guid, byte[]>();
            BatteryVoltage = new Dictionary<Guid, byte[]>();
            PowerOnCount = new Dictionary<Guid, byte[]>();
            AnalogPowerStatus = new Dictionary<Guid, byte[]>();
            DigitalOutputValue = new Dictionary<Guid, byte[]>();
            CumulativeOnTime = new Dictionary<Guid, byte[]>();
            SensorCurrentState = new Dictionary<Guid, SensorState>();
            ErrorStateTimer = new Dictionary<Guid, Timer>();
            RequestedSupervisionTimeout= new Dictionary<Guid, byte[]>();

            // Counts only allocated sensors whose configuration reports available. Both check
            // loops below wait until this many sensors match.
            int allocatedComponents = 0;
            // The resolved config decides further down whether mode byte 0x01 (Emg) or 0x02
            // (Simulate) is written.
            TaltarexBTConfig tbc = PortableIoc.Instance.Resolve<TaltarexBTConfig>();
            // The new collection must exist before HookupServiceCharacteristic below hands mBridge
            // to each data characteristic. The consumer loop at the end reads this same instance.
            mBridge = new BlockingCollection<Tuple<Guid, byte[]>>();

            //Turn off components that are in identify mode
            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Available))
            {
                // Available sensors left identifying get 0x00 written through IdleComponentAsync,
                // which also clears IsIdentifying on success. Allocated sensors are not checked
                // here.
                var taltarexActiveFilter = (component.Value as SensorTaltarexBt);
                if (taltarexActiveFilter.IsIdentifying)
                {
                    await IdleComponentAsync(taltarexActiveFilter);
                }
            }

            //Setup frame interval for each component   
            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
            {
                //Populate frame interval byte array
                var config = (component.Value as SensorTaltarexBt).Configuration;
                // For each sensor, the data characteristic (de01) is hooked, the frame interval is
                // encoded with INT2LE4Byte and the supervision timeout with INT2LE2Byte, and one
                // entry is added to every per-sensor dictionary. Current values start as null and
                // are filled by the check reads.
                if (config.IsComponentAvailable())
                {
                    //Subscribe to data pipe
                    await HookupServiceCharacteristic(component.Value,"13e1de00-662d-4219-be0c-7b1b71c12082","13e1de01-662d-4219-be0c-7b1b71c12082");
                    byte[] frameIntervalArray, serviceTimeOutByteArray;
                    TaltarexBTUtils.INT2LE4Byte(config.FrameIntervalAsMicroSeconds, out frameIntervalArray);
                    TaltarexBTUtils.INT2LE2Byte(config.ConnectionSuperVisionTimeout, out serviceTimeOutByteArray);
                    ThroughputCounts.Add(component.Key, 0);
                    Times.Add(component.Key, Stopwatch.StartNew());
                    FrameProcessors.Add(component.Key, new FrameBuilder(component.Key, outputQueue));
                    RequestedIntervals.Add(component.Key, frameIntervalArray);
                    CurrentIntervals.Add(component.Key, null);
                    SensorCurrentState.Add(component.Key, SensorState.NeedCheck);
                    ErrorStateTimer.Add(component.Key, null);
                    //Adding sensor service timeout configuration.
                    BatteryVoltage.Add(component.Key, null);
                    RequestedSupervisionTimeout.Add(component.Key, serviceTimeOutByteArray);
                    allocatedComponents++;
                }
            }

            //Set the Frame Interval for each component
            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
            {

                // The requested interval is encoded again and written to de04. The device's actual
                // value is read from de03 by PerformIntervalNegotiation and compared byte for byte
                // with RequestedIntervals.
                var configFI = (component.Value as SensorTaltarexBt).Configuration;
                if (configFI.IsComponentAvailable())
                {
                    byte[] frameIntervalArray;
                    TaltarexBTUtils.INT2LE4Byte(configFI.FrameIntervalAsMicroSeconds, out frameIntervalArray);
                    await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de04-662d-4219-be0c-7b1b71c12082", frameIntervalArray);


                }
            }

            // Waits until every counted sensor reports the requested interval. After repeated
            // mismatches it throws BTCharacteristicWriteFailedException, which ends ReadFrames
            // before any data is collected.
            await PerformIntervalNegotiation(allocatedComponents);
            ApiTrace.Message("Frame intervals set");


            //If necessary configure which GPIO pins are enabled
            byte[] gpioArray;
            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
            {
                var config = (component.Value as SensorTaltarexBt).Configuration;
                if (config.IsComponentAvailable())
                {
                    // config.GPIO is encoded into one byte and written to de0b, the characteristic
                    // the lookup table names GET_DO_VAL and SET_DO_VAL. The write result text is
                    // only logged.
                    TaltarexBTUtils.INT2LE1Byte(config.GPIO, out gpioArray);
                    var result = await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de0b-662d-4219-be0c-7b1b71c12082", gpioArray);
                    ApiTrace.Message("GPIO set to {0}: {1}", BitConverter.ToString(gpioArray),result);
                    gpioArray = null;
                }
            }

            // Setting negotiated connection timeout
            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
            {
                var config = (component.Value as SensorTaltarexBt).Configuration;
                if (config.IsComponentAvailable())
                {
                    // gpioArray is reused here to hold the 2-byte supervision timeout written to
                    // de14. The check that follows reads de13 to confirm it.
                    TaltarexBTUtils.INT2LE2Byte(config.ConnectionSuperVisionTimeout, out gpioArray);
                    var result = await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de14-662d-4219-be0c-7b1b71c12082", gpioArray);
                    ApiTrace.Message("Connection Supervision Timout  setting:{0}, result is {1}", BitConverter.ToString(gpioArray), result);
                    gpioArray = null;
                }
            }

            // Same waiting and throwing behaviour as the frame interval check, here comparing de13
            // with RequestedSupervisionTimeout.
            await PerformConnectionSupervisoniTimeoutNegotiation(allocatedComponents);
            ApiTrace.Message("Connection SupervisionTimeout Set!");

            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
            {
                var config = (component.Value as SensorTaltarexBt).Configuration;
                if (config.IsComponentAvailable())
                {
                   
                    // Channel i goes to characteristic de05 plus i for i from 0 to 3, and any
                    // channel index of 4 or more is encoded but not written. For example,
                    // NumChannels 2 writes de05 and de06 only.
                    for (int i = 0; i < config.NumChannels; i++)
                    {
                        byte[] analogByteArray;
                        config.GetAnanlogChannelByteArray(i, out analogByteArray);
                        switch (i)
                        {
                            case 0:
                                var result = await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de05-662d-4219-be0c-7b1b71c12082", analogByteArray);
                                ApiTrace.Message("Analog setting: {0}  --  Result: {1}", BitConverter.ToString(analogByteArray),result);
                                break;
                            case 1:
                                await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de06-662d-4219-be0c-7b1b71c12082", analogByteArray);
                                break;
                            case 2:
                                await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de07-662d-4219-be0c-7b1b71c12082", analogByteArray);
                                break;
                            case 3:
                                await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de08-662d-4219-be0c-7b1b71c12082", analogByteArray);
                                break;
                            default:
                                break;
                        }
                        analogByteArray = null;
                    }
                    // After the analog channels come the accelerometer, gyroscope, magnetometer
                    // and orientation settings, written to de09, de0F, de10 and de15. Guid.Parse
                    // ignores case, so de0F reaches the same characteristic as the lookup's de0f.
                    config.GetAccCharacteristicByteArray(out gpioArray);
                    
                    var result1 = await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de09-662d-4219-be0c-7b1b71c12082", gpioArray);
                    ApiTrace.Message("Accelerometer setting: {0}  -- Result: {1}", BitConverter.ToString(gpioArray),result1);

                    byte[] gyroByteArray;
                    config.GetGyroCharacteristicByteArray(out gyroByteArray);
                    var result2 = await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de0F-662d-4219-be0c-7b1b71c12082", gyroByteArray);
                    ApiTrace.Message("Gyroscope setting: {0}  --  Result: {1}", BitConverter.ToString(gyroByteArray), result2);


                    byte[] magByteArray;
                    config.GetMagCharacteristicByteArray(out magByteArray);
                    var result3 = await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de10-662d-4219-be0c-7b1b71c12082", magByteArray);
                    ApiTrace.Message("Magnetometer setting:{0}  --  Result: {1}", BitConverter.ToString(magByteArray), result3);

                    byte[] orientationByteArray;
                    config.GetOrientationCharacteristicByteArray(out orientationByteArray);
                    var result4 = await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de15-662d-4219-be0c-7b1b71c12082", orientationByteArray);
                    ApiTrace.Message("Orientation setting:{0}  --  Result: {1}", BitConverter.ToString(orientationByteArray), result4);
                    gpioArray = null;
                    gyroByteArray = null;
                    magByteArray = null;
                    orientationByteArray = null;
                }
            }


            //Start Sensor Data Pipe
            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
            {
                // Notifications are enabled one sensor at a time with a blocking 100 ms pause
                // between them. SetStreamNotification also writes an empty value to the data
                // characteristic first.
                await SetStreamNotification(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de01-662d-4219-be0c-7b1b71c12082", true);
                //Insert 100ms delay
                Task.Delay(100).Wait();
            }

            //Based on what we are streaming, set everythign up for EMG
            if (tbc.EOS == EmgOrSimulate.Emg)
            {
                // Emg mode writes 0x01 to de02 for each allocated sensor, with a blocking 100 ms
                // pause before each write. ToList snapshots the sensors first.
                foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated).ToList())
                {
                    Task.Delay(100).Wait();
                    var result = await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de02-662d-4219-be0c-7b1b71c12082", new byte[] { 0x01 });


                }
            }
            else if (tbc.EOS == EmgOrSimulate.Simulate)
            {
                // Simulate mode writes 0x02 to the same mode characteristic with no pause. If EOS
                // is neither value, no mode is written.
                foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
                {
                    await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de02-662d-4219-be0c-7b1b71c12082", new byte[] { 0x02 });
                }
            }
            ApiTrace.Message("Starting Data Collection...");

            await Task.Delay(100);

            //If no component in the allocated registrar is allocated, we simply just play out the data source, and allow the Configure components return.
            bool emptyComponent = true;
            // A component counts as non-empty when it has at least one channel, whatever its
            // state. If none has any, ConfigureComponents runs and ReadFrames returns without
            // starting the health timer or consuming mBridge.
            foreach (var component in ComponentRegistry.Values)
            {
                if (component.Chans.Count>0 )
                {
                    emptyComponent = false;
                }
            }


            if (emptyComponent==true)
            {
                ConfigureComponents();
                return;
            }

            //Prepare for sensor regular health check
            RegularTimer = new Timer(RegularCheck, 3, 4000, 5000);

            // The timer created just above first fires after 4000 ms and then every 5000 ms,
            // passing 3 as its state. RegularCheck cancels this token once no sensor is Allocated.
            _Cts = null;
            _Cts = new CancellationTokenSource();

            try
            {
                // GetConsumingEnumerable blocks between items and throws
                // OperationCanceledException once _Cts is cancelled, which the catch below treats
                // as the end of the session. Each item marks its sensor Normal, hands the chunk to
                // that sensor's FrameBuilder (built with outputQueue during setup) and adds one to
                // its throughput count.
                foreach (var sensorData in mBridge.GetConsumingEnumerable(_Cts.Token))
                {
                    // This check also stops the loop when cancellation arrives while an item is
                    // already being handed out.
                    if (_Cts.IsCancellationRequested)
                    {
                        return;
                    }
                    var component = sensorData.Item1;
                    SensorCurrentState[component] = SensorState.Normal;

                    FrameProcessors[component].ProcessChunkForR3(sensorData.Item2);
                    ThroughputCounts[component]++;
                }
            }
            catch (OperationCanceledException e)
            {
                // The token is cancelled by StopReadFrames, or when all our sensors have lost connection.
                ApiTrace.Message("OperationCanceldException in Producer, all sensor lost connection maybe? ");
                
            }

        }


        /// <summary>
        /// Runs as a System.Threading.Timer callback on a thread-pool thread and ignores its state
        /// argument. If no registry entry is Allocated, it cancels _Cts and so ends ReadFrames.
        /// That covers an empty registry, every streamed sensor marked Invalid by connection loss,
        /// or every sensor set back to Available by DisableSelectedComponent.
        /// </summary>
        internal async void RegularCheck(object state)
        {
            bool hasLostConnection = true;
            foreach (var x in this.ComponentRegistry.Values)
            {
                if(x.State == SelectionState.Allocated)
                {
                    hasLostConnection = false;
                }
            }
            if (hasLostConnection)
            {
                ApiTrace.Message("All sensors have lost connection . . .");
                _Cts.Cancel();
            }
        }

        /// <summary>
        /// Expects the sensor's Guid as its state. An Allocated sensor goes back to NeedCheck, an
        /// Invalid one becomes Unavailable, and any other state throws
        /// BTSensorDoesNotExistException. An id missing from the registry throws
        /// KeyNotFoundException from the indexer.
        /// </summary>
        internal async void ErrorStateCallBack(object state)
        {
            var key = (Guid)state;
            if (ComponentRegistry[key].State == SelectionState.Allocated)
            {
                SensorCurrentState[key] = SensorState.NeedCheck;
            }
            else
            {
                //If we are able to receive semsor state missing, we should lead Sensor State Radio buttons to grayed .
            if (ComponentRegistry[key].State == SelectionState.Invalid) {

                    ApiTrace.Message("Sensor {0} is missing", key.ToString());
                    SensorCurrentState[key] = SensorState.Unavailable;

                }
            else
                {
                    throw new BTSensorDoesNotExistException("Sensor " + key.ToString() + " should not be here . . .");
                }

            }
        }

        /// <summary>
        /// Reads de03 on every Allocated sensor, counts those whose bytes equal the requested ones,
        /// and repeats every 500 ms until the count reaches allocatedComponents. The retry check
        /// sits inside the sensor loop, so passes with retry 0 to 6 run normally and the eighth
        /// pass, with retry at 7, throws at its first sensor even if that sensor matches. With
        /// allocatedComponents 0 the loop never runs.
        /// </summary>
        public async Task PerformIntervalNegotiation(int allocatedComponents)
        {
            int setIntervals = 0;
            int retry = 0;
            while (setIntervals < allocatedComponents)
            {
                //This is in the loop to be accurate at all times
                setIntervals = 0;
                foreach (var selectedComponent in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
                {
                    //Check the current interval set
                    CurrentIntervals[selectedComponent.Key] = await ReadCharacteristicAsync(selectedComponent.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de03-662d-4219-be0c-7b1b71c12082");

                    //Compare against the requested interval
                    if (CurrentIntervals[selectedComponent.Key].SequenceEqual(RequestedIntervals[selectedComponent.Key]))
                    {
                        setIntervals++;
                        var actualinterval = TaltarexBTUtils.GetLittleEndianIntegerFrom4ByteArray(CurrentIntervals[selectedComponent.Key], 0);
                        ApiTrace.Message("FrameInterval set to: {0}", actualinterval);
                    }
                    if (retry > 6)
                    {
                        throw new BTCharacteristicWriteFailedException("Error: Could not set frame interval");
                    }
                }
                retry++;
                //delay for some time
                await Task.Delay(500);
            }
        }

        /// <summary>
        /// Same scheme as PerformIntervalNegotiation: it reads de13, compares it with the bytes
        /// written to de14, waits 500 ms between passes and throws on the eighth pass.
        /// </summary>
        public async Task PerformConnectionSupervisoniTimeoutNegotiation(int allocatedComponents)
        {
            int setIntervals = 0;
            int retry = 0;
            while (setIntervals < allocatedComponents)
            {

                setIntervals = 0;
                //For each allocated component, check if the Requested Sequence is the same as Current Supervision Timeout.
                //Use set intervals to loop.
                foreach (var selectedComponent in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
                {
                    CurrentSupervisionTimeout[selectedComponent.Key] = await ReadCharacteristicAsync(selectedComponent.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de13-662d-4219-be0c-7b1b71c12082");
                    if(CurrentSupervisionTimeout[selectedComponent.Key].SequenceEqual(RequestedSupervisionTimeout[selectedComponent.Key]))
                    {
                        setIntervals++;
                        var actualSupervisionTimeout = TaltarexBTUtils.GetLittleEndianIntegerFrom2ByteArray(CurrentSupervisionTimeout[selectedComponent.Key], 0);
                        ApiTrace.Message("ConnectionSupervisionTimeout set to: {0}", actualSupervisionTimeout);

                    }
                    if (retry > 6)
                    {
                        throw new BTCharacteristicWriteFailedException("Error: Could not set ConnectionSupervisoinTimeout.");
                    }
                }
                retry++;
                await Task.Delay(500);
            }
        }

        /// <summary>
        /// The rate is 160 × chunks × 1000 / elapsed ms; for example, 500 chunks over 2000 ms give
        /// 160 × 500 × 1000 / 2000 = 40000. Because 1000d makes the division floating point, 0
        /// elapsed ms yields Infinity, or NaN when there are no chunks, rather than an exception.
        /// An id absent from Times throws KeyNotFoundException.
        /// </summary>
        public double CalculateThroughputStats(Component component)
        {
            var stopwatch = Times[component.Id];

            ApiTrace.Message("Total time: {0}", stopwatch.ElapsedMilliseconds);
            double rate = (160 * ThroughputCounts[component.Id] * 1000d) / stopwatch.ElapsedMilliseconds;
            ApiTrace.Message("Rate for component {0} is {1}", component.Id, rate);

            return rate;
        }

        /// <summary>
        /// The health timer and the error timers are disposed first, and then each allocated
        /// sensor's stopwatch is stopped so later throughput figures stay fixed. Next, a single
        /// 0x00 byte is written to de02, the same value IdleComponentAsync writes. Only then is the
        /// token cancelled, which ends the consumer loop in ReadFrames.
        /// </summary>
        internal override async Task StopReadFrames()
        {
            if (RegularTimer != null)                                                                                                                                                 
            {  
                RegularTimer.Dispose();
            }
            //Dispose all Timers Before stopping.
            if (ErrorStateTimer.Where(x => x.Value!=null).Count() > 0)
            {
                foreach (var timer in ErrorStateTimer) {
                    if(timer.Value != null)
                    {
                        timer.Value.Dispose();
                    }
                    

                }
            }

            //Stop stopwatches for timing for R3 throughput
            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
            {
                Times[component.Key].Stop();
            }

            foreach (var component in ComponentRegistry.Where(x => x.Value.State == SelectionState.Allocated))
            {
                await WriteCharacteristicAsync(component.Value, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de02-662d-4219-be0c-7b1b71c12082", new byte[1]);
            }
            // The null-conditional call covers the case where no streaming session has created a
            // token yet.
            _Cts?.Cancel();

            ApiTrace.Message("Stopped Reading Frames");
        }

        /// <summary>
        /// The passed configuration is not read; the call only prunes components that have no
        /// serial number.
        /// </summary>
        internal override void SetConfiguration(DataSourceConfig config)
        {
            RemoveEmptyComponents();
        }

        /// <summary>
        /// ConcurrentDictionary.Values returns a snapshot, so removing entries inside the loop is
        /// allowed. The direct cast throws InvalidCastException for any component that is not a
        /// SensorTaltarexBt. DisconnectComponentAsync is called without waiting and removes the
        /// entry from the registry again.
        /// </summary>
        void RemoveEmptyComponents()
        {
            foreach(Component comp1 in ComponentRegistry.Values) {
                SensorTaltarexBt comp = (SensorTaltarexBt)comp1;
                if (comp.Properties.SerialNumber == null)
                {
                    RemovePhysicalComponent(comp);
                    DisconnectComponentAsync(comp);
                }
            }
        }

        internal override void ConfigureDatasource()
        {
        }

        /// <summary>
        /// Components builds a fresh list, so entries that DisconnectComponentAsync removes from
        /// the registry do not disturb this loop. Sensors with DefaultMode 0 are disconnected and
        /// dropped, and allocated sensors with any other mode load their configuration.
        /// </summary>
        internal override void ConfigureComponents()
        {
            foreach (SensorTaltarexBt component in Components)
            {
                if (component.DefaultMode == 0)
                {
                    DisconnectComponentAsync(component).Wait();
                }
                else
                {
                    if ((component as Component).State == SelectionState.Allocated)
                    {
                        (component as Component).LoadConfiguration();
                    }
                }
            }
        }

        internal override void UnconfigureComponents()
        {
        }

        /// <summary>
        /// Only sets the state to Allocated, and nothing is written to the device until ReadFrames
        /// runs. Both paths return true.
        /// </summary>
        internal override async Task<bool> EnableSelectedComponent(Component component)
        {
            if (component.State == SelectionState.Allocated)
            {
                return true;
            }
            component.State = SelectionState.Allocated;
            return true;
        }

        /// <summary>
        /// An Available sensor returns false with no device access. Any other state, Invalid
        /// included, detaches the data characteristic from mBridge, writes an empty value to it and
        /// sets the state to Available. It returns true even if unhooking failed, because that
        /// method logs and swallows its errors.
        /// </summary>
        internal override async Task<bool> DisableSelectedComponent(Component component)
        {
            if (component.State == SelectionState.Available)
            {
                return false;
            }
            await UnhookServiceCharacteristic(component, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de01-662d-4219-be0c-7b1b71c12082");
            component.State = SelectionState.Available;
            return true;
        }

      

        /// <summary>
        /// Finds the connected device by id, then the service and characteristic by UUID, and
        /// passes the current mBridge to SetDataBridge. Any exception is logged and swallowed,
        /// including NullReferenceException when the device is no longer in ConnectedDevices, and
        /// ReadFrames carries on regardless.
        /// </summary>
        public async Task HookupServiceCharacteristic(Component component, string sn, string cn)
        {
            try
            {
                (await (await (mAdapter.ConnectedDevices.FirstOrDefault(x=>x.Id==component.Id)).GetServiceAsync(Guid.Parse(sn))).GetCharacteristicAsync(Guid.Parse(cn))).SetDataBridge(mBridge);
            }
            catch (Exception e)
            {
                Plugin.BLE.Abstractions.Trace.Message("Unable to hookup device characteristic. Exception: {0}", e.Message);
            }
        }
        /// <summary>
        /// Clears the bridge by passing null, then writes an empty byte array to the same
        /// characteristic. Failures are logged without the exception text and swallowed.
        /// </summary>
        public async Task UnhookServiceCharacteristic(Component component, string sn, string cn)
        {
            try
            {
                (await (await (mAdapter.ConnectedDevices.FirstOrDefault(x => x.Id == component.Id)).GetServiceAsync(Guid.Parse(sn))).GetCharacteristicAsync(Guid.Parse(cn)))
                .SetDataBridge(null);
                await WriteCharacteristicAsync(component, sn, cn,new byte[]{ });
            }
            catch (Exception e)
            {
                Plugin.BLE.Abstractions.Trace.Message("Unable to unhook device characteristic.");
            }
        }


        // byte 0-3 is sequence number
        public int ParseSequenceNumber(byte[] notifyData)
        {
            // The bytes are combined big-endian, so 00 00 01 02 gives 258. A first byte of 0x80 or
            // more makes the result negative through int overflow, and fewer than 4 bytes throws
            // IndexOutOfRangeException.
            return ((notifyData[0] & 0xff) << 24) + ((notifyData[1] & 0xff) << 16) + ((notifyData[2] & 0xff) << 8) + (notifyData[3] & 0xff);
        }

        /// <summary>
        /// Returns the write result as text, or "False" when the characteristic cannot be written.
        /// Callers such as IdentifyComponentAsync compare that text with "true", ignoring case. A
        /// device missing from ConnectedDevices causes a NullReferenceException on the chained
        /// call.
        /// </summary>
        public async Task<string> WriteCharacteristicAsync(Component component, string sn, string cn, byte[] values)
        {
            ICharacteristic ch = await (await (mAdapter.ConnectedDevices.FirstOrDefault(device => device.Id == (component as Component).Id)).GetServiceAsync(Guid.Parse(sn))).GetCharacteristicAsync(Guid.Parse(cn));
            if (ch.CanWrite)
            {

                var result = await ch.WriteAsync(values);
                return result.ToString();
            }
            return false.ToString();
        }

        /// <summary>
        /// A null service disconnects the sensor, which also removes it from the registry, and then
        /// throws BTServiceReadFailedException. A characteristic that cannot be read returns null
        /// rather than throwing, and callers receive that null as it is.
        /// </summary>
        public async Task<byte[]> ReadCharacteristicAsync(Component component, string sn, string cn)
        {
            var service = await mAdapter.ConnectedDevices.FirstOrDefault(device => device.Id == (component as Component).Id).GetServiceAsync(Guid.Parse(sn));
            if(service == null)
            {
                await DisconnectComponentAsync(component);
                throw new BTServiceReadFailedException("Sensor service " + sn + " could not be retrieved for sensor " + component.Id + ". Disconnecting this sensor.");
            }
            var characteristic = await service.GetCharacteristicAsync(Guid.Parse(cn));
            if (!characteristic.CanRead) return null;
            return await characteristic.ReadAsync();
        }

        /// <summary>
        /// Writes an empty value to the characteristic and blocks until that write finishes, then
        /// starts or stops notifications on it.
        /// </summary>
        public async Task SetStreamNotification(Component component, string sn, string cn, bool enable)
        {
            ICharacteristic ch = await (await (mAdapter.ConnectedDevices.FirstOrDefault(device => device.Id == (component as Component).Id)).GetServiceAsync(Guid.Parse(sn))).GetCharacteristicAsync(Guid.Parse(cn));
            WriteCharacteristicAsync(component, sn, cn, new byte[] { }).Wait();
            if (enable)
            {
                await ch.StartUpdatesAsync();
            }
            else
            {
                await ch.StopUpdatesAsync();
            }
        }

        /// <summary>
        /// Stops any scan already in progress so that StartScanningForDevicesAsync begins a fresh
        /// one. Errors are logged and the method returns true in every case. Results arrive through
        /// the adapter events, not through this return value.
        /// </summary>
        internal override async Task<bool> ScanForComponents()
        {
            try
            {
                if (mAdapter.IsScanning)
                {
                    await mAdapter.StopScanningForDevicesAsync();
                }
                ApiTrace.Message("Scan starting . . .");
                await mAdapter.StartScanningForDevicesAsync();
                ApiTrace.Message("Scan finished . . .");
            }
            catch (Exception e)
            {
                ApiTrace.Message(e.Message);
            }
            return true;
        }

        protected override Dictionary<string, string> LoadDeviceInfo()
        {
            return new Dictionary<string, string> {{"Base ID", "Bluetooth"}};
        }

        public IAdapter ExposeAdapterDevList()
        {
            return mAdapter;
        }

        /// <summary>
        /// Each component is removed and disconnected, leftover entries without a serial number are
        /// pruned, and the registry is then replaced by a new empty dictionary. Iterating Values
        /// reads a snapshot, so the removals inside the loop are allowed.
        /// </summary>
        internal override async Task Destroy()
        {
            foreach (Component comp in ComponentRegistry.Values)
            {
                RemovePhysicalComponent(comp);
                await DisconnectComponentAsync(comp);
            }
            RemoveEmptyComponents();
            ComponentRegistry = new ConcurrentDictionary<Guid, Component>();
        }

        /// <summary>
        /// Writes 0xFE to de02 without waiting for the write, software-disconnects the matching
        /// device and removes the component from the registry. It returns an already completed
        /// true, so awaiting it does not wait for the device write.
        /// </summary>
        public Task<bool> DisconnectComponentAsync(Component component)
        {

            WriteCharacteristicAsync(component, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de02-662d-4219-be0c-7b1b71c12082", new byte[] {0xFE});
            IDevice wthDevice = mAdapter.ConnectedDevices.FirstOrDefault(device => device.Id == component.Id);

            this.mAdapter.DisconnectDeviceSoftware(wthDevice);
            Component wasComponent;
            ComponentRegistry.TryRemove(component.Id, out wasComponent);
            return Task.FromResult(true);

        }

        /// <summary>
        /// Works only for a registered component that is not Invalid. It writes 0x03 to de02 and
        /// sets IsIdentifying only when the write result text equals "true", ignoring case; the
        /// "False" from a characteristic that cannot be written gives false. ReadFrames later idles
        /// Available sensors left in this state.
        /// </summary>
        public async Task<bool> IdentifyComponentAsync(Component component)
        {
            if (ComponentRegistry.ContainsKey(component.Id))
            {
                //We are checking to ensure that the 'Invalid'. state is not written into the sensor.
                if (component.State == SelectionState.Invalid)
                {
                    ApiTrace.Message("Not valid Component, operation declined");
                    return false;
                }
                var stb = (component as SensorTaltarexBt);
                bool result = String.Equals(await WriteCharacteristicAsync(component, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de02-662d-4219-be0c-7b1b71c12082", new byte[] { 0x3 }), "true",
                    StringComparison.CurrentCultureIgnoreCase);
                if (result)
                {
                    //saving state
                    stb.IsIdentifying = true;
                }
                return result;



            }
            return false;
        }

        /// <summary>
        /// Works like IdentifyComponentAsync but writes 0x00, the same value StopReadFrames writes,
        /// and clears IsIdentifying on success.
        /// </summary>
        public async Task<bool> IdleComponentAsync(Component component)
        {
            if (ComponentRegistry.ContainsKey(component.Id))
            {
                //We are checking to ensure that the 'Invalid'. state is not written into the sensor.
                if (component.State == SelectionState.Invalid)
                {
                    ApiTrace.Message("Not valid Component, operation declined");
                    return false;
                }
                var stb = (component as SensorTaltarexBt);
                bool result = String.Equals(await WriteCharacteristicAsync(component, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de02-662d-4219-be0c-7b1b71c12082", new byte[] { 0x0 }), "true",
                    StringComparison.CurrentCultureIgnoreCase);
                if (result)
                {
                    //saving state
                    stb.IsIdentifying = false;
                }
                return result;
            }
            return false;
        }

        /// <summary>
        /// Reads de0C, the characteristic the lookup table names GET_BATT_V, decodes it from offset
        /// 0 with the 2-byte helper and maps the raw value to (raw − 3000) / 1200. For example, a
        /// raw 4200 gives (4200 − 3000) / 1200 = 1.0. A null result means the component is unknown
        /// or Invalid.
        /// </summary>
        public async Task<float?> QueryBatteryComponentAsync(Component component)
        {
            if (ComponentRegistry.ContainsKey(component.Id))
            {
                //We are checking to ensure that the 'Invalid'. state is not written into the sensor.
                if (component.State == SelectionState.Invalid)
                {
                    ApiTrace.Message("Not valid Component, operation declined");
                    return null;
                }
                
                var batteryVoltageAsVolts = (TaltarexBTUtils.GetLittleEndianIntegerFrom2ByteArray(await ReadCharacteristicAsync(component, "13e1de00-662d-4219-be0c-7b1b71c12082", "13e1de0C-662d-4219-be0c-7b1b71c12082"), 0) - 3000.0f) / 1200.0f;
                return batteryVoltageAsVolts;
            }
            return null;
        }



    }
}
