using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DataLogger.TaltarexLayout
{
    /// <summary>
    /// The event arguments contain the sensor setting
    /// that was chosen.
    /// </summary>
    public class OnMVCDismissEventArgs : EventArgs
    {
        private TaltarexSensor.SensorSetting mSensorSetting;

        /// <summary>
        /// Saves the sensor settings
        /// </summary>
        public TaltarexSensor.SensorSetting SensorSetting
        {
            get { return mSensorSetting; }
            set { mSensorSetting = value; }
        }

        /// <summary>
        /// The constructor routes through the property setter, so the stored setting is whatever
        /// was passed in; no null check is made, and listeners may later overwrite it through the
        /// setter.
        /// </summary>
        public OnMVCDismissEventArgs(TaltarexSensor.SensorSetting sensorSettingInput)
        {
            SensorSetting = sensorSettingInput;
        }
    }
}
