/*
 * Lists the configuration kinds: simulated, two device kinds, or other.
 */
namespace SolmeLix.Utils
{
    public enum ConfigType
    {
        Simulated,
        TaltarexBle,
        TaltarexRf,
        Other
    }
}
