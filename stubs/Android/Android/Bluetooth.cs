// Stand-in for the Android host (not the real API): Bluetooth LE with in-memory peripherals. A test
// adds a peripheral (name, address, GATT services built with the real constructors) to the
// default adapter; a scan reports it, ConnectGatt connects to it, and reads, writes, descriptor
// writes and the notifications the test pushes (NotifyCharacteristicChanged) come back through
// the app's callbacks on the host's device thread, one after another.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Bluetooth.LE;
using Android.Content;
using Android.OS;
using Java.Util;

namespace Android.Bluetooth
{
    public enum ProfileType
    {
        Gatt = 7,
        GattServer = 8
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3
    }

    public enum GattStatus
    {
        Success = 0,
        ReadNotPermitted = 2,
        WriteNotPermitted = 3,
        Failure = 257
    }

    public enum BluetoothTransports
    {
        Auto = 0,
        Bredr = 1,
        Le = 2
    }

    public enum GattFormat
    {
        Uint8 = 17,
        Uint16 = 18,
        Uint32 = 20,
        Sint8 = 33,
        Sint16 = 34,
        Sint32 = 36
    }

    [Flags]
    public enum GattProperty
    {
        Read = 2,
        WriteNoResponse = 4,
        Write = 8,
        Notify = 16,
        Indicate = 32
    }

    [Flags]
    public enum GattPermission
    {
        Read = 1,
        Write = 16
    }

    [Flags]
    public enum GattDescriptorPermission
    {
        Read = 1,
        Write = 16
    }

    public enum GattServiceType
    {
        Primary = 0,
        Secondary = 1
    }

    /// <summary>The host's adapter: present and enabled; it holds the peripherals in range.</summary>
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";

        private readonly List<BluetoothDevice> mPeripherals = new List<BluetoothDevice>();

        private BluetoothAdapter()
        {
            BluetoothLeScanner = new BluetoothLeScanner(this);
        }

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public bool IsEnabled { get; private set; } = true;
        public BluetoothLeScanner BluetoothLeScanner { get; }

        public bool Enable() => IsEnabled = true;

        public bool Disable()
        {
            // Only clears IsEnabled, so scans and connections go on, where Android turning the
            // adapter off drops them.
            IsEnabled = false;
            return true;
        }

        public bool CancelDiscovery() => true;

        internal IList<BluetoothDevice> Peripherals
        {
            get { lock (mPeripherals) { return mPeripherals.ToList(); } }
        }

        /// <summary>Brings a peripheral into range; a running scan reports it.</summary>
        public BluetoothDevice AddPeripheral(string name, string address, params BluetoothGattService[] services)
        {
            var device = new BluetoothDevice(name, address, services);
            lock (mPeripherals)
            {
                mPeripherals.Add(device);
            }
            BluetoothLeScanner.Report(device);
            return device;
        }

        /// <summary>Takes a peripheral out of range: its connections drop (OnConnectionStateChange, Disconnected).</summary>
        public void RemovePeripheral(BluetoothDevice device)
        {
            lock (mPeripherals)
            {
                mPeripherals.Remove(device);
            }
            foreach (var gatt in device.Connections)
            {
                gatt.Drop(GattStatus.Failure);
            }
        }

