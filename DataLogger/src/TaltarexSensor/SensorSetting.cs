/*
 * Subset of a SensorItem's configuration: the copy constructor takes the ID, MVC target and ratio,
 * mode, names, selection flag and GPIO, and leaves the display, device and battery fields behind.
 */
using System;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Utils;

namespace DataLogger.TaltarexSensor
{
    public class SensorSetting
    {
        #region Public Properties
        public Guid ID { get; set; }

        public double TargetMVC { get; set; } = 0.0f;

        public bool IsTarget { get; set; } = false;

        public int SensorGPIO { get; set; }

        public string SensorMode { get; set; }

        public float MVCRatio { get; set; }

        public string SensorName { get; set; }

        public string AliasName { get; set; }

        public SensorSetting() { }

        public bool IsSelected { get; set; }
        /// <summary>
        /// Reads every value straight from item, so a null item throws NullReferenceException;
        /// later property changes on the item are not reflected here.
        /// </summary>
        public SensorSetting(SensorItem item)
        {
            ID = item.SensorID;
            TargetMVC = item.TargetMVC;
            IsTarget = item.IsTarget;
            SensorMode = item.SensorMode;
            MVCRatio = item.MVCRatio;
            SensorName = item.SensorName;
            AliasName = item.AliasName;
            IsSelected = item.IsSelected;
            SensorGPIO = item.SensorGPIO;
        }
        #endregion
    }
}
