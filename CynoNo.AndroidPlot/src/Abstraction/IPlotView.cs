/*
 * A view holding its active PlotModel and raising events on axis changes and plot area resizes.
 */
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Events;
using System;


namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IPlotView
    {
        PlotModel ActualModel { get; set; }
        event EventHandler<OnAxisChangeEventArgs> OnAxisChangeEvent;
        event EventHandler<OnAreaSizeChangeEventArgs> OnAreaSizeChangeEvent;



    }
}
