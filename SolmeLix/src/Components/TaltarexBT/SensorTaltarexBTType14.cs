using System;
using SolmeLix.Channels.BT;
using SolmeLix.Configurations.Component;
using SolmeLix.Exceptions;
using SolmeLix.Utils;
namespace SolmeLix.Components.TaltarexBT
{
    public class SensorTaltarexBtType14 : SensorTaltarexBt
    {
        /// <summary>
        /// Loads the "14" sample-mode table and applies its default mode.
        /// </summary>
        public SensorTaltarexBtType14(Guid id, string name) : base(id, name)
        {
            //this is the v1.4 type of the file to load config
            DefaultMode = Configuration.PopulateSampleModes("14");
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
