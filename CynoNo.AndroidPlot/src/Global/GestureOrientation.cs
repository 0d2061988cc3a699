/*
 * Gesture axes numbered implicitly from 0; Vertical is the default.
 */
namespace CynoNo.AndroidPlot.Global
{
    public enum GestureOrientation
    {
        Vertical, Horizontal, Both, None
    }
}
