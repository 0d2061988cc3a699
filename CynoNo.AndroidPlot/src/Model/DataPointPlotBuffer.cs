/*
 * Keeps a bounded, ordered list of DataPoint references for plotting and counts how many points
 * have entered it. Points pushed at the front put the newest at index 0 and trim overflow from the
 * end. Points appended at the tail trim overflow from the front, so the two modes keep opposite
 * age orders and mixing them leaves no single order. ClearAndAdd replaces the contents without
 * trimming. ClearAll, or a change to BufferSize, empties the list and zeroes the counter.
 */
using System.Collections.Generic;
using System.Linq;

namespace CynoNo.AndroidPlot.Model
{
    public class DataPointPlotBuffer
    {
        List<DataPoint> mDataPointBuffer;
        /// <summary>
        /// Maximum number of points kept; 1000 unless set through the constructor or BufferSize.
        /// </summary>
        int mBufferSize = 1000;

        /// <summary>
        /// Counts points added since the last ClearAll, including ones later trimmed away;
        /// ClearAndAdd does not reset it.
        /// </summary>
        double mCurrentPoint = 0;

        // Default CTOR
        public DataPointPlotBuffer()
        {
            mDataPointBuffer = new List<DataPoint>();
        }

        // non-default 
        public DataPointPlotBuffer(int bufferSize)
        {
            mDataPointBuffer = new List<DataPoint>();
            mBufferSize = bufferSize;
        }

        public double CurrentPoint
        {
            get { return mCurrentPoint; }
        }

        public int BufferSize
        {
            get { return mBufferSize; }
            set
            {
                // A new size empties the buffer instead of trimming it, while setting the same
                // value keeps the contents.
                if (mBufferSize != value)
                {
                    mBufferSize = value;
                    this.ClearAll();
                }
            }
        }

        public int Count
        {
            get { return mDataPointBuffer.Count; }
        }

        public DataPoint GetElementAtIndex(int i)
        {
            return mDataPointBuffer[i];
        }

        public DataPoint[] GetPointArray()
        {
            return mDataPointBuffer.ToArray();
        }

        public List<DataPoint> GetPointList()
        {
            // Returns the internal list itself, so changes made by the caller change the buffer.
            return mDataPointBuffer;
        }

        public void InsertAtFront(DataPoint input)
        {
            //don't modify the introduction order
            if (mDataPointBuffer == null)
                return;
            mDataPointBuffer.Insert(0, input);
            lock (this)
            {
                // Example with size 3: [a, b, c] plus d at the front becomes [d, a, b, c], then
                // the loop drops c to leave [d, a, b].
                while (mDataPointBuffer.Count > mBufferSize)
                {
                    mDataPointBuffer.Remove(mDataPointBuffer.Last());
                }
            }
            mCurrentPoint++;
        }
        public void AddToTail(DataPoint[] input)
        {
            //don't modify the introduction order
            if (input == null)
                return;
            if (mDataPointBuffer == null)
                return;
            for (int i = 0; i < input.Length; i++)
            {
                mDataPointBuffer.Add(input[i]);
                mCurrentPoint++;
            }
            // Example with size 3: [a, b] plus [c, d] becomes [a, b, c, d], and RemoveRange(0, 1)
            // drops a, the oldest.
            if (mDataPointBuffer.Count > mBufferSize)
            {
                mDataPointBuffer.RemoveRange(0, mDataPointBuffer.Count - mBufferSize);
            }
        }
        public void InsertAtFront(DataPoint[] input)
        {
            //don't modify the introduction order
            if (input == null)
                return;
            if (mDataPointBuffer == null)
                return;
            // Each element goes to index 0, so the input ends up reversed: [a] plus [b, c] gives
            // [c, b, a], with the input's last element newest.
            for (int i = 0; i < input.Length; i++)
            {
                mDataPointBuffer.Insert(0, input[i]);
                mCurrentPoint++;
            }
            if (mDataPointBuffer.Count > mBufferSize)
            {
                mDataPointBuffer.RemoveRange(mBufferSize, mDataPointBuffer.Count - mBufferSize);
            }
        }
        public void ClearAndAdd(DataPoint[] input)
        {
            if (input == null)
                return;
            if (mDataPointBuffer == null)
                return;
            // Reverses the input like InsertAtFront but skips trimming, so more than BufferSize
            // points can stay, and the counter keeps growing from its previous value.
            mDataPointBuffer.Clear();
            //don't modify the introduction order
            for (int i = 0; i < input.Length; i++)
            {
                mDataPointBuffer.Insert(0, input[i]);
                mCurrentPoint++;
            }
        }

        public void ClearAll()
        {
            mDataPointBuffer.Clear();
            mCurrentPoint = 0;
        }
    }
}
