/*
 * Five named states; Idle, the first member, is the default value.
 */
namespace DataLogger.TaltarexLayout
{
    public enum MVCState
    {
        Idle,
        Record,
        Calculate,
        Prepare,
        Finish
    }
}
