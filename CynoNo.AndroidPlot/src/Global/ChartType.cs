/*
 * Five chart kinds valued 0 to 4; Bar is the zero default.
 */
namespace CynoNo.AndroidPlot.Global
{
    public enum ChartType
    {
        Bar = 0, Line = 1, Bodymap = 2, SignalQuality = 3, Kinetics = 4
    }
}
