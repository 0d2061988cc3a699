using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Channels {
    /// <summary>
    /// Base for all channels. It stores raw samples and lost-frame flags and scales them on read
    /// through GetScaledSample.
    /// </summary>
    public abstract class Channel {


        /// <summary>
        /// This is the general purpose channel class. These Channels are created by the Taltarex Component.
        /// The developer will use sensor.channel[0] to get the Channels created. 
        /// </summary>
        /// <param name="unit"> If user will be displaying data (i.e. graph) it will display with this unit </param>
        protected Channel(Units unit)
        {
            Unit = unit;
            // Each instance gets a new Guid.
            Id = Guid.NewGuid();
            Samples = new List<double>();
            LostFrameFlag = new List<bool>();
        }




        //Fields
        //List of Samples
        public List<double> Samples { get; set; }
        public List<bool> LostFrameFlag { get; set; }


        /// <summary>
        /// This property is the total number of samples stored for the channel. Should happen every 27ms (or whatever
        /// the update rate is on the sensor itself)
        /// </summary>
        public int SamplesPerFrame { get; set; }


        /// <summary>
        /// This property is the total number of bytes it takes to represent the data. 
        /// </summary>
        public int SampleSize { get; set; }

        /// <summary>
        /// This property is the total number of samples per second (Hz). 
        /// </summary>
        public double SampleRate => (SamplesPerFrame) / FrameInterval;

        /// <summary>
        /// This property is the total number of scaled samples per second (Hz). 
        /// </summary>
        public double NativeSampleRate { get; set; }


        /// <summary>
        /// The frame interval in seconds. 
        /// </summary>
        public double FrameInterval;

        /// <summary>
        /// This is a string of the name of the channel created by the component. Format is ch1..chn
        /// </summary>
        public string Name;

        /// <summary>
        /// This is the list of scaled samples the user will be graphing. 
        /// </summary>
        public List<double> ScaledSamples => ScaleSamples();

        /// <summary>
        /// This is the type of channel created by the (i.e. EMG, Accelerometer, post-processing channel
        /// </summary>
        public ChannelTypes Type;

        /// <summary>
        /// Unit new samples should be scaled by.
        /// </summary>
        public Units Unit { get; set; }

        /// <summary>
        /// the max value from the output of the channel
        /// </summary>
        public double MaxValue;
        /// <summary>
        ///  the min value from the output of the channel
        /// </summary>
        public double MinValue;


        /// <summary>
        /// The flag to indicate if the channel has been bound to the component
        /// </summary>
        public bool IsBound { get; set; }


        /// <summary>
        /// Id for this channel instance.
        /// </summary>
        public Guid Id { get; set; }


        /// <summary>
        /// Abstract function that handles scaling the sample to its appropriate unit
        /// </summary>
        /// <param name="sample"></param>
        /// <returns></returns>
        public abstract double GetScaledSample(double sample);


        /// <summary>
        /// Function that adds a sample
        /// </summary>
        /// <param name="sample"></param>
        public virtual void AddSample(double sample) {

            // Samples stop at 5001 entries. Later samples are dropped and only a trace message is
            // written.
            if (Samples.Count > 5000) {
                Trace.Message($"Channel Internal Storage Limit, no new samples will be added...");
                return;
            }

            Samples.Add(sample);
        }


        /// <summary>
        /// This function will add whether or not this sample was generate from a lost frame
        /// </summary>
        /// <param name="flag"></param>
        public virtual void AddLostFrameFlag(bool flag)
        {
            LostFrameFlag.Add(flag);
        }

        /// <summary>
        /// Function that scales the internal sample storage
        /// </summary>
        /// <returns></returns>
        public virtual List<double> ScaleSamples() {

            // Built fresh from Samples on each call, and ScaledSamples calls it too, so every read
            // allocates a new list.
            return Samples.Select(GetScaledSample).ToList();
        }



    }
}
