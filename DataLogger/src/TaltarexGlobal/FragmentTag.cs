/*
 * Tag strings that name each page of the app, one static field per page; each value is plain text
 * that can be compared with a fragment's Tag.
 */
namespace DataLogger.TaltarexGlobal
{
    public static class FragmentTag
    {
        public static readonly string SensorPageTag = "SensorPage_TAG";
        public static readonly string SensorSettingPageTag = "SensorSettingPage_TAG";
        public static readonly string HomepageTag = "HOMEPAGE_TAG";
        public static readonly string WorkoutPageTag = "WorkoutPage_TAG";
        public static readonly string AppSettingTag = "APPSETTING_TAG";
        public static readonly string FileBrowserTag = "FILEBROWSER_TAG";
        public static readonly string HeartratePageTag = "HeartratePage_TAG";
    }
}
