/*
 * Sensor deriving directly from SensorTaltarexRf that starts available, populates sample-mode set
 * 15, and then loads info for its EMG-plus-accelerometer default mode.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf
{
    internal class SensorTaltarexTemperature : SensorTaltarexRf
    {
        public override string DefaultMode { get; }

        internal SensorTaltarexTemperature(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(15);
            DefaultMode = "EMG plus accelerometer (+/- 2g)";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
