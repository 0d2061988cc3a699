// Stand-in for the chart control of the UI library (not the real library), written from the
// app's calls: a plain view that keeps its axes, series (with their items), behaviours, title
// and legend as set; it draws nothing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Com.Syncfusion.Charts
{
    public enum Visibility
    {
        Visible,
        Invisible,
        Gone
    }

    public enum ChartColorPalette
    {
        Natural,
        Metro,
        Custom,
        None
    }

    public enum ChartDock
    {
        Left,
        Top,
        Right,
        Bottom,
        Floating
    }

    public enum ChartLegendOverflowMode
    {
        Scroll,
        Wrap
    }

    public enum DateTimeIntervalType
    {
        Auto,
        Milliseconds,
        Seconds,
        Minutes,
        Hours,
        Days,
        Months,
        Years
    }

    public enum DateTimeRangePadding
    {
        Auto,
        None,
        Round,
        Additional
    }

    public enum NumericalPadding
    {
        Auto,
        None,
        Round,
        Additional,
        Normal
    }

    public enum ChartLegendIcon
    {
        None,
        Rectangle,
        Circle,
        SeriesType
    }

    public class SfChart : View
    {
        public SfChart(Context context) : base(context)
        {
        }

        public SfChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ChartColorModel ColorModel { get; } = new ChartColorModel();
        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }
        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();
        public ObservableCollection<ChartBehavior> Behaviors { get; } = new ObservableCollection<ChartBehavior>();
        public ChartTitle Title { get; } = new ChartTitle();
        public ChartLegend Legend { get; } = new ChartLegend();
    }

    public class ChartColorModel : Java.Lang.Object
    {
        public ChartColorPalette ColorPalette { get; set; }
        public List<Color> CustomColors { get; set; }
    }

    public class ChartTitle : Java.Lang.Object
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public float MarginLeft { get; set; }
        public float MarginTop { get; set; }
        public float MarginRight { get; set; }
        public float MarginBottom { get; set; }

        public void SetTextColor(Color color) => TextColor = color;
    }

    public class ChartAxisTitle : ChartTitle
    {
    }

    public class ChartLabelStyle : Java.Lang.Object
    {
        public float TextSize { get; set; }
    }

    public class ChartAxisLabelStyle : ChartLabelStyle
    {
        public string LabelFormat { get; set; }
    }

    public class ChartLegend : Java.Lang.Object
    {
        public Visibility Visibility { get; set; } = Visibility.Gone;
        public ChartDock DockPosition { get; set; }
        public ChartLegendOverflowMode OverflowMode { get; set; }
        public bool ToggleSeriesVisibility { get; set; }
    }

    public abstract class ChartAxis : Java.Lang.Object
    {
        public Visibility Visibility { get; set; }
        public bool ShowMajorGridLines { get; set; }
        public ChartAxisTitle Title { get; } = new ChartAxisTitle();
        public ChartAxisLabelStyle LabelStyle { get; } = new ChartAxisLabelStyle();
        public double ZoomPosition { get; set; }
        public double ZoomFactor { get; set; } = 1;
    }

    public abstract class RangeAxisBase : ChartAxis
    {
    }

    public class NumericalAxis : RangeAxisBase
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Interval { get; set; }
        public NumericalPadding RangePadding { get; set; }
        public NumericalStripLinesCollection StripLines { get; set; }
    }

    public class DateTimeAxis : RangeAxisBase
    {
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeRangePadding RangePadding { get; set; }
    }

    public class NumericalStripLine : Java.Lang.Object
    {
        public double Start { get; set; }
        public double Width { get; set; }
        public Color FillColor { get; set; }
        public string Text { get; set; }
        public ChartLabelStyle LabelStyle { get; } = new ChartLabelStyle();
    }

    public class NumericalStripLinesCollection : ObservableCollection<NumericalStripLine>
    {
    }

    public abstract class ChartSeries : Java.Lang.Object
    {
        public IEnumerable ItemsSource { get; set; }
        public string Label { get; set; }
        public ChartLegendIcon LegendIcon { get; set; }
        public bool TooltipEnabled { get; set; }
    }

    public abstract class XyDataSeries : ChartSeries
    {
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
    }

    public class FastLineSeries : XyDataSeries
    {
        public float StrokeWidth { get; set; }
        public bool EnableAntiAliasing { get; set; }

        /// <summary>How far apart points must be to be drawn; the app sets it through reflection.</summary>
        private int ToleranceCoefficient { get; set; }
    }

    public class ColumnSeries : XyDataSeries
    {
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public abstract class ChartBehavior : Java.Lang.Object
    {
    }

    /// <summary>Zooming draws nothing here.</summary>
    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool SelectionZoomingEnabled { get; set; }
        public float MaximumZoomLevel { get; set; }
        public float SelectionRectStrokeWidth { get; set; }

        /// <summary>
        /// The library's ZoomByRange zooms the axis to show start..end; this one leaves
        /// ZoomPosition and ZoomFactor as they were.
        /// </summary>
        public void ZoomByRange(ChartAxis axis, double start, double end)
        {
        }
    }
}

namespace Com.Syncfusion.Charts.Enums
{
    internal static class Namespace
    {
    }
}

namespace Com.Syncfusion.Charts.Renderer
{
    internal static class Namespace
    {
    }
}
