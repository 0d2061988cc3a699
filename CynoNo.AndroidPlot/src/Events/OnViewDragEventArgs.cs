/*
 * Payload for a view drag: the dragged view, the point, a name and a body map tag, all fixed at
 * construction.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Graphics;

namespace CynoNo.AndroidPlot.Events {
	public class OnViewDragEventArgs:EventArgs {
		private View mDraggedView;
		private string mName;
		private PointF mPoint;
		private int mBodymapTag;
		/// <summary>
		/// The bodymapid argument is returned as BodymapTag; the arguments come view, point, name,
		/// while the drop payload takes name first.
		/// </summary>
		public OnViewDragEventArgs(View view,PointF point,string name,int bodymapid) {
			mDraggedView = view;
			mPoint = point;
			mName = name;
			mBodymapTag = bodymapid;
		}
		public View DraggedView {
			get {
				return mDraggedView;
			}
		}
		public PointF DraggedPoint {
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
}
