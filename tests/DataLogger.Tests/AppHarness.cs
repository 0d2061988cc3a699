using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexFragment;
using DataLogger.TaltarexSensor;
using DataLogger.Util;
using Plugin.BLE;
using SolmeLix.EvrelixDevices;
using SolmeLix.Exceptions;
using SolmeLix.Pipelines;
using SolmeLix.Tests;
using SolmeLix.Utils;
using Xunit;

namespace DataLogger.Tests
{
    /// <summary>
    /// Starts MainActivity on the host stand-in behind the library licence check. OnCreate runs until
    /// InitTaltarexBT, where the placeholder licence is refused; the harness then gives the activity the
    /// pipeline LoadDataSource would give (built as PipelineController.AddPipeline builds it once its check
    /// has passed, on a fresh stand-in BLE adapter) and makes the joins the rest of OnCreate makes, then the
    /// host resumes the activity as it would after OnCreate.
    /// </summary>
    internal static class AppHarness
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A run holds thread-pool threads blocked (the source's reader, the consumer on its queue); on a
        /// machine with few cores the pool adds threads slowly, so the tests start with enough of them.
        /// </summary>
        [ModuleInitializer]
        internal static void EnoughThreads() => ThreadPool.SetMinThreads(32, 32);

        /// <summary>The BLE adapter of the current start: sensors added to it are found by the app's scans.</summary>
        internal static Adapter Adapter { get; private set; }

        /// <summary>A restart keeps the files folder of the start before, as a relaunched app does.</summary>
        internal static MainActivity Start(Action<Adapter> addSensors = null, bool restart = false)
        {
            Host.Reset();
            if (!restart) System.Environment.SetEnvironmentVariable("ANDROID_ROOT", Directory.CreateTempSubdirectory("datalogger-").FullName);
            Adapter = new Adapter();
            addSensors?.Invoke(Adapter);
            var refusal = Assert.Throws<PipelineException>(() => Host.Start<MainActivity>());
            Assert.Equal("Error, product not licensed.", refusal.Message);
            var activity = (MainActivity)Host.CurrentActivity;
            Host.Run(() => Join(activity));
            Host.Resume(activity);
            return activity;
        }

        /// <summary>
        /// Starts with one type-14 sensor saved in the settings file (selected or not, in the given mode, with
        /// its target MVC), and waits until the first scan has listed it.
        /// </summary>
        internal static MainActivity StartWithSavedSensor(out StandInBtSensor sensor, bool selected = true, string mode = "EMG RMS", double mvc = 0)
        {
            StandInBtSensor added = null;
            var activity = Start(adapter =>
            {
                added = new StandInBtSensor(adapter, "14", "SN0001", name: "Taltarex Sensor 14");
                var setting = new UserSettings();
                setting._SensorItemDictionary.Add(added.Id, new SensorSetting { ID = added.Id, IsSelected = selected, SensorMode = mode, TargetMVC = mvc });
                var writer = new AppSettingWritter(Path.Combine(Host.Application.FilesDir.AbsolutePath, "DataLoggerSetting.json"));
                writer.SaveSetting(setting);
                writer.Close();
            });
            Assert.True(Host.RunUntil(() => TaltarexGlobal.Singleton.Instance.SensorList?.Any(s => s.SensorID == added.Id && s.IsSelected == selected) == true));
            sensor = added;
            return activity;
        }

        internal static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, Any).GetValue(owner);

        static void Set(object owner, string field, object value) => owner.GetType().GetField(field, Any).SetValue(owner, value);

        /// <summary>Subscribes the activity's own handler method to an event of source.</summary>
        static void On(MainActivity activity, object source, string evt, string handler)
        {
            var info = source.GetType().GetEvent(evt, Any) ?? FindInterfaceEvent(source.GetType(), evt);
            info.AddEventHandler(source, Delegate.CreateDelegate(info.EventHandlerType, activity, typeof(MainActivity).GetMethod(handler, Any)));
        }

        static EventInfo FindInterfaceEvent(Type type, string evt)
        {
            foreach (var i in type.GetInterfaces())
                if (i.GetEvent(evt) != null) return i.GetEvent(evt);
            return null;
        }

