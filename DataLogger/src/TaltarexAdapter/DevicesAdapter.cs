/*
 * Binds a list of Bluetooth devices to Android's built-in two-line list item, with each device's
 * name on the first line and its address on the second.
 */
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DataLogger.TaltarexFragment;

namespace DataLogger.TaltarexAdapter
{
    public class DevicesAdapter : GenericAdapterBase<BluetoothDevice>
    {
        List<BluetoothDevice> discoveredDevices = null;
        public DevicesAdapter(Activity context, IList<BluetoothDevice> items) : base(context,Android.Resource.Layout.SimpleListItem2,items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            // A recycled row is reused as it is and both texts are overwritten, so nothing from
            // its earlier device remains.
            if (view == null)
                view = context.LayoutInflater.Inflate(resource, null);

            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = items[position].Name;
            view.FindViewById<TextView>(Android.Resource.Id.Text2).Text = "Address: " + items[position].Address;

            return view;
        }

    }
}
