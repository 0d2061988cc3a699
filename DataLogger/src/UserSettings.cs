/*
 * Holds the settings and state the app keeps: data locations, per-sensor settings keyed by Guid,
 * per-session file records, display flags and language. The constructor fills defaults and seeds
 * one file record for the default session; Reset restores only part of them.
 */
using System;
using System.Collections.Generic;
using DataLogger.TaltarexSensor;
using Newtonsoft.Json;

namespace DataLogger.Util
{
    /// <summary>
    /// This class is used to hold the environment information application last used
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// Getter only, so it is set once in the constructor and Reset cannot change it.
        /// </summary>
        public string _DefaultDataLocation { get; }

        public string _FavouriteDataLocation { get; set; }

        public Dictionary<Guid, SensorSetting> _SensorItemDictionary { get; set; }

        public DateTime LastUpdateTime { get; set; }

        public FileRecord CurrentFileRecord { get; set; }

        public Dictionary<string, FileRecord> _FileRecordDictionary { get; set; }

        public bool IsSaveData { get; set; }

        public bool IsPitchRollYawDisplay { get; set; }

        public bool IsNormalizeEMGGraph { get; set; }

        public bool IsShowData { get; set; }

        public bool IsLightTheme { get; set; }

        public bool IsRenameEnable { get; set; }

        public string language { get; set; }


        /// <summary>
        /// Creates an instance of the <see cref="UserSettings"/> class.
        /// </summary>
        public UserSettings()
        {
            LastUpdateTime = new DateTime();
            LastUpdateTime = DateTime.Now;
            _FavouriteDataLocation = AppGlobal.APP_DEFAULT_SESSION;
            _DefaultDataLocation = AppGlobal.APP_DEFAULT_SESSION;
            IsSaveData = true;
            IsRenameEnable = true;
            IsPitchRollYawDisplay = true;
            IsShowData = true;
            IsLightTheme = true;
            language = null;
            IsNormalizeEMGGraph = false;
            _SensorItemDictionary = new Dictionary<Guid, SensorSetting>();
            _FileRecordDictionary = new Dictionary<string, FileRecord>();
            // The record is keyed by its own session name, so the dictionary starts with exactly
            // one entry, for the default session.
            var defaultFileRecord = new FileRecord(AppGlobal.APP_DEFAULT_SESSION);
            _FileRecordDictionary.Add(defaultFileRecord.SessionName, defaultFileRecord);
        }

        /// <summary>
        /// Leaves IsShowData, IsLightTheme, language, the file records, CurrentFileRecord and the
        /// default location untouched. It replaces the sensor dictionary with a new empty one
        /// rather than clearing the old one.
        /// </summary>
        public void Reset()
        {
            LastUpdateTime = new DateTime();
            LastUpdateTime = DateTime.Now;
            _FavouriteDataLocation = AppGlobal.APP_DEFAULT_SESSION;
            IsSaveData = true;
            IsRenameEnable = true;
            IsPitchRollYawDisplay = true;
            _SensorItemDictionary = new Dictionary<Guid, SensorSetting>();
            IsNormalizeEMGGraph = false;
        }
    }

    public class FileRecord
    {
        public string SessionName;
        /// <summary>
        /// Starts at 1 for every new record.
        /// </summary>
        public int RunIndex = 1;

        public FileRecord(string name)
        {
            SessionName = name;
            RunIndex = 1;
        }
    }
}
