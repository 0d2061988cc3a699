/*
 * Legacy goniometer sensor that is available on creation, populates sample-mode set 7, and then
 * loads info for its two-axis default mode by name.
 */
using System;

using SolmeLix.Utils;
namespace SolmeLix.Components.TaltarexRf.Legacy
{
    internal class SensorGoniometerLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }

        public SensorGoniometerLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            this.Configuration.PopulateSampleModes(7);
            DefaultMode = "X-Axis Goni (HF), Y-Axis Goni (LF) - Gain x1813";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
