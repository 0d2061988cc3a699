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
using DataLogger.TaltarexSummary;
using Shpf;
using Shpf.Global;
using DataLogger.Util;
using Com.Syncfusion.Charts;
using Com.Syncfusion.Rotator;
using SolmeLix.Tests;
using Xunit;

namespace DataLogger.Tests
{
    public class WorkoutTests
    {
        /// <summary>
        /// Set through the out parameter of StartWithSensor. Each test instance has its own sensor.
        /// </summary>
        StandInBtSensor mSensor;

        /// <summary>
        /// By default the sensor is selected, in EMG RMS mode, with an MVC of 0.
        /// </summary>
        MainActivity StartWithSensor(bool selected = true, string mode = "EMG RMS", double mvc = 0) =>
            AppHarness.StartWithSavedSensor(out mSensor, selected, mode, mvc);

        /// <summary>
        /// The tap is run through Host.Run, on the host's one UI thread.
        /// </summary>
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
            // A fresh setting starts the favourite folder at run 1.
            Assert.Equal(Path.Combine(Singleton.Instance.AppSetting._FavouriteDataLocation, "Run1.shpf"), file);
            // Recording runs the location service. After stop, Host.Services must be empty.
            Assert.Contains(Host.Services, s => s.GetType().Name == "LocationService");
            Assert.True(workout.IsVisible);
            // The scan's progress dialog swallows Back until its 10 s timer dismisses it.
            Host.Run(() => AppHarness.Get<ProgressDialog>(activity, "mProgressDialog").Dismiss());
            // While recording, Back is refused with a toast and the workout page stays.
            Host.PressBack();
            Assert.Equal("Stop the recording to switch pages", Toast.LastText);
            Assert.True(workout.IsVisible);

            var locations = (LocationManager)activity.GetSystemService(Android.Content.Context.LocationService);
            // The recorded GPS channels take this fix: 47.5, 8.25, speed 0, distance 0, altitude
            // 400.
            locations.SetTestProviderLocation("gps", new Location("gps") { Latitude = 47.5, Longitude = 8.25, Altitude = 400 });
            Assert.True(Host.RunUntil(() => mSensor.Data.Updating));
            var counts = new[] { 10000, 40000, 40000, 10000 };
            // Four frames, numbered from 1, each carrying one 16-bit RMS count.
            Assert.True(mSensor.Send(counts.Select((r, i) => StandInBtSensor.Frame(i + 1, StandInBtSensor.Payload((r, 16)))).ToArray()));
            var shpf = AppHarness.Get<object>(activity, "mShpfFile");
            // Stop only after all four frames are written, so TotalFrames is 4.
            Assert.True(Host.RunUntil(() => AppHarness.Get<int>(shpf, "_FramesWritten") == 4));

            Host.Run(() => AppHarness.Get<ImageButton>(workout, "stopButton").PerformClick());

            Assert.False(activity.IsRecordRunning);
            Assert.Empty(Host.Services);
            using (var stream = File.OpenRead(file))
            {
                var recording = new ShpfFile();
                recording.LoadShpfFile(stream);
                Assert.Equal(6, recording.ReadHeader().SampleNumPerFrame);
                Assert.Equal(new[] { "Taltarex Avanti 1: EMG RMS 1", "Device GPS: Lattitude", "Device GPS: Longitude", "Device GPS: Speed", "Device GPS: Distance", "Device GPS: Altitude" },
                    recording.ReadParameterList().Select(p => p.Name));
                Assert.Equal(4, recording.TotalFrames);
                // Skip(1) drops the EMG sample and leaves the five GPS values.
                Assert.Equal(new[] { 47.5f, 8.25f, 0, 0, 400 }, recording.ReadDataFrame().Skip(1));
            }
            var summary = Assert.IsType<SummaryActivity>(Host.CurrentActivity);
            Assert.Equal(file, summary.Intent.GetStringExtra("datafile"));
            var time = summary.FindViewById<TextView>(Resource.Id.textview_totalcollectiontime);
            Assert.True(Host.RunUntil(() => time.Text.Length > 0));
            // The recording lasted under 10 s, so only the last digit is left open.
            Assert.StartsWith("Recording time = 00:00:0", time.Text);
            var grid = summary.FindViewById<GridLayout>(Resource.Id.gridlayout_grid);
            // A header row plus one sensor row makes 6 cells. Peak is 17.19 mV (40000 counts).
            // Mean is (8.59 + 17.19) / 2 ≈ 12.89 mV.
            Assert.Equal(new[] { "Sensor", "Peak rectified (mV)", "Mean rectified (mV)", "Taltarex Avanti 1", Math.Round(MilliVolts(40000), 2) + "mV", Math.Round(counts.Average(MilliVolts), 2) + "mV" },
                Enumerable.Range(0, grid.ChildCount).Select(i => ((TextView)grid.GetChildAt(i)).Text));

