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
    /// <summary>A plain context: its Resources read the files beside the assemblies.</summary>
    public class Context : Java.Lang.Object
    {
        private Res.Resources mResources;

        public virtual Res.Resources Resources
        {
            get { return mResources ??= new Res.Resources(); }
        }

        public virtual string PackageName { get; set; } = "app";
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
}
