using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    /// <summary>
    /// Legacy IM sensor, which loads sample-mode set 11. It derives directly from SensorTaltarexRf,
    /// not TaltarexRFLegacy.
    /// </summary>
    public class SensorImLegacy : SensorTaltarexRf
    {
        public override string DefaultMode { get; }

        internal SensorImLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(11);
            DefaultMode = "EMG plus IMU (+/- 2g, +/- 250dps)";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
