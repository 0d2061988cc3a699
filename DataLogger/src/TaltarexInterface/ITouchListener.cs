/*
 * Receives a single tap as the raw Android MotionEvent.
 */
using Android.Views;

namespace DataLogger.TaltarexInterface
{
    public interface ITouchListener
    {
        void OnSingleTap(MotionEvent e);
    }
}
