namespace CynoNo.AndroidPlot.Global
{
    /// <summary>
    /// Values run 0 to 21 with no gaps; code that casts integers depends on these exact numbers.
    /// </summary>
    public enum DataFormat
    {
        /*
         * In EMG according to scale of view… in analog or digital
         */
        EMG_mV = 0,
        EMG_6mV = 1,
        EMG_12mV = 2,
        EMG_V = 3,
        ACC_2G = 4,
        ACC_4G = 5,
        ACC_8G = 6,
        ACC_16G = 7,
        GYRO_250DPS = 8,
        GYRO_500DPS = 9,
        GYRO_1000DPS = 10,
        GYRO_2000DPS = 11,
        MAG = 12,

        /*
         * Arithmetic mean calculation
         */
        ArithmeticMean = 13,
        RMS_6mV = 14,
        RMS_12mV = 15,


        /*
         * Fast Fourier
         */
        FFT = 16,

        /*
         * Orientation format date
         */
        Orientation = 17,

        /*
         * Accuracy
         */
        Accuracy = 18,

        /*
         * Pitch Roll and Yaw
         */
        PitchRollYaw = 19,

        /*
         * Pulse in BPP
         */
        Pulse = 20,

        TEST = 21,
    }
}
