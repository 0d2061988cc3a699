// Stand-in for the Android host (not the real API): the host's app-level types, plain for now.
namespace Android.App
{
    /// <summary>A screen of the app; the host part that runs activities is not built yet.</summary>
    public class Activity : Content.Context
    {
    }
}

namespace Android.OS
{
    /// <summary>Saved state handed to a screen.</summary>
    public class Bundle : Java.Lang.Object
    {
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public void Cancel()
        {
        }

        public void Reset()
        {
        }
    }

    public class RotateAnimation : Animation
    {
    }
}
