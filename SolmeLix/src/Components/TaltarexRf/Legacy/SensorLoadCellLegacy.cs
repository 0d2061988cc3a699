/*
 * Legacy load-cell sensor that starts available, populates sample-mode set 6, and then passes its
 * single-channel default mode to LoadSampleModeInfo after assigning it.
 */
using System;

using SolmeLix.Utils;
namespace SolmeLix.Components.TaltarexRf.Legacy
{
    internal class SensorLoadCellLegacy: TaltarexRFLegacy
    {
        public override string DefaultMode { get; }
        public SensorLoadCellLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            this.Configuration.PopulateSampleModes(6);
            DefaultMode = "1 HF Chan - Gain x506";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
