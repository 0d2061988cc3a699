/*
 * Lists the folders and files under the app's data root and lets the user open, select, delete,
 * rename, favourite, package and export them. The selection lives in _Uris, keyed by full path.
 * Long presses and the per-row more button add to it, and every RefreshFilesList call clears it,
 * which is why each action ends by relisting the folder. Upload runs PackageFile on a worker
 * thread that zips the selection into the Downloads folder; the packaging dialog's upload event
 * then renames and shares that archive. Export runs ExportFile on a worker thread that reads a
 * .shpf recording and writes a spreadsheet next to it. Both workers use the shared _Cts token
 * source for cancellation and report progress through their dialogs.
 */
#pragma warning disable 1591

using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using DataLogger.Util;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexFileBrowser;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexInterface;
using DataLogger.TaltarexLayout;
using IOFile = System.IO.File;
using JavaFile = Java.IO.File;
using Path = System.IO.Path;
using Environment = Android.OS.Environment;
using Syncfusion.XlsIO;
using ZipEntry = Java.Util.Zip.ZipEntry;
using ZipOutputStream = Java.Util.Zip.ZipOutputStream;
using FileSystemInfo = System.IO.FileSystemInfo;
using SolmeLix.Transforms;
using IOStream = System.IO.Stream;

namespace DataLogger.TaltarexFragment
{
    /// <summary>
    /// Implements IMajorFragment. OnAttach casts the host to TopActivity, so any other host
    /// activity makes that cast throw.
    /// </summary>
    public class FileBrowserFragment : global::Android.App.Fragment, IMajorFragment
    {
        TopActivity mActivity;
        /// <summary>
        /// Set from the host's package name on each attach; being static, it is shared by every
        /// instance of the fragment.
        /// </summary>
        static string PACKAGE_NAME;
        /// <summary>
        /// Worker running PackageFile; a new one is started for each upload action.
        /// </summary>
        Thread _FilePackageThread;

        Button mHomeButton;
        ListView _listview;
        FileListAdapter _adapter;

        readonly object DataTransmitLock = new object();
        RelativeLayout _RootLayout;
        ProgressDialog _ZipProgressDialog;

        readonly int SEND_REQUEST_CODE = 1;
        readonly int SUMMARY_ACTIVITY_CODE = 2;

        /// <summary>
        /// Full path of the archive PackageFile writes into Downloads. The upload handler passes it
        /// to FileUtils.RenameFileName, so PackageFile must have run first.
        /// </summary>
        string _JointPath;

        /// <summary>
        /// Set to the app root folder on each resume.
        /// </summary>
        public string _RootPath;

        /// <summary>
        /// Changes only when RefreshFilesList lists a folder successfully; every action that
        /// relists uses it.
        /// </summary>
        public string _CurrentPath;

        /// <summary>
        /// Backing field. OnAttach reads AppSetting straight into it so that the setter's
        /// write-back is skipped.
        /// </summary>
        string mFavouritePath;

        /// <summary>
        /// Selection map from a full path to a Uri parsed from that path. Keys drive the counting
        /// and zipping; values drive deletion.
        /// </summary>
        Dictionary<string, Android.OS.IParcelable> _Uris;

        ImageButton mFavouriteButton;
        ImageButton mCreateFolderButton;
        TextView mCurrentFileName;

        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        public event EventHandler<OnHideFragmentEventArgs> HideFragment;

        TaltarexFilePackagingDialog _FilePackagingDialog;

        /// <summary>
        /// Its setter writes to AppSetting only when the value differs, so assigning the stored
        /// favourite back, as the delete handler does, leaves AppSetting unchanged.
        /// </summary>
        string _FavouritePath
        {
            get
            {
                return mFavouritePath;
            }
            set
            {
                mFavouritePath = value;
                if (!value.Equals(Singleton.Instance.AppSetting._FavouriteDataLocation))
                {
                    Singleton.Instance.AppSetting._FavouriteDataLocation = value;
                }
            }
        }

        /// <summary>
        /// One token source shared by upload and export, replaced at each start. The 100-second
        /// timeout given at creation cancels it by itself, so a packaging run longer than that
        /// stops as if the user had cancelled.
        /// </summary>
        CancellationTokenSource _Cts;

        /// <summary>
        /// Set and cleared by the activity's TaskStart and TaskComplete events.
        /// </summary>
        bool mStartFlag = false;
        bool mAvailableFlag = false;

        Spinner mFileFilterSpinner;
        string datafile;

        /// <summary>
        /// Progress counters written by the packaging thread and shown as "done/total" in the
        /// packaging dialog.
        /// </summary>
        int _TotalSelectedFiles;
        int _ProcessedFiles;

        /// <summary>
        /// Display density for converting dp to pixels; a density of 2.0 turns the 10 dp list
        /// padding into 20 px.
        /// </summary>
        float density;

        PopupMenu menu;


        FileExportingDialog _FileExportingDialog;
        Thread _FileExportThread;

        public override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The cast to TopActivity is needed for the task and scan events and the
            // SupportActionBar used in OnHiddenChanged.
            mActivity = (TopActivity)activity;
            PACKAGE_NAME = mActivity.PackageName;
            // Loads the stored favourite before any view exists, so RefreshFilesList can pick the
            // right star icon.
            mFavouritePath = Singleton.Instance.AppSetting._FavouriteDataLocation;

            mActivity.TaskStart += MActivity_TaskStart;
            mActivity.TaskComplete += MActivity_TaskComplete;

            mActivity.ScanComplete += MActivity_ScanComplete;

            density = Context.Resources.DisplayMetrics.Density;
        }

        private void MActivity_ScanComplete(object sender, OnSensorScanCompleteEventArgs e)
        {

        }

        void MActivity_TaskComplete(object sender, TaskCompleteEventArgs e)
        {
            System.Console.WriteLine("Task Complete notifiction received in FileBrowser Fragment");
            mStartFlag = false;
        }

        void MActivity_TaskStart(object sender, TaskStartEventArgs e)
        {
            System.Console.WriteLine("Task Start notifiction received in FileBrowser Fragment");
            mStartFlag = true;
        }

        /// <summary>
        /// Builds the view and wires the folder button, filter spinner and list. The adapter starts
        /// empty and is filled by the first RefreshFilesList, which OnResume triggers.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_filebrowser, container, false);


            // Must exist before any RefreshFilesList call, because that method clears it.
            _Uris = new Dictionary<string, IParcelable>();

