using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SolmeLix.Channels.Simulated;
using SolmeLix.Channels.Transform;
using SolmeLix.Components.Simulated;
using SolmeLix.Configurations;
using SolmeLix.EvrelixDevices;
using SolmeLix.Exceptions;
using SolmeLix.Frames;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using Xunit;

namespace SolmeLix.Tests
{
    public class TransformTests
    {
        class Device : IEvrelixDevice
        {
            public object SourceTemplate => null;
            public SourceType CurrentSourceType => SourceType.SIMULATED;
            public string Name { get; } = "tx-" + Guid.NewGuid();
            public string License { get; set; }
            public string Key { get; set; }
        }

        /// <summary>
        /// Binds every channel of one simulated sensor to each transform, feeds the samples as that
        /// sensor's frames through the pipeline's own consumer (two frames a chunk) and returns the
        /// output slots (transform by transform) with the chunks joined.
        /// </summary>
        static TransformData[] Run(int rate, int samplesPerFrame, double[][] inputs, int outputsEach, params Transform[] transforms)
        {
            var dev = new Device();
            var pipeline = TestPipelines.Register(dev);
            var tm = pipeline.mTransformManager;
            var sensor = new SensorSim(Guid.NewGuid());
            foreach (var input in inputs) sensor.Chans.Add(new ChannelSim(rate, Units.VOLTS));
            pipeline.mDataSource.AddPhysicalComponent(sensor);
            var config = new OutputConfig { NumChannels = transforms.Length * outputsEach };
            var slot = 0;
            foreach (var t in transforms)
            {
                tm.AddTransform(t);
                sensor.Chans.ForEach(ch => tm.AddInputChannel(t, ch));
                for (var o = 0; o < outputsEach; o++)
                {
                    var ch = new ChannelTransform(1.0, rate, Units.VOLTS);
                    tm.AddOutputChannel(t, ch);
                    config.MapOutputChannel(slot++, ch);
                }
            }
            tm.SetOutputConfig(config);
            tm.GenerateTopology();

            var queue = new BlockingCollection<FwFrame>();
            for (var f = 0; f * samplesPerFrame < inputs[0].Length; f++)
                queue.Add(new SimFrame(sensor.Id, f, Enumerable.Range(0, samplesPerFrame * inputs.Length)
                    .Select(k => inputs[k % inputs.Length][f * samplesPerFrame + k / inputs.Length]).ToArray()));
            queue.CompleteAdding();
            var result = Enumerable.Range(0, slot).Select(i => new TransformData(Guid.Empty)).ToArray();
            var consumer = new Consumer(dev.Name);
            consumer.SendData += (s, e) =>
            {
                for (var i = 0; i < slot; i++)
                {
                    result[i].Data.AddRange(e.Data[i].Data);
                    result[i].IsLostData.AddRange(e.Data[i].IsLostData);
                }
            };
            consumer.Start(queue, double.MaxValue, DateTime.Now, new CancellationTokenSource());
            return result;
        }

        static void Near(double[] expected, IEnumerable<double> actual)
        {
            var a = actual.ToArray();
            Assert.Equal(expected.Length, a.Length);
            for (var i = 0; i < expected.Length; i++) Assert.Equal(expected[i], a[i], 6);
        }

        [Fact]
        public void RawDataCopiesEachChannelWithItsFlags()
        {
            var outs = Run(8, 2, new[] { new double[] { 1, 2, 3, 4 }, new double[] { -5, 6, 7.5, 8 } }, 2,
                new TransformRawData(2, 2));
            Assert.Equal(new double[] { 1, 2, 3, 4 }, outs[0].Data);
            Assert.Equal(new double[] { -5, 6, 7.5, 8 }, outs[1].Data);
            Assert.Equal(new[] { false, false, false, false }, outs[1].IsLostData);
        }

        [Fact]
        public void OrientationTurnsQuaternionsIntoAnglesAboutXYAndZ()
        {
            // Identity, 90 degrees about x, 60 degrees about y, 90 degrees about z.
            var h = Math.Sqrt(0.5);
            var outs = Run(4, 2, new[]
            {
                new[] { 1, h, Math.Sqrt(0.75), h }, new[] { 0, h, 0, 0.0 },
                new[] { 0, 0, 0.5, 0 }, new[] { 0, 0, 0, h }
            }, 3, new TransformOrientationData(4, 3));
            Near(new double[] { 0, 90, 0, 0 }, outs[0].Data);
            Near(new double[] { 0, 0, 60, 0 }, outs[1].Data);
            Near(new double[] { 0, 0, 0, 90 }, outs[2].Data);
        }

        [Fact]
        public void ButterworthLowPassKeepsTheMeanAndRemovesTheNyquistSwingToTheLastSample()
        {
            var input = Enumerable.Range(0, 64).Select(n => 3.0 + (n % 2 == 0 ? 1 : -1)).ToArray();
            var outs = Run(1000, 32, new[] { input }, 1, new TransformButterworthLowPassFilter(1, 1, 100));
            Assert.Equal(64, outs[0].IsLostData.Count);
            Near(Enumerable.Repeat(3.0, 32).ToArray(), outs[0].Data.Skip(32));

            // A step at the last sample takes part in the forward pass.
            var step = new double[10];
            step[9] = 10;
            var output = TransformButterworthLowPassFilter.Butterworth(step, 0.01, 10);
            Assert.True(output[9] > output[8] && output[8] > 0);
        }

