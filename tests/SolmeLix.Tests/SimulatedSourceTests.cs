using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using SolmeLix.Channels.Transform;
using SolmeLix.Configurations;
using SolmeLix.Configurations.Component;
using SolmeLix.Configurations.DataSource;
using SolmeLix.DataSources;
using SolmeLix.EvrelixDevices;
using SolmeLix.Exceptions;
using SolmeLix.Frames;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using SolmeLix.Utils.Simulated;
using Xunit;

namespace SolmeLix.Tests
{
    /// <summary>
    /// The simulated device always has the name "TaltarexSim", so its pipelines share one
    /// registration: these tests run one after another in this class.
    /// </summary>
    public class SimulatedSourceTests
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Fact]
        public async Task CollectsTheGeneratedSignalsFromScanToStopAndAgain()
        {
            var pipeline = TestPipelines.Register(new EvrelixSimDevice());
            Assert.True(await pipeline.Scan());
            var manager = pipeline.TaltarexSimulatedManager;
            var sensor = Assert.Single(manager.Components);
            // One channel at 100 samples a second: one sample per 10 ms tick.
            sensor.Configuration = new SimCompConfig { NumChannels = 1 };
            sensor.Configuration.SetChanSamplingRate(0, 100, 1.0);
            Assert.True(await manager.SelectComponentAsync(sensor));

            // Ticks every 10 ms; the rate given per sensor is its generator's frequency in Hz.
            var dsConfig = new SimDsConfig { Interval = 10, NumberOfSensors = 2 };
            dsConfig.SetSignalType(0, SignalType.Constant, 1f);
            dsConfig.SetSignalType(1, SignalType.Sine, 2f);
            dsConfig.SetConstantValue(2.5f);
            Assert.True(pipeline.ApplyInputConfigurations(dsConfig));

            var sensors = manager.Components;
            Assert.Equal(2, sensors.Count);
            var outConfig = new OutputConfig { NumChannels = 2 };
            var raw = new TransformRawData(2, 2);
            pipeline.TransformManager.AddTransform(raw);
            for (var i = 0; i < 2; i++)
            {
                var input = sensors[i].SimChannels[0];
                var output = new ChannelTransform(input.FrameInterval, input.SamplesPerFrame, input.Unit);
                pipeline.TransformManager.AddInputChannel(raw, input);
                pipeline.TransformManager.AddOutputChannel(raw, output);
                outConfig.MapOutputChannel(i, output);
            }
            Assert.True(pipeline.ApplyOutputConfigurations(outConfig));
            Assert.Equal(Pipeline.ProcessState.Armed, pipeline.CurrentState);

            pipeline.RunTime = 5;
            for (var run = 0; run < 2; run++)
            {
                var started = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                var data = new TaskCompletionSource<TransformData[]>(TaskCreationOptions.RunContinuationsAsynchronously);
                var complete = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                EventHandler<Events.CollectionStartedEvent> onStarted = (s, e) => started.TrySetResult(true);
                EventHandler<Events.ComponentDataReadyEventArgs> onData = (s, e) => data.TrySetResult(e.Data);
                EventHandler<Events.CollectionCompleteEvent> onComplete = (s, e) => complete.TrySetResult(true);
                pipeline.CollectionStarted += onStarted;
                pipeline.CollectionDataReady += onData;
                pipeline.CollectionComplete += onComplete;

                Assert.True(await pipeline.Start());
                await started.Task.WaitAsync(Wait);
                var chunk = await data.Task.WaitAsync(Wait);
                Assert.True(await pipeline.Stop());
                await complete.Task.WaitAsync(Wait);

                pipeline.CollectionStarted -= onStarted;
                pipeline.CollectionDataReady -= onData;
                pipeline.CollectionComplete -= onComplete;

                // Two frames of ten samples from each sensor.
                Assert.Equal(20, chunk[0].Data.Count);
                Assert.All(chunk[0].Data, v => Assert.Equal(2.5, v));
                Assert.Equal(20, chunk[1].Data.Count);
                if (run == 0)
                {
                    // The n-th tick samples the sine at n * 10 ms.
                    var expected = Enumerable.Range(1, 20).Select(n => Math.Sin(2 * Math.PI * 2 * n * 10 / 1000.0));
                    Assert.Equal(expected, chunk[1].Data, (a, b) => Math.Abs(a - b) < 1e-6);
                }
            }
            Assert.Equal(Pipeline.ProcessState.Armed, pipeline.CurrentState);
        }

        [Fact]
        public async Task ArmsAgainAfterDisarmWithTheNewlyChosenSignal()
        {
            var pipeline = TestPipelines.Register(new EvrelixSimDevice());
            Assert.True(await pipeline.Scan());
            var sensor = pipeline.TaltarexSimulatedManager.Components[0];
            sensor.Configuration = new SimCompConfig { NumChannels = 1 };
            sensor.Configuration.SetChanSamplingRate(0, 100, 1.0);
            Assert.True(await pipeline.TaltarexSimulatedManager.SelectComponentAsync(sensor));
            // As the app's ArmSensor does: disarm, apply the new inputs, bind transforms to the new channels.
            TransformRawData raw = null;
            foreach (var value in new[] { 2.5f, 4f })
            {
                if (raw != null)
                {
                    Assert.True(await pipeline.DisarmPipeline());
                    pipeline.TransformManager.RemoveTransform(raw);
                }
                var dsConfig = new SimDsConfig { Interval = 10, NumberOfSensors = 1 };
                dsConfig.SetSignalType(0, SignalType.Constant, 1f);
                dsConfig.SetConstantValue(value);
                Assert.True(pipeline.ApplyInputConfigurations(dsConfig));
                var input = sensor.SimChannels[0];
                var output = new ChannelTransform(input.FrameInterval, input.SamplesPerFrame, input.Unit);
                raw = new TransformRawData(1, 1);
                pipeline.TransformManager.AddTransform(raw);
                pipeline.TransformManager.AddInputChannel(raw, input);
                pipeline.TransformManager.AddOutputChannel(raw, output);
                var outConfig = new OutputConfig { NumChannels = 1 };
                outConfig.MapOutputChannel(0, output);
                Assert.True(pipeline.ApplyOutputConfigurations(outConfig));
            }
            Assert.Equal(Pipeline.ProcessState.Armed, pipeline.CurrentState);

            var data = new TaskCompletionSource<TransformData[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            pipeline.CollectionDataReady += (s, e) => data.TrySetResult(e.Data);
            pipeline.RunTime = 5;
            Assert.True(await pipeline.Start());
            var chunk = await data.Task.WaitAsync(Wait);
            Assert.True(await pipeline.Stop());
            Assert.All(chunk[0].Data, v => Assert.Equal(4.0, v));
        }

        [Fact]
        public async Task DestroyEndsAReadInProgress()
        {
            var source = new SimulatedDataSource("sim");
            Assert.True(await source.ScanForComponents());
            source.Components[0].Configuration = new SimCompConfig { NumChannels = 1 };
            source.Components[0].Configuration.SetChanSamplingRate(0, 100, 1.0);
            source.SetConfiguration(new SimDsConfig { Interval = 10, NumberOfSensors = 1 });
            source.ConfigureDatasource();
            source.ConfigureComponents();
            var frames = new BlockingCollection<FwFrame>();
            var read = Task.Run(() => source.ReadFrames(frames));
            // A frame shows the reader is draining the bridge.
            Assert.True(frames.TryTake(out _, Wait));
            await source.Destroy();
            Assert.Same(read, await Task.WhenAny(read, Task.Delay(Wait)));
        }

        [Fact]
        public async Task RefusesStepsOutOfOrderAndThoseOfAnotherSource()
        {
            var pipeline = TestPipelines.Register(new EvrelixSimDevice());
            Assert.Throws<PipelineException>(() => pipeline.TaltarexBtManager);
            Assert.Throws<PipelineException>(() => pipeline.TaltarexRfManager);
            Assert.True(await pipeline.Scan());
            var sensor = pipeline.TaltarexSimulatedManager.Components[0];
            sensor.Configuration = new SimCompConfig { NumChannels = 1 };
            sensor.Configuration.SetChanSamplingRate(0, 100, 1.0);
            Assert.Throws<PipelineException>(() => pipeline.ApplyInputConfigurations(new BTDsConfig()));
            Assert.Equal(Pipeline.ProcessState.Connected, pipeline.CurrentState);

            var dsConfig = new SimDsConfig { Interval = 10, NumberOfSensors = 1 };
            Assert.True(pipeline.ApplyInputConfigurations(dsConfig));
            pipeline.RunTime = 1;
            Assert.False(await pipeline.Start());
            Assert.Equal(Pipeline.ProcessState.InputsConfigured, pipeline.CurrentState);

            Assert.True(await pipeline.DisarmPipeline());
            Assert.True(await pipeline.TaltarexSimulatedManager.DeselectComponentAsync(sensor));
            Assert.False(pipeline.ApplyInputConfigurations(dsConfig));
            Assert.Equal(Pipeline.ProcessState.Connected, pipeline.CurrentState);
        }

        [Theory]
        [InlineData(SignalType.Sine, 125, 1.0, 1e-9)]
        [InlineData(SignalType.Sine, 375, -1.0, 1e-9)]
        [InlineData(SignalType.Square, 100, 1.0, 0)]
        [InlineData(SignalType.Square, 300, -1.0, 0)]
        [InlineData(SignalType.Triangle, 0, -1.0, 1e-9)]
        [InlineData(SignalType.Triangle, 250, 1.0, 1e-9)]
        [InlineData(SignalType.Sawtooth, 375, 0.5, 1e-9)]
        [InlineData(SignalType.Pulse, 25, 1.0, 0)]
        [InlineData(SignalType.Pulse, 250, 0.0, 0)]
        [InlineData(SignalType.Constant, 300, 2.5, 0)]
        [InlineData(SignalType.UserDefined, 300, 2.5, 0)]
        [InlineData(SignalType.WhiteNoise, 0, 0.0, 1.0)]
        [InlineData(SignalType.DigitalNoise, 0, 0.0, 1.0)]
        [InlineData(SignalType.GaussNoise, 0, 0.0, 2.0)]
        public void GivesEachSignalTypeAtTwoHertz(SignalType type, int elapsedMs, double expected, double tolerance)
        {
            var generator = new SignalGenerator(type) { Frequency = 2f };
            generator.SetConstantValue(2.5f);
            var values = Enumerable.Range(0, 100).Select(_ => generator.GetValue(elapsedMs)).ToList();
            Assert.All(values, v => Assert.InRange(v, expected - tolerance, expected + tolerance));
            // The waves are a function of time; the noises differ from call to call.
            Assert.Equal(tolerance >= 1, values.Distinct().Count() > 1);
            if (type == SignalType.DigitalNoise)
                Assert.All(values, v => Assert.Equal(1.0, Math.Abs(v)));
        }
    }
}
