/*
 * Frame carrying simulated samples as a double array, tagged with component ID and frame number.
 */
using System;

namespace SolmeLix.Frames
{
    internal class SimFrame : FwFrame
    {
        public double[] mData;

        public SimFrame(Guid id, int frameNum, double[] data)
        {
            ComponentId = id; 
            FrameNumber = frameNum;
            mData = data;
        }
    }
}
