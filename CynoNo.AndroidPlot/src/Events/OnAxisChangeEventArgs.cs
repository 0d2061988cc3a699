/*
 * Snapshots an axis change at construction: the visible X and Y bounds, the movement deltas, a
 * scale factor and the gesture orientation and mode. No property has a setter.
 */
using System;
using Android.Content;
using Android.Views;

namespace CynoNo.AndroidPlot.Events {
	public class OnAxisChangeEventArgs:EventArgs {
		float _Xmin;
		float _Xmax;
		float _Ymin;
		float _Ymax;
		float _Xdif;
		float _Ydif;
		float _Scale;
		CynoNo.AndroidPlot.Global .GestureOrientation _Orientation;
		CynoNo.AndroidPlot.Global .GestureMode _Mode;

		/// <summary>
		/// Dx and Dy return the dx and dy constructor arguments, which are stored as _Xdif and
		/// _Ydif.
		/// </summary>
		public float Dx {
			get {
				return _Xdif;
			}
		}
		public float Dy {
			get {
				return _Ydif;
			}
		}
		public float Xmin {
			get {
				return _Xmin;
			}
		}
		public float Xmax {
			get {
				return _Xmax;
			}
		}
		public float Ymin {
			get {
				return _Ymin;
			}
		}
		public float Ymax {
			get {
				return _Ymax;
			}
		}
		public float Scale {
			get {
				return _Scale;
			}
		}
		public CynoNo.AndroidPlot.Global.GestureOrientation Orientation {
			get {
				return _Orientation;
			}
		}
		public CynoNo.AndroidPlot.Global.GestureMode Mode {
			get {
				return _Mode;
			}
		}

		/// <summary>
		/// The first seven arguments are positional floats in the order xmin, xmax, ymin, ymax, dx,
		/// dy, scale, so the compiler cannot catch a swapped pair.
		/// </summary>
		public OnAxisChangeEventArgs(float xmin, float xmax, float ymin, float ymax, float dx, float dy, float scale, Global.GestureOrientation orientation, Global.GestureMode mode) {
			_Xmin = xmin;
			_Xmax = xmax;
			_Ymin = ymin;
			_Ymax = ymax;
			_Xdif = dx;
			_Ydif = dy;
			_Scale = scale;
			_Orientation = orientation;
			_Mode = mode;
		}

	}
}
