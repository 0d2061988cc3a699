/*
 * Legacy sensor that starts available, fills its configuration with sample-mode set 4, and loads
 * info for the "1 HF Chan, 3 LF Chans" default.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    internal class SensorFSRLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }
        public SensorFSRLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            this.Configuration.PopulateSampleModes(4);
            DefaultMode = "1 HF Chan, 3 LF Chans";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
