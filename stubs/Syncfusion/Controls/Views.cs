// Stand-in for the busy indicator, rotator and licence registration of the UI library (not the
// real library), written from the app's calls: plain views that keep what is set on them.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Com.Syncfusion.Sfbusyindicator
{
    public class SfBusyIndicator : View
    {
        public SfBusyIndicator(Context context) : base(context)
        {
        }

        public bool IsBusy { get; set; }
        public string Title { get; set; }
        public int TextColor { get; set; }
        public float TextSize { get; set; }
        public Enums.AnimationTypes AnimationType { get; set; }
        public double ViewBoxWidth { get; set; }
        public double ViewBoxHeight { get; set; }
    }
}

namespace Com.Syncfusion.Sfbusyindicator.Enums
{
    public enum AnimationTypes
    {
        Ball,
        Battery,
        DoubleCircle,
        ECG,
        Globe,
        HorizontalPulsingBox,
        MovieTimer,
        Print,
        Rectangle,
        RollingBall,
        SingleCircle,
        SlicedCircle,
        ZoomingTarget,
        Gear,
        Box
    }
}

namespace Com.Syncfusion.Rotator
{
    public class SfRotator : View
    {
        public SfRotator(Context context) : base(context)
        {
        }

        public SfRotator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public List<SfRotatorItem> DataSource { get; set; }
        public bool EnableLooping { get; set; }
    }

    public class SfRotatorItem : Java.Lang.Object
    {
        public SfRotatorItem(Context context)
        {
        }

        public View Content { get; set; }
    }
}

namespace Syncfusion.Licensing
{
    /// <summary>Keeps the key registered; the controls here check nothing.</summary>
    public static class SyncfusionLicenseProvider
    {
        public static string RegisteredKey { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            RegisteredKey = licenseKey;
        }
    }
}
