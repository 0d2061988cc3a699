/*
 * Names the single simulator command, "Sine", as a compile-time constant.
 */
namespace SolmeLix.Components
{
	internal static class SimCmd
	{
		public const string Sine = "Sine";
	}
}
