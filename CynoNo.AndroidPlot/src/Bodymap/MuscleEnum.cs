/*
 * Ten muscle identifiers valued 1 to 10, so no member has the default zero value.
 */
namespace CynoNo.AndroidPlot.Bodymap
{
    public enum MuscleEnum
    {
        Muscle1 = 1,
        Muscle2 = 2,
        Muscle3 = 3,
        Muscle4 = 4,
        Muscle5 = 5,
        Muscle6 = 6,
        Muscle7 = 7,
        Muscle8 = 8,
        Muscle9 = 9,
        Muscle10 = 10,
    }
}
