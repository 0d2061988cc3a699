using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using ClosedXML.Excel;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexFileBrowser;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexLayout;
using Shpf;
using Shpf.Global;
using Xunit;

namespace DataLogger.Tests
{
    public class FileBrowserAndSettingsTests
    {
        static readonly string Root = Util.AppGlobal.APP_ROOT_FOLDER;
        readonly string Squats = Path.Combine(Root, "Squats");
        readonly MainActivity mActivity;

        /// <summary>A fresh app folder with a session "Squats" holding a recording and a report.</summary>
        public FileBrowserAndSettingsTests()
        {
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            Singleton.Instance.CurrentFileFilter = "*.shpf";
            mActivity = AppHarness.Start();
            // The first launch's scan dialog closes itself after 10 s; the tests take it as closed.
            Host.Run(() => Dialog.Showing.ToList().ForEach(d => d.Dismiss()));
            WriteRecording(Path.Combine(Squats, "Run1.shpf"), 3);
            File.WriteAllText(Path.Combine(Squats, "report.pdf"), "pdf");
        }

        /// <summary>
        /// A recording as MainActivity.InitShpfFile lays it out: by default two EMG channels at 1000 Hz;
        /// slot j of frame i holds 10 * j + i.
        /// </summary>
        static void WriteRecording(string path, int frames, params (string name, int width, double rate)[] channels)
        {
            if (channels.Length == 0) channels = new[] { ("Sensor 1: EMG", 1, 1000.0), ("Sensor 2: EMG", 1, 1000.0) };
            int slots = channels.Sum(c => c.width);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            var file = new ShpfFile(stream);
            file.WriteHeader(new ShpfHeader(ShpfProcessorType.TaltarexBT, ShpfDataSource.sds_TaltarexBT, channels.Length, slots));
            file.WriteParameterList(channels.Select((c, i) => Channel(i, c.name, c.width, c.rate)).ToList());
            for (int i = 0; i < frames; i++) file.WriteDataFrame(Enumerable.Range(0, slots).Select(j => 10f * j + i).ToArray());
            file.FinishWrite();
        }

        static ShpfChannelParameter Channel(int i, string name, int width, double rate) => new ShpfChannelParameter(Channel_number: i, Scale: 1,
            Delay: 0, Slope: 1, Offset: 0, Filter_Cutoff: 1000, Transmit_channel_number: i, Signal_low: -5, Signal_high: 5, Data_rate: rate,
            Trigger_data_rate: 1000, Transmit_multiple: rate / 1000, _Source_channel_number: i, _Display_channel_number: i, _Display_enable: true,
            _Transmit_enable: true, _Lead_off: -1, _Mean: 0, _Samples_per_frame: width, _Name: name, _Yaxis_units: "mV", _Xaxis_units: "Taltarex BT",
            _Hpf_type: HpfChannelType.hpf_no_filter, _Datatype: ChannelDataType.CHAN_TYPE_PLOT_AND_RECORD, _Start_trigger: "Start Trigger",
            _Stop_trigger: "Stop Trigger", _Original_timestamp: "");

        FileBrowserFragment OpenBrowser()
        {
            Host.Tap(Host.OptionsMenu.FindItem(Resource.Id.action_open_file_browser));
            Host.RunUntilIdle();
            return (FileBrowserFragment)mActivity.FragmentManager.FindFragmentByTag(FragmentTag.FileBrowserTag);
        }

        static List<FileListRowViewHolder> Rows(FileBrowserFragment browser)
        {
            Host.RunUntilIdle();
            var list = AppHarness.Get<ListView>(browser, "_listview");
            return Enumerable.Range(0, list.ChildCount).Select(i => (FileListRowViewHolder)list.GetChildAt(i).Tag).ToList();
        }

        static FileListRowViewHolder Row(FileBrowserFragment browser, string name) => Rows(browser).Single(r => r.HeaderTextView.Text == name);

