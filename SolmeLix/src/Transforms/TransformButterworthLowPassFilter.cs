/*
 * Low-pass filters a single input channel with a second-order Butterworth section, run forward and
 * then backward over each batch of samples. VerifySampleRates reads the rate of input channel 0
 * and stores the time step, and ProcessData uses that step. VerifySampleRates must therefore run
 * before ProcessData. Each ProcessData call filters only the samples present in that call and
 * appends one output sample and one copied lost-frame flag per input sample.
 */
using System;
using System.Linq;
using SolmeLix.Channels;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Transform butterworth low pass filter.
    /// </summary>
    public class TransformButterworthLowPassFilter : Transform
    {
        /// <summary>
        /// The _ frequency.
        /// </summary>
        private double _Frequency;

        /// <summary>
        /// The _ cutoff frequency.
        /// </summary>
        private double _CutoffFrequency;

        /// <summary>
        /// The _ delta time in sec.
        /// </summary>
        private double _DeltaTimeInSec;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformButterworthLowPassFilter"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="cutoffFrequency">Cutoff frequency.</param>
        public TransformButterworthLowPassFilter(int inputChans, int outputChans, double cutoffFrequency) : base(inputChans, outputChans)
        {
            this._CutoffFrequency = cutoffFrequency;
        }

        /// <summary>
        /// Verifies the sample rates.
        /// </summary>
        /// <returns><c>true</c>, if sample rates was verified, <c>false</c> otherwise.</returns>
        public override bool VerifySampleRates()
        {
            // The sample rate and time step are taken from channel 0 before the channel counts are
            // checked, so the step is set even when this returns false.
            _Frequency = this.InputChannels[0].SampleRate;
            this._DeltaTimeInSec = 1 / this._Frequency;

            // Exactly one input and one output channel are accepted.
            if (this.InputChannels.Count != 1 || this.OutputChannels.Count != 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Processes the data.
        /// </summary>
        public override void ProcessData()
        {
            var data = this.InputChannels[0].ScaledSamples;

            // The array passed in is a copy made by ToArray. Butterworth overwrites its input
            // array, so the channel's own samples stay unchanged. Output length equals input
            // length, so index i also selects the matching lost-frame flag.
            var output = TransformButterworthLowPassFilter.Butterworth(this.InputChannels[0].ScaledSamples.ToArray(), this._DeltaTimeInSec, this._CutoffFrequency);
            for (int i = 0; i < output.Count(); i++)
            {
                this.OutputChannels[0].AddSample(output[i]);
                this.OutputChannels[0].AddLostFrameFlag(this.InputChannels[0].LostFrameFlag[i]);
            }
        }

        /// <summary>
        /// Butterworth the specified indata, deltaTimeinsec and CutOff.
        /// </summary>
        /// <returns>The butterworth.</returns>
        /// <param name="indata">Indata.</param>
        /// <param name="deltaTimeinsec">Delta timeinsec.</param>
        /// <param name="CutOff">Cut off.</param>
        public static double[] Butterworth(double[] indata, double deltaTimeinsec, double CutOff)
        {
            // Null input gives null.
            if (indata == null)
            {
                return null;
            }

            // A zero cutoff or an empty array returns the same array unfiltered.
            if (CutOff == 0 || indata.Length == 0)
            {
                return indata;
            }

            double Samplingrate = 1 / deltaTimeinsec;
            // dF2 is the index of the last sample; data is padded with two extra slots at each
            // end.
            long dF2 = indata.Length - 1;
            double[] data = new double[dF2 + 4];
            double[] dataout = indata;
            double a;
            double a2;
            double a3;
            double b;
            double c;
            double sa;
            double sb;

            double New;
            double Old;

            double[] Temp;

            long r;
            for (r = 0; r < dF2; r++)
            {
                data[2 + r] = indata[r];
            }

            // Repeats the first and last samples twice so the two-tap history of both passes
            // starts from real edge values rather than zeros.
            data[1] = data[0] = indata[0];
            data[dF2 + 3] = data[dF2 + 2] = indata[dF2];


            // Worked case: cutoff = rate/4 gives a = tan(pi/4) = 1, divisor 2 + 1.414 = 3.414, b ≈
            // 0.2929, c ≈ 0.5858, sb ≈ 0.5858. New = 0 and Old ≈ -0.1716. Then (b + c + sa) / (1 -
            // New - Old) = 1.1716 / 1.1716 = 1, so a constant signal passes at unity gain.
            a = Math.Tan(CutOff * 3.14159265358979 / Samplingrate);
            a2 = 1.414213562 * a;
            a3 = a * a;
            b = a3 / (1 + a2 + a3);
            c = 2 * b;
            sa = b;
            sb = c / a3;
            New = -2 * b + sb;
            Old = 1 - 2 * b - sb;

            Temp = new double[dF2 + 4];

            // The forward output history is seeded with the first sample to match the padded
            // input.
            Temp[1] = Temp[0] = indata[0];

            // Forward pass: three input taps plus two feedback taps of earlier outputs.
            for (r = 2; r < dF2 + 3; r++)
            {
                Temp[r] = (b * data[r]) + (c * data[r - 1]) + (sa * data[r - 2]) + (New * Temp[r - 1]) + (Old * Temp[r - 2]);
            }

            Temp[dF2 + 3] = Temp[dF2 + 2];


            // Backward pass runs from the end toward index 0, feeding on the forward result. The
            // second pass cancels the phase shift of the first.
            double[] FilterData = new double[dF2 + 2];

            FilterData[dF2] = Temp[dF2 + 2];
            FilterData[dF2 + 1] = Temp[dF2 + 3];

            for (r = -dF2 + 1; r <= 0; r++)
            {
                FilterData[-r] = (b * Temp[-r + 2]) + (c * Temp[-r + 3]) + (sa * Temp[-r + 4]) + (New * FilterData[-r + 1]) + (Old * FilterData[-r + 2]);
            }

            // Results are written back into indata itself, which is also the array returned.
            for (r = 0; r <= dF2; r++)
            {
                dataout[r] = FilterData[r];
            }

            return dataout;
        }
    }
}
