using System;
using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Channels.BT { 
    /// <summary>
    /// Base for BT channels. The frame interval comes from the sensor configuration instead of a
    /// fixed value.
    /// </summary>
    public abstract class ChannelBt : Channel
    {
        /// <summary>
        /// This is the sample size of the channel (16 or 32 bit)
        /// </summary>
        internal int SampleSize;

        /// <summary>
        /// This is the gain of the sample size for post processing (if any)
        /// </summary>
        public double Gain;


        /// <summary>
        /// This is the general purpose channel class. These Channels are created by the Taltarex Component.
        /// The developer will use sensor.channel[0] to get the Channels created. 
        /// </summary>
        /// <param name="unit"> If user will be displaying data (i.e. graph) it will display with this unit </param>
        protected ChannelBt(int samplesPerFrame, int sampleSize, double frameInterval, ChannelTypes type , Units unit) : base(unit)
        {
            Type = type;
            SamplesPerFrame = samplesPerFrame;
            // This assigns the SampleSize field declared here, which hides Channel.SampleSize.
            // Through a Channel reference it reads 0.
            SampleSize = sampleSize;
            FrameInterval = frameInterval;
        }
    }
}
