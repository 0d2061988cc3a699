/*
 * An empty event payload that signals a sensor scan has finished.
 */
using System;

namespace DataLogger.TaltarexEvent
{
    public class OnSensorScanCompleteEventArgs : EventArgs
    {
        public OnSensorScanCompleteEventArgs()
        {

        }
    }
}