        /// <summary>Opens the row's menu (its more button) and taps the item of that title.</summary>
        static void RowMenu(FileBrowserFragment browser, string row, string action)
        {
            Host.Run(() => Row(browser, row).MoreButton.PerformClick());
            var menu = PopupMenu.Last.Menu;
            Host.Tap(Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Single(i => i.TitleFormatted.ToString() == action));
            Host.RunUntilIdle();
        }

        /// <summary>Types the text into the dialog in front and taps its positive button.</summary>
        static void Answer(string text)
        {
            var dialog = Dialog.Last;
            Host.Run(() =>
            {
                ((ViewGroup)dialog.ContentView).GetChildAt(0).FindViewById<EditText>(Resource.Id.filenameedittext).Text = text;
                ((Android.Support.V7.App.AlertDialog)dialog).GetButton((int)DialogButtonType.Positive).PerformClick();
            });
        }

        /// <summary>A tap on the folder's row.</summary>
        static void GoInto(FileBrowserFragment browser, string folder)
        {
            int position = Rows(browser).IndexOf(Row(browser, folder));
            Host.Run(() => AppHarness.Get<ListView>(browser, "_listview").PerformItemClick(null, position, 0));
        }

        static string Title(FileBrowserFragment browser) => AppHarness.Get<TextView>(browser, "mCurrentFileName").Text;

        [Fact]
        public void BrowserListsSessionsAndFilesGoesIntoAFolderAndBackUpToTheRoot()
        {
            var browser = OpenBrowser();

            Assert.Equal("Your sessions", Title(browser));
            Assert.Equal(new[] { "DefaultSession", "Squats" }, Rows(browser).Select(r => r.HeaderTextView.Text).OrderBy(n => n));
            Assert.Equal(Resource.Mipmap.folder, Row(browser, "Squats").ImageView.ImageResource);

            GoInto(browser, "Squats");

            Assert.Equal("Squats", Title(browser));
            var run = Rows(browser).Single();
            Assert.Equal(("Run1", new FileInfo(Path.Combine(Squats, "Run1.shpf")).Length + " B", Resource.Mipmap.lsshpffilered1), (run.HeaderTextView.Text, run.SizeTextView.Text, run.ImageView.ImageResource));
            Assert.NotEmpty(run.DetailTextView.Text);

            Host.PressBack();
            Assert.Equal(Root, browser._CurrentPath);
            Host.PressBack();
            Host.RunUntilIdle();
            Assert.True(browser.IsHidden);
        }

        [Fact]
        public void RowMenuRenamesAFolderAndAFileAndRefusesATakenName()
        {
            var browser = OpenBrowser();

            RowMenu(browser, "Squats", "Rename");
            Answer("DefaultSession");
            Assert.Equal("Folder name is not valid", Toast.LastText);
            RowMenu(browser, "Squats", "Rename");
            Answer("Lunges");
            Assert.Equal("Folder renamed", Toast.LastText);
            Assert.Equal(new[] { "DefaultSession", "Lunges" }, Rows(browser).Select(r => r.HeaderTextView.Text).OrderBy(n => n));

            GoInto(browser, "Lunges");
            RowMenu(browser, "Run1", "Rename");
            Answer("Best");
            Assert.Equal("File renamed", Toast.LastText);
            Assert.True(File.Exists(Path.Combine(Root, "Lunges", "Best.shpf")));
            Assert.Equal("Best", Rows(browser).Single().HeaderTextView.Text);
        }

        [Theory]
        [InlineData("report.pdf", "report", "Final.pdf")]
        [InlineData("table.csv", "table", "Final.csv")]
        [InlineData("Run1.shpf", "Run1", "Final.shpf")]
        public void RenameGivesTheFileTheExtensionOfItsKind(string file, string row, string renamed)
        {
            File.WriteAllText(Path.Combine(Squats, "table.csv"), "csv");
            var browser = OpenBrowser();
            GoInto(browser, "Squats");
            Host.Run(() => AppHarness.Get<Spinner>(browser, "mFileFilterSpinner").SetSelection(3));

            RowMenu(browser, row, "Rename");
            Answer("Final");

            Assert.False(File.Exists(Path.Combine(Squats, file)));
            Assert.True(File.Exists(Path.Combine(Squats, renamed)));
        }

