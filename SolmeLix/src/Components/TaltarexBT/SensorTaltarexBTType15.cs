using System;
using SolmeLix.Channels.BT;
using SolmeLix.Configurations.Component;
using SolmeLix.Exceptions;

namespace SolmeLix.Components.TaltarexBT
{
    public class SensorTaltarexBtType15: SensorTaltarexBt
    {
        /// <summary>
        /// Loads the "16" sample-mode table and applies its default mode.
        /// </summary>
        public SensorTaltarexBtType15(Guid id, string name) : base(id, name)
        {
            //this is the v1.5 type of the file to load config
            DefaultMode = Configuration.PopulateSampleModes("16");
            Configuration.LoadSampleModeInfo(DefaultMode);

        }
    }
}
