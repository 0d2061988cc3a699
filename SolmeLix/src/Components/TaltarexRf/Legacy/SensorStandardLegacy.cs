/*
 * Legacy sensor that starts available, populates sample-mode set 3, and assigns its "+/- 6g"
 * default before passing it to LoadSampleModeInfo.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    internal class SensorStandardLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }
        public SensorStandardLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            this.Configuration.PopulateSampleModes(3);
            DefaultMode = "EMG plus Accelerometer (+/- 6g)";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
