// Stand-in for the Android host (not the real API): framework resource ids (Android.Resource).
namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Drawable
        {
            public const int BtnDropdown = 17301510;
        }
    }
}
