/*
 * Legacy sensor that starts available, populates sample-mode set 12, and assigns its default mode
 * before LoadSampleModeInfo is called with it.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    internal class SensorDRLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }

        public SensorDRLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(12);
            DefaultMode = "EMG, 20-450Hz, +/- 11mV";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
