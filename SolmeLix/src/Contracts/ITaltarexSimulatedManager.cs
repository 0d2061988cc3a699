/*
 * Extends the manager contract with just the list of simulated sensors.
 */
using System.Collections.Generic;
using SolmeLix.Channels;
using SolmeLix.Components;
using SolmeLix.Components.Simulated;
using SolmeLix.Utils;

namespace SolmeLix.Contracts
{
    public interface ITaltarexSimulatedManager : IManager
    {       
        // Properties
        List<SensorSim> Components { get; }
    }
}
