/*
 * Shows any list of objects in a layout the caller chooses by writing each item's ToString text
 * into that layout's Text1 view.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace DataLogger.TaltarexAdapter
{
    public class GenericObjectAdapter<T> : GenericAdapterBase<T>
    {
        public GenericObjectAdapter(Activity context, int resource, IList<T> items)
            : base(context, resource, items)
        {
        }

        public override View GetView	(int position, View convertView , ViewGroup parent )
        {
            View view = convertView;

            // The layout given to the constructor must contain a TextView with Android's Text1 id;
            // otherwise FindViewById returns null and setting Text throws.
            if (view == null)
                view = context.LayoutInflater.Inflate(resource, null);

            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = items[position].ToString();

            return view;
        }
    }

}
