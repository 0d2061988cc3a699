/*
 * Chooses between default and custom channel binding.
 */
using SolmeLix.Channels;

namespace SolmeLix.Utils
{
    public enum ChannelBindingOptions
    {
        DEFAULT,

        CUSTOM
    }
}
