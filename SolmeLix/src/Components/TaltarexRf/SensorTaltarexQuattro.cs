/*
 * Sensor deriving from SensorTaltarexRf that starts available, populates sample-mode set 16, and
 * uses the same four-channel raw EMG default name as set 17.
 */
using System;


using SolmeLix.Utils;
namespace SolmeLix.Components.TaltarexRf
{
    internal class SensorTaltarexQuattro : SensorTaltarexRf
    {
        public override string DefaultMode { get; }

        internal SensorTaltarexQuattro(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            Configuration.PopulateSampleModes(16);
            DefaultMode = "EMG raw x4 (519Hz), +/-22mv, 20-450Hz";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
