using System;
using SolmeLix.Channels;
using System.Linq;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Amplitude Analysis Class
    /// </summary>
    public class TransformAmplitudeAnalysis : TransformWindowed
    {
        private Guid NormalChannelID;
        private bool CalculateRMS;
        /// <summary>
        /// One output value per channel per full window.
        /// </summary>
        public const int OutputValuesPerChannel = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformAmplitudeAnalysis"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="normalChannel">Normal channel.</param>
        /// <param name="windowPoints">Window points.</param>
        /// <param name="calculateRMS">Calculate RMS.</param>
        public TransformAmplitudeAnalysis(int inputChans, int outputChans, SolmeLix.Channels.Channel normalChannel, int windowPoints = 250, bool calculateRMS = true)
            : base(inputChans, outputChans, windowPoints)
        {
            // normalChannel must not be null; only its Id is kept.
            NormalChannelID = normalChannel.Id;
            CalculateRMS = calculateRMS;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformAmplitudeAnalysis"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="normalChannel">Normal channel.</param>
        /// <param name="windowSeconds">Window seconds.</param>
        /// <param name="calculateRMS">Calculate RMS.</param>
        public TransformAmplitudeAnalysis(int inputChans, int outputChans, SolmeLix.Channels.Channel normalChannel, double windowSeconds = 1.0, bool calculateRMS = true)
            : base(inputChans, outputChans, windowSeconds)
        {
            NormalChannelID = normalChannel.Id;
            CalculateRMS = calculateRMS;
        }

        /// <summary>
        /// Windows the full event.
        /// </summary>
        public override void WindowFullEvent()
        {
            base.WindowFullEvent();

            // Analyze the samples
            for (int chIdx = 0; chIdx < AnalysisWindowValues.Count; chIdx++)
            {
                // The value written is the root mean square of the stored window samples, or their arithmetic mean when RMS is off. LINQ
                // Average throws on an empty list, so every channel's window must hold at least
                // one sample here. Output channel index matches input channel index.
                Double rms = CalculateRMS
                    ? Math.Sqrt(AnalysisWindowValues[chIdx].Average(v => (double)v * v))
                    : AnalysisWindowValues[chIdx].Average();
                OutputChannels[chIdx].AddSample(rms);
                OutputChannels[chIdx].AddLostFrameFlag(false);
            }
        }
    }
}
