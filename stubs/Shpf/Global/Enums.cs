// Small working replacement of the recording file format library (not the real library), written from the app's calls.
namespace Shpf.Global
{
    public enum HpfChannelType
    {
        hpf_no_filter
    }

    public enum ChannelDataType
    {
        CHAN_TYPE_PLOT_AND_RECORD
    }

    public enum ShpfProcessorType
    {
        TaltarexBT
    }

    public enum ShpfDataSource
    {
        sds_TaltarexBT
    }
}
