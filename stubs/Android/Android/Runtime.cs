// Stand-in for the Android host (not the real API): Android.Runtime.
using System;

namespace Android.Runtime
{
    /// <summary>Marks a parameter whose int values the binding turned into an enum.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this Java.Lang.Object instance) where TResult : class => (TResult)(object)instance;
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1
    }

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
