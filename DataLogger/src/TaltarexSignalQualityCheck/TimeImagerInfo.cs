/*
 * Holds a sample rate and an initial time, fixed at construction and exposed read-only; when only
 * the rate is given, the initial time is DateTime.MinValue.
 */
using System;

namespace DataLogger.TaltarexSignalQualityCheck
{
    public class TimeImagerInfo
    {
        private double mSampleRate;
        private DateTime mInitialTime;

        /// <summary>
        /// Private, so every instance gets its values through one of the public constructors.
        /// </summary>
        private TimeImagerInfo()
        {

        }

        public TimeImagerInfo(double inSampleRate, DateTime inInitialTime)
        {
            mSampleRate = inSampleRate;
            mInitialTime = inInitialTime;
        }

        public TimeImagerInfo(double inSampleRate)
        {
            mSampleRate = inSampleRate;
            mInitialTime = DateTime.MinValue;
        }

        public double SampleRate
        {
            get { return mSampleRate; }
        }

        public DateTime InitialTime
        {
            get { return mInitialTime; }
        }
    }
}
