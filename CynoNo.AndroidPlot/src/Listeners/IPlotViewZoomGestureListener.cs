/*
 * Turns pinch gestures from Android's ScaleGestureDetector into calls on a plot gesture handler.
 * OnScaleBegin records the starting finger spans and resets the running scale to 1. Each OnScale
 * multiplies in the detector's step factor. It then compares how far the horizontal and vertical
 * spans have moved since the start, labelling the pinch Horizontal or Vertical. OnScaleEnd repeats
 * this once more and passes the final values to the handler.
 */
using System;
using Android.Views;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;

namespace CynoNo.AndroidPlot.Listeners
{
	public class IPlotViewZoomGestureListener : ScaleGestureDetector.SimpleOnScaleGestureListener
	{
		private IPlotGestureHandler mView;

		private float mScaleFactor;
		private float mBeginSpanX;
		private float mBeginSpanY;
		private float mEndSpanX;
		private float mEndSpanY;

		public IPlotViewZoomGestureListener(IPlotGestureHandler inputView)
		{
			mView = inputView;
		}

		public override bool OnScaleBegin (ScaleGestureDetector detector)
		{
			System.Console.WriteLine ("zoom begin");
			mBeginSpanX = detector.CurrentSpanX;
			mBeginSpanY = detector.CurrentSpanY;
			mScaleFactor = 1f;
			mView.OnScaleBegin ();
			return true;
		}

		public override bool OnScale (ScaleGestureDetector detector)
		{
			mScaleFactor *= detector.ScaleFactor;
			mEndSpanX = detector.CurrentSpanX;
			mEndSpanY = detector.CurrentSpanY;

			GestureOrientation orientation = GestureOrientation.None;
			GestureMode gestureMode = GestureMode.Zoom;

			// For example, spans going from (100, 100) to (180, 120) give 80 against 20, so the
			// pinch is Horizontal; a tie falls to Vertical.
			if (Math.Abs (mEndSpanX - mBeginSpanX) > Math.Abs (mEndSpanY - mBeginSpanY)) {
				orientation = GestureOrientation.Horizontal;
			} else {
				orientation = GestureOrientation.Vertical;
		
			}
		

			mView.OnChangeScale (mScaleFactor, detector.ScaleFactor, orientation, gestureMode);
			return true;
				
		}

		public override void  OnScaleEnd (ScaleGestureDetector detector)
		{
			mScaleFactor *= detector.ScaleFactor;
			mEndSpanX = detector.CurrentSpanX;
			mEndSpanY = detector.CurrentSpanY;

			GestureOrientation orientation = GestureOrientation.None;
			GestureMode gestureMode = GestureMode.Zoom;

			if (Math.Abs (mEndSpanX - mBeginSpanX) > Math.Abs (mEndSpanY - mBeginSpanY)) {
				orientation = GestureOrientation.Horizontal;
			} else {
				orientation = GestureOrientation.Vertical;


		
			}

			Console.WriteLine (" END zoom Scale Factor is {0}", mScaleFactor);
			mView.OnScaleEnd (mScaleFactor, detector.ScaleFactor, orientation, gestureMode);

				
		}
	}
}
