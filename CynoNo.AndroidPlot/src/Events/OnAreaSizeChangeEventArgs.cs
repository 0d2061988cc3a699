/*
 * Carries a new width and height for an area-size change; unlike the other event payloads, both
 * values have setters, so a handler can overwrite them after construction.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Graphics;
namespace CynoNo.AndroidPlot.Events
{
	public class OnAreaSizeChangeEventArgs : EventArgs
	{
		private int mWidth = 0;
		private int mHeight = 0;
		public OnAreaSizeChangeEventArgs(int inputWidth, int inputHeight) {
			mWidth = inputWidth;
			mHeight = inputHeight;
		}

		public int Width {
			get {
				return mWidth;
			}
			set {
				mWidth = value;
			}
		}
		public int Height {
			get {
				return mHeight;
			}
			set {
				mHeight = value;
			}
		}
	}
}
