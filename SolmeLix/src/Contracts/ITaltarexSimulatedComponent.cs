/*
 * Internal contract giving a simulated component a settable configuration object and a settable
 * properties object.
 */
using SolmeLix.Channels;
using SolmeLix.Components;
using SolmeLix.Configurations.Component;

namespace SolmeLix.Contracts
{
    internal interface ITaltarexSimulatedComponent
    {
        SimCompConfig Configuration { get; set; }
        SimulatedProperties Properties { get; set; }
    }
}
