/*
 * Plain mutable record for one sensor, combining display data (image resource IDs, title, detail,
 * button text), identity (index, UUID, GUID, GPIO, names), the linked SensorTaltarexBt, MVC target
 * settings and device details such as battery voltage and power-on counts; SensorSetting copies
 * part of it.
 */
using Android.Graphics;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Utils;
using System;

namespace DataLogger.TaltarexSensor
{
    public class SensorItem
    {
        #region Public Properties
        public int SensorImageResourceId { get; set; }

        public int BatteryImageResourceId { get; set; }

        public int SignalImageResourceId { get; set; }

        public int SensorIndex { get; set; }

        public bool IsSelected { get; set; }

        public string SensorTitle { get; set; }

        public string SensorDetail { get; set; }

        public string SensorName { get; set; }

        public string AliasName { get; set; }

        public String SensorUUID { get; set; }

        public SensorTaltarexBt Sensor { get; set; }

        public int SensorGPIO { get; set; }

        /// <summary>
        /// SensorID becomes SensorSetting.ID when a setting is built from this item.
        /// </summary>
        public Guid SensorID { get; set; }

        public string ButtonText { get; set; } = "Taltarex Avanti";

        /// <summary>
        /// Stored as a double; the 0.0f initializer converts exactly to zero.
        /// </summary>
        public double TargetMVC { get; set; } = 0.0f;

        public bool IsTarget { get; set; } = false;

        public bool IsPreviousSelected { get; set; } = false;

        public string SensorMode { get; set; } = String.Empty;

        /// <summary>
        /// Defaults to 1.0, while SensorSetting.MVCRatio starts at 0 unless it is copied from an
        /// item.
        /// </summary>
        public float MVCRatio { get; set; } = 1.0f;

        public string ManuName { get; set; }

        public string ModelName { get; set; }

        public string SerialNumber { get; set; }

        public string SensorType { get; set; }

        public string FirmwareVersion { get; set; }

        public float Vbatt { get; set; }

        public int PowerOnCount { get; set; }

        public int PowerOnTimeSeconds { get; set; }

        #endregion

        public SensorItem()
        {

        }
    }
}
