/*
 * Event payloads for the sensor-view create, delete and click notifications and for a drag-view
 * disconnect; each class copies its constructor arguments into private fields and exposes them
 * only through get-only properties with no setters.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Graphics;

namespace CynoNo.AndroidPlot.Events {
	public class BodySensorViewCreateEventArgs:EventArgs {
		private string mName;
		private PointF mPoint;
		private Guid mID;
		private string mMuslceName;
		private Matrix mMatrix;
		private int mBodymapTag;
		/// <summary>
		/// Parameters come in the order name, id, matrix, point, muscleName, bodyTag, which differs
		/// from the property order; name and muscleName are both strings, so swapping them still
		/// compiles.
		/// </summary>
		public BodySensorViewCreateEventArgs(string name,Guid id,Matrix matrix,PointF point,string muscleName, int bodyTag) {
			mName = name;
			mID = id;
			mMatrix = matrix;
			mPoint = point;
			mMuslceName = muscleName;
			mBodymapTag = bodyTag;
		}

		public Matrix ImageMatrix {
			get {
				return mMatrix;
			}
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
		public string MuscleName {
			get {
				return mMuslceName;
			}
		}
		public Guid ID {
			get {
				return mID;
			}
		}
		public int BodymapTag {
			get {
				return mBodymapTag;
			}
		}
	}

	public class BodySensorViewDeleteEventArgs:EventArgs {
		private string mName;
		private Guid mID;


		public BodySensorViewDeleteEventArgs(string name,Guid id) {
			mName = name;
			mID = id;
		}
		public string Name {
			get {
				return mName;
			}
		}
		/// <summary>
		/// Returns the id passed to the constructor; the delete and click payloads call this value
		/// SensorID, while the create payload names it ID.
		/// </summary>
		public Guid SensorID {
			get {
				return mID;
			}
		}
	}


	public class ClickBodySensorEventArgs:EventArgs {
		private Guid _Id;
		private string _Name;
		private bool _IsSelected;

		public ClickBodySensorEventArgs(Guid id, string name,bool isSelected) {
			_Id = id;
			_Name = name;
			_IsSelected = isSelected;
		}
		public Guid SensorID {
			get {
				return _Id;
			}
		}
		public string Name {
			get {
				return _Name;
			}
		}
		public bool IsSelected {
			get {
				return _IsSelected;
			}
		}
	}

	public class OnDragViewDisconnectArgs:System.EventArgs {
		private Guid _Id;
		string name;
		public OnDragViewDisconnectArgs(Guid id) {
			_Id = id;
		}
		public Guid SensorID {
			get {
				return _Id;
			}
		}
	}

}
