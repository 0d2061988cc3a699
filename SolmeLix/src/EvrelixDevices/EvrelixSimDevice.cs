/*
 * Device descriptor for the simulated source; SourceTemplate is never set and stays null, and type
 * and name are fixed.
 */
using SolmeLix.EvrelixDevices;

namespace SolmeLix.EvrelixDevices
{
    public class EvrelixSimDevice : IEvrelixDevice
    {
        public object SourceTemplate { get; }
        public SourceType CurrentSourceType { get; }
        
        public string Name => "TaltarexSim";
        public string License { get; set; }
        public string Key { get; set; }

        public EvrelixSimDevice()
        {
            CurrentSourceType = SourceType.SIMULATED;
        }
    }
}
