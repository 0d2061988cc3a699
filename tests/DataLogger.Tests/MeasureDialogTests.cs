using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Com.Syncfusion.Charts;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexLayout;
using DataLogger.TaltarexSensor;
using DataLogger.TaltarexSignalQualityCheck;
using DataLogger.TaltarexSummary;
using SolmeLix.Components;
using SolmeLix.Pipelines;
using SolmeLix.Tests;
using SolmeLix.Utils;
using SolmeLix.Utils.TaltarexBt;
using Xunit;

namespace DataLogger.Tests
{
    /// <summary>
    /// The MVC and signal-quality dialogs, opened from the sensor settings dialog of one type-14
    /// stand-in sensor. Both lock the sensor to raw EMG at 30 samples a 15 ms frame (2000 Hz); the
    /// dialogs time their stages by the samples received, so the tests send the frames at once.
    /// </summary>
    public class MeasureDialogTests
    {
        const double Hz = 2000;
        StandInBtSensor mSensor;
        MainActivity mActivity;
        int mFrame;
        SensorItem mItem, mOther;

        /// <summary>Millivolts of a raw EMG reading: (raw - 32768) * 3.3 V / 65535 / gain 300 (GPIO 2), times 1000.</summary>
        static double MilliVolts(int counts) => counts * 3.3 / 65535 / 300 * 1000;

        /// <summary>
        /// Starts the app with the measured type-14 sensor and a second one, selects the second
        /// from its settings dialog, then opens the measured sensor's settings dialog.
        /// </summary>
        SensorFragment OpenSettings()
        {
            StandInBtSensor other = null;
            mActivity = AppHarness.Start(adapter =>
            {
                mSensor = new StandInBtSensor(adapter, "14", "SN0001", name: "Taltarex Sensor 14", supervisionTimeout: 5000);
                other = new StandInBtSensor(adapter, "14", "SN0002", name: "Taltarex Sensor 14");
            });
            Assert.True(Host.RunUntil(() => Singleton.Instance.SensorList.Count == 2));
            var list = Singleton.Instance.SensorList;
            mItem = list.Single(x => x.SensorID == mSensor.Id);
            mOther = list.Single(x => x.SensorID == other.Id);

            var settings = Settings(mOther);
            Host.Run(() => AppHarness.Get<ImageView>(settings, "checkButton").PerformClick());
            Host.Run(() => AppHarness.Get<Button>(settings, "mCancelSettingButton").PerformClick());
            Assert.True(mOther.IsSelected);
            return Settings(mItem);
        }

        SensorFragment Settings(SensorItem item)
        {
            var page = AppHarness.Get<SensorPage_fragment>(mActivity, "mSensorpageFragment");
            Host.Run(() => page.ListView.PerformItemClick(null, Singleton.Instance.SensorList.IndexOf(item), 0));
            return (SensorFragment)mActivity.FragmentManager.FindFragmentByTag(FragmentTag.SensorSettingPageTag);
        }

        /// <summary>Sends seconds of EMG frames whose raw counts (offset from 32768) sample i gets from counts(i).</summary>
        void SendEmg(double seconds, Func<int, int> counts)
        {
            for (int f = 0; f < seconds * Hz / 30; f++, mFrame++)
            {
                var fields = Enumerable.Range(mFrame * 30, 30).Select(i => ((long)(32768 + counts(i)), 16)).ToArray();
                var frame = StandInBtSensor.Frame(mFrame + 1, StandInBtSensor.Payload(fields));
                Assert.True(Host.RunUntil(() => mSensor.Send(frame)));
            }
        }

        TaltarexBTMVCDialog2 OpenMvc(SensorFragment settings)
        {
            Host.Run(() => AppHarness.Get<ImageButton>(settings, "mMVCButton").PerformClick());
            return (TaltarexBTMVCDialog2)mActivity.FragmentManager.FindFragmentByTag("TaltarexBT MVC");
        }

        void Tap(object owner, string button) => Host.Run(() => AppHarness.Get<Button>(owner, button).PerformClick());

