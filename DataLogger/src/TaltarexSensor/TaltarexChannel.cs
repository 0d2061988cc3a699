/*
 * Describes one sensor channel: its own and its parent's GUID and name, index, sampling frequency,
 * samples per frame, type, unit text, value range and gain. These are set once by the constructor
 * and exposed read-only; only FrameInterval and the two index counters can change afterwards.
 */
using SolmeLix.Utils;
using System;

namespace DataLogger.TaltarexSensor
{
    /// <summary>
    /// Defines a sensor channel object
    /// </summary>
    public class TaltarexChannel
    {
        #region Fields
        // EMG, Analog, EMG RMS, ..
        public static string[] TypeStrings = new string[]
        {
            "EMG", "ANALOG", "EMG RMS", "ArithmeticMean", "MedianFrequency",
            "ACC", "GYRO", "MAG", "ORIENTATION", "ACCURACY", "Debug"
        };

        private Guid mChannelGuid;
        private string mChannelName;
        private Guid mParentGuid;
        private string mParentName;
        private double mFrequency;
        private int mChannelIndex;
        private TaltarexChannelTypes mChannelType;
        private int mSamplePerFrame;
        private string mUnit;
        private double mGain;
        private double mMinValue;
        private double mMaxValue;

        /// <summary>
        /// Public field that the constructor never sets, so it stays 0 until a caller assigns it.
        /// </summary>
        public double FrameInterval;
        #endregion

        #region Public Properties


        public double MinValue => mMinValue;
        public double MaxValue => mMaxValue;

        public Guid ParentGuid => mParentGuid;

        public Guid ChannelGuid => mChannelGuid;
        public string ParentName => mParentName;
        public string ChannelName => mChannelName;
        public double Frequency => mFrequency;
        public int ChannelIndex => mChannelIndex;
        public string Unit => mUnit;
        public double Gain => mGain;

        /// <summary>
        /// Both counters are reset to zero by the constructor, and nothing in this class changes
        /// them.
        /// </summary>
        public int DataIndexCounter { get; set; }
        public int DropDataIndexCounter { get; set; }
        public TaltarexChannelTypes Type => mChannelType;
        public int SamplesPerFrame => mSamplePerFrame;
        #endregion

        #region Unit String
        /// <summary>
        /// Indexed by the numeric value of the Units argument, so the entry order must follow the
        /// Units values: value 2 yields "uT". A value below 0 or above 9 makes the constructor
        /// throw IndexOutOfRangeException.
        /// </summary>
        public static string[] UnitStrings = new string[]
        { "V", "G", "uT", "dps", "degrees", "Quaternion", "QuaternionAccuracy", "Orientation", "OrientationAccuracy", "Hz"};
        #endregion

        #region Ctor
        /// <summary>
        /// min, max and gain are all doubles, so a call that swaps them still compiles; keep the
        /// argument order matched to the parameters.
        /// </summary>
        public TaltarexChannel(
            Guid channelGuid,
            string channelName,
            Guid parentGuid,
            string parentName,
            int index,
            double freq,
            int samplePerFrame,
            TaltarexChannelTypes type,
            Units unit,
            double min,
            double max,
            double gain
            )
        {
            mChannelGuid = channelGuid;
            mChannelName = channelName;
            mParentGuid = parentGuid;
            mParentName = parentName;
            mChannelIndex = index;
            mFrequency = freq;
            mSamplePerFrame = samplePerFrame;
            mChannelType = type;
            mUnit = UnitStrings[Convert.ToInt32(unit)];
            mMinValue = min;
            mMaxValue = max;
            mGain = gain;
            this.DataIndexCounter = 0;
            this.DropDataIndexCounter = 0;
        }
        #endregion
    }
}
