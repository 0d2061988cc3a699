/*
 * Converts raw 16-bit accelerometer readings from legacy Taltarex sensors into g. It centres the
 * count, converts it to volts over 3.3 V and divides by a gain. The sensor type selects one of the
 * two gain tables, and range then indexes that table, so it must be 0 to 3 for the listed types.
 */
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex.Legacy
{
    public class ChannelTaltarexLegacyAcc : ChannelTaltarex
    {
        private int NumMuxSignals;
        private int OpWindowSize;
        private int OpUpdateRate;
        private float InternalGain;
        private int ConversionFactor;

        //additional gain and offset factors
        private float InternalOffset;
        private float ExternalOFfset;

        /// <summary>
        /// In the six-g table, range indexes 2 and 3 share 0.206, while the nine-g table has a
        /// different gain for each range.
        /// </summary>
        internal readonly float[] SixGAccGain = new float[] { 0.8f, 0.8f, 0.206f, 0.206f };
        internal readonly float[] NineGAccGain = new float[] { 0.8f, 0.308f, 0.206f, 0.0836f };
        internal ChannelTaltarexLegacyAcc(int samplesPerFrame, int sampleSize, int range, int type): base(samplesPerFrame, sampleSize, Units.G)
        {
            switch (type)
            {
                case 0://TaltarexLegacyType.TaltarexEMG:
                case 1://TaltarexLegacyType.TaltarexEMGADC:
                case 2://TaltarexLegacyType.TaltarexEMGMag:
                case 5://TaltarexLegacyType.TaltarexQuad:
                case 9://TaltarexLegacyType.TaltarexEMGBT:
                    InternalGain = SixGAccGain[range];
                    break;
                case 3://TaltarexLegacyType.TaltarexEMGADCMag:
                case 4://TaltarexLegacyType.TaltarexFsr:
                case 6://TaltarexLegacyType.TaltarexLoadCell:
                case 7://TaltarexLegacyType.TaltarexGonio:
                case 8://TaltarexLegacyType.TaltarexTemp:
                    InternalGain = NineGAccGain[range];
                    break;
            }
            
        }

        public override double GetScaledSample(double sample)
        {
            // Example: raw 36740 centres to 3972, and 3972 × 3.3 / 65535 ≈ 0.2 V; with gain 0.8
            // that is 0.25 g.
            return ((((short)(sample - 32768)) * 3.3) / 65535) / InternalGain;
        }
    }
}
