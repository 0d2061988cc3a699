/*
 * Builds the app settings page and ties each control to the shared settings in
 * Singleton.Instance.AppSetting. OnCreateView inflates the layout, hooks up the button, switch and
 * spinner handlers, preselects the saved language and then calls UpdateUI, which loads the
 * storage, version and switch state from the shared settings. The switch handlers write each
 * change straight back to the same settings object and refresh their labels. The two clear buttons
 * act only after the user confirms in an alert. The page draws no plot: InvalidateFragment does
 * nothing and LockSensor returns null.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;

using DataLogger.TaltarexActivity;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexInterface;
using DataLogger.Util;

using SolmeLix.Transforms;
using SolmeLix.Configurations.DataSource;

using Java.Lang;
using System;

namespace DataLogger.TaltarexFragment
{
    public class AppSettingFragment : BasePlotFragment, IMajorFragment
    {
        /// <summary>
        /// Uses the tag the fragment manager gave this fragment when it was added.
        /// </summary>
        public override string MajorFragmentTag => base.Tag;

        private static string PACKAGE_NAME;

        TextView mTxtAppVersion;
        TextView mTxtSolmeLixVersion;
        Button mCleanDataButton;
        Button mCleanCacheButton;
        TextView mTxtDisplayOrientation;
        Switch mDisplayOrientationSwitch;
        TextView mTxtAvailableStorage;

        DeviceInformation mDeviceInformation;

        Switch mNormalizeEMGgraph;
        TextView mTxtdisplayNormalize;
        Spinner mLanguageSpinner;
        /// <summary>
        /// Spinner position of the saved language, found in OnCreateView.
        /// </summary>
        int index;
        /// <summary>
        /// Becomes 1 once the first ItemSelected event has been skipped. Nothing resets it, so only
        /// the first event in this instance's life is ignored.
        /// </summary>
        int flag = 0;

        protected override TopActivity mActivity { get; set; }

        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        public event EventHandler<OnHideFragmentEventArgs> HideFragment;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // The host must be a TopActivity; any other activity makes this cast throw
            // InvalidCastException.
            mActivity = (TopActivity)activity;
            PACKAGE_NAME = ((Android.Content.Context)mActivity).PackageName;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.layout_app_setting_page, null);
            #region Binding UI

            mTxtAppVersion = view.FindViewById<TextView>(Resource.Id.txt_app_version);
            mTxtSolmeLixVersion = view.FindViewById<TextView>(Resource.Id.txt_solmeLix_version);

            mCleanDataButton = view.FindViewById<Button>(Resource.Id.btn_app_clean_data);
            mCleanDataButton.Click += MCleanDataButton_Click;

            mCleanCacheButton = view.FindViewById<Button>(Resource.Id.btn_app_clean_cache);
            mCleanCacheButton.Click += MCleanCacheButton_Click;

            mTxtDisplayOrientation = view.FindViewById<TextView>(Resource.Id.txt_display_orientation);
            mDisplayOrientationSwitch = view.FindViewById<Switch>(Resource.Id.switch_display_orientation);
            mDisplayOrientationSwitch.CheckedChange += MDisplayOrientationSwitch_CheckedChange;

            mTxtAvailableStorage = view.FindViewById<TextView>(Resource.Id.txt_available_storage);

            mTxtdisplayNormalize = view.FindViewById<TextView>(Resource.Id.txt_display_normalize_EMG);
            mNormalizeEMGgraph = view.FindViewById<Switch>(Resource.Id.switch_display_normalize_EMG);
            mNormalizeEMGgraph.CheckedChange += MNormalizeEMGgraph_CheckedChange;

            mLanguageSpinner = view.FindViewById<Spinner>(Resource.Id.spinner_language);
            // The spinner rows are the Languages.locale names in array order, so a spinner
            // position is also an index into that array.
            ArrayAdapter adapter = new ArrayAdapter(mActivity, Android.Resource.Layout.SimpleSpinnerDropDownItem, Languages.locale);
            mLanguageSpinner.ItemSelected += MLanguageSpinner_ItemSelected;
            mLanguageSpinner.Adapter = adapter;

            string[] currentLanguages = Languages.locale;

            // Finds the first name that contains the saved language as a substring; a saved value
            // of "German" gives 1. If the saved value or the settings object is null, the
            // exception is caught and position 0 is used.
            try
            {
                index = System.Array.FindIndex<string>(currentLanguages, temp1 => temp1.Contains(Singleton.Instance.AppSetting.language));
            }
            catch
            {
                index = 0;
            }

            mLanguageSpinner.SetSelection(index);
            #endregion

            // Runs after the CheckedChange handlers are attached, so when UpdateUI changes a
            // switch's Checked value, that switch's handler also fires and refreshes its label.
            UpdateUI();

            return view;
        }

        private void UpdateUI()
        {
            mDeviceInformation = DeviceInformation.GetLiteDeviceInformation(mActivity);
            mTxtAvailableStorage.Text = FileUtils.SystemStorage(mDeviceInformation.AvailableInternalStorage);

            mDisplayOrientationSwitch.Checked = Singleton.Instance.AppSetting.IsPitchRollYawDisplay;
            mTxtDisplayOrientation.Text = Singleton.Instance.AppSetting.IsPitchRollYawDisplay ? "Pitch/Roll/Yaw" : "Quaternion";
            mTxtAppVersion.Text = "App Version: " + Singleton.Instance.AvantiAppVersion;
            mTxtSolmeLixVersion.Text = "SolmeLix Version: " + Singleton.Instance.SolmeLixVersion;
            // Only the CheckedChange handler sets the normalize label. If the stored value already
            // matches the switch's current state, the label keeps whatever text it had.
            mNormalizeEMGgraph.Checked = Singleton.Instance.AppSetting.IsNormalizeEMGGraph;
        }

        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);
            // Only the change to visible is handled: it retitles the action bar and raises
            // ShowFragment with this fragment.
            if (!hidden)
            {
                mActivity.SupportActionBar.SetTitle(Resource.String.APP_SETTING);
                ShowFragment?.Invoke(this, new OnShowFragmentEventArgs(this));
            }
        }

        private void MCleanDataButton_Click(object sender, EventArgs e)
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(mActivity);
            alert.SetTitle(GetString(Resource.String.TALTAREX_ALERT));
            alert.SetMessage(GetString(Resource.String.TALTAREX_CLEAN_DATA));

            alert.SetPositiveButton(GetString(Resource.String.TALTAREX_CLEAR), (senderAlert, args) =>
            {
                // Once confirmed, the whole app root folder is deleted, including the folder
                // itself.
                var file = new Java.IO.File(AppGlobal.APP_ROOT_FOLDER);

                DeleteRecursive(file);
            });

            // Cancel needs no work, because the alert closes itself when either button is pressed.
            alert.SetNegativeButton(GetString(Resource.String.TALTAREX_CANCEL), (senderAlert, args) =>
            {

            });

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        private void MCleanCacheButton_Click(object sender, EventArgs e)
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(mActivity);
            alert.SetTitle(GetString(Resource.String.TALTAREX_ALERT));
            alert.SetMessage(GetString(Resource.String.TALTAREX_CLEAN_CACHE));

            alert.SetPositiveButton(GetString(Resource.String.TALTAREX_CLEAR), (senderAlert, args) =>
            {
                // Confirming calls Reset on the same shared settings object that every switch on
                // this page reads and writes.
                Singleton.Instance.AppSetting.Reset();
            });

            alert.SetNegativeButton(GetString(Resource.String.TALTAREX_CANCEL), (senderAlert, args) =>
            {

            });

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        private void MDisplayOrientationSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Written to the shared settings at once; this page has no separate save step.
            Singleton.Instance.AppSetting.IsPitchRollYawDisplay = e.IsChecked;
            mTxtDisplayOrientation.Text = Singleton.Instance.AppSetting.IsPitchRollYawDisplay ? "Pitch/Roll/Yaw" : "Quaternion";
        }

        private void MNormalizeEMGgraph_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            Singleton.Instance.AppSetting.IsNormalizeEMGGraph = e.IsChecked;
            mTxtdisplayNormalize.Text = Singleton.Instance.AppSetting.IsNormalizeEMGGraph ? GetString(Resource.String.TALTAREX_NORMALIZED_EMG) : GetString(Resource.String.TALTAREX_EMG);
        }

        /// <summary>
        /// The settings page shows no plot data, so incoming transform frames are ignored.
        /// </summary>
        public override void InvalidateFragment(TransformData[] data)
        {

        }

        /// <summary>
        /// Depth-first: a directory's children are deleted before the directory itself, because
        /// File.Delete removes a directory only once it is empty. For root/a/b.txt the order is
        /// b.txt, then a, then root.
        /// </summary>
        private void DeleteRecursive(Java.IO.File fileOrDirectory)
        {
            if (fileOrDirectory.IsDirectory)
            {
                foreach (Java.IO.File child in fileOrDirectory.ListFiles())
                {
                    DeleteRecursive(child);
                }
            }

            fileOrDirectory.Delete();
        }
        /// <summary>
        /// Null means no sensor is locked; in the base StartPlot this leads to the no-selection
        /// toast instead of arming.
        /// </summary>
        protected override BTDsConfig LockSensor()
        {
            return null;
        }


        private void MLanguageSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The first ItemSelected event in this fragment's life is swallowed. This keeps the
            // initial selection made in OnCreateView from overwriting the setting or showing the
            // restart toast.
            if (flag == 0)
            {
                flag++;
                return;
            }

            Spinner spinner = (Spinner)sender;

            string language = spinner.GetItemAtPosition((int)e.Position).ToString();

            // Stores the display name, such as "French", which OnCreateView later matches against
            // the locale array. The change applies only after a restart, hence the toast.
            Singleton.Instance.AppSetting.language = language;

            Toast.MakeText(mActivity, GetString(Resource.String.RESTART_TO_APPLY), ToastLength.Long).Show();

        }
    }
}
