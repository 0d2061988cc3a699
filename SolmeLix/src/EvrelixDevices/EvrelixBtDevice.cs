/*
 * Device descriptor for the Bluetooth source: it keeps the BLE adapter passed in as
 * SourceTemplate, and its source type and name are fixed.
 */
using SolmeLix.EvrelixDevices;
using Plugin.BLE.Abstractions.Contracts;

namespace SolmeLix.EvrelixDevices
{
    public class EvrelixBtDevice : IEvrelixDevice
    {
        public object SourceTemplate { get; }
        public SourceType CurrentSourceType { get; }

        public string Name => "TaltarexBT";
        public string License { get; set; }
        public string Key { get; set; }

        public EvrelixBtDevice(IAdapter adapter)
        {
            SourceTemplate = adapter;
            CurrentSourceType = SourceType.TALTAREX_BT;
        }
    }
}
