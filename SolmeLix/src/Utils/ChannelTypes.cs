

/*
 * Lists the channel kinds. The members have no explicit values, so they number from 0 in order,
 * and inserting one shifts all later values.
 */
namespace SolmeLix.Utils
{
    public enum ChannelTypes
    {
        EMG,

        ANALOG,

        RMS,

        ArithmeticMean,

        MedianFrequency,

        ACC,

        GYRO,

        MAG,

        ORIENTATION,

        ACCURACY,

        Debug
    }
}
