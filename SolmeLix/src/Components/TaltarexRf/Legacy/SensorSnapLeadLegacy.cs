/*
 * Public legacy sensor that starts available, fills sample-mode set 2, and shares its "EMG plus
 * Accelerometer (+/- 1.5g)" default name with other legacy sensors.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    public class SensorSnapLeadLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }
        public SensorSnapLeadLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            this.Configuration.PopulateSampleModes(2);
            DefaultMode = "EMG plus Accelerometer (+/- 1.5g)";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