        [Fact]
        public void CreateFolderRefusesAnEmptyNameAndTheRowMenuDeletesAFolderWithItsFiles()
        {
            var browser = OpenBrowser();
            var create = AppHarness.Get<ImageButton>(browser, "mCreateFolderButton");

            Host.Run(() => create.PerformClick());
            Host.Run(() => ((Android.App.AlertDialog)Dialog.Last).GetButton((int)DialogButtonType.Positive).PerformClick());
            Assert.Equal("Please enter a valid name", Toast.LastText);
            Host.Run(() => create.PerformClick());
            var dialog = (Android.App.AlertDialog)Dialog.Last;
            Host.Run(() =>
            {
                ((EditText)((ViewGroup)dialog.ContentView).GetChildAt(0)).Text = "Plank";
                dialog.GetButton((int)DialogButtonType.Positive).PerformClick();
            });
            Assert.Contains("Plank", Rows(browser).Select(r => r.HeaderTextView.Text));

            RowMenu(browser, "Squats", "Delete");
            var confirm = (Android.App.AlertDialog)Dialog.Last;
            Assert.Equal(("Squats", "Delete the selected item?"), (confirm.Title, confirm.Message));
            Host.Run(() => confirm.GetButton((int)DialogButtonType.Positive).PerformClick());
            Assert.False(Directory.Exists(Squats));
            Assert.Equal(new[] { "DefaultSession", "Plank" }, Rows(browser).Select(r => r.HeaderTextView.Text).OrderBy(n => n));
        }

        [Fact]
        public void LongPressSelectsRowsAndDeleteRemovesEverySelectedOne()
        {
            Directory.CreateDirectory(Path.Combine(Root, "Plank"));
            var browser = OpenBrowser();

            var list = AppHarness.Get<ListView>(browser, "_listview");
            Host.Run(() => list.PerformItemLongClick(null, Rows(browser).IndexOf(Row(browser, "Plank")), 0));
            Assert.Equal(Resource.Mipmap.folder_filled, Row(browser, "Plank").ImageView.ImageResource);
            RowMenu(browser, "Squats", "Delete");
            Host.Run(() => ((Android.App.AlertDialog)Dialog.Last).GetButton((int)DialogButtonType.Positive).PerformClick());

            Assert.Equal(new[] { "DefaultSession" }, Rows(browser).Select(r => r.HeaderTextView.Text));
        }

        /// <summary>
        /// A row's menu action that is cancelled, opened or refused leaves that row unselected, so deleting
        /// another row afterwards deletes only that one.
        /// </summary>
        [Theory]
        [InlineData("Delete")]
        [InlineData("Rename")]
        [InlineData("Open")]
        [InlineData("Export")]
        [InlineData("Share")]
        public void ARowMenusActionLeavesItsRowOutOfTheNextDelete(string action)
        {
            var browser = OpenBrowser();
            GoInto(browser, "Squats");
            Host.Run(() => AppHarness.Get<Spinner>(browser, "mFileFilterSpinner").SetSelection(3));

            RowMenu(browser, "report", action);
            if (action == "Delete") Host.Run(() => ((Android.App.AlertDialog)Dialog.Last).GetButton((int)DialogButtonType.Negative).PerformClick());
            if (action == "Rename") Host.Run(() => ((Android.Support.V7.App.AlertDialog)Dialog.Last).GetButton((int)DialogButtonType.Negative).PerformClick());
            if (action == "Share")
            {
                AppHarness.Get<Thread>(browser, "_FilePackageThread").Join();
                Host.Run(() => AppHarness.Get<TaltarexFilePackagingDialog>(browser, "_FilePackagingDialog").View.FindViewById<Button>(Resource.Id.cancel_cancelpackaging_button).PerformClick());
            }
            RowMenu(browser, "Run1", "Delete");
            Host.Run(() => ((Android.App.AlertDialog)Dialog.Last).GetButton((int)DialogButtonType.Positive).PerformClick());

            Assert.False(File.Exists(Path.Combine(Squats, "Run1.shpf")));
            Assert.True(File.Exists(Path.Combine(Squats, "report.pdf")));
        }

