/*
 * Lets a class announce task start and completion through two events; TopActivity implements it.
 */
using System;
using DataLogger.TaltarexEvent;

namespace DataLogger.TaltarexInterface
{
    interface ITaskEventHandler
    {

        event EventHandler<TaskStartEventArgs> TaskStart;
        event EventHandler<TaskCompleteEventArgs> TaskComplete;
    }
}
