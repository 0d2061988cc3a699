/*
 * Requires a component to expose a settable configuration object and a settable properties object.
 */
using Plugin.BLE.Abstractions.Contracts;
using SolmeLix.Utils.TaltarexBt;

namespace SolmeLix.Contracts
{
	public interface ITaltarexBtComponent
	{
		TaltarexBTConfig Configuration { get; set; }
		Components.TaltarexBtProperties Properties { get; set; }
	}
}
