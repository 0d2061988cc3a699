using System.Linq;
using SolmeLix.Utils;
using Plugin.BLE.Abstractions;
namespace SolmeLix.Channels.BT { 
    /// <summary>
    /// Processes the EMG data from the sensor
    /// </summary>
    internal class ChannelBtEmg : ChannelBt
    {

        private float InternalGain;
        private readonly float[] _MinRange = new float[4] { -0.012f, -0.012f, -0.0055f, -0.0055f };
        private readonly float[] _MaxRange = new float[4] { 0.012f, 0.012f, 0.0055f, 0.0055f };

        private readonly float[] _SensitivityScaleFactor = new float[] { 150, 150, 300, 300 };

        /// <summary>
        /// This is the general purpose channel class. These Channels are created by the Taltarex Component.
        /// The developer will use sensor.channel[0] to get the Channels created. 
        /// </summary>
        internal ChannelBtEmg(int samplesPerFrame, int sampleSize, double frameInterval, int range) : base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.EMG, Units.VOLTS)
        {
            // Range must be 0-3 because it indexes all three tables.
            InternalGain = _SensitivityScaleFactor[range];
            Gain = _SensitivityScaleFactor[range];
            MinValue = _MinRange[range];
            MaxValue = _MaxRange[range];
        }
        /// <summary>
        /// This is the general purpose channel class. These Channels are created by the Taltarex Component.
        /// The developer will use sensor.channel[0] to get the Channels created. 
        /// </summary>
        internal ChannelBtEmg(int samplesPerFrame, int sampleSize, double frameInterval, int range, int type) : base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.EMG, Units.VOLTS)
        {
            // Type 30 skips the sensitivity division, but min and max are still indexed by range,
            // so range must still be 0-3.
            if (type == 30)
            {
                InternalGain = 1;
                Gain = 1;
            }
            else
            {
                InternalGain = _SensitivityScaleFactor[range];
                Gain = _SensitivityScaleFactor[range];
            }
            
            MinValue = _MinRange[range];
            MaxValue = _MaxRange[range];

        }

        public override double GetScaledSample(double sample)
        {
            // For example, raw 49152 with gain 300 gives 0.825 / 300 ≈ 0.00275.
            return (((short)(sample - 32768)) * 3.3) / 65535 / InternalGain;
        }
    }
}
