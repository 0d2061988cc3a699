/*
 * Subject side of an observer pair: register observers, then broadcast freeze or release.
 */
namespace CynoNo.AndroidPlot.Abstraction
{
    internal interface IFreezeScreenManager
    {
        void Subscribe(IFreezeScreenObserver ob);
        void Unsubscribe(IFreezeScreenObserver ob);
        void FreezeScreenNotify();
        void ReleaseScreenNotify();
    }
}
