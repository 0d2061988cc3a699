/*
 * Passes each double tap from Android's gesture detector to the plot handler and returns true so
 * the tap counts as consumed.
 */
using Android.Views;
using CynoNo.AndroidPlot.Abstraction;

namespace CynoNo.AndroidPlot.Listeners
{
	public class IPlotViewSimpleGestureListener : GestureDetector.SimpleOnGestureListener
	{
		private IPlotGestureHandler mView;

		public IPlotViewSimpleGestureListener(IPlotGestureHandler inputView)
		{
			mView = inputView;
		}

		public override bool OnDoubleTap(MotionEvent e)
		{
			System.Console.WriteLine("Double Tap Event happens in SimpleGestureListener");

			mView.DoubleTapHandle();
			return true;

		}
	}
}
