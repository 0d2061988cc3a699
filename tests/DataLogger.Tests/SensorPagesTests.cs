using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Support.V4.Widget;
using Android.Widget;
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

        /// <summary>Two new sensors (types 16 and 14) and one known from the settings file, saved with alias, mode and selection.</summary>
        static void AddSensors(Adapter adapter)
        {
            var settings = new UserSettings();
            settings._SensorItemDictionary[Known] = new SensorSetting { ID = Known, AliasName = "Left biceps", SensorMode = "EMG, 1KHz", IsSelected = true };
            File.WriteAllText(Path.Combine(Host.Application.FilesDir.AbsolutePath, "DataLoggerSetting.json"), JsonConvert.SerializeObject(settings));
            new StandInBtSensor(adapter, "14", "SN0003", id: Known);
            new StandInBtSensor(adapter, "16", "SN0002", id: Second);
            new StandInBtSensor(adapter, "14", "SN0001", id: First);
        }

        [Fact]
        public void FirstScanFillsTheHomeTilesWithTheSavedSensorSelectedAgain()
        {
            var activity = AppHarness.Start(AddSensors);

            Assert.Contains(Host.Screen, l => l.Contains(activity.GetString(Resource.String.scanning_sensor_info)));
            Assert.True(Host.RunUntil(() => Singleton.Instance.SensorList.Count == 3));
            var list = Singleton.Instance.SensorList;
            Assert.Equal(new[] { First, Second, Known }, list.Select(s => s.SensorID));
            Assert.Equal(new[] { "Taltarex Avanti 1", "Taltarex Quattro 2", "Taltarex Avanti 3" }, list.Select(s => s.SensorName));
            Assert.Equal(new[] { "EMG RMS", "EMG RMS x4", "EMG, 1KHz" }, list.Select(s => s.SensorMode));
            Assert.Equal(new[] { false, false, true }, list.Select(s => s.IsSelected));
            Assert.Equal("Left biceps", list[2].AliasName);
            Assert.Equal(SolmeLix.Utils.SelectionState.Allocated, list[2].Sensor.State);

            var grid = AppHarness.Get<GridLayout>(AppHarness.Get<object>(activity, "mHomepageFragment"), "mgridLayout");
            var tiles = Enumerable.Range(0, grid.ChildCount).Select(grid.GetChildAt).ToList();
            Assert.Equal(4, tiles.Count);
            Assert.Equal(new[] { "Taltarex Avanti 1", "Taltarex Quattro 2", "Left biceps" }, tiles.Take(3).Select(t => t.FindViewById<TextView>(Resource.Id.sensor_name).Text));
            Assert.Equal(new[] { "EMG\u00A0RMS", "EMG\u00A0RMS\u00A0x4", "EMG" }, tiles.Take(3).Select(t => t.FindViewById<TextView>(Resource.Id.sensor_mode).Text));
            Assert.Equal(new[] { Resource.Drawable.logo_EMG, Resource.Drawable.LogoGyroscope, Resource.Drawable.logo_EMG },
                tiles.Take(3).Select(t => t.FindViewById<ImageView>(Resource.Id.sensorTypeIcon).ImageResource));
            Assert.All(tiles.Take(3), t => Assert.NotEqual(0, t.FindViewById<ImageView>(Resource.Id.battery_status).ImageResource));
            Assert.All(tiles.Take(3), t => Assert.NotNull(t.FindViewById<ImageView>(Resource.Id.ledstatus)));
            Assert.Null(tiles[3].FindViewById<TextView>(Resource.Id.sensor_name));
        }

        [Fact]
        public void SensorPageSaysNoneFoundThenListsWhatEachRescanFinds()
        {
            var activity = AppHarness.Start();
            var page = AppHarness.Get<SensorPage_fragment>(activity, "mSensorpageFragment");
            var home = AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment");
            Assert.True(Host.RunUntil(() => page.ListAdapter != null));

            Host.Run(() => home.View.FindViewById(Resource.Id.sensor_layout).PerformClick());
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

        static string[] Rows(SensorPage_fragment page)
        {
            var adapter = page.ListView.Adapter;
            return Enumerable.Range(0, adapter.Count).Select(i => adapter.GetItem(i).ToString()).ToArray();
        }
    }
}
