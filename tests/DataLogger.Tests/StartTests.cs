using System;
using System.IO;
using Android.App;
using Android.Widget;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexGlobal;
using SolmeLix.Exceptions;
using Xunit;

// The host is one UI thread with app-wide state: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataLogger.Tests
{
    public class StartTests
    {
        public StartTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own new, empty temp
            // directory as ANDROID_ROOT.
            Environment.SetEnvironmentVariable("ANDROID_ROOT", Directory.CreateTempSubdirectory("datalogger-").FullName);
            Host.Reset();
        }

        /// <summary>Starts the launcher as the host does; its OnCreate ends at the licence check.</summary>
        private static MainActivity Start()
        {
            // OnCreate always throws at the licence check. Matching the message ties the throw to
            // that refusal and not to some other failure. The activity is still reachable
            // afterwards through Host.CurrentActivity.
            var refusal = Assert.Throws<PipelineException>(() => Host.Start<MainActivity>());
            Assert.Equal("Error, product not licensed.", refusal.Message);
            return (MainActivity)Host.CurrentActivity;
        }

        [Fact]
        public void StartSetsTheLayoutThenEndsAtTheLicenceRefusal()
        {
            var activity = Start();

            Assert.NotNull(activity.rootLayout);
            Assert.IsType<FrameLayout>(activity.FindViewById(Resource.Id.major_fragment_container));
        }

        [Fact]
        public void SavedSettingsAreReadBackAndTheirLanguageApplied()
        {
            var activity = Start();
            Singleton.Instance.AppSetting.language = "German";
            Singleton.Instance.AppSetting.IsLightTheme = false;
            Singleton.Instance.AppSetting._FavouriteDataLocation = "/sdcard/Download/session";
            activity.SaveSetting();
            // ANDROID_ROOT is not touched here, so the second start reads from the directory
            // SaveSetting wrote to.
            Host.Reset();

            activity = Start();

            Assert.Equal("German", Singleton.Instance.AppSetting.language);
            Assert.False(Singleton.Instance.AppSetting.IsLightTheme);
            Assert.Equal("/sdcard/Download/session", Singleton.Instance.AppSetting._FavouriteDataLocation);
            // The saved "German" setting must come back as the "de" locale on the restarted
            // activity.
            Assert.Equal("de", activity.BaseContext.Resources.Configuration.Locale.Language);
        }
    }
}
