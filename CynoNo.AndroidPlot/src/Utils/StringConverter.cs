/*
 * Formats doubles as fixed-point strings. DoFormat4Dig drops to a rounded integer when all four
 * decimals are zero, so 3.00001 becomes "3.0000" and then "3".
 */
using System;

namespace CynoNo.AndroidPlot.Utils
{
	public static class StringConverter
	{
		public static string DoFormat2Dig(double myNumber)
		{
			var str = String.Format("{0:0.00}", myNumber);
			if (str.EndsWith("00"))
			{
				return str;
			}

			else
			{
				return str;
			}
		}
		public static string DoFormat4Dig(double myNumber)
		{
			var str = String.Format("{0:0.0000}", myNumber);
			if (str.EndsWith("0000"))
			{
				return ((int)Math.Round(myNumber)).ToString();
			}

			else
			{
				return str;
			}
		}
	}

}
