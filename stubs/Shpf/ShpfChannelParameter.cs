// Small working replacement of the recording file format library (not the real library), written from the app's calls.
using System.IO;
using Shpf.Global;

namespace Shpf
{
    /// <summary>
    /// One channel's description as stored in the file. Every value given is written and read
    /// back; the app reads the name, width, rate, signal range and start time.
    /// </summary>
    public class ShpfChannelParameter
    {
        private readonly int[] _Numbers;      // channel, transmit, source, display, lead off
        private readonly double[] _Values;    // scale, delay, slope, offset, filter cutoff, signal low/high, data rate, trigger rate, transmit multiple, mean
        private readonly bool[] _Flags;       // display enable, transmit enable
        private readonly string[] _Texts;     // name, y units, x units, start trigger, stop trigger, timestamp
        private readonly HpfChannelType _HpfType;
        private readonly ChannelDataType _DataType;
        private readonly int _SamplesPerFrame;

        public string Name => _Texts[0];
        public int ChannelWidth => _SamplesPerFrame;
        public double PerChannelSampleRate => _Values[7];
        public double RangeMin => _Values[5];
        public double RangeMax => _Values[6];
        public string StartTime => _Texts[5];

        public ShpfChannelParameter(int Channel_number, int Transmit_channel_number, int _Source_channel_number, int _Display_channel_number,
            double Scale, double Delay, double Slope, double Offset, double Filter_Cutoff, double Signal_low, double Signal_high,
            double Data_rate, double Trigger_data_rate, double Transmit_multiple, double _Mean, bool _Display_enable, bool _Transmit_enable,
            int _Lead_off, int _Samples_per_frame, string _Name, string _Yaxis_units, string _Xaxis_units, string _Start_trigger,
            string _Stop_trigger, string _Original_timestamp, HpfChannelType _Hpf_type, ChannelDataType _Datatype)
            : this(new[] { Channel_number, Transmit_channel_number, _Source_channel_number, _Display_channel_number, _Lead_off },
                  new[] { Scale, Delay, Slope, Offset, Filter_Cutoff, Signal_low, Signal_high, Data_rate, Trigger_data_rate, Transmit_multiple, _Mean },
                  new[] { _Display_enable, _Transmit_enable },
                  new[] { _Name, _Yaxis_units, _Xaxis_units, _Start_trigger, _Stop_trigger, _Original_timestamp },
                  _Hpf_type, _Datatype, _Samples_per_frame)
        {
        }

        private ShpfChannelParameter(int[] numbers, double[] values, bool[] flags, string[] texts, HpfChannelType hpfType, ChannelDataType dataType, int samplesPerFrame)
        {
            _Numbers = numbers;
            _Values = values;
            _Flags = flags;
            _Texts = texts;
            _HpfType = hpfType;
            _DataType = dataType;
            _SamplesPerFrame = samplesPerFrame;
        }

        internal void Write(BinaryWriter writer)
        {
            foreach (int number in _Numbers) writer.Write(number);
            foreach (double value in _Values) writer.Write(value);
            foreach (bool flag in _Flags) writer.Write(flag);
            foreach (string text in _Texts) writer.Write(text ?? string.Empty);
            writer.Write((int)_HpfType);
            writer.Write((int)_DataType);
            writer.Write(_SamplesPerFrame);
        }

        internal static ShpfChannelParameter Read(BinaryReader reader)
        {
            var numbers = new int[5];
            var values = new double[11];
            var flags = new bool[2];
            var texts = new string[6];
            for (int i = 0; i < numbers.Length; i++) numbers[i] = reader.ReadInt32();
            for (int i = 0; i < values.Length; i++) values[i] = reader.ReadDouble();
            for (int i = 0; i < flags.Length; i++) flags[i] = reader.ReadBoolean();
            for (int i = 0; i < texts.Length; i++) texts[i] = reader.ReadString();
            return new ShpfChannelParameter(numbers, values, flags, texts,
                (HpfChannelType)reader.ReadInt32(), (ChannelDataType)reader.ReadInt32(), reader.ReadInt32());
        }
    }
}
