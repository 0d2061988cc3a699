using System;
using Android.App;
using Android.Bluetooth;
using Android.Views;
using Android.Widget;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexFragment;
using Java.Util;
using Xunit;

namespace DataLogger.Tests
{
    public class HeartRateAndLocationTests : IDisposable
    {
        static readonly UUID CCC = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");

        readonly BluetoothGattCharacteristic mHeartRate = new BluetoothGattCharacteristic(UUID.FromString("00002a37-0000-1000-8000-00805f9b34fb"), GattProperty.Notify, GattPermission.Read);
        readonly BluetoothGattCharacteristic mBattery = new BluetoothGattCharacteristic(UUID.FromString("00002a19-0000-1000-8000-00805f9b34fb"), GattProperty.Read, GattPermission.Read);
        BluetoothDevice mStrap;

        /// <summary>A strap in range with its heart-rate and battery services; the home page's heart area opens the strap page.</summary>
        HeartrateSensorPage_fragment OpenStrapPage(MainActivity activity, byte battery)
        {
            mHeartRate.AddDescriptor(new BluetoothGattDescriptor(CCC, GattDescriptorPermission.Write));
            mBattery.SetValue(new[] { battery });
            var hrService = new BluetoothGattService(UUID.FromString("0000180D-0000-1000-8000-00805f9b34fb"), GattServiceType.Primary);
            hrService.AddCharacteristic(mHeartRate);
            var batteryService = new BluetoothGattService(UUID.FromString("0000180F-0000-1000-8000-00805f9b34fb"), GattServiceType.Primary);
            batteryService.AddCharacteristic(mBattery);
            mStrap = BluetoothAdapter.DefaultAdapter.AddPeripheral("Polar H7 1A2B3C", "00:22:D0:1A:2B:3C", hrService, batteryService);
            var home = AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment");
            Host.Run(() => AppHarness.Get<LinearLayout>(home, "mHeartrateFrameLayout").PerformClick());
            return AppHarness.Get<HeartrateSensorPage_fragment>(activity, "mHeartrateSensorFragment");
        }

        void Beat(params byte[] value)
        {
            mHeartRate.SetValue(value);
            BluetoothAdapter.DefaultAdapter.NotifyCharacteristicChanged(mStrap, mHeartRate);
        }

        public void Dispose()
        {
            if (mStrap != null) BluetoothAdapter.DefaultAdapter.RemovePeripheral(mStrap);
        }

        [Fact]
        public void AStrapFoundByTheScanConnectsAndItsBeatsReachTheHomePageUntilReleased()
        {
            var activity = AppHarness.Start();
            var page = OpenStrapPage(activity, 87);
            Assert.False(page.IsHidden);

            Host.Run(() => AppHarness.Get<Button>(page, "scanButton").PerformClick());
            var ccc = mHeartRate.GetDescriptor(CCC);
            Assert.True(Host.RunUntil(() => ccc.GetValue() != null, 2000));
            Beat(0x00, 72);
            var homeBpm = AppHarness.Get<TextView>(AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment"), "bpm_figure");
            Assert.True(Host.RunUntil(() => homeBpm.Text == "72", 2000));

            Assert.Equal(ViewStates.Visible, homeBpm.Visibility);
            Assert.Equal("72", AppHarness.Get<TextView>(page, "bpm_figure").Text);
            Assert.Equal("Battery: 87%", AppHarness.Get<System.Collections.Generic.List<DataLogger.HeartRateSensor.HRSensor_Properties>>(page, "heartRateSensors")[0].Battery);

            Host.Run(() => AppHarness.Get<Button>(page, "releaseButton").PerformClick());
            Assert.Empty(new BluetoothManager().GetConnectedDevices(ProfileType.Gatt));
            Assert.Equal(ViewStates.Gone, homeBpm.Visibility);
        }
    }
}
