using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexSensor;
using DataLogger.Util;
using Newtonsoft.Json;
using Plugin.BLE;
using SolmeLix.Tests;
using Xunit;

namespace DataLogger.Tests
{
    public class SensorPagesTests
    {
        static readonly Guid Known = Guid.Parse("00000000-0000-0000-0000-0000000000c1");
        static readonly Guid First = Guid.Parse("00000000-0000-0000-0000-0000000000a1");
        static readonly Guid Second = Guid.Parse("00000000-0000-0000-0000-0000000000b1");

        StandInBtSensor[] mSensors;

        static string SettingsFile => Path.Combine(Host.Application.FilesDir.AbsolutePath, "DataLoggerSetting.json");

        /// <summary>Two new sensors (types 16 and 14) and one known from the settings file, saved with alias, mode and selection.</summary>
        void AddSensors(Adapter adapter)
        {
            var settings = new UserSettings();
            settings._SensorItemDictionary[Known] = new SensorSetting { ID = Known, AliasName = "Left biceps", SensorMode = "EMG, 1KHz", IsSelected = true };
            File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(settings));
            mSensors = new[] { new StandInBtSensor(adapter, "14", "SN0001", id: First, batteryRaw: 3060), new StandInBtSensor(adapter, "16", "SN0002", id: Second),
                new StandInBtSensor(adapter, "14", "SN0003", id: Known) };
        }

        [Fact]
        public void FirstScanFillsTheHomeTilesWithTheSavedSensorSelectedAgain()
        {
            var activity = AppHarness.Start(AddSensors);

            Assert.Contains(Host.Screen, l => l.Contains(activity.GetString(Resource.String.scanning_sensor_info)));
            WaitForScan(activity);
            var list = Singleton.Instance.SensorList;
            Assert.Equal(new[] { First, Second, Known }, list.Select(s => s.SensorID));
            Assert.Equal(new[] { "Taltarex Avanti 1", "Taltarex Quattro 2", "Taltarex Avanti 3" }, list.Select(s => s.SensorName));
            Assert.Equal(new[] { "EMG RMS", "EMG RMS x4", "EMG, 1KHz" }, list.Select(s => s.SensorMode));
            Assert.Equal(new[] { false, false, true }, list.Select(s => s.IsSelected));
            Assert.Equal("Left biceps", list[2].AliasName);
            Assert.Equal(SolmeLix.Utils.SelectionState.Allocated, list[2].Sensor.State);

            var tiles = HomeTiles(activity);
            Assert.Equal(4, tiles.Count);
            Assert.Equal(new[] { "Taltarex Avanti 1", "Taltarex Quattro 2", "Left biceps" }, tiles.Take(3).Select(t => t.FindViewById<TextView>(Resource.Id.sensor_name).Text));
            Assert.Equal(new[] { "EMG\u00A0RMS", "EMG\u00A0RMS\u00A0x4", "EMG" }, tiles.Take(3).Select(t => t.FindViewById<TextView>(Resource.Id.sensor_mode).Text));
            Assert.Equal(new[] { Resource.Drawable.logo_EMG, Resource.Drawable.LogoGyroscope, Resource.Drawable.logo_EMG },
                tiles.Take(3).Select(t => t.FindViewById<ImageView>(Resource.Id.sensorTypeIcon).ImageResource));
            // (raw - 3000) / 1200: 3060 gives 0.05, an almost empty battery; 7800 a full one.
            Assert.True(Host.RunUntil(() => tiles.Take(3).Select(t => t.FindViewById<ImageView>(Resource.Id.battery_status).ImageResource)
                .SequenceEqual(new[] { Resource.Drawable.bat_00, Resource.Drawable.bat_100, Resource.Drawable.bat_100 })));
            Assert.All(tiles.Take(3), t => Assert.NotNull(t.FindViewById<ImageView>(Resource.Id.ledstatus)));
            Assert.Null(tiles[3].FindViewById<TextView>(Resource.Id.sensor_name));
        }

        [Fact]
        public void WithBluetoothOffTheFirstResumeAsksToEnableItAndDoesNotScan()
        {
            try
            {
                var activity = AppHarness.Start(a => { AddSensors(a); BluetoothAdapter.DefaultAdapter.Disable(); });
                Host.RunUntilIdle();

                Assert.Equal(BluetoothAdapter.ActionRequestEnable, Assert.Single(Host.OtherIntents).Action);
                Assert.Equal(activity.GetString(Resource.String.bluetooth_disabled), Toast.LastText);
                Assert.DoesNotContain(Host.Screen, l => l.Contains(activity.GetString(Resource.String.scanning_sensor_info)));
                Assert.Null(AppHarness.Get<SensorPage_fragment>(activity, "mSensorpageFragment").ListAdapter);
            }
            finally
            {
                BluetoothAdapter.DefaultAdapter.Enable();
            }
        }

