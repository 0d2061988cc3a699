// Stand-in for the Plugin.BLE library (not the real library): the contracts SolmeLix calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler<DeviceEventArgs> DeviceConnected;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        event EventHandler ScanTimeoutElapsed;

        int ScanTimeout { get; set; }
        bool IsScanning { get; }
        IReadOnlyList<IDevice> ConnectedDevices { get; }

        Task StartScanningForDevicesAsync();
        Task StopScanningForDevicesAsync();
        Task ConnectToDeviceAsync(IDevice device);
        void DisconnectDeviceSoftware(IDevice device);
    }

    public interface IDevice
    {
        Guid Id { get; }
        string Name { get; }
        Task<IService> GetServiceAsync(Guid id);
    }

    public interface IService
    {
        Guid Id { get; }
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        Guid Id { get; }
        bool CanRead { get; }
        bool CanWrite { get; }
        Task<byte[]> ReadAsync();
        Task<bool> WriteAsync(byte[] data);
        Task StartUpdatesAsync();
        Task StopUpdatesAsync();
        /// <summary>
        /// The public ICharacteristic has no such member; there, notifications arrive through its
        /// ValueUpdated event.
        /// </summary>
        void SetDataBridge(BlockingCollection<Tuple<Guid, byte[]>> bridge);
    }
}
