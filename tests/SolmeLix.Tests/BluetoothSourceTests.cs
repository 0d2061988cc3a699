using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE;
using SolmeLix.Channels.Transform;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Configurations;
using SolmeLix.Configurations.Component;
using SolmeLix.Configurations.DataSource;
using SolmeLix.Contracts;
using SolmeLix.Events;
using SolmeLix.EvrelixDevices;
using SolmeLix.Frames;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using SolmeLix.Utils.TaltarexBt;
using Xunit;

namespace SolmeLix.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, and these all write the "" registration
    /// of the shared PortableIoc.Instance.
    /// </summary>
    [CollectionDefinition("Bluetooth")]
    public class BluetoothCollection
    {
    }

    /// <summary>
    /// The Bluetooth source on the stand-in BLE adapter. Each test has its own adapter, so the
    /// sources of earlier tests, still subscribed to their adapter, never see its sensors.
    /// </summary>
    [Collection("Bluetooth")]
    public class BluetoothSourceTests
    {
        /// <summary>
        /// StartCollection selects this mode; SampleModeMissingFromTheTableIsRefused checks that a
        /// refused mode leaves it selected.
        /// </summary>
        const string OrientationMode = "EMG RMS + Orientation";
        readonly Adapter mAdapter = new Adapter();
        readonly Pipeline mPipeline;
        readonly ITaltarexBtManager mManager;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own adapter, pipeline
        /// and registration.
        /// </summary>
        public BluetoothSourceTests()
        {
            // As the app does before arming: EMG streaming, registered under "".
            PortableIoc.Instance.Register(x => new TaltarexBTConfig { EOS = EmgOrSimulate.Emg }, "");
            mPipeline = TestPipelines.Register(new EvrelixBtDevice(mAdapter));
            mManager = mPipeline.TaltarexBtManager;
        }

        [Fact]
        public async Task CollectionRunsFromScanToStop()
        {
            // Properties report this raw battery value as 7800f; only QueryBatteryComponentAsync
            // turns a raw value into volts.
            var sensor = new StandInBtSensor(mAdapter, type: "14", serial: "SN-1401", model: "EMG-14", firmware: "1.4.2", batteryRaw: 7800);
            var added = new List<Component>();
            ComponentScanCompletedEventArgs scan = null;
            // Subscribed before Scan so that events raised during the scan are recorded.
            mManager.ComponentAdded += (s, e) => added.Add(e.Component);
            mManager.ComponentScanComplete += (s, e) => scan = e;

            Assert.True(await mPipeline.Scan());
            // The scan result holds exactly this one sensor, and it must be the same object
            // ComponentAdded announced last.
            var comp = Assert.IsType<SensorTaltarexBtType14>(Assert.Single(scan.ComponentDictionary.Values));
            Assert.Same(comp, added.Last());
            var p = comp.Properties;
            Assert.Equal(("SN-1401", "EMG-14", "1.4.2", "14", 7800f), (p.SerialNumber, p.ModelName, p.FirmwareRevision, p.SensorType, p.Vbatt));

            var data = await StartCollection(sensor, comp);
            Assert.Equal(new byte[] { 2 }, sensor.Sensor(0x0b).Writes.Last());

            // RMS 1000 and 1500, then a quaternion turned 90 degrees about z (w = z = 0.7071) with accuracy 8192.
            int half = (int)(Math.Sqrt(0.5) * (1 << 30));
            // Each pair is (value, bit width): 16-bit RMS, four 32-bit quaternion components in w,
            // x, y, z order with 1 << 30 as 1.0, then 16-bit accuracy. Here half is 759250124.
            var payload = new[] { 1000L, 1500L }.Select(rms => StandInBtSensor.Payload((rms, 16), (half, 32), (0, 32), (0, 32), (half, 32), (8192, 16))).ToArray();
            // Frame numbers 1 and 2 are consecutive, so neither sample is marked lost.
            Assert.True(sensor.Send(StandInBtSensor.Frame(1, payload[0]), StandInBtSensor.Frame(2, payload[1])));

            // Both frames arrive as one chunk of four outputs: one raw RMS channel, then pitch,
            // roll and yaw, with two samples each.
            Assert.True(data.TryTake(out var chunk, 5000));
            Assert.Equal(4, chunk.Length);
            // The RMS channel widens its 16 bits to 32 and scales sqrt(counts) * 3.3 V / 65535 by the GPIO-2 gain of 300.
            Assert.Equal(new[] { 1000.0, 1500.0 }.Select(r => Math.Sqrt(r * 65536) * 3.3 / 65535 / 300), chunk[0].Data, new Tolerance(1e-12));
            // A turn about z alone leaves pitch and roll at zero and puts the whole 90 degrees
            // into yaw.
            Assert.Equal(new[] { 0.0, 0.0 }, chunk[1].Data, new Tolerance(1e-6));
            Assert.Equal(new[] { 0.0, 0.0 }, chunk[2].Data, new Tolerance(1e-6));
            Assert.Equal(new[] { 90.0, 90.0 }, chunk[3].Data, new Tolerance(1e-6));
            Assert.All(chunk, c => Assert.Equal(new[] { false, false }, c.IsLostData));

            // Subscribed before Stop so that a completion raised during Stop is not missed.
            // TrySetResult ignores repeat raises.
            var complete = new TaskCompletionSource<bool>();
            mPipeline.CollectionComplete += (s, e) => complete.TrySetResult(true);
            Assert.True(await mPipeline.Stop());
            // WaitAsync throws TimeoutException after 5 s, so a missing CollectionComplete fails
            // the test instead of hanging it.
            Assert.True(await complete.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            // Stopping ends with the same byte 0 that IdleComponentAsync writes to the mode
            // characteristic.
            Assert.Equal(new byte[] { 0 }, sensor.Mode.Writes.Last());
            Assert.Equal(Pipeline.ProcessState.Armed, mPipeline.CurrentState);
        }

        [Fact]
        public async Task BadChecksumAndSkippedFrameNumberComeOutAsLostData()
        {
            var sensor = new StandInBtSensor(mAdapter);
            var comp = await ScanOne();
            var data = await StartCollection(sensor, comp);
            var payload = StandInBtSensor.Payload((1000, 16), (1 << 30, 32), (0, 32), (0, 32), (0, 32), (0, 16));

            // Frame 2 has a bad checksum, frame 3 never arrives.
            Assert.True(sensor.Send(StandInBtSensor.Frame(1, payload), StandInBtSensor.Frame(2, payload, badChecksum: true),
                StandInBtSensor.Frame(4, payload)));

            // Each chunk carries two frame slots: frames 1 and 2 in the first chunk, the gap for 3
            // and frame 4 in the second.
            Assert.True(data.TryTake(out var first, 5000));
            Assert.True(data.TryTake(out var second, 5000));
            Assert.Equal(new[] { false, true, true, false }, first[0].IsLostData.Concat(second[0].IsLostData));
            // Lost slots hold 0, while received RMS values are positive.
            Assert.Equal(new[] { 1, 0, 0, 1 }, first[0].Data.Concat(second[0].Data).Select(Math.Sign));
            await mPipeline.Stop();
        }

        [Fact]
        public async Task SensorLostDuringARunLeavesTheOtherCollecting()
        {
            var kept = new StandInBtSensor(mAdapter, serial: "SN0001");
            var dropped = new StandInBtSensor(mAdapter, serial: "SN0002");
            Assert.True(await mPipeline.Scan());
            // false sorts before true, so kept comes first and its four outputs lead every chunk.
            var comps = mManager.Components.OrderBy(c => c.Id != kept.Id).ToArray();
            // StartCollection waits only for kept's start command, so the next line waits for
            // dropped's own command.
            var data = await StartCollection(kept, comps);
            Assert.True(StandInBtSensor.WaitForWrite(dropped.Mode, new byte[] { 0x01 }));
            var payload = StandInBtSensor.Payload((1000, 16), (1 << 30, 32), (0, 32), (0, 32), (0, 32), (0, 16));
            Assert.True(kept.Send(StandInBtSensor.Frame(1, payload), StandInBtSensor.Frame(2, payload)));
            Assert.True(dropped.Send(StandInBtSensor.Frame(1, payload), StandInBtSensor.Frame(2, payload)));
            Assert.True(data.TryTake(out var both, 5000));

            // Dropped mid-run. kept continues with frames 3 and 4, so its numbering shows no gap.
            mAdapter.DropPeripheral(dropped.Peripheral);
            Assert.True(kept.Send(StandInBtSensor.Frame(3, payload), StandInBtSensor.Frame(4, payload)));

            Assert.True(data.TryTake(out var after, 5000));
            // Same payload, so kept's values must match those from before the drop.
            Assert.Equal(both[0].Data, after[0].Data);
            Assert.All(after.Take(4), c => Assert.Equal(new[] { false, false }, c.IsLostData));
            // Frames of a sensor gone from the registry are not parsed: its slots stay empty.
            Assert.All(after.Skip(4), c => Assert.Empty(c.Data));
            Assert.True(await mPipeline.Stop());
        }

        [Fact]
        public async Task SensorCommandsWriteWhatTheSensorIsSent()
        {
            var sensor = new StandInBtSensor(mAdapter, batteryRaw: 7800);
            var comp = await ScanOne();

            Assert.True(await mManager.IdentifyComponentAsync(comp));
            Assert.Equal(new byte[] { 0x03 }, sensor.Mode.Writes.Last());
            Assert.True(await mManager.IdleComponentAsync(comp));
            Assert.Equal(new byte[] { 0x00 }, sensor.Mode.Writes.Last());
            // (raw - 3000) / 1200 volts
            Assert.Equal(4.0f, await mManager.QueryBatteryComponentAsync(comp));

            Assert.True(await mManager.SelectComponentAsync(comp));
            Assert.True(await mManager.DeselectComponentAsync(comp));
            // Deselecting returns the sensor to Available. A second deselect has nothing to undo
            // and returns false.
            Assert.Equal(SelectionState.Available, comp.State);
            Assert.False(await mManager.DeselectComponentAsync(comp));

            // Disconnecting writes 0xFE, then removes the sensor from both the manager and the
            // adapter's connected devices.
            Assert.True(await mManager.DisconnectComponentAsync(comp));
            Assert.Equal(new byte[] { 0xFE }, sensor.Mode.Writes.Last());
            Assert.Empty(mManager.Components);
            Assert.Empty(mAdapter.ConnectedDevices);
        }

        [Fact]
        public async Task DroppedPeripheralIsReportedLost()
        {
            var sensor = new StandInBtSensor(mAdapter);
            var comp = await ScanOne();
            Component lost = null;
            mManager.ComponentLost += (s, e) => lost = e.Component;

            // The asserts follow with no wait, so the loss must be reported before DropPeripheral
            // returns.
            mAdapter.DropPeripheral(sensor.Peripheral);

            Assert.Same(comp, lost);
            Assert.Equal(SelectionState.Invalid, comp.State);
            Assert.Empty(mManager.Components);
        }

        [Fact]
        public async Task DeviceIdFilterKeepsOnlyMatchingSensors()
        {
            var wanted = new StandInBtSensor(mAdapter, id: Guid.Parse("0000aaaa-0000-0000-0000-000000000001"));
            new StandInBtSensor(mAdapter, id: Guid.Parse("0000bbbb-0000-0000-0000-000000000002"));
            new StandInBtSensor(mAdapter, name: "Other Strap");
            // Set before the scan. The id containing "aaaa" is the only one expected to match.
            mManager.AddDeviceIDFilter("aaaa");

            var comp = await ScanOne();

            Assert.Equal(wanted.Id, comp.Id);
            // Filtered-out sensors are not even connected.
            Assert.Equal(wanted.Id, Assert.Single(mAdapter.ConnectedDevices).Id);
        }

        [Fact]
        public void SampleModeMissingFromTheTableIsRefused()
        {
            var config = new SensorTaltarexBtType14(Guid.NewGuid(), "Taltarex Sensor").Configuration;
            Assert.True(config.SelectSampleMode(OrientationMode));

            // A mode missing from the table returns false and keeps the earlier selection.
            Assert.False(config.SelectSampleMode("EMG, 2KHz"));
            Assert.Equal(OrientationMode, config.SampleKeyString);
        }

        [Fact]
        public async Task SensorWhoseModelCannotBeReadLeavesTheOthersListed()
        {
            // The ids put the unreadable sensor first in the registry.
            var unreadable = new StandInBtSensor(mAdapter, serial: "SN0001", id: Guid.Parse("00000000-0000-0000-0000-000000000001"));
            // The standard model number characteristic (0x2A24), made unreadable, so reading this
            // sensor's model fails.
            unreadable.Peripheral.AddCharacteristic(StandInBtSensor.InfoService, Guid.Parse("00002a24-0000-1000-8000-00805f9b34fb"), new byte[0], canRead: false);
            var kept = new StandInBtSensor(mAdapter, serial: "SN0002", id: Guid.Parse("00000000-0000-0000-0000-000000000002"));

            // The scan must still succeed and list only the readable sensor.
            var comp = await ScanOne();

            Assert.Equal((kept.Id, "SN0002"), (comp.Id, comp.Properties.SerialNumber));
        }

        async Task<SensorTaltarexBt> ScanOne()
        {
            Assert.True(await mPipeline.Scan());
            // Fails unless the scan found exactly one sensor.
            return Assert.Single(mManager.Components);
        }

        /// <summary>
        /// Selects each sensor in the orientation mode with GPIO 2, arms the pipeline with the
        /// transforms MainActivity.GenerateTransforms builds for them (pitch/roll/yaw shown), starts
        /// and waits for the start command to reach the given sensor. Returns the chunks
        /// CollectionDataReady raises.
        /// </summary>
        async Task<BlockingCollection<TransformData[]>> StartCollection(StandInBtSensor sensor, params SensorTaltarexBt[] comps)
        {
            foreach (var comp in comps)
            {
                Assert.True(await mManager.SelectComponentAsync(comp));
                Assert.Equal(SelectionState.Allocated, comp.State);
                Assert.True(comp.Configuration.SelectSampleMode(OrientationMode));
                Assert.True(comp.Configuration.SetGPIO(2));
            }
            // NumberOfSensors must equal the number of sensors selected above.
            Assert.True(mPipeline.ApplyInputConfigurations(new BTDsConfig { NumberOfSensors = comps.Length }));

            var tm = mPipeline.TransformManager;
            // Each sensor gives Count - 5 raw outputs plus 3 angles, so Count - 2. With six
            // channels that is 1 + 3 = 4.
            var outConfig = new OutputConfig { NumChannels = comps.Sum(c => c.BtChannels.Count - 2) };
            // o runs on across sensors, so each sensor's outputs follow those of the sensor before
            // it.
            int o = 0;
            foreach (var comp in comps)
            {
                var chans = comp.BtChannels;
                // Of the last five channels, four feed the orientation transform and the fifth
                // goes to no transform.
                int raw = chans.Count - 5;
                var rawData = new TransformRawData(raw, raw);
                tm.AddTransform(rawData);
                for (int j = 0; j < raw; j++)
                {
                    var tc = new ChannelTransform(chans[j].FrameInterval, chans[j].SamplesPerFrame, chans[j].Unit);
                    tm.AddInputChannel(rawData, chans[j]);
                    tm.AddOutputChannel(rawData, tc);
                    outConfig.MapOutputChannel(o++, tc);
                }
                var orientation = new TransformOrientationData(4, 3);
                tm.AddTransform(orientation);
                for (int j = 0; j < 4; j++)
                    tm.AddInputChannel(orientation, chans[raw + j]);
                for (int j = 0; j < 3; j++)
                {
                    // The angles keep the timing of the quaternion inputs but are output in
                    // degrees.
                    var tc = new ChannelTransform(chans[raw + j].FrameInterval, chans[raw + j].SamplesPerFrame, Units.DEGS);
                    tm.AddOutputChannel(orientation, tc);
                    outConfig.MapOutputChannel(o++, tc);
                }
            }
            Assert.True(mPipeline.ApplyOutputConfigurations(outConfig));
            // No run-time limit, so the run ends only on Stop.
            mPipeline.RunTime = double.MaxValue;

            var data = new BlockingCollection<TransformData[]>();
            // Subscribed before Start. BlockingCollection lets callers wait on chunks with a
            // timeout.
            mPipeline.CollectionDataReady += (s, e) => data.Add(e.Data);
            Assert.True(await mPipeline.Start());
            Assert.True(StandInBtSensor.WaitForWrite(sensor.Mode, new byte[] { 0x01 }));
            return data;
        }

        sealed class Tolerance : IEqualityComparer<double>
        {
            readonly double mTolerance;
            public Tolerance(double tolerance) { mTolerance = tolerance; }
            /// <summary>
            /// Not transitive, which is enough for element-by-element Assert.Equal.
            /// </summary>
            public bool Equals(double x, double y) { return Math.Abs(x - y) <= mTolerance; }
            /// <summary>
            /// A constant hash keeps values that compare equal within the tolerance from landing in
            /// different buckets.
            /// </summary>
            public int GetHashCode(double obj) { return 0; }
        }

        [Fact]
        public void DataFramesAreSamplesAgainOnceTheFaultLogIsTurnedOff()
        {
            foreach (var sensor in new SensorTaltarexBt[] { new SensorTaltarexBtType14(Guid.NewGuid(), "Taltarex Sensor"), new SensorTaltarexBtType30(Guid.NewGuid(), "Taltarex Sensor") })
            {
                var config = sensor.Configuration;
                Assert.True(config.SelectSampleMode("EMG, 1KHz"));
                // Turning the fault log on and back off must leave frames parsed as samples again.
                config.SetFaultLogConfiguration(BTCompConfig.ExportEnabled.One, BTCompConfig.EraseAtPowerDown.Zero);
                sensor.LoadConfiguration();
                config.SetFaultLogConfiguration(BTCompConfig.ExportEnabled.Zero, BTCompConfig.EraseAtPowerDown.Zero);
                sensor.LoadConfiguration();

                // Fifteen 16-bit big-endian samples: 0x90, k reads as 0x9000 + k.
                var payload = Enumerable.Range(0, 15).SelectMany(k => new[] { (byte)0x90, (byte)k }).ToArray();
                var frame = StandInBtSensor.Frame(1, payload);
                sensor.ParseFrames(new BtFrame(frame.Length, 1, sensor.Id, 0, payload, frame, frame[frame.Length - 1], false));
                Assert.Equal(Enumerable.Range(0, 15).Select(k => (double)(0x9000 + k)), sensor.BtChannels[0].Samples);
            }
        }

        [Fact]
        public async Task AnalogSampleRateAbove255IsSentAndParsedWhole()
        {
            var sensor = new StandInBtSensor(mAdapter, frameInterval: 22500);
            var comp = await ScanOne();
            Assert.True(await mManager.SelectComponentAsync(comp));
            var config = comp.Configuration;
            Assert.True(config.SelectSampleMode("EMG, 1KHz"));
            Assert.True(config.SetFrameInterval(22500));
            // 300 samples per frame is too large for one byte.
            Assert.True(config.SetAnalogChanConfiguration(BTCompConfig.AnalogChannel.Ana1, 300, 2, BTCompConfig.Multiplex.One, BTCompConfig.OperationType.None, 0, 0));
            Assert.True(mPipeline.ApplyInputConfigurations(new BTDsConfig { NumberOfSensors = 1 }));
            Assert.Equal(300, comp.BtChannels[0].SamplesPerFrame);

            var raw = new TransformRawData(1, 1);
            var output = new ChannelTransform(comp.BtChannels[0].FrameInterval, 300, comp.BtChannels[0].Unit);
            mPipeline.TransformManager.AddTransform(raw);
            mPipeline.TransformManager.AddInputChannel(raw, comp.BtChannels[0]);
            mPipeline.TransformManager.AddOutputChannel(raw, output);
            var outConfig = new OutputConfig { NumChannels = 1 };
            outConfig.MapOutputChannel(0, output);
            Assert.True(mPipeline.ApplyOutputConfigurations(outConfig));
            mPipeline.RunTime = double.MaxValue;
            Assert.True(await mPipeline.Start());
            Assert.True(StandInBtSensor.WaitForWrite(sensor.Mode, new byte[] { 0x01 }));
            // 300 is 0x012C, sent low byte first as 0x2C 0x01. A single byte would carry only 0x2C
            // (44).
            Assert.Equal(new byte[] { 0x2C, 0x01 }, sensor.Sensor(0x05).Writes.Last().Take(2));
            Assert.True(await mPipeline.Stop());
        }
    }
}
