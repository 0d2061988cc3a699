using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Transform windowed.
    /// </summary>
    public class TransformWindowed : Transform
    {
        public List<int> AnalysisWindowSizes = new List<int>();
        public double WindowSeconds;
        public List<List<float>> AnalysisWindowValues = new List<List<float>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformWindowed"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="windowSamples">Window samples.</param>
        public TransformWindowed(int inputChans, int outputChans, int windowSamples) : base(inputChans, outputChans)
        {
            // In the sample-count form every input channel gets the same window size up front.
            for (int i = 0; i < inputChans; i++)
            {
                this.AnalysisWindowSizes.Add(windowSamples);
                this.AnalysisWindowValues.Add(new List<float>());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformWindowed"/> class.
        /// </summary>
        /// <param name="inputChans">Input channels.</param>
        /// <param name="outputChans">Output channels.</param>
        /// <param name="windowTime">Window time.</param>
        public TransformWindowed(int inputChans, int outputChans, double windowTime) : base(inputChans, outputChans)
        {
            // In the seconds form, window sizes are computed lazily in ProcessData once channel
            // sample rates are known.
            WindowSeconds = windowTime;
        }

        /// <summary>
        /// Windows the full event.
        /// </summary>
        public virtual void WindowFullEvent()
        {
        }

        /// <summary>
        /// Processes the data.
        /// </summary>
        public override void ProcessData()
        {
            // For each input
            for (int channelIdx = 0; channelIdx < InputChannels.Count; channelIdx++)
            {
                if (AnalysisWindowValues.Count <= channelIdx)
                {
                    AnalysisWindowValues.Add(new List<float>());
                    // Seconds are converted to samples and truncated. For example, 2000 Hz * 0.5 s
                    // gives 1000.
                    AnalysisWindowSizes.Add((int)(InputChannels[channelIdx].SampleRate * WindowSeconds));
                }

                // Determine how many samples we have left to fill our window
                int totalInputSamples = InputChannels[channelIdx].Samples.Count;
                int existingSamples = AnalysisWindowValues[channelIdx].Count;
                int newSamples = 0;
                // A total strictly below the window size appends every incoming sample. Reaching
                // or passing the size takes the else branch.
                if ((AnalysisWindowSizes[channelIdx] - (existingSamples + totalInputSamples)) > 0)
                {
                    newSamples = totalInputSamples;
                }
                else
                {
                    newSamples = AnalysisWindowSizes[channelIdx] - existingSamples;
                }

                // Add the samples to our window (append to the end)
                for (int i = 0; i < newSamples; i++)
                {
                    // Samples are taken from the start of the incoming block.
                    AnalysisWindowValues[channelIdx].Add((float)InputChannels[channelIdx].Samples[i]);
                }

                // This runs inside the per-channel loop, so the callback can fire once for each
                // channel that fills during one call. Incoming samples beyond those taken are not
                // carried into the new buffer.
                if (newSamples < totalInputSamples)
                {
                    // If we filled up the window, execute the callback
                    WindowFullEvent();

                    // Once we filled a window, dump the entire buffer
                    AnalysisWindowValues[channelIdx] = new List<float>();
                }
            }
        }

        /// <summary>
        /// Verifies the sample rates.
        /// </summary>
        /// <returns><c>true</c>, if sample rates was verified, <c>false</c> otherwise.</returns>
        public override bool VerifySampleRates()
        {
            // No sample-rate check is made for windowed transforms.
            return true;
        }
    }
}
