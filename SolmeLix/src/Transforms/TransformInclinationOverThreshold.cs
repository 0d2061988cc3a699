/*
 * Turns three input channels into three ±1 outputs. Each axis is low-pass filtered and converted
 * to an angle in degrees, and each angle is compared against one threshold. VerifySampleRates must
 * run before ProcessData, since it caches the time step the filter uses.
 */
using System;
using SolmeLix.Channels;
using System.Linq;

namespace SolmeLix.Transforms
{
    public class TransformInclinationOverThreshold : Transform
    {
        private double _Frequency;
        private double _CutoffFrequency;
        private double _DeltaTimeInSec;
        private double _Threshold;

        public TransformInclinationOverThreshold(int inputChans, int outputChans, double cutoffFrequency,
            double threshold)
            : base(inputChans, outputChans)
        {
            _CutoffFrequency = cutoffFrequency;
            _Threshold = threshold;
        }

        public override bool VerifySampleRates()
        {
            // The rate and time step are cached here because ProcessData takes its time step from
            // these fields; a 100 Hz input gives a step of 0.01 s.
            _Frequency = InputChannels[0].SampleRate;
            _DeltaTimeInSec = 1/_Frequency;
            if (InputChannels.Count != 3 || OutputChannels.Count != 3)
                return false;

            for (var i = 0; i < InputChannels.Count; i++)
            {
                // Input i is paired with output i, and each pair must have exactly equal sample
                // rates.
                if (Math.Abs(InputChannels[i].SampleRate - OutputChannels[i].SampleRate) != 0)
                    return false;
            }
            return true;
        }

        public override void ProcessData()
        {
            var filteredData1 = TransformButterworthLowPassFilter.Butterworth(
                InputChannels[0].ScaledSamples.ToArray(), _DeltaTimeInSec, _CutoffFrequency);
            var filteredData2 = TransformButterworthLowPassFilter.Butterworth(
                InputChannels[1].ScaledSamples.ToArray(), _DeltaTimeInSec, _CutoffFrequency);
            var filteredData3 = TransformButterworthLowPassFilter.Butterworth(
                InputChannels[2].ScaledSamples.ToArray(), _DeltaTimeInSec, _CutoffFrequency);

            // All three arrays are sized from the first axis. The loop also indexes the other axes
            // and the input lost-frame flags at j, so every input must carry at least that many
            // samples.
            var anterior = new double[filteredData1.Count()];
            var lateral = new double[filteredData2.Count()];
            var twist = new double[filteredData3.Count()];

            for (var j = 0; j < filteredData1.Count(); j++)
            {
                // This is the angle of the first axis against the combined magnitude of the other
                // two, from -90 to 90 degrees. For (a, b, c) = (1, 0, 0) it is 90, and lateral is
                // 0.
                anterior[j] = 180 * Math.Atan2(filteredData1[j], Math.Sqrt(Math.Pow(filteredData2[j], 2) +
                      Math.Pow(filteredData3[j], 2))) / Math.PI;
                lateral[j] = 180 * Math.Atan2(filteredData2[j], Math.Sqrt(Math.Pow(filteredData1[j], 2) +
                      Math.Pow(filteredData3[j], 2))) / Math.PI;
                // This is the angle between the third axis and the first two, from 0 to 180
                // degrees; (0, 0, 1) gives 0 and (1, 0, 0) gives 90.
                twist[j] = 180 * Math.Atan2(Math.Sqrt(Math.Pow(filteredData1[j], 2) +
                      Math.Pow(filteredData2[j], 2)), filteredData3[j]) / Math.PI;

                // Atan2 yields NaN only from NaN input, and such samples become angle 0.
                if (Double.IsNaN(anterior[j]))
                {
                    anterior[j] = 0;
                }
                if (Double.IsNaN(lateral[j]))
                {
                    lateral[j] = 0;
                }
                if (Double.IsNaN(twist[j]))
                {
                    twist[j] = 0;
                }

                // An angle at or above the threshold gives 1 and one below gives -1. With
                // threshold 45, an anterior angle of 90 outputs 1 and an angle of 0 outputs -1.
                var sign1 = anterior[j] >= _Threshold ? 1 : -1;
                var sign2 = lateral[j] >= _Threshold ? 1 : -1;
                var sign3 = twist[j] >= _Threshold ? 1 : -1;

                OutputChannels[0].AddSample(sign1);
                OutputChannels[0].AddLostFrameFlag(InputChannels[0].LostFrameFlag[j]);
                OutputChannels[1].AddSample(sign2);
                OutputChannels[1].AddLostFrameFlag(InputChannels[1].LostFrameFlag[j]);
                OutputChannels[2].AddSample(sign3);
                OutputChannels[2].AddLostFrameFlag(InputChannels[2].LostFrameFlag[j]);
            }
        }
    }
}
