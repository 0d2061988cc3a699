using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolmeLix.Channels.Transform;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Components.TaltarexRf.Legacy;
using SolmeLix.Configurations;
using SolmeLix.Configurations.DataSource;
using SolmeLix.DataSources;
using SolmeLix.EvrelixDevices;
using SolmeLix.Exceptions;
using SolmeLix.Frames;
using SolmeLix.Transforms;
using SolmeLix.Utils.Taltarex;
using Xunit;

namespace SolmeLix.Tests
{
    [Collection("RF")]
    public class RfSourceTests
    {
        /// <summary>One 60-byte packet of mode 44: 29 EMG samples then one skin-check sample, 16 bits big-endian.</summary>
        static byte[] Packet(int frame)
        {
            return Enumerable.Range(0, 30).SelectMany(k => new[] { (byte)0x80, (byte)(frame * 30 + k) }).ToArray();
        }

        static double Millivolts(int raw)
        {
            return (raw - 32768) * 3.3 / 65535 / 300 * 1000;
        }

        [Fact]
        public async Task CollectsFromPairedSensorsThroughTheBaseStation()
        {
            using var station = new RfBaseStation();
            station.ToPair.Enqueue((0x010203, 14));
            station.ToPair.Enqueue((0x040506, 16));
            var pipeline = TestPipelines.Register(new EvrelixTaltarexDevice());
            Assert.Equal("18", pipeline.DataSourceInfo[0]["Base ID"]);
            Assert.Equal("01-02 | 03-04 | 05-06 | 07-08 | 09-0A", pipeline.DataSourceInfo[0]["Firmware Version"]);

            var rf = pipeline.TaltarexRfManager;
            Assert.True(rf.AddTaltarexComponent(3));
            Assert.True(rf.AddTaltarexComponent(4));
            Assert.True(await pipeline.Scan());
            Assert.Equal(new[] { typeof(SensorTaltarexAvanti), typeof(SensorTaltarexQuattro) }, rf.Components.Select(c => c.GetType()));
            var sensor = rf.Components[0];
            Assert.Equal(new object[] { 0x010203, "28-10", 3 }, new object[] { sensor.Properties.Sid, sensor.Properties.Fw, sensor.PairNumber });
            Assert.True(await rf.SelectComponentAsync(sensor));

            Assert.True(sensor.Configuration.SelectSampleMode("EMG raw (2148 Hz), skin check (74 Hz), +/-22mv, 20-450Hz"));
            var dsConfig = new TaltarexDsConfig();
            Assert.True(pipeline.ApplyInputConfigurations(dsConfig));
            Assert.Equal(new[] { 0x01, 0x02, 0x03, 0x20 }, station.Flash[1].Take(4).Select(b => (int)b));

            var raw = new TransformRawData(2, 2);
            var outConfig = new OutputConfig { NumChannels = 2 };
            pipeline.TransformManager.AddTransform(raw);
            for (int i = 0; i < 2; i++)
            {
                var input = sensor.TaltarexChannels[i];
                var output = new ChannelTransform(input.FrameInterval, input.SamplesPerFrame, input.Unit);
                pipeline.TransformManager.AddInputChannel(raw, input);
                pipeline.TransformManager.AddOutputChannel(raw, output);
                outConfig.MapOutputChannel(i, output);
            }
            Assert.True(pipeline.ApplyOutputConfigurations(outConfig));

            station.Stream = Enumerable.Range(0, 4).SelectMany(f => RfBaseStation.DataFrame(f, 0, Packet(f))).ToArray();
            station.Usb.ReadWaitMs = 1000;
            var data = new List<TransformData[]>();
            var twoChunks = new TaskCompletionSource<bool>();
            var complete = new TaskCompletionSource<bool>();
            pipeline.CollectionDataReady += (s, e) => { data.Add(e.Data); if (data.Count == 2) twoChunks.TrySetResult(true); };
            pipeline.CollectionComplete += (s, e) => complete.TrySetResult(true);
            pipeline.RunTime = 10;
            Assert.True(await pipeline.Start());
            Assert.True(await twoChunks.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.True(await pipeline.Stop());
            Assert.True(await complete.Task.WaitAsync(TimeSpan.FromSeconds(5)));

            var emg = data.SelectMany(d => d[0].Data).ToList();
            var skin = data.SelectMany(d => d[1].Data).ToList();
            Assert.Equal(Enumerable.Range(0, 4).SelectMany(f => Enumerable.Range(0, 29).Select(k => Millivolts(0x8000 + f * 30 + k))), emg, new Close());
            Assert.Equal(Enumerable.Range(0, 4).Select(f => Millivolts(0x8000 + f * 30 + 29)), skin, new Close());
        }

        [Fact]
        public void CreatingTheSourceWithNoBaseFails()
        {
            Assert.Throws<BaseDetectionFailedException>(() => TestPipelines.Register(new EvrelixTaltarexDevice()));
        }

        [Fact]
        public async Task ReaderResynchronisesOnABrokenFrame()
        {
            using var station = new RfBaseStation();
            station.MonitorExtra = new byte[] { 0x09, 0x03, 0xAA, 0xBB, 0xCC, 0x77, 0x15 }
                .Concat(RfBaseStation.BatteryFrame()).Concat(RfBaseStation.InfoFrame(0x0A0B0C, 18, 2)).ToArray();
            var source = new TaltarexRfDataSource(new[] { new BaseComms(0) }, "rf");
            await source.Scan();
            var sensor = Assert.Single(source.Components);
            Assert.Equal((0x0A0B0C, 18, 2), (sensor.Properties.Sid, sensor.Properties.Type, sensor.Slots[0]));
        }

        /// <summary>
        /// A legacy frame: 26 EMG samples (16 bits) then six 10-bit auxiliary values packed
        /// a1 b1 a2 b2 a3 b3; each type routes them to its channels, widened to 16 bits.
        /// </summary>
        [Theory]
        [InlineData(1, "0 1|2 3|4 5")]
        [InlineData(4, "0 1|2 3|4 5")]
        [InlineData(7, "5")]
        [InlineData(6, "")]
        public void LegacySensorsParseTheirFrames(int type, string auxiliary)
        {
            int[] aux = { 0x201, 0x0FF, 0x3FF, 0x001, 0x155, 0x2AA };
            ulong packed = aux.Aggregate(0UL, (acc, v) => (acc << 10) | (ulong)v) << 4;
            var data = Enumerable.Range(0, 26).SelectMany(k => new[] { (byte)0x90, (byte)k })
                .Concat(BitConverter.GetBytes(packed).Reverse()).ToArray();
            var id = Guid.NewGuid();
            TaltarexRFLegacy sensor = type switch
            {
                1 => new SensorSpringContactLegacy(id),
                4 => new SensorFSRLegacy(id),
                6 => new SensorLoadCellLegacy(id),
                _ => new SensorGoniometerLegacy(id),
            };
            sensor.Properties.Type = type;
            sensor.LoadConfiguration();
            sensor.ParseFrames(new TaltarexFrame(id, 5, 0, 0, 0, 0, false, data));

            var expected = new[] { Enumerable.Range(0, 26).Select(k => (double)(0x9000 + k)) }
                .Concat(auxiliary.Split('|', StringSplitOptions.RemoveEmptyEntries)
                    .Select(ch => ch.Split(' ').Select(i => (double)(short)(aux[int.Parse(i)] << 6))));
            Assert.Equal(expected, sensor.TaltarexChannels.Select(c => c.Samples));
        }

        [Theory]
        [InlineData(false, false, 1.0f, 0xF0, 0x1C)]
        [InlineData(true, false, 0.5f, 0xEC, 0x0C)]
        [InlineData(false, true, 1.5f, 0xEE, 0x1C)]
        [InlineData(true, true, -0.2f, 0xF4, 0x00)]
        public async Task TriggersAndLedBrightnessBecomeBaseCommands(bool start, bool stop, float brightness, int startCommand, int ledBits)
        {
            using var station = new RfBaseStation();
            var source = new TaltarexRfDataSource(new[] { new BaseComms(0) }, "rf");
            var config = new TaltarexDsConfig();
            config.ArmTrigger(start, stop);
            config.SetLEDBrightness(brightness);
            source.SetConfiguration(config);
            source.ConfigureDatasource();
            source.ConfigureComponents();
            Assert.Equal(ledBits, station.LastConfiguration[1]);

            await source.ReadTaltarexFrames(new BlockingCollection<FwFrame>(), TaltarexRfDataSource.RunMode.RunSingleBase, 0);
            Assert.Equal(startCommand, station.Usb.Writes.Select(w => (int)w[0]).Single(b => b == 0xF0 || b == 0xF4 || b == 0xEC || b == 0xEE));
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        public void FlashWriteReportsTheStatusTheBaseSends(byte status, bool success)
        {
            using var station = new RfBaseStation { FlashStatus = status };
            var result = new BaseComms(0).WriteFlash(1, Enumerable.Repeat((byte)7, 32).ToArray());
            Assert.Equal(success, result == BaseComms.SEND_COMMAND_RESULT.SUCCESS);
        }

        [Fact]
        public void FlashReadFailsWhenTheReplyHoldsNoData()
        {
            // The base echoes the segment but sends none of its 32 bytes.
            using var station = new RfBaseStation();
            station.Usb.OnWrite = w => RfBaseStation.Frame(0x51, w[2], w[3]);
            Assert.Equal(BaseComms.SEND_COMMAND_RESULT.FAILURE, new BaseComms(0).ReadFlash(1, new byte[32]));
        }

        [Fact]
        public async Task FlashEraseFailsWhenTheBaseNeverReportsIt()
        {
            // The base acknowledges the erase but sends no status frame.
            using var station = new RfBaseStation();
            station.Usb.OnWrite = w => RfBaseStation.Frame(w[0] + 1);
            var erase = Task.Run(() => new BaseComms(0).EraseFlash());
            Assert.Equal(BaseComms.SEND_COMMAND_RESULT.FAILURE, await erase.WaitAsync(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void AnExchangeTheBaseNeverAnswersRightFailsAndLeavesTheLinkFree()
        {
            using var station = new RfBaseStation();
            var answer = station.Usb.OnWrite;
            var comms = new BaseComms(0);
            // Replies of the wrong type, then no reply at all: each gives up after its retries.
            station.Usb.OnWrite = w => RfBaseStation.Frame(w[0] + 3);
            Assert.Equal(BaseComms.SEND_COMMAND_RESULT.FAILURE, comms.SendCommandWithReply(0xD2, 0, new byte[34], out _));
            station.Usb.OnWrite = w => null;
            Assert.Equal(BaseComms.SEND_COMMAND_RESULT.FAILURE, comms.SendCommandWithReply(0xD2, 0, new byte[34], out _));
            station.Usb.OnWrite = answer;
            Assert.Equal(BaseComms.SEND_COMMAND_RESULT.SUCCESS, comms.SendCommandWithReply(0xD2, 0, new byte[34], out _));
        }

        [Fact]
        public void StartsAndTheAssignmentReadFailWhenTheBaseDoesNotAnswer()
        {
            using var station = new RfBaseStation();
            station.Usb.OnWrite = w => null;
            var comms = new BaseComms(0);
            Assert.True(comms.Open());
            Assert.False(comms.StartWithTriggers());
            Assert.False(comms.StartWithNoTriggers());
            Assert.False(comms.StartWithStartTrigger());
            Assert.False(comms.StartWithStopTrigger());
            // Open holds the link, so the exchange is refused as busy.
            Assert.Throws<InvalidConfigurationException>(() => comms.GetReassignmentPacket());
        }

        [Fact]
        public async Task ReaderResynchronisesPastAStrayMarkerStart()
        {
            // After the broken frame, a 0x02 0x14 pair that is not a battery frame comes before the real one.
            using var station = new RfBaseStation();
            station.MonitorExtra = new byte[] { 0x09, 0x03, 0xAA, 0xBB, 0xCC, 0x02, 0x14, 0x00, 0x00, 0x00, 0x00 }
                .Concat(RfBaseStation.BatteryFrame()).Concat(RfBaseStation.InfoFrame(0x0A0B0C, 18, 2)).ToArray();
            var source = new TaltarexRfDataSource(new[] { new BaseComms(0) }, "rf");
            await source.Scan();
            var sensor = Assert.Single(source.Components);
            Assert.Equal((0x0A0B0C, 2), (sensor.Properties.Sid, sensor.Slots[0]));
        }

        [Fact]
        public async Task ScanFindsASensorOnTheSecondBase()
        {
            using var first = new RfBaseStation();
            using var second = new RfBaseStation();
            second.Sensors.Add((0x0A0B0C, 18, 2));
            var source = new TaltarexRfDataSource(new[] { new BaseComms(0), new BaseComms(1) }, "rf");
            await source.Scan();
            var sensor = Assert.Single(source.Components);
            Assert.Equal((0x0A0B0C, 18, 19), (sensor.Properties.Sid, sensor.Slots[0], sensor.PairNumber));

            // Its pairing number is saved in flash and read back when the sensor turns up on the
            // first base, where its slot alone would give 3.
            source.WritePairingInfo();
            first.Sensors.Add((0x0A0B0C, 18, 2));
            second.Sensors.Clear();
            source = new TaltarexRfDataSource(new[] { new BaseComms(0), new BaseComms(1) }, "rf");
            await source.Scan();
            Assert.Equal(19, Assert.Single(source.Components).PairNumber);
        }

        sealed class Close : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;
            public int GetHashCode(double d) => 0;
        }

        /// <summary>Type 12 builds four channels and routes the six packed values as types 1 and 4 do.</summary>
        [Fact]
        public void LegacyDrSensorFillsItsAuxiliaryChannels()
        {
            int[] aux = { 0x201, 0x0FF, 0x3FF, 0x001, 0x155, 0x2AA };
            ulong packed = aux.Aggregate(0UL, (acc, v) => (acc << 10) | (ulong)v) << 4;
            var data = Enumerable.Range(0, 26).SelectMany(k => new[] { (byte)0x90, (byte)k })
                .Concat(BitConverter.GetBytes(packed).Reverse()).ToArray();
            var id = Guid.NewGuid();
            var sensor = new SensorDRLegacy(id);
            sensor.Properties.Type = 12;
            sensor.LoadConfiguration();
            sensor.ParseFrames(new TaltarexFrame(id, 5, 0, 0, 0, 0, false, data));

            Assert.Equal(aux.Select(v => (double)(short)(v << 6)), sensor.TaltarexChannels.Skip(1).SelectMany(c => c.Samples));
        }

        /// <summary>A dropped frame gives the goniometer's second channel one lost sample, as a received frame gives it one value.</summary>
        [Fact]
        public void LegacyGoniometerKeepsPaceWithEmgOnADroppedFrame()
        {
            var id = Guid.NewGuid();
            var sensor = new SensorGoniometerLegacy(id);
            sensor.Properties.Type = 7;
            sensor.LoadConfiguration();
            sensor.ParseFrames(new TaltarexFrame(id, 5, 0, 0, 0, 0, true, new byte[60]));

            Assert.Equal(new[] { 26, 1 }, sensor.TaltarexChannels.Select(c => c.Samples.Count));
            Assert.Equal(new[] { true }, sensor.TaltarexChannels[1].LostFrameFlag);
        }
    }
}
