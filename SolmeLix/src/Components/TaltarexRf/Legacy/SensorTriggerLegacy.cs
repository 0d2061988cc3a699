/*
 * Legacy trigger sensor that starts available, populates sample-mode set 13, and then loads info
 * for its "1 HF Chan" default mode.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    internal class SensorTriggerLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }

        public SensorTriggerLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(13);
            DefaultMode = "1 HF Chan";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
