/*
 * Declares the single event a plot axis raises when it changes.
 */
using CynoNo.AndroidPlot.Events;
using System;

namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IPlotAxis
    {
        event EventHandler<OnAxisChangeEventArgs> AxisChangeEvent;

    }
}
