/*
 * Plain data record for one heart rate sensor row, read by the list adapter.
 */
namespace DataLogger.HeartRateSensor
{
    public class HRSensor_Properties
    {

        public string Name { get; set; }
        public string Status { get; set; }
        public int SensorImage { get; set; }
        public string Battery { get; set; }
    }
}
