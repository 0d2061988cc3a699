/*
 * A dialog fragment asks for an export file name, shows progress while a subscriber exports the
 * data, and then switches to a finished state. The constructor stores the activity, the default
 * name and the data file path, and OnCreateView builds the view with the default name as the
 * field's hint. Pressing Export raises OnFileExporting with the chosen name and the unchanged data
 * path. The exporter then calls FinishPackage, which hides the progress bar and turns Cancel into
 * Dismiss through the button's Tag. Cancel raises OnFileExportingCancel only while the tag is
 * "Cancel". In both modes it dismisses the dialog and raises OnDismissed.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using DataLogger.Util;

namespace DataLogger.TaltarexLayout
{
    // Fragment that shows the user export progress.
    public class FileExportingDialog : DialogFragment
    {
        private Button mExportButton;
        private Button mCancelButton;
        private TextView mProgressText;
        private TextView mFileNameEditText;
        private ProgressBar mProgressBar;
        private string mFileName;
        private string mdataFile;
        private Activity mMainActivity;        
        private string mUUID;
        private Guid mSensorID;

        /// <summary>
        /// This is static, so every new dialog overwrites it with its activity's package name, and
        /// all instances share the value.
        /// </summary>
        private static string PACKAGE_NAME;
        public event EventHandler<OnFileExportingCancelEventArgs> OnFileExportingCancel;
        public event EventHandler<OnFileExportingEventArgs> OnFileExporting;
        public event EventHandler OnDismissed;

        /// <summary>
        /// The no-title feature is requested before the base call. The base call puts the view into
        /// the dialog, and a window feature can't be requested once content has been added.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            var dialog = this.Dialog;
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
        }

        /// <summary>
        /// The default name is shown only as the hint. The data file path is not read here and is
        /// passed through unchanged in the export event.
        /// </summary>
        public FileExportingDialog(Activity context, string inputfilename, string datafile)
        {
            mMainActivity = context;
            PACKAGE_NAME = mMainActivity.PackageName;
            mFileName = inputfilename;
            mdataFile = datafile;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Set a transparent background
            
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            var view = inflater.Inflate(Resource.Layout.DataLoggingAndroidSmallDialog, container, false);
            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.SaveInProgress);
            mProgressText = view.FindViewById<TextView>(Resource.Id.textProgress);
            // The progress bar stays hidden until Export is pressed, and FinishPackage hides it
            // again.
            mProgressBar.Visibility = ViewStates.Invisible;
            

            mCancelButton = view.FindViewById<Button>(Resource.Id.SmallCancelButton);
            mCancelButton.Click += MCancelSettingButton_Click;
            // The tag holds the button's mode. MCancelSettingButton_Click reads it, and
            // FinishPackage changes it to "Dismiss".
            mCancelButton.Tag = "Cancel";


            mProgressText.Text = "Export file as...";
            
            mFileNameEditText = view.FindViewById<TextView>(Resource.Id.FilenameEditText);
            mFileNameEditText.Hint = mFileName;

            mExportButton = view.FindViewById<Button>(Resource.Id.SmallButtonOKButton);
            mExportButton.Text = GetString(Resource.String.export);
            mExportButton.Enabled = true;
            mExportButton.SetTextColor(Color.DodgerBlue);
            mExportButton.Click += MExportButton_Click;

            
            return view;
        }

        private void MExportButton_Click(object sender, EventArgs e)
        {
            // An empty field falls back to the hint. For example, with hint "log1" and nothing
            // typed, the output name is "log1".
            string outputFileName = string.IsNullOrEmpty(mFileNameEditText.Text) ? mFileNameEditText.Hint : mFileNameEditText.Text;
 
            
            mProgressBar.Visibility = ViewStates.Visible;
            mProgressText.Text = "Exporting...";
            // Export stays disabled after the first press, so the export event is raised at most
            // once per dialog. FinishPackage leaves it disabled.
            mExportButton.Enabled = false;
            mExportButton.SetTextColor(Resources.GetColor(Resource.Color.disabled_grey));

            // With no subscriber nothing is exported, and the dialog stays at "Exporting..." until
            // it is cancelled.
            OnFileExporting?.Invoke(this, new OnFileExportingEventArgs(outputFileName, mdataFile));
        }


        private void MCancelSettingButton_Click(object sender, EventArgs e)
        {
            if ((sender as Button).Tag.Equals("Cancel"))
            {
                // Any exception from a cancel subscriber is swallowed, so the dialog is still
                // dismissed and OnDismissed still fires.
                try
                {
                    OnFileExportingCancel?.Invoke(this, new OnFileExportingCancelEventArgs());
                }
                catch (Exception)
                {
                }
                
                this.Dismiss();
            }
            else
            {
                this.Dismiss();
            }
            OnDismissed?.Invoke(this, e);
        }

        /// <summary>
        /// This can be called from a background export thread. All view changes are posted to the
        /// activity's UI thread.
        /// </summary>
        public void FinishPackage()
        {
            mMainActivity.RunOnUiThread(() =>
            {
                //Finish packaging
                mProgressBar.Visibility = ViewStates.Invisible;
                mProgressText.Text = "Done";

                //Disable ExportButton
                mExportButton.Enabled = false;
                mExportButton.SetTextColor(Resources.GetColor(Resource.Color.disabled_grey));

                //Turn Cancel button into Dismiss button
                
                mCancelButton.Text = GetString(Resource.String.dismiss);
                // After this, a click on the button only dismisses the dialog and no longer raises
                // the cancel event.
                mCancelButton.Tag = "Dismiss";
            });
        }
    }

    // An EventArgs to pass file export information to a given subscriber
    public class OnFileExportingEventArgs : EventArgs
    {
        /// <summary>
        /// The values are set once in the constructor and exposed read-only.
        /// </summary>
        private string _filename;
        private string _datafilePath;
        public OnFileExportingEventArgs(string name, string datafilePath)
        {
            _filename = name;
            _datafilePath = datafilePath;
        }

        public string OutputFileName
        {
            get { return _filename; }
        }

        public string DataFilePath
        {
            get { return _datafilePath; }
        }
    }

    // Leave open to include more parameters if needed
    public class OnFileExportingCancelEventArgs : EventArgs
    {
        public OnFileExportingCancelEventArgs() { }
    }

}
