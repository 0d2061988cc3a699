/*
 * Declares a plot holding one current PlotModel plus a keyed set of models, redrawn by index.
 */
using System.Collections.Generic;
using CynoNo.AndroidPlot.Model;

namespace CynoNo.AndroidPlot.Abstraction
{
    interface IPlot
    {
        PlotModel ActualModel { get; set; }
        Dictionary<string, PlotModel> ActualPlotModelDictionary { get; set; }

        void InvalidatePlot(float index);
    }
}
