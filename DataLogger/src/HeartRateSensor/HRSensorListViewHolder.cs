/*
 * Caches the four views of one sensor list row so an adapter can refill a recycled row without
 * looking the views up again. The constructor stores them once, and Update then overwrites their
 * text and image.
 */
using Android.Widget;
using Java.Lang;

namespace DataLogger.HeartRateSensor
{
    /// <summary>
    /// Derives from Java.Lang.Object so that an instance can be stored in an Android View.Tag.
    /// </summary>
    public class HRSensorListViewHolder : Object
    {

        public TextView SensorName { get; private set; }
        public TextView SensorStatus { get; private set; }
        public TextView BatteryLevel { get; private set; }
        public ImageView SensorImage { get; private set; }

        public HRSensorListViewHolder(TextView name, TextView status, TextView battery, ImageView sensorImage)
        {
            SensorName = name;
            SensorStatus = status;
            BatteryLevel = battery;
            SensorImage = sensorImage;
        }

        public void Update(string sensorname, string status, string battery, int sensorImageResourceId)
        {
            // All elements affected are added here
            SensorName.Text = sensorname;
            SensorStatus.Text = status;
            BatteryLevel.Text = battery;
            SensorImage.SetImageResource(sensorImageResourceId);
        }
    }
}
