using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexGlobal;
using DataLogger.Util;
using Java.Net;
using Shpf;
using Shpf.Global;
using Xunit;

namespace DataLogger.Tests
{
    public class SummaryMapTests
    {
        /// <summary>
        /// A recording of 700 fixes, alternating (47.5, 8.25) and (47.5, 8.26), or of none (0, 0): its summary's
        /// map item. Past 8100 characters the map URL's path is the encoded polyline of the fixes; this host
        /// reaches no map server, so a placeholder shows: the download's, the network's, or the no-fix one.
        /// </summary>
        [Theory]
        [InlineData(true, true, "No data found")]
        [InlineData(null, true, "Connect to the internet to load the map")]
        [InlineData(true, false, "Map is not available")]
        public void SummaryMapIsTheRecordedFixesOrItsPlaceholder(bool? network, bool fixes, string text)
        {
            string file = Path.Combine(Directory.CreateTempSubdirectory("map-").FullName, "Run1.shpf");
            var names = new[] { "Taltarex Avanti 1: EMG RMS 1", "Device GPS: Lattitude", "Device GPS: Longitude", "Device GPS: Speed", "Device GPS: Distance", "Device GPS: Altitude" };
            using (var stream = File.Create(file))
            {
                var recording = new ShpfFile(stream);
                recording.WriteHeader(new ShpfHeader(ShpfProcessorType.TaltarexBT, ShpfDataSource.sds_TaltarexBT, 6, 6));
                recording.WriteParameterList(names.Select((n, i) => new ShpfChannelParameter(i, i, i, i, 1, 0, 1, 0, 1000, 0, 0.011, 2, 2, 1, 0, true, true,
                    -1, 1, n, "V", "Taltarex BT", "Start Trigger", "Stop Trigger", DateTime.Now.ToString(), HpfChannelType.hpf_no_filter, ChannelDataType.CHAN_TYPE_PLOT_AND_RECORD)).ToList());
                for (int i = 0; i < 700; i++)
                    recording.WriteDataFrame(fixes ? new[] { 0.001f, 47.5f, i % 2 == 0 ? 8.25f : 8.26f, 0, 0, 400 } : new[] { 0.001f, 0, 0, 0, 0, 0 });
                recording.FinishWrite();
            }
            Host.Reset();
            Singleton.Instance.AppSetting = new UserSettings();
            Android.Net.ConnectivityManager.Network = network;

            var summary = (SummaryActivity)Host.Start(new Intent(Host.Application, typeof(SummaryActivity)).PutExtra("datafile", file));

            Assert.True(Host.RunUntil(() => AppHarness.Get<LinearLayout>(summary, "mapLayout")?.ChildCount > 0));
            Assert.Equal(text, ((TextView)AppHarness.Get<LinearLayout>(summary, "mapLayout").GetChildAt(0)).Text);
            // (4750000, 825000), then +1000 and -1000 in longitude by turns, each value in the polyline's 5-bit chunks.
            string polyline = "_j|`Hoijq@" + string.Concat(Enumerable.Repeat("?o}@?n}@", 350)).Remove(8 * 350 - 4);
            Assert.Equal(network == true && fixes ? 1 : 0, URL.Opened.Count);
            Assert.All(URL.Opened, url => Assert.Contains("&path=color:0x0000ff%7Cweight:5%7Cenc:" + polyline + "&markers=", url));
        }
    }
}
