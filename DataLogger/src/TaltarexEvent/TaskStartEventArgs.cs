/*
 * Two empty event payloads, one marking that a task starts and one that it completes.
 */
using System;

namespace DataLogger.TaltarexEvent
{
   public class TaskStartEventArgs:EventArgs
    {
        public TaskStartEventArgs()
        {
        }
    }

    public class TaskCompleteEventArgs : EventArgs
    {
        public TaskCompleteEventArgs()
        {
        }
    }
}
