/*
 * Describes a device by its name, current source type and template object, plus settable license
 * and key strings.
 */
namespace SolmeLix.EvrelixDevices
{
    public interface IEvrelixDevice
    {
        object SourceTemplate { get; }

        SourceType CurrentSourceType { get;  }

        string Name { get; }

        string License { get; set; }

        string Key { get; set; }
    }
}
