/*
 * Frame holding an assembled byte payload, the start and stop time and frame values it was built
 * with, and a dropped-frame flag.
 */
using System;

namespace SolmeLix.Frames
{
    internal class TaltarexFrame : FwFrame
    {
        public string Debug;
        public int StartTime;
        public int StartFrame;
        public int StopTime;
        public int StopFrame;
        public byte[] Buf;

        public TaltarexFrame(Guid id, int frameNumber, int startTime, int startFrame, 
            int stopTime, int stopFrame, bool droppedFrame, byte[] data)
        {
            ComponentId = id;
            FrameNumber = frameNumber;
            StartTime = startTime;
            DroppedFrame = droppedFrame;
            // Debug text is built once here, so later changes to FrameNumber or ComponentId do not
            // update it.
            Debug = "Frame " + FrameNumber + " - Sensor " + id;
            StartFrame = startFrame;
            StopFrame = stopFrame;
            StopTime = stopTime;
            Buf = data;
        }

        public byte[] GetFrameData()
        {
            return Buf;
        }
    }
}
