/*
 * Sensor deriving directly from SensorTaltarexRf that starts available, populates sample-mode set
 * 18, and loads info for its raw-EMG-with-skin-check default mode by name.
 */
using System;

using SolmeLix.Utils;
namespace SolmeLix.Components.TaltarexRf
{
    internal class SensorTaltarexAvantiSnapLead : SensorTaltarexRf
    {
        public override string DefaultMode { get; }

        internal SensorTaltarexAvantiSnapLead(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(18);
            DefaultMode = "EMG raw (2148 Hz), skin check (74 Hz), +/-22mv, 20-450Hz";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
