/*
 * Two layout orientations; Vertical is 0, the default value.
 */
namespace CynoNo.AndroidPlot.Global
{
    public enum DisplayOrientation
    {
        Vertical=0, Horizontal=1
    }
}
