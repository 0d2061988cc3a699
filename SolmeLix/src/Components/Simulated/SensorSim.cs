using System;
using System.Linq;
using System.Collections.Generic;
using SolmeLix.Utils;
using SolmeLix.Channels;
using SolmeLix.Channels.Simulated;
using SolmeLix.Configurations;
using SolmeLix.Configurations.Component;
using SolmeLix.Exceptions;
using SolmeLix.Frames;


namespace SolmeLix.Components.Simulated {    
    /// <summary>
    /// A component for a simulated sensor
    /// </summary>
    public class SensorSim : Component
    {
        /// <summary>
        /// Typed view of InternalConfiguration. It is null when a non-simulated configuration is
        /// stored.
        /// </summary>
        public new SimCompConfig Configuration
        {
            get { return InternalConfiguration as SimCompConfig; }
            set { InternalConfiguration = value; }
        } 
        /// <summary>
        /// Holds the same objects as Chans, cast to ChannelSim. Rebuilt on every LoadConfiguration.
        /// </summary>
        public List<ChannelSim> SimChannels;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        public SensorSim(Guid id) : base(id)
        {
            State = SelectionState.Allocated;
        }

        /// <summary>
        /// This function sets up the default configuration required for the sensor.
        /// </summary>
        internal override void LoadConfiguration()
        {
            Chans = new List<Channel>();


            var config = this.InternalConfiguration as SimCompConfig;

            for (var c = 0; c < config.NumChannels; c++)
            {
                // The argument is samples per frame divided by the frame interval, truncated to
                // int. For example, 10 samples over 0.5 s gives 20.
                Chans.Add(new ChannelSim(
                    (int)(config.GetChanSamplesPerFrame(c) / config.GetChanFrameInterval(c)),//samples per frame
                    Units.VOLTS));
            }

            SimChannels = Chans.Cast<ChannelSim>().ToList();

        }

        /// <summary>
        /// Once the application has finished its configuration of the sensor, this function
        /// commits it to the sensor device.
        /// </summary>
        internal override void UpdateConfiguration(ComponentConfig config)
        {
            // Only simulated configurations are accepted.
            if(config.Type != ConfigType.Simulated) throw new ComponentException("Error, incorrect configuration applied to taltarex sensor ");
            base.UpdateConfiguration(config);
        }

        /// <summary>
        /// Clears the channels of the sensor
        /// </summary>
        internal override void UnloadConfiguration()
        {
            Chans.Clear();
        }


        /// <summary>
        /// function that will parse a frame into packets that can be stored and used by the app. 
        /// </summary>
        /// <param name="f"></param>
        internal override void ParseFrames(FwFrame f)
        {
            var frame = f as SimFrame;

            
            for (var c = 0; c < frame.mData.Length; c++)
            {
                // Values are dealt round-robin, so with 3 channels index 4 goes to channel 1. An
                // empty Chans makes the modulo throw.
                Chans[c % Chans.Count].AddSample(frame.mData[c]);
                // Simulated samples are never marked as lost.
                Chans[c % Chans.Count].AddLostFrameFlag(false);
            }
        }
        
    }
}
