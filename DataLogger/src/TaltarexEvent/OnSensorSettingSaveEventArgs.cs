/*
 * Carries a saved sensor setting to handlers as read-only properties.
 */
using System;
using DataLogger.TaltarexManager;

namespace DataLogger.TaltarexEvent
{
    public class OnSensorSettingSaveEventArgs : EventArgs
    {
        int mIndex;
        string mAliasName;
        string mMode;

        public int Index
        {
            get { return mIndex; }
        }

        public string AliasName
        {
            get { return mAliasName; }
        }

        public string Mode
        {
            get { return mMode; }
        }

        /// <summary>
        /// Only the alias is set here, so Index stays 0 and Mode stays null.
        /// </summary>
        public OnSensorSettingSaveEventArgs(string aliasName)
        {
            mAliasName = aliasName;
        }
    }
}
