/*
 * Device descriptor for the RF source; SourceTemplate is never set and stays null, and type and
 * name are fixed.
 */
using SolmeLix.EvrelixDevices;

namespace SolmeLix.EvrelixDevices
{
    public class EvrelixTaltarexDevice : IEvrelixDevice
    {    
        public object SourceTemplate { get; }
        public SourceType CurrentSourceType { get; }
        public string Name => "TaltarexRF";
        public string License { get; set; }
        public string Key { get; set; }

        public EvrelixTaltarexDevice()
        {
            CurrentSourceType = SourceType.TALTAREX_RF;
        }
    }
}
