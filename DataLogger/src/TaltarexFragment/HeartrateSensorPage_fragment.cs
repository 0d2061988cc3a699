/*
 * Runs an Android page that scans for a Bluetooth Low Energy heart-rate strap, connects to it and
 * shows its live beats per minute. The scan button calls InitializeCallBacks and then
 * StartScanning. Each scan result goes to processDeviceDiscovered, which parses the advertisement,
 * accepts the first name that matches, stops the scan and opens a GATT connection. BleGattCallBack
 * then discovers services, reads the battery level, discovers again and turns on heart-rate
 * notifications. Each notification is parsed into a BPMEventArgs and passed to RaiseEvent, which
 * updates the screen and raises BeatsPerMinute. The page and the GATT callback share the
 * heartRateSensors list behind the ListView, along with the global singleton's connected flag and
 * device; the release button tears the connection down and restores the placeholder row.
 */
using System;
using Android.App;
using Android.OS;
using DataLogger.TaltarexEvent;
using SolmeLix.Events;
using SolmeLix.Transforms;
using System.Linq;
using System.Collections.Generic;
using DataLogger.HeartRateSensor;
using Android.Bluetooth;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using System.Text;
using Android.Bluetooth.LE;
using Java.Util;
using Android;
using Android.Util;
using Android.Graphics;
using Android.Media;
using static DataLogger.HeartRateSensor.Polar;
using Android.Support.V4.Content;
using Android.Content.PM;
using Android.Views;
using Android.Runtime;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexInterface;
using Android.Support.V4.Widget;

namespace DataLogger.TaltarexFragment
{
    /// <summary>
    /// OnAttach casts the host to TopActivity, so attaching this fragment to any other activity
    /// throws InvalidCastException. Of the events declared here, the shown code raises only
    /// ShowFragment and BeatsPerMinute.
    /// </summary>
    public class HeartrateSensorPage_fragment : Android.App.Fragment, IMajorFragment
    {
        private static readonly int REQUEST_BLUETOOTH = 1001;
        DataLogger.TaltarexActivity.TopActivity mActivity = null;
        /// <summary>
        /// These are standard Bluetooth GATT identifiers. HR_SERVICE and HR_MEASUREMENT locate the
        /// heart-rate characteristic, and DESCRIPTOR_CCC is the descriptor written to turn
        /// notifications on. BATTERY_SERVICE and BATTERY_LEVEL locate the one-byte level that is
        /// read before notifications start.
        /// </summary>
        public static UUID HR_MEASUREMENT = UUID.FromString("00002a37-0000-1000-8000-00805f9b34fb");
        public static UUID HR_SERVICE = UUID.FromString("0000180D-0000-1000-8000-00805f9b34fb");
        string PACKAGE_NAME;
        public static UUID DESCRIPTOR_CCC = Java.Util.UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
        private static UUID BATTERY_SERVICE = UUID.FromString("0000180F-0000-1000-8000-00805f9b34fb");
        private static UUID BATTERY_LEVEL = UUID.FromString("00002a19-0000-1000-8000-00805f9b34fb");
        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        public event EventHandler<OnHideFragmentEventArgs> HideFragment;

        SwipeRefreshLayout _swipeRefresh;

        #region OAUTH_REQ_CONSTANTS
        private const int REQUEST_OAUTH = 1;
        private const string AUTH_PENDING = "auth_state_pending";

        /// <summary>
        /// Stored in the instance-state bundle under AUTH_PENDING and read back in OnCreate, so its
        /// value survives the fragment being recreated.
        /// </summary>
        private bool authInProgress = false;
        #endregion 

        public string MajorFragmentTag
        {
            get { return this.Tag; }
        }

        #region mime56_proj_decs
        Button scanButton, releaseButton;
        string[] hr_sensor_list;
        TextView bpm_text;
        #endregion
        int count;

        #region IOPT_project_decs
        BluetoothAdapter bluetoothAdapter;
        BluetoothManager btManager;
        BleScanCallBack scan_call_back;
        BleGattCallBack bluetoothGattCallback;
        #endregion

        ProgressBar _progressWorking;
        ListView myList;
        List<HRSensor_Properties> heartRateSensors;
        MyCustomListAdapter _adapter;

