// Stand-in for the Android host (not the real API): Java.Lang base types, plain .NET objects.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    /// <summary>Base of every host object (views, drawables, adapters' items).</summary>
    public class Object : IDisposable
    {
        /// <summary>
        /// Always zero in this stub. In Xamarin.Android it is the JNI reference to the object's
        /// Java peer.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        /// <summary>The object's class, for the reflection the app does (Java.Lang.Reflect).</summary>
        public Class Class => new Class(GetType());

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>Java's equals: a .NET string or number given is boxed first, so a view's string tag equals that string.</summary>
        public bool Equals(Object obj) => Equals((object)obj);

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static explicit operator string(Object value) => value?.ToString();
    }

    /// <summary>A .NET value in a Java box: equal to another box of an equal value.</summary>
    internal interface IBoxed
    {
        object Value { get; }
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence, IBoxed
    {
        private readonly string mValue;

        public String(string value)
        {
            mValue = value;
        }

        object IBoxed.Value => mValue;

        public override bool Equals(object obj) => obj is String other && other.mValue == mValue;
        public override int GetHashCode() => mValue?.GetHashCode() ?? 0;
        public override string ToString() => mValue;
    }

    public sealed class Boolean : Object, IBoxed
    {
        private readonly bool mValue;

        public Boolean(bool value)
        {
            mValue = value;
        }

        public static Class Type => new Class(typeof(bool));

        object IBoxed.Value => mValue;

        public override bool Equals(object obj) => obj is Boolean other && other.mValue == mValue;
        public override int GetHashCode() => mValue.GetHashCode();
        public override string ToString() => mValue ? "true" : "false";
    }

    public sealed class Integer : Object, IBoxed
    {
        private readonly int mValue;

        public Integer(int value)
        {
            mValue = value;
        }

        object IBoxed.Value => mValue;

        public static explicit operator int(Integer value) => value.mValue;

        public override bool Equals(object obj) => obj is Integer other && other.mValue == mValue;
        public override int GetHashCode() => mValue;
        public override string ToString() => mValue.ToString();
    }

    /// <summary>A class as .NET reflection sees it; declared members are found by name, any case.</summary>
    public sealed class Class : Object
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        internal Class(System.Type type)
        {
            Type = type;
        }

        internal System.Type Type { get; }

        public Reflect.Field GetDeclaredField(string name)
        {
            // Any case matches here. Java's getDeclaredField matches the name exactly, case
            // included.
            var field = Type.GetFields(All).FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            return field == null ? throw new NoSuchFieldException(name) : new Reflect.Field(field);
        }

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes)
        {
            var method = Type.GetMethods(All).FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)
                && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameterTypes.Select(c => c.Type)));
            return method == null ? throw new NoSuchMethodException(name) : new Reflect.Method(method);
        }

        public override string ToString() => "class " + Type.FullName;
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class ArrayIndexOutOfBoundsException : Exception
    {
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string name) : base(name)
        {
        }
    }

    public class NoSuchMethodException : Exception
    {
        public NoSuchMethodException(string name) : base(name)
        {
        }
    }

    public sealed class Runtime : Object
    {
        private static readonly Runtime sRuntime = new Runtime();

        public static Runtime GetRuntime() => sRuntime;

        public void Gc()
        {
            GC.Collect();
        }
    }

    public static class JavaSystem
    {
        public static long NanoTime()
        {
            return Stopwatch.GetTimestamp() * (1000000000L / Stopwatch.Frequency);
        }

        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Object
    {
        private readonly FieldInfo mField;

        internal Field(FieldInfo field)
        {
            mField = field;
        }

        /// <summary>
        /// Setting this changes nothing in this stub, and Get reads private fields either way. Java
        /// refuses a private field until setAccessible(true).
        /// </summary>
        public bool Accessible { get; set; }

        public Object Get(Object obj)
        {
            var value = mField.GetValue(obj);
            return value as Object ?? (value == null ? null : new Android.Runtime.JavaObject(value));
        }
    }

    public sealed class Method : Object
    {
        private readonly MethodInfo mMethod;

        internal Method(MethodInfo method)
        {
            mMethod = method;
        }

        public Object Invoke(Object obj, params Object[] args)
        {
            var parameters = mMethod.GetParameters();
            var values = args.Select(a => a is IBoxed b ? b.Value : a).ToArray();
            var result = mMethod.Invoke(obj, values);
            return result as Object ?? (result == null ? null : new Android.Runtime.JavaObject(result));
        }
    }
}
