/*
 * Carries a single read-only flag telling handlers whether data has been saved.
 */
using System;

namespace DataLogger.TaltarexEvent
{
    public class OnSaveDataChangeEventArgs : EventArgs
    {
        bool mIsDataSaved;

        public OnSaveDataChangeEventArgs(bool isSave)
        {
            mIsDataSaved = isSave;
        }

        public bool IsDataSaved
        {
            get { return mIsDataSaved; }
        }
    }
}
