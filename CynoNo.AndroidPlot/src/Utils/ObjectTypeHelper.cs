/*
 * Reads a Java object's Instance property by reflection and returns it as T, or null if the
 * property is absent or not a T.
 */
using System;
using System.Runtime;
using System.Reflection;

namespace CynoNo.AndroidPlot.Utils
{
	public static class ObjectTypeHelper
	{
		public static T Cast<T>(this Java.Lang.Object obj) where T : class
		{
			var propInfo = obj.GetType().GetProperty("Instance");
			return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
		}

	}
}
