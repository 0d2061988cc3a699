/*
 * Two color themes with explicit values; Dark is 0, the default.
 */
namespace CynoNo.AndroidPlot.Global
{
    public enum PlotterTheme
    {
        Dark = 0, Light = 1
    }
}
