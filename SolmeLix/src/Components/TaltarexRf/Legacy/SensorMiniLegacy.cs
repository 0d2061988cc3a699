/*
 * Public legacy sensor that starts available, populates sample-mode set 9, and loads info for its
 * "EMG plus Accelerometer (+/- 1.5g)" default after populating.
 */
using System;

using SolmeLix.Utils;
namespace SolmeLix.Components.TaltarexRf.Legacy
{
    public class SensorMiniLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }
        public SensorMiniLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            this.Configuration.PopulateSampleModes(9);
            DefaultMode = "EMG plus Accelerometer (+/- 1.5g)";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
