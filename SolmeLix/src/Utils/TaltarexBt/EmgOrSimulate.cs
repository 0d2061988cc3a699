/*
 * Chooses between EMG data and simulation.
 */
namespace SolmeLix.Utils.TaltarexBt
{
	public enum EmgOrSimulate
	{
		Emg,
		Simulate
	}
}
