/*
 * Configuration for the simulated component type, holding a sampling rate, samples per frame and
 * frame interval for each channel in parallel arrays sized by NumChannels. NumChannels must be set
 * before any per-channel call. Out-of-range channels make the setter return false and the getters
 * return -1.
 */
using SolmeLix.Utils;

namespace SolmeLix.Configurations.Component
{
    public class SimCompConfig : ComponentConfig //The "Simulated" component type is not a hardware-bound schema, so there is no xml file.
    {
        private int mNumChannels;
        public int NumChannels
        {
            get
            {
                return mNumChannels;
            }
            set
            {
                // Setting the count reallocates all three arrays and discards earlier per-channel
                // values. Before the first set the count is 0, so every channel index fails the
                // range check.
                mNumChannels = value;
                mChanSamplingRates = new double[value];
                mChanSamplesPerFrame = new int[value];
                mChanIntervals = new double[value];
            }
        }
        private double[] mChanSamplingRates;
        private int[] mChanSamplesPerFrame;
        private double[] mChanIntervals;

        public SimCompConfig() : base(Utils.ConfigType.Simulated)
        {

        }

        /// <summary>
        /// Returns false and changes nothing when channelNum is outside 0 to NumChannels - 1.
        /// </summary>
        public bool SetChanSamplingRate(int channelNum, int samplesPerFrame, double interval)
        {
            if ((channelNum >= 0) && (channelNum < this.NumChannels))
            {
                // The integer is divided by a double, so the result is a double. For example, 100
                // samples per frame at a 0.05 s interval gives 2000 samples per second. An
                // interval of 0 gives infinity, or NaN when samplesPerFrame is also 0.
                mChanSamplingRates[channelNum] = samplesPerFrame / interval; //samples per second = samples per frame / seconds per frame
                mChanSamplesPerFrame[channelNum] = samplesPerFrame;
                mChanIntervals[channelNum] = interval;
            }
            else
                return false;
            return true;
        }
        public double GetChanSamplingRate(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < this.NumChannels))
                return mChanSamplingRates[channelNum];
            else
                return -1f;
        }
        public int GetChanSamplesPerFrame(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < this.NumChannels))
                return mChanSamplesPerFrame[channelNum];
            else
                return -1;
        }
        public double GetChanFrameInterval(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < this.NumChannels))
                return mChanIntervals[channelNum];
            else
                return -1f;
        }
    }
}
