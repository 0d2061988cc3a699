/*
 * Carries one heart-rate reading for an event: beats per minute, the sensor's battery level and
 * whether it is connected, each settable after construction.
 */
using System;

namespace DataLogger.TaltarexEvent
{
    public class BPMEventArgs : EventArgs
    {
        int mbeats_per_min;
        int mbattery_level;
        bool mIsConnected;

        public int BeatsPerMinute
        {
            get { return mbeats_per_min; }
            set { mbeats_per_min = value; }
        }

        public int BatteryLevel
        {
            get { return mbattery_level; }
            set { mbattery_level = value; }
        }
       
        public bool IsConnected
        {
            get { return mIsConnected; }
            set { mIsConnected = value; }
        }

        /// <summary>
        /// The heartRate argument is stored as BeatsPerMinute, and no range is checked on either
        /// number.
        /// </summary>
        public BPMEventArgs(int heartRate, int batteryLevel,bool isConnected)
        {
            mbeats_per_min = heartRate;
            mbattery_level = batteryLevel;
            mIsConnected = isConnected;
        }
    }
}