            // Back from another app the summary is resumed again and keeps its rows, none doubled.
            var other = Host.Start(new Android.Content.Intent(Host.Application, typeof(Activity)));
            Host.Run(() => other.Finish());
            // The 1000 ms wait must time out. The count has to stay 6 for that whole second.
            Assert.False(Host.RunUntil(() => grid.ChildCount != 6, 1000));
        }

        /// <summary>Flips a switch of the app settings page, then records the frames and stops: the summary comes up.</summary>
        SummaryActivity RecordWithSwitch(MainActivity activity, int settingSwitch, params byte[][] payloads)
        {
            // Open dialogs are closed first, because the scan's progress dialog swallows Back.
            Host.Run(() => Dialog.Showing.ToList().ForEach(d => d.Dismiss()));
            // 0 means leave the settings alone.
            if (settingSwitch != 0)
            {
                Host.Tap(Host.OptionsMenu.FindItem(Resource.Id.action_app_setting));
                Host.Run(() => activity.FragmentManager.FindFragmentByTag(FragmentTag.AppSettingTag).View.FindViewById<Switch>(settingSwitch).PerformClick());
                // Back returns to the main page before Start is tapped.
                Host.PressBack();
            }
            TapStart(activity);
            Assert.True(Host.RunUntil(() => mSensor.Data.Updating));
            Assert.True(mSensor.Send(payloads.Select((p, i) => StandInBtSensor.Frame(i + 1, p)).ToArray()));
            // Stop only once every payload has been written as a frame.
            Assert.True(Host.RunUntil(() => AppHarness.Get<int>(AppHarness.Get<object>(activity, "mShpfFile"), "_FramesWritten") == payloads.Length));
            Host.Run(() => AppHarness.Get<ImageButton>(AppHarness.Get<SimpleWorkoutFragment>(activity, "mSimpleWorkoutFragment"), "stopButton").PerformClick());
            var summary = Assert.IsType<SummaryActivity>(Host.CurrentActivity);
            // Wait until the summary has finished loading, so callers read a complete summary.
            Assert.True(Host.RunUntil(() => summary.FindViewById<TextView>(Resource.Id.text_loading_summary).Visibility == Android.Views.ViewStates.Gone));
            return summary;
        }

