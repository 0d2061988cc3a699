/*
 * Public legacy sensor that starts available, populates sample-mode set 1, then loads info for its
 * default, the same EMG-plus-accelerometer name as others.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    public class SensorSpringContactLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }
        public SensorSpringContactLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            this.Configuration.PopulateSampleModes(1);
            DefaultMode = "EMG plus Accelerometer (+/- 1.5g)";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
