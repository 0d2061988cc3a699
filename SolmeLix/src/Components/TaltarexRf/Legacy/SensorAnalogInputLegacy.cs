/*
 * Legacy analog-input sensor whose constructor marks it available, populates sample-mode set 10,
 * then passes its default "1 HF Chan, 3 LF Chans" to LoadSampleModeInfo.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    internal class SensorAnalogInputLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }

        public SensorAnalogInputLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(10);
            DefaultMode = "1 HF Chan, 3 LF Chans";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