        /// <summary>
        /// Stays 0 until the first reading after a connect, a hide or a release, then becomes 1 and
        /// stays there. Only the value 0 matters: it makes RaiseEvent run the one-time
        /// connected-state setup.
        /// </summary>
        int track = 0;
        LinearLayout graphics_layout;
        TextView bpm_figure;
        ImageView heart;
        /// <summary>
        /// Assigned only in processDeviceDiscovered from ConnectGatt; ReleaseButton_Click
        /// disconnects and closes it.
        /// </summary>
        BluetoothGatt mBluetoothGatt;
        BPMEventArgs value1;
        #region Overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The bundle is null on first creation, so the pending flag is restored only when the
            // fragment is being recreated.
            if (savedInstanceState != null)
            {
                authInProgress = savedInstanceState.GetBoolean(AUTH_PENDING);
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutBoolean(AUTH_PENDING, authInProgress);
        }


        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            this.mActivity = (TopActivity)activity;
            this.mActivity.ScanComplete += new EventHandler<OnSensorScanCompleteEventArgs>(MActivity_ScanComplete);
            PACKAGE_NAME = mActivity.PackageName;
            mActivity.ComponentLost += new EventHandler<ComponentLostEventArgs>(MActivity_ComponentLost);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // With a null root, the layout parameters on the XML root are not resolved against
            // container, and the view is not attached here.
            View view_ = inflater.Inflate(Resource.Layout.HeartratePage, null);

            _progressWorking = view_.FindViewById<ProgressBar>(Resource.Id.progressBar1);
            _progressWorking.Visibility = ViewStates.Gone;

            scanButton = view_.FindViewById<Button>(Resource.Id.btnScan);
            scanButton.Click += ScanButton_Click;

            releaseButton = view_.FindViewById<Button>(Resource.Id.btnReleaseHeartSensor);
            releaseButton.Click += ReleaseButton_Click;
            releaseButton.Enabled = false;

            graphics_layout = view_.FindViewById<LinearLayout>(Resource.Id.graphics_layout);
            bpm_figure = view_.FindViewById<TextView>(Resource.Id.bpm_figure);
            heart = view_.FindViewById<ImageView>(Resource.Id.heart);

            // The connected flag lives in the global singleton, so a view recreated while a strap
            // is still connected keeps the BPM area visible. Otherwise the area starts Invisible,
            // which hides it but keeps its layout space, unlike Gone.
            if (!TaltarexGlobal.Singleton.Instance.IsHeartrateSensorConnected)
            {
                graphics_layout.Visibility = ViewStates.Invisible;
            }

            myList = view_.FindViewById<ListView>(Resource.Id.BaseListView);            

            // The list starts with one placeholder row that has a title and an image but no
            // status, so the sensor slot shows before any scan. Later code always reads and writes
            // this row as element 0.
            heartRateSensors = new List<HRSensor_Properties>();
            HRSensor_Properties sensor = new HRSensor_Properties()
            {
                Name = mActivity.GetString(Resource.String.hr_sensor_title),
                SensorImage = Resource.Drawable.theherosensor

            };
            heartRateSensors.Add(sensor);

            _adapter = new MyCustomListAdapter(mActivity, heartRateSensors);
            myList.Adapter = _adapter;

            return view_;
        }

        #endregion

        #region MyMethods    
        public override void OnHiddenChanged(bool hidden)
        {
            // Showing the page restores the action-bar title and raises ShowFragment. Hiding it
            // only resets track, so the first reading after the page comes back rebuilds the
            // connected UI.
            if (hidden == false)
            {
                mActivity.SupportActionBar.SetTitle(Resource.String.hr_sensor_title);
                ShowFragment?.Invoke(this, new OnShowFragmentEventArgs(this));
            }
            else
            {
                track = 0;
            }
        }

        private void ScanButton_Click(object sender, EventArgs e)
        {
            // Acts as a toggle. A start rebuilds the manager, the adapter and both callback
            // objects before scanning, and a stop only ends the scan. The scan is not stopped
            // automatically when a device is found, so isScanning stays true after a match.
            if (isScanning == false)
            {
                hr_sensor_list = new string[100];
                count = 0;
                btManager =
                    (BluetoothManager)mActivity.GetSystemService(Android.Content.Context.BluetoothService);
                bluetoothAdapter = btManager.Adapter;

                // The callbacks must exist before StartScanning, which only shows a toast if
                // scan_call_back is null.
                InitializeCallBacks();

                StartScanning();
                isScanning = true;
                scanButton.SetText("Stop Scan", TextView.BufferType.Normal);
            }

            else
            {
                StopScanning();
                isScanning = false;
            }
        }

