/*
 * Gesture modes numbered implicitly from 0, making Drag the default.
 */
namespace CynoNo.AndroidPlot.Global
{
    public enum GestureMode
    {
        Drag, Zoom, Reset, DoubleTap, None
    }
}