        [Fact]
        public void OpenOnARecordingShowsItsSummary()
        {
            var browser = OpenBrowser();
            GoInto(browser, "Squats");

            RowMenu(browser, "Run1", "Open");

            var summary = Assert.IsType<SummaryActivity>(Host.CurrentActivity);
            Assert.Equal(Path.Combine(Squats, "Run1.shpf"), summary.Intent.GetStringExtra("datafile"));
            // Loaded before the test's folder is removed, as the summary reads it on a pool thread.
            Assert.True(Host.RunUntil(() => summary.FindViewById<TextView>(Resource.Id.text_loading_summary).Visibility == ViewStates.Gone));
        }

        [Fact]
        public void ExportWritesTheRecordingsChannelsAndValuesToAnXlsxBesideIt()
        {
            var browser = OpenBrowser();
            GoInto(browser, "Squats");

            var sheet = Export(browser, "Run1");
            Assert.Equal(new[] { "X[s]", "Sensor 1: EMG", "X[s]", "Sensor 2: EMG" }, Enumerable.Range(1, 4).Select(c => sheet.Cell(1, c).GetString()));
            Assert.Equal(new[] { 0.0, 1, 2 }, Enumerable.Range(2, 3).Select(r => sheet.Cell(r, 2).GetDouble()));
            Assert.Equal(new[] { 10.0, 11, 12 }, Enumerable.Range(2, 3).Select(r => sheet.Cell(r, 4).GetDouble()));
            Assert.Equal(new[] { 0, 0.001, 0.002 }, Enumerable.Range(2, 3).Select(r => sheet.Cell(r, 3).GetDouble()));
        }

