/*
 * Plain data holder pairing a SensorTaltarexBt with its name, ID, detail and status text; the
 * empty constructor sets nothing, so callers fill every property.
 */
using SolmeLix.Components.TaltarexBT;
using System;

namespace DataLogger.TaltarexSensor
{
    public class TaltarexDevice
    {
        #region Ctor
        public TaltarexDevice() { }
        #endregion 

        #region Public Properties
        public string Name { get; set; }
        public Guid ID { get; set; }
        public string Detail { get; set; }
        public string Status { get; set; }

        public SensorTaltarexBt Sensor { get; set; }
        #endregion
    }
}
