using System;
using System.Collections.Concurrent;

namespace SolmeLix.Utils.Simulated
{
    /// <summary>
    /// Sim frame builder
    /// </summary>
    internal class SimFrameBuilder
    {
        /// <summary>
        /// The m frame list.
        /// </summary>
        private double[] mFrameList;
        /// <summary>
        /// The m output queue.
        /// </summary>
        private readonly BlockingCollection<SolmeLix.Frames.FwFrame> mOutputQueue;
        /// <summary>
        /// The m id.
        /// </summary>
        private readonly Guid mId;
        /// <summary>
        /// The m interval.
        /// </summary>
        private int mInterval;
        /// <summary>
        /// The m frame number.
        /// </summary>
        private int mFrameNumber = 1;
        /// <summary>
        /// The samples processed.
        /// </summary>
        private int samplesProcessed;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimFrameBuilder"/> class.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="queue">Queue.</param>
        /// <param name="interval">Interval.</param>
        public SimFrameBuilder(Guid id, BlockingCollection<SolmeLix.Frames.FwFrame> queue, int interval)
        {
            this.mId = id;
            this.mOutputQueue = queue;
            this.mInterval = interval;
            // One buffer of mInterval samples; each frame takes a copy of it.
            this.mFrameList = new double[mInterval];
            // Frame numbers start at 1.
            this.mFrameNumber = 1;
        }

        /// <summary>
        /// Processes the frame.
        /// </summary>
        /// <param name="value">Value.</param>
        public void ProcessFrame(double value)
        {
            // A full buffer is queued only when the next sample arrives. With interval 3, the 4th
            // sample queues frame 1 and then lands at index 0.
            if (this.samplesProcessed == this.mInterval)
            {
                this.mOutputQueue.Add(new SolmeLix.Frames.SimFrame(this.mId, this.mFrameNumber, (double[])this.mFrameList.Clone()));
                this.samplesProcessed = 0;
                this.mFrameNumber++;
            }
            this.mFrameList[this.samplesProcessed] = value;
            this.samplesProcessed += 1;
        }
    }
}
