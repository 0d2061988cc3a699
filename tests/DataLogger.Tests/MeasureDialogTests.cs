using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using Com.Syncfusion.Charts;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexLayout;
using SolmeLix.Components;
using DataLogger.TaltarexSummary;
using SolmeLix.Utils.TaltarexBt;
using SolmeLix.Utils;
using SolmeLix.Tests;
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

        /// <summary>Millivolts of a raw EMG reading: (raw - 32768) * 3.3 V / 65535 / gain 300 (GPIO 2), times 1000.</summary>
        static double MilliVolts(int counts) => counts * 3.3 / 65535 / 300 * 1000;

        /// <summary>Starts the app with one type-14 sensor and opens its settings dialog from the sensor page.</summary>
        SensorFragment OpenSettings()
        {
            mActivity = AppHarness.Start(adapter => mSensor = new StandInBtSensor(adapter, "14", "SN0001", name: "Taltarex Sensor 14", supervisionTimeout: 5000));
            Assert.True(Host.RunUntil(() => Singleton.Instance.SensorList.Count == 1));
            var page = AppHarness.Get<SensorPage_fragment>(mActivity, "mSensorpageFragment");
            Host.Run(() => page.ListView.PerformItemClick(null, 0, 0));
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

        [Fact]
        public void MvcMeasuresASteadyContraction()
        {
            var settings = OpenSettings();
            Host.Run(() => AppHarness.Get<ImageButton>(settings, "mMVCButton").PerformClick());
            var mvc = (TaltarexBTMVCDialog2)mActivity.FragmentManager.FindFragmentByTag("TaltarexBT MVC");
            Assert.NotNull(mvc);
            var item = Singleton.Instance.SensorList[0];
            Assert.True(item.IsSelected);
            Assert.Equal(SelectionState.Allocated, item.Sensor.State);
            Assert.Equal(EmgOrSimulate.Emg, PortableIoc.Instance.Resolve<TaltarexBTConfig>("").EOS);

            Host.Run(() => AppHarness.Get<Button>(mvc, "mStartButton").PerformClick());
            Assert.True(Host.RunUntil(() => mActivity.IsTaskRunning));
            // At rest (+-100 counts) for 5 s, a steady contraction of +-6000 counts for 5 s, at rest to 12 s.
            Func<int, int> signal = i => (i % 2 == 0 ? 1 : -1) * (i >= 5 * Hz && i < 10 * Hz ? 6000 : 100);
            SendEmg(12.2, signal);
            Assert.True(Host.RunUntil(() => !mActivity.IsTaskRunning && !AppHarness.Get<bool>(mvc, "mStartFlag"), 10000));

            Assert.Equal(MilliVolts(6000), AppHarness.Get<double>(mvc, "mMVC"), 6);
            Assert.Equal($"MVC = {Math.Round(MilliVolts(6000), 2)}mV", mvc.MVCvalue.Text);
            var chart = AppHarness.Get<ObservableCollection<SfChartDataPoint>>(mvc, "data");
            Assert.Equal(MilliVolts(100), chart[0].YValue, 4);
            Assert.True((float)chart.Last().XValue >= 12);
        }
    }
}