        private void InitializeCallBacks()
        {
            // BleScanCallBack calls DeviceFound without a null check, so the delegate has to be
            // set before scanning starts. The GATT callback gets this same scan callback so it can
            // stop the scan when the link drops.
            scan_call_back = new BleScanCallBack(Context);
            scan_call_back.DeviceFound = (scan_parameters) =>
            {
                processDeviceDiscovered(scan_parameters);
            };

            bluetoothGattCallback = new BleGattCallBack(bluetoothAdapter, scan_call_back, heartRateSensors, myList);
            // These delegates are called from the Bluetooth callback thread. That is why the page
            // methods they reach post their view changes through RunOnUiThread.
            bluetoothGattCallback.DatapointValue = (value) =>
            {
                RaiseEvent(value);
            };

            bluetoothGattCallback.ErrorConnecting = () =>
            {
                ErrorConnectingToDevice();
            };
        }

        private void ErrorConnectingToDevice()
        {
            // The scan is stopped first, so a failed attempt no longer reports devices. Any
            // exception from the status update below is swallowed, so it never propagates back
            // into the GATT callback.
            bluetoothAdapter.BluetoothLeScanner.StopScan(scan_call_back);
            try
            {
                heartRateSensors[0].Status = "Status: Connection Failed";
                myList.RefreshDrawableState();
                // The "Connection Failed" status reaches the screen only through this new adapter,
                // which is attached on the UI thread; the toast is posted as a separate UI action.
                _adapter = new MyCustomListAdapter(mActivity, heartRateSensors);
                mActivity.RunOnUiThread(new Action(() =>
                {
                    this.myList.Adapter = _adapter;
                }));

                mActivity.RunOnUiThread(new Action(() =>
                {
                    Toast.MakeText(mActivity, "Error connecting! Try again.", ToastLength.Long).Show();
                }));
            }
            catch { }

        }

        private void processDeviceDiscovered(ScanResult scan_parameters)
        {
            BluetoothDevice device = scan_parameters.Device;
            var rssi = scan_parameters.Rssi;

            // If a record is malformed, the map holds only what was parsed before the fault. When
            // the name entry is missing, this result is simply ignored and scanning carries on.
            Dictionary<AD_TYPE, byte[]> response_dict = advertisementBytes2Map(scan_parameters.ScanRecord.GetBytes());

            if (response_dict.ContainsKey(AD_TYPE.GAP_ADTYPE_LOCAL_NAME_COMPLETE))
            {
                byte[] name_byte_array = response_dict[AD_TYPE.GAP_ADTYPE_LOCAL_NAME_COMPLETE];
                string sensorName = System.Text.Encoding.Default.GetString(name_byte_array);

                // A name is accepted only if it starts with the expected prefix and has at least
                // three space-separated words, and its last word is taken as the sensor id. For
                // example, a three-word name splits into 3 parts and its third word is logged,
                // while a two-word name gives 2 parts and is skipped.
                if (sensorName.StartsWith("Polar "))
                {

                    var split_name = sensorName.Split(' ');
                    if (split_name.Length > 2)
                    {
                        var hr_sensor_id = split_name[split_name.Length - 1];

                        Android.Util.Log.Debug("HEARTRATE SENSOR", hr_sensor_id);

                        //stop scanning, try to connect to the sensor
                        bluetoothAdapter.BluetoothLeScanner.StopScan(scan_call_back);
                        _progressWorking.Visibility = ViewStates.Gone;

                        // The first matching device ends the search. It is stored globally, and
                        // the list is cut down to this one row showing "Connecting...".
                        DataLogger.TaltarexGlobal.Singleton.Instance.HeartRateSensor = device;

                        HRSensor_Properties sensor_added = new HRSensor_Properties()
                        {
                            Name = sensorName,
                            Status = "Status: Connecting...",
                            SensorImage = Resource.Drawable.theherosensor
                        };

                        // Clear and Add reuse the list instance that was handed to
                        // BleGattCallBack, so the page and the callback keep sharing one list.
                        heartRateSensors.Clear();
                        heartRateSensors.Add(sensor_added);
                        _adapter = new MyCustomListAdapter(mActivity, heartRateSensors);

                        myList.Adapter = _adapter;
                        bluetoothAdapter.CancelDiscovery();

                        // With autoConnect set to false, the connection is attempted directly
                        // instead of waiting for the device to appear, and LE transport is forced.
                        // The outcome arrives in BleGattCallBack.OnConnectionStateChange.
                        mBluetoothGatt = device.ConnectGatt(mActivity, false, bluetoothGattCallback, Android.Bluetooth.BluetoothTransports.Le);

                    }

                }
            }
        }

