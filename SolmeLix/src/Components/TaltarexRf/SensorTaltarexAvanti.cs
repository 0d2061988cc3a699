/*
 * Sensor that marks itself Available and limits the configuration to sample modes for sensor type
 * 14. It then loads settings for its fixed default mode description through the base class's
 * Configuration.
 */
using SolmeLix.Configurations.Component;
using SolmeLix.Utils;
using System;

namespace SolmeLix.Components.TaltarexRf
{
    public class SensorTaltarexAvanti : SensorTaltarexRf
    {
        public override string DefaultMode { get; }
        internal SensorTaltarexAvanti(Guid id) : base(id)
        {
            State = SelectionState.Available;
            
                // Runs before the default mode is loaded, so the available list already matches
                // sensor type 14.
                Configuration.PopulateSampleModes(14);
                DefaultMode = "EMG raw (2148 Hz), skin check (74 Hz), +/-22mv, 20-450Hz";
                Configuration.LoadSampleModeInfo(DefaultMode);
            
        }
    }
}
