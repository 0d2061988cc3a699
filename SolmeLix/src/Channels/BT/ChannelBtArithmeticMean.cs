using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Channels.BT
{
    internal class ChannelBtArithmeticMean : ChannelBt
    {
        private float InternalGain;
        private readonly float[] _MinRange = new float[4] { -0.012f, -0.012f, -0.0055f, -0.0055f };
        private readonly float[] _MaxRange = new float[4] { 0.012f, 0.012f, 0.0055f, 0.0055f };

        private readonly float[] _SensitivityScaleFactor = new float[] { 150, 150, 300, 300 };

        /// <summary>
        /// This is the general purpose channel class. These Channels are created by the Taltarex Component.
        /// The developer will use sensor.channel[0] to get the Channels created. 
        /// </summary>
        internal ChannelBtArithmeticMean(int samplesPerFrame, int sampleSize, double frameInterval, int range) : base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.ArithmeticMean, Units.VOLTS)
        {
            // Range 0-3 selects the gain and limits: ranges 0-1 give ±0.012 and ranges 2-3 give
            // ±0.0055.
            InternalGain = _SensitivityScaleFactor[range];
            MinValue = _MinRange[range];
            MaxValue = _MaxRange[range];
            this.Gain = _SensitivityScaleFactor[range];

        }

        public override double GetScaledSample(double sample)
        { 
           // For example, raw 32769 at range 0 gives 3.3 / 65535 / 150 ≈ 3.36e-7.
           return (((short)(sample - 32768)) * 3.3) / 65535 / InternalGain;
        }
    }
}
