/*
 * Numbers sensor states from 0 to 3, going from Normal through the two checking states to
 * Unavailable.
 */
namespace SolmeLix.DataSources
{
    internal enum SensorState
    {
        Normal = 0,
        NeedCheck = 1,
        UnderCheck = 2,
        Unavailable = 3
    }
}