        private void RaiseEvent(BPMEventArgs value)
        {
            // Only the first reading after a reset fills in the status and the battery text, using
            // the level cached by the earlier battery read; for example, a level of 85 gives
            // "Battery: 85%".
            if(track==0)
            {
                track++;
                heartRateSensors[0].Status = "Status: Connected";
                heartRateSensors[0].Battery = "Battery: " + value.BatteryLevel + "%";

                myList.RefreshDrawableState();
                // A new adapter is built here because its rows are read from the list at
                // construction time. ShowConnectedState then attaches it on the UI thread.
                _adapter = new MyCustomListAdapter(mActivity, heartRateSensors);

                mActivity.RunOnUiThread(new Action(() =>
                {
                    this.ShowConnectedState();
                }));
            }
            // Every reading, whether first or not, updates the number on the UI thread. It is also
            // passed to BeatsPerMinute subscribers synchronously, on the thread that called
            // RaiseEvent.
            mActivity.RunOnUiThread(new Action(() =>
            {
                this.bpm_figure.SetText(value.BeatsPerMinute.ToString(), TextView.BufferType.Normal);
            }));

            BeatsPerMinute?.Invoke(this, value);
        }

        /// <summary>
        /// Runs on the UI thread. It attaches the adapter built in RaiseEvent, shows and animates
        /// the heart, and enables only the release button while the strap is connected.
        /// </summary>
        private void ShowConnectedState()
        {
            graphics_layout.Visibility = ViewStates.Visible;
            heart.StartAnimation(Android.Views.Animations.AnimationUtils.LoadAnimation(mActivity, Resource.Animation.mydrawableanimation));

            myList.Adapter = _adapter;
            scanButton.Enabled = false;
            releaseButton.Enabled = true;
        }

        private void StartScanning()
        {
            // scan_call_back can be null only if this runs before InitializeCallBacks;
            // ScanButton_Click always initialises the callbacks first.
            if (scan_call_back != null)
            {
                _progressWorking.Visibility = ViewStates.Visible;

                bluetoothAdapter.BluetoothLeScanner.StartScan(scan_call_back);
            }
            else
            {
                Toast.MakeText(Context, "ScanCallBack null", ToastLength.Long).Show();
            }
        }

