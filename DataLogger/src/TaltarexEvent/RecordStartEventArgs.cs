/*
 * Two empty event payloads, one signalling that recording starts and one that it stops.
 */
using System;

namespace DataLogger.TaltarexEvent
{
   public  class RecordStartEventArgs : EventArgs
    {

        public RecordStartEventArgs()
        {
        }
    }

    public class RecordStopEventArgs : EventArgs
    {

        public RecordStopEventArgs()
        {
        }
    }
}
