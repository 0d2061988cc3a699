/*
 * Lists four sensor head colors, numbered from zero.
 */
namespace CynoNo.AndroidPlot.Bodymap2
{
    public enum SensorHeadColor
    {
        Blue = 0,
        Yellow = 1,
        Green = 2,
        Black = 3
    }
}