        /// <summary>
        /// On the orientation mode, a quaternion turned 90 degrees about z (w = z = 0.7071, accuracy 8192) is recorded
        /// as pitch, roll and yaw, or with the settings' switch flipped, as the five quaternion channels (accuracy in units of 8192).
        /// </summary>
        [Theory]
        [InlineData(false, new[] { "Pitch 1", "Roll 1", "Yaw 1" }, new[] { 0f, 0f, 90f })]
        [InlineData(true, new[] { "Quat 1.W", "Quat 1.X", "Quat 1.Y", "Quat 1.Z", "Quat 1.Accuracy" }, new[] { 0.70711f, 0, 0, 0.70711f, 1 })]
        public void OrientationSwitchRecordsPitchRollYawOrTheQuaternion(bool flip, string[] channels, float[] values)
        {
            var activity = StartWithSensor(mode: "EMG RMS + Orientation");
            // Quaternion parts are 32-bit fixed point with 1 << 30 as 1.0. sqrt(0.5) * 2^30
            // truncates to 759250124, which is ≈ 0.70711.
            int half = (int)(Math.Sqrt(0.5) * (1 << 30));
            // The payload is the EMG RMS count, w, x, y, z, then a 16-bit accuracy. 8192 is
            // recorded as 1 in the quaternion row.
            var payload = StandInBtSensor.Payload((10000, 16), (half, 32), (0, 32), (0, 32), (half, 32), (8192, 16));

            var summary = RecordWithSwitch(activity, flip ? Resource.Id.switch_display_orientation : 0, payload, payload);

            using var stream = File.OpenRead(summary.Intent.GetStringExtra("datafile"));
            var recording = new ShpfFile();
            recording.LoadShpfFile(stream);
            recording.ReadHeader();
            // GPS channels follow the sensor's channels, so only the sensor's leading names are
            // compared.
            Assert.Equal(channels.Select(c => "Taltarex Avanti 1: " + c).Prepend("Taltarex Avanti 1: EMG RMS 1"),
                recording.ReadParameterList().Select(p => p.Name).Take(channels.Length + 1));
            // Recorded values are float, hence the 1e-4 tolerance.
            Assert.Equal(values, recording.ReadDataFrame().Skip(1).Take(values.Length), (a, b) => Math.Abs(a - b) < 1e-4);
        }

        /// <summary>On a raw EMG mode the recorded channel's scale is the sensitivity its samples were divided by (150 at GPIO 0).</summary>
        [Fact]
        public void RawEmgRecordingCarriesItsGainAsScale()
        {
            var activity = StartWithSensor(mode: "EMG, 1KHz");
            // Fifteen 16-bit samples, each 1000 counts above the 32768 midpoint.
            var payload = StandInBtSensor.Payload(Enumerable.Repeat((32768L + 1000, 16), 15).ToArray());

            var summary = RecordWithSwitch(activity, 0, payload, payload);

            using var stream = File.OpenRead(summary.Intent.GetStringExtra("datafile"));
            var recording = new ShpfFile();
            recording.LoadShpfFile(stream);
            recording.ReadHeader();
            var emg = recording.ReadParameterList().First();
            Assert.Equal("Taltarex Avanti 1: EMG 1", emg.Name);
            // The stand-in file keeps the scale first among a channel's values.
            Assert.Equal(150, AppHarness.Get<double[]>(emg, "_Values")[0]);
            // Example: 1000 * 3.3 / 65535 / 150 ≈ 3.357e-4 V.
            Assert.Equal(1000 * 3.3 / 65535 / 150, recording.ReadDataFrame()[0], 1e-9);
        }

        /// <summary>With normalise-EMG on, the summary's EMG chart shows the recording in % of the sensor's target MVC.</summary>
        [Theory]
        [InlineData(false, "mV", 1)]
        [InlineData(true, "% MVC", 100 / 0.5)]
        public void NormaliseEmgSwitchShowsTheSummaryChartInPercentOfMvc(bool flip, string axis, double scale)
        {
            var activity = StartWithSensor(mvc: 0.5);
            var counts = new[] { 10000, 40000 };

            var summary = RecordWithSwitch(activity, flip ? Resource.Id.switch_display_normalize_EMG : 0,
                counts.Select(c => StandInBtSensor.Payload((c, 16))).ToArray());

            var rotator = summary.FindViewById<SfRotator>(Resource.Id.rotator);
            // The chart is added to the rotator only after loading.
            Assert.True(Host.RunUntil(() => rotator.DataSource?.Count > 0));
            var chart = (SfChart)rotator.DataSource[0].Content;
            Assert.Equal(axis, chart.SecondaryAxis.Title.Text);
            Assert.Equal(counts.Select(c => MilliVolts(c) * scale), chart.Series[0].ItemsSource.Cast<SummaryDataPoint>().Select(p => p.YValue), (a, b) => Math.Abs(a - b) < 1e-3);
        }

