/*
 * Wraps any .NET value in a Java.Lang.Object so it can go where Android APIs take Java objects;
 * the value is read back through Value.
 */
using System;

using Java.Lang;

namespace DataLogger.TaltarexGlobal
{
    public class JavaObjectWrapper<T> : Java.Lang.Object
    {
        public JavaObjectWrapper(T obj)
        {
            Value = obj;
        }

        public T Value { get; private set; }
    }
}
