/*
 * Carries the SensorSetting sent with an MVC save. The constructor stores it, and the property
 * lets a handler read it or replace it.
 */
using System;

using DataLogger.TaltarexSensor;

namespace DataLogger.TaltarexLayout
{
    public class OnMVCSaveEventArgs : EventArgs
    {
        private SensorSetting mSensorSetting;

        public SensorSetting SensorSetting
        {
            get { return mSensorSetting; }
            set { mSensorSetting = value; }
        }

        public OnMVCSaveEventArgs(SensorSetting sensorSettingInput)
        {
            mSensorSetting = sensorSettingInput;
        }
    }
}
