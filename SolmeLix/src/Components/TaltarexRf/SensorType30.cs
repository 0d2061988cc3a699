/*
 * Public sensor deriving from SensorTaltarexRf that starts available, populates sample-mode set
 * 30, and reuses the raw-EMG skin-check default name of set 18.
 */
using System;

using SolmeLix.Utils;
namespace SolmeLix.Components.TaltarexRf
{
    public class SensorType30 : SensorTaltarexRf
    {
        public override string DefaultMode { get; }
        internal SensorType30(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(30);
            DefaultMode = "EMG raw (2148 Hz), skin check (74 Hz), +/-22mv, 20-450Hz";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
