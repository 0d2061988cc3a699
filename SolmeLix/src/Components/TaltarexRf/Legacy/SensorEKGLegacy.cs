/*
 * Legacy EKG sensor that is available on creation, populates sample-mode set 5 first, then hands
 * its accelerometer default mode name to LoadSampleModeInfo.
 */
using System;

using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf.Legacy
{
    internal class SensorEKGLegacy : TaltarexRFLegacy
    {
        public override string DefaultMode { get; }

        public SensorEKGLegacy(Guid id) : base(id)
        {
            this.State = SelectionState.Available;
            this.Configuration.PopulateSampleModes(5);
            DefaultMode = "EKG plus Accelerometer (+/- 1.5g)";
            Configuration.LoadSampleModeInfo(DefaultMode);
        }
    }
}
