/*
 * Binds a list of GATT services to Android's built-in two-line list item, with the service UUID on
 * the first line and its type on the second.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DataLogger.TaltarexAdapter
{
    public class ServicesAdapter : GenericAdapterBase<BluetoothGattService>
    {
        public ServicesAdapter(Activity context, IList<BluetoothGattService> items) : base(context, Android.Resource.Layout.SimpleListItem2, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            // convertView is reused when Android offers one; otherwise a fresh two-line item is
            // inflated without a parent, and both texts are overwritten either way.
            if (view == null)
                view = context.LayoutInflater.Inflate(resource, null);

            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = "UUID:" + items[position].Uuid;
            view.FindViewById<TextView>(Android.Resource.Id.Text2).Text = "Type: " + items[position].Type;

            return view;
        }

    }
}
