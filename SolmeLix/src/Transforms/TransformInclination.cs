using System;
using SolmeLix.Channels;
using System.Linq;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Transform inclination.
    /// </summary>
    public class TransformInclination : Transform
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
        /// Initializes a new instance of the <see cref="TransformInclination"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="cutoffFrequency">Cutoff frequency.</param>
        public TransformInclination(int inputChans, int outputChans, double cutoffFrequency) : base(inputChans, outputChans)
        {
            this._CutoffFrequency = cutoffFrequency;
        }

        /// <summary>
        /// Verifies the sample rates.
        /// </summary>
        /// <returns><c>true</c>, if sample rates was verified, <c>false</c> otherwise.</returns>
        public override bool VerifySampleRates()
        {
            this._Frequency = this.InputChannels[0].SampleRate;

            // The filter step for all three axes comes from channel 0's rate. The per-axis check
            // below ties each input rate to its output rate.
            this._DeltaTimeInSec = 1 / this._Frequency;

            // Verify we have 3 Accelerometer channels as input
            if (this.InputChannels.Count != 3 || this.OutputChannels.Count != 3)
            {
                return false;
            }

            // Verify our sample rates are all equivalent
            for (int i = 0; i < this.InputChannels.Count; i++)
            {
                if (Math.Abs(this.InputChannels[i].SampleRate - this.OutputChannels[i].SampleRate) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Processes the data.
        /// </summary>
        public override void ProcessData()
        {
            // Filter each of the 3 axes
            var datax = TransformButterworthLowPassFilter.Butterworth(this.InputChannels[0].ScaledSamples.ToArray(), this._DeltaTimeInSec, this._CutoffFrequency);
            // All three axes must have the same sample count, since the loop below indexes all of
            // them up to the length of x.
            var datay = TransformButterworthLowPassFilter.Butterworth(this.InputChannels[1].ScaledSamples.ToArray(), this._DeltaTimeInSec, this._CutoffFrequency);
            var dataz = TransformButterworthLowPassFilter.Butterworth(this.InputChannels[2].ScaledSamples.ToArray(), this._DeltaTimeInSec, this._CutoffFrequency);

            // Compute the angle of each axis
            var xAngle = new double[datax.Count()];
            var yAngle = new double[datay.Count()];
            var zAngle = new double[dataz.Count()];
            for (int i = 0; i < datax.Count(); i++)
            {
                // The x and y angles are elevation of that axis above the plane of the other two,
                // range -90..90 degrees. The z angle is measured from the z axis, range 0..180.
                // For (0, 0, 1) this gives 0, 0, 0. For (1, 0, 0) it gives 90, 0, 90.
                xAngle[i] = Math.Atan2(datax[i], Math.Sqrt(Math.Pow(datay[i], 2) + Math.Pow(dataz[i], 2))) * 180 / Math.PI;
                yAngle[i] = Math.Atan2(datay[i], Math.Sqrt(Math.Pow(datax[i], 2) + Math.Pow(dataz[i], 2))) * 180 / Math.PI;
                zAngle[i] = Math.Atan2(Math.Sqrt(Math.Pow(datax[i], 2) + Math.Pow(datay[i], 2)), dataz[i]) * 180 / Math.PI;

                // Check for NANs
                if (double.IsNaN(xAngle[i]))
                {
                    xAngle[i] = 0;
                }

                if (double.IsNaN(yAngle[i]))
                {
                    yAngle[i] = 0;
                }

                if (double.IsNaN(zAngle[i]))
                {
                    zAngle[i] = 0;
                }

                this.OutputChannels[0].AddSample(xAngle[i]);
                this.OutputChannels[0].AddLostFrameFlag(this.InputChannels[0].LostFrameFlag[i]);
                this.OutputChannels[1].AddSample(yAngle[i]);
                this.OutputChannels[1].AddLostFrameFlag(this.InputChannels[1].LostFrameFlag[i]);
                this.OutputChannels[2].AddSample(zAngle[i]);
                this.OutputChannels[2].AddLostFrameFlag(this.InputChannels[2].LostFrameFlag[i]);
            }
        }
    }
}
