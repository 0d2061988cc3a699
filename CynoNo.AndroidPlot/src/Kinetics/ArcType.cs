/*
 * Three arc shapes, implicitly numbered from 0; Inner is the default.
 */
namespace CynoNo.AndroidPlot.Kinetics
{
    public enum ArcType
    {
        Inner,
        Outer,
        Straight
    }
}
