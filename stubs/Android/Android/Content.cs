// Stand-in for the Android host (not the real API): Context and the app's resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Content
{
    /// <summary>
    /// A plain context: its Resources read the files beside the assemblies; its folders are under
    /// $ANDROID_ROOT; system services, activities and services are the host's (Android.App.Host).
    /// </summary>
    public class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string BluetoothService = "bluetooth";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string VibratorService = "vibrator";
        public const string WindowService = "window";
        public const string ActivityService = "activity";
        public const string ConnectivityService = "connectivity";

        private Res.Resources mResources;

        public virtual Res.Resources Resources
        {
            get { return mResources ??= new Res.Resources(); }
        }

        public virtual string PackageName { get; set; } = AppManifest.Package ?? "app";

        public virtual Context ApplicationContext => App.Host.Application;
        public PM.PackageManager PackageManager => new PM.PackageManager();
        public PM.ApplicationInfo ApplicationInfo => new PM.ApplicationInfo(AppManifest.MetaData());
        public Java.IO.File FilesDir => OS.Environment.Folder("data", PackageName, "files");
        public Java.IO.File CacheDir => OS.Environment.Folder("data", PackageName, "cache");

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        /// <summary>The host's service of that name: LocationManager, BluetoothManager, LayoutInflater, NotificationManager, Vibrator.</summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LocationService: return Locations.LocationManager.Instance;
                case BluetoothService: return new Bluetooth.BluetoothManager();
                case LayoutInflaterService: return Views.LayoutInflater.From(this);
                case NotificationService: return new App.NotificationManager();
                case VibratorService: return new OS.Vibrator();
                case ActivityService: return new App.ActivityManager();
                case ConnectivityService: return new Net.ConnectivityManager();
                // The "window" name has no case here, so it falls through to null in this stub,
                // unlike Android, which returns a WindowManager for it.
                default: return null;
            }
        }

        /// <summary>Permissions are granted.</summary>
        public PM.Permission CheckSelfPermission(string permission) => PM.Permission.Granted;

        public void StartActivity(Intent intent) => App.Host.StartActivity(intent, this as App.Activity, -1);

        public ComponentName StartService(Intent service) => App.Host.StartService(service);

        public bool StopService(Intent name) => App.Host.StopService(name.ComponentType);
    }

    public class ContextWrapper : Context
    {
    }

    public class ContextThemeWrapper : ContextWrapper
    {
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type)
        {
            ClassName = type.FullName;
        }

        public string ClassName { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        TaskOnHome = 16384,
        NoHistory = 1073741824,
        NewTask = 268435456,
        ClearTop = 67108864
    }

    /// <summary>An action, a component (the .NET type to start) and extras.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly OS.Bundle mExtras = new OS.Bundle();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; private set; }
        public string Type { get; private set; }
        public Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Type ComponentType { get; }
        public OS.Bundle Extras => mExtras;

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, OS.Bundle value) => Put(name, value);
        public Intent PutExtra(string name, OS.IParcelable value) => Put(name, value);

        public string GetStringExtra(string name) => mExtras.Get<string>(name, null);
        public OS.Bundle GetBundleExtra(string name) => mExtras.Get<OS.Bundle>(name, null);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Put(ExtraIntent, target);
            chooser.Put(ExtraTitle, title);
            return chooser;
        }

        private Intent Put(string name, object value)
        {
            mExtras.Put(name, value);
            return this;
        }

        public override string ToString()
        {
            var inner = mExtras.Get<Intent>(ExtraIntent, null);
            return (Action ?? ComponentType?.FullName) + (Type == null ? "" : " type " + Type) + (Data == null ? "" : " " + Data)
                + string.Concat(mExtras.KeySet().Where(k => k != ExtraIntent).Select(k => " " + k + "=" + mExtras.Get<object>(k, null)))
                + (inner == null ? "" : " (" + inner + ")");
        }
    }

    /// <summary>The app's AndroidManifest.xml beside the assemblies.</summary>
    internal static class AppManifest
    {
        private static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";
        private static XElement sRoot;

        private static XElement Root
        {
            get
            {
                string file = System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
                return sRoot ??= File.Exists(file) ? XDocument.Load(file).Root : new XElement("manifest");
            }
        }

        public static string Package => (string)Root.Attribute("package");
        public static string VersionName => (string)Root.Attribute(Ns + "versionName");

        public static List<string> Authorities() => Root.Elements("application").Elements("provider").Select(p => (string)p.Attribute(Ns + "authorities")).ToList();

        public static OS.Bundle MetaData()
        {
            var bundle = new OS.Bundle();
            foreach (var item in Root.Elements("application").Elements("meta-data"))
            {
                bundle.PutString((string)item.Attribute(Ns + "name"), (string)item.Attribute(Ns + "value"));
            }
            return bundle;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum PackageInfoFlags
    {
        MetaData = 128
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        internal ApplicationInfo(OS.Bundle metaData)
        {
            MetaData = metaData;
        }

        public OS.Bundle MetaData { get; }
    }

    /// <summary>Answers from the app's manifest.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return packageName == AppManifest.Package ? new PackageInfo { VersionName = AppManifest.VersionName } : throw new NameNotFoundException(packageName);
        }

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            return packageName == AppManifest.Package ? new ApplicationInfo(AppManifest.MetaData()) : throw new NameNotFoundException(packageName);
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// Resources of the app and its libraries. Names and ids come from every loaded assembly's
    /// generated class named Resource (nested Drawable, Layout, Id, Color, ...); files come from
    /// the Resources folder beside the assemblies (drawable/, layout/, values/), which the
    /// projects copy to their output. A file with no Resource field gets an id on first lookup.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        public static string Root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly Dictionary<string, int> sFileIds = new Dictionary<string, int>();
        private static int sNextFileId = 0x7f3f0000;

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        /// <summary>0 when no resource of that type has that name.</summary>
        public virtual int GetIdentifier(string name, string defType, string defPackage)
        {
            foreach (var cls in ResourceClasses(defType))
            {
                var field = cls.GetField(name, BindingFlags.Public | BindingFlags.Static);
                if (field != null && field.FieldType == typeof(int))
                {
                    return (int)field.GetValue(null);
                }
            }
            if (FindFile(defType, name) == null)
            {
                return 0;
            }
            lock (sFileIds)
            {
                string key = defType + "/" + name;
                if (!sFileIds.TryGetValue(key, out int id))
                {
                    id = sNextFileId++;
                    sFileIds.Add(key, id);
                }
                return id;
            }
        }

        /// <summary>The name of a view id (Resource.Id).</summary>
        public string GetResourceEntryName(int resid) => NameOf(resid, "id") ?? throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));

        /// <summary>The name of an id of the given type ("drawable", "color", ...), or null.</summary>
        private static string NameOf(int id, string defType)
        {
            lock (sFileIds)
            {
                foreach (var item in sFileIds)
                {
                    if (item.Value == id && item.Key.StartsWith(defType + "/"))
                    {
                        return item.Key.Substring(defType.Length + 1);
                    }
                }
            }
            foreach (var cls in ResourceClasses(defType))
            {
                foreach (var field in cls.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType == typeof(int) && (int)field.GetValue(null) == id)
                    {
                        return field.Name;
                    }
                }
            }
            return null;
        }

        private static Configuration sConfiguration = new Configuration();

        /// <summary>The app's configuration (its locale), one for the whole app.</summary>
        public Configuration Configuration => sConfiguration;

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        /// <summary>
        /// Only the configuration is kept; the metrics argument is ignored, unlike Android, which
        /// applies the display metrics too.
        /// </summary>
        public void UpdateConfiguration(Configuration config, Util.DisplayMetrics metrics)
        {
            sConfiguration = config;
        }

        /// <summary>From values-&lt;language&gt;/strings.xml for the configuration's locale, else values/strings.xml.</summary>
        public string GetString(int id)
        {
            string name = NameOf(id, "string");
            string language = sConfiguration.Locale?.Language;
            foreach (var folder in new[] { "values-" + language, "values" })
            {
                string file = System.IO.Path.Combine(Root, folder, "strings.xml");
                var element = File.Exists(file) ? XDocument.Load(file).Root.Elements("string").FirstOrDefault(x => (string)x.Attribute("name") == name) : null;
                if (element != null)
                {
                    return element.Value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
                }
            }
            throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            // Only single-digit positional %n$s and %n$d become .NET placeholders; any other
            // format specifier is left as written, unlike Android, which formats with Java's full
            // String.format syntax.
            return string.Format(System.Text.RegularExpressions.Regex.Replace(GetString(id), @"%(\d)\$[sd]", m => "{" + (int.Parse(m.Groups[1].Value) - 1) + "}"), formatArgs);
        }

        public virtual Color GetColor(int id)
        {
            string name = NameOf(id, "color");
            foreach (var file in ValueFiles())
            {
                var element = XDocument.Load(file).Root.Elements("color")
                    .FirstOrDefault(x => (string)x.Attribute("name") == name);
                if (element != null)
                {
                    return Color.ParseColor(element.Value.Trim());
                }
            }
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public virtual Drawable GetDrawable(int id)
        {
            string file = FileOf(id, "drawable");
            if (file != null && file.EndsWith(".xml") && XDocument.Load(file).Root.Name.LocalName == "animation-list")
            {
                // The animation is returned without frames in this stub; Android loads the frames
                // listed in the file.
                return new AnimationDrawable();
            }
            return new BitmapDrawable(this, BitmapFactory.DecodeResource(this, id));
        }

        /// <summary>The file of an id of the given type ("drawable", "layout") beside the assemblies, or null.</summary>
        public string FileOf(int id, string defType)
        {
            string name = NameOf(id, defType);
            return name == null ? null : FindFile(defType, name);
        }

        private static string FindFile(string type, string name)
        {
            string folder = System.IO.Path.Combine(Root, type);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            return Directory.GetFiles(folder, name + ".*").FirstOrDefault();
        }

        private static IEnumerable<string> ValueFiles()
        {
            string folder = System.IO.Path.Combine(Root, "values");
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0];
        }

        private static IEnumerable<Type> ResourceClasses(string defType)
        {
            string name = defType == "anim" ? "Animation" : defType == "attr" ? "Attribute" : char.ToUpper(defType[0]) + defType.Substring(1);
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in ResourceTypes(asm))
                {
                    var cls = type.GetNestedType(name);
                    if (cls != null)
                    {
                        yield return cls;
                    }
                }
            }
        }

        private static readonly Dictionary<Assembly, Type[]> sResourceTypes = new Dictionary<Assembly, Type[]>();

        private static IEnumerable<Type> ResourceTypes(Assembly asm)
        {
            lock (sResourceTypes)
            {
                if (!sResourceTypes.TryGetValue(asm, out Type[] types))
                {
                    try
                    {
                        types = asm.IsDynamic || asm == typeof(Resources).Assembly ? new Type[0]
                            : asm.GetExportedTypes().Where(t => t.Name == "Resource" && t.IsClass).ToArray();
                    }
                    catch (Exception)
                    {
                        types = new Type[0];
                    }
                    sResourceTypes.Add(asm, types);
                }
                return types;
            }
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
    }
}
