using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Channels.BT
{
    /// <summary>
    /// This channel will store and mark if there is a fault in the system. Like EMG, this will be 16 bit.
    /// </summary>
    internal class ChannelBtFaultLog : ChannelBt
    {
        private float InternalGain;
        private readonly float[] _MinRange = new float[4] { -0.012f, -0.012f, -0.0055f, -0.0055f };
        private readonly float[] _MaxRange = new float[4] { 0.012f, 0.012f, 0.0055f, 0.0055f };

        private readonly float[] _SensitivityScaleFactor = new float[] { 150, 150, 300, 300 };
        /// <summary>
        /// This is the general purpose channel class. These Channels are created by the Taltarex Component.
        /// The developer will use sensor.channel[0] to get the Channels created. 
        /// </summary>
        public ChannelBtFaultLog(int samplesPerFrame, int sampleSize, double frameInterval, int range) : base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.Debug, Units.VOLTS)
        {
            // Uses the same range tables as EMG, so range must be 0-3.
            InternalGain = _SensitivityScaleFactor[range];
            MinValue = _MinRange[range];
            MaxValue = _MaxRange[range];
            Gain = _SensitivityScaleFactor[range];

        }

        public override double GetScaledSample(double sample)
        {
            // Same scaling as EMG. For example, raw 49152 at range 0 gives 0.825 / 150 = 0.0055.
            return (((short)(sample - 32768)) * 3.3) / 65535 / InternalGain;
        }
    }
}
