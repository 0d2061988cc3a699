using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Locations;
using Android.Views;
using Android.Widget;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexSensor;
using DataLogger.Util;
using Java.Util;
using Shpf;
using SolmeLix.Tests;
using Xunit;

namespace DataLogger.Tests
{
    public class HeartRateAndLocationTests : IDisposable
    {
        static readonly UUID CCC = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");

        readonly BluetoothGattCharacteristic mHeartRate = new BluetoothGattCharacteristic(UUID.FromString("00002a37-0000-1000-8000-00805f9b34fb"), GattProperty.Notify, GattPermission.Read);
        readonly BluetoothGattCharacteristic mBattery = new BluetoothGattCharacteristic(UUID.FromString("00002a19-0000-1000-8000-00805f9b34fb"), GattProperty.Read, GattPermission.Read);
        BluetoothDevice mStrap;

        /// <summary>
        /// A strap in range with its heart-rate and battery services; the home page's heart area opens the strap page,
        /// whose scan connects to the strap, reads the battery and subscribes to the heart rate.
        /// </summary>
        HeartrateSensorPage_fragment Connect(MainActivity activity, byte battery)
        {
            mHeartRate.AddDescriptor(new BluetoothGattDescriptor(CCC, GattDescriptorPermission.Write));
            mBattery.SetValue(new[] { battery });
            var hrService = new BluetoothGattService(UUID.FromString("0000180D-0000-1000-8000-00805f9b34fb"), GattServiceType.Primary);
            hrService.AddCharacteristic(mHeartRate);
            var batteryService = new BluetoothGattService(UUID.FromString("0000180F-0000-1000-8000-00805f9b34fb"), GattServiceType.Primary);
            batteryService.AddCharacteristic(mBattery);
            mStrap = BluetoothAdapter.DefaultAdapter.AddPeripheral("Polar Strap 1A2B3C", "0A:00:00:1A:2B:3C", hrService, batteryService);
            var home = AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment");
            Host.Run(() => AppHarness.Get<LinearLayout>(home, "mHeartrateFrameLayout").PerformClick());
            var page = AppHarness.Get<HeartrateSensorPage_fragment>(activity, "mHeartrateSensorFragment");
            Assert.False(page.IsHidden);
            Host.Run(() => AppHarness.Get<Button>(page, "scanButton").PerformClick());
            Assert.True(Host.RunUntil(() => mHeartRate.GetDescriptor(CCC).GetValue() != null, 2000));
            return page;
        }

        void Beat(params byte[] value)
        {
            mHeartRate.SetValue(value);
            BluetoothAdapter.DefaultAdapter.NotifyCharacteristicChanged(mStrap, mHeartRate);
        }

        static LocationManager StartLocationService(MainActivity activity)
        {
            Host.Run(() => activity.StartService(activity.startLocationServiceIntent));
            return (LocationManager)activity.GetSystemService(Context.LocationService);
        }

        public void Dispose()
        {
            if (mStrap != null) BluetoothAdapter.DefaultAdapter.RemovePeripheral(mStrap);
            Singleton.Instance.IsHeartrateSensorConnected = false;
        }

