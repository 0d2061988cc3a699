/*
 * Channel for already-processed values: it stores samples without scaling and without the base
 * storage cap, and scaling is unsupported.
 */
using System;
using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Channels.Transform {
    public class ChannelTransform : Channel {

        public ChannelTransform(double frameInterval, int samplesPerFrame, Units unit) : base(unit)
        {
            FrameInterval = frameInterval;
            SamplesPerFrame = samplesPerFrame;
        }

        public override double GetScaledSample(double sample)
        {
            // So ScaledSamples throws once Samples holds any value; with no samples it returns an
            // empty list.
            throw new NotSupportedException();
        }

        public override void AddSample(double sample)
        {
            // Skips the base check that stops adding after 5001 samples, so no limit applies here.
            Samples.Add(sample);
        }
    }
}