        [Theory]
        [InlineData(false, true, "Please enable at least one sensor")]
        [InlineData(true, false, "Cannot start DataLogging")]
        public void StartIsRefusedWithoutASelectedSensorOrLocation(bool selected, bool networkOn, string message)
        {
            // Each row breaks one precondition. An unselected sensor gets the sensor toast. A
            // disabled network provider gets "Cannot start" and the GPS snackbar.
            var activity = StartWithSensor(selected);
            ((LocationManager)activity.GetSystemService(Android.Content.Context.LocationService)).SetTestProviderEnabled("network", networkOn);

            TapStart(activity);

            Assert.Equal(message, Toast.LastText);
            Assert.Equal(!networkOn, Host.Screen.Contains("[Snackbar] GPS is not enabled [OK]"));
            Assert.False(activity.IsRecordRunning);
            // A refused start leaves no file path, no running service and no workout page.
            Assert.Null(AppHarness.Get<string>(activity, "_CurrentFilePath"));
            Assert.Empty(Host.Services);
            Assert.False(AppHarness.Get<SimpleWorkoutFragment>(activity, "mSimpleWorkoutFragment").IsVisible);
        }

        [Fact]
        public void SensorLostWhileRecordingStopsTheWorkoutWithTheAlertAndReturnsHome()
        {
            var activity = StartWithSensor();
            TapStart(activity);
            Assert.True(Host.RunUntil(() => mSensor.Data.Updating));

            // The peripheral is dropped while the recording runs.
            AppHarness.Adapter.DropPeripheral(mSensor.Peripheral);
            Assert.True(Host.RunUntil(() => Host.Screen.Contains("[AlertDialog] Connection to a sensor was lost [OK]")));

            Assert.False(activity.IsRecordRunning);
            Assert.Empty(Host.Services);
            // The alert cannot be cancelled, so only OK leads back home.
            Assert.False(Dialog.Last.Cancelable);
            Host.Run(() => ((AlertDialog)Dialog.Last).GetButton((int)DialogButtonType.Positive).PerformClick());
            Assert.True(AppHarness.Get<Homepage_fragment>(activity, "mHomepageFragment").IsVisible);
        }

        /// <summary>
        /// The next file of the favourite folder is Run&lt;RunIndex&gt;.shpf: a folder still there goes on with its
        /// number; one gone is dropped, and the favourite falls back to the new folder given, else to the default.
        /// </summary>
        [Theory]
        [InlineData(true, false, "kept", 5)]
        [InlineData(false, true, "new", 1)]
        [InlineData(false, false, null, 3)]
        public void NextRunNumberIsThatOfTheFavouriteFolderLeft(bool favouriteKept, bool newGiven, string folder, int run)
        {
            string root = Directory.CreateTempSubdirectory("runs-").FullName;
            string kept = Path.Combine(root, "kept");
            // The default folder must exist on disk for the fallback row to keep its RunIndex of
            // 3.
            Directory.CreateDirectory(AppGlobal.APP_DEFAULT_SESSION);
            var setting = Singleton.Instance.AppSetting = new UserSettings { _FavouriteDataLocation = kept };
            // A new UserSettings already holds a record for the default folder, so it is indexed
            // rather than added.
            setting._FileRecordDictionary[AppGlobal.APP_DEFAULT_SESSION].RunIndex = 3;
            setting._FileRecordDictionary.Add(kept, new FileRecord(kept) { RunIndex = 5 });
            // Only the first row leaves the favourite folder on disk. In the other rows its record
            // of 5 must be dropped.
            if (favouriteKept) Directory.CreateDirectory(kept);

            FileUtils.UpdateFileRecordTable(newGiven ? Path.Combine(root, "new") : null);

            string favourite = folder == null ? AppGlobal.APP_DEFAULT_SESSION : Path.Combine(root, folder);
            Assert.Equal(favourite, setting._FavouriteDataLocation);
            Assert.Equal(run, setting._FileRecordDictionary[favourite].RunIndex);
            Assert.Equal(favouriteKept, setting._FileRecordDictionary.ContainsKey(kept));
        }

