// Stand-in for the Plugin.BLE library (not the real library): an in-memory adapter whose peripherals a test adds.
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE
{
    public class CrossBluetoothLE
    {
        public static CrossBluetoothLE Current { get; } = new CrossBluetoothLE();

        public IAdapter Adapter { get; } = new Adapter();
    }
}
