/*
 * Runs the main screen of an EMG logging app. On creation it loads the saved settings and locale,
 * requests permissions, connects the SolmeLix Bluetooth pipeline, and stacks six page fragments in
 * one container with only the home page visible. When a scan completes, the available components
 * become SensorItem entries, merged with their saved per-sensor settings and published through
 * TaltarexGlobal. GenerateTransforms maps each allocated component's channels to transforms and
 * output channels, and InitShpfFile builds the file header from that map, so recording must follow
 * GenerateTransforms. Each collected batch is written as frames to the open shpf file under
 * DataTransmitLock, then posted to a UI-thread Handler that redraws the visible page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexInterface;
using DataLogger.TaltarexLocation;
using DataLogger.TaltarexSensor;
using SolmeLix;
using SolmeLix.Configurations;
using SolmeLix.Configurations.Component;
using SolmeLix.Channels;
using SolmeLix.Channels.Transform;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Events;
using SolmeLix.EvrelixDevices;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using SolmeLix.Utils;


namespace DataLogger.TaltarexActivity
{
    /// <summary>
    /// Portrait-only launcher activity built on TopActivity. TopActivity supplies the shared state
    /// used below, such as locationManager, rootLayout, mPipeline, mComponentManager, mShpfFile,
    /// the task and record flags, and the On... event raisers.
    /// </summary>
    [ActivityAttribute(Label = "EMG Logger", MainLauncher = true, Theme = "@style/MyTheme",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class MainActivity : TopActivity
    {
        private const string tag = "tag1";
        private bool mKidDrawerIsOpen = false;
        /// <summary>
        /// Guards the open shpf file. Frames are written, and the file is finished and closed, only
        /// while this lock is held, so StopRecord cannot close the stream in the middle of a frame
        /// write from the data handler.
        /// </summary>
        private readonly object DataTransmitLock = new object();

        public Android.Support.V7.App.ActionBar actionbar;
        private IMenuItem sensor_refresh_button;

        /// <summary>
        /// Stays true until the first OnResume has run the Bluetooth check and sensor scan. Later
        /// resumes skip that block.
        /// </summary>
        private bool mIsAppFirstLaunch;

        /// <summary>
        /// Spinner shown during the first scan. TimerDelayRemoveDialog dismisses it after a fixed
        /// delay, not when the scan finishes.
        /// </summary>
        private ProgressDialog mProgressDialog;
        /// <summary>
        /// Working sensor list, rebuilt on each scan completion. This same list instance is
        /// published as both SensorList and Backup_SensorList, so a change made through either one
        /// is seen through the other.
        /// </summary>
        private List<SensorItem> mItems = new List<SensorItem>();
        /// <summary>
        /// Keyed by output-channel GUID. GenerateTransforms rebuilds it on every call, with every
        /// value starting at zero.
        /// </summary>
        public Dictionary<Guid, int> mDataLineIndexDictionary;
        /// <summary>
        /// Per-output-channel count of batches whose drop flag was set, incremented in the
        /// data-ready handler. The indexer throws if a batch carries a channel Id that
        /// GenerateTransforms did not register.
        /// </summary>
        public Dictionary<Guid, int> mDataDropIndexDictionary;

        /// <summary>
        /// Created on the UI thread in OnCreate with handleMessage as its callback, so batches
        /// posted from the pipeline's data event are handled on the main looper.
        /// </summary>
        public Handler mHandler;


        /// <summary>
        /// Page currently shown in the container. GotoFragment, OnSwitchFragment and OnShowFragment
        /// update it; menu navigation and data redraws read its MajorFragmentTag.
        /// </summary>
        private IMajorFragment mCurrentMajorFragment = null;
        private FrameLayout mMajorFragmentContainer;
        private Homepage_fragment mHomepageFragment;
        private SensorPage_fragment mSensorpageFragment;
        private SimpleWorkoutFragment mSimpleWorkoutFragment;
        private FileBrowserFragment mFileBrowserFragment;

        /// <summary>
        /// Full path of the shpf file being recorded, set by CreateNewShpfFile.
        /// </summary>
        public string _CurrentFilePath = null;
        /// <summary>
        /// Stream under mShpfFile, opened by CreateNewShpfFile. StopRecord closes it after
        /// FinishWrite.
        /// </summary>
        private FileStream mFileStream;


        /// <summary>
        /// Time of the last back press in milliseconds, used by the press-twice-to-quit rule in
        /// OnBackPressed.
        /// </summary>
        private long lastPress;

        /// <summary>
        /// Set in OnCreateOptionsMenu. OnShowFragment dereferences it, so it must exist before any
        /// page raises ShowFragment.
        /// </summary>
        private IMenu mOptionMenu;

        /// <summary>
        /// Requested again from the storage rationale Snackbar and whenever the storage request
        /// comes back denied.
        /// </summary>
        readonly string[] PermissionsStorage =
        {
            Manifest.Permission.ReadExternalStorage,
            Manifest.Permission.WriteExternalStorage,
        };

        /// <summary>
        /// Requested again when the location request under LocationPermissionId is denied.
        /// </summary>
        readonly string[] LocationPermissions =
        {
            Manifest.Permission.AccessFineLocation,
            Manifest.Permission.AccessCoarseLocation,
        };

        /// <summary>
        /// Full set requested at a normal start. Its results go through the PermissionsId branch,
        /// which handles location grants and rationale prompts.
        /// </summary>
        readonly string[] Permissions =
        {
            Manifest.Permission.AccessFineLocation,
            Manifest.Permission.AccessCoarseLocation,
            Manifest.Permission.ReadExternalStorage,
            Manifest.Permission.WriteExternalStorage,
            Manifest.Permission.BodySensors,
        };
        /// <summary>
        /// These request codes tell OnRequestPermissionsResult which request it is answering.
        /// REQUEST_ENABLE_BT tags the Bluetooth enable intent.
        /// </summary>
        private const int RequestStorageId = 0;
        private const int LocationPermissionId = 1;
        private const int PermissionsId = 2;
        private const int REQUEST_ENABLE_BT = 3;

        private HeartrateSensorPage_fragment mHeartrateSensorFragment;

        //for heartrte monitor
        private string lang;
        /// <summary>
        /// Latest heart rate reported by the heart-rate page. It is appended to every recorded
        /// frame while a heart-rate device is connected.
        /// </summary>
        private float BeatsPerMinute = 0;
        private static readonly string Tag = "ActionBarTabsSupport";

        private AppSettingFragment mAppSettingFragment;

        /// <summary>
        /// The order of steps matters. Settings are read before SetLanguage, so the saved language
        /// is in place before the layout inflates. rootLayout is found before CheckPermissions,
        /// because its Snackbar attaches there. InitTaltarexBT runs before the component events are
        /// subscribed, because LoadDataSource is what assigns mComponentManager.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("<SYNCFUSION_LICENSE_KEY>");


            // Kept for StartButton_Click, which checks the network location provider before
            // streaming.
            locationManager = (LocationManager)GetSystemService(LocationService);

            // Without a saved file, lang stays null, so SetLanguage changes nothing and the device
            // locale stays in use.
            ReadSetting("DataLoggerSetting.json");

            SetLanguage();

            actionbar = this.SupportActionBar;
            actionbar.SetTitle(Resource.String.appname);
            SetContentView(Resource.Layout.main);

            rootLayout = FindViewById<LinearLayout>(Resource.Id.root_layout);
            mMajorFragmentContainer = FindViewById<FrameLayout>(Resource.Id.major_fragment_container);
            CheckPermissions();



            // Makes the next OnResume run the one-time Bluetooth check and scan.
            mIsAppFirstLaunch = true;

            //assign version number of SolmeLix to the global class
            var assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetReferencedAssemblies()
                .SingleOrDefault(t => t.Name == "SolmeLix")
                .Version;

            // The version comes from this assembly's reference list, so it is the SolmeLix version
            // the app was built against. The lookup above throws if no reference has that name,
            // because Version is then read from null.
            string solmeLixVersion = assemblyVersion.ToString();

            //assign version number of the app to the global class
            string avantiAppVersion = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0).VersionName;

            // Both versions are stored on the global singleton for other pages to read.
            TaltarexGlobal.Singleton.Instance.SolmeLixVersion = solmeLixVersion;
            TaltarexGlobal.Singleton.Instance.AvantiAppVersion = avantiAppVersion;

            //init bluetooth connection
            InitTaltarexBT();

            Util.FileUtils.UpdateFileRecordTable(null);


            // Must exist before the first data batch arrives, because the data-ready handler posts
            // every batch to it.
            mHandler = new Handler(handleMessage);

            //subscribe to different scan results
            mComponentManager.ComponentAdded += MComponentManager_ComponentAdded;
            mComponentManager.ComponentLost += MComponentManager_ComponentLost;
            mComponentManager.ComponentRemoved += MComponentManager_ComponentRemoved;
            mComponentManager.ComponentScanComplete += MComponentManager_ComponentScanComplete;

            // Both intents target LocationService and differ only in their action, which tells the
            // service to start or stop. StartButton_Click and StopButton_Click send them.
            startLocationServiceIntent = new Intent(this, typeof(LocationService));
            startLocationServiceIntent.SetAction("DataLogger.action.START_SERVICE");

            stopLocationServiceIntent = new Intent(this, typeof(LocationService));
            stopLocationServiceIntent.SetAction("DataLogger.action.STOP_SERVICE");

            //init homepage fragment
            mHomepageFragment = new Homepage_fragment();

            //init sensor page fragment
            mSensorpageFragment = new SensorPage_fragment();
            // Saving a sensor's settings on the sensor page triggers a home page redraw through
            // this handler.
            mSensorpageFragment.UpdateHomePageGraphics += MSensorpageFragment_UpdateHomePageGraphics;

            //init workout page fragment
            mSimpleWorkoutFragment = new SimpleWorkoutFragment();


            //init file browser
            mFileBrowserFragment = new FileBrowserFragment();

            //init heart rate page
            mHeartrateSensorFragment = new HeartrateSensorPage_fragment();

            //init app setting page
            mAppSettingFragment = new AppSettingFragment();


            // Starting and stopping the workout screen drives the GPS and sensor checks and the
            // location service.
            mHomepageFragment.StartWorkoutScreen += StartButton_Click;
            mSimpleWorkoutFragment.StopWorkoutScreen += StopButton_Click;

            //update heart rate of the subject
            mHeartrateSensorFragment.BeatsPerMinute += MHeartrateSensorFragment_BeatsPerMinute;

            //subscribe to multiple fragment event
            mHomepageFragment.SwitchFragment += OnSwitchFragment;
            // Every page raises SwitchFragment and ShowFragment, so all navigation and
            // current-page tracking is handled in this class.
            mSensorpageFragment.SwitchFragment += OnSwitchFragment;
            mSimpleWorkoutFragment.SwitchFragment += OnSwitchFragment;
            mFileBrowserFragment.SwitchFragment += OnSwitchFragment;
            mHeartrateSensorFragment.SwitchFragment += OnSwitchFragment;
            mAppSettingFragment.SwitchFragment += OnSwitchFragment;

            //subscribe to fragments' events for showing the major fragment
            mHomepageFragment.ShowFragment += OnShowFragment;
            mSensorpageFragment.ShowFragment += OnShowFragment;
            mSimpleWorkoutFragment.ShowFragment += OnShowFragment;
            mFileBrowserFragment.ShowFragment += OnShowFragment;
            mHeartrateSensorFragment.ShowFragment += OnShowFragment;
            mAppSettingFragment.ShowFragment += OnShowFragment;


            // All six pages are added once and afterwards only shown or hidden, so each keeps its
            // state. This transaction is not added to the back stack, which leaves the home page
            // as the base that an empty stack returns to.
            Android.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();
            transaction.Add(mMajorFragmentContainer.Id, mHomepageFragment, TaltarexGlobal.FragmentTag.HomepageTag);
            transaction.Add(mMajorFragmentContainer.Id, mSensorpageFragment, TaltarexGlobal.FragmentTag.SensorPageTag);
            transaction.Add(mMajorFragmentContainer.Id, mSimpleWorkoutFragment, TaltarexGlobal.FragmentTag.WorkoutPageTag);
            transaction.Add(mMajorFragmentContainer.Id, mFileBrowserFragment, TaltarexGlobal.FragmentTag.FileBrowserTag);
            transaction.Add(mMajorFragmentContainer.Id, mHeartrateSensorFragment, TaltarexGlobal.FragmentTag.HeartratePageTag);
            transaction.Add(mMajorFragmentContainer.Id, mAppSettingFragment, TaltarexGlobal.FragmentTag.AppSettingTag);

            transaction.Hide(mSensorpageFragment);
            transaction.Hide(mSimpleWorkoutFragment);
            transaction.Hide(mFileBrowserFragment);
            transaction.Hide(mHeartrateSensorFragment);
            transaction.Hide(mAppSettingFragment);
            transaction.Show(mHomepageFragment);
            transaction.Commit();

            // Must be set before any navigation, because GotoFragment finds the source page by
            // this fragment's tag.
            mCurrentMajorFragment = mHomepageFragment;
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs once per activity instance. Without an adapter only a toast is shown. If
            // Bluetooth is off, the system enable dialog starts with REQUEST_ENABLE_BT and no scan
            // is made. Otherwise a scan starts behind a spinner that cannot be cancelled.
            if (mIsAppFirstLaunch)
            {
                //check if bluetooth is enabled
                BluetoothAdapter bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
                if (bluetoothAdapter == null)//if bluetooth is not supported
                {
                    Toast.MakeText(this, GetString(Resource.String.bluetooth_not_supported), ToastLength.Long).Show();

                }
                else if (!bluetoothAdapter.IsEnabled)
                {
                    Intent enableBTIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
                    StartActivityForResult(enableBTIntent, REQUEST_ENABLE_BT);
                    Toast.MakeText(this, GetString(Resource.String.bluetooth_disabled), ToastLength.Long).Show();
                }
                else//when bluetooth is enabled, scan and add sensors
                {
                    mProgressDialog = new ProgressDialog(this);
                    mProgressDialog.Indeterminate = true;
                    mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    mProgressDialog.SetMessage(GetString(Resource.String.scanning_sensor_info));
                    mProgressDialog.SetCancelable(false);
                    mProgressDialog.Show();
                    try//try to refresh and add sensors
                    {
                        // InitScanAndSelectSensor catches its own scan exceptions and reports a
                        // false scan result with a toast. The sensor list itself is built later,
                        // in the scan-complete handler.
                        InitScanAndSelectSensor();
                    }
                    catch
                    {
                        Toast.MakeText(this, "Sensor could not be added", ToastLength.Short).Show();
                    }

                    // The spinner is dismissed after 10000 ms whether or not the scan has
                    // finished.
                    TimerDelayRemoveDialog(10000);
                }
                mIsAppFirstLaunch = false;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Settings, including a SensorSetting for every current sensor, are written each time
            // the activity stops, not only when the app quits.
            SaveSetting();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnSaveInstanceState(Bundle outState, Android.OS.PersistableBundle outPersistentState)
        {
            base.OnSaveInstanceState(outState, outPersistentState);
        }

        public override void OnBackPressed()
        {
            // Back-stack entries are named after the destination page tag (see GotoFragment),
            // which is how the page on top of the stack is identified.
            if (FragmentManager.BackStackEntryCount > 0)
            {
                Android.App.FragmentManager.IBackStackEntry lastFragBSE = FragmentManager.GetBackStackEntryAt(FragmentManager.BackStackEntryCount - 1);
                // While recording, back is refused with a toast, so the page cannot change in the
                // middle of a recording.
                if (IsRecordRunning)
                {
                    Android.Widget.Toast.MakeText(this, Resource.String.stop_record_to_switch, Android.Widget.ToastLength.Long).Show();
                    return;
                }
                if (!IsRecordRunning) { 
                    // In the file browser, back first climbs one directory at a time. The page is
                    // popped only once the browser is at its root path.
                    if (lastFragBSE.Name == TaltarexGlobal.FragmentTag.FileBrowserTag)
                    {
                        FileBrowserFragment fileBrowserFragment = (FileBrowserFragment)FragmentManager.FindFragmentByTag(lastFragBSE.Name);
                        if (fileBrowserFragment._CurrentPath.Equals(fileBrowserFragment._RootPath))
                            FragmentManager.PopBackStack();
                        else
                        {
                            // The root-path check above stops this walk before Parent is taken
                            // above the browser's root.
                            string parentPath = new DirectoryInfo(fileBrowserFragment._CurrentPath).Parent.FullName;
                            fileBrowserFragment.RefreshFilesList(parentPath);
                        }
                    }
                    else
                    {
                        if (FragmentManager.BackStackEntryCount > 1)
                        {
                            // If the entry just below the top is the workout page, both entries
                            // are popped together with Inclusive, so back never lands on the
                            // workout screen. Example: stack [Workout, Sensor] becomes empty and
                            // the home page shows.
                            if (FragmentManager.GetBackStackEntryAt(FragmentManager.BackStackEntryCount - 2).Name == TaltarexGlobal.FragmentTag.WorkoutPageTag)
                                FragmentManager.PopBackStack(FragmentManager.GetBackStackEntryAt(FragmentManager.BackStackEntryCount - 2).Id,
                                                                Android.App.PopBackStackFlags.Inclusive);
                            else
                                FragmentManager.PopBackStack();
                        }
                        else
                            FragmentManager.PopBackStack();

                    }
                }
            }
            else
            {
                // With an empty back stack, the app quits only on a second press within 2000 ms.
                // Example: lastPress is 0 and a press comes at 10000 ms; the gap of 10000 shows
                // the toast and sets lastPress to 10000. A press at 11500 gives a gap of 1500, so
                // the app finishes.
                long currentPress = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                if (currentPress - lastPress > 2000)
                {
                    Toast.MakeText(this, Resource.String.close_app_again_to_quit, ToastLength.Short).Show();
                    lastPress = currentPress;
                    return;
                }
                Finish();
                // After Finish, the process is killed outright, so nothing keeps running once the
                // activity closes.
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            }
        }




        /// <summary>
        /// path is relative to the app's private files directory. If the file exists, the parsed
        /// settings become the global AppSetting and their language goes into lang. If not, a
        /// default UserSettings is installed, so later code never finds AppSetting null.
        /// </summary>
        public void ReadSetting(String path)
        {
            string location = System.IO.Path.Combine(ApplicationContext.FilesDir.AbsolutePath, path);
            if (File.Exists(location))
            {
                Util.AppSettingReader mSettingReader = new Util.AppSettingReader(location);
                string lastUpdateTime = mSettingReader.ReadSetting().LastUpdateTime.ToString();
                TaltarexGlobal.Singleton.Instance.AppSetting = mSettingReader.ReadSetting();
                lang = TaltarexGlobal.Singleton.Instance.AppSetting.language;

            }
            else
            {
                TaltarexGlobal.Singleton.Instance.AppSetting = new Util.UserSettings();
            }
        }

        /// <summary>
        /// Each sensor in SensorList is upserted into _SensorItemDictionary by SensorID. A sensor
        /// seen again has its entry replaced, and entries for sensors absent now are kept. The time
        /// stamp is then set and the whole settings object is written before the writer closes.
        /// </summary>
        public void SaveSetting()
        {
            string location = System.IO.Path.Combine(ApplicationContext.FilesDir.AbsolutePath, "DataLoggerSetting.json");
            Util.AppSettingWritter mSettingWritter = new Util.AppSettingWritter(location);
            // Throws instead of writing when no settings were ever loaded. ReadSetting normally
            // prevents this by installing defaults.
            if (TaltarexGlobal.Singleton.Instance.AppSetting == null)
                throw new Exception("Invalid app setting");

            foreach (var item in TaltarexGlobal.Singleton.Instance.SensorList)
            {
                if (TaltarexGlobal.Singleton.Instance.AppSetting._SensorItemDictionary.ContainsKey(item.SensorID))
                    TaltarexGlobal.Singleton.Instance.AppSetting._SensorItemDictionary[item.SensorID] = new TaltarexSensor.SensorSetting(item);
                else
                    TaltarexGlobal.Singleton.Instance.AppSetting._SensorItemDictionary.Add(item.SensorID, new TaltarexSensor.SensorSetting(item));
            }

            TaltarexGlobal.Singleton.Instance.AppSetting.LastUpdateTime = DateTime.Now;

            mSettingWritter.SaveSetting(TaltarexGlobal.Singleton.Instance.AppSetting);
            mSettingWritter.Close();
        }

        /// <summary>
        /// This method is used to request the permissions needed by the app.
        /// </summary>


        private void CheckPermissions()
        {         

            #region storage permission
            // If the system says a rationale is due for writing storage, only the storage pair is
            // requested, after the user taps OK. Otherwise the full Permissions set is requested
            // at once under PermissionsId.
            if (ShouldShowRequestPermissionRationale(Manifest.Permission.WriteExternalStorage))
            {
                Snackbar.Make(rootLayout, "Permission is required to write data from the sensors", Snackbar.LengthIndefinite)
                    .SetAction("OK", v =>
                    {
                        ActivityCompat.RequestPermissions(this, PermissionsStorage, RequestStorageId);
                    }).Show();

            }
            else
            {
                // Finally request permissions with the list of permissions and Id  
                ActivityCompat.RequestPermissions(this, Permissions, PermissionsId);
            }


            #endregion
        }



        /// <summary>
        /// Checks for the results of individual permission. Snackbar used for interaction/notification
        /// </summary> 
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {

            // Any exception during handling, for example from indexing an empty grantResults
            // array, is swallowed by the empty catch below.
            try{

            switch (requestCode)
            {
                case RequestStorageId:
                    // Only the first result is checked. On denial, an indefinite Snackbar offers
                    // to request the storage pair again.
                    if (grantResults[0] != Android.Content.PM.Permission.Granted)
                    {
                        Snackbar.Make(mMajorFragmentContainer, "Permission is required to read/write data from the sensors", Snackbar.LengthIndefinite)
                            .SetAction("OK", v =>
                            {
                                // Finally request permissions with the list of permissions and Id
                                ActivityCompat.RequestPermissions(this, PermissionsStorage, RequestStorageId);
                            }).Show();
                    }
                    break;
                case LocationPermissionId:
                    // Same pattern for the location pair: on denial, a Snackbar offers to request
                    // it again under the same code.
                    if (grantResults[0] != Android.Content.PM.Permission.Granted)
                    {
                        Snackbar.Make(mMajorFragmentContainer, "Location services is required to store coordinates", Snackbar.LengthIndefinite)
                            .SetAction("OK", v =>
                            {
                                // Finally request permissions with the list of permissions and Id
                                ActivityCompat.RequestPermissions(this, LocationPermissions, LocationPermissionId);
                            }).Show();
                    }
                    break;
                //we loop through each permission and check if it is granted or not
                case PermissionsId:
                    // Walks the results in step with permissions. A location grant marks GPS
                    // allowed and turns the home GPS gauge on. A denial with a rationale due shows
                    // a Snackbar to request the whole list again and returns, leaving later
                    // results unhandled. A denial without a rationale marks GPS off.
                    for (int i = 0; i < grantResults.Length; i++)
                    {
                        if (grantResults[i] == Android.Content.PM.Permission.Granted)
                        {
                            // add gps permissions
                            if ((permissions[i] == Manifest.Permission.AccessFineLocation)
                                || (permissions[i] == Manifest.Permission.AccessCoarseLocation))
                            {
                                TaltarexGlobal.Singleton.Instance.IsGPSAllowed = true;
                                if (mHomepageFragment != null)
                                {
                                    mHomepageFragment.UpdateGPSgauge(true);
                                }
                            }
                        }
                        else
                        {
                            if (ShouldShowRequestPermissionRationale(permissions[i]))
                            {
                                Snackbar.Make(rootLayout, "Certain permissions are required for the app to work properly!", Snackbar.LengthIndefinite)
                                    .SetAction("OK", v =>
                                    {
                                        ActivityCompat.RequestPermissions(this, permissions, PermissionsId);
                                    }).Show();
                                return;
                            }
                            else
                            {
                                if ((permissions[i] == Manifest.Permission.AccessFineLocation)
                                   || (permissions[i] == Manifest.Permission.AccessCoarseLocation))
                                {
                                    TaltarexGlobal.Singleton.Instance.IsGPSAllowed = false;
                                    mHomepageFragment.UpdateGPSgauge(false);
                                }

                            }
                        }
                    }
                    break;
                    
            }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Maps the saved language name to a locale and applies it to the base context's resources,
        /// so strings loaded afterwards follow it. Names must match exactly, including case. Any
        /// other non-null value falls back to English, and a null lang leaves the device locale
        /// unchanged.
        /// </summary>
        private void SetLanguage()
        {
            if (lang != null)
            {
                if (lang.Equals("German"))
                {
                    Java.Util.Locale germanLocale = new Java.Util.Locale("de");
                    Android.Content.Res.Configuration germanconfig = new Android.Content.Res.Configuration();
                    germanconfig.Locale = germanLocale;
                    BaseContext.Resources.UpdateConfiguration(germanconfig, BaseContext.Resources.DisplayMetrics);

                }
                else if (lang.Equals("Dutch"))
                {
                    Java.Util.Locale dutchLocale = new Java.Util.Locale("nl");
                    Android.Content.Res.Configuration dutchConfig = new Android.Content.Res.Configuration();
                    dutchConfig.Locale = dutchLocale;
                    BaseContext.Resources.UpdateConfiguration(dutchConfig, BaseContext.Resources.DisplayMetrics);
                }
                else if (lang.Equals("Spanish"))
                {
                    Java.Util.Locale spanishLocale = new Java.Util.Locale("es");
                    Android.Content.Res.Configuration spanishConfig = new Android.Content.Res.Configuration();
                    spanishConfig.Locale = spanishLocale;
                    BaseContext.Resources.UpdateConfiguration(spanishConfig, BaseContext.Resources.DisplayMetrics);
                }
                else if (lang.Equals("French"))
                {
                    Java.Util.Locale frenchLocale = new Java.Util.Locale("fr");
                    Android.Content.Res.Configuration frenchConfig = new Android.Content.Res.Configuration();
                    frenchConfig.Locale = frenchLocale;
                    BaseContext.Resources.UpdateConfiguration(frenchConfig, BaseContext.Resources.DisplayMetrics);
                }
                else if (lang.Equals("Japanese"))
                {
                    // Japanese, Chinese and English are built from the platform's predefined
                    // locale tags; the other languages use bare language codes.
                    Java.Util.Locale japaneseLocale = new Java.Util.Locale(Java.Util.Locale.Japanese.ToLanguageTag());
                    Android.Content.Res.Configuration japaneseConfig = new Android.Content.Res.Configuration();
                    japaneseConfig.Locale = japaneseLocale;
                    BaseContext.Resources.UpdateConfiguration(japaneseConfig, BaseContext.Resources.DisplayMetrics);
                }

                else if (lang.Equals("Chinese"))
                {
                    Java.Util.Locale chineseLocale = new Java.Util.Locale(Java.Util.Locale.Chinese.ToLanguageTag());
                    Android.Content.Res.Configuration chineseConfig = new Android.Content.Res.Configuration();
                    chineseConfig.Locale = chineseLocale;
                    BaseContext.Resources.UpdateConfiguration(chineseConfig, BaseContext.Resources.DisplayMetrics);
                }

                else
                {
                    //use default English local
                    Java.Util.Locale englishLocale = new Java.Util.Locale(Java.Util.Locale.English.ToLanguageTag());
                    Android.Content.Res.Configuration englishConfig = new Android.Content.Res.Configuration();
                    englishConfig.Locale = englishLocale;
                    BaseContext.Resources.UpdateConfiguration(englishConfig, BaseContext.Resources.DisplayMetrics);
                }
            }

        }

        /// <summary>
        /// GPS counts as enabled when the network location provider exists and is switched on.
        /// Otherwise an indefinite Snackbar warns the user, but the start still goes ahead.
        /// </summary>
        private void StartButton_Click(object sender, EventArgs e)
        {

            #region GPS permission
            if (locationManager.AllProviders.Contains(LocationManager.NetworkProvider)
                && locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
                GPS_enabled_flag = true;
            else
            {
                GPS_enabled_flag = false;
                var snack = Snackbar.Make(rootLayout, Resource.String.gps_not_enabled, Snackbar.LengthIndefinite);
                snack.SetAction(Resource.String.ok_string, v => snack.Dismiss());
                snack.Show();
            }
            #endregion

            #region check for sensor selection flag
            // sensor_allocated_flag becomes true at the first selected sensor found. An empty
            // list, or a list with no selection, leaves it false.
            if (TaltarexGlobal.Singleton.Instance.SensorList.Count > 0)
            {
                foreach (var item in TaltarexGlobal.Singleton.Instance.SensorList)
                {
                    if (item.IsSelected)
                    {
                        sensor_allocated_flag = true;
                        break;
                    }
                    else
                        sensor_allocated_flag = false;
                }
            }
            else
                sensor_allocated_flag = false;
            #endregion

            // The location service starts only when a sensor is selected, the provider is on and
            // location permission was granted. Both flags are then passed on, so the streaming
            // start can act on each one separately.
            if (sensor_allocated_flag && GPS_enabled_flag)
                finalFlag = true;

            if (finalFlag)
            {
                if (TaltarexGlobal.Singleton.Instance.IsGPSAllowed)
                    StartService(startLocationServiceIntent);
            }


            AllConditionsMet_StartDataStreaming(new OnDataLoggingStartEventArgs(sensor_allocated_flag, GPS_enabled_flag));
        }

        /// <summary>
        /// Stops the location service and clears finalFlag, so the next start works out the flags
        /// from scratch.
        /// </summary>
        private void StopButton_Click(object sender, EventArgs e)
        {
            StopService(stopLocationServiceIntent);
            finalFlag = false;
        }




        /// <summary>
        /// Builds the device source from the key and license, turns on file tracing, gets the
        /// Bluetooth data source and registers it as the first pipeline. The pipeline log file is
        /// attached only if both storage permissions are already granted at this point. On a launch
        /// where the user has not yet answered the permission request, no log handle is attached.
        /// </summary>
        public void InitTaltarexBT()
        {



            string key = "<API_KEY>";
            string license = "<API_LICENSE>";

            SolmeLix.EvrelixDevices.DeviceSourcePortable _mDeviceSourcePortable = new SolmeLix.EvrelixDevices.DeviceSourcePortable(key, license);
            InitTrace();
            var truckDs = _mDeviceSourcePortable.GetDataSource(SourceType.TALTAREX_BT);
            _mDeviceSourcePortable.SetDebugOutputStream(Console.WriteLine);
            truckDs.Key = key;
            truckDs.License = license;

            LoadDataSource(truckDs);

            if ( (CheckSelfPermission(Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted) &&
                (CheckSelfPermission(Manifest.Permission.ReadExternalStorage) == Android.Content.PM.Permission.Granted))
            {
                GetLogHandle(new SolmeLix.Android.DataSource.FileStuff());
            }
        }




        /// <summary>
        /// Scan reports success as a bool: false shows a toast, and exceptions are written to the
        /// console. The sensor list is built afterwards by the ComponentScanComplete handler.
        /// </summary>
        public async Task  InitScanAndSelectSensor()
        {
            try
            {
                bool temp = await mPipeline.Scan();

                if (!temp)
                {
                    Toast.MakeText(Android.App.Application.Context, "wrong", ToastLength.Long).Show();
                }

            }
            catch (Exception)
            {
                System.Console.WriteLine("scan exception");
            }
        }

        /// <summary>
        /// The worker thread only posts work to the UI thread. The posted lambda awaits Task.Delay,
        /// which frees the UI thread while waiting, and Dismiss then runs back on the UI thread
        /// after time milliseconds.
        /// </summary>
        private void TimerDelayRemoveDialog(int time)
        {
            new Thread(new ThreadStart(delegate
            {
                RunOnUiThread(async () =>
                {
                    await Task.Delay(time);
                    mProgressDialog.Dismiss();
                });
            })).Start();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.main, menu);
            // Kept so OnShowFragment can toggle item visibility for each page.
            mOptionMenu = menu;

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The file browser opens only from the home, sensor or settings pages, and settings
            // only from the home, file browser or sensor pages. On any other page the press is
            // consumed and does nothing.
            switch (item.ItemId)
            {
                case Resource.Id.action_open_file_browser:
                    if (mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.HomepageTag)
                        || mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.SensorPageTag)
                        || mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.AppSettingTag))
                        GotoFragment(TaltarexGlobal.FragmentTag.FileBrowserTag);
                    return true;
                case Resource.Id.action_app_setting:
                    if (mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.HomepageTag)
                        || mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.FileBrowserTag)
                        || mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.SensorPageTag))
                        GotoFragment(TaltarexGlobal.FragmentTag.AppSettingTag);
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        #region sensor scan
        /// <summary>
        /// Rebuilds mItems from every component in Available state. A component whose Id has saved
        /// settings gets back its alias, MVC, target, mode and GPIO, and is selected again only if
        /// it was saved as selected. A new component gets the default name and mode for its sensor
        /// type.
        /// </summary>
        private async void MComponentManager_ComponentScanComplete(object sender, ComponentScanCompletedEventArgs e)
        {
            int count = 0;
            if (mItems == null)
                mItems = new List<SensorItem>();
            else
                mItems.Clear();

            // Counts every scanned component, not just the Available ones added below.
            TaltarexGlobal.Singleton.Instance.NumberOfTabs = e.ComponentDictionary.Count();

            foreach (SensorTaltarexBt tempC in e.ComponentDictionary.Values.Where(x => x.State == SelectionState.Available))
            {
                //update sensor name
                string sensorName;
                string sensorMode;
                // SensorType codes 14, 16, 17 and 18 pick default names and modes. Any other code
                // gets "Unknown sensor" with EMG RMS mode.
                switch (tempC.Properties.SensorType)
                {
                    case "14":
                        sensorName = TaltarexAvantiAndroid.Util.DefaultSensorNameAndModes.DefaultAvantiName;
                        sensorMode = TaltarexAvantiAndroid.Util.DefaultSensorNameAndModes.DefaultAvantiMode;
                        break;
                    case "16":
                        sensorName = TaltarexAvantiAndroid.Util.DefaultSensorNameAndModes.DefaultQuattroName;
                        sensorMode = TaltarexAvantiAndroid.Util.DefaultSensorNameAndModes.DefaultQuattroMode;
                        break;
                    case "17":
                        sensorName = TaltarexAvantiAndroid.Util.DefaultSensorNameAndModes.DefaultGalileoName;
                        sensorMode = TaltarexAvantiAndroid.Util.DefaultSensorNameAndModes.DefaultGalileoMode;
                        break;
                    case "18":
                        sensorName = TaltarexAvantiAndroid.Util.DefaultSensorNameAndModes.DefaultSnapLeadName;
                        sensorMode = TaltarexAvantiAndroid.Util.DefaultSensorNameAndModes.DefaultSnapLeadMode;
                        break;
                    default:
                        sensorName = "Unknown sensor";
                        sensorMode = "EMG RMS";
                        break;
                }


                //if same sensor, retrieve setting from setting file
                if (TaltarexGlobal.Singleton.Instance.AppSetting._SensorItemDictionary.ContainsKey(tempC.Id))
                {
                    TaltarexSensor.SensorSetting tmpItem = TaltarexGlobal.Singleton.Instance.AppSetting._SensorItemDictionary[tempC.Id];
                    bool isSelected = false;
                    // isSelected holds what SelectComponentAsync returned, so a failed selection
                    // shows as unselected even though the saved setting was selected.
                    if (tmpItem.IsSelected)
                        isSelected = await mComponentManager.SelectComponentAsync(tempC);

                    mItems.Add(new SensorItem
                    {
                        SensorTitle = "Old Fake Title",
                        SensorDetail = "Old Fake Detail",
                        SensorUUID = "Old Fake UUID",
                        SensorName = sensorName,
                        Sensor = tempC,
                        IsSelected = isSelected,
                        SensorID = tempC.Id,
                        AliasName = tmpItem.AliasName,
                        MVCRatio = tmpItem.MVCRatio,
                        IsTarget = tmpItem.IsTarget,
                        TargetMVC = tmpItem.TargetMVC,
                        SensorMode = tmpItem.SensorMode,
                        SensorGPIO = tmpItem.SensorGPIO,
                        ManuName = tempC.Properties.ManuName,
                        ModelName = tempC.Properties.ModelName,
                        SerialNumber = tempC.Properties.SerialNumber,
                        SensorType = tempC.Properties.SensorType,
                        FirmwareVersion = tempC.Properties.FirmwareRevision,
                        Vbatt = tempC.Properties.Vbatt,
                        PowerOnCount = tempC.Properties.PowerOnCount,
                        PowerOnTimeSeconds = tempC.Properties.PowerOnTimeSeconds
                    });



                    // Applies the saved sample mode to the component's configuration, so it
                    // samples as it did before.
                    tempC.Configuration.SelectSampleMode(TaltarexGlobal.Singleton.Instance.AppSetting._SensorItemDictionary[tempC.Id].SensorMode);

                }
                else
                {
                    mItems.Add(new SensorItem
                    {
                        SensorTitle = "Fake title",
                        SensorDetail = "Fake detail",
                        SensorUUID = "Fake UUID",
                        SensorName = sensorName,
                        Sensor = tempC,
                        SensorID = tempC.Id,
                        SensorMode = sensorMode,
                        ManuName = tempC.Properties.ManuName,
                        ModelName = tempC.Properties.ModelName,
                        SerialNumber = tempC.Properties.SerialNumber,
                        SensorType = tempC.Properties.SensorType,
                        FirmwareVersion = tempC.Properties.FirmwareRevision,
                        Vbatt = tempC.Properties.Vbatt,
                        PowerOnCount = tempC.Properties.PowerOnCount,
                        PowerOnTimeSeconds = tempC.Properties.PowerOnTimeSeconds
                    });
                }
                count++;
            }

            //combine the label-read and non-label-has sensors
            List<SensorItem> sensorItemsWithAliasName = mItems.Where(x => !String.IsNullOrEmpty(x.AliasName)).ToList();
            List<SensorItem> SensorItemsWithoutAliasName = mItems.Where(x => String.IsNullOrEmpty(x.AliasName)).ToList();

            //order the sensor items without alias name by sensor ID
            SensorItemsWithoutAliasName.Sort((x, y) => x.SensorID.CompareTo(y.SensorID));

            mItems.Clear();
            mItems.AddRange(SensorItemsWithoutAliasName);
            mItems.AddRange(sensorItemsWithAliasName);

            // Both globals now point at the same list instance.
            TaltarexGlobal.Singleton.Instance.SensorList = mItems;
            TaltarexGlobal.Singleton.Instance.Backup_SensorList = mItems;

            int i = 1;
            foreach (SensorItem si in mItems)
            {
                // Numbering starts at 1 and follows the sorted order, so in the example above the
                // names end in 1, 2 and 3. SensorIndex later labels channels in GetChannelName and
                // the pitch, roll and yaw names.
                si.SensorName += " " + i;
                si.SensorIndex = i;
                i++;
            }

            // Listeners are notified only after the list is final.
            OnSensorScanComplete(new OnSensorScanCompleteEventArgs());

        }
        #endregion

        #region component events
        private void MComponentManager_ComponentAdded(object sender, ComponentAddedEventArgs e)
        {
            Console.WriteLine("fragment1 component added");
        }

        /// <summary>
        /// Writes the message to the trace listeners, formatted with the invariant culture, and to
        /// the console, formatted with the current culture.
        /// </summary>
        public void TraceWriteline(string s, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, s, args));
            Console.WriteLine(s, args);
        }

        private void MComponentManager_ComponentLost(object sender, ComponentLostEventArgs e)
        {
            Console.WriteLine("sensorlist fragment component removed");
            // Removes the lost component's entry by Id. If none matches, FirstOrDefault gives null
            // and Remove returns false, leaving the list unchanged.
            SensorItem matchingSensor = mItems.FirstOrDefault(m => m.SensorID.Equals(e.Component.Id));
            mItems.Remove(matchingSensor);
            TaltarexGlobal.Singleton.Instance.SensorList = mItems;
            TaltarexGlobal.Singleton.Instance.Backup_SensorList = mItems;

            //update the color of homepage sensor symbol
            OnComponentLost(e);
        }

        /// <summary>
        /// The home page redraw is posted to the UI thread, where view changes must run. Exceptions
        /// thrown while posting are only logged.
        /// </summary>
        private void MSensorpageFragment_UpdateHomePageGraphics(object sender, OnSensorSettingSaveEventArgs e)
        {
            try
            {
                RunOnUiThread(() =>
                {
                    mHomepageFragment.UpdateHomePage();
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void MComponentManager_ComponentRemoved(object sender, ComponentRemovedEventArgs e)
        {
            Console.WriteLine("fragment1 component removed");
        }

        /// <summary>
        /// Stores the rate for the frames recorded next, then forwards the event so the home page
        /// can animate.
        /// </summary>
        private void MHeartrateSensorFragment_BeatsPerMinute(object sender, BPMEventArgs e)
        {
            BeatsPerMinute = e.BeatsPerMinute;
            AlertHomePageforBeatsPerMinAnimation(e);
        }

        #endregion

        #region Taltarex BT Component Implementation
        /// <summary>
        /// Registers the source as a pipeline, then takes the pipeline, component manager and
        /// transform manager from the first registered pipeline. The three events wired here make
        /// up the data path: started sets the task flag, data ready records and posts each batch,
        /// and complete finishes any recording.
        /// </summary>
        public void LoadDataSource(IEvrelixDevice ds)
        {
            PipelineController.Instance.AddPipeline(ds);
            mPipeline = PipelineController.Instance.PipelineIds[0];
            mComponentManager = PipelineController.Instance.PipelineIds[0].TaltarexBtManager;
            mTransformManager = PipelineController.Instance.PipelineIds[0].TransformManager;

            mPipeline.CollectionComplete += MPipelineController_CollectionComplete;
            mPipeline.CollectionStarted += MPipelineController_CollectionStarted;
            mPipeline.CollectionDataReady += MPipelineController_CollectionDataReady;
        }

        /// <summary>
        /// Attaches the file handle to the first pipeline's log.
        /// </summary>
        public void GetLogHandle(IFileThing fileHandle)
        {
            PipelineController.Instance.PipelineIds[0].InitLogFile(fileHandle);
        }


        /// <summary>
        /// Runs once per collected batch. It zeroes samples flagged as lost and counts drops,
        /// writes two frames to the file while recording, then posts the batch to mHandler for
        /// display.
        /// </summary>
        private void MPipelineController_CollectionDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            Console.WriteLine("Data Ready");

            for (var i = 0; i < e.Data.Length; i++)
            {
                bool isDrop = false;
                for (var j = 0; j < e.Data[i].Data.Count; j++)
                {
                    // Lost samples are replaced by 0 in place, so both the file and the display
                    // see zeros there. After the loop, isDrop holds the flag of the channel's last
                    // sample, and that alone decides whether this channel's drop counter moves for
                    // the batch.
                    e.Data[i].Data[j] = e.Data[i].IsLostData[j] ? 0 : e.Data[i].Data[j];
                    isDrop = e.Data[i].IsLostData[j];
                }

                //data drop detected
                if (isDrop)
                {
                    Console.WriteLine("Drop Data");
                    mDataDropIndexDictionary[e.Data[i].Id]++;
                }
            }


            //write data frame in shpf file
            if (IsRecordRunning)
            {
                Util.LocationObjects locationObject = TaltarexGlobal.Singleton.Instance.LocationObject;
                int FrameCount;
                //update write file
                lock (DataTransmitLock)
                {
                    Console.WriteLine("Collection Data Ready");

                    // Read again inside the lock. If StopRecord ran between the outer check and
                    // taking the lock, the count is 0 and nothing is written to the closed file.
                    FrameCount = IsRecordRunning ? 2 : 0;
                    // Each batch is written as two frames. In frame i, channel j contributes
                    // ChannelWidth values starting at i times ChannelWidth. With a width of 3,
                    // frame 0 takes indices 0 to 2 and frame 1 takes 3 to 5, so each channel needs
                    // at least two widths of samples.
                    for (var i = 0; i < FrameCount; i++)
                    {
                        var dataTemp = new List<float>();

                        //note: maximum value of x.Data.Count error when component is disconnected in the middle of a session
                        var max = e.Data.Max(a => a.Data.Count);
                        var maxitems = e.Data.Where(a => a.Data.Count == max).ToList();

                        // Batch position j is paired with mShpfChannelList[j], so the order of
                        // e.Data must match the parameter order that InitShpfFile builds by
                        // ChannelIndex.
                        for (var j = 0; j < e.Data.Length; j++)
                        {
                            List<double> tmp = e.Data[j].Data;
                            dataTemp.AddRange(tmp.GetRange(i * mShpfChannelList[j].ChannelWidth, mShpfChannelList[j].ChannelWidth).Select(x => (float)x));
                        }

                        //write heart rate data in each data frame
                        if (TaltarexGlobal.Singleton.Instance.IsHeartrateSensorConnected)
                        {
                            dataTemp.Add(BeatsPerMinute);
                        }
                        

                        //write GPS data in each data frame
                        if (TaltarexGlobal.Singleton.Instance.IsGPSAllowed)
                        {
                            if (locationObject != null)
                            {
                                float lattitude = (float)locationObject.currentBestLocation.Latitude;
                                float longitude = (float)locationObject.currentBestLocation.Longitude;
                                float speed = (float)locationObject.speed;
                                float distance = locationObject.distance;
                                float altitude = (float)locationObject.currentBestLocation.Altitude;

                                dataTemp.Add(lattitude);
                                dataTemp.Add(longitude);
                                dataTemp.Add(speed);
                                dataTemp.Add(distance);
                                dataTemp.Add(altitude);
                            }
                            else
                            {
                                // With no location yet, five zeros keep the frame length equal to
                                // the header's samples per frame.
                                Android.Util.Log.Debug("DATALOGGER", "Location object is null!!!");
                                dataTemp.Add((float)0.0);
                                dataTemp.Add((float)0.0);
                                dataTemp.Add((float)0.0);
                                dataTemp.Add((float)0.0);
                                dataTemp.Add((float)0.0);
                            }
                        }

                       
                            mShpfFile.WriteDataFrame(dataTemp.ToArray());
                    }
                }
            }



            //send message to mHandler
            Message mymsg = Message.Obtain();
            // Message.Obj takes a Java object, so the managed array is wrapped here; handleMessage
            // unwraps it on the UI thread.
            mymsg.Obj = new TaltarexGlobal.JavaObjectWrapper<TransformData[]>(e.Data);
            mHandler.SendMessage(mymsg);
        }




        private void MPipelineController_CollectionStarted(object sender, CollectionStartedEvent e)
        {
            Console.WriteLine("Collection Data Start");
            // Sets IsTaskRunning, which gates the redraws in handleMessage and the result of
            // IsChangeSettingAllowed.
            IsTaskRunning = true;
            OnTaskStart(new TaskStartEventArgs());
        }


        private void MPipelineController_CollectionComplete(object sender, CollectionCompleteEvent e)
        {
            Console.WriteLine("Collection Data Complete");
            // On completion the pipeline is disarmed and any open recording is finished before
            // listeners are told.
            IsTaskRunning = false;
            PipelineController.Instance.PipelineIds[0].DisarmPipeline();
            if (IsRecordRunning)
            {
                StopRecord();
                IsRecordRunning = false;
            }
            OnTaskComplete(new TaskCompleteEventArgs());
        }

        public void InitTrace()
        {
            // Replaces all trace listeners with one that writes to logfile2.txt in the public
            // Downloads folder. FileMode.Create empties the file on every launch. Failures, such
            // as storage not being writable, are swallowed and leave tracing with no listeners.
            System.Diagnostics.Trace.Listeners.Clear();
            string logPath = global::Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            try
            {
                string fileName = "logfile2.txt";
                TextWriterTraceListener logger = new TextWriterTraceListener(new FileStream(System.IO.Path.Combine(logPath, fileName), FileMode.Create, FileAccess.ReadWrite));
                logger.Name = "TextLogger2";
                logger.TraceOutputOptions = TraceOptions.ThreadId | TraceOptions.DateTime;
                System.Diagnostics.Trace.Listeners.Add(logger);
                System.Diagnostics.Trace.AutoFlush = true;
            }
            catch
            {

            }
        }


        #endregion

        #region Action Function
        public override void StartTask()
        {
            // Starts collection on the first pipeline. Data then arrives through the handlers
            // wired in LoadDataSource.
            PipelineController.Instance.PipelineIds[0].Start();
        }

        public override async Task StopTask()
        {
            // The flag is cleared first so redraws stop at once. The pipeline is stopped only if
            // it is running.
            IsTaskRunning = false;
            if (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Running)
            {
                await PipelineController.Instance.PipelineIds[0].Stop();
            }
        }


        public override void StartRecord()
        {
            // The order matters. The stream and file must exist before InitShpfFile writes the
            // header, and IsRecordRunning is set only after the header is written, so no frame can
            // come before it.
            CreateNewShpfFile();
            InitShpfFile();
            IsRecordRunning = true;
            OnRecordDataStart(new RecordStartEventArgs());
        }


        public override void StopRecord()
        {
            // Taking the lock waits out any frame being written. FinishWrite runs before the
            // stream it writes to is closed.
            lock (DataTransmitLock)
            {
                IsRecordRunning = false;
                mShpfFile.FinishWrite();
                mFileStream.Close();
            }

            OnRecordDataStop(new RecordStopEventArgs());
        }

        // Sensor settings may change only while nothing is streaming or recording.
        public override bool IsChangeSettingAllowed => !IsTaskRunning && !IsRecordRunning;

        public override void UpdateSensorList()
        {
            // Publishes mItems again to both globals as a single shared instance.
            TaltarexGlobal.Singleton.Instance.SensorList = mItems;
            TaltarexGlobal.Singleton.Instance.Backup_SensorList = mItems;
        }

        /// <summary>
        /// Names each file Run&lt;n&gt;.shpf in the favourite data folder, using a per-folder
        /// counter that is then advanced. Example: a RunIndex of 4 gives Run4.shpf and leaves the
        /// counter at 5. The folder must already have an entry in _FileRecordDictionary or the
        /// lookup throws, and FileMode.Create overwrites any file with the same name.
        /// </summary>
        public void CreateNewShpfFile()
        {
            string folderPath = TaltarexGlobal.Singleton.Instance.AppSetting._FavouriteDataLocation;
            //check whether directory exists
            Java.IO.File mFileDirectory = new Java.IO.File(folderPath);
            if (!mFileDirectory.Exists())
            {
                // Mkdirs also creates any parent directories that do not exist yet.
                mFileDirectory.Mkdirs();
            }

            _CurrentFilePath = System.IO.Path.Combine(folderPath, string.Format("Run{0}.shpf", TaltarexGlobal.Singleton.Instance.AppSetting._FileRecordDictionary[folderPath].RunIndex));
            TaltarexGlobal.Singleton.Instance.AppSetting._FileRecordDictionary[folderPath].RunIndex++;

            mFileStream = new FileStream(_CurrentFilePath, FileMode.Create, FileAccess.ReadWrite);
            mShpfFile = new Shpf.ShpfFile(mFileStream);
        }

        /// <summary>
        /// change the number of channel based on channel selection and add shpf channel
        /// item into the list
        /// </summary>
        public void InitShpfFile()
        {
            // Builds one parameter per output channel in ChannelIndex order, which follows
            // MapIndex from GenerateTransforms. Heart-rate and GPS channels are appended after
            // them, then the header and the parameter list are written.
            int channelSampleCount = 0;
            List<Shpf.ShpfChannelParameter> channelParameterList = new List<Shpf.ShpfChannelParameter>();

            // Max throws on an empty dictionary, so GenerateTransforms must have produced at least
            // one output channel.
            double maxFrequency = mOuputChannelDict.Values.Max(y => y.Frequency);
            for (int i = 0; i < mOuputChannelDict.Count; i++)
            {
                // Depends on ChannelIndex values running from 0 with no gaps; a gap would give
                // null here and throw below.
                TaltarexSensor.TaltarexChannel mTaltarexChannel = mOuputChannelDict.Values.Where((x) => x.ChannelIndex == i).FirstOrDefault();

                // Rates are relative to the fastest channel. Example: a 1000 Hz channel with a
                // 2000 Hz maximum gets a transmit multiple of 0.5.
                Shpf.ShpfChannelParameter mShpfChannel = new Shpf.ShpfChannelParameter(
                Channel_number: i,
                Scale: mTaltarexChannel.Gain,
                Delay: 0,
                Slope: 1, //Volts/Units
                Offset: 0, //Volts
                Filter_Cutoff: 1000,
                Transmit_channel_number: i,
                Signal_low: mTaltarexChannel.MinValue, //plotting
                Signal_high: mTaltarexChannel.MaxValue, //plotting
                Data_rate: mTaltarexChannel.Frequency,
                Trigger_data_rate: maxFrequency,
                Transmit_multiple: mTaltarexChannel.Frequency / maxFrequency,
                _Source_channel_number: i,
                _Display_channel_number: i,
                _Display_enable: true,
                _Transmit_enable: true,
                _Lead_off: -1,
                _Mean: 0,
                _Samples_per_frame: mTaltarexChannel.SamplesPerFrame,
                _Name: mTaltarexChannel.ParentName + ": " + mTaltarexChannel.ChannelName,
                _Yaxis_units: mTaltarexChannel.Unit,
                _Xaxis_units: "Taltarex BT",
                _Hpf_type: Shpf.Global.HpfChannelType.hpf_no_filter,
                _Datatype: Shpf.Global.ChannelDataType.CHAN_TYPE_PLOT_AND_RECORD,
                _Start_trigger: "Start Trigger",
                _Stop_trigger: "Stop Trigger",
                _Original_timestamp: DateTime.Now.ToString()
                );

                //
                //Samples Per Frame is set in the TaltarexChannel constructor
                //
                channelParameterList.Add(mShpfChannel);
                channelSampleCount += mTaltarexChannel.SamplesPerFrame; // Required to write the shpf header
            }


            // Whether a heart-rate device is present is decided once per recording and stored
            // globally. The data handler adds BPM to frames only when this header includes that
            // channel.
            bool isSensorConnected = CheckHeartrateSensorConnection();
            TaltarexGlobal.Singleton.Instance.IsHeartrateSensorConnected = isSensorConnected;

            if (TaltarexGlobal.Singleton.Instance.IsHeartrateSensorConnected)
            {
                Shpf.ShpfChannelParameter bpmSinglePram = InitializeHeartRateChannelParameters();
                channelParameterList.Add(bpmSinglePram);
                channelSampleCount += 1;
            }


            //initialize and combine GPS channel params with other channel params
            if (TaltarexGlobal.Singleton.Instance.IsGPSAllowed)
            {
                List<Shpf.ShpfChannelParameter> gpsChannelParameters = InitializeGPSChannelParameters();
                channelParameterList.AddRange(gpsChannelParameters);
                // Five GPS channels with one sample each, matching the five values the data
                // handler appends to every frame.
                channelSampleCount += 5;
            }


            mShpfChannelList = channelParameterList;
            // SamplesPerFrame is the per-frame total. Example: two channels of 10 samples plus
            // heart rate and GPS give 20 + 1 + 5 = 26.
            mShpfHeader = new Shpf.ShpfHeader(
                    Type: Shpf.Global.ShpfProcessorType.TaltarexBT,
                    DataSource: Shpf.Global.ShpfDataSource.sds_TaltarexBT,
                    ChannelCount: channelParameterList.Count,
                    SamplesPerFrame: channelSampleCount
                );

            // CreateNewShpfFile must have run first.
            if (mShpfFile == null)
                throw new NullReferenceException("Shpf File is Null");

            mShpfFile.WriteHeader(mShpfHeader);
            mShpfFile.WriteParameterList(mShpfChannelList);
        }

        
        /// <summary>
        /// Builds five single-sample channels numbered after the sensor channels; with 8 output
        /// channels they take numbers 8 to 12. Data_rate is fixed at 67 and the transmit multiple
        /// is 67 divided by the fastest rate, for example 0.067 at 1000 Hz.
        /// </summary>
        private List<Shpf.ShpfChannelParameter> InitializeGPSChannelParameters()
        {
            List<Shpf.ShpfChannelParameter> gpsChannelsParameters = new List<Shpf.ShpfChannelParameter>();

            double maxFrequency = mOuputChannelDict.Values.Max(y => y.Frequency);
            List<string> gpsChannelName = new List<string> { "Lattitude", "Longitude", "Speed", "Distance", "Altitude" };
            List<string> gpsChannelUnit = new List<string> { "degrees", "degrees", "m/sec", "meters", "meters" };

            TaltarexSensor.TaltarexChannel mTaltarexChannel = mOuputChannelDict.Values.Where((x) => x.ChannelIndex == 0).FirstOrDefault();
            for (int i = 0; i < gpsChannelName.Count; i++)
            {
                Shpf.ShpfChannelParameter mShpfChannel = new Shpf.ShpfChannelParameter(
                Channel_number: i + mOuputChannelDict.Count,
                Scale: 0,
                Delay: 0,
                Slope: 1, //Volts/Units
                Offset: 0, //Volts
                Filter_Cutoff: 1000,
                Transmit_channel_number: i + mOuputChannelDict.Count,
                Signal_low: (float)-360, //plotting
                Signal_high: (float)360, //plotting
                Data_rate: 67,
                Trigger_data_rate: maxFrequency,
                Transmit_multiple: 67 / maxFrequency,
                _Source_channel_number: i + mOuputChannelDict.Count,
                _Display_channel_number: i + mOuputChannelDict.Count,
                _Display_enable: true,
                _Transmit_enable: true,
                _Lead_off: -1,
                _Mean: 0,
                _Samples_per_frame: 1,
                _Name: "Device GPS: " + gpsChannelName[i],
                _Yaxis_units: gpsChannelUnit[i],
                _Xaxis_units: "GPS",
                _Hpf_type: Shpf.Global.HpfChannelType.hpf_no_filter,
                _Datatype: Shpf.Global.ChannelDataType.CHAN_TYPE_PLOT_AND_RECORD,
                _Start_trigger: "Start Trigger",
                _Stop_trigger: "Stop Trigger",
                _Original_timestamp: DateTime.Now.ToString()
                );

                gpsChannelsParameters.Add(mShpfChannel);
            }
            return gpsChannelsParameters;
        }

        /// <summary>
        /// Looks for a GATT-connected Bluetooth device whose name starts with the prefix checked
        /// below. Devices with a null name are skipped, and only the name is checked.
        /// </summary>
        private bool CheckHeartrateSensorConnection()
        {
            bool isSensorConnected = false;
            BluetoothManager bluetoothManager = (BluetoothManager)GetSystemService(BluetoothService);
            IList<BluetoothDevice> devices;

            devices = bluetoothManager.GetConnectedDevices(ProfileType.Gatt);

            List<BluetoothDevice> bluetoothDevices = devices.ToList();
            foreach (BluetoothDevice device in bluetoothDevices)
            {
                if (device.Name != null && device.Name.StartsWith("Polar "))
                {
                    isSensorConnected = true;
                    break;
                }
            }
            return isSensorConnected;
        }

        /// <summary>
        /// Builds one single-sample channel plotted from 0 to 250 bpm. Its transmit, source and
        /// display numbers are the output-channel count plus 6, for example 14 with 8 channels,
        /// while Channel_number is 0. The name is read from the global HeartRateSensor, which must
        /// be set.
        /// </summary>
        private Shpf.ShpfChannelParameter InitializeHeartRateChannelParameters()
        {
            double maxFrequency = mOuputChannelDict.Values.Max(y => y.Frequency);

            return new Shpf.ShpfChannelParameter(
                                  Channel_number: 0,
                                  Scale: 0,
                                  Delay: 0,
                                  Slope: 1,
                                  Offset: 0,
                                  Filter_Cutoff: 1000,
                                  Transmit_channel_number: 5 + mOuputChannelDict.Count + 1,
                                  Signal_low: (float)0,
                                  Signal_high: (float)250,
                                  Data_rate: 67,
                                  Trigger_data_rate: maxFrequency,
                                  Transmit_multiple: 67 / maxFrequency,
                                  _Source_channel_number: 5 + mOuputChannelDict.Count + 1,
                                  _Display_channel_number: 5 + mOuputChannelDict.Count + 1,
                                  _Display_enable: true,
                                  _Transmit_enable: true,
                                  _Lead_off: -1,
                                  _Mean: 0,
                                  _Samples_per_frame: 1,
                                  _Name: TaltarexGlobal.Singleton.Instance.HeartRateSensor.Name + ": " + "Heart Rate Sensor",
                                  _Yaxis_units: "bpm",
                                  _Xaxis_units: "heart_rate_channel",
                                  _Hpf_type: Shpf.Global.HpfChannelType.hpf_no_filter,
                                  _Datatype: Shpf.Global.ChannelDataType.CHAN_TYPE_PLOT_AND_RECORD,
                                  _Start_trigger: "null",
                                  _Stop_trigger: "null",
                                  _Original_timestamp: DateTime.Now.ToString()
                                  );
        }



        /// <summary>
        /// Works in two passes over the selected components. The first counts output channels for
        /// OutputConfig.NumChannels. The second builds the transforms and maps each output channel
        /// to a running MapIndex, which becomes the TaltarexChannel.ChannelIndex used to order the
        /// file's channel parameters.
        /// </summary>
        public override OutputConfig GenerateTransforms()
        {
            // Every call rebuilds all three dictionaries and clears the transform list, so each
            // output channel gets a fresh GUID and counters starting at zero.
            mDataLineIndexDictionary = new Dictionary<Guid, int>();
            mDataDropIndexDictionary = new Dictionary<Guid, int>();
            mOuputChannelDict = new Dictionary<Guid, TaltarexSensor.TaltarexChannel>();

            if (PipelineController.Instance.PipelineIds[0].TransformManager.TransformList.Count > 0)
                PipelineController.Instance.PipelineIds[0].TransformManager.TransformList.Clear();

            int TotalChannelCount = 0;
            int OrientChannelCount = 0;

            // First pass. Example: an allocated component with 10 Bluetooth channels, with
            // orientation enabled and shown as pitch, roll and yaw, adds 10 - 5 = 5 raw channels
            // and 3 orientation channels, so NumChannels becomes 8.
            for (int i = 0; i < PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components.Count; i++)
            {
                if (PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].State == SelectionState.Allocated)
                {
                    BTCompConfig ComponentConfig = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].Configuration;

                    if (ComponentConfig.IsComponentAvailable())
                    {
                        TotalChannelCount += PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels.Count;

                        if (ComponentConfig.IsOrientationEnabled && TaltarexGlobal.Singleton.Instance.AppSetting.IsPitchRollYawDisplay)
                        {
                            TotalChannelCount -= 5;
                            OrientChannelCount += 3;

                        }
                    }

                }
            }

            OutputConfig outConfig = new OutputConfig();
            outConfig.NumChannels = TotalChannelCount + OrientChannelCount;
            int MapIndex = 0;

            for (int i = 0; i < PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components.Count; i++)
            {
                if (PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].State == SelectionState.Allocated)
                {
                    //sensor associated with the component
                    SensorItem mCurrentSensor = TaltarexGlobal.Singleton.Instance.SensorList.First(t => t.SensorID.Equals(PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].Id));
                    string sensorAlias = String.IsNullOrEmpty(mCurrentSensor.AliasName) ? mCurrentSensor.SensorName : mCurrentSensor.AliasName;

                    BTCompConfig ComponentConfig = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].Configuration;

                    if (ComponentConfig.IsComponentAvailable())
                    {
                        int BtChanCount = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels.Count;
                        string[] ChannelName = GetChannelName(ComponentConfig, mCurrentSensor.Sensor.Name, mCurrentSensor.SensorIndex, BtChanCount);
                        Console.WriteLine(ChannelName);
                        Console.WriteLine("****************************************************************");
                        // Pitch-roll-yaw mode needs at least five channels. The last five form the
                        // orientation block, which GetChannelName labels Quat W, X, Y, Z and
                        // Accuracy.
                        if (ComponentConfig.IsOrientationEnabled & TaltarexGlobal.Singleton.Instance.AppSetting.IsPitchRollYawDisplay)
                        {
                            if (BtChanCount < 5)
                            {
                                throw new Exception("Invalid Orientation setting");
                            }

                            // The channels before that block stay raw. With 10 channels, indices 0
                            // to 4 become outputs at the next five MapIndex values. With exactly
                            // five channels this count is 0 and only the orientation transform is
                            // added.
                            var RawDataLength = BtChanCount - 5;
                            if (RawDataLength > 0)
                            {
                                //add a raw data transform, then add its output channels
                                TransformRawData xForm = new TransformRawData(RawDataLength, RawDataLength);
                                PipelineController.Instance.PipelineIds[0].TransformManager.AddTransform(xForm);

                                for (int j = 0; j < RawDataLength; j++)
                                {
                                    var ibtc = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels[j];
                                    var tc = new ChannelTransform(
                                        ibtc.FrameInterval,
                                        ibtc.SamplesPerFrame,
                                        PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels[j].Unit
                                        );
                                    PipelineController.Instance.PipelineIds[0].TransformManager.AddInputChannel(xForm, ibtc);
                                    PipelineController.Instance.PipelineIds[0].TransformManager.AddOutputChannel(xForm, tc);


                                    var channelguid = outConfig.MapOutputChannel(MapIndex, tc);
                                    mOuputChannelDict.Add(channelguid, new TaltarexSensor.TaltarexChannel(channelguid, ChannelName[j], mCurrentSensor.SensorID, sensorAlias, MapIndex,
                                                                                                        ibtc.SampleRate, ibtc.SamplesPerFrame,
                                                                                                        (TaltarexSensor.TaltarexChannelTypes)ibtc.Type, ibtc.Unit, ibtc.MinValue, ibtc.MaxValue, ibtc.Gain));

                                    mDataLineIndexDictionary.Add(channelguid, 0);
                                    mDataDropIndexDictionary.Add(channelguid, 0);
                                    MapIndex += 1;
                                }
                            }

                            //add an orientation transform, its output channels (these cannot be seen in Taltarex Control Utility)
                            TransformOrientationData Orientx = new TransformOrientationData(4, 3);
                            PipelineController.Instance.PipelineIds[0].TransformManager.AddTransform(Orientx);

                            // The inputs are the four channels from BtChanCount-5 to
                            // BtChanCount-2, which is indices 5 to 8 out of 10; the block's last
                            // channel is not fed in. The transform takes 4 inputs and produces 3
                            // outputs in degrees.
                            var PIBc = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels[BtChanCount - 5];
                            var PUBc = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels[BtChanCount - 4];
                            var PYBc = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels[BtChanCount - 3];
                            var PInterimBc = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels[BtChanCount - 2];

                            var PCtc = new ChannelTransform(PIBc.FrameInterval, PIBc.SamplesPerFrame, Units.DEGS);
                            var PURtc = new ChannelTransform(PUBc.FrameInterval, PUBc.SamplesPerFrame, Units.DEGS);
                            var PYtc = new ChannelTransform(PYBc.FrameInterval, PYBc.SamplesPerFrame, Units.DEGS);

                            PipelineController.Instance.PipelineIds[0].TransformManager.AddInputChannel(Orientx, PIBc);
                            PipelineController.Instance.PipelineIds[0].TransformManager.AddInputChannel(Orientx, PUBc);
                            PipelineController.Instance.PipelineIds[0].TransformManager.AddInputChannel(Orientx, PYBc);
                            PipelineController.Instance.PipelineIds[0].TransformManager.AddInputChannel(Orientx, PInterimBc);

                            PipelineController.Instance.PipelineIds[0].TransformManager.AddOutputChannel(Orientx, PCtc);
                            PipelineController.Instance.PipelineIds[0].TransformManager.AddOutputChannel(Orientx, PURtc);
                            PipelineController.Instance.PipelineIds[0].TransformManager.AddOutputChannel(Orientx, PYtc);


                            // Pitch, roll and yaw take the next three MapIndex values. All three
                            // use the first input channel's rate and samples per frame, a range of
                            // -180 to 180, and a gain of 1.
                            var Ortchannelguid = outConfig.MapOutputChannel(MapIndex, PCtc);
                            mOuputChannelDict.Add(Ortchannelguid, new TaltarexSensor.TaltarexChannel(Ortchannelguid, "Pitch " + mCurrentSensor.SensorIndex, mCurrentSensor.SensorID, sensorAlias, MapIndex,
                                                                                                PIBc.SampleRate, PIBc.SamplesPerFrame,
                                                                                                TaltarexSensor.TaltarexChannelTypes.PitchRollYaw, Units.DEGS, -180, 180, 1));

                            mDataLineIndexDictionary.Add(Ortchannelguid, 0);
                            mDataDropIndexDictionary.Add(Ortchannelguid, 0);
                            MapIndex += 1;

                            //Roll
                            var OrtchannelguidRoll = outConfig.MapOutputChannel(MapIndex, PURtc);
                            mOuputChannelDict.Add(OrtchannelguidRoll, new TaltarexSensor.TaltarexChannel(OrtchannelguidRoll, "Roll " + mCurrentSensor.SensorIndex, mCurrentSensor.SensorID, sensorAlias, MapIndex,
                                                                                                PIBc.SampleRate, PIBc.SamplesPerFrame,
                                                                                                TaltarexSensor.TaltarexChannelTypes.PitchRollYaw, Units.DEGS, -180, 180, 1));

                            mDataLineIndexDictionary.Add(OrtchannelguidRoll, 0);
                            mDataDropIndexDictionary.Add(OrtchannelguidRoll, 0);
                            MapIndex += 1;

                            //Yaw
                            var OrtchannelguidYaw = outConfig.MapOutputChannel(MapIndex, PYtc);
                            mOuputChannelDict.Add(OrtchannelguidYaw, new TaltarexSensor.TaltarexChannel(OrtchannelguidYaw, "Yaw " + mCurrentSensor.SensorIndex, mCurrentSensor.SensorID, sensorAlias, MapIndex,
                                                                                                PIBc.SampleRate, PIBc.SamplesPerFrame,
                                                                                                TaltarexSensor.TaltarexChannelTypes.PitchRollYaw, Units.DEGS, -180, 180, 1));

                            mDataLineIndexDictionary.Add(OrtchannelguidYaw, 0);
                            mDataDropIndexDictionary.Add(OrtchannelguidYaw, 0);
                            MapIndex += 1;
                        }
                        else
                        {
                            // Without pitch-roll-yaw, every Bluetooth channel passes through raw
                            // with one output each.
                            TransformRawData xForm = new TransformRawData(BtChanCount, BtChanCount);
                            PipelineController.Instance.PipelineIds[0].TransformManager.AddTransform(xForm);
                            for (int j = 0; j < BtChanCount; j++)
                            {
                                var ibtc = PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels[j];
                                var tc = new ChannelTransform(
                                    ibtc.FrameInterval,
                                    ibtc.SamplesPerFrame,
                                    PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components[i].BtChannels[j].Unit
                                    );

                                PipelineController.Instance.PipelineIds[0].TransformManager.AddInputChannel(xForm, ibtc);
                                PipelineController.Instance.PipelineIds[0].TransformManager.AddOutputChannel(xForm, tc);


                                // MapOutputChannel returns the GUID under which this channel is
                                // stored in all three dictionaries. MapIndex becomes its
                                // ChannelIndex, which InitShpfFile uses to order the file's
                                // channels.
                                var channelguid = outConfig.MapOutputChannel(MapIndex, tc);
                                mOuputChannelDict.Add(channelguid, new TaltarexSensor.TaltarexChannel(channelguid, ChannelName[j], mCurrentSensor.SensorID, sensorAlias, MapIndex,
                                                                                                ibtc.SampleRate, ibtc.SamplesPerFrame,
                                                                                                (TaltarexSensor.TaltarexChannelTypes)ibtc.Type, ibtc.Unit, ibtc.MinValue, ibtc.MaxValue, ibtc.Gain));

                                mDataLineIndexDictionary.Add(channelguid, 0);
                                mDataDropIndexDictionary.Add(channelguid, 0);
                                MapIndex += 1;
                            }
                        }
                    }
                }
            }

            return outConfig;
        }


        /// <summary>
        /// Builds count names in the component's channel order: each available channel repeated by
        /// its multiplex count, then the accelerometer, gyro and magnetometer triples, then the
        /// quaternion block. Returns null when the component is unavailable. Fewer names than count
        /// leave null entries and show a mismatch toast; more would index past the array.
        /// </summary>
        public string[] GetChannelName(BTCompConfig someconfig, string name, int sensorIndex, int count)
        {
            char letter = 'A';
            string[] ChannelName = new string[count];
            int channelindex = 0;

            // get names for the two types of emg
            if (someconfig.IsComponentAvailable())
            {
                for (int i = 0; i < someconfig.NumChannels; i++)
                {

                    if (someconfig.IsChannelAvailable(i))
                    {
                        int type = someconfig.GetChanOperationType(i);
                        string typeString;
                        // Operation type codes map to labels; any code outside 0 to 3 reads as
                        // RAW.
                        switch (type)
                        {
                            case 0: typeString = "EMG"; break;
                            case 1: typeString = "ArithmeticMean"; break;
                            case 2: typeString = "EMG RMS"; break;
                            case 3: typeString = "FFT"; break;
                            default: typeString = "RAW"; break;
                        }

                        // Names containing 16 or 17 get a letter suffix that runs across all of
                        // the sensor's channels, for example EMG RMS 3.A then EMG RMS 3.B. Names
                        // containing 14 or 18 get no letter, so multiplexed channels share a name.
                        // A name matching none of these gets no entries for the channel.
                        if (name.IndexOf("16", StringComparison.OrdinalIgnoreCase) >= 0 || (name.IndexOf("17", StringComparison.OrdinalIgnoreCase) >= 0))
                        {
                            for (int j = 0; j < someconfig.GetChanMultiplex(i); j++)
                            {
                                ChannelName[channelindex] = typeString + " " + sensorIndex + "." + letter;
                                channelindex++;
                                letter++;
                            }
                        }
                        else if ((name.IndexOf("14", StringComparison.OrdinalIgnoreCase) >= 0) || name.IndexOf("18", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            for (int j = 0; j < someconfig.GetChanMultiplex(i); j++)
                            {
                                ChannelName[channelindex] = typeString + " " + sensorIndex;
                                channelindex++;

                            }
                        }
                    }
                }
                // get names for accelerometer
                if (someconfig.IsAccEnabled)
                {
                    ChannelName[channelindex] = "Acc " + sensorIndex + ".X";
                    channelindex++;
                    ChannelName[channelindex] = "Acc " + sensorIndex + ".Y";
                    channelindex++;
                    ChannelName[channelindex] = "Acc " + sensorIndex + ".Z";
                    channelindex++;
                }
                // names for gyro
                if (someconfig.IsGyroEnabled)
                {
                    ChannelName[channelindex] = "Gyro " + sensorIndex + ".X";
                    channelindex++;
                    ChannelName[channelindex] = "Gyro " + sensorIndex + ".Y";
                    channelindex++;
                    ChannelName[channelindex] = "Gyro " + sensorIndex + ".Z";
                    channelindex++;
                }
                //names for magnetremoter
                if (someconfig.IsMagEnabled)
                {
                    ChannelName[channelindex] = "Mag " + sensorIndex + ".X";
                    channelindex++;
                    ChannelName[channelindex] = "Mag " + sensorIndex + ".Y";
                    channelindex++;
                    ChannelName[channelindex] = "Mag " + sensorIndex + ".Z";
                    channelindex++;
                }
                //names for orientation
                if (someconfig.IsOrientationEnabled)
                {
                    ChannelName[channelindex] = "Quat " + sensorIndex + ".W";
                    channelindex++;
                    ChannelName[channelindex] = "Quat " + sensorIndex + ".X";
                    channelindex++;
                    ChannelName[channelindex] = "Quat " + sensorIndex + ".Y";
                    channelindex++;
                    ChannelName[channelindex] = "Quat " + sensorIndex + ".Z";
                    channelindex++;
                    ChannelName[channelindex] = "Quat " + sensorIndex + ".Accuracy";
                    channelindex++;
                }
                if (channelindex != count)
                {
                    Toast.MakeText(this, "Error: Channel mismatch", ToastLength.Short).Show();
                }

                return ChannelName;
            }

            return null;
        }
        #endregion


        #region handleMessage
        public void handleMessage(Message msg)
        {

            var dataSet = ((TaltarexGlobal.JavaObjectWrapper<TransformData[]>)msg.Obj).Value;

            Console.WriteLine("message received in looper");

            // Runs on the main looper. Redraws happen only while a task is running, and an open
            // dialog fragment takes the batch instead of the page.
            if (IsTaskRunning)
            {
                if (mCurrentDialogFrag != null)
                {
                    mCurrentDialogFrag.InvalidateFragment(dataSet);
                }
                    
                else if (mCurrentMajorFragment != null)
                {
                    mCurrentMajorFragment.InvalidateFragment(dataSet);
                }
            }


        }
        #endregion

        /// <summary>
        /// Hides the current page and shows the target, then pushes the change onto the back stack
        /// under the target's tag, which OnBackPressed reads. The last two animations play when
        /// this entry is popped.
        /// </summary>
        private void GotoFragment(String tag)
        {
            Android.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();
            Android.App.Fragment mSourceFragment = FragmentManager.FindFragmentByTag(mCurrentMajorFragment.MajorFragmentTag);
            Android.App.Fragment mDestinationFragment = FragmentManager.FindFragmentByTag(tag);
            mCurrentMajorFragment = (IMajorFragment)mDestinationFragment;
            transaction.SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_to_left,
                                            Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
            transaction.Hide(mSourceFragment);
            transaction.Show(mDestinationFragment);
            transaction.AddToBackStack(mDestinationFragment.Tag);
            transaction.Commit();
        }

        /// <summary>
        /// Same transaction as GotoFragment, but the source page comes from the event instead of
        /// the current page.
        /// </summary>
        private void OnSwitchFragment(object sender, OnSwitchFragmentEventArgs e)
        {
            Console.WriteLine("From {0} to {1}", e.SourceFragmentTag, e.DestinationFragmentTag);
            Android.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();
            Android.App.Fragment mSourceFragment = FragmentManager.FindFragmentByTag(e.SourceFragmentTag);
            Android.App.Fragment mDestinationFragment = FragmentManager.FindFragmentByTag(e.DestinationFragmentTag);
            mCurrentMajorFragment = (IMajorFragment)mDestinationFragment;
            transaction.SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_to_left,
                                            Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
            transaction.Hide(mSourceFragment);
            transaction.Show(mDestinationFragment);
            transaction.AddToBackStack(mDestinationFragment.Tag);
            transaction.Commit();
        }

        private void OnShowFragment(object sender, OnShowFragmentEventArgs e)
        {
            // Sets the current page, then the menu items. The file browser item is hidden on the
            // sensor, file-browser and workout pages; the settings item is hidden only on the
            // workout page. mOptionMenu must already have been created.
            mCurrentMajorFragment = e.ShowMajorFragment;
            Console.WriteLine("current major fragment: {0}", mCurrentMajorFragment.MajorFragmentTag);

            if (mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.HomepageTag))
            {
                mOptionMenu.FindItem(Resource.Id.action_open_file_browser).SetVisible(true);
                mOptionMenu.FindItem(Resource.Id.action_app_setting).SetVisible(true);
            }
            else if (mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.SensorPageTag))
            {
                mOptionMenu.FindItem(Resource.Id.action_open_file_browser).SetVisible(false);
                mOptionMenu.FindItem(Resource.Id.action_app_setting).SetVisible(true);
            }
            else if (mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.FileBrowserTag))
            {
                mOptionMenu.FindItem(Resource.Id.action_open_file_browser).SetVisible(false);
                mOptionMenu.FindItem(Resource.Id.action_app_setting).SetVisible(true);
            }
            else if (mCurrentMajorFragment.MajorFragmentTag.Equals(TaltarexGlobal.FragmentTag.WorkoutPageTag))
            {
                mOptionMenu.FindItem(Resource.Id.action_open_file_browser).SetVisible(false);
                mOptionMenu.FindItem(Resource.Id.action_app_setting).SetVisible(false);
            }
            else
            {
                mOptionMenu.FindItem(Resource.Id.action_open_file_browser).SetVisible(true);
                mOptionMenu.FindItem(Resource.Id.action_app_setting).SetVisible(true);
            }


        }


    }
}