        [Fact]
        public void MvcMeasuresASteadyContraction()
        {
            var settings = OpenSettings();
            var mvc = OpenMvc(settings);
            Assert.True(mItem.IsSelected);
            Assert.False(mOther.IsSelected);
            Assert.Equal(SelectionState.Available, mOther.Sensor.State);
            Assert.Equal(EmgOrSimulate.Emg, PortableIoc.Instance.Resolve<TaltarexBTConfig>("").EOS);
            Assert.Equal(Pipeline.ProcessState.Armed, PipelineController.Instance.PipelineIds[0].CurrentState);
            var channel = Assert.Single(mActivity.mOuputChannelDict.Values);
            Assert.Equal((TaltarexChannelTypes.EMG, Hz), (channel.Type, Math.Round(channel.Frequency)));

            Tap(mvc, "mStartButton");
            Assert.True(Host.RunUntil(() => mActivity.IsTaskRunning));
            // At rest (+-100 counts) for 5 s, a steady contraction of +-6000 counts for 5 s, at rest to 12 s.
            SendEmg(12.2, i => (i % 2 == 0 ? 1 : -1) * (i >= 5 * Hz && i < 10 * Hz ? 6000 : 100));
            Assert.True(Host.RunUntil(() => !mActivity.IsTaskRunning && !AppHarness.Get<bool>(mvc, "mStartFlag"), 10000));

            double expected = MilliVolts(6000);
            Assert.Equal($"MVC = {Math.Round(expected, 2)}mV", mvc.MVCvalue.Text);
            var chart = AppHarness.Get<ObservableCollection<SfChartDataPoint>>(mvc, "data");
            Assert.Equal(MilliVolts(100), chart[0].YValue, 4);
            Assert.True((float)chart.Last().XValue >= 12);

            Tap(mvc, "mSaveButton");
            Assert.Equal(expected, mItem.TargetMVC, 6);
            Assert.Equal($"{Math.Round(expected, 2)}mV", AppHarness.Get<TextView>(settings, "mTxtMVCValue").Text);
            Assert.Null(mActivity.FragmentManager.FindFragmentByTag("TaltarexBT MVC"));
            Assert.True(mOther.IsSelected);
            Assert.False(mItem.IsSelected);
            Tap(settings, "mSaveSettingButton");
            var file = Path.Combine(mActivity.FilesDir.AbsolutePath, "DataLoggerSetting.json");
            Assert.Equal(expected, new Util.AppSettingReader(file).ReadSetting()._SensorItemDictionary[mItem.SensorID].TargetMVC, 6);

            // A second run stopped by cancel past its contraction keeps the saved value.
            settings = Settings(mItem);
            mvc = OpenMvc(settings);
            Tap(mvc, "mStartButton");
            mFrame = 0;
            SendEmg(10.5, i => 3000);
            Assert.True(Host.RunUntil(() => mvc.MVCvalue.Text == $"MVC = {Math.Round(MilliVolts(3000), 2)}mV"));
            Tap(mvc, "mCancelButton");
            Assert.True(Host.RunUntil(() => mActivity.FragmentManager.FindFragmentByTag("TaltarexBT MVC") == null));
            Assert.Equal(expected, mItem.TargetMVC, 6);

            // A contraction held only through the last full window counts.
            Host.Run(() => mvc.Calculate_MVC(Enumerable.Repeat(0.0, 300).Concat(Enumerable.Repeat(2.0, 600)).ToArray()));
            Assert.Equal("MVC = 2mV", mvc.MVCvalue.Text);

            // When releasing the other sensor fails (the library already holds it as available),
            // the dialog does not open and the app keeps running.
            var release = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.DeselectComponentAsync(mOther.Sensor);
            Assert.True(Host.RunUntil(() => release.IsCompleted));
            Assert.Null(OpenMvc(settings));
        }

        /// <summary>A square wave of +-counts: its AC RMS is counts, its power mostly at hz.</summary>
        static int Square(int i, int hz, int counts) => 2 * hz * i / (int)Hz % 2 == 0 ? counts : -counts;

