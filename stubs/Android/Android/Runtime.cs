// Stand-in for the Android host (not the real API): Android.Runtime.
using System;

namespace Android.Runtime
{
    /// <summary>The host assigns no ids at run time here: the ids in the Resource classes stay as generated.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    /// <summary>Wraps a .NET object handed to the host (an adapter item); Instance holds it.</summary>
    public class JavaObject : Java.Lang.Object
    {
        public JavaObject(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; }

        public override string ToString()
        {
            return Instance?.ToString();
        }
    }
}
