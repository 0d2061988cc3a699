/*
 * Extends the manager contract with pairing-number overwrite switches, two scan times, the sensor
 * list, bandwidth options and unallocated sensor IDs. It also reads the configuration as nested or
 * flat integer arrays and adds a component.
 */
using System.Collections.Generic;
using SolmeLix.Channels;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexRf;

namespace SolmeLix.Contracts
{
    public interface ITaltarexRfManager : IManager
    {
        void EnablePairingNumberOverwrite();
        void DisablePairingNumberOverwrite();

        int InformationScanTime { get; set; }

        int PostPairScanTime { get; set; }

        // Properties
        List<SensorTaltarexRf> Components { get; }

        List<int> AllocationBandwidthOptions { get; }

        int[] UnallocatedSensorSIDs { get; }

        int[][] GetLogicalConfigurationArray();

        int[] GetFlatConfigurationArray();
        
        bool AddTaltarexComponent(int pairNumber = -1);
    }
}