        [Fact]
        public void SignalQualityGaugesReadACleanSignal()
        {
            var settings = OpenSettings();
            Host.Run(() => AppHarness.Get<ImageButton>(settings, "mSQCButton").PerformClick());
            var sq = (TaltarexBTSQDialog)mActivity.FragmentManager.FindFragmentByTag("TaltarexBT SQC");
            Assert.Equal(EmgOrSimulate.Emg, PortableIoc.Instance.Resolve<TaltarexBTConfig>("").EOS);

            Tap(sq, "mStartButton");
            Assert.True(Host.RunUntil(() => mActivity.IsTaskRunning));
            Tap(sq, "mdisplayGraph");
            // 0.5 s of a 40 Hz baseline of 100 counts, then 6 s of a 200 Hz signal of 3000 counts: the
            // baseline leaves the 5 s history, so SNR is 3000 / 100; no power near 50 Hz.
            SendEmg(6.5, i => Square(i, i < Hz / 2 ? 40 : 200, i < Hz / 2 ? 100 : 3000));
            var chart = AppHarness.Get<ObservableCollection<SfChartDataPoint>>(sq, "data");
            Assert.True(Host.RunUntil(() => chart.Count == mFrame * 30));

            double Needle(int n) => AppHarness.Get<Com.Syncfusion.Gauges.SfCircularGauge.NeedlePointer>(sq, "needlePointer" + n).Value;
            Assert.Equal(30, Needle(1), 1e-4);
            Assert.Equal(MilliVolts(100) * 1000, Needle(2), 1e-3);
            Assert.Equal(0, Needle(3), 0.01);
            Assert.Equal(ViewStates.Invisible, AppHarness.Get<TextView>(sq, "mIsClip").Visibility);
            Assert.Same(AppHarness.Get<SfChart>(sq, "chart"), AppHarness.Get<RelativeLayout>(sq, "mPlotLayout").GetChildAt(0));
            Assert.Equal(MilliVolts(Square(mFrame * 30 - 1, 200, 3000)), chart.Last().YValue, 6);

            Tap(sq, "mStartButton");
            Assert.True(Host.RunUntil(() => AppHarness.Get<Button>(sq, "mStartButton").Text == "Start"));
            Assert.False(mActivity.IsTaskRunning);
            Assert.Equal(new byte[] { 0 }, mSensor.Mode.Writes.Last());

            // Started again, then cancelled while streaming.
            Tap(sq, "mStartButton");
            Assert.True(Host.RunUntil(() => mActivity.IsTaskRunning));
            Tap(sq, "mCancelButton");
            Assert.True(Host.RunUntil(() => mActivity.FragmentManager.FindFragmentByTag("TaltarexBT SQC") == null));
            Assert.False(mActivity.IsTaskRunning);
            Assert.Equal(new byte[] { 0 }, mSensor.Mode.Writes.Last());
            Assert.True(mOther.IsSelected);
        }

        /// <summary>
        /// Eight 125 ms blocks (250 samples at 2000 Hz) of a 1 mV sine, whole cycles a block. At 48 Hz
        /// (the line band is 45-65 Hz) the Hann window leaves 5/6 of the power in the band: line
        /// interference, score 10 * 5/6. At 8 Hz (peak at or below 10 Hz, no baseline yet) every block
        /// is motion: the score is full once more than five are held. At 200 Hz every block is
        /// signal, and with no baseline the SNR stays 0.
        /// </summary>
        [Theory]
        [InlineData(48, 10 * 5 / 6.0, 0)]
        [InlineData(8, 0, 10)]
        [InlineData(200, 0, 0)]
        public void SignalQualityScoresFollowTheSpectrum(int hz, double line, double motion)
        {
            var sq = new SignalQualityProcessing.SQProcessor(Hz);
            var samples = Enumerable.Range(0, 2000).Select(i => (float)(0.001 * Math.Sin(2 * Math.PI * hz * i / Hz))).ToArray();

            Assert.True(sq.AppendSamples(samples, SampleTime.Zero, new SampleTime(samples.Length)));

            Assert.Equal(0, sq.SNR);
            Assert.Equal(line, sq.LineScore, 0.02);
            Assert.Equal(motion, sq.MotionArtifactScore, 1e-3);
        }
    }
}
