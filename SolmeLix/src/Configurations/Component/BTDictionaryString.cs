/*
 * Holds attribute name strings for a Bluetooth sensor configuration. There are identity and frame
 * keys, then sample and operation keys for four analog inputs, the accelerometer, gyroscope,
 * magnetometer and orientation, and finally a memory usage key. The groups follow the same order,
 * with parallel key sets, as the submode groups of RfDictionary in TaltarexRfCompConfig, spelled
 * differently.
 */
using System;

namespace SolmeLix.Configurations.Component
{
    internal static class BTDictionaryString
    {
        /// <summary>
        /// Identity and descriptive keys. Each value is the same text as its field name.
        /// </summary>
        internal static readonly string ID = "ID";
        internal static readonly string Type = "Type";
        internal static readonly string Mode = "Mode";
        internal static readonly string Tag = "Tag";
        internal static readonly string Description = "Description";

        /// <summary>
        /// Frame-level keys for timing, connection timeout, GPIO and data layout.
        /// </summary>
        internal static readonly string FrameInterval = "FrameInterval";
        internal static readonly string ConnectionTimeout = "ConnectionTimeout";
        internal static readonly string GPIO = "GPIO";
        internal static readonly string Data_Size = "Data_Size";
        /// <summary>
        /// The value uses a lowercase "per", the same text as RfDictionary.Packets_per_Frame.
        /// String comparison is case-sensitive by default, so any lookup must use this exact
        /// spelling.
        /// </summary>
        internal static readonly string Packets_Per_Frame = "Packets_per_Frame";

        //Analog 1
        internal static readonly string Analog_1_SampleRate = "Analog1SampleRate";
        /// <summary>
        /// Each analog group has nine keys. They are sample rate, frequency and size, multiplex
        /// count, and operation type, window size, update rate, frequency and overlap. These
        /// parallel RfDictionary's submode types 1, 5, 6 and 7.
        /// </summary>
        internal static readonly string Analog_1_SampleFreq = "Analog1SampleFreq";
        internal static readonly string Analog_1_SampleSize = "Analog1SampleSize";
        internal static readonly string Analog_1_Multiplex = "Analog1Multiplex";
        internal static readonly string Analog_1_OpType = "Analog1OpType";
        internal static readonly string Analog_1_OpWinSize = "Analog1OpWinSize";
        internal static readonly string Analog_1_OpWinRate = "Analog1OpWinRate";
        internal static readonly string Analog_1_OpFreq = "Analog1OpFreq";
        internal static readonly string Analog_1_OpOverlap = "Analog1OpOverlap";

        //Analog 2
        internal static readonly string Analog_2_SampleRate = "Analog2SampleRate";
        /// <summary>
        /// Same nine keys as Analog 1, with the digit 2 in each value.
        /// </summary>
        internal static readonly string Analog_2_SampleFreq = "Analog2SampleFreq";
        internal static readonly string Analog_2_SampleSize = "Analog2SampleSize";
        internal static readonly string Analog_2_Multiplex = "Analog2Multiplex";
        internal static readonly string Analog_2_OpType = "Analog2OpType";
        internal static readonly string Analog_2_OpWinSize = "Analog2OpWinSize";
        internal static readonly string Analog_2_OpWinRate = "Analog2OpWinRate";
        internal static readonly string Analog_2_OpFreq = "Analog2OpFreq";
        internal static readonly string Analog_2_OpOverlap = "Analog2OpOverlap";

        //Analog 3
        internal static readonly string Analog_3_SampleRate = "Analog3SampleRate";
        /// <summary>
        /// Same nine keys as Analog 1, with the digit 3 in each value.
        /// </summary>
        internal static readonly string Analog_3_SampleFreq = "Analog3SampleFreq";
        internal static readonly string Analog_3_SampleSize = "Analog3SampleSize";
        internal static readonly string Analog_3_Multiplex = "Analog3Multiplex";
        internal static readonly string Analog_3_OpType = "Analog3OpType";
        internal static readonly string Analog_3_OpWinSize = "Analog3OpWinSize";
        internal static readonly string Analog_3_OpWinRate = "Analog3OpWinRate";
        internal static readonly string Analog_3_OpFreq = "Analog3OpFreq";
        internal static readonly string Analog_3_OpOverlap = "Analog3OpOverlap";

