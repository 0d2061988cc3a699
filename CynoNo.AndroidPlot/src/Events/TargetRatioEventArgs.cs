/*
 * Pairs a sensor id with a float ratio; both are fixed at construction and readable through
 * get-only properties.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Graphics;

namespace CynoNo.AndroidPlot.Events
{
	public class TargetRatioEventArgs : EventArgs
	{
		Guid _Id;
		float _Ratio;

		public TargetRatioEventArgs(Guid id, float ratio)
		{
			_Id = id;
			_Ratio = ratio;
		}
		public Guid SensorID
		{
			get
			{
				return _Id;
			}
		}
		public float Ratio
		{
			get
			{
				return _Ratio;
			}
		}
	}
}