        [Fact]
        public void ShareZipsTheSelectionToDataZipThenSendsIt()
        {
            var browser = OpenBrowser();

            RowMenu(browser, "Squats", "Share");
            var dialog = AppHarness.Get<TaltarexFilePackagingDialog>(browser, "_FilePackagingDialog");
            var progress = dialog.View.FindViewById<TextView>(Resource.Id.packaging_progress);
            Assert.True(Host.RunUntil(() => progress.Text == "Ready"));
            string zip = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath, "data.zip");
            using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
            {
                Assert.Equal(new[] { "Squats/Run1.shpf", "Squats/report.pdf" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
            }

            Host.Run(() => dialog.View.FindViewById<Button>(Resource.Id.cancel_uploadpackage_button).PerformClick());
            string share = Host.OtherIntents.Single().ToString();
            Assert.StartsWith("android.intent.action.CHOOSER", share);
            Assert.EndsWith("(android.intent.action.SEND type */* android.intent.extra.STREAM=content://com.taltarex.datalogger.fileprovider/root" + zip + ")", share);
        }

        /// <summary>Exports the recording through its row menu and the export dialog; the sheet written.</summary>
        IXLWorksheet Export(FileBrowserFragment browser, string run)
        {
            RowMenu(browser, run, "Export");
            var dialog = AppHarness.Get<FileExportingDialog>(browser, "_FileExportingDialog");
            var progress = dialog.View.FindViewById<TextView>(Resource.Id.textProgress);
            Assert.Equal(("Export file as...", run), (progress.Text, dialog.View.FindViewById<TextView>(Resource.Id.FilenameEditText).Hint));
            Host.Run(() => dialog.View.FindViewById<Button>(Resource.Id.SmallButtonOKButton).PerformClick());
            Assert.True(Host.RunUntil(() => progress.Text == "Done"));
            return new XLWorkbook(Path.Combine(Squats, run + ".xlsx")).Worksheet(1);
        }

        [Fact]
        public void ExportPutsAWideChannelsSlotsInFrameOrderWithTheTimeStepOfItsRate()
        {
            WriteRecording(Path.Combine(Squats, "Run2.shpf"), 2, ("Sensor 1: ACC", 2, 500), ("Sensor 2: EMG", 1, 1000));
            var browser = OpenBrowser();
            GoInto(browser, "Squats");

            var sheet = Export(browser, "Run2");

            Assert.Equal(new[] { "X[s]", "Sensor 1: ACC", "X[s]", "Sensor 2: EMG" }, Enumerable.Range(1, 4).Select(c => sheet.Cell(1, c).GetString()));
            Assert.Equal(new[] { 0, 0.002, 0.004, 0.006 }, Enumerable.Range(2, 4).Select(r => sheet.Cell(r, 1).GetDouble()));
            Assert.Equal(new[] { 0.0, 10, 1, 11 }, Enumerable.Range(2, 4).Select(r => sheet.Cell(r, 2).GetDouble()));
            Assert.Equal(new[] { 20.0, 21 }, Enumerable.Range(2, 2).Select(r => sheet.Cell(r, 4).GetDouble()));
            Assert.True(sheet.Cell(4, 4).IsEmpty());
        }

        /// <summary>The time column steps by the reciprocal of the rate: 8 samples a 15 ms frame (EMG x4) is 0.001875 s.</summary>
        [Fact]
        public void ExportKeepsTheWholeTimeStepOfARateThatIsNoRoundNumber()
        {
            WriteRecording(Path.Combine(Squats, "Run2.shpf"), 3, ("Sensor 1: EMG", 1, 8 / 0.015));
            var browser = OpenBrowser();
            GoInto(browser, "Squats");

            var sheet = Export(browser, "Run2");

            Assert.Equal(new[] { 0, 0.001875, 0.00375 }, Enumerable.Range(2, 3).Select(r => Math.Round(sheet.Cell(r, 1).GetDouble(), 12)));
        }

        [Fact]
        public void CancelInThePackagingDialogStopsTheZipping()
        {
            var big = new byte[16 << 20];
            new Random(1).NextBytes(big);
            File.WriteAllBytes(Path.Combine(Squats, "long.shpf"), big);
            var browser = OpenBrowser();

            RowMenu(browser, "Squats", "Share");
            var dialog = AppHarness.Get<TaltarexFilePackagingDialog>(browser, "_FilePackagingDialog");
            Host.Run(() => dialog.View.FindViewById<Button>(Resource.Id.cancel_cancelpackaging_button).PerformClick());
            AppHarness.Get<Thread>(browser, "_FilePackageThread").Join();

            Assert.False(dialog.Dialog.IsShowing);
            Assert.False(File.Exists(Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath, "data.zip")));
        }

        [Fact]
        public void SetAsFavouriteMarksTheFolderAndNewRecordingsGoThere()
        {
            var browser = OpenBrowser();

            RowMenu(browser, "Squats", "Set as favourite");

            Assert.Equal(Squats, Singleton.Instance.AppSetting._FavouriteDataLocation);
            Assert.Equal((Resource.Mipmap.folder_filled, Resource.Mipmap.folder), (Row(browser, "Squats").ImageView.ImageResource, Row(browser, "DefaultSession").ImageView.ImageResource));
            GoInto(browser, "Squats");
            Assert.Equal(Resource.Drawable.favorite, AppHarness.Get<ImageButton>(browser, "mFavouriteButton").BackgroundResource);

            Host.Run(() => mActivity.CreateNewShpfFile());
            AppHarness.Get<FileStream>(mActivity, "mFileStream").Dispose();
            Assert.Equal(Path.Combine(Squats, "Run1.shpf"), AppHarness.Get<string>(mActivity, "_CurrentFilePath"));
        }