        //Analog 4
        internal static readonly string Analog_4_SampleRate = "Analog4SampleRate";
        /// <summary>
        /// Same nine keys as Analog 1, with the digit 4 in each value.
        /// </summary>
        internal static readonly string Analog_4_SampleFreq = "Analog4SampleFreq";
        internal static readonly string Analog_4_SampleSize = "Analog4SampleSize";
        internal static readonly string Analog_4_Multiplex = "Analog4Multiplex";
        internal static readonly string Analog_4_OpType = "Analog4OpType";
        internal static readonly string Analog_4_OpWinSize = "Analog4OpWinSize";
        internal static readonly string Analog_4_OpWinRate = "Analog4OpWinRate";
        internal static readonly string Analog_4_OpFreq = "Analog4OpFreq";
        internal static readonly string Analog_4_OpOverlap = "Analog4OpOverlap";

        //Acc
        internal static readonly string Acc_Sample_Rate = "AccSampleRate";
        /// <summary>
        /// Accelerometer and gyroscope each have nine keys: sample rate, frequency and size, range,
        /// ODR divider and frequency, DLPF, decimator and a self-test key. They parallel
        /// RfDictionary types 8 and 9.
        /// </summary>
        internal static readonly string Acc_Sample_Freq = "AccSampleFreq";
        internal static readonly string Acc_Sample_Size = "AccSampleSize";
        internal static readonly string Acc_Range = "AccRange";
        internal static readonly string Acc_ODR_Divider = "AccOdrDivider";
        internal static readonly string Acc_ODR_Freq = "AccOdrFreq";
        internal static readonly string Acc_DLPF = "AccDlpf";
        internal static readonly string Acc_Decimator = "AccDecimator";
        internal static readonly string Acc_Selftest = "AccSelftest";

        //Gyro
        internal static readonly string Gyro_Sample_Rate = "GyroSampleRate";
        /// <summary>
        /// Same keys as the accelerometer group, with the Gyro prefix in place of Acc.
        /// </summary>
        internal static readonly string Gyro_Sample_Freq = "GyroSampleFreq";
        internal static readonly string Gyro_Sample_Size = "GyroSampleSize";
        internal static readonly string Gyro_Range = "GyroRange";
        internal static readonly string Gyro_ODR_Divider = "GyroOdrDivider";
        internal static readonly string Gyro_ODR_Freq = "GyroOdrFreq";
        internal static readonly string Gyro_DLPF = "GyroDlpf";
        internal static readonly string Gyro_Decimator = "GyroDecimator";
        internal static readonly string Gyro_Selftest = "GyroSelftest";

        //Mag
        internal static readonly string Mag_Sample_Rate = "MagSampleRate";
        /// <summary>
        /// Only four keys, with no range, ODR, DLPF or decimator. This group parallels RfDictionary
        /// type 10.
        /// </summary>
        internal static readonly string Mag_Sample_Freq = "MagSampleFreq";
        internal static readonly string Mag_Sample_Size = "MagSampleSize";
        internal static readonly string Mag_Selftest = "MagSelftest";

        //Orientation
        internal static readonly string Orientation_Sample_Rate = "OrientationSampleRate";
        /// <summary>
        /// Parallels RfDictionary type 11. The fourth key is an ODR selection, as in
        /// ODR_Selection_7.
        /// </summary>
        internal static readonly string Orientation_Sample_Freq = "OrientationSampleFreq";
        internal static readonly string Orientation_Sample_Size = "OrientationSampleSize";
        internal static readonly string Orientation_ODR_Selection = "OrentationOdrSelection";

        /// <summary>
        /// Same value as RfDictionary.MemoryUsage.
        /// </summary>
        internal static readonly string Memory_Usage = "MemoryUsage";
    }
}