        private void StopScanning()
        {
            if (scan_call_back != null)
            {
                _progressWorking.Visibility = ViewStates.Invisible;

                bluetoothAdapter.BluetoothLeScanner.StopScan(scan_call_back);
                // The button-text reset is posted to the UI thread, so StopScanning can be called
                // from either thread.
                mActivity.RunOnUiThread(new Action(() =>
                {
                    this.scanButton.SetText("Start Scan", TextView.BufferType.Normal);
                }));

            }
            else
            {
                Toast.MakeText(Context, "ScanCallBack null", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Walks the length-type-data structures of the record: record[pos] is a length covering
        /// the type byte and the data, record[pos+1] is the type, and size-1 data bytes follow. For
        /// example, "02 t1 06 03 t2 AA BB" gives t1 the one byte 06 and t2 the bytes AA BB, with
        /// pos going 0, 3, 7. A zero length ends parsing, and fewer than three bytes left are never
        /// read.
        /// </summary>
        public static Dictionary<Polar.AD_TYPE, byte[]> advertisementBytes2Map(Byte[] record)
        {
            int pos = 0;
            Dictionary<Polar.AD_TYPE, byte[]> records_dictionary = new Dictionary<Polar.AD_TYPE, byte[]>();
            try
            {
                while (pos + 2 < record.Count())
                {
                    AD_TYPE data_type = getCode(record[pos + 1]);
                    int size = record[pos];
                    if (0 >= size)
                        break;

                    //for some reason there could be a record with same Type?
                    if (records_dictionary.ContainsKey(data_type) && (data_type == AD_TYPE.GAP_ADTYPE_MANUFACTURER_SPECIFIC))
                    {
                        byte[] new_array = new Byte[records_dictionary[data_type].Count() + size - 1];
                        Array.Copy(record, pos + 2, new_array, 0, size - 1);
                        Array.Copy(records_dictionary[data_type], 0, new_array, size - 1, records_dictionary[data_type].Count());
                        records_dictionary[data_type] = new_array;
                    }
                    else
                    {
                        // A repeat of any other type makes Dictionary.Add throw, and a length that
                        // runs past the end makes Array.Copy throw. Both cases land in the catch,
                        // which returns the entries parsed so far.
                        byte[] payload = new Byte[size - 1];
                        Array.Copy(record, pos + 2, payload, 0, size - 1);
                        records_dictionary.Add(data_type, payload);
                    }

                    pos = pos + size + 1;
                }
            }
            catch (Exception)
            {
                //WE ARE NOT GUARANTEED TO HAVE GOOD ADVERTISING INFORMATION SO LETS CATCH THE ISSUE HERE!
                //ALSO RETURN TO STOP PARSING.
                return records_dictionary;
            }

            return records_dictionary;
        }


        /// <summary>
        /// Looks the raw byte up among the values of AD_Type_dict. When no value matches,
        /// FirstOrDefault returns the enum's default member.
        /// </summary>
        public static Polar.AD_TYPE getCode(Byte type)
        {
            try
            {
                Polar.AD_TYPE ad_type = Polar.AD_TYPE.GAP_ADTYPE_MANUFACTURER_SPECIFIC;
                if ((int)type != -1)
                {
                    ad_type = Polar.AD_Type_dict.FirstOrDefault(x => x.Value == type).Key;
                }
                return ad_type;
            }
            catch (Java.Lang.ArrayIndexOutOfBoundsException)
            {
                return Polar.AD_TYPE.GAP_ADTYPE_UNKNOWN;
            }
        }

        #endregion


        /// <summary>
        /// Brings the page back to its freshly created state: the placeholder row, the global flag
        /// set to disconnected and the BPM area hidden. It also raises one reading of zeros with
        /// its flag false, so listeners drop the last value.
        /// </summary>
        private async void ReleaseButton_Click(object sender, EventArgs e)
        {
            //try/catch is to stop crash when the device is not even connected and u press release
            try
            {
                mBluetoothGatt.Disconnect();
                mBluetoothGatt.Close();
            }
            catch { }

            heartRateSensors.Clear();
            HRSensor_Properties sensor = new HRSensor_Properties()
            {
                Name = mActivity.GetString(Resource.String.hr_sensor_title),
                SensorImage = Resource.Drawable.theherosensor
            };
            heartRateSensors.Add(sensor);
            _adapter = new MyCustomListAdapter(mActivity, heartRateSensors);
            myList.Adapter = _adapter;

            DataLogger.TaltarexGlobal.Singleton.Instance.IsHeartrateSensorConnected = false;
            graphics_layout.Visibility = ViewStates.Invisible;
            // The next strap's first reading sets up the connected state again.
            track = 0;
            BeatsPerMinute?.Invoke(this, new BPMEventArgs(0, 0, false));

            releaseButton.Enabled = false;
            scanButton.Enabled = true;
            scanButton.SetText("Start Scan", TextView.BufferType.Normal);
        }

        #region GATT & SCAN CALLBACKS
        /// <summary>
        /// Drives the link after ConnectGatt in this order: connect, discover services, read the
        /// battery, discover again, enable heart-rate notifications, then parse each notification.
        /// flag records that the battery read succeeded and switches the second discovery pass to
        /// the heart-rate branch.
        /// </summary>
        class BleGattCallBack : BluetoothGattCallback
        {
            BluetoothAdapter bluetoothAdapter;
            BleScanCallBack scanCallback;
            List<HRSensor_Properties> heartRateSensors;
            ListView myList;
            int battery_level;
            bool flag;
            public BleGattCallBack(BluetoothAdapter adapter, BleScanCallBack callback, List<HRSensor_Properties> heartRateSensors, ListView myList) : base()
            {
                bluetoothAdapter = adapter;
                scanCallback = callback;
                this.heartRateSensors = heartRateSensors;
                this.myList = myList;
            }

            public Action<DataLogger.TaltarexEvent.BPMEventArgs> DatapointValue { get; set; }
            public Action ErrorConnecting { get; set; }

            public override void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
            {
                base.OnConnectionStateChange(gatt, status, newState);

                // Discovery starts only after a successful connect. Any disconnect, including one
                // after a failed attempt, is reported to the page through ErrorConnecting.
                if (newState == ProfileState.Connected &&
                    status == GattStatus.Success)
                {

                    DataLogger.TaltarexGlobal.Singleton.Instance.IsHeartrateSensorConnected = true;
                    gatt.DiscoverServices();

                }
                else if (newState == ProfileState.Disconnected)
                {

                    // Stopping the scan on disconnect keeps a still-running scan from reconnecting
                    // or reporting devices after the link has dropped. A failed connection or a
                    // dropped link is reported to the page.
                    bluetoothAdapter.BluetoothLeScanner.StopScan(scanCallback);
                    DataLogger.TaltarexGlobal.Singleton.Instance.IsHeartrateSensorConnected = false;
                    ErrorConnecting?.Invoke();

                }
            }

            public override void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
            {
                base.OnServicesDiscovered(gatt, status);
                // On the first pass, with flag false, only the battery level is read.
                // OnCharacteristicRead then sets flag and reruns discovery, and this loop enables
                // heart-rate notifications instead. Running the steps in sequence keeps a single
                // GATT request outstanding at a time, which Android's GATT client requires.
                foreach (BluetoothGattService service in gatt.Services)
                {

                    if (flag == true)
                    {
                        if (service.Uuid.Equals(HR_SERVICE))
                        {
                            foreach (BluetoothGattCharacteristic charac in service.Characteristics)
                            {
                                if (charac.Uuid.Equals(HR_MEASUREMENT))
                                {
                                    BluetoothGattDescriptor descriptor = charac.GetDescriptor(DESCRIPTOR_CCC);

                                    // Turning notifications on takes two steps.
                                    // SetCharacteristicNotification routes them to this callback
                                    // locally, and writing the enable value to the CCC descriptor
                                    // tells the sensor to send them.
                                    gatt.SetCharacteristicNotification(charac, true);
                                    descriptor.SetValue(BluetoothGattDescriptor.EnableNotificationValue.ToArray());
                                    gatt.WriteDescriptor(descriptor);

                                }

                            }
                        }
                    }
                    else if (service.Uuid.Equals(BATTERY_SERVICE))
                    {
                        foreach (BluetoothGattCharacteristic charac in service.Characteristics)
                        {
                            if (charac.Uuid.Equals(BATTERY_LEVEL))
                            {
                                getBattery(gatt, charac);
                            }

                        }
                    }
                }

            }

            void getBattery(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
            {

                BluetoothGattService service_battery = gatt.GetService(BATTERY_SERVICE);

                // The value arrives asynchronously in OnCharacteristicRead.
                gatt.ReadCharacteristic(characteristic);

            }

            public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
            {
                base.OnCharacteristicRead(gatt, characteristic, status);

                if (status == GattStatus.Success)
                {
                    // The level is one unsigned byte at offset 0; for example, 0x55 gives 85. Only
                    // a successful read sets flag and runs discovery again, so notifications are
                    // enabled only after it.
                    battery_level = (int)characteristic.GetIntValue(GattFormat.Uint8, 0);

                    flag = true;
                    gatt.DiscoverServices();

                }

            }

            public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
            {
                base.OnCharacteristicWrite(gatt, characteristic, status);
            }

            public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
            {
                base.OnCharacteristicChanged(gatt, characteristic);
                //handle the heart-rate feedback
                if (characteristic.Uuid.Equals(HR_MEASUREMENT))
                {
                    byte[] flags = characteristic.GetValue();
                    //preceding 3 bits are reserved for future use      
                    int heartRateFormat = flags[0] & 0x01;
                    bool sensor_contact_bool = true;
                    // Bits 1 and 2 of the flags byte are the contact bits. Support counts as
                    // either bit being set, but contact only as both being set: flags 0x06 gives
                    // contact true, while 0x04 gives false.
                    bool sensor_support = (flags[0] & 0x06) != 0;
                    if (sensor_support)
                        sensor_contact_bool = ((flags[0] & 0x06) >> 1) == 0x03;

                    int energyPresent = (flags[0] & 0x08) >> 3;
                    int rrPresent = (flags[0] & 0x10) >> 4;
                    // Bit 0 chooses the width of the value. When it is 0, one byte is read at
                    // index 1; when it is 1, the value is flags[1] plus flags[2] shifted left by
                    // 8. For example, 00 48 gives 72 and 01 2C 01 gives 300.
                    int heartRate = (int)(heartRateFormat == 0x01 ? flags[1] + (uint)(flags[2] << 8) : flags[1])
                       & (heartRateFormat == 0x01 ? 0xFFFF : 0x00FF);

                    Android.Util.Log.Debug("HeartRateValue", "Beats/min= " + heartRate);
                    // The reading is sent before the contact check below, so sensor_contact_bool
                    // does not affect what is sent. The battery value sent is the one cached by
                    // the earlier read.
                    DatapointValue.Invoke(new BPMEventArgs(heartRate, battery_level, true));
                    if (!sensor_support && heartRate == 0)
                        sensor_contact_bool = false;

                    //skip 2 for 16bit 4 for 32 bit to get Total Energy Expended
                    int pos = heartRateFormat + 2;
                    if (energyPresent == 1)
                    {
                        int energyLow = flags[pos];
                        int energyHigh = flags[pos + 1];
                        pos += 2;
                    }

                    //if there are RR values
                    List<int> saved_rrs = new List<int>(); ;
                    if (rrPresent == 1)
                    {
                        int flag_length = flags.Length;
                        while (pos < flag_length)
                        {
                            // Each RR interval is two little-endian bytes; for example, 00 04
                            // gives 1024. Pairs are read until pos reaches the end of the value.
                            int rr = (flags[pos] & 0x00FF) + ((flags[pos + 1] << 8) & 0xFF00);
                            pos += 2;
                            saved_rrs.Add(rr);
                        }
                    }
                }
            }

            public override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
            {
                base.OnDescriptorRead(gatt, descriptor, status);
            }

            public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
            {
                base.OnDescriptorWrite(gatt, descriptor, status);
            }

            public override void OnMtuChanged(BluetoothGatt gatt, int mtu, [GeneratedEnum] GattStatus status)
            {
                base.OnMtuChanged(gatt, mtu, status);
            }
        }

        /// <summary>
        /// Passes every scan result to DeviceFound on the callback thread. The context is used only
        /// for the scan-failure toast.
        /// </summary>
        class BleScanCallBack : ScanCallback
        {
            private Context context;
            public BleScanCallBack(Context con) : base()
            {
                context = con;
            }

            public Action<ScanResult> DeviceFound { get; set; }

            public override void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
            {
                base.OnScanResult(callbackType, result);

                DeviceFound(result);

            }

            public override void OnScanFailed([GeneratedEnum] ScanFailure errorCode)
            {
                base.OnScanFailed(errorCode);
                Toast.MakeText(context, "Scan failed with error code: " + errorCode, ToastLength.Long).Show();
            }
        }

        #endregion

        /// <summary>
        /// Scan toggle state, false by default and flipped only by ScanButton_Click.
        /// </summary>
        bool isScanning;

        #region To Be Deleted
        private void _swipeRefresh_Refresh(object sender, EventArgs e)
        {
        }

        private void MActivity_ScanComplete(object sender, DataLogger.TaltarexEvent.OnSensorScanCompleteEventArgs e)
        {            
        }

        private void MActivity_ComponentLost(object sender, ComponentLostEventArgs e)
        {
        }        
        #endregion


        #region IMajorFrag implementation
        public void InvalidateFragment(TransformData[] data)
        {
        }

        public void SelfCheck()
        {
        }

        /// <summary>
        /// Raised once for each heart-rate notification with the parsed value, and once on release
        /// with zeros.
        /// </summary>
        public event EventHandler<BPMEventArgs> BeatsPerMinute;


        #endregion
    }
}
