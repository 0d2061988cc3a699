/*
 * Lists the measurement units. Members number from 0 in order, so reordering them changes their
 * numeric values.
 */
namespace SolmeLix.Utils
{
    public enum Units
    {
        VOLTS,

        G,

        MICROTESLA,

        DEG_S,

        DEGS,

        Quaternion,
        
        QuaternionAccuracy,

        Orientation,

        OrientationAccuracy,

        Hz
    }
}