        /// <summary>
        /// A recording known by hand: sensor 1's EMG RMS channel, its accelerometer axis and a GPS channel at 2 Hz.
        /// A group takes the channels whose name holds it; EMG and RMS groups are shown in mV (x1000), others as recorded.
        /// The samples are timed from the recording's start time, half a second apart.
        /// </summary>
        [Theory]
        [InlineData("Sensor 1 : EMG RMS 1", 4.0, 2.5)]
        [InlineData("Sensor 1 : ACC 1.X", 0.5, 0.0)]
        public void SummaryShowsPeakAndMeanOfTheGroupsChannels(string group, double peak, double mean)
        {
            string file = Path.Combine(Directory.CreateTempSubdirectory("summary-").FullName, "Run1.shpf");
            var names = new[] { "Sensor 1: EMG RMS 1", "Sensor 1: ACC 1.X", "Device GPS: Lattitude" };
            // A fixed start time; sample times are checked as offsets from it.
            var start = new DateTime(2021, 3, 4, 10, 30, 15);
            using (var stream = File.Create(file))
            {
                var recording = new ShpfFile(stream);
                recording.WriteHeader(new ShpfHeader(ShpfProcessorType.TaltarexBT, ShpfDataSource.sds_TaltarexBT, 3, 3));
                recording.WriteParameterList(names.Select((n, i) => new ShpfChannelParameter(i, i, i, i, 1, 0, 1, 0, 1000, 0, 0.011, 2, 2, 1, 0, true, true,
                    -1, 1, n, "V", "Taltarex BT", "Start Trigger", "Stop Trigger", start.ToString(), HpfChannelType.hpf_no_filter, ChannelDataType.CHAN_TYPE_PLOT_AND_RECORD)).ToList());
                // Frames are written out of order. EMG peak is 0.004 → 4.0 mV and mean is (1 + 4 +
                // 2 + 3) / 4 = 2.5 mV. ACC peak is 0.5, the maximum and not the magnitude, and its
                // mean is (0.5 − 1 + 0.25 + 0.25) / 4 = 0.
                foreach (var frame in new[] { (0.001f, 0.5f), (0.004f, -1f), (0.002f, 0.25f), (0.003f, 0.25f) })
                    recording.WriteDataFrame(new[] { frame.Item1, frame.Item2, 47.5f });
                recording.FinishWrite();
            }

            var model = new SummaryModel(file, false, 1000, group, TimeRangeType.Absolute);

            var channel = Assert.Single(model.ChannelModelList);
            // The group is named with " :", while the channel name is stored with ":".
            Assert.Equal(group.Replace(" :", ":"), channel.ChannelName);
            Assert.Equal(peak, channel.PeakValue, 5);
            Assert.Equal(mean, channel.MeanValue, 5);
            Assert.Equal(new[] { 0, 0.5, 1, 1.5 }.Select(start.AddSeconds), channel.DataList.Select(p => (DateTime)p.XValue));
            // Four samples half a second apart give 2.
            Assert.Equal(2, model.Line_X_Max);
        }

        /// <summary>Another app in front of the recording for a while (the app paused and resumed) leaves the summary the sensor's target MVC.</summary>
        [Fact]
        public void PauseWhileRecordingKeepsTheMvcListOfTheSummary()
        {
            var activity = StartWithSensor(mvc: 0.5);
            Host.Run(() => Dialog.Showing.ToList().ForEach(d => d.Dismiss()));
            TapStart(activity);
            Assert.True(Host.RunUntil(() => mSensor.Data.Updating));

            // Another activity comes in front and is then finished, so the main activity is paused
            // and resumed mid-recording.
            Host.Run(() => activity.StartActivity(new Android.Content.Intent(activity, typeof(Activity))));
            Host.Run(() => Host.CurrentActivity.Finish());
            Host.Run(() => AppHarness.Get<ImageButton>(AppHarness.Get<SimpleWorkoutFragment>(activity, "mSimpleWorkoutFragment"), "stopButton").PerformClick());

            var summary = Assert.IsType<SummaryActivity>(Host.CurrentActivity);
            // The list holds the sensor name followed by its MVC, as strings.
            Assert.Equal(new[] { "Taltarex Avanti 1", "0.5" }, summary.Intent.GetBundleExtra("MVCstriplineList").GetStringArrayList("MVCstriplineList"));
            Assert.True(Host.RunUntil(() => summary.FindViewById<TextView>(Resource.Id.text_loading_summary).Visibility == Android.Views.ViewStates.Gone));
        }
    }
}
