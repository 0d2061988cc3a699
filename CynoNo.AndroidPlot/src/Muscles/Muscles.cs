namespace CynoNo.AndroidPlot.Muscles
{
		using System;
		using System.Collections.Generic;

		/// <summary>
		/// Base for muscle naming tables: each muscle enum value maps to a short acronym and to a
		/// full name.
		/// </summary>
		public abstract class Muscles
		{
				public abstract Dictionary<Enum, string> MusclesAcronym { get; }

				public abstract Dictionary<Enum, string> MusclesFullName { get; }

				/// <summary>
				/// Looks up the keys matching a muscle name, searching acronyms when isAcronym is
				/// true and full names otherwise.
				/// </summary>
				internal abstract string[] GetMuscleKey(string muscle, bool isAcronym = false);
		}
}
