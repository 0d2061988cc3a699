using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Channels.BT
{
    internal class ChannelBtDebug : ChannelBt
    {
        /// <summary>
        /// This is the general purpose channel class. These Channels are created by the Taltarex Component.
        /// The developer will use sensor.channel[0] to get the Channels created. 
        /// </summary>
        internal ChannelBtDebug(int samplesPerFrame, int sampleSize, double frameInterval) : base(samplesPerFrame, sampleSize, frameInterval, ChannelTypes.Debug, Units.VOLTS)
        {

        }

        public override double GetScaledSample(double sample)
        {
            // No gain is applied. For example, raw 49152 gives about 0.825.
            return (((short)(sample - 32768)) * 3.3) / 65535;
        }
    }
}
