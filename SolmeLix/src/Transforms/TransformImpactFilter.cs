using System;
using SolmeLix.Channels;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Transform impact filter.
    /// </summary>
    public class TransformImpactFilter : Transform
    {
        /// <summary>
        /// The _ frequency.
        /// </summary>
        private double _Frequency;

        /// <summary>
        /// The _ low frequency.
        /// </summary>
        private double _LowFrequency;

        /// <summary>
        /// The _ high frequency.
        /// </summary>
        private double _HighFrequency;

        /// <summary>
        /// The _ low pass filter.
        /// </summary>
        private FilterButterworth _LowPassFilter;

        /// <summary>
        /// The _ high pass filter.
        /// </summary>
        private FilterButterworth _HighPassFilter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformImpactFilter"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="lowFrequency">Low frequency.</param>
        /// <param name="highFrequency">High frequency.</param>
        public TransformImpactFilter(int inputChans, int outputChans, double lowFrequency, double highFrequency) : base(inputChans, outputChans)
        {
            this._LowFrequency = lowFrequency;
            this._HighFrequency = highFrequency;
        }

        /// <summary>
        /// Verifies the sample rates.
        /// </summary>
        /// <returns><c>true</c>, if sample rates was verified, <c>false</c> otherwise.</returns>
        public override bool VerifySampleRates()
        {
            this._Frequency = this.InputChannels[0].SampleRate;

            // Filters are created here, so VerifySampleRates must run before ProcessData. Calling
            // it again replaces the filter instances.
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

            for (int i = 0; i < data.Count; i++)
            {
                // High-pass, then rectify, then low-pass: the output follows the envelope of the
                // high-frequency content.
                this._HighPassFilter.Update(data[i]);
                var datahp = this._HighPassFilter.Value;
                datahp = Math.Abs(datahp);

                this._LowPassFilter.Update(datahp);
                var datalp = this._LowPassFilter.Value;

                this.OutputChannels[0].AddSample(datalp);
                // One output and one flag are written per input sample, keeping the two in step.
                this.OutputChannels[0].AddLostFrameFlag(this.InputChannels[0].LostFrameFlag[i]);
            }
        }
    }
}
