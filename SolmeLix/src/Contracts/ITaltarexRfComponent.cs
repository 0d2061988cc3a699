/*
 * Requires a component to expose a settable configuration and properties object, using the RF
 * configuration and properties types.
 */
using SolmeLix.Components;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Configurations.Component;

namespace SolmeLix.Contracts
{
    public interface ITaltarexRfComponent
    {
        TaltarexRfCompConfig Configuration { get; set; }
        TaltarexProperties Properties { get; set; }
    }
}
