using CynoNo.AndroidPlot.Global;

namespace CynoNo.AndroidPlot.Abstraction
{
    /// <summary>
    /// Callbacks for plot gestures; scale changes and scale end both get the accumulated scale, the
    /// current scale, the orientation and the mode.
    /// </summary>
    public interface IPlotGestureHandler
    {
        /*
		 * Handle double tap
		 */
        void DoubleTapHandle();

		/*
		 * On scale start
		 */
        void OnScaleBegin();

		/*
		 * On scale change
		 */
        void OnChangeScale(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode);

		/*
		 * On scale end
		 */
        void OnScaleEnd(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode);
    }
}
