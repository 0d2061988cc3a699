/*
 * Extends the manager contract with identify, idle, battery query and disconnect calls. It also
 * adds a scan timeout, the sensor list, and device ID filters that can be added, removed or
 * cleared.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SolmeLix.Channels;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;

namespace SolmeLix.Contracts
{
    public interface ITaltarexBtManager : IManager
    {
        //Functional Group
        Task<bool> IdentifyComponentAsync(Component component);

        Task<bool> IdleComponentAsync(Component component);

        Task<float?> QueryBatteryComponentAsync(Component component);

        // Properties
        List<SensorTaltarexBt> Components { get; }

		Task<bool> DisconnectComponentAsync(Component component);

		int ScanTimeout { get; set; }

        void AddDeviceIDFilter(string filter);

        void RemoveDeviceIDFilter(string filter);

        void ClearDeviceIDFilter();
    }
}