            _RootLayout = view.FindViewById<RelativeLayout>(Resource.Id.browserLayoutRoot);

            mFavouriteButton = view.FindViewById<ImageButton>(Resource.Id.FavouriteImageButton);
            mCreateFolderButton = view.FindViewById<ImageButton>(Resource.Id.CreateFolderImageButton);
            mCurrentFileName = view.FindViewById<TextView>(Resource.Id.CurrentFolderName);

            mCreateFolderButton.Click += MCreateFolderButton_Click;

            mFileFilterSpinner = view.FindViewById<Spinner>(Resource.Id.FilterSpinner);
            // Spinner choices come from Helpers.FileFilters_extension. RefreshFilesList matches
            // the chosen string only by how it ends.
            ArrayAdapter adapter = new ArrayAdapter(mActivity, Android.Resource.Layout.SimpleSpinnerItem, Helpers.FileFilters_extension);

            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            mFileFilterSpinner.Adapter = adapter;
            mFileFilterSpinner.ItemSelected += MFileFilterSpinner_ItemSelected;
            mFileFilterSpinner.Prompt = currentFileFilter;

            // Starts with no entries; AddDirectoryContents fills it on each refresh.
            _adapter = new FileListAdapter(mActivity, new FileSystemInfo[0]);
            // The more button on each row sends every file action through
            // _adapter_MoreButtonPressedEventHandler.
            _adapter.MoreButtonPressedEventHandler += _adapter_MoreButtonPressedEventHandler;

            _listview = view.FindViewById<ListView>(Resource.Id.FileListView);
            _listview.Adapter = _adapter;
            _listview.ItemClick += _listview_ItemClick;

