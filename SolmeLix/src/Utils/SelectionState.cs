/*
 * Lists the states a selection can be in: available, allocated or invalid.
 */
namespace SolmeLix.Utils
{
    public enum SelectionState
    {
        Available,
        Allocated,
        Invalid
    }
}
