/*
 * A spinner adapter that shows the list it is given. In the drop-down, it paints the row at the
 * position last passed to setSelection with a highlight background.
 */
using System;
using System.Collections;

using Android.Content;
using Android.Views;
using Android.Widget;

namespace CynoNo.AndroidPlot.Adapters
{
	class PlotModelSpinnerAdapter : ArrayAdapter
	{
		IList mItems;
		/// <summary>
		/// -1 matches no position, so no row is highlighted until setSelection runs.
		/// </summary>
		int mSelectedIndex=-1;

		public PlotModelSpinnerAdapter (Context context, int resource, IList objects) 
									: base (context, resource, objects)
		{
			mItems = objects;
		}

		public void setSelection(int position)
		{
			mSelectedIndex = position;
		}



		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			return base.GetView (position, convertView, parent);
		}

		public override View GetDropDownView (int position, View convertView, ViewGroup parent)
		{
			View view = base.GetDropDownView (position, convertView, parent);
			Console.WriteLine ("position:{0}", position);
			if (position == mSelectedIndex) {
				Console.WriteLine ("match position:{0}", position);
				view.SetBackgroundResource (AndroidPlot.Resource.Drawable.plotmodel_selected_background);
			}
			return view;
		}
	}
}
