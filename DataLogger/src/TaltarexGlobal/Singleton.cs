/*
 * Holds app-wide state in one lazily created object. This covers the pipeline and its component,
 * transform and file handlers, the sensor lists and settings dictionary, the user settings,
 * location data, heart-rate sensor and file filter. Instance creates the object on first access
 * and returns that same object afterward, and the private constructor keeps other code from making
 * another. Every member is a plain get and set with no checks. A page that replaces a value
 * therefore replaces it for every other reader.
 */
using Android.Bluetooth;

using DataLogger.TaltarexSensor;
using DataLogger.Util;

using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Configurations;
using SolmeLix.Contracts;
using SolmeLix.EvrelixDevices;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;

using System.Collections.Generic;

namespace DataLogger.TaltarexGlobal
{
    public class Singleton
    {
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static Singleton instance;

        private Pipeline mPipeline;
        private ITaltarexBtManager mCompManager;
        private ITransformManager mTransManager;
        private IFileThing mFileHandle;

        /// <summary>
        /// The lists and the dictionary start empty rather than null, though their setters accept
        /// any value, null included.
        /// </summary>
        private List<SensorItem> mSensorList = new List<SensorItem>();
        private SortedDictionary<string, SensorSetting> mSensorDictionary = new SortedDictionary<string, SensorSetting>();

        private List<SensorItem> mBackupSensorList = new List<SensorItem>();

        private Singleton()
        {
        }

        /// <summary>
        /// Starts null; readers of AppSetting, such as the settings page, need it assigned first.
        /// </summary>
        private DataLogger.Util.UserSettings mUserSetting;
        private DataLogger.Util.LocationObjects mLocationObject;

        private bool mIsHeartrateSensorConnected;
        private BluetoothDevice mHeartRateSensor;

        /// <summary>
        /// Default filter pattern, matching files with the .shpf extension.
        /// </summary>
        private string mCurrentFileFilter = "*.shpf";

        private int mNumberOfTabs;

        /// <summary>
        /// GPS stays off until something sets this to true.
        /// </summary>
        private bool mIsGPSAllowed = false;

        public int NumberOfTabs
        {
            get => mNumberOfTabs;
            set => mNumberOfTabs = value;
        }

        public Pipeline _Pipeline
        {
            get => mPipeline;
            set => mPipeline = value;
        }

        public ITaltarexBtManager _ComponentManager
        {
            get => mCompManager;
            set => mCompManager = value;
        }

        public ITransformManager _TransformManager
        {
            get => mTransManager;
            set => mTransManager = value;
        }

        public IFileThing _FileHandle
        {
            get => mFileHandle;
            set => mFileHandle = value;
        }

        public List<SensorItem> SensorList
        {
            get => mSensorList;
            set => mSensorList = value;
        }

        
        /// <summary>
        /// HashTable for storaging sensor setting. Key = Sensor Name, Value = SensorSetting object
        /// </summary>
        public SortedDictionary<string, SensorSetting> SensorDictionary
        {
            // Kept in key order by the default string comparer, so enumeration yields sensors in
            // name order.
            get => mSensorDictionary;
            set => mSensorDictionary = value;
        }

        public List<SensorItem> Backup_SensorList
        {
            get => mBackupSensorList;
            set => mBackupSensorList = value;
        }

        public string SolmeLixVersion
        {
            get; set;
        }

        public string AvantiAppVersion
        {
            get; set;
        }

        /// <summary>
        /// App Global Setting
        /// </summary>
        public UserSettings AppSetting
        {
            get => mUserSetting;
            set => mUserSetting = value;
        }

        public LocationObjects LocationObject
        {
            get => mLocationObject;
            set => mLocationObject = value;
        }

        public bool IsHeartrateSensorConnected
        {
            get => mIsHeartrateSensorConnected;
            set => mIsHeartrateSensorConnected = value;
        }

        public bool IsGPSAllowed
        {
            get => mIsGPSAllowed;
            set => mIsGPSAllowed = value;
        }



        public BluetoothDevice HeartRateSensor
        {
            get => mHeartRateSensor;
            set => mHeartRateSensor = value;
        }

        public string CurrentFileFilter
        {
            get => mCurrentFileFilter;
            set => mCurrentFileFilter = value;
        }

        public static Singleton Instance
        {
            get
            {
                // Created on the first read; every later read returns the same object.
                if (instance == null)
                {
                    instance = new Singleton();
                }

                return instance;
            }
        }
    }
}