        [Theory]
        [InlineData(0, new[] { "Run1" })]
        [InlineData(1, new[] { "report" })]
        [InlineData(3, new[] { "Run1", "report" })]
        public void FilterSpinnerShowsTheFilesOfTheChosenKind(int filter, string[] shown)
        {
            var browser = OpenBrowser();
            GoInto(browser, "Squats");

            Host.Run(() => AppHarness.Get<Spinner>(browser, "mFileFilterSpinner").SetSelection(filter));

            Assert.Equal(shown, Rows(browser).Select(r => r.HeaderTextView.Text).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void CancelInTheExportDialogStopsTheExport()
        {
            var browser = OpenBrowser();
            GoInto(browser, "Squats");
            RowMenu(browser, "Run1", "Export");
            var dialog = AppHarness.Get<FileExportingDialog>(browser, "_FileExportingDialog");

            Host.Run(() =>
            {
                dialog.View.FindViewById<Button>(Resource.Id.SmallButtonOKButton).PerformClick();
                dialog.View.FindViewById<Button>(Resource.Id.SmallCancelButton).PerformClick();
            });
            AppHarness.Get<Thread>(browser, "_FileExportThread").Join();

            Assert.False(dialog.Dialog.IsShowing);
            Assert.False(File.Exists(Path.Combine(Squats, "Run1.xlsx")));
        }

        AppSettingFragment OpenSettings()
        {
            Host.Tap(Host.OptionsMenu.FindItem(Resource.Id.action_app_setting));
            Host.RunUntilIdle();
            return (AppSettingFragment)mActivity.FragmentManager.FindFragmentByTag(FragmentTag.AppSettingTag);
        }

        static void Clear(string message)
        {
            var alert = (Android.App.AlertDialog)Dialog.Last;
            Assert.Equal(message, alert.Message);
            Host.Run(() => alert.GetButton((int)DialogButtonType.Positive).PerformClick());
        }

        [Fact]
        public void SettingsPageShowsTheVersionsAndFreeStorageAndCleanDataDeletesTheAppFolder()
        {
            var view = OpenSettings().View;

            Assert.Equal("App Version: 1.0", view.FindViewById<TextView>(Resource.Id.txt_app_version).Text);
            Assert.Equal("SolmeLix Version: 1.6.0.814", view.FindViewById<TextView>(Resource.Id.txt_solmeLix_version).Text);
            Assert.Matches(@"^\d+ (MB|GB|TB) Available$", view.FindViewById<TextView>(Resource.Id.txt_available_storage).Text);

            Host.Run(() => view.FindViewById<Button>(Resource.Id.btn_app_clean_data).PerformClick());
            Clear("Delete all recorded data?");
            Assert.False(Directory.Exists(Root));
        }

        [Fact]
        public void SettingsSwitchesAndLanguageAreKeptAndCleanCacheResetsThem()
        {
            var view = OpenSettings().View;
            var settings = Singleton.Instance.AppSetting;
            Assert.Equal(("Pitch/Roll/Yaw", "EMG"), (view.FindViewById<TextView>(Resource.Id.txt_display_orientation).Text,
                view.FindViewById<TextView>(Resource.Id.txt_display_normalize_EMG).Text));

            Host.Run(() => view.FindViewById<Switch>(Resource.Id.switch_display_orientation).PerformClick());
            Host.Run(() => view.FindViewById<Switch>(Resource.Id.switch_display_normalize_EMG).PerformClick());
            Host.Run(() => view.FindViewById<Spinner>(Resource.Id.spinner_language).SetSelection(1));

            Assert.Equal((false, true, "German"), (settings.IsPitchRollYawDisplay, settings.IsNormalizeEMGGraph, settings.language));
            Assert.Equal(("Quaternion", "Normalized EMG"), (view.FindViewById<TextView>(Resource.Id.txt_display_orientation).Text,
                view.FindViewById<TextView>(Resource.Id.txt_display_normalize_EMG).Text));
            Assert.Equal("Restart the app to apply", Toast.LastText);

            Host.Run(() => view.FindViewById<Button>(Resource.Id.btn_app_clean_cache).PerformClick());
            Clear("Clear the cache?");
            Assert.Equal((true, false), (settings.IsPitchRollYawDisplay, settings.IsNormalizeEMGGraph));
        }

        [Fact]
        public void LanguageChosenOnTheSettingsPageIsAppliedAfterARestart()
        {
            var view = OpenSettings().View;
            Host.Run(() => view.FindViewById<Spinner>(Resource.Id.spinner_language).SetSelection(2));

            var restarted = AppHarness.Start(restart: true);

            Assert.Equal("nl", restarted.BaseContext.Resources.Configuration.Locale.Language);
        }
    }
}
