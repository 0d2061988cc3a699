/*
 * A two-way choice; Absolute is the default value of any field of this type.
 */
namespace DataLogger.TaltarexSummary
{
    public enum TimeRangeType
    {
        Absolute,
        Relative
    }
}
