/*
 * Base for Taltarex channels: fixes the frame interval at 0.0135 s and derives NativeSampleRate
 * from it, e.g. 10 samples per frame gives about 740.7 Hz.
 */
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex
{
    public abstract class ChannelTaltarex : Channel
    {
        protected ChannelTaltarex(int samplesPerFrame, int sampleSize, Units unit) : base(unit)
        {
            FrameInterval = (0.0135);
            SamplesPerFrame = samplesPerFrame;
            SampleSize = sampleSize;
            NativeSampleRate = SamplesPerFrame / FrameInterval;
        }
        
    }
}
