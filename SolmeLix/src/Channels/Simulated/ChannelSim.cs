/*
 * Simulated channel that returns stored values unscaled; its frame interval is fixed at one
 * second, so SampleRate equals SamplesPerFrame.
 */
using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Channels.Simulated {
    public class ChannelSim : Channel {

        public ChannelSim(int samplesPerFrame, Units unit) : base(unit)
        {
            FrameInterval = 1.0;
            SamplesPerFrame = samplesPerFrame;
        }

        public override double GetScaledSample(double sample)
        {
            return sample;
        }


    }
}
