/*
 * Carries two flags for the start of data logging, one saying whether a sensor has been allocated
 * and one whether GPS is enabled; both can be changed after construction.
 */
using System;

namespace DataLogger.TaltarexEvent
{
    public class OnDataLoggingStartEventArgs : EventArgs
    {
        bool mSensor_allocated_flag;
        bool mGps_enabled_flag;
        public bool SensorAllocatedFlag
        {
            get { return mSensor_allocated_flag; }
            set { mSensor_allocated_flag = value; }
        }

        public bool GPSEnabledFlag
        {
            get { return mGps_enabled_flag; }
            set { mGps_enabled_flag = value; }
        }

        public OnDataLoggingStartEventArgs(bool sensor_allocated_flag, bool gps_enabled_flag)
        {
            this.mSensor_allocated_flag = sensor_allocated_flag;
            this.mGps_enabled_flag = gps_enabled_flag;
        }
    }
}
