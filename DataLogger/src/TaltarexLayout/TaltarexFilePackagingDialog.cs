/*
 * Shows the progress of a packaging job and lets the user cancel it or upload the result under a
 * chosen file name. OnCreateView binds the views and sets the starting progress text. The two
 * buttons raise OnFilePackaingCancel or OnFilePackaingUpload and then dismiss the dialog.
 * UpdateProgress and FinishPackage post their view changes to the UI thread through the Activity
 * given to the constructor, so a worker thread may call them once the view exists.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using static Android.Views.View;

namespace DataLogger.TaltarexLayout
{
    public class TaltarexFilePackagingDialog : DialogFragment
    {
        Activity mMainActivity;
        readonly string mFileName;
        ProgressBar mProgressBar;
        TextView mProgressText;

        Button mCancelButton;
        TextView mFileNameEditText;
        Button mUploadButton;

        public event EventHandler<OnFilePackaingCancelEventArgs> OnFilePackaingCancel;
        public event EventHandler<OnFilePackaingUploadEventArgs> OnFilePackaingUpload;

        public TaltarexFilePackagingDialog(Activity context,string inputfilename)
        {
            mMainActivity = context;
            mFileName = inputfilename;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.layout_taltarex_packaging_setting, container, false);

            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.packaging_progressbar);

            mProgressText = view.FindViewById<TextView>(Resource.Id.packaging_progress);

            mCancelButton = view.FindViewById<Button>(Resource.Id.cancel_cancelpackaging_button);
            mCancelButton.Click += MCancelSettingButton_Click;
            // The interpolated braces hold the literal 0, so this shows "Packaging..." above
            // "0/0".
            mProgressText.Text = $"Packaging...\n{0}/{0}";

            mFileNameEditText = view.FindViewById<TextView>(Resource.Id.fileNameEditText);
            // The supplied name goes in as a hint, not as text, so the field starts empty.
            mFileNameEditText.Hint = this.mFileName;

            mUploadButton = view.FindViewById<Button>(Resource.Id.cancel_uploadpackage_button);
            mUploadButton.Click += MUploadButton_Click;
            return view;
        }

        private void MCancelSettingButton_Click(object sender, EventArgs e)
        {
            OnFilePackaingCancel?.Invoke(this, new OnFilePackaingCancelEventArgs());
            Dismiss();
        }
        
        private void MUploadButton_Click(object sender, EventArgs e)
        {
            // An empty field falls back to the hint: with a hint of "run1" and no typing, the
            // event carries "run1".
            string result = string.IsNullOrEmpty(mFileNameEditText.Text) ? mFileNameEditText.Hint : mFileNameEditText.Text;
            OnFilePackaingUpload?.Invoke(this, new OnFilePackaingUploadEventArgs(result));
            Dismiss();
        }

        public void UpdateProgress(string st)
        {
            // mProgressText is assigned in OnCreateView, so this must run only after the view
            // exists.
            mMainActivity.RunOnUiThread(() =>
            {
                mProgressText.Text = "Packaging...\n" + st;
            });
        }

        public void FinishPackage()
        {
            // Sets the final text and enables the upload button, both on the UI thread.
            mMainActivity.RunOnUiThread(() =>
            {
                mProgressText.Text = "Ready";
                mUploadButton.Enabled = true;
            });
        }

    }

    /// <summary>
    /// Carries the chosen file name out to the upload listener.
    /// </summary>
    public class OnFilePackaingUploadEventArgs : EventArgs
    {
        string filename;
        public OnFilePackaingUploadEventArgs(string name)
        {
            filename = name;
        }
        public string OutputFileName { get => filename; }
    }

    public class OnFilePackaingCancelEventArgs : EventArgs
    {

    }
}
