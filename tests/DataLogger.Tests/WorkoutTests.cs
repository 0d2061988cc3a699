using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Locations;
using Android.Widget;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexSensor;
using DataLogger.Util;
using SolmeLix.Tests;
using Xunit;

namespace DataLogger.Tests
{
    public class WorkoutTests
    {
        StandInBtSensor mSensor;

        /// <summary>Starts the app with one type-14 sensor, saved as selected or not, and waits until the first scan has listed it.</summary>
        MainActivity StartWithSensor(bool selected = true)
        {
            var activity = AppHarness.Start(adapter =>
            {
                mSensor = new StandInBtSensor(adapter, "14", "SN0001", name: "Taltarex Sensor 14");
                var setting = new UserSettings();
                setting._SensorItemDictionary.Add(mSensor.Id, new SensorSetting { ID = mSensor.Id, IsSelected = selected, SensorMode = "EMG RMS" });
                var writer = new AppSettingWritter(Path.Combine(Host.Application.FilesDir.AbsolutePath, "DataLoggerSetting.json"));
                writer.SaveSetting(setting);
                writer.Close();
            });
            Assert.True(Host.RunUntil(() => Singleton.Instance.SensorList?.Any(s => s.SensorID == mSensor.Id && s.IsSelected == selected) == true));
            return activity;
        }

        static void TapStart(MainActivity activity) =>
            Host.Run(() => AppHarness.Get<ImageButton>(AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment"), "start_button").PerformClick());

        /// <summary>RMS counts in mV: sqrt(counts * 65536) * 3.3 V / 65535 / 150 (GPIO 0).</summary>
        static double MilliVolts(int counts) => Math.Sqrt(counts * 65536.0) * 3.3 / 65535 / 150 * 1000;

        [Fact]
        public void WorkoutStreamsRecordsAndItsSummaryShowsTheRecording()
        {
            var activity = StartWithSensor();
            var workout = AppHarness.Get<SimpleWorkoutFragment>(activity, "mSimpleWorkoutFragment");

            TapStart(activity);

            string file = AppHarness.Get<string>(activity, "_CurrentFilePath");
            Assert.True(activity.IsRecordRunning);
            Assert.Equal(Path.Combine(Singleton.Instance.AppSetting._FavouriteDataLocation, "Run1.shpf"), file);
            Assert.Contains(Host.Services, s => s.GetType().Name == "LocationService");
            Assert.True(workout.IsVisible);
            // The scan's progress dialog swallows Back until its 10 s timer dismisses it.
            Host.Run(() => AppHarness.Get<ProgressDialog>(activity, "mProgressDialog").Dismiss());
            Host.PressBack();
            Assert.Equal("Stop the recording to switch pages", Toast.LastText);
            Assert.True(workout.IsVisible);

            var locations = (LocationManager)activity.GetSystemService(Android.Content.Context.LocationService);
            locations.SetTestProviderLocation("gps", new Location("gps") { Latitude = 47.5, Longitude = 8.25, Altitude = 400 });
            Assert.True(Host.RunUntil(() => mSensor.Data.Updating));
            var counts = new[] { 10000, 40000, 40000, 10000 };
            Assert.True(mSensor.Send(counts.Select((r, i) => StandInBtSensor.Frame(i + 1, StandInBtSensor.Payload((r, 16)))).ToArray()));
            var shpf = AppHarness.Get<object>(activity, "mShpfFile");
            Assert.True(Host.RunUntil(() => AppHarness.Get<int>(shpf, "_FramesWritten") == 4));

            Host.Run(() => AppHarness.Get<ImageButton>(workout, "stopButton").PerformClick());

            Assert.False(activity.IsRecordRunning);
            Assert.Empty(Host.Services);
            using (var stream = File.OpenRead(file))
            {
                var recording = new Shpf.ShpfFile();
                recording.LoadShpfFile(stream);
                Assert.Equal(6, recording.ReadHeader().SampleNumPerFrame);
                Assert.Equal(new[] { "Taltarex Avanti 1: EMG RMS 1", "Device GPS: Lattitude", "Device GPS: Longitude", "Device GPS: Speed", "Device GPS: Distance", "Device GPS: Altitude" },
                    recording.ReadParameterList().Select(p => p.Name));
                Assert.Equal(4, recording.TotalFrames);
                Assert.Equal(new[] { 47.5f, 8.25f, 0, 0, 400 }, recording.ReadDataFrame().Skip(1));
            }
            var summary = Assert.IsType<SummaryActivity>(Host.CurrentActivity);
            Assert.Equal(file, summary.Intent.GetStringExtra("datafile"));
            var time = summary.FindViewById<TextView>(Resource.Id.textview_totalcollectiontime);
            Assert.True(Host.RunUntil(() => time.Text.Length > 0));
            Assert.StartsWith("Recording time = 00:00:0", time.Text);
            var grid = summary.FindViewById<GridLayout>(Resource.Id.gridlayout_grid);
            Assert.Equal(new[] { "Sensor", "Peak rectified (mV)", "Mean rectified (mV)", "Taltarex Avanti 1", Math.Round(MilliVolts(40000), 2) + "mV", Math.Round(counts.Average(MilliVolts), 2) + "mV" },
                Enumerable.Range(0, grid.ChildCount).Select(i => ((TextView)grid.GetChildAt(i)).Text));
        }

        [Theory]
        [InlineData(false, true, "Please enable at least one sensor")]
        [InlineData(true, false, "Cannot start DataLogging")]
        public void StartIsRefusedWithoutASelectedSensorOrLocation(bool selected, bool networkOn, string message)
        {
            var activity = StartWithSensor(selected);
            ((LocationManager)activity.GetSystemService(Android.Content.Context.LocationService)).SetTestProviderEnabled("network", networkOn);

            TapStart(activity);

            Assert.Equal(message, Toast.LastText);
            Assert.Equal(!networkOn, Host.Screen.Contains("[Snackbar] GPS is not enabled [OK]"));
            Assert.False(activity.IsRecordRunning);
            Assert.Null(AppHarness.Get<string>(activity, "_CurrentFilePath"));
            Assert.Empty(Host.Services);
            Assert.False(AppHarness.Get<SimpleWorkoutFragment>(activity, "mSimpleWorkoutFragment").IsVisible);
        }
    }
}
