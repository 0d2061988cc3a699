/*
 * Holds two payloads with get-only properties: a drop event with a name, touch point and body map
 * tag, and a touch-up event that carries only a name.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Graphics;

namespace CynoNo.AndroidPlot.Events {
	public class OnViewDropEventArgs:EventArgs {
		private string mName;
		private PointF mPoint;
		private int mBodymapTag;
		/// <summary>
		/// The argument order is name, point, tag, while the drag payload starts with the view and
		/// then the point.
		/// </summary>
		public OnViewDropEventArgs(string name, PointF point,int bodymapTag) {
			mName = name;
			mPoint = point;
			mBodymapTag = bodymapTag;
		}
		public PointF TouchPoint {
			get {
				return mPoint;
			}
		}
		public string Name {
			get {
				return mName;
			}
		}
		public int BodymapTag {
			get {
				return mBodymapTag;
			}
		} 
	}

	public class OnTouchUpEventArgs:EventArgs {
		private string mName;
		public OnTouchUpEventArgs(string name) {
			mName = name;
		}
		public string Name {
			get {
				return mName;
			}
		}
	}
}