        [Fact]
        public void AStrapFoundByTheScanConnectsAndItsBeatsReachTheHomePageUntilReleased()
        {
            var activity = AppHarness.Start();
            var page = Connect(activity, 87);

            Beat(0x00, 72);
            var homeBpm = AppHarness.Get<TextView>(AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment"), "bpm_figure");
            Assert.True(Host.RunUntil(() => homeBpm.Text == "72", 2000));

            Assert.Equal(ViewStates.Visible, homeBpm.Visibility);
            Assert.Equal("72", AppHarness.Get<TextView>(page, "bpm_figure").Text);
            Assert.Equal("Battery: 87%", AppHarness.Get<System.Collections.Generic.List<DataLogger.HeartRateSensor.HRSensor_Properties>>(page, "heartRateSensors")[0].Battery);

            Host.Run(() => AppHarness.Get<Button>(page, "releaseButton").PerformClick());
            Assert.Empty(new BluetoothManager().GetConnectedDevices(ProfileType.Gatt));
            Assert.Equal(ViewStates.Gone, homeBpm.Visibility);

            // Scanned (the button still scans on its second tap) and connected again, the page shows the strap connected.
            Host.Run(() => AppHarness.Get<Button>(page, "scanButton").PerformClick());
            Host.Run(() => AppHarness.Get<Button>(page, "scanButton").PerformClick());
            Assert.True(Host.RunUntil(() => new BluetoothManager().GetConnectedDevices(ProfileType.Gatt).Any(), 2000));
            Beat(0x00, 80);
            Assert.True(Host.RunUntil(() => homeBpm.Text == "80", 2000));
            Host.RunUntilIdle();
            Assert.True(AppHarness.Get<Button>(page, "releaseButton").Enabled);
            Assert.Equal(ViewStates.Visible, AppHarness.Get<LinearLayout>(page, "graphics_layout").Visibility);
        }

        [Fact]
        public void AStrapThatDropsItsLinkIsShownAsNoLongerConnected()
        {
            var activity = AppHarness.Start();
            var page = Connect(activity, 87);
            Assert.True(Singleton.Instance.IsHeartrateSensorConnected);

            BluetoothAdapter.DefaultAdapter.RemovePeripheral(mStrap);

            Assert.True(Host.RunUntil(() => Toast.LastText == "Error connecting! Try again.", 2000));
            Assert.False(Singleton.Instance.IsHeartrateSensorConnected);
            Assert.Equal("Status: Connection Failed", AppHarness.Get<System.Collections.Generic.List<DataLogger.HeartRateSensor.HRSensor_Properties>>(page, "heartRateSensors")[0].Status);
        }
    
        [Fact]
        public void AStrapConnectedAtRecordStartIsRecordedInEachFrameAndInTheSummarysHeartRateRow()
        {
            var activity = AppHarness.StartWithSavedSensor(out StandInBtSensor sensor);
            Connect(activity, 90);
            Beat(0x00, 150);
            Assert.True(Host.RunUntil(() => AppHarness.Get<float>(activity, "BeatsPerMinute") == 150, 2000));
            Host.Run(() => AppHarness.Get<ProgressDialog>(activity, "mProgressDialog").Dismiss());
            Host.PressBack();
            Host.RunUntilIdle();
            var home = AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment");
            Host.Run(() => AppHarness.Get<ImageButton>(home, "start_button").PerformClick());
            Assert.True(Host.RunUntil(() => sensor.Data.Updating));
            Assert.True(sensor.Send(StandInBtSensor.Frame(1, StandInBtSensor.Payload((10000, 16))), StandInBtSensor.Frame(2, StandInBtSensor.Payload((10000, 16)))));
            Assert.True(Host.RunUntil(() => AppHarness.Get<int>(AppHarness.Get<object>(activity, "mShpfFile"), "_FramesWritten") == 2));
            string file = AppHarness.Get<string>(activity, "_CurrentFilePath");

            Host.Run(() => AppHarness.Get<ImageButton>(AppHarness.Get<SimpleWorkoutFragment>(activity, "mSimpleWorkoutFragment"), "stopButton").PerformClick());

            using (var stream = File.OpenRead(file))
            {
                var recording = new ShpfFile();
                recording.LoadShpfFile(stream);
                recording.ReadHeader();
                Assert.Equal(1, recording.ReadParameterList().FindIndex(p => p.Name == "Polar Strap 1A2B3C: Heart Rate Sensor"));
                Assert.All(new[] { recording.ReadDataFrame(), recording.ReadDataFrame() }, frame => Assert.Equal(150f, frame[1]));
            }
            var grid = Host.CurrentActivity.FindViewById<GridLayout>(Resource.Id.gridlayout_grid);
            Assert.True(Host.RunUntil(() => grid.ChildCount == 9));
            Assert.Equal(new[] { "Polar Strap", "150bpm", "150bpm" }, Enumerable.Range(6, 3).Select(i => ((TextView)grid.GetChildAt(i)).Text));
        }

        [Fact]
        public void TheLocationServiceGoesForegroundPublishesEachFixAndWritesLocationTxtWhenStopped()
        {
            var activity = AppHarness.Start();
            var gps = StartLocationService(activity);
            var service = Host.Services.Single();
            Assert.Equal("EMG Logger: Location service is on", service.ForegroundNotification.ToString());

            gps.SetTestProviderLocation("gps", new Location("gps") { Latitude = 0, Longitude = 0, Altitude = 12, Time = 1_000_000, Accuracy = 5 });
            gps.SetTestProviderLocation("gps", new Location("gps") { Latitude = 0, Longitude = 0.001, Altitude = 14, Time = 1_010_000, Accuracy = 5, Speed = 3.5f });
            Host.RunUntilIdle();

            var fix = Singleton.Instance.LocationObject;
            Assert.Equal((0, 0.001, 14.0, 3.5), (fix.currentBestLocation.Latitude, fix.currentBestLocation.Longitude, fix.currentBestLocation.Altitude, fix.speed));
            Assert.Equal(111.32, fix.distance, 0.01); // 0.001 degree of the equator: 6378137 m x 0.001 x pi / 180
            var file = Path.Combine(AppHarness.Get<string>(service, "APP_ROOT_FOLDER"), "Location.txt");
            Host.Run(() => activity.StopService(activity.stopLocationServiceIntent));
            var rows = File.ReadAllLines(file);
            Assert.Equal(2, rows.Length);
            Assert.Equal("1000000,0,0,gps,0,0,12,", rows[0]);
            Assert.StartsWith("1010000,0,0.001,gps,3.5,111.3", rows[1]);
            Assert.Empty(Host.Services);
        }
    
        /// <summary>The system recreates the sticky service after killing it and starts it again with no intent.</summary>
        [Fact]
        public void TheLocationServiceRecreatedWithoutAnIntentKeepsRunning()
        {
            var activity = AppHarness.Start();
            var service = (Service)Activator.CreateInstance(activity.startLocationServiceIntent.ComponentType, true);

            Host.Run(() => service.OnCreate());

            Assert.Equal(StartCommandResult.Sticky, service.OnStartCommand(null, 0, 1));
        }

        /// <summary>A provider that goes out of service for a while keeps the service listening: the fix after it is published.</summary>
        [Fact]
        public void AFixAfterAProviderWasOutOfServiceIsStillPublished()
        {
            var gps = StartLocationService(AppHarness.Start());
            var listener = (ILocationListener)Host.Services.Single();
            var fix = new Location("gps") { Latitude = 1, Time = 1_000_000, Accuracy = 5 };

            Host.Run(() => listener.OnStatusChanged("gps", Availability.OutOfService, null));
            Host.Run(() => listener.OnStatusChanged("gps", Availability.Available, null));
            gps.SetTestProviderLocation("gps", fix);
            Host.RunUntilIdle();

            Assert.Same(fix, Singleton.Instance.LocationObject?.currentBestLocation);
        }

        /// <summary>Flags bit 0 gives an 8- or 16-bit value; energy (bit 3) and RR intervals (bit 4) come after it.</summary>
        [Theory]
        [InlineData(300, new byte[] { 0x01, 0x2C, 0x01 })]
        [InlineData(65, new byte[] { 0x18, 65, 0x10, 0x00, 0x00, 0x04 })]
        [InlineData(258, new byte[] { 0x17, 0x02, 0x01, 0x00, 0x04, 0x10, 0x04 })]
        public void TheBeatsAreReadInTheWidthTheFlagsGive(int bpm, byte[] value)
        {
            var activity = AppHarness.Start();
            Connect(activity, 50);

            Beat(value);

            Assert.True(Host.RunUntil(() => AppHarness.Get<float>(activity, "BeatsPerMinute") == bpm, 2000));
        }

        [Fact]
        public void TheHomePagesGpsTileTurnsGpsLoggingOnAndOff()
        {
            var activity = AppHarness.Start();
            var home = AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment");
            var tile = AppHarness.Get<LinearLayout>(home, "mGPSframeLayout");
            Singleton.Instance.IsGPSAllowed = false;

            Host.Run(() => tile.PerformClick());
            Assert.True(Singleton.Instance.IsGPSAllowed);
            Assert.Equal("ON", AppHarness.Get<Com.Syncfusion.Gauges.SfDigitalGauge.SfDigitalGauge>(home, "mGPSGauge").Value);

            Host.Run(() => tile.PerformClick());
            Assert.False(Singleton.Instance.IsGPSAllowed);
            Assert.Equal("OFF", AppHarness.Get<Com.Syncfusion.Gauges.SfDigitalGauge.SfDigitalGauge>(home, "mGPSGauge").Value);
        }

        /// <summary>A fix without a speed of its own gets the distance from the last fix over the seconds between them.</summary>
        [Theory]
        [InlineData(0, 0.001, 10, 111.32)] // along the equator: 6378137 m x 0.001 x pi / 180
        public void DistanceAndSpeedComeFromTheLastFix(double latitude, double longitude, int seconds, double metres)
        {
            var activity = AppHarness.Start();
            var gps = StartLocationService(activity);

            gps.SetTestProviderLocation("gps", new Location("gps") { Time = 1_000_000 });
            gps.SetTestProviderLocation("gps", new Location("gps") { Latitude = latitude, Longitude = longitude, Time = 1_000_000 + seconds * 1000 });
            Host.RunUntilIdle();

            Assert.Equal(metres, Singleton.Instance.LocationObject.distance, 0.01);
            Assert.Equal(metres / seconds, Singleton.Instance.LocationObject.speed, 0.001);
        }
    
        /// <summary>A fix is taken when much newer, more accurate, or newer and not over 200 m less accurate from the same provider.</summary>
        [Theory]
        [InlineData(-130000, 5, "gps", false)]
        [InlineData(-2000, 5, "gps", true)]
        [InlineData(2000, 50, "gps", true)]
        [InlineData(2000, 50, "network", false)]
        [InlineData(2000, 300, "gps", false)]
        [InlineData(130000, 300, "network", true)]
        public void AFixReplacesTheLastOnlyWhenItIsBetter(int millisLater, float accuracy, string provider, bool taken)
        {
            var gps = StartLocationService(AppHarness.Start());
            var next = new Location(provider) { Latitude = 1, Time = 1_000_000 + millisLater, Accuracy = accuracy };

            gps.SetTestProviderLocation("gps", new Location("gps") { Time = 1_000_000, Accuracy = 10 });
            gps.SetTestProviderLocation(provider, next);
            Host.RunUntilIdle();

            Assert.Equal(taken, Singleton.Instance.LocationObject.currentBestLocation == next);
        }
    }
}
