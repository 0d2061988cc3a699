/*
 * Defines a plotted data series: GUID keys for itself and its sensor, a tag, a read-only
 * frequency, input methods taking DataPoint or FastDataPoint arrays, a buffer freeze, retrieval as
 * a DataPoint array, and paint, target, RMS, gain, parent name and index settings.
 */
using System;
using Android.Graphics;
using Android.Util;
using CynoNo.AndroidPlot.Model;

namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IPlotDataSeries
    {
        Guid SeriesKey { get; set; }
        Guid SensorKey { get; set; }
        String SeriesTag { get; set; }
        float SeriesFrequency { get; }
        DataPoint PreviousPoint { get; set; }
        void ReadDataAndBuffer(DataPoint[] input);
        void ReadData(DataPoint[] input);
        void ReadFastData(FastDataPoint[] input);
        void FreezeBuffer();
        DataPoint[] GetData();
        Paint SeriesPaint { get; set; }
        float Target { get; set; }
        float TargetRatio { get; set; }
        bool IsTarget { get; set; }
        double RMS { get; set; }
        void Reset();
        string ParentModelName { get; set; }
        int Index { get; set; }
        float GainFactor { get; set; }
    }
}
