/*
 * Defines a trigger contract for requesting start and stop and for disarming, and a Taltarex
 * version that keeps all trigger state in one TriggerStatus struct. SetStart and SetStop only set
 * the requested flags.
 */
namespace SolmeLix.Utils
{
    public abstract class Triggers
    {
        public abstract bool Armed { get; }
        public abstract void SetStart();
        public abstract void SetStop();
        public abstract void Disarm();
    }

    public class TaltarexTrigger: Triggers
    {
        internal struct TriggerStatus
        {
            internal bool startTrig;
            internal bool stopTrig;
            internal bool startTrigReceived;
            internal bool stopTrigReceived;
            internal int startFrame;
            internal int startTime;
            internal int stopFrame;
            internal int stopTime;
            internal bool startFlag;
        }

        internal TriggerStatus Status;

        public override bool Armed => Status.startTrig || Status.stopTrig;

        public bool StartTrig => Status.startTrig;
        public bool StopTrig => Status.stopTrig;

        public TaltarexTrigger()
        {
            // Frames start at -1 while times start at 0; Disarm clears only the flags and leaves
            // frame and time fields untouched.
            Status.startFrame = -1;
            Status.stopFrame = -1;
        }

        public override void Disarm()
        {
            Status.startTrig = false;
            Status.stopTrig = false;
            Status.startTrigReceived = false;
            Status.stopTrigReceived = false;
            Status.startFlag = false;
        }

        public override void SetStart()
        {
            Status.startTrig = true;
        }

        public override void SetStop()
        {
            Status.stopTrig = true;
        }

        /// <summary>
        /// Keeps the requested start and stop flags but resets every other field to its default, so
        /// frames become 0 rather than the -1 set by the constructor.
        /// </summary>
        internal void PrepForRun()
        {
            //cache pin settings
            bool start = Status.startTrig;
            bool stop = Status.stopTrig;
            //reset status
            Status = new TriggerStatus
            {
                startTrig = start,
                stopTrig = stop,
            };
        }
    }
}
