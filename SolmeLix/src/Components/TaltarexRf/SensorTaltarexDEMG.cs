/*
 * Sensor deriving directly from SensorTaltarexRf that starts available, populates sample-mode set
 * 17, then passes its four-channel raw EMG default to LoadSampleModeInfo.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf
{
    internal class SensorTaltarexDEMG : SensorTaltarexRf
    {
        public override string DefaultMode { get; }
        internal SensorTaltarexDEMG(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(17);
            DefaultMode = "EMG raw x4 (519Hz), +/-22mv, 20-450Hz";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
