/*
 * Marks, sample by sample, whether an impact envelope reaches a threshold. Each input sample is
 * high-pass filtered, rectified with an absolute value and then low-pass filtered. The output
 * sample is 1 when the smoothed value is at or above the threshold and -1 otherwise.
 * VerifySampleRates builds both filters and must run before ProcessData.
 */
using System;
using SolmeLix.Channels;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Transform impact over threshold.
    /// </summary>
    public class TransformImpactOverThreshold : Transform
    {
        private double _Frequency;
        private double _LowFrequency;
        private double _HighFrequency;
        private double _Threshold;

        private FilterButterworth _LowPassFilter;
        private FilterButterworth _HighPassFilter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformImpactOverThreshold"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="lowFrequency">Low frequency.</param>
        /// <param name="highFrequency">High frequency.</param>
        /// <param name="threshold">Threshold.</param>
        public TransformImpactOverThreshold(int inputChans, int outputChans, double lowFrequency, double highFrequency, double threshold) : base(inputChans, outputChans)
        {
            this._LowFrequency = lowFrequency;
            this._HighFrequency = highFrequency;
            this._Threshold = threshold;
        }

        /// <summary>
        /// Verifies the sample rates.
        /// </summary>
        /// <returns><c>true</c>, if sample rates was verified, <c>false</c> otherwise.</returns>
        public override bool VerifySampleRates()
        {
            // The filters are rebuilt here from channel 0's rate, before the count check. They are
            // created only here, so the same filter objects carry on across ProcessData calls.
            this._Frequency = this.InputChannels[0].SampleRate;

            // The high-pass cutoff comes from _HighFrequency and the low-pass cutoff from
            // _LowFrequency.
            _HighPassFilter = new FilterButterworth(_HighFrequency, this.InputChannels[0].SampleRate, FilterButterworth.PassType.Highpass, 1.414213562);
            _LowPassFilter = new FilterButterworth(_LowFrequency, this.InputChannels[0].SampleRate, FilterButterworth.PassType.Lowpass, 1.414213562);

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

            // The order is high-pass, absolute value, then low-pass.
            for (int i = 0; i < data.Count; i++)
            {
                this._HighPassFilter.Update(data[i]);
                var datahp = this._HighPassFilter.Value;
                datahp = Math.Abs(datahp);

                this._LowPassFilter.Update(datahp);
                double datalp;
                // The comparison is inclusive. With threshold 0.5, a smoothed 0.5 gives 1 and 0.49
                // gives -1.
                if (this._LowPassFilter.Value >= this._Threshold)
                {
                    datalp = 1;
                }
                else
                {
                    datalp = -1;
                }

                this.OutputChannels[0].AddSample(datalp);
                // The input's lost-frame flag is copied for the same index.
                this.OutputChannels[0].AddLostFrameFlag(this.InputChannels[0].LostFrameFlag[i]);
            }
        }
    }
}
