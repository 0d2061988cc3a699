using SolmeLix.Channels;
using SolmeLix.Exceptions;
using System;
using System.Collections.Generic;

namespace SolmeLix.Configurations
{
    /// <summary>
    /// Output configuration is tasked mapping inputs to outputs. 
    /// It holds channel and sensor ids to be pushed to the outside world.
    /// </summary>
    public class OutputConfig
    { 
        /// <summary>
        /// maps channel id's to index id's
        /// </summary>
        private Dictionary<Guid, int> mChannelIds;

        /// <summary>
        /// Maximum numbe rof channels that the device will accept
        /// </summary>
        private int mNumChannels;

        /// <summary>
        /// Number of channels that the datasource will push to the outside world
        /// </summary>
        public int NumChannels
        {
            get
            {
                return mNumChannels;
            }
            set
            {
                mNumChannels = value;
            }
        }

        /// <summary>
        /// Default constructor, creates empty configuration
        /// </summary>
        public OutputConfig()
        {
            // Starts with no mappings; NumChannels stays zero until set, so every MapOutputChannel
            // call throws until then.
            mChannelIds = new Dictionary<Guid, int>();
        }

        public Guid MapOutputChannel(int outputIdx, Channel c)
        {
            // Valid slots run from 0 to NumChannels minus one; with NumChannels 4, index 4 is
            // rejected.
            if (outputIdx >= 0 && outputIdx < NumChannels)
            {
                // Dictionary.Add throws ArgumentException if this channel is already mapped, so a
                // channel binds to one slot only. Two channels may share a slot.
                mChannelIds.Add(c.Id, outputIdx);
                return c.Id;
            }
            else
            {
                // Reached for a negative index or one at or above NumChannels.
                throw new ChannelBindingException("Error Generating I/O mapping for output, channel idx is out of bounds");
            }
        }

        internal int GetOutputChannel(Guid idx)
        {
            // An unmapped id throws rather than returning a default slot, so callers must map
            // first.
            if (mChannelIds.ContainsKey(idx))
                return mChannelIds[idx];
            else
            {
                throw new ChannelBindingException("Error retrieving I/O mapping for output, channel idx is out of bounds");
            }
        }
    }
}
