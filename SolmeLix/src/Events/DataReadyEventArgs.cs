using SolmeLix.Frames;
using SolmeLix.Transforms;
using System;
using System.Collections.Generic;

namespace SolmeLix.Events
{
    /// <summary>
    /// Internal counterpart of ComponentDataReadyEventArgs that carries a list instead of an array.
    /// </summary>
    internal class DataReadyEventArgs : EventArgs
    {
        public List<TransformData> Data { get; set; }
    }

    /// <summary>
    /// Event for when data is ready.
    /// </summary>
    public class ComponentDataReadyEventArgs : EventArgs
    {
        /// <summary>
        /// An array of TransformData, divided into the channels of the source device.
        /// </summary>
        public TransformData[] Data { get; set; }
    }

}
