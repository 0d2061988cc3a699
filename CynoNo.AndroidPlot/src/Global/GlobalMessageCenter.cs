/*
 * Keeps one process-wide list of freeze-screen observers and passes freeze and release events to
 * each subscribed observer in the order they subscribed. Observers register through the shared
 * instance, which is created on first access. Each notification calls the observers one after
 * another, synchronously, on the calling thread.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Abstraction;

namespace CynoNo.AndroidPlot.Global
{
    public class GlobalMessageCenter : IFreezeScreenManager
    {
        private static GlobalMessageCenter mMessageSubject;
        private System.Collections.Generic.List<IFreezeScreenObserver> mObservers = new System.Collections.Generic.List<IFreezeScreenObserver>();


        private GlobalMessageCenter() { }

        public static GlobalMessageCenter MessageSubject
        {
            get
            {
                if (mMessageSubject == null)
                {
                    mMessageSubject = new GlobalMessageCenter();
                }
                return mMessageSubject;
            }
        }

        public void Subscribe(IFreezeScreenObserver ob)
        {
            // Duplicates are allowed, so subscribing the same observer twice makes it receive
            // every notification twice.
            mObservers.Add(ob);
        }

        public void Unsubscribe(IFreezeScreenObserver ob)
        {
            // List.Remove drops only the first matching entry and does nothing if the observer is
            // absent.
            mObservers.Remove(ob);
        }

        public void FreezeScreenNotify()
        {
            mObservers.ForEach(x => x.OnReceiveFreezeScreen());
        }

        public void ReleaseScreenNotify()
        {
            mObservers.ForEach(x => x.OnReleaseFreezeScreen());
        }
    }

}