            _listview.ItemLongClick += _listview_ItemLongClick;
            _listview.DividerHeight = 16;
            // A transparent divider 16 high leaves a gap between rows instead of a drawn line.
            _listview.Divider.Alpha = 0;
            _listview.SetBackgroundColor(Color.ParseColor("#e8e8e8"));
            // 10 dp of padding on the left, top and right, converted through density; the bottom
            // gets none.
            _listview.SetPadding((int)(10 * density), (int)(10 * density), (int)(10 * density), 0);
            return view;

        }

        public override void OnResume()
        {
            base.OnResume();

            _RootPath = Util.AppGlobal.APP_ROOT_FOLDER;

            // Makes sure the default session folder exists. Mkdir creates one level only, so its
            // parent must already be there.
            JavaFile _sessionFile = new JavaFile(Util.AppGlobal.APP_DEFAULT_SESSION);
            if (!_sessionFile.Exists())
            {
                _sessionFile.Mkdir();
            }

            // While _CurrentPath is still null, Split inside RefreshFilesList throws and the catch
            // falls back to the root folder.
            try
            {
                RefreshFilesList(_CurrentPath);
            }
            catch
            {
                RefreshFilesList(Util.AppGlobal.APP_ROOT_FOLDER);
            }
        }

        /// <summary>
        /// Makes path the favourite and shows the filled star. When path already was the favourite,
        /// a toast says so, but the assignment still runs. Either branch below stores path and sets
        /// the filled icon.
        /// </summary>
        void CheckFavPath(string path)
        {
            if (path == _FavouritePath)
            {
                Toast.MakeText(mActivity, "Already a favorite path", ToastLength.Short).Show();
            }

            if (string.IsNullOrEmpty(_FavouritePath))
            {
                _FavouritePath = path;
                mFavouriteButton.SetBackgroundResource(Resource.Drawable.favorite);
            }
            else
            {
                _FavouritePath = path;
                mFavouriteButton.SetBackgroundResource(Resource.Drawable.favorite);
            }

        }

        /// <summary>
        /// Keeps the chosen filter both here and in Singleton so OnHiddenChanged can restore it. It
        /// then relists the current folder, which also clears the selection.
        /// </summary>
        void MFileFilterSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {

            string selectedextension = ((Spinner)sender).GetItemAtPosition(e.Position).ToString();

            currentFileFilter = selectedextension;
            Singleton.Instance.CurrentFileFilter = currentFileFilter;

            RefreshFilesList(_CurrentPath);
        }

        /// <summary>
        /// Adds the long-pressed row to the selection and highlights it through the adapter.
        /// </summary>
        void _listview_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            FileSystemInfo file = _adapter.GetItem(e.Position);

            List<string> FilesList = new List<string>();

            // DeleteFile later reads the path back from this Uri through its Path property.
            Android.Net.Uri test = Android.Net.Uri.Parse(file.FullName);

            // A second long press on a selected row changes nothing. Only a tap in
            // _listview_ItemClick deselects a file.
            if (!_Uris.ContainsKey(file.FullName))
            {
                _Uris.Add(file.FullName, test);
                _adapter.SelectItem(e.Position, true);
                _listview.RefreshDrawableState();
            }


            System.Console.WriteLine("file :{0} added", file.FullName);
        }

        /// <summary>
        /// Runs the action chosen from a row's more button by comparing e.action with localised
        /// strings, ignoring case. Before dispatch the pressed row is added to the selection, so
        /// delete, upload and export act on it together with any rows selected by long press. An
        /// action matching none of the strings marks the pressed path as the favourite.
        /// </summary>
        void _adapter_MoreButtonPressedEventHandler(object sender, moreButtonEventArgs e)
        {

            string filesysteminfo = e.Directory;


            // Last path segment: "/a/S1/run1.shpf" gives "run1.shpf". It is used only for the
            // rename hint.
            string[] temp = filesysteminfo.Split('/');
            string datafilename = temp[temp.Count() - 1];
            string action = e.action;


            var uri = Android.Net.Uri.Parse(filesysteminfo);

            // The pressed row joins the selection even for open, so the relist after opening is
            // what clears it again.
            if (!_Uris.ContainsKey(filesysteminfo))
            {
                _Uris.Add(filesysteminfo, uri);
                _listview.RefreshDrawableState();
            }

            if (string.Equals(action, GetString(Resource.String.fileaction_open), StringComparison.OrdinalIgnoreCase))
            {
                if (e.isFile)
                {
                    datafile = filesysteminfo.ToString();

                    // Picks the viewer by how the path ends: PDF, a spreadsheet ending, or
                    // anything else, which goes to SummaryActivity.
                    if (datafile.EndsWith("pdf"))
                    {


                        JavaFile pdffile = new JavaFile(datafile);
                        pdffile.SetReadable(true);

                        // FileProvider wraps the file in a content Uri, and GrantReadUriPermission
                        // lets the chosen viewer read it. The authority string must match the
                        // provider declared for the app.
                        Android.Net.Uri path = FileProvider.GetUriForFile(mActivity, "com.taltarex.datalogger.fileprovider", pdffile);
                        Intent pdfintent = new Intent(Intent.ActionView);
                        pdfintent.AddFlags(ActivityFlags.ClearTop);
                        pdfintent.AddFlags(ActivityFlags.GrantReadUriPermission); /*Here FLAG_GRANT_READ_URI_PERMISSION */
                        pdfintent.SetDataAndType(path, "application/pdf");
                        try
                        {
                            StartActivity(pdfintent);
                        }
                        catch (ActivityNotFoundException)
                        {
                            // When no installed app handles the intent, StartActivity throws
                            // ActivityNotFoundException and a toast is shown instead.
                            Toast.MakeText(Android.App.Application.Context, Resource.String.cannotreadpadffile, ToastLength.Long).Show();
                        }

                    }
                    else if (datafile.EndsWith("csv") || datafile.EndsWith("xlsx") || datafile.EndsWith("xls"))
                    {

                        JavaFile excelfile = new JavaFile(datafile);
                        excelfile.SetReadable(true);

                        Android.Net.Uri path = FileProvider.GetUriForFile(mActivity, "com.taltarex.datalogger.fileprovider", excelfile);
                        Intent pdfintent = new Intent(Intent.ActionView);
                        pdfintent.AddFlags(ActivityFlags.ClearTop);
                        pdfintent.AddFlags(ActivityFlags.GrantReadUriPermission); /*Here FLAG_GRANT_READ_URI_PERMISSION */
                        // csv, xls and xlsx files are all offered to viewers with the text/csv
                        // type.
                        pdfintent.SetDataAndType(path, "text/csv");
                        try
                        {
                            StartActivity(pdfintent);
                        }
                        catch (ActivityNotFoundException)
                        {
                            Toast.MakeText(Android.App.Application.Context, Resource.String.cannotreadpadffile, ToastLength.Long).Show();
                        }

                    }
                    else
                    {
                        // Other files, such as .shpf recordings, go to SummaryActivity with their
                        // path in the "datafile" extra. NoHistory keeps that activity off the back
                        // stack once the user leaves it.
                        Intent intent = new Intent(mActivity, typeof(SummaryActivity));
                        intent.PutExtra("datafile", datafile);
                        intent.SetFlags(ActivityFlags.NoHistory | ActivityFlags.TaskOnHome);
                        StartActivity(intent);
                    }
                    // Opening a file reloads the list too, so the file is not left selected.
                    RefreshFilesList(_CurrentPath);
                }
                else
                {
                    // A folder is opened by listing it. That listing also drops the selection the
                    // folder was just added to.
                    RefreshFilesList(filesysteminfo);
                    return;
                }
            }
            else if (string.Equals(action, GetString(Resource.String.fileaction_delete), StringComparison.OrdinalIgnoreCase))
            {
                // The dialog confirms deletion of every selected path, although its title names
                // only the pressed one.
                if (_Uris.Any())
                {
                    Android.App.AlertDialog.Builder fs_alert = new Android.App.AlertDialog.Builder(mActivity);

                    string[] temp0 = filesysteminfo.Split('/');
                    string filename = temp0[temp0.Length - 1];
                    fs_alert.SetTitle(filename);
                    fs_alert.SetMessage(GetString(Resource.String.deletefilemessage));
                    fs_alert.SetPositiveButton(GetString(Resource.String.fileaction_delete), (senderAlert, args) =>
                    {
                        // Deletes everything selected, relists, passes null to
                        // UpdateFileRecordTable, and reloads the favourite from AppSetting.
                        DeleteFile();
                        RefreshFilesList(_CurrentPath);

                        Util.FileUtils.UpdateFileRecordTable(null);

                        _listview.RefreshDrawableState();
                        _FavouritePath = Singleton.Instance.AppSetting._FavouriteDataLocation;
                    });
                    fs_alert.SetNegativeButton(GetString(Resource.String.cancel), (senderAlert, args) => { });
                    Dialog dialog = fs_alert.Create();
                    // A cancelled delete reloads the list too, so nothing stays selected for the next.
                    dialog.DismissEvent += (senderAlert, args) => RefreshFilesList(_CurrentPath);
                    dialog.Show();

                }

            }
            else if (string.Equals(action, GetString(Resource.String.fileaction_upload), StringComparison.OrdinalIgnoreCase))
            {
                if (_Uris.Any())
                {
                    // Counts the regular files under the selection. Selecting only empty folders
                    // gives 0, which stops the upload here with a toast.
                    _TotalSelectedFiles = getFileNum(_Uris.Keys.ToList());

                    if (_TotalSelectedFiles == 0)
                    {
                        Toast.MakeText(Android.App.Application.Context, GetString(Resource.String.packnostring), ToastLength.Long).Show();
                        RefreshFilesList(_CurrentPath);
                        return;
                    }

                    // The archive is first written as data.zip. It gets the user's chosen name
                    // only when the dialog's upload event fires.
                    string inputfilename = "data.zip";

                    FragmentTransaction filetransaction = mActivity.FragmentManager.BeginTransaction();
                    _FilePackagingDialog = new TaltarexFilePackagingDialog(mActivity, inputfilename);
                    // Not cancelable by back press; the dialog's own cancel event is the only way
                    // to stop packaging.
                    _FilePackagingDialog.Cancelable = false;
                    _FilePackagingDialog.OnFilePackaingCancel += _FilePackagingDialog_OnFilePackaingCancel;
                    _FilePackagingDialog.OnFilePackaingUpload += _FilePackagingDialog_OnFilePackaingUpload;
                    _FilePackagingDialog.Show(filetransaction, "Taltarex file packaging dialog");

                    // Must be set before the worker starts, because the worker reads _Cts.Token
                    // when it runs. The 100-second timeout counts from here.
                    _Cts = new CancellationTokenSource(TimeSpan.FromSeconds(100));

                    _FilePackageThread = new Thread(() =>
                    {
                        PackageFile(_Cts.Token, inputfilename);
                    });

                    _FilePackageThread.Priority = ThreadPriority.Highest;
                    _FilePackageThread.Start();
                }
            }
            else if (string.Equals(action, GetString(Resource.String.export), StringComparison.OrdinalIgnoreCase))
            {
                if (_Uris.Any())
                {

                    datafile = filesysteminfo.ToString();

                    // Only .shpf recordings can be exported. Anything else gets a toast and a
                    // relist.
                    if (!datafile.EndsWith("shpf"))
                    {
                        Toast.MakeText(mActivity, Resource.String.fileformatnotaccp, ToastLength.Long).Show();
                        RefreshFilesList(_CurrentPath);
                        return;
                    }

                    var filepath = datafile.Substring(0, datafile.LastIndexOf("/"));
                    var filename = datafile.Substring(datafile.LastIndexOf("/") + 1);
                    // Drops the five characters of ".shpf", so "run1.shpf" becomes "run1". That
                    // name is passed to the dialog.
                    var trimfilename = filename.Substring(0, filename.Length - 5);

                    FragmentTransaction filetransaction = mActivity.FragmentManager.BeginTransaction();
                    _FileExportingDialog = new FileExportingDialog(mActivity, trimfilename, datafile);
                    _FileExportingDialog.Cancelable = false;
                    _FileExportingDialog.OnFileExportingCancel -= _FileExportingDialog_OnFileExportingCancel;
                    _FileExportingDialog.OnFileExportingCancel += _FileExportingDialog_OnFileExportingCancel;

                    _FileExportingDialog.OnFileExporting -= _FileExportingDialog_OnFileExporting;
                    _FileExportingDialog.OnFileExporting += _FileExportingDialog_OnFileExporting;
                    // Relists when the dialog closes, clearing the selection.
                    _FileExportingDialog.OnDismissed += _FileExportingDialog_OnDismissed;
                    _FileExportingDialog.Show(filetransaction, "File Exporting");


                }

            }
            else if (string.Equals(action, GetString(Resource.String.fileaction_rename), StringComparison.OrdinalIgnoreCase))
            {
                if (_Uris.Any())
                {

                    View inputTable = LayoutInflater.From(mActivity).Inflate(Resource.Layout.filenamechangelayout, null);
                    TextView notice = inputTable.FindViewById<TextView>(Resource.Id.renamefilenotice);
                    EditText filename = inputTable.FindViewById<EditText>(Resource.Id.filenameedittext);

                    // The hint is the text before the first dot: "run1.shpf" gives "run1", and
                    // "a.b.csv" gives "a".
                    filename.Hint = datafilename.Split('.')[0];

                    Android.Support.V7.App.AlertDialog.Builder alertbuilder = new Android.Support.V7.App.AlertDialog.Builder(mActivity);
                    alertbuilder.SetView(inputTable);

                    // The title depends on whether the pressed path is a folder or a file on disk.
                    if (new JavaFile(filesysteminfo).IsDirectory)
                    {
                        alertbuilder.SetTitle(GetString(Resource.String.renameselectedfolder));
                    }
                    else
                    {
                        alertbuilder.SetTitle(GetString(Resource.String.renameselectedfile));
                    }

                    alertbuilder.SetCancelable(false)
                        .SetPositiveButton(Resource.String.okay, delegate
                        {
                            // Rename File
                            bool flag = RenameFile(filename.Text, filesysteminfo);

                            JavaFile previousFile = new JavaFile(filesysteminfo);

                            // False means RenameTo failed. The toast wording follows e.isFile.
                            if (!flag)
                            {
                                alertbuilder.Dispose();
                                if (!e.isFile)
                                {
                                    Toast.MakeText(mActivity, GetString(Resource.String.notvalid), ToastLength.Long).Show();
                                }
                                else
                                {
                                    Toast.MakeText(mActivity, GetString(Resource.String.notvalid_), ToastLength.Long).Show();
                                }
                            }
                            else
                            {
                                if (!e.isFile)
                                {
                                    Toast.MakeText(mActivity, GetString(Resource.String.folderupdated), ToastLength.Long).Show();
                                }
                                else
                                {
                                    Toast.MakeText(mActivity, GetString(Resource.String.fileupdated), ToastLength.Long).Show();
                                }
                            }

                            RefreshFilesList(_CurrentPath);
                            // The record table gets the typed name joined to the current folder,
                            // without any extension RenameFile may have added.
                            Util.FileUtils.UpdateFileRecordTable(_CurrentPath + "/" + filename.Text);


                            _listview.RefreshDrawableState();
                        })
                        .SetNegativeButton(Resource.String.cancel, delegate
                        {
                            // Cancel also relists, so the pressed row does not stay selected.
                            alertbuilder.Dispose();
                            RefreshFilesList(_CurrentPath);
                        });
                    Dialog dialog = alertbuilder.Create();
                    dialog.Show();


                }
            }
            else
            {
                // Any other action marks the pressed path as the favourite. The relist then keeps
                // the filled icon only if that path is the current folder, because
                // RefreshFilesList compares the two.
                CheckFavPath(filesysteminfo.ToString());
                RefreshFilesList(_CurrentPath);
                Util.FileUtils.UpdateFileRecordTable(null);
            }
        }

        void _FileExportingDialog_OnDismissed(object sender, EventArgs e)
        {
            RefreshFilesList(_CurrentPath);
        }

        /// <summary>
        /// The new name is always placed in the current folder. Files get an extension from the old
        /// name: pdf and spreadsheet files (csv, xls, xlsx) keep their own. Anything else gets
        /// ".shpf". Returns false when RenameTo fails, for example when the name is taken.
        /// </summary>
        bool RenameFile(string newFilename, string filesysteminfo)
        {
            JavaFile previousFile = new JavaFile(filesysteminfo);
            JavaFile newdestinationFile = new JavaFile(_CurrentPath + "/" + newFilename);

            // A folder is renamed to exactly the typed name, with no extension added.
            if (previousFile.IsDirectory)
            {

                if (previousFile.RenameTo(newdestinationFile))
                {
                    return true;

                }
                else
                {
                    return false;
                }

            }

            if (filesysteminfo.EndsWith("pdf"))
            {
                // "new" becomes "new.pdf" in the current folder.
                string newpdfFilename = newFilename + ".pdf";
                JavaFile newpdfFile = new JavaFile(_CurrentPath + "/" + newpdfFilename);
                if (previousFile.RenameTo(newpdfFile))
                {
                    return true;

                }
                else
                {
                    return false;
                }
            }
            else if (filesysteminfo.EndsWith("csv") || filesysteminfo.EndsWith("xlsx") || filesysteminfo.EndsWith("xls"))
            {
                // Path.GetExtension keeps the old extension with its dot, so "r.xlsx" renamed to
                // "new" becomes "new.xlsx".
                string newexcelFilename = newFilename + Path.GetExtension(filesysteminfo);
                JavaFile newexcelFile = new JavaFile(_CurrentPath + "/" + newexcelFilename);

                if (previousFile.RenameTo(newexcelFile))
                {
                    return true;

                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Files with any other ending, including .shpf, are renamed with ".shpf": "new"
                // becomes "new.shpf".
                string newshpfFilename = newFilename + ".shpf";
                JavaFile newshpfFile = new JavaFile(_CurrentPath + "/" + newshpfFilename);
                if (previousFile.RenameTo(newshpfFile))
                {
                    return true;

                }
                else
                {
                    return false;
                }
            }



        }


        /// <summary>
        /// A tap on a file opens it by extension, in the same way as the more-button open action. A
        /// tap on a folder enters it.
        /// </summary>
        void _listview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            FileSystemInfo file = _adapter.GetItem(e.Position);

            if (Helpers.IsFile(file))
            {
                datafile = file.ToString();

                if (datafile.EndsWith("pdf"))
                {

                    JavaFile pdffile = new JavaFile(datafile);
                    pdffile.SetReadable(true);

                    Android.Net.Uri path = Android.Support.V4.Content.FileProvider.GetUriForFile(mActivity, "com.taltarex.datalogger.fileprovider", pdffile);
                    Intent pdfintent = new Intent(Intent.ActionView);
                    pdfintent.AddFlags(ActivityFlags.ClearTop);
                    pdfintent.AddFlags(ActivityFlags.GrantReadUriPermission); /*Here FLAG_GRANT_READ_URI_PERMISSION */
                    pdfintent.SetDataAndType(path, "application/pdf");
                    try
                    {
                        StartActivity(pdfintent);
                    }
                    catch (ActivityNotFoundException)
                    {
                        Toast.MakeText(Android.App.Application.Context, Resource.String.cannotreadpadffile, ToastLength.Long).Show();
                    }

                }
                else
                {
                    if (datafile.EndsWith("csv") || datafile.EndsWith("xlsx") || datafile.EndsWith("xls"))
                    {
                        JavaFile excelfile = new JavaFile(datafile);
                        excelfile.SetReadable(true);

                        Android.Net.Uri path = FileProvider.GetUriForFile(mActivity, "com.taltarex.datalogger.fileprovider", excelfile);
                        Intent excelintent = new Intent(Intent.ActionView);
                        excelintent.AddFlags(ActivityFlags.ClearTop);
                        excelintent.AddFlags(ActivityFlags.GrantReadUriPermission); /*Here FLAG_GRANT_READ_URI_PERMISSION */
                        excelintent.SetDataAndType(path, "text/csv");
                        try
                        {
                            StartActivity(excelintent);
                        }
                        catch (ActivityNotFoundException)
                        {
                            Toast.MakeText(Android.App.Application.Context, Resource.String.cannotreadpadffile, ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        // The path goes in the "datafile" extra for SummaryActivity to read.
                        Intent intent = new Intent(mActivity, typeof(SummaryActivity));
                        intent.PutExtra("datafile", datafile);
                        intent.SetFlags(ActivityFlags.NoHistory | ActivityFlags.TaskOnHome);
                        StartActivity(intent);
                    }

                }


                var uri = Android.Net.Uri.Parse(file.FullName);

                // Tapping a selected file also removes it from the selection. Tapping an
                // unselected file does not select it.
                if (_Uris.ContainsKey(file.FullName))
                {

                    _Uris.Remove(file.FullName);
                    _adapter.SelectItem(e.Position, false);

                    _listview.RefreshDrawableState();
                }
            }
            else
            {
                // Listing the tapped folder makes it current and clears the selection.
                RefreshFilesList(file.FullName);
            }

        }

        void _FileExportingDialog_OnFileExportingCancel(object sender, OnFileExportingCancelEventArgs e)
        {
            System.Console.WriteLine("cancel file exporting!");
            // Cancels whichever token source _Cts holds now, which the export start handler
            // replaced.
            _Cts.Cancel();
        }

        /// <summary>
        /// Starts ExportFile on a new thread with a new token source. The output goes into the
        /// recording's own folder: "/a/S1/run1.shpf" gives "/a/S1/".
        /// </summary>
        void _FileExportingDialog_OnFileExporting(object sender, OnFileExportingEventArgs e)
        {
            _Cts = new CancellationTokenSource(TimeSpan.FromSeconds(100));
            string datafilePath = e.DataFilePath;

            string filePath = datafilePath.Substring(0, datafilePath.LastIndexOf("/"));
            string outputname = e.OutputFileName;

            _FileExportThread = new Thread(
            () =>
            {
                ExportFile(_Cts.Token, filePath + "/", outputname, datafilePath);

            });

            _FileExportThread.Priority = ThreadPriority.Highest;
            _FileExportThread.Start();
        }


        /// <summary>
        /// Runs on a worker thread. A cancel from the dialog is checked before the output file is
        /// written. The whole recording is held in memory before the sheet is built.
        /// </summary>
        void ExportFile(CancellationToken _Cts, string path, string outputname, string shpfFileName)
        {
            // One time step per channel, in channel order, used to fill the time columns.
            var sampleRateList = new List<double>();
            var tempfiledatacontainer = new List<List<float>>();

            var filedata = new List<List<float>>();
            var channelNameList = new List<string>();

            // The input stream stays open for the whole method and is closed on both the cancelled
            // and the finished path.
            var shpffileStream = new System.IO.FileStream(shpfFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            var shpfFile = new Shpf.ShpfFile();
            shpfFile.LoadShpfFile(shpffileStream);

            var shpfHeader = shpfFile.ReadHeader();
            var shpfChannelParameters = shpfFile.ReadParameterList();

            // Maps each sample slot in a frame to its channel. Each channel takes ChannelWidth
            // consecutive slots, so widths 2, 1 and 3 give [0,0,1,2,2,2]. The array is sized by
            // SampleNumPerFrame but filled by the sum of the widths, so the two must agree.
            var shpfFrameChannelMap = new int[shpfHeader.SampleNumPerFrame];
            var shpfChannelSampleCount = new int[shpfHeader.ChannelNum];

            int index = 0;
            var count = shpfChannelParameters.Count();
            for (int i = 0; i < count; i++)
            {
                double perchannelsample = shpfChannelParameters[i].PerChannelSampleRate;
                // Stores the time step between samples, not the rate. A 2000 Hz channel gives
                // 1/2000 = 0.0005 s. A rate of zero divides to infinity.
                sampleRateList.Add(1 / perchannelsample);

                //Add Channel Name
                channelNameList.Add(shpfChannelParameters[i].Name);

                var temp = new List<float>();
                tempfiledatacontainer.Add(temp);
                for (var j = 0; j < shpfChannelParameters[i].ChannelWidth; ++j)
                {
                    shpfFrameChannelMap[index] = i;
                    index++;
                }
            }

            // Reads every frame in order and appends each slot's value to its channel's list. A
            // channel of width 2 therefore stores its two slot values one after the other for each
            // frame.
            for (int i = 0; i < shpfFile.TotalFrames; i++)
            {
                var frame = shpfFile.ReadDataFrame();

                for (int j = 0; j < frame.Length; j++)
                {

                    tempfiledatacontainer[shpfFrameChannelMap[j]].Add(frame[j]);
                    shpfChannelSampleCount[shpfFrameChannelMap[j]]++;
                }

            }

            // Builds a one-sheet workbook in memory with two columns per channel.
            var excelEngine = new ExcelEngine();
            var application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel2013;
            var workbook = application.Workbooks.Create(1);
            var worksheet = workbook.Worksheets[0];

            int coloumnindex = 1;
            // Header row 1: channel i gets "X[s]" in column 2i+1 and its name in column 2i+2, so
            // channel 0 uses A and B and channel 1 uses C and D.
            for (int i = 0; i < channelNameList.Count; i++)
            {
                worksheet.Range[GetColNameFromIndex(coloumnindex) + 1].Text = "X[s]";
                coloumnindex++;
                worksheet.Range[GetColNameFromIndex(coloumnindex) + 1].Text = channelNameList[i];
                coloumnindex++;
            }


            coloumnindex = 1;
            // Data starts at row 2. The time column accumulates the step, so a 2000 Hz channel
            // writes 0, 0.0005, 0.001 down column A while its values fill column B. The ++ and --
            // move between the pair of columns.
            for (int i = 0; i < tempfiledatacontainer.Count; i++)
            {
                double temp = 0;
                var channelData = tempfiledatacontainer[i];
                for (int j = 0; j < channelData.Count; j++)
                {

                    // Time advances one step for every stored value, including each slot of a
                    // channel wider than 1.
                    worksheet.Range[GetColNameFromIndex(coloumnindex) + (j + 2)].Value2 = temp;
                    temp += sampleRateList[i];
                    coloumnindex++;
                    worksheet.Range[GetColNameFromIndex(coloumnindex) + (j + 2)].Value2 = channelData[j];
                    coloumnindex--;
                }
                // Moves on to the next channel's pair of columns.
                coloumnindex += 1;
                coloumnindex += 1;
            }


            // The workbook is saved and the engine disposed before the cancel check, so cancelling
            // only stops the file from being written.
            var memstream = new System.IO.MemoryStream();
            workbook.SaveAs(memstream);
            workbook.Close();
            excelEngine.Dispose();
            memstream.Position = 0;

            if (_Cts.IsCancellationRequested)
            {
                shpffileStream.Close();
                return;
            }

            System.IO.FileStream ds;

            // A .csv, .xls or .xlsx ending is kept, and any other name gets ".xlsx" appended. The
            // same saved workbook bytes are written in either case.
            if (outputname.EndsWith(".csv") || outputname.EndsWith(".xls") || outputname.EndsWith(".xlsx"))
            {
                ds = IOFile.Create(path + outputname);
            }
            else
            {
                ds = IOFile.Create(path + outputname + ".xlsx");
            }

            memstream.WriteTo(ds);
            ds.Close();

            shpffileStream.Close();

            // Called from the worker thread once the file is written.
            _FileExportingDialog.FinishPackage();
        }



        /// <summary>
        /// Turns a 1-based column number into spreadsheet letters: 1 gives A, 26 gives Z, 27 gives
        /// AA. For 28: modulo 1 gives B and dividend becomes 1; then modulo 0 gives A and dividend
        /// becomes 0, so the result is AB. Zero or a negative number gives an empty string.
        /// </summary>
        string GetColNameFromIndex(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = string.Empty;
            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = (int)((dividend - modulo) / 26);
            }
            return columnName;
        }

        void _FilePackagingDialog_OnFilePackaingUpload(object sender, OnFilePackaingUploadEventArgs e)
        {
            // The public Downloads folder is where PackageFile wrote the archive.
            JavaFile _exportFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads);
            string ZipPathName;
            string ZipFilename = e.OutputFileName;

            // Adds .zip when it is missing: "run" becomes "run.zip", and "run.zip" stays as it is.
            if (!e.OutputFileName.EndsWith(".zip"))
            {
                ZipFilename = ZipFilename + ".zip";
            }

            ZipPathName = Path.Combine(_exportFolder.AbsolutePath, ZipFilename);

            // The archive at _JointPath goes to FileUtils.RenameFileName with the new name. The
            // share Uri below points at that name in Downloads, so it relies on the rename putting
            // the file there.
            Util.FileUtils.RenameFileName(_JointPath, ZipFilename);

            var sendIntent = new Intent(Intent.ActionSend);
            JavaFile f = new JavaFile(ZipPathName);
            Android.Net.Uri uri = Android.Support.V4.Content.FileProvider.GetUriForFile(mActivity, "com.taltarex.datalogger.fileprovider", f);

            sendIntent.AddFlags(ActivityFlags.GrantReadUriPermission) /*This provide permission to the target to read the file*/;
            sendIntent.PutExtra(Intent.ExtraStream, uri);
            // A wildcard type lets any sharing app appear in the chooser; the result comes back
            // with SEND_REQUEST_CODE.
            sendIntent.SetType("*/*");
            StartActivityForResult(Intent.CreateChooser(sendIntent, "Share file"), SEND_REQUEST_CODE);

        }

        /// <summary>
        /// Detaches both dialog handlers so later events from this dialog do nothing, cancels the
        /// packaging worker, and relists.
        /// </summary>
        void _FilePackagingDialog_OnFilePackaingCancel(object sender, OnFilePackaingCancelEventArgs e)
        {
            _FilePackagingDialog.OnFilePackaingCancel -= _FilePackagingDialog_OnFilePackaingCancel;
            _FilePackagingDialog.OnFilePackaingUpload -= _FilePackagingDialog_OnFilePackaingUpload;
            System.Console.WriteLine("cancel file sharing!");
            _Cts.Cancel();
            RefreshFilesList(_CurrentPath);
        }

        /// <summary>
        /// Asks for a folder name. Empty text is rejected with a toast; any other text creates that
        /// folder inside the current one.
        /// </summary>
        void MCreateFolderButton_Click(object sender, System.EventArgs e)
        {

            EditText input = new EditText(mActivity);
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(mActivity);
            alert.SetTitle(Resource.String.createnewsession);
            alert.SetView(input);

            alert.SetPositiveButton(Resource.String.ok, (senderAlert, args) =>
            {
                if (input.Text.ToString().Length == 0)
                {
                    Toast.MakeText(Android.App.Application.Context, Resource.String.validnamestr, ToastLength.Long).Show();
                    return;
                }

                String value = input.Text.ToString();

                CreateFolder(value);
                RefreshFilesList(_CurrentPath);


            });
            alert.SetNegativeButton(Resource.String.cancel, (senderAlert, args) => { });
            Dialog dialog = alert.Create();
            dialog.Show();

        }

        /// <summary>
        /// Deletes every selected path recursively, reading each path back from its stored Uri. A
        /// single try covers the whole loop, so the first exception ends it and is written to the
        /// console.
        /// </summary>
        void DeleteFile()
        {

            try
            {
                foreach (IParcelable path in _Uris.Values)
                {

                    string fileName = (path as Android.Net.Uri).Path;
                    var fileOrDirectory = new JavaFile(fileName);

                    DeleteRecursive(fileOrDirectory);

                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        void CreateFolder(string filename)
        {
            // Directory.CreateDirectory does nothing if the folder already exists and creates
            // missing parents, so "a/b" makes two levels.
            System.IO.Directory.CreateDirectory(_CurrentPath + "/" + filename);
        }


        /// <summary>
        /// Depth-first: children are deleted before their folder, because a folder must be empty
        /// before Delete can remove it.
        /// </summary>
        void DeleteRecursive(JavaFile fileOrDirectory)
        {
            if (fileOrDirectory.IsDirectory)
            {
                foreach (var child in fileOrDirectory.ListFiles())
                {
                    DeleteRecursive(child);
                }
            }

            fileOrDirectory.Delete();
        }

        /// <summary>
        /// Runs on the packaging thread. It creates or overwrites the archive in Downloads,
        /// recounts the selection for the progress text (for example "0/3"), then zips every
        /// selected path.
        /// </summary>
        void PackageFile(CancellationToken ct, string inputFileNmae)
        {
            JavaFile _exportFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads);
            // Stored in the field so the upload handler can rename this same file later.
            _JointPath = Path.Combine(_exportFolder.AbsolutePath, inputFileNmae);

            IOStream fileOS = new System.IO.FileStream(_JointPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
            ZipOutputStream outzip = new ZipOutputStream(fileOS);

            _TotalSelectedFiles = 0;
            _ProcessedFiles = 0;

            _TotalSelectedFiles = getFileNum(_Uris.Keys.ToList());
            _FilePackagingDialog.UpdateProgress(string.Format(_ProcessedFiles + "/" + _TotalSelectedFiles));

            try
            {

                // Entry names drop the root folder and the slash after it. With root "/x/Root"
                // (length 7) the offset is 8, and "/x/Root/S1/a.shpf" is stored as "S1/a.shpf".
                // Selected paths must therefore lie under the root.
                ZipFileRecursively(outzip, _Uris.Keys.ToList(), Util.AppGlobal.APP_ROOT_FOLDER.Length + 1, ct);

                outzip.Close();
                fileOS.Close();

                System.Console.WriteLine("Zip file finished");
                // The dialog is told only after both streams are closed, so the archive is
                // complete when upload becomes possible.
                _FilePackagingDialog.FinishPackage();
            }
            catch (System.Exception ex)
            {
                // On cancellation, whether by the user or by the 100-second timeout, the streams
                // are closed and the partial archive is deleted.
                if (ex is OperationCanceledException)
                {
                    outzip.Close();
                    fileOS.Close();
                    JavaFile removefile = new JavaFile(_JointPath);
                    DeleteRecursive(removefile);
                }

                // A ZipException closes the open entry and the file stream, then deletes the
                // archive as well.
                if (ex is Java.Util.Zip.ZipException)
                {
                    outzip.CloseEntry();
                    fileOS.Close();
                    JavaFile removefile = new JavaFile(_JointPath);
                    DeleteRecursive(removefile);
                }
            }
        }

        /// <summary>
        /// Counts regular files, descending into folders. A folder holding two files and a
        /// subfolder with one file counts 3; an empty folder counts 0.
        /// </summary>
        int getFileNum(List<string> fileList)
        {
            int count = 0;
            foreach (string path in fileList)
            {
                JavaFile path_ = new JavaFile(path);
                if (path_.IsDirectory)
                {
                    var files = new List<string>();
                    foreach (var child in path_.ListFiles())
                    {
                        files.Add(child.AbsolutePath);
                    }
                    count += getFileNum(files);
                }
                else
                {
                    count += 1;
                }
            }
            return count;
        }


        /// <summary>
        /// Walks the paths depth-first and writes each regular file as its own entry. Folders get
        /// no entry of their own, so empty folders are left out of the archive.
        /// </summary>
        void ZipFileRecursively(ZipOutputStream outzip, List<string> fileList, int basePathLength, CancellationToken ct)
        {
            int BUFFER = 2048;

            foreach (string path in fileList)
            {
                JavaFile path_ = new JavaFile(path);
                if (path_.IsDirectory)
                {
                    var files = new List<string>();
                    foreach (var child in path_.ListFiles())
                    {
                        files.Add(child.AbsolutePath);
                    }
                    ZipFileRecursively(outzip, files, basePathLength, ct);
                }
                else
                {
                    byte[] buffer = new byte[BUFFER];
                    Java.IO.BufferedInputStream origin = null;
                    origin = new Java.IO.BufferedInputStream(System.IO.File.OpenRead(path), BUFFER);

                    var filename = path.Substring(path.LastIndexOf("/") + 1);
                    var entryname = path.Substring(basePathLength);
                    ZipEntry entry = new ZipEntry(path.Substring(basePathLength));
                    outzip.PutNextEntry(entry);
                    try
                    {
                        int count;
                        // Copies in 2048-byte chunks and checks the token before each write, so a
                        // cancel takes effect within one chunk.
                        while ((count = origin.Read(buffer, 0, BUFFER)) != -1)
                        {
                            if (ct.IsCancellationRequested)
                            {
                                throw new OperationCanceledException();
                            }
                            outzip.Write(buffer, 0, count);
                            outzip.Flush();
                        }
                        outzip.CloseEntry();
                        origin.Close();
                        // Progress advances by one for each finished file and is pushed to the
                        // dialog from this thread.
                        _ProcessedFiles++;
                        _FilePackagingDialog.UpdateProgress(string.Format(_ProcessedFiles + "/" + _TotalSelectedFiles));

                    }
                    catch (OperationCanceledException)
                    {
                        // Closes the entry and the input, then rethrows so PackageFile deletes the
                        // partial archive.
                        outzip.CloseEntry();
                        origin.Close();
                        throw new OperationCanceledException();
                    }

                }
            }


        }

        /// <summary>
        /// Active filter string from the spinner, matched only by its ending. OnHiddenChanged
        /// restores it from Singleton.
        /// </summary>
        string currentFileFilter;

        /// <summary>
        /// Lists one folder into the adapter and makes it current. The selection is cleared before
        /// listing, and every action relies on that to leave no row selected. If reading the folder
        /// throws, the method returns early: _CurrentPath and the adapter keep their old state,
        /// although the title has already changed and the selection is gone.
        /// </summary>
        public void RefreshFilesList(string directory)
        {
            string CurrentDirectoryName = directory.Split('/')[directory.Split('/').Count() - 1];
            string RoootDirectory = _RootPath.Split('/')[_RootPath.Split('/').Count() - 1];


            // The sessions title appears when the folder's last segment equals the root's.
            // Otherwise the folder's own name is shown, for example "S1" for "/x/Root/S1".
            if (CurrentDirectoryName == RoootDirectory)
            {
                mCurrentFileName.SetText(Resource.String.yoursessions, TextView.BufferType.Normal);
            }
            else
            {
                mCurrentFileName.SetText(CurrentDirectoryName, TextView.BufferType.Normal);
            }

            JavaFile _datasetfoldr = new JavaFile(directory);
            // A missing folder is created first, one level only, so the listing below can read it.
            if (!_datasetfoldr.Exists())
            {
                _datasetfoldr.Mkdir();
            }

            IList<FileSystemInfo> files = new List<FileSystemInfo>();
            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(directory);

            // Empties the selection and then replaces it with a new empty map.
            _Uris.Clear();
            _Uris = new Dictionary<string, IParcelable>();

            try
            {
                // Items hidden by Helpers.IsVisible are skipped. Files pass only when their name
                // ends like the filter: .shpf, .pdf, or one of the spreadsheet endings. Any other
                // filter lets every file through, and folders are always listed.
                foreach (var item in dirInfo.GetFileSystemInfos().Where(item => Helpers.IsVisible(item)))
                {
                    if (Helpers.IsFile(item))
                    {
                        if (currentFileFilter.EndsWith(".shpf"))
                        {
                            if (item.FullName.EndsWith(".shpf"))
                            {
                                files.Add(item);
                            }
                        }
                        else if (currentFileFilter.EndsWith(".pdf"))
                        {
                            if (item.FullName.EndsWith(".pdf"))
                            {
                                files.Add(item);
                            }
                        }
                        else if (currentFileFilter.EndsWith(".csv") || currentFileFilter.EndsWith(".xlsx") || currentFileFilter.EndsWith(".xls"))
                        {
                            if (item.FullName.EndsWith(".csv") || item.FullName.EndsWith(".xlsx") || item.FullName.EndsWith(".xls"))
                            {
                                files.Add(item);
                            }
                        }
                        else
                        {
                            files.Add(item);
                        }
                    }
                    else if (Helpers.IsDirectory(item))
                    {
                        files.Add(item);

                        // Each listed folder gets a FileRecord in AppSetting keyed by its full
                        // path, added the first time only.
                        var key = item.FullName;
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (!Singleton.Instance.AppSetting._FileRecordDictionary.ContainsKey(key))
                            {
                                Singleton.Instance.AppSetting._FileRecordDictionary.Add(key, new Util.FileRecord(key));
                            }
                        }

                    }
                }



            }
            catch (System.Exception)
            {
                return;
            }

            // Only a successful listing makes the folder current.
            _CurrentPath = dirInfo.FullName;


            // The filled favourite icon shows only when the favourite exactly equals this folder.
            if (string.IsNullOrEmpty(_FavouritePath))
            {
                mFavouriteButton.SetBackgroundResource(Resource.Drawable.favoriteout);
            }
            else
            {
                if (_FavouritePath.Equals(_CurrentPath))
                {
                    mFavouriteButton.SetBackgroundResource(Resource.Drawable.favorite);

                }
                else
                {
                    mFavouriteButton.SetBackgroundResource(Resource.Drawable.favoriteout);

                }

            }



            // Replaces the adapter's rows with this listing.
            _adapter.AddDirectoryContents(files);
            _listview.RefreshDrawableState();


        }

        /// <summary>
        /// Raises HideFragment when hidden. When shown, it restores the filter from Singleton, sets
        /// the title, raises ShowFragment, and always returns to the root folder, dropping any
        /// selection.
        /// </summary>
        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            if (hidden)
            {
                System.Console.WriteLine("hidden detect*************************");
                if (HideFragment != null)
                {
                    HideFragment(this, new OnHideFragmentEventArgs(this));

                }
            }
            else
            {
                currentFileFilter = Singleton.Instance.CurrentFileFilter;

                mActivity.SupportActionBar.SetTitle(Resource.String.filebrowseractiontitle);
                System.Console.WriteLine("Visible detect*************************");
                if (ShowFragment != null)
                {
                    ShowFragment(this, new OnShowFragmentEventArgs(this));

                }
                RefreshFilesList(Util.AppGlobal.APP_ROOT_FOLDER);

            }
        }

        /// <summary>
        /// The tag the fragment was added with, exposed through IMajorFragment.
        /// </summary>
        public string MajorFragmentTag
        {
            get
            {
                return base.Tag;
            }
        }

        /// <summary>
        /// Empty body, so data passed in here has no effect on this fragment.
        /// </summary>
        public void InvalidateFragment(TransformData[] someData)
        {

        }


        public void SelfCheck()
        {

        }

    }
}

#pragma warning restore 1591
