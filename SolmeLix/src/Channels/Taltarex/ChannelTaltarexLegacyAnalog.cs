/*
 * Converts raw 16-bit analog readings from legacy Taltarex sensors and adapters into scaled
 * values. The constructor reads the integer sensor type and picks a gain. For adapter types it
 * also picks an internal offset, added before the gain, and an external offset, added after it,
 * each from a four-entry table indexed by range. GetScaledSample then applies ((centred count ×
 * 3.3 / 65535) + InternalOffset) / InternalGain + ExternalOFfset to each sample. A positive
 * operation update rate replaces SamplesPerFrame only when an operation is also selected.
 */
using System;
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex
{
    internal class ChannelTaltarexLegacyAnalog : ChannelTaltarex
    {
        public enum OpType
        {
            None,
            Mean,
            Rms,
        };
        private int NumMuxSignals;
        /// <summary>
        /// This private field hides the inherited Channel.Type inside the class, so Type here means
        /// the operation type, not the channel type.
        /// </summary>
        private OpType Type;
        private int OpWindowSize;
        private int OpUpdateRate;
        private float InternalGain;
        private int ConversionFactor;

        //additional gain and offset factors
        private float InternalOffset;
        /// <summary>
        /// The EMG and quad types set only a gain, so both offsets stay 0 for them and the formula
        /// reduces to volts divided by the gain.
        /// </summary>
        private float ExternalOFfset;

        /// <summary>
        /// Each adapter table has one entry per range index 0 to 3. Several tables repeat one
        /// value, so range changes the result only for goniometer, load cell and DR sensors.
        /// </summary>
        internal readonly float[] FSRAdapterGain = new float[] { 30.769232f, 30.769232f, 30.769232f, 30.769232f };
        internal readonly float[] FSRAdapterInternalOffset = new float[] { 1.6f, 1.6f, 1.6f, 1.6f };
        internal readonly float[] FSRAdapterExternalOffset = new float[] { 0, 0, 0, 0 };

        /// <summary>
        /// A negative gain flips the sign, so a rising input voltage gives a falling output.
        /// </summary>
        internal readonly float[] TriggerAdapterGain = new float[] { -0.321000519f, -0.321000519f, -0.321000519f, -0.321000519f };
        internal readonly float[] TriggerAdapterInternalOffset = new float[] { 0f, 0f, 0f, 0f };
        /// <summary>
        /// Worked value: 0.024 / 0.321 ≈ 0.0748, so a centred count of 0 maps to 0 / -0.321 +
        /// 0.0748 ≈ 0.0748.
        /// </summary>
        internal readonly float[] TriggerAdapterExternalOffset = new float[] { (0.024f / 0.321f), (0.024f / 0.321f), (0.024f / 0.321f), (0.024f / 0.321f) };

        internal readonly float[] AnalogInputAdapterGain = new float[] { -0.321f, -0.321f, -0.321f, -0.321f };
        /// <summary>
        /// Example: a centred count of 0 gives (0 - 1.674) / -0.321 ≈ 5.215.
        /// </summary>
        internal readonly float[] AnalogInputAdapterInternalOffset = new float[] { -1.674f, -1.674f, -1.674f, -1.674f };
        internal readonly float[] AnalogInputAdapterExternalOffset = new float[] { 0, 0, 0, 0 };

        internal readonly float[] GoniometerAdapterGain = new float[] { 1813, 2221, 1413, 2221 };
        internal readonly float[] GoniometerAdapterInternalOffset = new float[] { 0, 0, 0, 0 };
        internal readonly float[] GoniometerAdapterExternalOffset = new float[] { 0, 0, 0, 0 };

        internal readonly float[] LoadCellSensorGain = new float[] { 1015, 2025, 506, 2025 };
        internal readonly float[] LoadCellSensorInternalOffset = new float[] { 0, 0, 0, 0 };
        internal readonly float[] LoadCellSensorExternalOffset = new float[] { 0, 0, 0, 0 };

        internal readonly float[] DRSensorGain = new float[] { 150, 300, 150, 300 };
        internal readonly float[] DRSensorInternalOffset = new float[] { 0, 0, 0, 0 };
        internal readonly float[] DRSensorExternalOffset = new float[] { 0, 0, 0, 0 };

        internal ChannelTaltarexLegacyAnalog(int samplesPerFrame, int sampleSize, int opUpdateRate, OpType opType, int range, int type) : base(samplesPerFrame, sampleSize, Units.VOLTS)
        {
            //pure emg sensor required 
            switch(type)
            {
                // These EMG variants share a fixed gain of 0.3 and ignore range.
                case 0://TaltarexLegacyType.TaltarexEMG:
                case 1://TaltarexLegacyType.TaltarexEMGADC:
                case 2://TaltarexLegacyType.TaltarexEMGMag:
                case 3://TaltarexLegacyType.TaltarexEMGADCMag:
                case 9://TaltarexLegacyType.TaltarexEMGBT:
                    InternalGain = 0.3f;
                    break;
                case 5://TaltarexLegacyType.TaltarexQuad:
                    InternalGain = 0.27f;
                    break;
                // FSR example: raw 32768 centres to 0 V, adding 1.6 gives 1.6, and dividing by
                // 30.769232 gives about 0.052.
                case 4://TaltarexLegacyType.TaltarexFsr:
                    InternalGain = FSRAdapterGain[range];
                    InternalOffset = FSRAdapterInternalOffset[range];
                    ExternalOFfset = FSRAdapterExternalOffset[range];
                    break;
                case 6://TaltarexLegacyType.TaltarexLoadCell:
                    InternalGain = LoadCellSensorGain[range];
                    InternalOffset = LoadCellSensorInternalOffset[range];
                    ExternalOFfset = LoadCellSensorExternalOffset[range];
                    break;
                case 7://TaltarexLegacyType.TaltarexGonio:
                    InternalGain = GoniometerAdapterGain[range];
                    InternalOffset = GoniometerAdapterInternalOffset[range];
                    ExternalOFfset = GoniometerAdapterExternalOffset[range];
                    break;
                case 10://TaltarexLegacyType.TaltarexAnalogInput:
                    InternalGain = AnalogInputAdapterGain[range];
                    InternalOffset = AnalogInputAdapterInternalOffset[range];
                    ExternalOFfset = AnalogInputAdapterExternalOffset[range];
                    break;
                case 12://EvrelixType.TaltarexDR
                    InternalGain = DRSensorGain[range];
                    InternalOffset = DRSensorInternalOffset[range];
                    ExternalOFfset = DRSensorExternalOffset[range];
                    break;
                case 13://TaltarexLegacyType.TaltarexTrigger:
                    InternalGain = TriggerAdapterGain[range];
                    InternalOffset = TriggerAdapterInternalOffset[range];
                    ExternalOFfset = TriggerAdapterExternalOffset[range];
                    break;


            }

            OpUpdateRate = opUpdateRate;
            Type = opType;

            //adjust posdatalen to be within bounds
            if (OpUpdateRate > 0 & (Type != OpType.None))
            {
                // Unlike ChannelTaltarexAnalog, this branch needs a selected operation as well as
                // a positive update rate. NativeSampleRate keeps the raw rate from the
                // samplesPerFrame argument.
                this.SamplesPerFrame = OpUpdateRate;
                NativeSampleRate = samplesPerFrame/FrameInterval;
            }

        }

        public override double GetScaledSample(double sample)
        {
            // DR example at range 0: raw 49152 centres to 16384, giving about 0.825 V; offsets are
            // 0, so dividing by 150 gives 0.0055.
            return (((((short)(sample - 32768) * 3.3) / 65535) + InternalOffset) / InternalGain) + ExternalOFfset;
        }
    }
}
