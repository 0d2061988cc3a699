/*
 * A wrapper keeping PlotModels in a Guid-keyed dictionary, redrawing either the whole view from a
 * min–max range or only data from one current value, and resetting.
 */
using System;
using System.Collections.Generic;
using CynoNo.AndroidPlot.Model;

namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IPlotViewWrapper
    {
        /*
		 * Actual mode dictionary
		 */
        Dictionary<Guid, PlotModel> ActualModelDictionary { get; set; }

        /*
         * Invalidate plotview wiholeview
         */
        void InvalidatePlotViewWrapperWholeView(float min, float max);

        /*
         * Invalide plotview onedata
         */
        void InvalidatePlotViewWrapperOnlyData(float current);


        /*
         * Reset plot
         */
        void Reset();
    }
}
