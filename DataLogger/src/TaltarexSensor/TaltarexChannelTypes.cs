namespace DataLogger.TaltarexSensor
{
    /// <summary>
    /// Raw device channels come first, then channels produced by transforms. Values follow
    /// declaration order, so EMG is 0 and PitchRollYaw is 11. Reordering changes any stored or cast
    /// value.
    /// </summary>
    public enum TaltarexChannelTypes
    {
        EMG,        // Devices:    EMG, IMU, AUX modes
        ANALOG,     // Devices:    AUX mode

        RMS,        // Transforms: RMS
        ArithmeticMean,        // Transforms: ArithmeticMean
        MedianFrequency,       // Transforms: MedianFrequency

        ACC,        // Transforms: Orientation
        GYRO,       // Transforms: Orientation
        MAG,        // Transforms: Orientation
        ORIENTATION,// Transforms: Orientation
        ACCURACY,   // Transforms: Orientation

        Debug,      // Transforms: DebugData

        PitchRollYaw // Transforms: PitchRollYaw
    }
}
