/*
 * Edits the settings of one Bluetooth sensor from the shared Singleton sensor list: its sample
 * mode with ACC and GYRO ranges, two GPIO switches, an alias name and whether it is selected. When
 * the view is created, the sensor configuration's sample modes are grouped by the text before
 * their first comma to fill the mode spinner. RefreshUI then puts the stored mode string and GPIO
 * value, or the configuration defaults, into the spinners and switches, and the sensor is
 * identified after pipeline 0 is disarmed if needed. Spinner changes keep mModeKey in the form
 * "mode,ACC:x,GYRO:y". Saving writes that key and the switch-derived GPIO into the configuration
 * and the SensorItem, stores every listed sensor in a JSON file, idles the sensor and raises
 * OnSaveSetting. The MVC and SQC buttons first leave only this sensor selected, keeping the
 * earlier choice in IsPreviousSelected so that RelinkSensor can restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexInterface;
using DataLogger.TaltarexLayout;
using DataLogger.TaltarexSensor;
using DataLogger.Util;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Configurations.Component;
using SolmeLix.Contracts;
using SolmeLix.Pipelines;
using Shpf;

namespace DataLogger.TaltarexFragment
{
    public class SensorFragment : DialogFragment, IMvcFragment
    {
        private bool mRecordFlag;
        static string PACKAGE_NAME;
        private TextView display_value;
        private ImageView checkButton = null;
        private EditText sensorName = null;
        private ImageButton mInfoButton = null;
        /// <summary>
        /// The context passed to the constructor, cast to TopActivity; it serves as the dialog and
        /// adapter context, supplies the FragmentManager and answers IsTaskRunning.
        /// </summary>
        protected TopActivity mActivity { get; set; }
        /// <summary>
        /// Used for identify, idle and the check button's select and deselect; DeselectComponent
        /// and SelectComponent instead go through pipeline 0's TaltarexBtManager.
        /// </summary>
        private ITaltarexBtManager mComponentManager;
        /// <summary>
        /// Raised after every check-button click made while no task is running, whether or not the
        /// select or deselect succeeded.
        /// </summary>
        public EventHandler CheckButtonClickEvent;
        //=====SensorFragment Unified Params======
        private SensorTaltarexBt mComponent;
        /// <summary>
        /// The list entry being edited; saving writes SensorMode, SensorGPIO and AliasName into it.
        /// </summary>
        private SensorItem mSensorItem;
        /// <summary>
        /// Kept in step with the name box by SensorName_TextChanged and copied to AliasName on
        /// save.
        /// </summary>
        private string mAliasName;
        /// <summary>
        /// Position in Singleton.Instance.SensorList; the check state, the starting name and the
        /// check button tag are read from that entry rather than from mSensorItem.
        /// </summary>
        private int SensorIndex;
        //=====SensorFragment Unified Params End======
        //=====Save And Cancel Button======
        private Button mSaveSettingButton = null;
        private Button mCancelSettingButton = null;
        //=====Save And Cancel Button End======
        //=====Spinner in Layout file======
        private Spinner ModeSelectionSpinner = null;//Combine DataDescription and Frequency into one spinKit
        /// <summary>
        /// Maps each base mode, the text before the first comma, to every full sample mode string
        /// that starts with it; for modes "A,ACC:+/-2g" and "A,ACC:+/-4g", key "A" holds both.
        /// </summary>
        private Dictionary<string, List<string>> mModeKeyDict;
        /// <summary>
        /// The mode spinner's adapter is built from this array, so spinner positions are indices
        /// into it.
        /// </summary>
        private string[] mModeArray;
        private Spinner AccSpinner = null;
        private Spinner GyroSpinner = null;
        //=====Spinner in Layout file End======
        //=====Switch and its textView=====
        private Switch mBandwidthSwitch = null;
        private TextView mTxtBandwidth1 = null;
        private TextView mTxtBandwidth2 = null;
        private Switch mRangeSwitch = null;
        private TextView mTxtRange1 = null;
        private TextView mTxtRange2 = null;
        //=====Switch and its textView End =====
        //=====Settings Variable =====
        private string mModeKey;
        /// <summary>
        /// Set only by updateSpinner from a stored key. Picks in the ACC or GYRO spinner change
        /// mModeKey but not these, so a later mode change reselects these values wherever the new
        /// mode offers them.
        /// </summary>
        private string mAccKey;
        private string mGyroKey;
        //=====Settings Variable End =====
        //=====MVC,MIVC,isMVC params=====
        private ImageButton mMVCButton = null;
        private ImageButton mSQCButton = null;
        private TextView mTxtMVCValue = null;
        private Fragment mFragment;
        public bool mMvcFlag { get; set; }
        /// <summary>
        /// Raised after a save, carrying the name box's current text.
        /// </summary>
        public event EventHandler<OnSensorSettingSaveEventArgs> OnSaveSetting;



        /// <summary>
        /// Only stores references; no view exists yet. The context must be a TopActivity or the
        /// cast throws, and the sensor being edited is taken from item.Sensor.
        /// </summary>
        public SensorFragment(Android.App.Fragment fragment, Context con, SensorItem item, ITaltarexBtManager _TaltarexBtManager, int _index)
        {
            mFragment = fragment;
            mComponent = item.Sensor;
            mSensorItem = item;
            mComponentManager = _TaltarexBtManager;
            mActivity = (TopActivity)con;
            SensorIndex = _index;
        }

        public override View OnCreateView(LayoutInflater
            inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.layout_taltarexBt_settings, null);
            checkButton = view.FindViewById<ImageView>(Resource.Id.layout_TaltarexLayout_taltarexBtItemCheckButton);
            sensorName = view.FindViewById<EditText>(Resource.Id.SensorName);

            mInfoButton = view.FindViewById<ImageButton>(Resource.Id.layout_taltarexBt_settings_InfoButton);
            mInfoButton.Click += MInfoButton_Click;

            //=====Spinner in Settings Layout=====
            ModeSelectionSpinner = view.FindViewById<Spinner>(Resource.Id.ModeSelectionSettings);
            // Regex.Split on "," and [0] take the text before the first comma, so a mode with no
            // comma becomes its own key; grouping makes the keys unique, so ToDictionary cannot
            // meet a duplicate.
            mModeKeyDict = (from x in mComponent.Configuration.SampleModes group x by Regex.Split(x, ",")[0] into t select t)
                               .ToDictionary(t => t.Key, t => t.ToList());
            mModeArray = mModeKeyDict.Keys.ToArray();
            var ModeAdapter = new ArrayAdapter<string>(this.Context, Android.Resource.Layout.SimpleSpinnerItem, mModeArray);
            ModeAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            // The handler is attached before the adapter is set, so the spinner's first reported
            // selection and later programmatic ones also run AdjustModeKey and AdjustBandwidth.
            ModeSelectionSpinner.ItemSelected += ModeSelectionSpinner_ItemSelected;
            ModeSelectionSpinner.Adapter = ModeAdapter;

            // These two spinners get adapters only inside AdjustModeKey, which updateSpinner calls
            // before reading them.
            AccSpinner = view.FindViewById<Spinner>(Resource.Id.AccSettings);
            GyroSpinner = view.FindViewById<Spinner>(Resource.Id.GyroSettings);
            //=====Spinner in Settings Layout End=====
            mBandwidthSwitch = view.FindViewById<Switch>(Resource.Id.layout_taltarexBt_settings_bandwidthSwitch);
            mTxtBandwidth1 = view.FindViewById<TextView>(Resource.Id.layout_taltarexBt_settings_bandwidthTxt1);
            mTxtBandwidth2 = view.FindViewById<TextView>(Resource.Id.layout_taltarexBt_settings_bandwidthTxt2);
            mRangeSwitch = view.FindViewById<Switch>(Resource.Id.layout_taltarexBt_settings_rangeSwitch);
            mTxtRange1 = view.FindViewById<TextView>(Resource.Id.layout_taltarexBt_settings_rangeTxt1);
            mTxtRange2 = view.FindViewById<TextView>(Resource.Id.layout_taltarexBt_settings_rangeTxt2);

            mRangeSwitch.CheckedChange += MRangeSwitch_CheckedChange;
            mBandwidthSwitch.CheckedChange += MBandwidthSwitch_CheckedChange;

            mSaveSettingButton = view.FindViewById<Button>(Resource.Id.detialsPage_cancelBtn);
            mCancelSettingButton = view.FindViewById<Button>(Resource.Id.detialsPage_doneBtn);

            mSaveSettingButton.Click += MSaveSettingButton_Click;
            mCancelSettingButton.Click += MCancelSettingButton_Click;

            mTxtMVCValue = view.FindViewById<TextView>(Resource.Id.taltarexBt_MVC_value);
            // Rounds to two decimals before adding the unit, so 1.2345 shows as "1.23mV".
            mTxtMVCValue.Text = Math.Round(mSensorItem.TargetMVC, 2) + "mV";

            mMVCButton = view.FindViewById<ImageButton>(Resource.Id.layout_taltarexBt_settings_MVCButton);
            mSQCButton = view.FindViewById<ImageButton>(Resource.Id.layout_taltarexBt_settings_SQCButton);

            mMVCButton.Click += MMVCButton_Click;
            mSQCButton.Click += MSQCButton_Click;

            //Check Button Image/Event schemes checks
            int tempIndex = SensorIndex;
            // Only an empty list is guarded; for a non-empty list SensorIndex must still be in
            // range.
            if (Singleton.Instance.SensorList.Count > 0)
            {
                if (Singleton.Instance.SensorList[tempIndex].IsSelected == true)
                    checkButton.SetImageResource(Resource.Drawable.taltarex_check_btn_ic_yes);
                else
                    checkButton.SetImageResource(Resource.Drawable.taltarex_check_btn_ic_no);
            }

            //sensor name check
            sensorName.TextChanged += SensorName_TextChanged;
            try
            {
                // Any exception while showing the alias makes the box show the sensor's own
                // SensorName instead.
                sensorName.SetText(Singleton.Instance.SensorList[tempIndex].AliasName, TextView.BufferType.Normal);
            }
            catch (Exception e)
            {
                sensorName.SetText(Singleton.Instance.SensorList[tempIndex].SensorName, TextView.BufferType.Normal);
            }

            // PingSensor is async void and not awaited, so view setup goes on while the pipeline
            // is disarmed and the sensor is identified.
            if (mSensorItem != null) PingSensor(true);

            checkButton.Click += CheckButton_Click;

            // CheckButton_Click parses this tag back as a Guid, so it must be the SensorID's
            // string form.
            checkButton.Tag = Singleton.Instance.SensorList[tempIndex].SensorID.ToString();
            // The MVC and SQC buttons are enabled only for SensorType strings "14" and "18"; every
            // other type disables both.
            switch (mComponent.Properties.SensorType)
            {
                case "14":
                    mMVCButton.Enabled = true;
                    mSQCButton.Enabled = true;

                    break;
                case "18":
                    mMVCButton.Enabled = true;
                    mSQCButton.Enabled = true;

                    break;
                default:
                    mMVCButton.Enabled = false;
                    mSQCButton.Enabled = false;
                    break;
            }


            //Make Changes to the GUI
            RefreshUI();

            return view;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            dialog.SetTitle(Resource.String.SensorSetting);

            return dialog;
        }

        /// <summary>
        /// The saved SensorMode and SensorGPIO take precedence. Without a saved mode, the
        /// configuration's SampleKeyString and GPIO are used, and without a configuration nothing
        /// is restored.
        /// </summary>
        private void RefreshUI()
        {
            if (String.IsNullOrEmpty(mSensorItem.SensorMode))
            {
                if (mComponent.Configuration != null)
                {
                    var config = mComponent.Configuration;
                    updateSpinner(config.SampleKeyString);
                    updateGPIO(config.GPIO, config.SampleKeyString);
                }
            }
            else
            {
                updateSpinner(mSensorItem.SensorMode);
                updateGPIO(mSensorItem.SensorGPIO, mSensorItem.SensorMode);
            }
        }

        /// <summary>
        /// Builds a three-line info list. Any exception, such as a serial that is not hex or a
        /// firmware string shorter than ten characters, shows the error toast instead.
        /// </summary>
        private void MInfoButton_Click(object sender, EventArgs e)
        {
            try
            {
                Android.Support.V7.App.AlertDialog.Builder alertbuilder = new Android.Support.V7.App.AlertDialog.Builder(mActivity);
                alertbuilder.SetIcon(Resource.Drawable.layout_taltarexBt_settings_info_icon);
                alertbuilder.SetTitle(Resource.String.sensorInfoTitle);
                // The serial is read as hex and shown in decimal, for example "1A" shows as 26.
                int d = int.Parse(mSensorItem.SerialNumber, System.Globalization.NumberStyles.HexNumber);
                string serial = this.GetString(Resource.String.sensorSerial) + ": " + d;
                string sensorModel = this.GetString(Resource.String.sensorType) + ": " + mSensorItem.SensorType;
                // Takes the six characters at indices 4 to 9 of the firmware string.
                string firmwareTemp = mSensorItem.FirmwareVersion.Substring(4, 6);
                string firmware = this.GetString(Resource.String.firmwareVersion) + ": " + firmwareTemp;
                var array_adapter = new ArrayAdapter<string>(mActivity, Android.Resource.Layout.SimpleExpandableListItem1);
                array_adapter.Add(serial);
                array_adapter.Add(sensorModel);
                array_adapter.Add(firmware);
                ListView lis = new ListView(mActivity);
                lis.Adapter = array_adapter;
                alertbuilder.SetView(lis);
                alertbuilder.SetCancelable(true)
                    .SetPositiveButton(this.GetString(Resource.String.ok), (a, b) => { alertbuilder.Dispose(); });
                var alert = alertbuilder.Create();
                alert.Show();
            }
            catch (Exception except)
            {
                Toast.MakeText(mActivity, this.GetString(Resource.String.sensorInfoError), ToastLength.Short).Show();
            }
        }


        /// <summary>
        /// Makes this the only selected sensor and puts it in idle before the MVC dialog opens.
        /// Other sensors are restored later through RelinkSensor. A select or release that fails
        /// opens no dialog, as in MSQCButton_Click.
        /// </summary>
        private async void MMVCButton_Click(object sender, EventArgs e)
        {
            try
            {
                await DeselectOtherComponents(mSensorItem);
                // Not awaited, so the idle request may still be under way when the dialog opens.
                PingSensor(false);
                FragmentTransaction mvcTransaction = mActivity.FragmentManager.BeginTransaction();
                TaltarexBTMVCDialog2 fragment = new TaltarexBTMVCDialog2(this, mActivity, mComponent, mSensorItem, mComponentManager);
                // Only the MVC dialog reports a saved value back, which refreshes the MVC label.
                fragment.OnSaveMVC += Mvc_OnSaveMVC;
                fragment.Cancelable = false;
                fragment.Show(mvcTransaction, "TaltarexBT MVC");
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Follows the same select, idle and show sequence as the MVC button, but opens the SQ
        /// dialog and hooks no save callback.
        /// </summary>
        private async void MSQCButton_Click(object sender, EventArgs e)
        {
            try
            {
                await DeselectOtherComponents(mSensorItem);
                PingSensor(false);
                FragmentTransaction mvcTransaction = mActivity.FragmentManager.BeginTransaction();
                TaltarexBTSQDialog fragment = new TaltarexBTSQDialog(this, mActivity, mComponent, mComponentManager, mSensorItem);
                fragment.Cancelable = false;
                fragment.Show(mvcTransaction, "TaltarexBT SQC");
            }
            catch (Exception exc)
            {
            }

        }

        void Mvc_OnSaveMVC(object sender, OnMVCSaveEventArgs e)
        {
            // Same two-decimal "mV" format as the initial label set in OnCreateView.
            mTxtMVCValue.Text = Math.Round(e.SensorSetting.TargetMVC, 2) + "mV";
        }

        /// <summary>
        /// Takes a full mode key, for example "RMS,ACC:+/-4g,GYRO:+/-500dps": "RMS" picks the base
        /// mode, and "+/-4g" and "+/-500dps" become mAccKey and mGyroKey. An "EMG, 1KHz" key splits
        /// back to "EMG".
        /// </summary>
        private void updateSpinner(string key)
        {
            var chargeKey = Regex.Split(key, ",")[0];
            // Must run before the ACC and GYRO adapters are read below. On the first call mAccKey
            // and mGyroKey are still null, so mModeKey gets the defaults here; the stored ranges
            // selected below reach mModeKey only when the spinners' handlers call AssembleModeKey.
            AdjustModeKey(chargeKey);
            int index = Array.IndexOf(mModeArray, chargeKey);
            ModeSelectionSpinner.SetSelection(index);

            mAccKey = ReadKeyString(key, "ACC");
            mGyroKey = ReadKeyString(key, "GYRO");
            if (mAccKey != null)
            {
                int iSensorGPIO = ((ArrayAdapter)AccSpinner.Adapter).GetPosition(mAccKey);
                int currentSelection = AccSpinner.SelectedItemPosition;
                AccSpinner.SetSelection(iSensorGPIO, true);
                Console.WriteLine("ACC Selection:{0}", iSensorGPIO);
            }
            if (mGyroKey != null)
            {
                int iSensorGPIO = ((ArrayAdapter)GyroSpinner.Adapter).GetPosition(mGyroKey);
                GyroSpinner.SetSelection(iSensorGPIO, true);
            }
        }

        /// <summary>
        /// Fires on user picks and on programmatic SetSelection. The base mode text drives both the
        /// ACC/GYRO spinner rebuild and the bandwidth switch state.
        /// </summary>
        private void ModeSelectionSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            //current item
            string toast = spinner.GetItemAtPosition(e.Position).ToString();
            string pos = e.Position.ToString();
            int curSelection = spinner.SelectedItemPosition;
            Console.WriteLine("select position:{0}", e.Position);
            Console.WriteLine("Current select position:{0}", curSelection);
            //Change gpio based by selected mode
            AdjustModeKey(toast);
            AdjustBandwidth(toast);
        }

        /// <summary>
        /// Only modes whose text contains "RMS" in any case let the bandwidth switch be used. Any
        /// other mode locks it checked, which GetGPIOBySwitch turns into bandwidth bit 0, so "EMG"
        /// can only save GPIO 0 or 2.
        /// </summary>
        private void AdjustBandwidth(string key)
        {
            if (key.IndexOf("RMS", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                mBandwidthSwitch.Enabled = true;
                mBandwidthSwitch.Clickable = true;
            }
            else
            {
                mBandwidthSwitch.Enabled = false;
                mBandwidthSwitch.Clickable = false;
                mBandwidthSwitch.Checked = true;
            }
            // Recolors the labels directly, because setting Checked to the value it already has
            // raises no CheckedChange.
            UpdateGpioTextView(mBandwidthSwitch.Checked, mRangeSwitch.Checked);
        }

        /// <summary>
        /// Rebuilds the ACC and GYRO spinners for the chosen base mode and starts a new mModeKey
        /// from it. The key must exist in mModeKeyDict, or this throws. A stored mAccKey or
        /// mGyroKey is kept; when it is null or this mode does not offer it, the defaults +/-2g and
        /// +/-250dps are used.
        /// </summary>
        private void AdjustModeKey(string key)
        {
            Console.WriteLine("Adjust Mode Key");
            if (mModeKeyDict.ContainsKey(key))
            {
                // Collects the distinct ACC and GYRO values offered across every full mode in this
                // group, in first-seen order.
                var accKeyList = GetKeyArrays(mModeKeyDict[key], "ACC");
                var gyroKeyList = GetKeyArrays(mModeKeyDict[key], "GYRO");
                mModeKey = key;
                // Matches the ", 1KHz" suffix that AssembleModeKey adds for EMG, so both paths
                // produce the same key.
                if (string.Equals(mModeKey, "EMG", StringComparison.OrdinalIgnoreCase))
                {
                    mModeKey += ", 1KHz";
                }
                //Handle Acc and Gyro Spinner
                if ((accKeyList == null) | (accKeyList.Length == 0))//if no acc data at all, disable it.
                {
                    AccSpinner.Enabled = false;
                    AccSpinner.Clickable = false;
                }
                else//if acc is available, enable it.
                {
                    AccSpinner.Enabled = true;
                    AccSpinner.Clickable = true;
                    // Removing before adding keeps exactly one handler attached, however many
                    // times the mode changes.
                    AccSpinner.ItemSelected -= AccSpinner_ItemSelected;
                    AccSpinner.ItemSelected += AccSpinner_ItemSelected;
                    var AccAdapter = new ArrayAdapter(mActivity, Android.Resource.Layout.SimpleSpinnerItem, accKeyList);
                    AccAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    AccSpinner.Adapter = AccAdapter;
                    //see if the Acc is previously set, if has restore it.
                    if (mAccKey != null && AccAdapter.GetPosition(mAccKey) >= 0)
                    {
                        int accIndex = AccAdapter.GetPosition(mAccKey);
                        AccSpinner.SetSelection(accIndex);
                        mModeKey += ",ACC:" + mAccKey;
                    }
                    else //else set it with default.
                    {
                        int accIndex = AccAdapter.GetPosition("+/-2g");
                        AccSpinner.SetSelection(accIndex);
                        mModeKey += ",ACC:+/-2g";
                    }
                }

                // A mode with no GYRO values disables the spinner and leaves the GYRO segment out
                // of mModeKey.
                if ((gyroKeyList == null) | (gyroKeyList.Length == 0))//if no gyro data at all, disable it.
                {
                    GyroSpinner.Enabled = false;
                    GyroSpinner.Clickable = false;
                }
                else//if gyro is available, enable it.
                {
                    GyroSpinner.Enabled = true;
                    GyroSpinner.Clickable = true;
                    // Same single-subscription step as for the ACC spinner.
                    GyroSpinner.ItemSelected -= GyroSpinner_ItemSelected;
                    GyroSpinner.ItemSelected += GyroSpinner_ItemSelected;
                    var GyroAdapter = new ArrayAdapter(mActivity, Android.Resource.Layout.SimpleSpinnerItem, gyroKeyList);
                    GyroAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    GyroSpinner.Adapter = GyroAdapter;
                    if (mGyroKey != null && GyroAdapter.GetPosition(mGyroKey) >= 0)
                    {
                        int gyroIndex = GyroAdapter.GetPosition(mGyroKey);
                        GyroSpinner.SetSelection(gyroIndex);
                        mModeKey += ",GYRO:" + mGyroKey;
                    }
                    else
                    {
                        int gyroIndex = GyroAdapter.GetPosition("+/-250dps");
                        GyroSpinner.SetSelection(gyroIndex);
                        mModeKey += ",GYRO:+/-250dps";
                    }
                }
            }
            else
            {
                throw new Exception("Wrong Mode");
            }
            Console.WriteLine("Mode key:{0}", mModeKey);
        }

        private void GyroSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Rebuilds the key from all three spinners' current items, not only the one that
            // changed.
            Spinner spinner = (Spinner)sender;

            //current item
            string toast = spinner.GetItemAtPosition(e.Position).ToString();
            AssembleModeKey(ModeSelectionSpinner.SelectedItem.ToString(), AccSpinner.SelectedItem.ToString(), GyroSpinner.SelectedItem.ToString());
        }

        private void AccSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            //current item
            string toast = spinner.GetItemAtPosition(e.Position).ToString();
            AssembleModeKey(ModeSelectionSpinner.SelectedItem.ToString(), AccSpinner.SelectedItem.ToString(), GyroSpinner.SelectedItem.ToString());
        }

        /// <summary>
        /// Rebuilds the whole key from the three spinners each time one of them changes. The result
        /// has the form "mode,ACC:x,GYRO:y", base mode EMG reading "EMG, 1KHz" as in AdjustModeKey.
        /// </summary>
        private void AssembleModeKey(string mode, string acc, string gyro)
        {
            mModeKey = mode + (string.Equals(mode, "EMG", StringComparison.OrdinalIgnoreCase) ? ", 1KHz" : "") + ",ACC:" + acc + ",GYRO:" + gyro;
            Console.WriteLine("Mode key:{0}", mModeKey);
        }

        /// <summary>
        /// Being async void, callers cannot await it. true disarms pipeline 0 if it is Armed or
        /// Running, then identifies this sensor; false asks the manager to idle it.
        /// </summary>
        private async void PingSensor(bool toPing)
        {
            if (toPing)
            {
                if ((PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed) ||
                    (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Running))
                {
                    await PipelineController.Instance.PipelineIds[0].DisarmPipeline();
                }
                await IdentifyComponent(mSensorItem);
            }
            else
            {
                if (!toPing)
                {
                    await mComponentManager.IdleComponentAsync(mSensorItem.Sensor);
                }
            }
        }

        private void SensorName_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // An empty or whitespace-only name clears the alias on save, so the sensor's own name is used.
            if (String.IsNullOrEmpty(e.Text.ToString()) || String.IsNullOrWhiteSpace(e.Text.ToString()))
                mAliasName = null;
            else
                mAliasName = e.Text.ToString();
        }

        /// <summary>
        /// The configuration is updated before the SensorItem and the JSON file, and the sensor is
        /// idled, the event raised and the dialog dismissed last. A null mModeKey throws out of the
        /// click handler before anything is written.
        /// </summary>
        private void MSaveSettingButton_Click(object sender, EventArgs e)
        {
            if (mModeKey != null)
            {
                mComponent.Configuration.SelectSampleMode(mModeKey);
                // Switch states map back to a GPIO value; bandwidth checked with range unchecked
                // gives 2.
                int gpio = GetGPIOBySwitch();
                mSensorItem.SensorGPIO = gpio;
                mComponent.Configuration.SetGPIO(gpio);
            }
            else
            {
                throw new Exception("Inappropriate Mode");
            }
            mSensorItem.SensorMode = mModeKey;
            // A null alias means the sensor's own name is used.
            mSensorItem.AliasName = mAliasName;
            SaveSetting();
            PingSensor(false);
            // Sends the raw box text even when it is blank and mAliasName is null.
            var eventStart = new OnSensorSettingSaveEventArgs(sensorName.Text);
            OnSaveSetting?.Invoke(this, eventStart);
            Dismiss();  //close settings window
        }

        /// <summary>
        /// Discards every edit held in the fields and only idles the sensor before closing.
        /// </summary>
        private void MCancelSettingButton_Click(object sender, EventArgs e)
        {
            PingSensor(false);
            Dismiss();
        }

        /// <summary>
        /// Writes a SensorSetting for every entry in SensorList, not only this sensor, replacing or
        /// adding by SensorID. It then stamps LastUpdateTime and writes DataLoggerSetting.json in
        /// the app's files directory. A null AppSetting throws before anything is written.
        /// </summary>
        public void SaveSetting()
        {
            AppSettingWritter writer = new AppSettingWritter(
                System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "DataLoggerSetting.json"));
            if (Singleton.Instance.AppSetting == null)
            {
                throw new Exception("Invalid app setting");
            }
            else
            {
                foreach (SensorItem item in Singleton.Instance.SensorList)
                {
                    if (Singleton.Instance.AppSetting._SensorItemDictionary.ContainsKey(item.SensorID))
                    {
                        Singleton.Instance.AppSetting._SensorItemDictionary[item.SensorID] = new SensorSetting(item);
                    }
                    else
                    {
                        Singleton.Instance.AppSetting._SensorItemDictionary.Add(item.SensorID, new SensorSetting(item));
                    }
                }
            }
            Singleton.Instance.AppSetting.LastUpdateTime = DateTime.Now;
            writer.SaveSetting(Singleton.Instance.AppSetting);
            writer.Close();
        }

        /// <summary>
        /// While a task is running this only shows a toast and raises no event. Otherwise pipeline
        /// 0 is disarmed if Armed or Running, and the sensor is deselected or selected depending on
        /// its current IsSelected.
        /// </summary>
        private async void CheckButton_Click(object sender, EventArgs e)
        {
            Console.WriteLine("check button clicked");
            var tempImageButton = sender as ImageView;
            // The tag must parse as a Guid or this throws.
            var tempButtonTag = new Guid(tempImageButton.Tag.ToString());
            int tempIndex = this.SensorIndex;
            SensorTaltarexBt tmpSensor = Singleton.Instance.SensorList[tempIndex].Sensor;
            if (mActivity.IsTaskRunning)
            {
                Toast.MakeText(Android.App.Application.Context, mActivity.GetString(Resource.String.still_task_running), ToastLength.Long).Show();
            }
            else
            {
                if ((PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed) ||
                    (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Running))
                {
                    await PipelineController.Instance.PipelineIds[0].DisarmPipeline();
                }
                if (Singleton.Instance.SensorList[tempIndex].IsSelected == true)
                {
                    bool bresult = await mComponentManager.DeselectComponentAsync(tmpSensor);
                    // IsSelected and the icon change only when the manager reports success; a
                    // failed call leaves both as they were.
                    if (bresult == true)
                    {
                        checkButton.SetImageResource(Resource.Drawable.taltarex_check_btn_ic_no);
                        Singleton.Instance.SensorList[tempIndex].IsSelected = !Singleton.Instance.SensorList[tempIndex].IsSelected;
                    }
                }
                else
                {
                    bool bresult = await mComponentManager.SelectComponentAsync(tmpSensor);
                    if (bresult == true)
                    {
                        checkButton.SetImageResource(Resource.Drawable.taltarex_check_btn_ic_yes);
                        Singleton.Instance.SensorList[tempIndex].IsSelected = !Singleton.Instance.SensorList[tempIndex].IsSelected;
                    }
                }
                CheckButtonClickEvent?.Invoke(this, e); //Trigger event

            }
        }

        /// <summary>
        /// Awaited by PingSensor(true) after any disarm.
        /// </summary>
        public async Task<bool> IdentifyComponent(SensorItem si)
        {
            return await mComponentManager.IdentifyComponentAsync(si.Sensor);
        }

        /// <summary>
        /// Checked highlights the second bandwidth label in taltarex_blue, unchecked highlights the
        /// first, the same scheme UpdateGpioTextView applies.
        /// </summary>
        private void MBandwidthSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                mTxtBandwidth1.SetTextColor(Color.Black);
                mTxtBandwidth1.SetBackgroundColor(Color.Transparent);
                mTxtBandwidth2.SetTextColor(Color.White);
                mTxtBandwidth2.SetBackgroundColor(this.Resources.GetColor(Resource.Color.taltarex_blue));
            }
            else
            {
                mTxtBandwidth2.SetTextColor(Color.Black);
                mTxtBandwidth2.SetBackgroundColor(Color.Transparent);
                mTxtBandwidth1.SetTextColor(Color.White);
                mTxtBandwidth1.SetBackgroundColor(this.Resources.GetColor(Resource.Color.taltarex_blue));
            }
        }

        /// <summary>
        /// Same highlight scheme as the bandwidth switch, applied to the range labels.
        /// </summary>
        private void MRangeSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                mTxtRange1.SetTextColor(Color.Black);
                mTxtRange1.SetBackgroundColor(Color.Transparent);
                mTxtRange2.SetTextColor(Color.White);
                mTxtRange2.SetBackgroundColor(this.Resources.GetColor(Resource.Color.taltarex_blue));
            }
            else
            {
                mTxtRange2.SetTextColor(Color.Black);
                mTxtRange2.SetBackgroundColor(Color.Transparent);
                mTxtRange1.SetTextColor(Color.White);
                mTxtRange1.SetBackgroundColor(this.Resources.GetColor(Resource.Color.taltarex_blue));
            }
        }

        /// <summary>
        /// Splits on commas and returns the text after the first colon of the last segment
        /// containing key in any case, or null if none does. "RMS,ACC:+/-4g" with "ACC" gives
        /// "+/-4g". A matching segment with no colon makes [1] throw IndexOutOfRangeException.
        /// </summary>
        public string ReadKeyString(string input, string key)
        {
            string readString = null;
            foreach (var a in Regex.Split(input, ","))
            {
                if (a.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    readString = Regex.Split(a, ":")[1];
                }
            }
            return readString;
        }

        /// <summary>
        /// Sets both label pairs straight from the two flags. true highlights label 2 and false
        /// highlights label 1, matching the CheckedChange handlers.
        /// </summary>
        private void UpdateGpioTextView(bool bandwidth, bool range)
        {
            mTxtRange1.SetTextColor(range ? Color.Black : Color.White);
            mTxtRange1.SetBackgroundColor(range ? Color.Transparent : this.Resources.GetColor(Resource.Color.taltarex_blue));
            mTxtRange2.SetTextColor(range ? Color.White : Color.Black);
            mTxtRange2.SetBackgroundColor(range ? this.Resources.GetColor(Resource.Color.taltarex_blue) : Color.Transparent);

            mTxtBandwidth1.SetTextColor(bandwidth ? Color.Black : Color.White);
            mTxtBandwidth1.SetBackgroundColor(bandwidth ? Color.Transparent : this.Resources.GetColor(Resource.Color.taltarex_blue));
            mTxtBandwidth2.SetTextColor(bandwidth ? Color.White : Color.Black);
            mTxtBandwidth2.SetBackgroundColor(bandwidth ? this.Resources.GetColor(Resource.Color.taltarex_blue) : Color.Transparent);
        }

        /// <summary>
        /// Bit 0 of gp is bandwidth, where 1 means the switch is unchecked, and bit 1 is range,
        /// likewise. Values outside 0 to 3 leave both switches as they are.
        /// </summary>
        private void updateGPIO(int gp, string key)
        {
            switch (gp)
            {
                case 0: //0b00 = lo bw, lo range
                    mBandwidthSwitch.Checked = true;
                    mRangeSwitch.Checked = true;
                    break;
                case 1: //0b01 = hi bw, lo range
                    mBandwidthSwitch.Checked = false;
                    mRangeSwitch.Checked = true;
                    break;
                case 2: //0b10 = lo bw, hi range
                    mBandwidthSwitch.Checked = true;
                    mRangeSwitch.Checked = false;
                    break;
                case 3: //0b11 = hi bw, hi range
                    mBandwidthSwitch.Checked = false;
                    mRangeSwitch.Checked = false;
                    break;
                default:
                    break;
            }
            // Same RMS rule as AdjustBandwidth. Here it can override the stored bit: a stored 3
            // under a non-RMS mode shows as 2 and saves as 2.
            if (key.IndexOf("RMS", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                mBandwidthSwitch.Enabled = true;
                mBandwidthSwitch.Clickable = true;
            }
            else
            {
                mBandwidthSwitch.Enabled = false;
                mBandwidthSwitch.Clickable = false;
                mBandwidthSwitch.Checked = true;
            }
            UpdateGpioTextView(mBandwidthSwitch.Checked, mRangeSwitch.Checked);
        }

        /// <summary>
        /// For ["A,ACC:x", "A,ACC:y", "A,ACC:x", "A"] with "ACC" this gives ["x", "y"]: strings
        /// without the key drop out and duplicates keep their first position.
        /// </summary>
        public string[] GetKeyArrays(List<string> inputList, string key)
        {
            return inputList.Select(x => ReadKeyString(x, key)).Where(y => y != null).ToList().Distinct().ToArray();
        }

        /// <summary>
        /// The inverse of updateGPIO's mapping; the four branches cover every combination of the
        /// two switches.
        /// </summary>
        private int GetGPIOBySwitch()
        {
            if (mBandwidthSwitch.Checked && mRangeSwitch.Checked)
                return 0;
            else if (!mBandwidthSwitch.Checked && mRangeSwitch.Checked)
                return 1;
            else if (mBandwidthSwitch.Checked && !mRangeSwitch.Checked)
                return 2;
            else if (!mBandwidthSwitch.Checked && !mRangeSwitch.Checked)
                return 3;
            else
                throw new Exception("fatal error");
        }

        /// <summary>
        /// Records IsPreviousSelected for every entry, then deselects all others and selects this
        /// one through pipeline 0's manager. The first failed call throws and stops the loop,
        /// leaving earlier entries changed. If the item is not in the list, index is -1 and every
        /// selected entry is deselected.
        /// </summary>
        private async Task DeselectOtherComponents(SensorItem thisSensoritem)
        {
            int index = Singleton.Instance.SensorList.FindIndex(x => x.SensorID == thisSensoritem.SensorID);
            for (int i = 0; i < Singleton.Instance.SensorList.Count; i++)
            {
                if (i != index)
                {
                    Singleton.Instance.SensorList[i].IsPreviousSelected = Singleton.Instance.SensorList[i].IsSelected;
                    if (Singleton.Instance.SensorList[i].IsSelected == true)
                    {
                        bool bresult = await DeselectComponent(Singleton.Instance.SensorList[i]);
                        // IsSelected follows the result, so it stays true when the deselect fails.
                        Singleton.Instance.SensorList[i].IsSelected = !bresult;
                        if (bresult == false)
                            throw new Exception("crazy exception");
                    }
                }
                else
                {
                    Singleton.Instance.SensorList[i].IsPreviousSelected = Singleton.Instance.SensorList[i].IsSelected;
                    if (Singleton.Instance.SensorList[i].IsSelected == false)
                    {
                        bool bresult = await SelectComponent(Singleton.Instance.SensorList[i]);
                        Singleton.Instance.SensorList[i].IsSelected = bresult;
                        if (bresult == false)
                            throw new Exception("crazy exception");
                    }
                }
            }
        }

        /// <summary>
        /// Moves each entry back toward its IsPreviousSelected state, setting IsSelected from each
        /// call's result. A failed call does not stop the loop, and being async void, callers
        /// cannot wait for it.
        /// </summary>
        public async void RelinkSensor()
        {
            var temp = Singleton.Instance.SensorList;
            foreach (SensorItem item in temp)
            {
                if (item.IsPreviousSelected == true)
                {
                    if (item.IsSelected == false)
                    {
                        bool bresult = await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.SelectComponentAsync(item.Sensor);
                        item.IsSelected = bresult;
                    }
                }
                else
                {
                    if (item.IsSelected == true)
                    {
                        bool bresult = await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.DeselectComponentAsync(item.Sensor);
                        item.IsSelected = !bresult;
                    }
                }
            }
        }

        /// <summary>
        /// Goes through pipeline 0's manager rather than mComponentManager; DeselectOtherComponents
        /// and RelinkSensor depend on these two helpers or the same manager.
        /// </summary>
        public async Task<bool> DeselectComponent(SensorItem si)
        {
            return await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.DeselectComponentAsync(si.Sensor);
        }

        public async Task<bool> SelectComponent(SensorItem si)
        {
            return await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.SelectComponentAsync(si.Sensor);
        }
    }
}
