/*
 * Observer side: receives the freeze and release callbacks broadcast by IFreezeScreenManager.
 */
namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IFreezeScreenObserver
    {
        void OnReceiveFreezeScreen();
        void OnReleaseFreezeScreen();
    }
}
