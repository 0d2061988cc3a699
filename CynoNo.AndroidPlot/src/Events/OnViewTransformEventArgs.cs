/*
 * Carries either a translation or a matrix, depending on which constructor builds it.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Graphics;

namespace CynoNo.AndroidPlot.Events {
	public class OnViewTransformEventArgs:EventArgs {
		private Matrix mMatrix;
		private float mDx;
		private float mDy;


		/// <summary>
		/// This form leaves TransformMatrix null, and the matrix form leaves Dx and Dy at 0, so a
		/// handler must check which one it received.
		/// </summary>
		public OnViewTransformEventArgs(float dx,float dy) {
			mDx = dx;
			mDy = dy;
		}

		public OnViewTransformEventArgs(Matrix matrix) {
			mMatrix = matrix;
		}
		public Matrix TransformMatrix {
			get {
				return mMatrix;
			}
		}
		public float Dx {
			get {
				return mDx;
			}
		}
		public float Dy {
			get {
				return mDy;
			}
		}
	}
}