        [Theory]
        [InlineData(5, 0, 0, -1)]
        [InlineData(3, 2, 2, 1)]
        public void ImpactFilterFollowsTheHighFrequencyEnvelope(double mean, double swing, double envelope, int overOne)
        {
            // High pass at 10 Hz keeps the 50 Hz swing whole and drops the mean; rectified and low
            // passed it settles on the swing.
            var input = Enumerable.Range(0, 80).Select(n => mean + (n % 2 == 0 ? swing : -swing)).ToArray();
            var outs = Run(100, 10, new[] { input }, 1,
                new TransformImpactFilter(1, 1, 10, 10), new TransformImpactOverThreshold(1, 1, 10, 10, 1));
            Assert.Equal(envelope, outs[0].Data.Last(), 6);
            Assert.Equal(overOne, outs[1].Data.Last());
            Assert.Equal(80, outs[1].IsLostData.Count);
        }

        [Theory]
        [InlineData(0, 0, 1, 0, 0, 0)]
        [InlineData(1, 0, 0, 90, 0, 90)]
        [InlineData(0, 1, 1, 0, 45, 45)]
        public void InclinationGivesEachAxisAngleAndWhetherItReachesTheThreshold(double x, double y, double z, double ax, double ay, double az)
        {
            var outs = Run(50, 4, new[] { x, y, z }.Select(v => Enumerable.Repeat(v, 8).ToArray()).ToArray(), 3,
                new TransformInclination(3, 3, 2), new TransformInclinationOverThreshold(3, 3, 2, 30));
            var angles = new[] { ax, ay, az };
            for (var i = 0; i < 3; i++)
            {
                Near(Enumerable.Repeat(angles[i], 8).ToArray(), outs[i].Data);
                Assert.Equal(Enumerable.Repeat(angles[i] >= 30 ? 1.0 : -1.0, 8), outs[3 + i].Data);
            }
        }

        [Fact]
        public void OverThresholdOpensAWindowOnEachUpwardCrossingAcrossChunks()
        {
            // At 4 Hz a 0.5 s window stays open for three samples; the first sample is no crossing.
            var outs = Run(4, 2, new[] { new double[] { 1, 0, 1, 1, 1, 1, 0, 1 } }, 1, new TransformOverThreshold(1, 1, 0.5f, 0.5f));
            Assert.Equal(new double[] { -1, -1, 1, 1, 1, -1, -1, 1 }, outs[0].Data);
        }

        [Fact]
        public void WindowedTransformsTakeWhatFillsTheWindow()
        {
            // Windows of 5 samples (0.5 s at 10 Hz) filled from chunks of 4: the window closes with
            // one sample of the second chunk, the rest of that chunk is not carried over.
            var input = Enumerable.Range(0, 16).Select(n => (double)n * n).ToArray();
            var outs = Run(10, 2, new[] { input }, 1,
                new TransformDifferentiate(1, 1, 0.5f), new TransformAmplitudeAnalysis(1, 1, new ChannelSim(10, Units.VOLTS), 5));
            Assert.Equal(new double[] { 10, 30, 50, 70, 170, 190, 210, 230 }, outs[0].Data);
            // Root mean square of each window: 0, 1, 4, 9, 16 gives √70.8.
            Assert.Equal(new double[] { 8.414, 105.862 }, outs[1].Data.Select(v => Math.Round(v, 3)));
            Assert.All(outs, o => Assert.Equal(o.Data.Count, o.IsLostData.Count));
        }

        [Fact]
        public void MovingAveragePeakAndOffsetKeepEachChannelApart()
        {
            var outs = Run(4, 2, new[] { new double[] { 2, 4, 6, 8 }, new double[] { 10, -6, -4, 16 } }, 2,
                new TransformMovingAverage(2, 2), new TransformPeakValue(2, 2), new TransformOffset(2, 2, 3));
            Assert.Equal(new double[] { 2, 3, 4, 5 }, outs[0].Data);
            Assert.Equal(new double[] { 10, 2, 0, 4 }, outs[1].Data);
            Assert.Equal(new double[] { 2, 4, 6, 8 }, outs[2].Data);
            Assert.Equal(new double[] { 10, 10, 10, 16 }, outs[3].Data);
            Assert.Equal(new double[] { 13, -3, -1, 19 }, outs[5].Data);
            Assert.All(outs, o => Assert.Equal(o.Data.Count, o.IsLostData.Count));
        }

        [Fact]
        public void SineAndSquareWavesFollowTheInputRateAcrossChunks()
        {
            var h = 2 * Math.Sqrt(0.5);
            var outs = Run(8, 2, new[] { new double[8] }, 1, new TransformSineWave(1, 1, 1, 2), new TransformSquareWave(1, 1, 1));
            Near(new[] { 0, h, 2, h, 0, -h, -2, -h }, outs[0].Data);
            Assert.Equal(new double[] { 1, 1, 1, 1, 1, -1, -1, -1 }, outs[1].Data);
        }

        [Fact]
        public void ManagerRejectsBadBindings()
        {
            var tm = TestPipelines.Register(new Device()).mTransformManager;
            var t = new TransformOrientationData(4, 3);
            var ch = new ChannelSim(4, Units.VOLTS);
            tm.AddTransform(t);
            Assert.Throws<TransformChainException>(() => tm.UpdateTransforms());
            tm.AddInputChannel(t, ch);
            Assert.Throws<TransformChainException>(() => tm.AddInputChannel(t, ch));
            Assert.Throws<ChannelBindingException>(() => tm.RemoveOutputChannel(t, ch));
            Assert.Throws<ChannelBindingException>(() => new OutputConfig { NumChannels = 1 }.MapOutputChannel(1, ch));
            Assert.Throws<TransformChainException>(() => tm.GenerateTopology());
        }
    }
}
