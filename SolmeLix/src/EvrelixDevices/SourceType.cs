/*
 * Lists the kinds of data source: simulated, two device kinds, or other.
 */
namespace SolmeLix.EvrelixDevices
{
    public enum SourceType
    {
        SIMULATED,
        TALTAREX_RF,
        TALTAREX_BT,
        OTHER
    }
}