        /// <summary>The peripheral sends the characteristic's value to the connections that enabled its notifications.</summary>
        public void NotifyCharacteristicChanged(BluetoothDevice device, BluetoothGattCharacteristic characteristic)
        {
            foreach (var gatt in device.Connections)
            {
                gatt.Notify(characteristic);
            }
        }
    }

    public class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

        public IList<BluetoothDevice> GetConnectedDevices(ProfileType profile)
        {
            // The profile is ignored; every peripheral with a live connection is listed.
            return BluetoothAdapter.DefaultAdapter.Peripherals.Where(d => d.Connections.Any()).ToList();
        }
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        private readonly List<BluetoothGatt> mConnections = new List<BluetoothGatt>();

        internal BluetoothDevice(string name, string address, IList<BluetoothGattService> services)
        {
            Name = name;
            Address = address;
            Services = services;
        }

        public string Name { get; }
        public string Address { get; }
        internal IList<BluetoothGattService> Services { get; }

        internal IList<BluetoothGatt> Connections
        {
            get { lock (mConnections) { return mConnections.Where(g => g.State == ProfileState.Connected).ToList(); } }
        }

        /// <summary>Connects; the callback hears OnConnectionStateChange (Connected, or Disconnected when the peripheral is out of range).</summary>
        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback, BluetoothTransports transport)
        {
            var gatt = new BluetoothGatt(this, callback);
            lock (mConnections)
            {
                mConnections.Add(gatt);
            }
            DeviceThread.Post(() =>
            {
                // autoConnect and transport are ignored: a peripheral out of range fails at once,
                // where Android with autoConnect true waits for it to come into range.
                bool inRange = BluetoothAdapter.DefaultAdapter.Peripherals.Contains(this);
                gatt.State = inRange ? ProfileState.Connected : ProfileState.Disconnected;
                callback.OnConnectionStateChange(gatt, inRange ? GattStatus.Success : GattStatus.Failure, gatt.State);
            });
            return gatt;
        }

        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback) => ConnectGatt(context, autoConnect, callback, BluetoothTransports.Auto);

        internal void Closed(BluetoothGatt gatt)
        {
            lock (mConnections)
            {
                mConnections.Remove(gatt);
            }
        }

        public override string ToString() => Address;
    }

    public class BluetoothGatt : Java.Lang.Object
    {
        private readonly BluetoothGattCallback mCallback;
        private readonly HashSet<BluetoothGattCharacteristic> mNotifying = new HashSet<BluetoothGattCharacteristic>();
        private bool mDiscovered;
        private bool mClosed;

        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            mCallback = callback;
        }

        internal ProfileState State { get; set; } = ProfileState.Connecting;

        public BluetoothDevice Device { get; }

        /// <summary>The peripheral's services, once discovered.</summary>
        public IList<BluetoothGattService> Services => mDiscovered ? Device.Services.ToList() : new List<BluetoothGattService>();

        public BluetoothGattService GetService(UUID uuid) => Services.FirstOrDefault(s => s.Uuid.Equals(uuid));

        public bool DiscoverServices() => Request(() =>
        {
            mDiscovered = true;
            mCallback.OnServicesDiscovered(this, GattStatus.Success);
        });

        /// <summary>
        /// Android returns false when the characteristic lacks the read property; this stub returns
        /// true and reports ReadNotPermitted in the callback instead.
        /// </summary>
        public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic) => Request(() =>
        {
            bool readable = characteristic.Properties.HasFlag(GattProperty.Read);
            mCallback.OnCharacteristicRead(this, characteristic, readable ? GattStatus.Success : GattStatus.ReadNotPermitted);
        });

        public bool WriteDescriptor(BluetoothGattDescriptor descriptor) => Request(() =>
        {
            mCallback.OnDescriptorWrite(this, descriptor, GattStatus.Success);
        });

        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
        {
            lock (mNotifying)
            {
                if (enable)
                {
                    mNotifying.Add(characteristic);
                }
                else
                {
                    mNotifying.Remove(characteristic);
                }
            }
            return State == ProfileState.Connected;
        }

        public void Disconnect()
        {
            if (State == ProfileState.Connected)
            {
                Drop(GattStatus.Success);
            }
        }

        /// <summary>No more callbacks.</summary>
        public void Close()
        {
            mClosed = true;
            State = ProfileState.Disconnected;
            Device.Closed(this);
        }

        internal void Drop(GattStatus status)
        {
            State = ProfileState.Disconnected;
            Post(() => mCallback.OnConnectionStateChange(this, status, ProfileState.Disconnected));
        }

        /// <summary>Delivered when notifications are on here and, if the characteristic has a CCC descriptor, enabled in it.</summary>
        internal void Notify(BluetoothGattCharacteristic characteristic)
        {
            bool on;
            lock (mNotifying)
            {
                on = mNotifying.Contains(characteristic);
            }
            var ccc = characteristic.GetDescriptor(BluetoothGattDescriptor.ClientCharacteristicConfiguration);
            if (on && (ccc == null || (ccc.GetValue()?.Length > 0 && (ccc.GetValue()[0] & 3) != 0)))
            {
                var value = characteristic.GetValue();
                Post(() =>
                {
                    characteristic.SetValue(value);
                    mCallback.OnCharacteristicChanged(this, characteristic);
                });
            }
        }

        /// <summary>
        /// Requests queue up here, while Android returns false as long as an earlier GATT operation
        /// is still pending.
        /// </summary>
        private bool Request(Action callback)
        {
            if (State != ProfileState.Connected)
            {
                return false;
            }
            Post(callback);
            return true;
        }

        private void Post(Action callback)
        {
            DeviceThread.Post(() =>
            {
                if (!mClosed)
                {
                    callback();
                }
            });
        }
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
        {
        }

        public virtual void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
        {
        }

        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
        }

        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
        }

        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
        }

        public virtual void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
        }

        public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
        }

        public virtual void OnMtuChanged(BluetoothGatt gatt, int mtu, GattStatus status)
        {
        }
    }

    public class BluetoothGattService : Java.Lang.Object
    {
        private readonly List<BluetoothGattCharacteristic> mCharacteristics = new List<BluetoothGattCharacteristic>();

        public BluetoothGattService(UUID uuid, GattServiceType serviceType)
        {
            Uuid = uuid;
            Type = serviceType;
        }

        public UUID Uuid { get; }
        public GattServiceType Type { get; }
        public IList<BluetoothGattCharacteristic> Characteristics => mCharacteristics.ToList();

        public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            characteristic.Service = this;
            mCharacteristics.Add(characteristic);
            return true;
        }

    }

    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        private readonly List<BluetoothGattDescriptor> mDescriptors = new List<BluetoothGattDescriptor>();
        private byte[] mValue;

        public BluetoothGattCharacteristic(UUID uuid, GattProperty properties, GattPermission permissions)
        {
            // permissions are ignored, so reads are allowed by Properties alone.
            Uuid = uuid;
            Properties = properties;
        }

        public UUID Uuid { get; }
        public GattProperty Properties { get; }
        public BluetoothGattService Service { get; internal set; }

        public bool AddDescriptor(BluetoothGattDescriptor descriptor)
        {
            descriptor.Characteristic = this;
            mDescriptors.Add(descriptor);
            return true;
        }

        public BluetoothGattDescriptor GetDescriptor(UUID uuid) => mDescriptors.FirstOrDefault(d => d.Uuid.Equals(uuid));

        public byte[] GetValue() => mValue;

        public bool SetValue(byte[] value)
        {
            mValue = value;
            return true;
        }

        /// <summary>The little-endian integer of the format at the offset, or null past the value's end.</summary>
        public Java.Lang.Integer GetIntValue(GattFormat formatType, int offset)
        {
            int size = (int)formatType & 0xf;
            if (mValue == null || offset + size > mValue.Length)
            {
                return null;
            }
            long v = 0;
            for (int i = size - 1; i >= 0; i--)
            {
                v = (v << 8) | mValue[offset + i];
            }
            bool signed = ((int)formatType & 0x20) != 0;
            if (signed && (v & (1L << (size * 8 - 1))) != 0)
            {
                v -= 1L << (size * 8);
            }
            return new Java.Lang.Integer((int)v);
        }
    }

    public class BluetoothGattDescriptor : Java.Lang.Object
    {
        internal static readonly UUID ClientCharacteristicConfiguration = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");

        private byte[] mValue;

        public BluetoothGattDescriptor(UUID uuid, GattDescriptorPermission permissions)
        {
            Uuid = uuid;
        }

        public static IList<byte> EnableNotificationValue => new byte[] { 1, 0 };
        public static IList<byte> DisableNotificationValue => new byte[] { 0, 0 };

        public UUID Uuid { get; }
        public BluetoothGattCharacteristic Characteristic { get; internal set; }

        public byte[] GetValue() => mValue;

        public bool SetValue(byte[] value)
        {
            mValue = value;
            return true;
        }
    }
}

