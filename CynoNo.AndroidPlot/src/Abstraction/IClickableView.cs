/*
 * Declares one event, raised with ClickBodySensorEventArgs, for views that report clicks.
 */
using System;
using CynoNo.AndroidPlot.Events;
using Android.Graphics;

namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IClickableView
    {
        event EventHandler<ClickBodySensorEventArgs> BodySensorClickedEvent;
    }
}
