/*
 * Binds a list of heart rate sensor records to list rows. A row is inflated only when Android
 * offers no recycled view; otherwise the view holder stored in the row's Tag is reused. Null
 * fields are replaced with placeholders, and an empty list still yields a row showing the unknown
 * sensor text.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using DataLogger.TaltarexFileBrowser;

namespace DataLogger.HeartRateSensor
{
    public class MyCustomListAdapter : ArrayAdapter<HRSensor_Properties>
    {

        /// <summary>
        /// GetView reads this list directly by position, not the base adapter's items, so each
        /// position it is given must be valid for this list.
        /// </summary>
        List<HRSensor_Properties> heartRateSensors;
        Context _context;


        public MyCustomListAdapter(Context context, List<HRSensor_Properties> heartRateSensors)
            : base(context, Resource.Layout.hr_sensor_layout, Android.Resource.Id.Text1, heartRateSensors)
        {


            _context = context;
            this.heartRateSensors = heartRateSensors;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            //Reuse/Create convert view and view holder

            HRSensorListViewHolder viewHolder;

            var view = convertView;


            // convertView is null when there is no row to recycle. The layout is then inflated
            // with attachToRoot false, because the list attaches the returned view itself.
            if (null == view)

            {
                view = Helpers.GetLayoutInflater(_context).Inflate(Resource.Layout.hr_sensor_layout, parent, false);

                TextView name = view.FindViewById<TextView>(Resource.Id.SensorNameText);
                TextView status = view.FindViewById<TextView>(Resource.Id.StatusText);
                TextView battery = view.FindViewById<TextView>(Resource.Id.BatteryText);

                ImageView img = view.FindViewById<ImageView>(Resource.Id.SensorImage);


                viewHolder = new HRSensorListViewHolder(name, status, battery, img);
                // Storing the holder in Tag is what lets the else branch below cast it back
                // instead of calling FindViewById on every row.
                view.Tag = viewHolder;
            }

            else

            {
                view = convertView;
                viewHolder = (HRSensorListViewHolder)view.Tag;
            }


            // With no sensors, the placeholder branch avoids indexing an empty list. Otherwise a
            // null name shows the unknown sensor string, and a null status or battery shows a
            // single space.
            if (heartRateSensors.Count != 0)
            {
                viewHolder.Update(

                     //if the sensor has no name show it as unknown sensor

                     ( heartRateSensors[position].Name == null) ? _context.GetString(Resource.String.unknown_sensor_list_item) : heartRateSensors[position].Name,
                     (heartRateSensors[position].Status == null) ? " " : heartRateSensors[position].Status,
                     (heartRateSensors[position].Battery == null) ? " " : heartRateSensors[position].Battery,
                     heartRateSensors[position].SensorImage
                    );
            }
            else
            {
                // Here default is the int 0, so no real image resource id is passed.
                viewHolder.Update(

                       _context.GetString(Resource.String.unknown_sensor_list_item),
                       " ",
                       " ",
                      default
                       );
            }

            return view;
        }
    }
}
