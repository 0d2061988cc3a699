using Plugin.BLE.Abstractions.Contracts;

namespace SolmeLix
{
    ///<summary>
    /// Abstract class which provides a handler for interacting with a BLE Adapter.
    ///</summary>
    public abstract class BluetoothAdapterHandler
    {
        /// <summary>
        /// Bluetooth Low Energy Adapter.
        /// </summary>
        public static IAdapter Adapter;

        /// <summary>
        /// Initialization of BT Adapter
        /// </summary>
        public abstract void Create();
    }
}