        [Fact]
        public void ScanRulesOrderUnaliasedByIdFirstLetSavedSettingsWinAndNameUnknownTypes()
        {
            Guid unknown = First, plain = Second, aliased = Guid.Parse("00000000-0000-0000-0000-000000000001");
            var activity = AppHarness.Start(adapter =>
            {
                var settings = new UserSettings();
                settings._SensorItemDictionary[plain] = new SensorSetting { ID = plain, SensorMode = "EMG x4", SensorGPIO = 3, MVCRatio = 0.5f };
                settings._SensorItemDictionary[aliased] = new SensorSetting { ID = aliased, AliasName = "Alpha", SensorMode = "EMG RMS" };
                File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(settings));
                new StandInBtSensor(adapter, "14", "SN0001", id: aliased);
                new StandInBtSensor(adapter, "16", "SN0002", id: plain);
                new StandInBtSensor(adapter, "99", "SN0003", id: unknown);
            });
            WaitForScan(activity);

            var list = Singleton.Instance.SensorList;
            Assert.Equal(new[] { unknown, plain, aliased }, list.Select(s => s.SensorID));
            Assert.Equal(new[] { "Unknown sensor 1", "Taltarex Quattro 2", "Taltarex Avanti 3" }, list.Select(s => s.SensorName));
            Assert.Equal(new[] { "EMG RMS", "EMG x4", "EMG RMS" }, list.Select(s => s.SensorMode));
            Assert.Equal((3, 0.5f, "EMG x4"), (list[1].SensorGPIO, list[1].MVCRatio, list[1].Sensor.Configuration.SampleKeyString));
            Assert.All(list, s => Assert.False(s.IsSelected));
        }

        [Fact]
        public void SensorPageSaysNoneFoundThenListsWhatEachRescanFinds()
        {
            var activity = AppHarness.Start();
            var page = WaitForScan(activity);

            Host.Run(() => AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment").View.FindViewById(Resource.Id.sensor_layout).PerformClick());
            Assert.True(page.IsVisible);
            Assert.Equal(new[] { activity.GetString(Resource.String.sensorpage_noediturmsg) }, Rows(page));

            var sensors = new[] { new StandInBtSensor(AppHarness.Adapter, "16", "SN0002", id: Second), new StandInBtSensor(AppHarness.Adapter, "14", "SN0001", id: First) };
            Host.Run(() => page.View.FindViewById(Resource.Id.sensorpage_refresh_btn).PerformClick());
            Assert.True(Host.RunUntil(() => Rows(page).Length == 2));
            Assert.Equal(new[] { "Taltarex Avanti 1", "Taltarex Quattro 2" }, Rows(page));

            // A pull disconnects the sensors found (the app then waits 5 s) and scans again.
            new StandInBtSensor(AppHarness.Adapter, "16", "SN0003", id: Known);
            Host.Run(() => page.View.FindViewById<SwipeRefreshLayout>(Resource.Id.sensorpage_swipeRefresh).PerformRefresh());
            Assert.All(sensors, s => Assert.Equal(new byte[] { 0xFE }, s.Mode.Writes.Last()));
            Assert.True(Host.RunUntil(() => Rows(page).Length == 3, 8000));
            Assert.Equal(new[] { "Taltarex Avanti 1", "Taltarex Quattro 2", "Taltarex Quattro 3" }, Rows(page));
            Assert.True(page.View.FindViewById(Resource.Id.sensorpage_refresh_btn).Enabled);
        }

        [Fact]
        public void SettingsDialogIdentifiesTheSensorAndItsSaveReachesSensorFileAndHomeTile()
        {
            var activity = AppHarness.Start(AddSensors);
            var first = mSensors[0];
            var dialog = OpenSettings(activity, 0);
            Assert.True(StandInBtSensor.WaitForWrite(first.Mode, new byte[] { 0x03 }));

            var item = Singleton.Instance.SensorList[0];
            Host.Run(() =>
            {
                dialog.View.FindViewById<EditText>(Resource.Id.SensorName).Text = "Right calf";
                dialog.View.FindViewById<Spinner>(Resource.Id.ModeSelectionSettings).SetSelection(1);
                dialog.View.FindViewById<Switch>(Resource.Id.layout_taltarexBt_settings_rangeSwitch).Checked = false;
            });
            Host.Run(() => dialog.View.FindViewById(Resource.Id.layout_TaltarexLayout_taltarexBtItemCheckButton).PerformClick());
            Assert.True(item.IsSelected);
            Host.Run(() => dialog.View.FindViewById(Resource.Id.detialsPage_cancelBtn).PerformClick());

            Assert.Equal(("EMG, 1KHz,ACC:+/-2g,GYRO:+/-250dps", 2), (item.Sensor.Configuration.SampleKeyString, item.Sensor.Configuration.GPIO));
            Assert.True(StandInBtSensor.WaitForWrite(first.Mode, new byte[] { 0x00 }));
            var saved = JsonConvert.DeserializeObject<UserSettings>(File.ReadAllText(SettingsFile))._SensorItemDictionary[item.SensorID];
            Assert.Equal(("Right calf", "EMG, 1KHz,ACC:+/-2g,GYRO:+/-250dps", 2, true), (saved.AliasName, saved.SensorMode, saved.SensorGPIO, saved.IsSelected));
            var tile = HomeTiles(activity)[0];
            Assert.Equal("Right calf", tile.FindViewById<TextView>(Resource.Id.sensor_name).Text);
            Assert.Equal("EMG", tile.FindViewById<TextView>(Resource.Id.sensor_mode).Text);
            Assert.Equal("Right calf", Rows(AppHarness.Get<SensorPage_fragment>(activity, "mSensorpageFragment"))[0]);
            Assert.False(dialog.IsAdded);
        }

        /// <summary>
        /// The alias cleared (the harmless mistake) and another mode picked: cancel (its button's id says done) keeps all as it was,
        /// save (its id says cancel) leaves the sensor to its own name and takes the mode.
        /// </summary>
        [Theory]
        [InlineData(Resource.Id.detialsPage_doneBtn, "Left biceps", "EMG, 1KHz")]
        [InlineData(Resource.Id.detialsPage_cancelBtn, null, "EMG RMS")]
        public void SettingsDialogWithTheAliasClearedCancelChangesNothingAndSaveFallsBackToTheSensorName(int button, string alias, string mode)
        {
            var activity = AppHarness.Start(AddSensors);
            var dialog = OpenSettings(activity, 2);

            Host.Run(() =>
            {
                dialog.View.FindViewById<EditText>(Resource.Id.SensorName).Text = "";
                dialog.View.FindViewById<Spinner>(Resource.Id.ModeSelectionSettings).SetSelection(0);
            });
            Host.Run(() => dialog.View.FindViewById(button).PerformClick());

            var item = Singleton.Instance.SensorList[2];
            Assert.Equal((alias, mode, mode), (item.AliasName, item.SensorMode, item.Sensor.Configuration.SampleKeyString));
            Assert.True(StandInBtSensor.WaitForWrite(mSensors[2].Mode, new byte[] { 0x00 }));
            var saved = JsonConvert.DeserializeObject<UserSettings>(File.ReadAllText(SettingsFile))._SensorItemDictionary[Known];
            Assert.Equal((alias, mode), (saved.AliasName, saved.SensorMode));
            Assert.Equal(alias ?? "Taltarex Avanti 3", HomeTiles(activity)[2].FindViewById<TextView>(Resource.Id.sensor_name).Text);
            Assert.False(dialog.IsAdded);
        }

        /// <summary>
        /// Bandwidth and range flipped to high on the RMS mode, then a mode picked (EMG locks bandwidth low) and its ACC and GYRO
        /// chosen where offered: save gives the sensor and the settings file the mode and GPIO the dialog builds.
        /// </summary>
        [Theory]
        [InlineData(0, "EMG RMS", 3)]
        [InlineData(1, "EMG, 1KHz,ACC:+/-2g,GYRO:+/-250dps", 2)]
        public void SettingsDialogSwitchesAndSpinnersGiveTheSensorTheModeAndGpio(int mode, string key, int gpio)
        {
            var activity = AppHarness.Start(AddSensors);
            var dialog = OpenSettings(activity, 0);
            T Find<T>(int id) where T : View => dialog.View.FindViewById<T>(id);

            Host.Run(() => { Find<Switch>(Resource.Id.layout_taltarexBt_settings_bandwidthSwitch).PerformClick(); Find<Switch>(Resource.Id.layout_taltarexBt_settings_rangeSwitch).PerformClick(); });
            Host.Run(() => Find<Spinner>(Resource.Id.ModeSelectionSettings).SetSelection(mode));
            Host.Run(() => Array.ForEach(new[] { Find<Spinner>(Resource.Id.AccSettings), Find<Spinner>(Resource.Id.GyroSettings) }, s => { if (s.Enabled) s.SetSelection(s.Count - 1); }));
            Host.Run(() => Find<Button>(Resource.Id.detialsPage_cancelBtn).PerformClick());

            var config = Singleton.Instance.SensorList[0].Sensor.Configuration;
            Assert.Equal((key, gpio), (config.SampleKeyString, (int)config.GPIO));
            var saved = JsonConvert.DeserializeObject<UserSettings>(File.ReadAllText(SettingsFile))._SensorItemDictionary[First];
            Assert.Equal((key, gpio), (saved.SensorMode, saved.SensorGPIO));
        }

        /// <summary>The info box shows the hex serial in decimal, the type and the firmware's version part; an unreadable serial gets the error toast.</summary>
        [Theory]
        [InlineData("1A2B", new[] { "Serial: 6699", "Type: 16", "Firmware version: 1.0.12" })]
        [InlineData("SN-2", null)]
        public void SettingsDialogInfoBoxShowsTheSensorDetails(string serial, string[] lines)
        {
            var activity = AppHarness.Start(a => new StandInBtSensor(a, "16", serial, firmware: "FW  1.0.12"));
            var dialog = OpenSettings(activity, 0);

            Host.Run(() => dialog.View.FindViewById(Resource.Id.layout_taltarexBt_settings_InfoButton).PerformClick());

            if (lines == null)
            {
                Assert.Contains(Host.Screen, l => l.Contains(activity.GetString(Resource.String.sensorInfoError)));
                return;
            }
            var box = Assert.IsType<Android.Support.V7.App.AlertDialog>(Dialog.Last);
            var adapter = ((ListView)((ViewGroup)box.ContentView).GetChildAt(0)).Adapter;
            Assert.Equal(lines, Enumerable.Range(0, adapter.Count).Select(i => adapter.GetItem(i).ToString()));
        }

        [Fact]
        public void LostSensorLeavesTheHomeTilesAndTheSensorList()
        {
            var activity = AppHarness.Start(AddSensors);
            var page = WaitForScan(activity);

            AppHarness.Adapter.DropPeripheral(mSensors[1].Peripheral);

            Assert.True(Host.RunUntil(() => Singleton.Instance.SensorList.Count == 2));
            Host.RunUntilIdle();
            Assert.Equal(new[] { "Taltarex Avanti 1", "Left biceps", null, null }, HomeTiles(activity).Select(t => t.FindViewById<TextView>(Resource.Id.sensor_name)?.Text));
            Assert.Equal(new[] { "Taltarex Avanti 1", "Left biceps" }, Rows(page));
        }

        /// <summary>On the sensor page, reached from the home page's sensor area, taps the list's row.</summary>
        static SensorFragment OpenSettings(MainActivity activity, int row)
        {
            var page = WaitForScan(activity);
            Host.Run(() => AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment").View.FindViewById(Resource.Id.sensor_layout).PerformClick());
            Host.Run(() => page.ListView.PerformItemClick(null, row, row));
            return (SensorFragment)activity.FragmentManager.FindFragmentByTag(FragmentTag.SensorSettingPageTag);
        }

        /// <summary>Runs the UI until the first scan's result reached the sensor page.</summary>
        static SensorPage_fragment WaitForScan(MainActivity activity)
        {
            var page = AppHarness.Get<SensorPage_fragment>(activity, "mSensorpageFragment");
            Assert.True(Host.RunUntil(() => page.ListAdapter != null));
            return page;
        }

        static List<View> HomeTiles(MainActivity activity)
        {
            var grid = AppHarness.Get<GridLayout>(AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment"), "mgridLayout");
            return Enumerable.Range(0, grid.ChildCount).Select(grid.GetChildAt).ToList();
        }

        static string[] Rows(SensorPage_fragment page)
        {
            var adapter = page.ListView.Adapter;
            return Enumerable.Range(0, adapter.Count).Select(i => adapter.GetItem(i).ToString()).ToArray();
        }
    }
}
