/*
 * Holds the selected Bluetooth device and service; each instance adds a handler to the BLE
 * adapter's DeviceDisconnected event that clears SelectedDevice on any disconnect but leaves
 * SelectedService set.
 */
using Android.Bluetooth;

namespace DataLogger.TaltarexManager
{
    public class State
    {
        public BluetoothDevice SelectedDevice { get; set; }

        public BluetoothGattService SelectedService { get; set; }

        public State()
        {
            Plugin.BLE.CrossBluetoothLE.Current.Adapter.DeviceDisconnected += (sender, e) =>
            {
                ClearSelectedState();
            };
        }

        protected void ClearSelectedState()
        {
            SelectedDevice = null;
        }

    }
}
