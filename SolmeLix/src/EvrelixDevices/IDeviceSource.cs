/*
 * Returns a device for a requested source type.
 */
namespace SolmeLix.EvrelixDevices
{
    public interface IDeviceSource
    {
        IEvrelixDevice GetDataSource(SourceType type);
    }
}
