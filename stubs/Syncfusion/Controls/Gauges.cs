// Stand-in for the gauge controls of the UI library (not the real library), written from the
// app's calls: plain views that keep their scales, pointers, ranges and values as set.
using System.Collections.ObjectModel;
using Android.Content;
using Android.Util;
using Android.Views;
using Com.Syncfusion.Gauges.SfCircularGauge.Enums;

namespace Com.Syncfusion.Gauges.SfDigitalGauge
{
    public enum CharacterTypes
    {
        SegmentSeven,
        SegmentFourteen,
        SegmentSixteen,
        EightCrossEightDotMatrix
    }

    /// <summary>Shows Value in segment characters; colours are ARGB ints.</summary>
    public class SfDigitalGauge : View
    {
        public SfDigitalGauge(Context context) : base(context)
        {
        }

        public string Value { get; set; }
        public CharacterTypes CharacterType { get; set; }
        public int CharacterStroke { get; set; }
        public float CharacterHeight { get; set; }
        public float CharacterWidth { get; set; }
        public float CharactersSpacing { get; set; }
        public float SegmentStrokeWidth { get; set; }
        public int DimmedSegmentColor { get; set; }
        public int DimmedSegmentAlpha { get; set; }
    }
}

namespace Com.Syncfusion.Gauges.SfCircularGauge
{
    public class SfCircularGauge : View
    {
        public SfCircularGauge(Context context) : base(context)
        {
        }

        public ObservableCollection<CircularScale> CircularScales { get; set; } = new ObservableCollection<CircularScale>();
    }

    public class Header : Java.Lang.Object
    {
        public string Text { get; set; }
    }

    public class TickSetting : Java.Lang.Object
    {
        public double Offset { get; set; }
        public int Color { get; set; }
    }

    public class CircularScale : Java.Lang.Object
    {
        public double StartValue { get; set; }
        public double EndValue { get; set; } = 100;
        public double Interval { get; set; }
        public double LabelOffset { get; set; }
        public double RadiusFactor { get; set; }
        public int RimColor { get; set; }
        public double RimWidth { get; set; }
        public TickSetting MajorTickSettings { get; } = new TickSetting();
        public ObservableCollection<CircularPointer> CircularPointers { get; set; } = new ObservableCollection<CircularPointer>();
        public ObservableCollection<CircularRange> CircularRanges { get; set; } = new ObservableCollection<CircularRange>();
    }

    public class CircularRange : Java.Lang.Object
    {
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public double Offset { get; set; }
        public double Width { get; set; }
        public int Color { get; set; }
    }

    public abstract class CircularPointer : Java.Lang.Object
    {
        public double Value { get; set; }
        public int Color { get; set; }
        public bool EnableAnimation { get; set; }
    }

    public class NeedlePointer : CircularPointer
    {
        public NeedleType Type { get; set; }
        public double LengthFactor { get; set; }
        public double Width { get; set; }
        public int KnobColor { get; set; }
        public double KnobRadius { get; set; }
    }

    public class RangePointer : CircularPointer
    {
        public double Offset { get; set; }
        public double Width { get; set; }
    }
}

namespace Com.Syncfusion.Gauges.SfCircularGauge.Enums
{
    public enum NeedleType
    {
        Bar,
        Triangle,
        LineStyle
    }
}

namespace Com.Syncfusion.Gauges.SfLinearGauge
{
    public class SfLinearGauge : View
    {
        public SfLinearGauge(Context context) : base(context)
        {
        }
    }
}

namespace Com.Syncfusion.Gauges.RadialGauge
{
    internal static class Namespace
    {
    }
}