namespace Android.Bluetooth.LE
{
    public enum ScanCallbackType
    {
        AllMatches = 1,
        FirstMatch = 2,
        MatchLost = 4
    }

    public enum ScanFailure
    {
        AlreadyStarted = 1,
        ApplicationRegistrationFailed = 2,
        InternalError = 3,
        FeatureUnsupported = 4
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result)
        {
        }

        public virtual void OnScanFailed(ScanFailure errorCode)
        {
        }
    }

    /// <summary>Reports every peripheral in range to each running scan, and those that come later.</summary>
    public sealed class BluetoothLeScanner : Java.Lang.Object
    {
        private readonly BluetoothAdapter mAdapter;
        private readonly List<ScanCallback> mScans = new List<ScanCallback>();

        internal BluetoothLeScanner(BluetoothAdapter adapter)
        {
            mAdapter = adapter;
        }

        public void StartScan(ScanCallback callback)
        {
            lock (mScans)
            {
                if (mScans.Contains(callback))
                {
                    DeviceThread.Post(() => callback.OnScanFailed(ScanFailure.AlreadyStarted));
                    return;
                }
                mScans.Add(callback);
            }
            foreach (var device in mAdapter.Peripherals)
            {
                Report(device, callback);
            }
        }

        public void StopScan(ScanCallback callback)
        {
            lock (mScans)
            {
                mScans.Remove(callback);
            }
        }

        internal void Report(BluetoothDevice device)
        {
            List<ScanCallback> scans;
            lock (mScans)
            {
                scans = mScans.ToList();
            }
            foreach (var callback in scans)
            {
                Report(device, callback);
            }
        }

        private void Report(BluetoothDevice device, ScanCallback callback)
        {
            DeviceThread.Post(() =>
            {
                bool running;
                lock (mScans)
                {
                    running = mScans.Contains(callback);
                }
                if (running)
                {
                    // The signal strength is always -60.
                    callback.OnScanResult(ScanCallbackType.AllMatches, new ScanResult(device, -60, ScanRecord.Advertising(device.Name)));
                }
            });
        }
    }

    public sealed class ScanResult : Java.Lang.Object
    {
        internal ScanResult(BluetoothDevice device, int rssi, ScanRecord scanRecord)
        {
            Device = device;
            Rssi = rssi;
            ScanRecord = scanRecord;
        }

        public BluetoothDevice Device { get; }
        public int Rssi { get; }
        public ScanRecord ScanRecord { get; }
    }

    /// <summary>The advertisement: flags and the complete local name, in a 62-byte record.</summary>
    public sealed class ScanRecord : Java.Lang.Object
    {
        private readonly byte[] mBytes;

        private ScanRecord(byte[] bytes, string name)
        {
            mBytes = bytes;
            DeviceName = name;
        }

        public string DeviceName { get; }

        public byte[] GetBytes() => mBytes;

        internal static ScanRecord Advertising(string name)
        {
            var bytes = new List<byte> { 2, 0x01, 0x06 };
            if (name != null)
            {
                var text = Encoding.UTF8.GetBytes(name);
                bytes.Add((byte)(text.Length + 1));
                bytes.Add(0x09);
                bytes.AddRange(text);
            }
            while (bytes.Count < 62)
            {
                bytes.Add(0);
            }
            return new ScanRecord(bytes.ToArray(), name);
        }
    }
}