        static void Join(MainActivity activity)
        {
            // LoadDataSource, behind the check
            var device = new EvrelixBtDevice(Adapter);
            var pipeline = new Pipeline(device);
            PortableIoc.Instance.Register(x => pipeline, device.Name);
            var ids = Get<List<string>>(PipelineController.Instance, "mPipelineIds");
            if (!ids.Contains(device.Name)) ids.Add(device.Name);
            activity.mPipeline = pipeline;
            activity.mComponentManager = pipeline.TaltarexBtManager;
            activity.mTransformManager = pipeline.TransformManager;
            On(activity, pipeline, "CollectionComplete", "MPipelineController_CollectionComplete");
            On(activity, pipeline, "CollectionStarted", "MPipelineController_CollectionStarted");
            On(activity, pipeline, "CollectionDataReady", "MPipelineController_CollectionDataReady");
            activity.GetLogHandle(new SolmeLix.Android.DataSource.FileStuff());

            // The rest of OnCreate
            Util.FileUtils.UpdateFileRecordTable(null);
            activity.mHandler = new Handler(activity.handleMessage);
            On(activity, activity.mComponentManager, "ComponentAdded", "MComponentManager_ComponentAdded");
            On(activity, activity.mComponentManager, "ComponentLost", "MComponentManager_ComponentLost");
            On(activity, activity.mComponentManager, "ComponentRemoved", "MComponentManager_ComponentRemoved");
            On(activity, activity.mComponentManager, "ComponentScanComplete", "MComponentManager_ComponentScanComplete");
            var locationService = typeof(MainActivity).Assembly.GetType("DataLogger.TaltarexLocation.LocationService");
            activity.startLocationServiceIntent = new Intent(activity, locationService).SetAction("DataLogger.action.START_SERVICE");
            activity.stopLocationServiceIntent = new Intent(activity, locationService).SetAction("DataLogger.action.STOP_SERVICE");

            var home = new Homepage_fragment();
            var sensors = new SensorPage_fragment();
            var workout = new SimpleWorkoutFragment();
            var files = new FileBrowserFragment();
            var heart = new HeartrateSensorPage_fragment();
            var settings = new AppSettingFragment();
            Set(activity, "mHomepageFragment", home);
            Set(activity, "mSensorpageFragment", sensors);
            Set(activity, "mSimpleWorkoutFragment", workout);
            Set(activity, "mFileBrowserFragment", files);
            Set(activity, "mHeartrateSensorFragment", heart);
            Set(activity, "mAppSettingFragment", settings);
            On(activity, sensors, "UpdateHomePageGraphics", "MSensorpageFragment_UpdateHomePageGraphics");
            On(activity, home, "StartWorkoutScreen", "StartButton_Click");
            On(activity, workout, "StopWorkoutScreen", "StopButton_Click");
            On(activity, heart, "BeatsPerMinute", "MHeartrateSensorFragment_BeatsPerMinute");
            var pages = new Fragment[] { home, sensors, workout, files, heart, settings };
            foreach (var page in pages)
            {
                On(activity, page, "SwitchFragment", "OnSwitchFragment");
                On(activity, page, "ShowFragment", "OnShowFragment");
            }

            var container = Get<FrameLayout>(activity, "mMajorFragmentContainer");
            var tags = new[] { TaltarexGlobal.FragmentTag.HomepageTag, TaltarexGlobal.FragmentTag.SensorPageTag, TaltarexGlobal.FragmentTag.WorkoutPageTag,
                TaltarexGlobal.FragmentTag.FileBrowserTag, TaltarexGlobal.FragmentTag.HeartratePageTag, TaltarexGlobal.FragmentTag.AppSettingTag };
            var transaction = activity.FragmentManager.BeginTransaction();
            for (int i = 0; i < pages.Length; i++) transaction.Add(container.Id, pages[i], tags[i]);
            for (int i = 1; i < pages.Length; i++) transaction.Hide(pages[i]);
            transaction.Show(home);
            transaction.Commit();
            Set(activity, "mCurrentMajorFragment", home);
        }
    }
}
