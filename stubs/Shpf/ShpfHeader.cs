// Small working replacement of the recording file format library (not the real library), written from the app's calls.
using Shpf.Global;

namespace Shpf
{
    /// <summary>
    /// The file header: who wrote it, how many channels, and how many values each frame holds.
    /// </summary>
    public class ShpfHeader
    {
        internal ShpfProcessorType Type { get; }
        internal ShpfDataSource DataSource { get; }
        public int ChannelNum { get; }
        public int SampleNumPerFrame { get; }

        public ShpfHeader(ShpfProcessorType Type, ShpfDataSource DataSource, int ChannelCount, int SamplesPerFrame)
        {
            this.Type = Type;
            this.DataSource = DataSource;
            ChannelNum = ChannelCount;
            SampleNumPerFrame = SamplesPerFrame;
        }
    }
}
