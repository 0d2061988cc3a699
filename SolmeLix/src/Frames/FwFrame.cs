/*
 * Base frame: sequence number, owning component, and a dropped-frame flag.
 */
using System;

namespace SolmeLix.Frames
{
    internal abstract class FwFrame 
    {
        internal int FrameNumber { get; set; }

        internal Guid ComponentId { get; set; }

        internal bool DroppedFrame { get; set; }
    }
}
