/*
 * Numbers RF sample configurations from 0 (None) to 46. The values are explicit, so they stay
 * fixed even if members are reordered.
 */
using SolmeLix.Components;

namespace SolmeLix.Utils
{
    public enum RfSampleConfigurations
    {
        None = 0,

        Taltarex2509_SELFTEST_DISABLE = 1,

        Taltarex2509_SELFTEST_ENABLE = 2,

        /// <summary>
        /// Values 3 to 6 pair EMG with accelerometer ranges of 2, 4, 8 and 16 g.
        /// </summary>
        EMG_ACC_2G = 3,

        EMG_ACC_4G = 4,

        EMG_ACC_8G = 5,

        EMG_ACC_16G = 6,

        /// <summary>
        /// In values 7 to 22 the g range steps fastest and the DPS range slowest, so value = 7 + 4
        /// × dps index + g index, with both indexes 0 to 3. For example, 8G at 1000DPS is 7 + 8 + 2
        /// = 17.
        /// </summary>
        EMG_IM_2G_250DPS = 7,

        EMG_IM_4G_250DPS = 8,

        EMG_IM_8G_250DPS = 9,

        EMG_IM_16G_250DPS = 10,

        EMG_IM_2G_500DPS = 11,

        EMG_IM_4G_500DPS = 12,

        EMG_IM_8G_500DPS = 13,

        EMG_IM_16G_500DPS = 14,

        EMG_IM_2G_1000DPS = 15,

        EMG_IM_4G_1000DPS = 16,

        EMG_IM_8G_1000DPS = 17,

        EMG_IM_16G_1000DPS = 18,

        EMG_IM_2G_2000DPS = 19,

        EMG_IM_4G_2000DPS = 20,

        EMG_IM_8G_2000DPS = 21,

        EMG_IM_16G_2000DPS = 22,

        EMG_IM_SELFTEST = 23,

        EMG_IM_OFFSET = 24,

        EMG_IM_ORIENTATION_1 = 25,

        EMG_IM_ORIENTATION_5 = 26,
        
        EMG_IM_ORIENTATION_15 = 27,

        EMG_IM_ORIENTATION_30 = 28,

        EMG_IM_ORIENTATION_51 = 29,

        EMG_IM_ORIENTATION_56 = 30,

        EMG_IM_ORIENTATION_60 = 31,

        EMG_IM_ORIENTATION_102 = 32,

        EMG_IM_ORIENTATION_112 = 33,

        EMG_IM_ORIENTATION_225 = 34,

        /// <summary>
        /// Values 35 to 38 are the bandwidth tests, from single to quadruple.
        /// </summary>
        SINGLE_BANDWIDTH_TEST = 35,

        DOUBLE_BANDWIDTH_TEST = 36,

        TRIPLE_BANDWIDTH_TEST = 37,

        QUADRUPLE_BANDWIDTH_TEST = 38,

        MULTIPLEX_1CH_2SIG = 39,

        MULTIPLEX_2CH_4SIG = 40,

        MULTIPLEX_3CH_2SIG = 41,

        MULTIPLEX_4CH_4SIG = 42,

        MULTIPLEX_4CH_4SIG_MAX = 43,

        MEAN_4SIG_DIFF = 44,

        RMS_4SIG_DIFF = 45,

        RMS_16SIG_500 = 46
    }
}
