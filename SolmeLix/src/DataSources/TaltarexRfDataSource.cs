using SolmeLix.Components;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Components.TaltarexRf.Legacy;
using SolmeLix.Configurations;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Contracts;
using SolmeLix.Exceptions;
using SolmeLix.Frames;
using SolmeLix.Utils;
using SolmeLix.Utils.Taltarex;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SolmeLix.DataSources
{
    internal class TaltarexRfDataSource : DataSource, ITaltarexRfManager
    {
        //===============================================================TALTAREX RF SPECIFIC========================
        //Interacts with the sensors directly
        //Uses 'Taltarex USB Driver' and 'Taltarex East Driver' via api (per base)
        //Passes along requests (documented by Evrelix) and waits for direct response

        #region Members
        internal EXCLUSIVE_STATE DatasourceState;

        private BaseComms[] mTaltarexComms;
        private AutoResetEvent baseStartSync;
        private bool mRun;
        private int BaseCount;
        private bool mStartPause;
        private TaskCompletionSource<bool> mRunCompletionState;

        /// <summary>
        /// ErrorGuid marks an unowned hardware slot in TaltarexHwManager and is what
        /// GetSensorGuidBySlot returns when no sensor has that first slot.
        /// </summary>
        public static readonly Guid ErrorGuid = new Guid(-1, -1, -1, new byte[8]);
        /// <summary>
        /// Indexed by frame type, each entry is the byte count expected for that type, and -1 marks
        /// a type that is never accepted. A frame whose type is past the end of the table, or whose
        /// count differs from its entry, sends the reader into the re-sync path.
        /// </summary>
        private static int[] FRAMETYPES = { -1, -1, 0x14, -1, -1, 0x04, 0x04, 0x04, -1, -1,    // 0 - 9
                                                    -1, 0x05, -1, -1, -1, 0x05, -1, -1, -1, -1,    // 10 - 19
                                                    0x22, 0x40, 0x12 }; // 20 - 22

        private TaltarexHwManager mHwManager;

        internal enum EXCLUSIVE_STATE
        {
            NONE,
            SCANNING,
            STREAMING
        }

        public enum RunMode
        {
            MonitorSingle,
            MonitorDual,
            RunSingleBase,
            RunDualBase,
            SensorAssignment
        }

        private BlockingCollection<FwFrame> mOutputQueue;

        // Interpolatiuon of these values gives closest approximation of battery percentage.
        internal const float BATTERY_VOLTAGE_MAX = 4.0625f;
        internal const float BATTERY_VOLTAGE_MIN = 3.3f;

        // The difference between voltage max and voltage min
        internal const float BATTERY_VOLTAGE_DIF = BATTERY_VOLTAGE_MAX - BATTERY_VOLTAGE_MIN;

        // When running multiiple bases we need an initial sync step
        internal static bool AWAIT_START_TRIGGER = false;

        internal static bool AWAIT_STOP_TRIGGER = false;

        internal static bool FOUND_START_TRIGGER = false;

        internal static bool FOUND_STOP_TRIGGER = false;

        #region Interpolating for components

        internal bool PostPairMonitor = false;
        public int[] UnallocatedSensorSIDs = null; //Always at index 0

        public List<SensorTaltarexRf> Components => ComponentRegistry.Values.Cast<SensorTaltarexRf>().ToList().OrderBy(x => x.Id).ToList();

        /// <summary>
        /// A record of the last "available slot" or "bandwidth" that is open. This is bound to a limit of 36
        /// given the Taltarex RF system's bandwidth limitations. This limit may further be reduced if other sensors/components
        /// with larger bandwidths are present in the allocation. i.e. if a sensor with a bandwidth of 4 is added, then at most
        /// every possible other slot may be equal to 4, and can further be reduced to 3 if a 3 bandwidth option is added...
        /// //(4 + 4 + 4 + 4 + 3 + 3 + 3 + 3 + 2 + 2 + 2 + 2 + 2 + 2 + 2 + 2 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1).
        /// </summary>
        public List<int> AllocationBandwidthOptions = new List<int>()
        {
            4,4,4,4,3,3,3,3,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1
        };
        //Bandwidth for channels that are eliminated by the corresponding band width arrays so
        //that we don't have erronous or dublicate slot allocations...
        private int[][] BandwidthEliminationArray = new int[][]
        {
            new int[]{1},new int[]{1,1,2},new int[]{1,1,1,2,2,3,4},new int[]{1,1,1,1,2,2,3,4},
        };

        //Per-device real slot allocations represented in ATSA
        private int[][] SlotAllocations;  //{sensors connected to base 1) {sensors connected to base 2} . . . }
        private int[][] LastValidSlotAllocation;

        //Pairing number requested for the next sensor that gets paired
        private int LastSensorTransientPairNumber = -1;
        #endregion

        #endregion

        #region Properties

        public int InformationScanTime
        {
            get => mInformationScanTime;
            set => mInformationScanTime = value;
        }

        public int PostPairScanTime
        {
            get => mPostPairScanTime;
            set => mPostPairScanTime = value;
        }

        List<int> ITaltarexRfManager.AllocationBandwidthOptions => AllocationBandwidthOptions;
        int[] ITaltarexRfManager.UnallocatedSensorSIDs => UnallocatedSensorSIDs;
        public int mInformationScanTime = 15;   //15 seconds by default
        public int mPostPairScanTime = 2;       //We just need a little bit of data from our sensor to gain a component registry entry (scan time)
        #endregion Properties
        //Parameters copied from old API utilities
        private int SensorAssignmentBeaconTime = 4000;
        private int mNumSensors = 16; // 7 for evrelix 2xx produucts etc...
        public float ledBrightnessPercent = 1.0f;

        //===============================================================TALTAREX RF SPECIFIC========================

        public bool AddTaltarexComponent(int pairNumber = -1)
        {
            // Pairing uses the same USB link as streaming and scanning, so it is refused while
            // either is running.
            if (DatasourceState != EXCLUSIVE_STATE.NONE)
            {
                throw new BaseUSBBusyException("Data source is currently streaming or scanning");
            }

            //The pairing step creates the real component once the sensor reports itself
            SensorTaltarexRf placeholder = new SensorTaltarexRf(default(Guid));
            // CreateComponent uses this as the next pair number. PairSensor clears it after
            // success or timeout.
            LastSensorTransientPairNumber = pairNumber;
            return AddPhysicalComponent(placeholder);
        }

        #region Constructors
        public TaltarexRfDataSource(BaseComms[] bs, string internalName) : base("Taltarex Base Station", internalName)
        {
            //We need to know the base count connected
            BaseCount = BaseComms.CountConnectedBases();
            // Construction fails without a connected base, because every array here is sized per
            // base.
            if (BaseCount == 0)
            {
                throw new BaseDetectionFailedException("No base USB connection detected! Ensure one or more bases are plugged in via USB.");
            }

            //Immediately assign our mHwManager...
            mHwManager = new TaltarexHwManager(BaseCount);

            //Load our global info structure which holds information about the bases found by 'LoadDeviceInfo'...
            //We need to know the mHwManager has been assigned
            Info = new List<Dictionary<string, string>>();

            //Specialized # sensors to m_RFFrameBuilder etc...
            mNumSensors = 16 * BaseCount;

            mTaltarexComms = bs;

            ApiTrace.Message($"Bases detected: {BaseCount}");

            //First we close all open device connections to assure none are 'occupied/waiting'

            foreach (BaseComms t in mTaltarexComms)
            {
                // Each connection is opened and its buffers cleared, then closed again, so no
                // stale bytes reach the first command.
                t.Open();
                t.CleanseBuffers();
                t.Close();
            }

            //2) Get Basic Device Information for each base
            LoadDeviceInfo();

            //Print our basic device information that we loaded
            foreach (Dictionary<string, string> entry in Info)
            {
                foreach (KeyValuePair<string, string> value in entry)
                {
                    ApiTrace.Message(value.Key + ": " + value.Value);
                }
            }

            /*Here we read our base memory for pairing information*/
            InitializeSlotAllocations();
            // The grid must exist before pairing records are read, because CreateComponent writes
            // into it.
            ReadPairingInfo();
        }

        private void InitializeSlotAllocations()
        {
            //Each slot has 4 potential locations . . .
            SlotAllocations = new int[4 * BaseCount][]; //index of each base counts for its 4 columns
            // Each base gets 4 rows of 4 cells, for 16 slots per base, and -1 marks a free cell.
            for (int i = 0; i < SlotAllocations.Length; i++)
            {
                SlotAllocations[i] = new int[] { -1, -1, -1, -1 };  //Represents a base that would have REAL 4x16 grid allocation slot available for each base =(64 slots per base)
            }
            AllocationBandwidthOptions = new List<int>()
            {
                4,4,4,4,3,3,3,3,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1
            };
        }
        #endregion Constructors

        protected sealed override Dictionary<string, string> LoadDeviceInfo()
        {
            try
            {
                //Using the base count we can make an info entry for each base...
                for (var baseOffset = 0; baseOffset < mTaltarexComms.Length; baseOffset++)
                {
                    Dictionary<string, string> data = new Dictionary<string, string>();

                    //Retrieve basic hardware information . . .
                    string hardware = mTaltarexComms[baseOffset].HardwareDeviceName;
                    data.Add("Hardware Name", hardware);

                    //The hardware name is in the format 'base_' + the MAC address of the base,
                    //so we just need to remove "base_" and we have the devices MAC address...
                    var offset = "base_".Length;
                    string hardwareaddress = hardware.Remove(0, offset);
                    data.Add("Hardware Address", hardwareaddress);

                    //Request the base version . . .
                    int numBytes;
                    byte[] baseVersions = new byte[10];
                    if (mTaltarexComms[baseOffset].SendCommandWithReply(0xC6, 0, baseVersions, out numBytes, false) != BaseComms.SEND_COMMAND_RESULT.SUCCESS)
                    {
                        ApiTrace.Message("Could not acquire base firmware versions.");
                    }
                    //Convert the version array into a string format for our info context so we can display it as needed...
                    StringWriter tw = new StringWriter();
                    // The 10 reply bytes are printed as five byte pairs joined by " | ". The
                    // buffer is formatted even when the request failed.
                    for (var i = 0; i < baseVersions.Length; i += 2)
                    {
                        byte[] temp = { baseVersions[i], baseVersions[i + 1] };
                        tw.Write(BitConverter.ToString(temp));

                        //We only need to write out this separator when we are not at the end of the byte array
                        if (i + 2 < baseVersions.Length)
                            tw.Write(" | ");
                    }
                    data.Add("Firmware Version", tw.ToString());

                    //Request the serial number of the device . . .
                    byte[] serialNumberResponse = new byte[10];
                    if (mTaltarexComms[baseOffset].SendCommandWithReply(0xC8, 0, serialNumberResponse, out numBytes, false) != BaseComms.SEND_COMMAND_RESULT.SUCCESS)
                    {
                        ApiTrace.Message("Could not acquire base serial address.");
                        data.Add("Base ID", "");
                    }
                    else
                    {
                        // The first three reply bytes form a 24-bit big-endian number, which is
                        // offset by a fixed constant.
                        uint serialNumber = ((uint)serialNumberResponse[0] << 16 | (uint)serialNumberResponse[1] << 8 | serialNumberResponse[2]);
                        serialNumber -= 15790320;
                        data.Add("Base ID", serialNumber.ToString());
                    }
                    //Repeat this process for each base found . . .
                    Info.Add(data);
                }
            }
            catch
            {
                throw new BaseDetectionFailedException(
                    "Failed to find a base. Check the USB and base power connections.");
            }

            return Info.First(); //Just return the first - we have no EKG Base specific info yet...
        }

        #region Read
        internal override async Task ReadFrames(BlockingCollection<FwFrame> outputQueue)
        {
            // This is created before the readers start, so StopReadFrames can await it. It is
            // completed only after every base reader returns.
            mRunCompletionState = new TaskCompletionSource<bool>();
            List<Task> readers = new List<Task>();

            //Read data from every base
            Parallel.For(0, BaseCount, index =>
            {
                ApiTrace.Message("Starting base reader " + index);
                lock (readers) readers.Add(Task.Run(() =>
                {
                    ReadTaltarexFrames(outputQueue, RunMode.RunSingleBase, index).Wait();
                }));
                ApiTrace.Message("Finished base reader " + index);
            });

            try
            {
                Task.WaitAll(readers.ToArray());
            }
            finally
            {
                mRunCompletionState.TrySetResult(true); //Since when the thread is destructed it'll catch the exception and throw by accessing task result
            }
        }

        public void PrintDataConfiguration(int baseOffset)
        {
            bool dacChecked;
            bool usbChecked;
            bool basePairChecked;
            bool basePwr;
            bool collectionChecked;
            bool[] sampleVoltage;
            bool[] digitalOut0;
            bool[] digitalOut1;
            bool[] digitalOut2;
            int[] index;

            TaltarexUtils.GetDataGatheringConfiguration(out dacChecked, out usbChecked, out basePairChecked, out basePwr, out collectionChecked, out sampleVoltage, out digitalOut0, out digitalOut1, out digitalOut2, out index, ref mTaltarexComms[baseOffset]);

            //Most are self explanatory / useful values . . .
            ApiTrace.Message("");
            ApiTrace.Message("");
            ApiTrace.Message("Get Data Gathering Configuartion . . .");
            ApiTrace.Message("");
            ApiTrace.Message("base dac sinc {0}", dacChecked);
            ApiTrace.Message("base usb data output {0}", usbChecked);
            ApiTrace.Message("base collected data selection {0}", basePairChecked);
            ApiTrace.Message("global high pwr {0}", basePwr);
            ApiTrace.Message("global transmit data select {0}", collectionChecked);
            for (int pwr = 0; pwr < sampleVoltage.Length; pwr++)
            {
                ApiTrace.Message("sensor {0} analog pwr {1}", pwr, sampleVoltage[pwr]);
            }
            for (int pwr = 0; pwr < digitalOut0.Length; pwr++)
            {
                ApiTrace.Message("sensor {0} sensorDIO0 {1}", pwr, digitalOut0[pwr]);
            }
            for (int pwr = 0; pwr < digitalOut1.Length; pwr++)
            {
                ApiTrace.Message("sensor {0} sensorDIO1 {1}", pwr, digitalOut1[pwr]);
            }
            for (int pwr = 0; pwr < digitalOut2.Length; pwr++)
            {
                ApiTrace.Message("sensor {0} sensorDIO2 {1}", pwr, digitalOut2[pwr]);
            }
            for (int pwr = 0; pwr < index.Length; pwr++)
            {
                ApiTrace.Message("sensor {0} sampling mode {1}", pwr, index[pwr]);
            }
        }

        internal async Task ReadTaltarexFrames(BlockingCollection<FwFrame> outputQueue, RunMode mode, int baseOffset)
        {
            var c = mTaltarexComms[baseOffset];
            mOutputQueue = outputQueue;

            Stopwatch st = new Stopwatch();

            bool result = false;
            var buf = new byte[256]; /* !Note this size is actually important because it very well may affect our reading speeds . . . */
            int lastusbcount = -1;
            int[] lastFrame = new int[16];
            int n;
            for (n = 0; n < 16; n++)
                lastFrame[n] = -1;

            TaltarexTrigger trigger = new TaltarexTrigger();
            if (mode != RunMode.MonitorSingle && mode != RunMode.SensorAssignment)
            {
                //Single monitor and sensor assignment do not have trigger
                trigger = ((TaltarexDsConfig)DsConfig).Trigger;
                trigger.PrepForRun();
                AWAIT_START_TRIGGER = AWAIT_STOP_TRIGGER = FOUND_START_TRIGGER = FOUND_STOP_TRIGGER = false;
            }
            if (!c.Open())
            {
                ApiTrace.Message($"Could not open a connection to base unit {baseOffset}");
                mRun = false;
                return;
            }

            switch (mode)
            {
                case RunMode.SensorAssignment:
                    st = Stopwatch.StartNew();
                    result = c.StartSensorAllocation();
                    mRun = true;
                    break;
                case RunMode.MonitorSingle:
                case RunMode.MonitorDual:
                    st = Stopwatch.StartNew();
                    result = c.StartWithNoTriggers();
                    mRun = true;
                    break;
                case RunMode.RunSingleBase:
                    // A paused single-base run restarts with no triggers and clears the flag. mRun
                    // is not set here, so the loop only runs if it was already true.
                    if (mStartPause)
                    {
                        mStartPause = false;
                        result = c.StartWithNoTriggers();
                    }
                    else if (trigger.Status.startTrig && trigger.Status.stopTrig)
                    {
                        AWAIT_START_TRIGGER = true;
                        AWAIT_STOP_TRIGGER = true;
                        result = c.StartWithTriggers();
                        mRun = true;
                    }
                    else if (trigger.Status.startTrig)
                    {
                        AWAIT_START_TRIGGER = true;
                        result = c.StartWithStartTrigger();
                        mRun = true;
                    }
                    else if (trigger.Status.stopTrig)
                    {
                        AWAIT_STOP_TRIGGER = true;
                        result = c.StartWithStopTrigger();
                        mRun = true;
                    }
                    else
                    {
                        result = c.Start();
                        mRun = true;
                    }
                    break;
                case RunMode.RunDualBase:
                    trigger.Status.startTrig = trigger.Status.stopTrig = false;
                    // For two bases, base 0 starts armed on the start trigger and then releases
                    // the other bases, which start plainly after the signal. The bases then begin
                    // in a fixed order.
                    if (mStartPause)
                    {
                        mStartPause = false;
                        if (baseOffset == 0)
                        {
                            trigger.Status.startTrig = true;
                            result = c.StartWithStartTrigger();
                            baseStartSync.Set();
                        }
                        else
                        {
                            baseStartSync.WaitOne();
                            result = c.Start();
                        }
                    }
                    else if (baseOffset == 0) //In this case we are dealing with our non-syncing base unit
                    {
                        trigger.Status.startTrig = true;
                        result = c.StartWithStartTrigger();
                        baseStartSync.Set();
                    }
                    else //In this case we are dealng with our synced base unit . .the other will broadcast a pulse we can listen for
                    {
                        baseStartSync.WaitOne(); //Wait for the other base to be ready
                        result = c.Start();
                    }
                    break;
            }

            if (result == false)
            {
                ApiTrace.Message("Could not start base " + baseOffset);
                mRun = false;
                c.Flush();
                c.Close();
                return;
            }

            //Finally at this point we are finished with our setup . . .
            DatasourceState = EXCLUSIVE_STATE.STREAMING;

            //NOTE: This is the primary method of killing a stream/scan/usb instance . . .
            //It's very important when it comes to managing various configurations and mainting intended state...
            while (mRun)
            {
                //Handle Supporting information based on the mode and current state (i.e. scanning, scanning after pair, sensorallocation)
                //This is so we know when to kill our usb stream...
                if (mode == RunMode.MonitorSingle)
                {
                    // A full scan ends after mInformationScanTime seconds and raises ScanComplete.
                    // A post-pair scan ends after mPostPairScanTime seconds without raising it.
                    if (!PostPairMonitor && st.ElapsedMilliseconds > mInformationScanTime * 1000)
                    {
                        st.Reset();
                        mRun = false;
                        ProcessComponentEvent(ComponentEvent.ScanComplete, null);
                    }
                    else if (PostPairMonitor && st.ElapsedMilliseconds > (mPostPairScanTime * 1000))
                    {
                        st.Reset();
                        mRun = false;
                    }
                }
                else if (mode == RunMode.SensorAssignment)
                {
                    //This Section is used for handling sensor assignments
                    if (st.ElapsedMilliseconds > SensorAssignmentBeaconTime)
                    {
                        st.Reset();
                        mRun = false;
                    }

                }

                int type, count;

                //If we fail to read a frame then we must stop our USB stream...
                if (c.ReadFrame(out type, out count, buf) != 0)
                {
                    ApiTrace.Message("Error reading frame, data collection stopping for base " + baseOffset);
                    c.Stop();
                    c.Close();
                    mRun = false;
                    break;
                }

                /* Handle data collection and self test functionality */
                if (type >= FRAMETYPES.Length || FRAMETYPES[type] != count)
                {
                    ApiTrace.Message("Got a bad frame of type " + type + " and count " + count);
                    /* re-sync on the stream */
                    var temp = new byte[1];
                    var temp5 = new byte[5];
                    var temp16 = new byte[16];
                    do
                    {
                        temp[0] = 0;
                        while (temp[0] != 2)
                        {
                            c.Read(1, temp);
                        }
                        c.Read(5, temp5);
                    } while (temp5[0] != 20 || temp5[1] != 0xde || temp5[2] != 0x15 || temp5[3] != 0x00 || temp5[4] != 0x45);
                    c.Read(16, temp16);
                    ApiTrace.Message("USB resynchronization occurred.");
                    continue;
                }

                switch (type)
                {
                    /* RF diag messages*/
                    case 0x03:
                    case 0x04:
                        continue;
                    case 0x16:
                        /* no sensor info on this packet */
                        continue;
                    case 0x02:
                        //Process battery frame that reports the percent-battery of each sensor connected...
                        ProcessFrameTypeBattery(baseOffset, type, count, buf);
                        break;
                    case 0x05: /* start */
                        if (mode != RunMode.RunDualBase && mode != RunMode.RunSingleBase)
                            continue;
                        TriggerStart(buf);
                        break;
                    case 0x06: /* stop */
                        if (mode != RunMode.RunDualBase && mode != RunMode.RunSingleBase)
                            continue;
                        TriggerStop(buf);
                        break;
                    case 0x07: /* number of usb frames stalled */
                        if (mode != RunMode.RunDualBase && mode != RunMode.RunSingleBase)
                            continue;

                        int usbcount;
                        // The stall count is the first two bytes, big-endian.
                        usbcount = buf[0] << 8;
                        usbcount += buf[1];

                        // A change in the count since the last frame means USB frames were
                        // stalled, and the gaps are filled before this frame's dropped-slot mask
                        // is applied.
                        if (usbcount != lastusbcount)
                        {
                            ProcessDroppedUsbFrames(baseOffset, usbcount, lastusbcount, lastFrame);
                        }

                        lastusbcount = usbcount;

                        ProcessDroppedFrames(baseOffset, count, buf, lastFrame);
                        break;
                    case 0x14:
                        if (mode != RunMode.MonitorSingle && mode != RunMode.MonitorDual)
                            continue;

                        // In this frame, byte 3 carries the channel in its low five bits, bytes 4
                        // to 6 the sid big-endian, bytes 7 and 8 firmware, and byte 9 the sensor
                        // type.
                        int ch = (buf[3] & 0x1f);

                        type = buf[9];

                        int sid = buf[4];
                        sid <<= 8;
                        sid += buf[5];
                        sid <<= 8;
                        sid += buf[6];

                        string firmware = $"{buf[7]:x2}-{buf[8]:x2}";

                        //receive event for sensor paired 
                        int slot = baseOffset * 16 + ch;
                        IEnumerable<SensorTaltarexRf> components = Components.Where(sen => sen.Properties.Sid == sid);
                        Guid sensorGuid = CreateSensorGUID(sid, type);
                        // A component is created only for a sid not yet registered. A known sid
                        // just has its battery and counters refreshed from the same frame.
                        if (components.Count() == 0)  //Add the component ONLY WHEN a sensor is NOT ALIVE . . .
                        {
                            SensorTaltarexRf newComponent = CreateComponent(type, sid, firmware, slot);
                            ushort v;
                            // Bytes 10 and 11 are a 10-bit battery reading, big-endian.
                            v = buf[10];
                            v <<= 8;
                            v += buf[11];
                            var voltage = CalculateBatteryVoltage(v);
                            var percentage = CalculateBatteryPercent(voltage);

                            newComponent.Properties.BatteryVoltage = voltage;
                            newComponent.Properties.BatteryPercent = percentage;
                            // Self-test passes only when bits 1 and 2 of byte 12 are both clear.
                            newComponent.Properties.SelfTestPassed = ((buf[12] & 2) == 0 && (buf[12] & 4) == 0);
                            // The power-on count is a 24-bit big-endian value in bytes 13 to 15,
                            // and the time in seconds is a 32-bit value in bytes 16 to 19.
                            newComponent.Properties.PowerOnCount = (buf[13] << 16) + (buf[14] << 8) + buf[15];
                            newComponent.Properties.PowerOnTimeSeconds = (buf[16] << 24) + (buf[17] << 16) + (buf[18] << 8) + buf[19];

                            //Hard override out of range sensors . .
                            if (ComponentRegistry.ContainsKey(sensorGuid) || (!SensorAlive(newComponent) && ComponentRegistry.ContainsKey(sensorGuid)))
                            {
                                Component existing = ComponentRegistry[sensorGuid];
                                RemovePhysicalComponent(existing);
                            }

                            //Continously search for new virtual components as the user moves their sensors around...
                            AddVirtualComponent(newComponent);
                        }
                        else if (components.Count() == 1)
                        {
                            SensorTaltarexRf temp = components.First();
                            ushort u;
                            u = buf[10];
                            u <<= 8;
                            u += buf[11];
                            var voltage = CalculateBatteryVoltage(u);
                            var percentage = CalculateBatteryPercent(voltage);
                            temp.Properties.BatteryVoltage = voltage;
                            temp.Properties.BatteryPercent = percentage;
                            temp.Properties.SelfTestPassed = ((buf[12] & 2) == 0 && (buf[12] & 4) == 0);
                            temp.Properties.PowerOnCount = (buf[13] << 16) + (buf[14] << 8) + buf[15];
                            temp.Properties.PowerOnTimeSeconds = (buf[16] << 24) + (buf[17] << 16) + (buf[18] << 8) + buf[19];
                        }
                        break;

                    /* data frame */
                    case 0x15:
                        if (mode == RunMode.RunDualBase || mode == RunMode.RunSingleBase)
                        {
                            usbcount = buf[0] << 8;
                            usbcount += buf[1];

                            if (usbcount != lastusbcount)
                            {
                                ProcessDroppedUsbFrames(baseOffset, usbcount, lastusbcount, lastFrame);
                            }

                            lastusbcount = usbcount;

                            ProcessFrame(baseOffset, false, buf);
                            
                            // The sensor's last frame is recorded under the USB count, not under
                            // the frame number in the packet, because gap filling compares against
                            // the USB count.
                            lastFrame[buf[3] & 0x0f] = usbcount;
                        }

                        break;
                }
            }
            c.Stop();
            c.Flush();
            c.Close();
            DatasourceState = EXCLUSIVE_STATE.NONE;
        }

        public int[] GetAssignmentPacket()
        {
            // The result has 16 entries per base, concatenated in base order, matching
            // SendAssignmentPacket.
            int[] assignmentPacket = new int[mTaltarexComms.Length * 16];

            //Get the assignment packet for each base
            for (int i = 0; i < mTaltarexComms.Length; i++)
            {
                //Copy our reassignment packet into the large flat array at the correct base offset
                mTaltarexComms[i].GetReassignmentPacket().CopyTo(assignmentPacket, i * 16);
            }

            return assignmentPacket;
        }

        //Confirmed working + Tested
        public bool SendAssignmentPacket()
        {
            // The flat array is cut into consecutive blocks of 16, one per base, in base order.
            int[] temp = GetFlatSensorAssignmentArray(); // this is the logical ATSA 4x16 grid in flat format
            for (int j = 0; j < mTaltarexComms.Length; j++)
            {
                int[] data = new int[16];
                for (int i = 0; i < 16; i++)
                {
                    data[i] = temp[i + j * 16];
                }

                var result = mTaltarexComms[j].SendReassignmentPacket(data);
                // The first busy or failed base stops the loop. Bases before it have already
                // received their packet.
                if (result == BaseComms.SEND_COMMAND_RESULT.BUSY)
                {
                    ApiTrace.Message("Assignment failed as base is currently busy. Perhaps you are scanning?");
                    return false;
                }

                if (result == BaseComms.SEND_COMMAND_RESULT.FAILURE)
                {
                    ApiTrace.Message("Assignment failed due to unknown error.");
                    return false;
                }
            }
            return true;
        }

        //Represents the actual resulting packet that will represent our logcal slot matrix (ATSA)
        //TaltarexRF bases cannot actually handle more than 16 sensors connected physically, but we have to allocate
        //slots for potential connections at other locations (hense the packet returned here will not contain more than
        //16 sensors at any one time . . .
        private int[] GetFlatSensorAssignmentArray()
        {
            int[] hold = GetFlatSensorArray(); // This is a 4x16 ATSA Table of all slots loaded . . .
            int[] AssignmentArray = new int[hold.Length];  //Initializes to zero
            for (int i = 0; i < hold.Length; i++)
            {
                // A sid already placed earlier in the flat array is written as -1, so each sid
                // appears at most once. Cells not yet visited still hold 0 and take part in the
                // Contains check.
                if (!AssignmentArray.Contains(hold[i]))
                {
                    AssignmentArray[i] = hold[i];
                }
                else // This is used as an error redundency
                {
                    AssignmentArray[i] = -1;
                }
            }

            return AssignmentArray;
        }

        /// <summary>
        /// Used to convert the 4x16 grid into a list of all sensors of the 64 slots
        /// Returns: List of all associated slot sensors (4x16)/64 total
        /// </summary>
        private int[] GetFlatSensorArray()
        {
            int[] ret = new int[(SlotAllocations.Length * SlotAllocations[0].Length)];
            for (int i = 0; i < SlotAllocations.Length; i++)  //Basically another for-each layer added in
            {
                for (int j = 0; j < SlotAllocations[i].Length; j++)
                {
                    // The same layout is used by GetFlatConfigurationArray and GetAvailableSlot.
                    ret[FlatSlotPosition(i, j)] = SlotAllocations[i][j];
                }
            }
            return ret;
        }

        /// <summary>
        /// The flat position of the cell at a row and column of SlotAllocations: (row % 4) + 4 *
        /// column + 16 * (row / 4), so each base owns 16 positions. Example: row 2, column 1 gives
        /// 6; row 3, column 2 gives 11.
        /// </summary>
        private static int FlatSlotPosition(int row, int column)
        {
            return (row % 4) + column * 4 + (row / 4) * 16;
        }

        internal bool SensorAlive(SensorTaltarexRf sensor)
        {
            if (sensor.State == SelectionState.Invalid)
            {
                return false; //Invalid components are essentially assumed dead/read only so we don't edit them
            }
            else if (sensor.Properties.BatteryPercent < 0.05f)
            {
                ApiTrace.Message("Sensor " + sensor.Id.ToString() + " is dead, out of range, or docked!");
                sensor.Properties.OutOfRangeOrOff = true;
                LostComponent(sensor, false);
                return false;
            }
            sensor.Properties.OutOfRangeOrOff = false;
            return true;
        }

        #endregion Read

        /*Shared between RunTaltarexFrames Sequence*/
        internal override async Task StopReadFrames()
        {
            // This signals every base loop to stop, then waits for ReadFrames to finish closing
            // the bases.
            mRun = false;
            await mRunCompletionState.Task;

            //Frame builders start fresh on the next run
            mHwManager.ReinitializeRFFRameBuilders();

            ApiTrace.Message("Data Collection Stopped");
        }

        #region Sensor Support

        /// <summary>
        ///Done before data collection to raise each sensor id flag to assure we know exactly how
        ///many sensors are connected to the base
        /// </summary>
        internal override async Task<bool> ScanForComponents()
        {
            //Cannot scan when streaming currently . . .
            if (DatasourceState != EXCLUSIVE_STATE.NONE)
            {
                throw new BaseUSBBusyException("Base is already scanning or streaming.");
            }
            DatasourceState = EXCLUSIVE_STATE.SCANNING;

            //Scan for available sensors fixes datastructures as part of its routine
            await Task.Run(() =>
            {
                ApiTrace.Message("Running Taltarex to Scan for components...");

                /*run scan*/ //Get devices connected/SensorTable.AllofAvailableSensors()
                Parallel.For(0, BaseCount, index =>
                {
                    bool[] temp = new bool[16];
                    int[] temp2 = new int[16];
                    // The trailing true (different from the false used afterwards) is what each
                    // base is set to before the monitor pass. It is set back to false once the
                    // pass ends.
                    TaltarexUtils.SetDataGatheringConfiguration(true, true, false, false, true, temp, temp, temp, temp, temp2, ref mTaltarexComms[index], 1f);

                    //This will stop itself once complete . . .
                    ReadTaltarexFrames(null, RunMode.MonitorSingle, index).Wait();

                    ApiTrace.Message("Scan Complete");

                    //We need to reset this variable before our sensor alloction process begins . . .
                    TaltarexUtils.SetDataGatheringConfiguration(true, true, false, false, false, temp, temp, temp, temp, temp2, ref mTaltarexComms[index], 1f);

                    foreach (SensorTaltarexRf component in Components)
                    {
                        //We need to know how many slots were consolidated by the sensor . . .
                        ApiTrace.Message("{0} slots (starting at {1}) occupied by sensor {2} with pair number {3}", component.Slots.Length, component.Slots[0], component.Properties.Sid, component.PairNumber);
                    }
                });
            });
            //The above function being done backgroundworker/async/await won't return until all code has been executed. . Because we are
            //finialzining the sensor scan -> we DON'T want to report if we are done scanning until the update to is finished . .so we just lock this function
            //in place as expected . . .
            AllocateSensors(true);
            DatasourceState = EXCLUSIVE_STATE.NONE;
            return true;
        }

        public bool AllocateSensors(bool applySlotAllocation = false)
        {
            //Make sure we are starting from a clean slate...
            InitializeSlotAllocations();

            // Order the sensors all currently selected by bandwidth and try to fit them into the allocation...
            List<SensorTaltarexRf> sensors =
                 Components.Where(x => x.State == SelectionState.Allocated).OrderByDescending(i => i.Configuration.Bandwidth).ToList();

            //Initially when a sensor is allocated, it is given the user ID of the slot it has been assigned. When we reimplement this
            //function multiple times, this would cause a mess if we continuously update its slot-id (since when we write this information
            //the api directly instructs each sensor to save its own (fixed) slot assignment, and expects them to keep the same designation on reboot.
            //This call is meant to assign the ATSA, but should NOT update the sensors slot assignment column since that is only done in the
            //initial allocation after the preallocation/pair step . . .

            for (int i = 0; i < sensors.Count; i++)
            {
                SensorTaltarexRf sensor = sensors[i];

                //Try to find a slot allocation for every sensor . . . this function returns yay/nay on operation . . .
                if (!AllocateSensor(sensor, applySlotAllocation)) //Never update 'saved', but update runtime structure
                {
                    //Every sensor from the failing one onwards is reported as unallocated

                    UnallocatedSensorSIDs = new int[sensors.Count - i];
                    string ids = "";
                    for (int j = i; j < sensors.Count; j++)
                    {
                        //Comma delimited sids
                        if (j != i)
                        {
                            ids += ", ";
                        }
                        int failedSensorSid = sensors[j].Properties.Sid;

                        UnallocatedSensorSIDs[j - i] = failedSensorSid; //Always at index 0;
                        ids += failedSensorSid;
                    }
                    ApiTrace.Message("Invalid allocation. See AllocationBandwidthOptions list for options. {0} sensors were affected: {1}", (sensors.Count - i), ids);
                    return false;
                }
            }
            return true;
        }

        public bool AllocateSensor(SensorTaltarexRf component, bool applySlotAllocation)
        {
            int bandwidth = component.Configuration.Bandwidth;
            int assign = GetAvailableSlot(bandwidth);

            //Handles errors or settings invalid when sensors are turned off . . .
            if (assign == -1)
            {
                return false;
            }

            // This is the absolute slot on the base that the sensors will be
            // placed into even in the case of bandwidths greater than 1 . . .
            int portNum = -1;
            int nShift = 0;
            while (portNum == -1)
            {
                // The smallest shift that makes (assign - nShift) divisible by 4 is assign % 4.
                // Example: assign 6 gives nShift 2, then index 1, and the sensor is written to
                // SlotAllocations[2][1] onward.
                if (((assign - nShift) % 4) == 0)
                {
                    portNum = nShift;
                }
                else
                {
                    nShift++;
                }
            }

            //Assign the sensors the index in the logical port list assuming
            //each port has 16 slots available for allocation
            int index = (assign - nShift) / 4;

            //Per the underlying API, the SLOT is only assigned once (at the first pairing)
            //After that the sensor should know it's designated slot number and will not reallocate itself
            //On subsequent runs, the sensor needs to reference this number correctly, so we retain the
            //slot allocations that are available on the sensor itself, and verify the correct allocation prior
            //to the run . . . 
            if (applySlotAllocation)
            {
                // Only with applySlotAllocation is Slots replaced. Otherwise the sensor keeps the
                // slots it already had, and only the runtime grid is updated.
                component.Slots = new int[bandwidth];

            }
            for (int i = 0; i < bandwidth; i++)
            {
                SlotAllocations[portNum + 4 * (index / 4)][index % 4 + i] = component.Properties.Sid;
                if (applySlotAllocation)
                {
                    //This is just the tracking system, not what is directly stored (what we store is the directly line # below)
                    component.Slots[i] = portNum + 4 * (index + i);
                }
            }

            //Assign the list of eleminated bandwidth options based on the bandwidth of this sensor being allocated...
            int[] list = BandwidthEliminationArray[bandwidth - 1];

            //Eliminate any invalid allocation options based on bandwidth, so as not to create a race condition with allocations before
            //and after other collisions occur . .
            for (int j = 0; j < list.Length; j++)
            {
                AllocationBandwidthOptions.Remove(list[j]);
            }

            return true;
        }

        public int GetAvailableSlot(int bandwidth)
        {
            //Linear search for space . . . 
            for (int i = 0; i < SlotAllocations.Length; i++)
            {
                for (int j = 0; j < SlotAllocations[i].Length; j++)
                {
                    if (SlotAllocations[i][j] == -1)
                    {
                        // Multi-slot sensors must start at an even column and fit inside the row,
                        // and every slot they cover must be free. Single-slot sensors take the
                        // first free cell.
                        if (bandwidth > 1)
                        {
                            bool legalbandwidth = false;
                            bool success = true;
                            if (((j % 2) == 0) && (j + bandwidth) <= SlotAllocations[i].Length)
                            {
                                legalbandwidth = true;
                            }
                            if (legalbandwidth)
                            {
                                for (int bwcounter = 0; bwcounter < bandwidth; bwcounter++)
                                {
                                    if (SlotAllocations[i][j + bwcounter] != -1)
                                    {
                                        success = false;
                                        break;
                                    }
                                }

                                if (success)
                                {
                                    // This returns the cell's flat position; -1 means no room anywhere.
                                    return FlatSlotPosition(i, j);
                                }
                            }
                        }
                        else
                        {
                            return FlatSlotPosition(i, j);
                        }
                    }
                }
            }

            //If there was no option then we return -1
            return -1;
        }

        /*Impl required by parent to inform of a datasource being ready for collection*/
        public async Task<bool> SetSensorAssignments()
        {
            ApiTrace.Message("Beginning sensor assignment for components...");

            Parallel.For(0, BaseCount, index =>
            {
                bool[] temp = new bool[16];
                int[] temp2 = new int[16];
                TaltarexUtils.SetDataGatheringConfiguration(true, true, false, false, true, temp, temp, temp, temp, temp2, ref mTaltarexComms[index], 1f);

                //This will stop itself once complete . . .
                ReadTaltarexFrames(null, RunMode.SensorAssignment, index).Wait();

                ApiTrace.Message("Sensor assignments complete");
                //We need to reset this variable before our sensor alloction process begins . . .
                TaltarexUtils.SetDataGatheringConfiguration(true, true, false, false, false, temp, temp, temp, temp, temp2, ref mTaltarexComms[index], 1f);

                //We just successfully assigned last known in-tact allocation . . . 
                LastValidSlotAllocation = SlotAllocations;
            });

            //await operation = we know all have returned . .
            return true;
        }

        #endregion

        #region Configuration
        //Overrides the default datasources configuration management
        internal override void SetConfiguration(DataSourceConfig config)
        {
            if (!(config is TaltarexDsConfig))
            {
                throw new PipelineException("Error, cannot assign a non-trign rf input config to this datasource...");
            }
            DsConfig = config;
            return;
        }

        internal override void ConfigureDatasource()
        {
            if (DsConfig == null)
            {
                throw new PipelineException("Error: No Input configuration has ben set...");
            }

            TaltarexDsConfig dsConfig = (DsConfig as TaltarexDsConfig);
            ledBrightnessPercent = dsConfig.LEDBrightness;

            //Set the stream system in order to calculate offsets for slot positional data collection
            bool dsDaq = dsConfig.DaqSet;
            bool dsFreq = dsConfig.FreqSet;
        }

        internal override void ConfigureComponents()
        {
            if (DatasourceState != EXCLUSIVE_STATE.NONE)
            {
                throw new InvalidConfigurationException("Base is currently active scanning or streaming. Configuration aborted.");
            }

            /*Prepare raw arrays for update function*/
            bool[] sv = new bool[16 * mTaltarexComms.Length];
            bool[] d0 = new bool[16 * mTaltarexComms.Length];
            bool[] d1 = new bool[16 * mTaltarexComms.Length];
            bool[] d2 = new bool[16 * mTaltarexComms.Length];
            int[] index = Enumerable.Repeat(1023, 16 * mTaltarexComms.Length).ToArray();

            //Ensure configuration on any loaded components has been completed . . .
            foreach (SensorTaltarexRf component in Components)
            {
                if (component.State == SelectionState.Allocated)
                {
                    if (component.Configuration == null)
                    {
                        throw new ComponentException("Error: No/Incorrect configuration applied to Taltarex RF sensor.");
                    }

                    if (component.Configuration.SampleMode == -1)
                    {
                        throw new ComponentException(
                            "Error: Incorrect configuration applied to Taltarex RF sensor.");
                    }
                    component.LoadConfiguration();
                }
            }

            /*Reset allocation bandwidth options*/
            AllocationBandwidthOptions = new List<int>();

            for (int base_cnt = 0; base_cnt < mTaltarexComms.Length; base_cnt++)
            {
                for (int i = 0; i < 4; i++)
                {
                    AllocationBandwidthOptions.Add(4);
                }

                for (int i = 0; i < 4; i++)
                {
                    AllocationBandwidthOptions.Add(3);
                }

                for (int i = 0; i < 8; i++)
                {
                    AllocationBandwidthOptions.Add(2);
                }

                for (int i = 0; i < 16; i++)
                {
                    AllocationBandwidthOptions.Add(1);
                }
            }

            /*If our allocations fail, then there is nothing we can do . .*/
            if (!AllocateSensors(true))
            {
                throw new InvalidConfigurationException("Configuration could not be loaded.");
            }

            /* The purpose of this section is determine if we actually need to
             * reassign the sensor table based on if the slot assignments have changed */
            bool temp = true;
            if (LastValidSlotAllocation == null)
            {
                temp = false;
            }
            else
            {
                for (int i = 0; i < LastValidSlotAllocation.Length; i++)
                {
                    for (int j = 0; j < LastValidSlotAllocation[i].Length; j++)
                    {
                        if (LastValidSlotAllocation[i][j] != SlotAllocations[i][j])
                        {
                            temp = false;
                        }
                    }
                }
            }

            if (!temp || Components.Count(sensor => sensor.Properties.BatteryPercent <= 0) > 0)
            {
                if (!SendAssignmentPacket())
                {
                    throw new InvalidConfigurationException("invalid config: failed to send assignment packet");
                }
                var verify = 10;
                int[] received = GetAssignmentPacket();
                int[] shouldHave = GetFlatSensorAssignmentArray();
                // The read-back is compared as a set, so only which values are present matters,
                // not where they are. It is retried up to 10 times, 500 ms apart, about 5 s in
                // all.
                while (!(new HashSet<int>(received)).SetEquals(shouldHave) && verify > 0)
                {
                    ApiTrace.Message("invalid config: assignment packet != flat sensor array (try #{0})", (11 - verify));
                    verify--;
                    Task.Delay(500).Wait();
                    received = GetAssignmentPacket();
                }
                if (verify == 0)
                {
                    throw new InvalidConfigurationException("GetAssignmentPacket failed.");
                }

                //The assignment may no be finished which is why the await situation must stand . .
                Task.Factory.StartNew(SetSensorAssignments).Wait();
            }
            else
            {
                ApiTrace.Message("Slot allocation identical to previous one . . . Skipping assignment step.");
            }

            /*Resets all harware casings stored in the HwManager */
            for (int i = 0; i < (BaseCount * 16); i++)
            {
                mHwManager.ClearConfiguration(i);
            }

            foreach (SensorTaltarexRf sensor in Components)
            {
                int slot = sensor.Slots[0];
                // The arrays hold 16 entries per base, and each base is sent its own block of 16.
                // Unused positions keep their defaults.
                int s = slot;

                d0[s] = sensor.Configuration.DigitalOutput0;
                d1[s] = sensor.Configuration.DigitalOutput1;
                d2[s] = sensor.Configuration.DigitalOutput2;
                sv[s] = sensor.Configuration.AnalogPowerControl;
                index[s] = sensor.Configuration.SampleMode;

                // Packets_per_Frame decides how many slots the sensor claims in the hardware
                // manager. false means one of those slots was already owned.
                if (!mHwManager.AddConfiguration(sensor.Id, slot, sensor.Configuration.Attributes["Packets_per_Frame"], sensor.Configuration.Attributes["Data_Size"]))
                {
                    //Should never throw this error since the new architecture is guarenteed unique skip/no-skip allocations...
                    throw new PipelineException("Error, cannot configure overlapping bandwidths...");
                }
            }

            for (int i = 0; i < mTaltarexComms.Length; i++)
            {
                if (!TaltarexUtils.SetDataGatheringConfiguration(true, true, false, false, false, sv.Skip(i * 16).Take(16).ToArray(), d0.Skip(i * 16).Take(16).ToArray(), d1.Skip(i * 16).Take(16).ToArray(), d2.Skip(i * 16).Take(16).ToArray(), index.Skip(i * 16).Take(16).ToArray(), ref mTaltarexComms[i], ledBrightnessPercent))
                {
                    throw new PipelineException("Failed to configure components...");
                }
            }

            // Flash and the cached last allocation are only rewritten when the allocation changed.
            // An unchanged grid leaves base memory untouched.
            if (!temp)
            {
                WritePairingInfo(); //Base information representing the component index number. . . .

                //Since this is a successful allocation we want to retain this last valid configuration since its a success
                //and we don't necessarily want to reallocate OR rerun the expensive part of the allocation (requires sensor 
                //to resend its allowcation information). We can save some time by never doing this unless necessary
                if (LastValidSlotAllocation == null)
                {
                    // The cache is allocated once with the grid's shape and then copied cell by
                    // cell, so it never aliases SlotAllocations.
                    LastValidSlotAllocation = new int[SlotAllocations.Length][];
                    for (int i = 0; i < SlotAllocations.Length; i++)
                    {
                        LastValidSlotAllocation[i] = new int[SlotAllocations[0].Length];
                    }
                }

                for (int i = 0; i < SlotAllocations.Length; i++)
                {
                    for (int j = 0; j < SlotAllocations[i].Length; j++)
                    {
                        LastValidSlotAllocation[i][j] = SlotAllocations[i][j];
                    }
                }
            }
        }

        //Resets internal hardware matrix present within the HwManager . . .
        //This is the last place where a user can still reference and access the configuration
        //when checking to see if a sensors save the component.Slot[0] config for purposes of live reassignment . . 
        internal override void UnconfigureComponents()
        {
            if (mHwManager == null) return;
            foreach (SensorTaltarexRf sensor in Components)
            {
                //We unload the handles entirely if removed from our mHwManager
                if (mHwManager.ClearConfiguration(sensor.Slots[0]))
                {
                    sensor.UnloadConfiguration();
                }
            }
        }
        #endregion

        #region Component
        /// <summary>
        /// Used to self-create TaltarexRf.SensorReal instances
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="fw"></param>
        /// <param name="sensorNumber"></param>
        /// <param name="pairNumber"></param>
        /// <returns></returns>
        private SensorTaltarexRf CreateComponent(int type, int id, string fw, int sensorNumber = -1, int pairNumber = -1)
        {

            // The Guid is built from (type, id), while callers in the scan path pass (sid, type).
            // The registry lookups below use this Guid.
            Guid sensorGuid = CreateSensorGUID(type, id);

            SensorTaltarexRf comp;

            switch (type)
            {
                case 0: //GENERIC_SENSOR_TYPE - Sample Type = Legacy type 0: General EMG
                    comp = new SensorStandardLegacy(sensorGuid);
                    ApiTrace.Message("Added Generic Sensor");
                    break;
                case 1: //BODY_SPRING_SENSOR_TYPE - Sample Type = Legacy type 1
                    comp = new SensorSpringContactLegacy(sensorGuid);
                    ApiTrace.Message("Added Spring Contact Body Sensor");
                    break;
                case 2: //SNAP_LEAD_SENSOR_TYPE - Sample Type = Legacy type 2
                    comp = new SensorSnapLeadLegacy(sensorGuid);
                    ApiTrace.Message("Added Snap Lead EMG Sensor");
                    break;
                case 3: //Taltarex_STANDARD_SENSOR_TYPE - Sample Tye = Legacy type 3: Taltarex/Lightwave/TaltarexMRIC
                    comp = new SensorStandardLegacy(sensorGuid);
                    ApiTrace.Message("Added Taltarex Standard Legacy Sensor");
                    break;
                case 4: // Taltarex FSR sensor - Sample Type = Legacy type 4: Foot switch/FSR
                    comp = new SensorFSRLegacy(sensorGuid);
                    ApiTrace.Message("Added FSR Adapter");
                    break;

                case 5: // EKG Biofeedback Module - Sample Type = Legacy type 5: (64 or 2000Hz)
                    comp = new SensorEKGLegacy(sensorGuid);
                    ApiTrace.Message("Added Taltarex EKG Biofeedback Sensor");
                    break;
                case 6: // LCM Legacy Sensor - Sample Type = Legacy type 6: Load cell
                    comp = new SensorLoadCellLegacy(sensorGuid);
                    ApiTrace.Message("Added Load Cell Adapter");
                    break;
                case 7: // Goniometers Legacy Sensor - Sample Type = Legacy type 7: Goniometers/Electrogoniometers
                    comp = new SensorGoniometerLegacy(sensorGuid);
                    ApiTrace.Message("Added Goniometer Adapter");
                    break;

                case 9: //MINI_SENSOR_SENSOR_TYPE - Sample Type = Legacy type 9: Taltarex Mini/Skinny
                    comp = new SensorMiniLegacy(sensorGuid);
                    ApiTrace.Message("Added Taltarex Mini Sensor");
                    break;
                case 10: // AN_RECTIFIER - Sample Type = Legacy type 10: Analog Input
                    comp = new SensorAnalogInputLegacy(sensorGuid);
                    ApiTrace.Message("Added Taltarex Analog Input Adapter");
                    break;
                case 11: //IM_SENSOR_SENSOR_TYPE - Sample Type = Legacy type 11: Mini implantable
                    comp = new SensorImLegacy(sensorGuid);
                    ApiTrace.Message("Added Taltarex Im Legacy Sensor");
                    break;
                case 12: //DR_SENSOR_TYPE 2xx Sensor - Digital Relay - Sample Type = Legacy type 12: 260
                    comp = new SensorDRLegacy(sensorGuid);
                    ApiTrace.Message("Added Taltarex DR Sensor");
                    break;
                case 13: // TriggerModule - Sample Type = Legacy type 13: Trigger Module (exists only for compatibility with Evrelix 210 and 310 systems)
                    comp = new SensorTriggerLegacy(sensorGuid);
                    ApiTrace.Message("Added Taltarex Trigger Adapter");
                    break;

                case 14: //TALTAREX_AVANTI = Sample Type = 14: Taltarex Avanti Enhanced sensor - 4 in - (1926 or 370Hz)
                    comp = new SensorTaltarexAvanti(sensorGuid);
                    ApiTrace.Message("Added Taltarex Avanti Sensor");
                    break;
                case 15: //TALTAREX_AVANTI_TEMPERATURE = Sample Type = 15: Taltarex Avanti Enhanced sensor - thermometer (15 or 50Hz)
                    comp = new SensorTaltarexTemperature(sensorGuid);
                    ApiTrace.Message("Added Taltarex Avanti Temperature Sensor");
                    break;
                case 16: //TALTAREX_QUATTRO Sample Type = 16: Taltarex Quattro Enhanced sensor - 4 in - (1926 or 370Hz)
                    comp = new SensorTaltarexQuattro(sensorGuid);
                    ApiTrace.Message("Added Taltarex Quattro Sensor");
                    break;

                case 17: //Sample Type = 17: Taltarex dEMG sensor (2000, 20, 1000, or 40Hz)
                    comp = new SensorTaltarexDEMG(sensorGuid);
                    ApiTrace.Message("Added Taltarex dEMG Sensor");
                    break;

                case 18: //TALTAREX_AVANTI_LEAD = Sample Type = 18 Taltarex Avanti Enhanced sensor - Snap lead - (671 or 640Hz)
                    comp = new SensorTaltarexAvantiSnapLead(sensorGuid);
                    ApiTrace.Message("Added Taltarex Avanti Snap Lead Sensor");
                    break;

                case 30: // Type30Sensor - Sample Type = Legacy type 30: Analog from EDF
                    comp = new SensorType30(sensorGuid);
                    ApiTrace.Message("Added Type30 Sensor");
                    break;
                //Make a new object after receiving a type identifier . . . ()
                default:
                    //We require a known type to initialize what type of sensor object to pass around
                    //This function should only be run after receiving such information . . . so as to avoid
                    //unknown pipeline breaks when changing physical components
                    comp = new SensorTaltarexRf(sensorGuid);
                    break;
            }

            /*Pass in paired number if we have one temporarily ready to be assigned via saved .dse file*/
            comp.PairNumber = pairNumber;
            // An explicit positive pair number wins. Otherwise it is taken, in order, from an
            // existing registry entry with the same Guid, then from the pairing record read from
            // base flash, then from the slot number.
            if (comp.PairNumber <= 0)
            {
                if (ComponentRegistry.ContainsKey(sensorGuid))
                {
                    //Inherit the same component designation number across invalidated sensors so as not to mess up file writes
                    //and sensor reassignment each respective run once it's been saved . . .
                    comp.PairNumber = Components.Where(i => i.Id == sensorGuid).First().PairNumber;
                }
                else if (PairingOrderMemory.ContainsKey(id))
                {
                    //Here we are in the case a component was legit paired, but something caused a mixup of the pairing numbers
                    //We fallback to the users pairing number set on the physical baseUnit and assure apis match the current pair ids

                    comp.PairNumber = PairingOrderMemory[id].PairingNumber;

                }
                else // Here is the INITIAL pairing case
                {
                    if (sensorNumber == -1
                    ) //This is the RESTORE pairing case where we never save an API only a numerical identifer in a properties file . . .
                    {
                        //Here we need to solve for slot number from pairing number
                        comp.PairNumber = (sensorNumber / 4) + (4 * (sensorNumber % 4)) + 1;
                    }
                    else
                    {
                        //Here the number passed in is the initial pairing number (the sensor will be saved with the API only as a number after this . . .
                        comp.PairNumber = sensorNumber + 1; //Pairing numbers are in terms of 1-64. . .
                    }
                }
            }

            //Inside the function above we request a sensor slot be allocted (i.e. sensorNumber not = -1). When we have this case, we want to set that
            //sensor slot in the underlying slotallocation array since the sensor loaded is done via scan with either a save number or a slot number
            //as a passed in sensorNumber . . .
            if (sensorNumber > -1)
            {
                // The row is the base's row block plus sensorNumber % 4 and the column is
                // (sensorNumber % 16) / 4, matching the flat layout used by GetAvailableSlot.
                if (SlotAllocations[(sensorNumber / 16) * 4 + sensorNumber % 4][(sensorNumber % 16) / 4] != -1)
                {
                    //We MUST assure the slot allocations match what is saved . .
                    AllocateSensor(comp, false); //False - don't change it
                }

                //We allow the Components[0] to have the 0 based index value of the slot . .
                //This is not the case if we never ran AllocateSensor sicne that method will only
                //resassign if we don't have the 0 based sensorNumber previously assigned . .
                comp.Slots[0] = sensorNumber;
            }
            else
            {
                //We just hold the 0 based number of the PairNumber otherwise . basically same thing . .
                comp.Slots[0] = comp.PairNumber - 1;
            }

            ApiTrace.Message("sensor with pairing number {0} picked up in scan", comp.PairNumber);

            TaltarexProperties properties = comp.Properties;
            if (properties == null)
            {
                throw new ComponentException("Error, Component has no properties set up.");
            }

            properties.Fw = fw;
            properties.Type = type;
            properties.Sid = id;

            return comp;
        }

        public Guid CreateSensorGUID(int sid, int type)
        {
            // The 32-bit second argument is split into two 16-bit halves, low half first with
            // BitConverter on a little-endian platform. They become the 2nd and 3rd Guid fields,
            // the first argument becomes the first field, and the last 8 bytes are always zero.
            byte[] shtarr = BitConverter.GetBytes(type);
            short one = BitConverter.ToInt16(shtarr, 0);
            short two = BitConverter.ToInt16(shtarr, 2);

            Guid g = new Guid(sid, one, two, new byte[8]);
            return g;
        }

        internal override bool AddPhysicalComponent(Component component)
        {
            int ptype = 31;
            int sensor = -1;
            string fw = "";

            // Perform the sensorScan connection first, then on success create and error handle the components . . .
            return (PairSensor(ref ptype, ref sensor, ref fw));
        }

        public bool AddVirtualComponent(Component component)
        {
            return base.AddPhysicalComponent(component);
        }

        internal override async Task<bool> EnableSelectedComponent(Component component)
        {
            // An invalid component is removed and a new pairing is started with its Id, because
            // invalid components are never placed in an allocation.
            if (component.State == SelectionState.Invalid) //Components are added in the available state _ready_ to stream
            {
                //We have to recreate the component entirely to clear the saved settings for the component now that it is disabled...
                //This is because while a component is invalid, it will not be properly assigned to an allocation by the base
                return RemovePhysicalComponent(component) && AddPhysicalComponent(new SensorTaltarexRf(component.Id));
            }
            else if (component.State == SelectionState.Available)
            {
                component.State = SelectionState.Allocated;
                return true;
            }
            else if (component.State == SelectionState.Allocated)
            {
                ApiTrace.Message("Error, component is already allocated");
                return false;
            }
            throw new ComponentException("Error, could not select/deselect component.");
        }

        internal override async Task<bool> DisableSelectedComponent(Component component)
        {

            if (component.State == SelectionState.Allocated)
            {
                component.State = SelectionState.Available;

                //Re-run assignments
                AllocateSensors(false); // This is needed to mirror sensor enable
                return true;
            }
            else if (component.State == SelectionState.Available)
            {
                //Component is currently available but unselected. This function is ONLY called on live USB re-assignment.
                //We force an invalid state to redo sensor pairing
                SensorTaltarexRf temp = new SensorTaltarexRf(component.Id);
                temp.State = SelectionState.Invalid;
                RemovePhysicalComponent(component);

                //Re-run assignments
                AllocateSensors(false); // This is needed to mirror sensor enable
                return true;
            }
            else if (component.State == SelectionState.Invalid)
            {
                ApiTrace.Message("Error, cannot disable an invalid component");
            }
            return false;
        }

        //Sensor hot plugging ~Tested and working
        /// <summary>
        /// Implements the Taltarex RF specific pairing process for a 'SensorTaltarexRf' object.
        /// </summary>
        /// <returns></returns>
        /// <param name="stype"></param>
        /// <param name="id"></param>
        /// <param name="firmware"></param>
        private bool PairSensor(ref int stype, ref int id, ref String firmware)
        {
            int type, count;
            var buf = new byte[128];

            stype = 31; //Initial, undefined sensor type == 31 (0b0011111)
            /*If their is no room to add a sensor in the, then return false*/
            int avail = GetAvailableSlot(1);
            if (avail == -1)
            {
                throw new InvalidConfigurationException("No available slots remaining.");
            }
            // Each base owns 16 consecutive available-slot positions. The quotient picks the base,
            // and the remainder is the slot sent in the pair request.
            int baseNumber = (int)Math.Floor((avail / 16.0f)); //Used for Base communication . .
            avail %= 16;

            mTaltarexComms[baseNumber].Open();
            // retrieves the base units address, so that the sensor knows which base unit to pair with (pair request).
            // It sends request to select the paired sensor to that base units address, and request sensor pairing using the
            // supplied pair mode. This must be completed before the sensor will go into search mode
            if (!(mTaltarexComms[baseNumber].PairRequest(avail)))
            {
                ApiTrace.Message("Failed to send pair request, Error");
                mRun = false;
                mTaltarexComms[baseNumber].Flush();
                mTaltarexComms[baseNumber].Close();
                return false;
            }
            if (mTaltarexComms[baseNumber].ReadFrame(out type, out count, buf) != 0)
            {
                ApiTrace.Message("No pair request reply received!, Error");
                mRun = false;
                mTaltarexComms[baseNumber].Flush();
                mTaltarexComms[baseNumber].Close();
                return false;
            }
            if (type != 0xa1)
            {
                ApiTrace.Message("Pair request reply not received, Error");
                mRun = false;
                mTaltarexComms[baseNumber].Flush();
                mTaltarexComms[baseNumber].Close();
                return false;
            }

            /*We are now awaiting sensor confirmation . . . base unit is wating to initiate pairing */

            /*Begin a timer until timeout*/
            Stopwatch st = new Stopwatch();
            st.Start();
            // The base is polled for a pair reply for up to 120000 ms (two minutes). Frames other
            // than 0xa3 or 0xa7 are ignored.
            while (st.ElapsedMilliseconds <= 120000)
            {
                if (mTaltarexComms[baseNumber].ReadFrame(out type, out count, buf) == 0)
                {
                    if (type == 0xa3 || type == 0xa7)
                    {
                        /* buf[0] is pair number.
                         * Sensor id is bytes 1-3 and is used herein for sensor tracking.
                         * Bytes 4 and 5 are module firmware. */
                        var pairnum = buf[0];
                        id = buf[1];
                        id = id << 8;
                        id = id + buf[2];
                        id = id << 8;
                        id = id + buf[3];
                        firmware = $"{buf[4]:x2}-{buf[5]:x2}";

                        stype = buf[6];
                        mRun = false;

                        mTaltarexComms[baseNumber].Stop();
                        mTaltarexComms[baseNumber].Flush();
                        mTaltarexComms[baseNumber].Close();

                        SensorTaltarexRf newComponent = CreateComponent(stype, id, firmware, avail, LastSensorTransientPairNumber);
                        // The base implementation is called directly, because this class's
                        // AddPhysicalComponent override would start a new pairing.
                        base.AddPhysicalComponent(newComponent);
                        LastSensorTransientPairNumber = -1;

                        ApiTrace.Message(
                            $"Paired sensor number {avail} with firmware {buf[4]:x2}-{buf[5]:x2} (SID-{id:0000}) type {stype:00}");

                        //Wait another 2 seconds after we pair the sensor to run a monitor (2 seconds of runtime, otherwise it's too
                        //short to gather information from ALL the sensors available . . . Particularly (dr1) cases . . .
                        bool[] temp = new bool[16];
                        int[] temp2 = new int[16];
                        TaltarexUtils.SetDataGatheringConfiguration(true, true, false, false, true, temp, temp, temp, temp, temp2, ref mTaltarexComms[baseNumber], 1f);
                        // PostPairMonitor makes the monitor loop stop after mPostPairScanTime
                        // seconds instead of the full information scan time. It must be cleared
                        // again so later scans run the full duration.
                        PostPairMonitor = true;
                        ReadTaltarexFrames(null, RunMode.MonitorSingle, baseNumber).Wait();
                        TaltarexUtils.SetDataGatheringConfiguration(true, true, false, false, false, temp, temp, temp, temp, temp2, ref mTaltarexComms[baseNumber], 1f);
                        PostPairMonitor = false;

                        //We need to assure that our component picks up the current slots in playe
                        AllocateSensor(newComponent, true); //True makes sure our componentt picks up its new save/set slot 0 . . .
                        return true;
                    }
                }
                ApiTrace.Message("Awaiting sensor pair request. . .");

            }

            //At this point we have timeout out pairing . .
            LastSensorTransientPairNumber = -1;

            /*If here we timed out*/
            if (!mTaltarexComms[baseNumber].Abort())
            {
                ApiTrace.Message("Failed to send abort request ,Error");
                mRun = false;
                mTaltarexComms[baseNumber].Flush();
                mTaltarexComms[baseNumber].Close();
                return false;
            }
            if (mTaltarexComms[baseNumber].ReadFrame(out type, out count, buf) != 0)
            {
                ApiTrace.Message("No abort request reply received! ,Error");
                mRun = false;
                mTaltarexComms[baseNumber].Flush();
                mTaltarexComms[baseNumber].Close();
                return false;
            }
            if (type != 0xa5)
            {
                ApiTrace.Message("Abort request reply not received ,Error");
                mRun = false;
                mTaltarexComms[baseNumber].Flush();
                mTaltarexComms[baseNumber].Close();
                return false;
            }

            mTaltarexComms[baseNumber].Flush();
            mTaltarexComms[baseNumber].Close();

            return false;
        }


        internal override async Task Destroy()
        {
            await Task.Run(() =>
            {
                // Entries are removed one by one from the concurrent registry while it is
                // enumerated. ConcurrentDictionary permits this.
                foreach (KeyValuePair<Guid, Component> c in ComponentRegistry)
                {
                    ComponentRegistry.TryRemove(c.Key, out Component comp);
                }
            });
        }

        //Sensor alloication no longer matches by back port number but by physical sensor allocation derived from a pairing number
        //in the properties file that represents the 'slot' a sensor used when it was successfully paired.
        //The pairing number is retained in rom.
        //If we want to reassign things based on our logical representation, we need to communicate with the
        //base to find which sensors have which pairing numbers and cross-reference from the combination
        //i.e. on bootup there are no saves, so the first step would be to pull current pairing numbers and reassign
        public Guid GetSensorGuidBySlot(int slot)
        {
            foreach (SensorTaltarexRf sensor in Components)
            {
                // Only a sensor's first slot is matched, so the other slots of a multi-slot sensor
                // return ErrorGuid.
                if (sensor.Slots[0] == slot)
                {
                    return sensor.Id;
                }
            }
            return ErrorGuid;
        }

        private void ProcessFrame(int baseOffset, bool droppedFrame, byte[] buf)
        {
            TaltarexTrigger trigger = ((TaltarexDsConfig)DsConfig).Trigger;

            // The low nibble of byte 3 is the slot within a base, and each base owns 16
            // consecutive hardware slots. Example: base 1, nibble 3 gives slot 19.
            var vc = 16 * baseOffset + (buf[3] & 0x0f); /* adjusted for multi base setups */

            Guid currentSensorGuid = mHwManager.GetPhysicalSensor(vc);

            //Indicates a sensor may be dead or a collision has occured in the allocation . .
            if (currentSensorGuid == ErrorGuid)
            {
                return;
            }

            //The pipeline manager has stopped listening for this guid but is still receiving data...
            if (!IsComponentSelected(currentSensorGuid))
            {
                return;
            }

            // The frame number is the first two bytes, big-endian. The ushort cast keeps it in 0
            // to 65535.
            ushort framenumber = (ushort)(buf[0] << 8);
            framenumber += buf[1];


            if (!CheckForSelfTestPass(currentSensorGuid, baseOffset, buf))
            {
                ApiTrace.Message("SelfTestFailed");
                droppedFrame = true;
            }


            if (droppedFrame)
            {
                GetSensorProperties(currentSensorGuid).DroppedFrames++;
            }
            // With a start trigger configured, samples are discarded until the base has reported
            // the start trigger. startFlag is latched on the first frame after that.
            if (trigger.StartTrig == true)
            {
                //if start hasn't been detected then ignore sensor packets
                if (trigger.Status.startTrigReceived)
                {
                    if (!trigger.Status.startFlag)
                    {
                        trigger.Status.startFlag = true;
                    }
                }
                else
                {
                    return;
                }
            }

            //Add the data and if the packet is full, we pass the packet onto the next queue . .
            if (mHwManager.AddData(vc, framenumber, droppedFrame, trigger.Status.startTime, trigger.Status.startFrame,
                trigger.Status.stopTime, trigger.Status.stopFrame, buf))
            {
                mOutputQueue.Add(mHwManager.GetData(vc));
            }
        }

        private TaltarexProperties GetSensorProperties(Guid sensorId)
        {
            return ((ComponentRegistry[sensorId] as SensorTaltarexRf).Properties);
        }

        /*This list mirrors SensorSelfTest.cs*/
        private bool CheckForSelfTestPass(Guid sensorId, int baseOffset, byte[] buf)
        {
            // A 52-byte repeating 00 00 FF FF pattern. A run of 40 or more matching bytes anywhere
            // after byte 4 marks the frame as self-test output rather than sensor data.
            var triggerseq = new byte[] {
                                    0x00, 0x00, 0xff, 0xff, 0x00, 0x00, 0xff, 0xff, 0x00, 0x00, 0xff, 0xff,
                                    0x00, 0x00, 0xff, 0xff, 0x00, 0x00, 0xff, 0xff, 0x00, 0x00, 0xff, 0xff,
                                    0x00, 0x00, 0xff, 0xff, 0x00, 0x00, 0xff, 0xff, 0x00, 0x00, 0xff, 0xff,
                                    0x00, 0x00, 0xff, 0xff, 0x00, 0x00, 0xff, 0xff, 0x00, 0x00, 0xff, 0xff,
                                    0x00, 0x00, 0xff, 0xff
                            };
            /* Search for the "trigger" pattern */
            var trigseqoffset = -1;
            var trigcount = 0;

            /* skip the frame count, sample count, and */
            /* module/ch_id*/
            var bufloc = 4;

            /* see if we have a full match, not quite 16bit wise*/
            while (bufloc < buf.Length && (trigseqoffset < triggerseq.Length))
            {
                /* Find a match for the start of the pattern */
                if (trigseqoffset == -1)
                {
                    trigseqoffset = 0;
                    while (bufloc < buf.Length)
                    {
                        if (buf[bufloc] == triggerseq[trigseqoffset])
                            break;
                        bufloc++;
                    }
                }
                else if (trigseqoffset > -1)
                {
                    /* trigseqoffset > -1 so we are in the middle of a match;
                     * just confirm we still have a match in subsequent
                     * bytes of pattern.  */
                    var matchcount = 0;
                    while ((trigseqoffset < triggerseq.Length) &&
                           (bufloc < buf.Length))
                    {
                        if (buf[bufloc] != triggerseq[trigseqoffset])
                        {
                            trigseqoffset = -1;
                            break;
                        }
                        trigseqoffset++;
                        bufloc++;
                        matchcount++;
                    }

                    // trigcount keeps the longest run seen. A run that breaks restarts the search
                    // from the byte that failed to match.
                    trigcount = Math.Max(trigcount, matchcount);
                }
            }

            /* A match of 40 or more bytes is treated as the self test sequence */
            if (trigcount >= 40)
            {
                GetSensorProperties(sensorId).SelfTestPassed = false;
                return (false);
            }

            // The result is written to the sensor's properties on every frame, so SelfTestPassed
            // always reflects the latest frame.
            GetSensorProperties(sensorId).SelfTestPassed = true;
            return (true);
        }

        private void ProcessDroppedFrames(int baseOffset, int count, byte[] buf, int[] lastFrame)
        {
            ushort framenumber = (ushort)(buf[0] << 8);
            /*This Left Shift is done on an unsigned short_. Since extended ASCII table can't support a 16 bit value,
             * it needs to be casted to unsigned short prior to the shift in order to actually be an unsigned short = 16 bit number if declared earlier as a short/if implicitly
			 * declared without a cast, it's super annoying, but it will ignore anything that it's not expecting as a value and adjustment, cut down to only values it supports...
			 * THE ASSIGMENT CASTING ISSUE DIDN'T SEEM TO BE THE CASE HERE*/
            framenumber += buf[1];
            var bf = (ushort)(buf[2] << 8);
            bf |= buf[3];
            // Bit s of the 16-bit mask marks slot s as having dropped this frame, scanning from
            // the least significant bit. Example: 0x0005 marks slots 0 and 2.
            for (var s = 0; s < 16; s++)
            {
                if ((bf & 1) != 0)
                { /* mark dropped frame*/
                    /*adjusting so processFrameRF won't do sillyness */
                    buf[3] = (byte)s;
                    buf[4] = 0; /* force dropped frame for data integrity */
                    lastFrame[s] = framenumber;

                    //Don't waste time aggergating data that we don't need on this platform
                    if (s < mNumSensors)
                        ProcessFrame(baseOffset, true, buf);
                }
                bf >>= 1;
            }
        }

        //Called when usb frame stalls occur
        private void ProcessDroppedUsbFrames(int baseOffset, int count, int latestFrame, int[] lastFrame)
        {
            bool uprint = false;
            // Only bytes 0, 1 and 3 are filled (frame number and slot). ProcessFrame reads no
            // sample data for frames flagged as dropped beyond what the builder does with a zero
            // buffer.
            var buf = new byte[4];

            // -1 means no USB count has been seen yet in this run, so there is no gap to fill.
            if (latestFrame == -1)
            {
                return;
            }

            // Counts come from two bytes and cannot exceed 65535. This guard keeps the wrap loop
            // below from spinning forever on a value it can never reach.
            if (count > 65535)
                return;


            /* Check for missing packets due to stalled usb frames*/
            for (var sensors = 0; sensors < 16; sensors++)
            {
                // Any frame numbers missing between a slot's last seen frame and the current USB
                // count are replayed as dropped frames, so each builder receives a contiguous
                // sequence. Arithmetic wraps at 65536: last 65534 and count 1 synthesises 65535
                // and 0.
                while (((lastFrame[sensors] + 1) % 65536) != count)
                {
                    uprint = true;
                    var frame = (ushort)lastFrame[sensors];
                    frame++;
                    buf[0] = (byte)(frame >> 8);
                    buf[1] = (byte)frame;
                    buf[3] = (byte)sensors;
                    ProcessFrame(baseOffset, true, buf);
                    lastFrame[sensors] = (lastFrame[sensors] + 1) % 65536;
                }
            }
            if (uprint) ApiTrace.Message("USB communication stalled by another driver.");
        }


        private void ProcessFrameTypeBattery(int baseOffset, int type, int count, byte[] buf)
        {
            foreach (SensorTaltarexRf c in Components)
            {
                if (ContainComponent(c.Id) && c.Slots[0] / 16 == baseOffset)
                {
                    TaltarexProperties states = GetSensorProperties(c.Id);
                    float batteryPercentage = -1.0f;
                    float voltage = -1.0f;

                    // The battery frame carries one byte per slot starting at buf[4]. A multi-slot
                    // sensor takes the first of its slots that reads above zero percent. If none
                    // does, the last slot's value is kept.
                    for (var i = 0; i < c.Slots.Length; i++)
                    {
                        voltage = CalculateBatteryVoltage(buf[4 + c.Slots[i] % 16]);
                        batteryPercentage = CalculateBatteryPercent(voltage);

                        if (batteryPercentage > 0)
                            break; //As long as we have a positive value we have the highest configuration for bandwidth settings that exist . . .
                    }
                    states.BatteryVoltage = voltage;
                    states.BatteryPercent = batteryPercentage;
                    // A percentage under 0.05 marks the sensor as out of range or off and reports
                    // it lost.
                    SensorAlive(c);
                }
            }
        }

        /// <summary>
        /// This is for a 10-bit reading on a 5 V scale. Example: 820 gives 5 * 820 / 1024, about
        /// 4.004 V.
        /// </summary>
        public float CalculateBatteryVoltage(ushort tenBitReading) => (5.0f * tenBitReading) / 1024.0f;

        /// <summary>
        /// This is for an 8-bit reading on a 5 V scale. Example: 200 gives 5 * 200 / 256, about
        /// 3.906 V, which is about 79 percent.
        /// </summary>
        public float CalculateBatteryVoltage(byte byteReading) => (5.0f * byteReading) / 256.0f;

        public float CalculateBatteryPercent(byte byteReading)
        {
            var voltage = CalculateBatteryVoltage(byteReading);
            return CalculateBatteryPercent(voltage);
        }

        public float CalculateBatteryPercent(float voltage)
        {
            // This reduces to (voltage - MIN) / DIF, a linear scale from 3.3 V = 0 to 4.0625 V =
            // 1. Example: 4.0039 V gives 0.7039 / 0.7625, about 0.92. Values above the maximum are
            // capped at 1, but values below 3.3 V come out negative and are not clamped.
            float value = (BATTERY_VOLTAGE_DIF - (BATTERY_VOLTAGE_MAX - voltage)) / BATTERY_VOLTAGE_DIF;
            if (value >= 1)
            {
                return 1;
            }
            return value;
        }

        private void TriggerStart(byte[] buf)
        {
            TaltarexTrigger trigger = ((TaltarexDsConfig)DsConfig).Trigger;

            ushort temp;

            /*This Left Shift is done on an unsigned short_. Since extended ASCII table can't support a 16 bit value,
             * it needs to be casted to unsigned short prior to the shift in order to actually be an unsigned short = 16 bit number if declared earlier as a short/if implicitly
			 * declared without a cast, it's super annoying, but it will ignore anything that it's not expecting as a value and adjustment, cut down to only values it supports...
			 * THE ASSIGMENT CASTING ISSUE DIDN'T SEEM TO BE THE CASE HERE*/
            temp = (ushort)(buf[0] << 8);
            // The start frame is in bytes 0 and 1 and the start time in bytes 2 and 3, both
            // big-endian.
            temp += buf[1];
            trigger.Status.startFrame = temp;
            temp = (ushort)(buf[2] << 8);
            temp += buf[3];
            trigger.Status.startTime = temp;

            trigger.Status.startTrigReceived = true;
            FOUND_START_TRIGGER = true;
        }

        private void TriggerStop(byte[] buf)
        {
            var baseId = buf[3]; //Irellevent unless temp frames are printed . .

            TaltarexTrigger trigger = ((TaltarexDsConfig)DsConfig).Trigger;

            /*This Left Shift is done on an unsigned short_. Since extended ASCII table can't support a 16 bit value,
             * it needs to be casted to unsigned short prior to the shift in order to actually be an unsigned short = 16 bit number if declared earlier as a short/if implicitly
			 * declared without a cast, it's super annoying, but it will ignore anything that it's not expecting as a value and adjustment, cut down to only values it supports...
			 * THE ASSIGMENT CASTING ISSUE DIDN'T SEEM TO BE THE CASE HERE*/
            if (trigger.Status.stopTrig)
            {
                int temp;

                // The stop trigger's frame and time are each two bytes, big-endian. They are only
                // recorded when a stop trigger was requested for this run.
                temp = buf[0] << 8;
                temp += buf[1];
                trigger.Status.stopFrame = temp;
                temp = buf[2] << 8;
                temp += buf[3];
                trigger.Status.stopTime = temp;

                trigger.Status.stopTrigReceived = true;
                FOUND_STOP_TRIGGER = true;
            }
        }

        /*Info returns an array of length numSensors where each element is a sid number (representing the slot)*/
        public int[][] GetLogicalConfigurationArray()
        {
            return LastValidSlotAllocation;
        }

        public int[] GetFlatConfigurationArray()
        {
            if (LastValidSlotAllocation == null)
            {
                return null;
            }
            // This uses the same flattening as GetFlatSensorArray, but over the last valid
            // allocation. null means no allocation has been configured yet.
            int[] ret = new int[(LastValidSlotAllocation.Length * LastValidSlotAllocation[0].Length)];
            for (int i = 0; i < LastValidSlotAllocation.Length; i++)  //Basically another for-each layer added in
            {
                for (int j = 0; j < LastValidSlotAllocation[0].Length; j++)
                {
                    ret[FlatSlotPosition(i, j)] = LastValidSlotAllocation[i][j];
                }
            }
            return ret;
        }
        public void EnablePairingNumberOverwrite()
        {
            ALLOW_MEMORY_OVERWRITE_PAIRING_INFO = true;
        }

        public void DisablePairingNumberOverwrite()
        {
            ALLOW_MEMORY_OVERWRITE_PAIRING_INFO = false;
        }

        #region Pairing Memory System

        internal void ReadAPIInfo()
        {

        }

        public bool ALLOW_MEMORY_OVERWRITE_PAIRING_INFO = true;

        //Any sector that is enabled will save this in the last segments byte index
        //Represents the number of paired sensors in that base unit . . .
        internal volatile List<SegmentMemory> PairingSectorMemory = new List<SegmentMemory>();
        private List<byte[]> ManufacturingSegmentData = new List<byte[]>();
        private List<bool> ManufacturingSegmentRead = new List<bool>();

        //Holds all the entries I retrive when reading memory from the unit . .
        //See PairignInfoEntrty for list of details for each entry
        internal Dictionary<int, PairingInfoEntry> PairingOrderMemory = new Dictionary<int, PairingInfoEntry>();

        //Read entire base memory at some point and load to class object holding lists and dictionaries such as PairingMemorySystem . .
        internal void ReadPairingInfo()
        {
            for (int i = 0; i < mTaltarexComms.Length; i++)
            {

                //Build a manufacturing segment grid for each base
                if (i >= ManufacturingSegmentData.Count)
                {
                    ManufacturingSegmentData.Add(new byte[32]);
                    ManufacturingSegmentRead.Add(false);
                }

                if (!ManufacturingSegmentRead[i])
                {
                    var temp0 = new byte[32];
                    mTaltarexComms[i].ReadFlash(0, temp0);
                    ManufacturingSegmentData[i] = temp0;
                    ManufacturingSegmentRead[i] = true;
                }

                //Read the rest of the memory and assign sensors to allocations . . .
                for (int j = 1; j <= 20; j++)
                {
                    bool segmentIsFull = false; //Default to false . .
                    var readdata = new byte[32];
                    mTaltarexComms[i].ReadFlash(j, readdata);

                    SegmentMemory sM = new SegmentMemory(i, j, readdata);
                    for (int k = 0; k < readdata.Length; k += 4)
                    {

                        var byt1 = readdata[k];
                        var byt2 = readdata[k + 1];
                        var byt3 = readdata[k + 2];
                        var byt4 = readdata[k + 3];

                        //1020 = 255 * 4 = FF FF FF FF
                        //0 = 00 00 00 00
                        if ((byt1 + byt2 + byt3 + byt4) == 1020 || (byt1 + byt2 + byt3 + byt4) == 0)
                        {
                            //Here we save the indecies . . .
                            //We want to save the java friendly index, and we assume we are at the end of the array . .
                            sM.EndIndex = k;
                            segmentIsFull = true;
                            break;
                        }

                        // This is the inverse of GetPairingMemoryEntry: a 24-bit big-endian sid,
                        // then the high nibble, with bits 3-2 above it, plus 1 as the pairing
                        // number and bits 1-0 plus 1 as the bandwidth. Example: 01 23 45 51 gives
                        // sid 0x012345, pn 6, bw 2; 01 23 45 55 gives pn 22, bw 2.
                        int sid = (byt1 << 16) + (byt2 << 8) + byt3; //sid is the most signifigant component
                        int pn = (int)(byt4 >> 4) + ((byt4 >> 2 & 0x03) << 4) + 1; //First 4 bits and bits 3-2 held here
                        // Shifting left by 6 inside a byte cast drops all but the low 2 bits, and
                        // shifting back leaves only them. Example: 0x51 becomes 0x40, then 0x01,
                        // so bw = 2.
                        int bw = (byte)((byte)(byt4 << 6) >> 6) + 1; //Last 2 bits held here

                        try
                        {
                            // Dictionary.Add throws on a sid that is already present. A sid stored
                            // twice in flash is treated as corruption: the whole base flash is
                            // erased and the exception stops construction.
                            PairingOrderMemory.Add(sid, new PairingInfoEntry(pn, bw, j, k) { BaseIndex = i });
                        }
                        catch
                        {
                            //fix memory on this unit . . .
                            mTaltarexComms[i].EraseFlash();
                            throw new BaseMemoryCorruptException("Detected corrupted base memory. The memory has been erased.");
                        }
                    }

                    if (!segmentIsFull)
                    {
                        sM.Full = true;
                    }
                    PairingSectorMemory.Add(sM);

                    //A segment that still has room is the last save region for this base
                    //We don't need to continue past it, so we just break the logic so as to avoid indexing bugs. . .
                    if (segmentIsFull) break;
                }
            }
        }

        //We have to read memory regardless just to see if the sensor itself has been paired . .
        internal void ReadModeInfo()
        {

        }

        internal void WritePairingInfo()
        {
            int[] temptable = GetFlatSensorArray();
            int segment_counter = 1;
            for (int base_number = 0; base_number < mTaltarexComms.Length; base_number++)
            {
                foreach (SensorTaltarexRf sensor in Components)
                {
                    int sid = sensor.Properties.Sid;

                    //If the sensor is alraedy saved, we assure the sensor was saved where we intended it to be
                    if (PairingOrderMemory.ContainsKey(sid))
                    {
                        //If we can't overwrite, then we do a negtative check. . .
                        if (ALLOW_MEMORY_OVERWRITE_PAIRING_INFO)
                        {
                            PairingInfoEntry entry = PairingOrderMemory[sid];
                            if (entry.PairingNumber <= 0)
                            {
                                // Pairing numbers are 1-based, so slot index 0 becomes pairing
                                // number 1.
                                int traceHelp = sensor.Slots[0] + 1;
                                ApiTrace.Message("Invalid pair number found for sensor {0} . . . Setting it to reflect its slot number {1}.", sensor.Id, traceHelp);
                                sensor.PairNumber = traceHelp;
                            }
                            /*REMAP
                             1) Used to override the pairing numbers changing without a reload of the config
                             2) Adjust our SensorTaltarex.PairNumber to reflect an invalid (live, but not streamble) sensor*/
                            if (entry.PairingNumber <= 0 ||
                                temptable[entry.PairingNumber - 1] != sensor.PairNumber ||
                                entry.Bandwidth != sensor.Configuration.Bandwidth)
                            {
                                foreach (SegmentMemory mem in PairingSectorMemory)
                                {
                                    if (mem.BaseIndex == entry.BaseIndex && mem.Segment == entry.SegmentNumber)
                                    {
                                        var data = GetPairingMemoryEntry(sid, sensor.PairNumber, sensor.Configuration.Bandwidth);
                                        mem.Data[entry.IndexNumber] = data[0];
                                        mem.Data[entry.IndexNumber + 1] = data[1];
                                        mem.Data[entry.IndexNumber + 2] = data[2];
                                        mem.Data[entry.IndexNumber + 3] = data[3];
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        bool success = false;
                        var data = GetPairingMemoryEntry(sid, sensor.PairNumber, sensor.Configuration.Bandwidth);

                        foreach (SegmentMemory mem in PairingSectorMemory)
                        {
                            if (!mem.Full)
                            {
                                //Sometimes entry indecies get overwritten by 3 bytes 
                                if ((mem.EndIndex + 4) > 32)
                                {
                                    mem.Full = true;
                                    break;
                                }

                                PairingOrderMemory.Add(sid, new PairingInfoEntry(sensor.PairNumber, sensor.Configuration.Bandwidth, mem.Segment, mem.EndIndex) { BaseIndex = mem.BaseIndex });
                                mem.Data[mem.EndIndex] = data[0];
                                mem.Data[mem.EndIndex + 1] = data[1];
                                mem.Data[mem.EndIndex + 2] = data[2];
                                mem.Data[mem.EndIndex + 3] = data[3];
                                mem.EndIndex += 4;
                                success = true;
                                break;
                            }
                        }
                        //Here we know for sure we have to create a new segment
                        if (!success)
                        {
                            int segment;
                            // While fewer than 20 segments are tracked, the next number after the
                            // count is used. At 20, segment_counter walks from 1 and the existing
                            // segment with that number is replaced in the list below.
                            if (PairingSectorMemory.Count != 20)
                            {
                                //1-20
                                segment = PairingSectorMemory.Count + 1;
                            }
                            else
                            {
                                segment = segment_counter++;
                            }

                            SegmentMemory temp = new SegmentMemory(base_number, segment, new byte[32]);
                            temp.Data[0] = data[0];
                            temp.Data[1] = data[1];
                            temp.Data[2] = data[2];
                            temp.Data[3] = data[3];
                            temp.EndIndex += 4;
                            PairingOrderMemory.Add(sid, new PairingInfoEntry(sensor.PairNumber, sensor.Configuration.Bandwidth, temp.Segment, 0) { BaseIndex = base_number });
                            SegmentMemory mem = PairingSectorMemory.Where(segMem => segMem.Segment == segment).DefaultIfEmpty(null).FirstOrDefault();
                            //If we can't overwrite, then we there was a failed pair attempt
                            if (mem != null)
                                PairingSectorMemory.Remove(mem);
                            PairingSectorMemory.Add(temp);
                        }
                    }
                }
            }

            //Erase all flash
            foreach (BaseComms t in mTaltarexComms)
            {
                t.EraseFlash();
            }
            //Write flash - partition to a more reasonable code-mouthful
            bool retry = false;
            foreach (SegmentMemory mem in PairingSectorMemory)
            {
                if (mTaltarexComms[mem.BaseIndex].WriteFlash(mem.Segment, mem.Data) != BaseComms.SEND_COMMAND_RESULT.SUCCESS)
                {
                    retry = true;
                }
            }

            // After any failed write, the in-memory tables are rebuilt from what the flash now
            // holds. If that read finds duplicates, the flash is erased again and the error is
            // reported as a write failure.
            if (retry)
            {
                try
                {
                    //Reinit our structures
                    PairingOrderMemory = new Dictionary<int, PairingInfoEntry>();
                    ReadPairingInfo();
                }
                catch (BaseMemoryCorruptException)
                {
                    throw new BaseMemoryCorruptException("Flash writing failure produced corrupted memory segment.");
                }
            }
        }

        //Reallocation can cause problems here because it is possible that we save our sensors incorrectly (or lose what was previously saved)
        //If a sensor is in the dead indexes, it means we did not receive an updated asignment in the 'slot' we thought we would receive it . . .
        private byte[] GetPairingMemoryEntry(int sid, int pairingNumber, int bandwidth)
        {
            byte[] bytes = BitConverter.GetBytes(sid); // 2(+) bytes represents sid

            //pairing number is ranged 1-64, so we shift to make it effectively zerobased
            byte[] temp = BitConverter.GetBytes(pairingNumber - 1); //3rd byte is start of pairing number
            byte[] temp1 = BitConverter.GetBytes(bandwidth - 1); //4th byte is start of bandwidth //Bw is saved between 1-36

            // The last byte packs the low 4 bits of (pairingNumber - 1) in the high nibble, its
            // 2 bits above them in bits 3-2, and (bandwidth - 1), 0 to 3, in bits 1-0. Pairing
            // numbers 1 to 64 and bandwidths 1 to 4 round-trip. Example: sid 0x012345, pairing
            // number 6, bandwidth 2 gives 01 23 45 51; pairing number 22 gives 01 23 45 55.
            byte last = (byte)((byte)(temp[0] << 4) + ((temp[0] >> 4) << 2) + temp1[0]);  //4th 8 bits represents 4 bits of pairing, 2 more bits of pairing, then 2 bits bw
            //high       high    low     
            return new byte[] { bytes[2], bytes[1], bytes[0], last };
        }

        #endregion

        #region Hardware Manager

        //Maps the physical base slots to the sensors occupying them and builds their data frames
        internal class TaltarexHwManager
        {
            private Guid[] HardwareSensors;
            private readonly Dictionary<Guid, int[]> mPairOrder;
            private readonly Dictionary<Guid, int> mDataLength;
            private readonly Dictionary<Guid, RfFrameBuilder> mRawFrames;
            private readonly List<int> usedSlots;
            private List<int[]> mBandwidthOptions;

            /// <summary>
            /// Every hardware slot starts owned by ErrorGuid, which ProcessFrame treats as no
            /// sensor.
            /// </summary>
            public TaltarexHwManager(int baseNum)
            {
                HardwareSensors = new Guid[16 * baseNum];
                mPairOrder = new Dictionary<Guid, int[]>();
                mDataLength = new Dictionary<Guid, int>();
                mRawFrames = new Dictionary<Guid, RfFrameBuilder>();
                usedSlots = new List<int>();
                InitBandwidths();
                for (int i = 0; i < HardwareSensors.Length; i++)
                {
                    HardwareSensors[i] = ErrorGuid;
                }
            }

            //Prints the slot owners in rows of four
            internal void PrintAllocationMatrix()
            {
                // Rows are flushed when the next row begins, so the final row of four is never
                // printed.
                string row = "";
                for (int i = 0; i < HardwareSensors.Length; i++)
                {
                    if (i % 4 == 0)
                    {
                        ApiTrace.Message(row);
                        ApiTrace.Message("");
                        row = "";
                    }
                    row = row + HardwareSensors[i].ToString() + " ";
                }
            }

            public Guid GetPhysicalSensor(int slot)
            {
                return HardwareSensors[slot];
            }

            public bool ReinitializeRFFRameBuilders()
            {
                foreach (KeyValuePair<Guid, RfFrameBuilder> builder in mRawFrames)
                {
                    builder.Value.Init();
                }
                return true;
            }

            //Slot groups a sensor may occupy for bandwidths of 2, 3 and 4
            public void InitBandwidths()
            {
                // Each group lists the slots a sensor of bandwidth 2, 3 or 4 spans. They step by
                // 4, the same stride as the slot grid.
                mBandwidthOptions = new List<int[]>();
                mBandwidthOptions.Add(new int[] { 0, 4 });
                mBandwidthOptions.Add(new int[] { 1, 5 });
                mBandwidthOptions.Add(new int[] { 2, 6 });
                mBandwidthOptions.Add(new int[] { 3, 7 });
                mBandwidthOptions.Add(new int[] { 8, 12 });
                mBandwidthOptions.Add(new int[] { 9, 13 });
                mBandwidthOptions.Add(new int[] { 10, 14 });
                mBandwidthOptions.Add(new int[] { 11, 15 });
                mBandwidthOptions.Add(new int[] { 0, 4, 8 });
                mBandwidthOptions.Add(new int[] { 1, 5, 9 });
                mBandwidthOptions.Add(new int[] { 2, 6, 10 });
                mBandwidthOptions.Add(new int[] { 3, 7, 11 });
                mBandwidthOptions.Add(new int[] { 0, 4, 8, 12 });
                mBandwidthOptions.Add(new int[] { 1, 5, 9, 13 });
                mBandwidthOptions.Add(new int[] { 2, 6, 10, 14 });
                mBandwidthOptions.Add(new int[] { 3, 7, 11, 15 });
            }

            public bool ClearConfiguration(int sensorNum)
            {
                // With nothing registered, false is returned. UnconfigureComponents then keeps the
                // sensor's configuration loaded.
                if (mPairOrder == null || mPairOrder.Count == 0)
                {
                    return false;
                }

                Guid sensorId = HardwareSensors[sensorNum];
                if (!mPairOrder.ContainsKey(sensorId) || !mDataLength.ContainsKey(sensorId) || !mRawFrames.ContainsKey(sensorId))
                {
                    // A slot whose owner is not fully registered counts as already cleared.
                    return true;
                }

                int[] occupiedSlots = mPairOrder[sensorId];
                if (!mPairOrder.Remove(sensorId))
                {
                    return false;
                }
                if (!mDataLength.Remove(sensorId))
                {
                    return false;
                }
                if (!mRawFrames.Remove(sensorId))
                {
                    return false;
                }

                //Free every slot the sensor was spread over
                foreach (int slot in occupiedSlots)
                {
                    HardwareSensors[slot] = ErrorGuid;
                    usedSlots.Remove(slot);
                }
                return true;
            }

            public bool AddConfiguration(Guid id, int sensorNum, int packetPerFrame, int dataSize)
            {
                // A one-slot sensor claims exactly its own slot. Wider sensors claim every slot of
                // the fixed group (stride 4 within a base) that contains their first slot.
                if (packetPerFrame == 1)
                {
                    HardwareSensors[sensorNum] = id;
                    if (!usedSlots.Contains(sensorNum))
                    {
                        usedSlots.Add(sensorNum);
                    }
                    RegisterSensor(id, new int[] { sensorNum }, packetPerFrame, dataSize);
                    return true;
                }

                //Claim every slot of the group that holds the sensor's first slot
                int offset = sensorNum - sensorNum % 16;
                foreach (int[] option in mBandwidthOptions.Where(option => option.Length == packetPerFrame))
                {
                    if (option.Contains(sensorNum % 16))
                    {
                        foreach (int optionSlot in option)
                        {
                            int slot = optionSlot + offset;
                            HardwareSensors[slot] = id;
                            // A slot already held by another sensor makes the call return false.
                            // Slots set earlier in the same group keep this id.
                            if (!usedSlots.Contains(slot))
                            {
                                usedSlots.Add(slot);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }

                foreach (int[] option in mBandwidthOptions)
                {
                    if (option.Length == packetPerFrame && option.Contains(sensorNum % 16))
                    {
                        RegisterSensor(HardwareSensors[sensorNum], option.Select(s => s + offset).ToArray(), packetPerFrame, dataSize);
                        break;
                    }
                }
                return true;
            }

            private void RegisterSensor(Guid key, int[] slots, int packetPerFrame, int dataSize)
            {
                mPairOrder[key] = slots;
                mDataLength[key] = dataSize;
                mRawFrames[key] = new RfFrameBuilder(packetPerFrame, dataSize, key);
            }

            public void MapSensor(int sensorToMap, Guid destinationSensor)
            {
                HardwareSensors[sensorToMap] = destinationSensor;
            }

            public bool AddData(int hwSensor, int frameNum, bool droppedFrame, int startSample, int startFrame, int stopSample, int stopFrame, byte[] data)
            {
                Guid sensorId = HardwareSensors[hwSensor];
                // This is the position of this slot within the sensor's group, which tells the
                // builder where the packet belongs in the frame. For a slot not in the group,
                // IndexOf gives -1.
                int position = Array.IndexOf(mPairOrder[sensorId], hwSensor);
                RfFrameBuilder builder = mRawFrames[sensorId];
                // The builder is initialised lazily on the first packet after creation or after
                // ReinitializeRFFRameBuilders, using that packet's frame number and the trigger
                // times.
                if (builder.NeedsInit)
                {
                    builder.Init(startSample, startFrame, stopSample, stopFrame, frameNum);
                }
                return builder.AddFrameData(data, position, droppedFrame);
            }

            public TaltarexFrame GetData(int hwSensor)
            {
                Guid sensorId = HardwareSensors[hwSensor];
                return mRawFrames[sensorId].GetTaltarexFrame();
            }
        }

        #endregion

        #endregion
    }
}
