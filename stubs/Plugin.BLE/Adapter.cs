// Stand-in for the Plugin.BLE library (not the real library): in-memory adapter, peripherals, services and
// characteristics. A test adds peripherals, pushes notifications and reads what was written.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public class Adapter : IAdapter
    {
        readonly List<Peripheral> mPeripherals = new List<Peripheral>();
        readonly List<IDevice> mConnected = new List<IDevice>();
        readonly object mLock = new object();

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler<DeviceEventArgs> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        public event EventHandler ScanTimeoutElapsed;

        public int ScanTimeout { get; set; } = 10000;
        public bool IsScanning { get; private set; }

        public IReadOnlyList<IDevice> ConnectedDevices
        {
            get { lock (mLock) return mConnected.ToList(); }
        }

        /// <summary>Puts a peripheral in range; the next scan finds it.</summary>
        public Peripheral AddPeripheral(string name, Guid id)
        {
            var p = new Peripheral(id, name);
            lock (mLock) mPeripherals.Add(p);
            return p;
        }

        /// <summary>The peripheral goes out of range: a connected one raises DeviceConnectionLost, then DeviceDisconnected.</summary>
        public void DropPeripheral(Peripheral peripheral)
        {
            bool wasConnected;
            lock (mLock)
            {
                mPeripherals.Remove(peripheral);
                wasConnected = mConnected.Remove(peripheral);
            }
            if (!wasConnected) return;
            DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = peripheral, ErrorMessage = "Connection lost" });
            DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = peripheral });
        }

        /// <summary>Raises DeviceDiscovered for every peripheral in range, then ScanTimeoutElapsed.</summary>
        public Task StartScanningForDevicesAsync()
        {
            // Plugin.BLE keeps scanning until ScanTimeout elapses and only then raises
            // ScanTimeoutElapsed. This stub raises every discovery at once, never waits and
            // ignores ScanTimeout.
            IsScanning = true;
            List<Peripheral> found;
            lock (mLock) found = mPeripherals.ToList();
            foreach (var p in found)
            {
                if (!IsScanning) break;
                DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = p });
            }
            if (IsScanning)
            {
                IsScanning = false;
                ScanTimeoutElapsed?.Invoke(this, System.EventArgs.Empty);
            }
            return Task.CompletedTask;
        }

        public Task StopScanningForDevicesAsync()
        {
            IsScanning = false;
            return Task.CompletedTask;
        }

        public Task ConnectToDeviceAsync(IDevice device)
        {
            lock (mLock)
            {
                if (!mPeripherals.Contains(device))
                    throw new DeviceConnectionException(device.Id, "Device not in range");
                if (mConnected.Contains(device)) return Task.CompletedTask;
                mConnected.Add(device);
            }
            DeviceConnected?.Invoke(this, new DeviceEventArgs { Device = device });
            return Task.CompletedTask;
        }

        public void DisconnectDeviceSoftware(IDevice device)
        {
            if (device == null) return;
            bool removed;
            lock (mLock) removed = mConnected.Remove(device);
            if (removed) DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = device });
        }
    }

    public class Peripheral : IDevice
    {
        readonly Dictionary<Guid, Service> mServices = new Dictionary<Guid, Service>();

        public Guid Id { get; }
        public string Name { get; }

        public Peripheral(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>Adds (or replaces) a characteristic under the given service.</summary>
        public Characteristic AddCharacteristic(Guid serviceId, Guid characteristicId, byte[] value, bool canRead = true, bool canWrite = true)
        {
            if (!mServices.TryGetValue(serviceId, out var service))
                mServices[serviceId] = service = new Service(serviceId);
            var c = new Characteristic(this, characteristicId, value, canRead, canWrite);
            service.Characteristics[characteristicId] = c;
            return c;
        }

        public Characteristic Characteristic(Guid serviceId, Guid characteristicId)
        {
            return mServices.TryGetValue(serviceId, out var s) && s.Characteristics.TryGetValue(characteristicId, out var c) ? c : null;
        }

        public Task<IService> GetServiceAsync(Guid id)
        {
            return Task.FromResult<IService>(mServices.TryGetValue(id, out var s) ? s : null);
        }
    }

    public class Service : IService
    {
        internal readonly Dictionary<Guid, Characteristic> Characteristics = new Dictionary<Guid, Characteristic>();

        public Guid Id { get; }

        public Service(Guid id)
        {
            Id = id;
        }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            return Task.FromResult<ICharacteristic>(Characteristics.TryGetValue(id, out var c) ? c : null);
        }
    }

    public class Characteristic : ICharacteristic
    {
        readonly Peripheral mDevice;
        BlockingCollection<Tuple<Guid, byte[]>> mBridge;

        public Guid Id { get; }
        public bool CanRead { get; }
        public bool CanWrite { get; }
        public byte[] Value { get; set; }
        public bool Updating { get; private set; }
        /// <summary>Every payload written, in order.</summary>
        public ConcurrentQueue<byte[]> Writes { get; } = new ConcurrentQueue<byte[]>();

        public Characteristic(Peripheral device, Guid id, byte[] value, bool canRead, bool canWrite)
        {
            mDevice = device;
            Id = id;
            Value = value ?? new byte[0];
            CanRead = canRead;
            CanWrite = canWrite;
        }

        public Task<byte[]> ReadAsync()
        {
            if (!CanRead) throw new InvalidOperationException("Characteristic cannot be read");
            return Task.FromResult((byte[])Value.Clone());
        }

        public Task<bool> WriteAsync(byte[] data)
        {
            if (!CanWrite) throw new InvalidOperationException("Characteristic cannot be written");
            Writes.Enqueue((byte[])data.Clone());
            Value = (byte[])data.Clone();
            return Task.FromResult(true);
        }

        public Task StartUpdatesAsync()
        {
            Updating = true;
            return Task.CompletedTask;
        }

        public Task StopUpdatesAsync()
        {
            Updating = false;
            return Task.CompletedTask;
        }

        public void SetDataBridge(BlockingCollection<Tuple<Guid, byte[]>> bridge)
        {
            mBridge = bridge;
        }

        /// <summary>The sensor sends a notification: once updates are started it lands in the data bridge as (device Id, bytes).</summary>
        public bool Notify(byte[] data)
        {
            var bridge = mBridge;
            if (!Updating || bridge == null || bridge.IsAddingCompleted) return false;
            // Value is left unchanged here, whereas Plugin.BLE stores each notification in the
            // characteristic's Value.
            bridge.Add(Tuple.Create(mDevice.Id, data));
            return true;
        }
    }
}
