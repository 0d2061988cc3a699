using System;

namespace CynoNo.AndroidPlot.Utils
{	
	public static class DimensionConstrain
	{
		/// <summary>
		/// Limits to range.
		/// </summary>
		/// <returns>The value limited to the range.</returns>
		/// <param name="value">Value.</param>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Max.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T LimitToRange<T>(T value, T min, T max) where T : IComparable {
			// Bounds are inclusive, so a value equal to min or max comes back unchanged.
			if (value.CompareTo (max) > 0)
				return max;
			if (value.CompareTo (min) < 0)
				return min;
			return value;
		}
	}
}
