/*
 * Holds shared, read-only plotting settings: color palettes, margins and layout weights for the
 * plot wrapper, and axis defaults for each sensor data format. SensorDataType turns a DataFormat
 * value into the Y_Range_Min or Y_Range_Max of the matching nested class through two parallel
 * switch statements. Every other value in the nested classes is read directly by class and field
 * name. All values are static readonly fields, so the references cannot be reassigned, but the
 * List instances can still be changed in place by any caller.
 */
using System;
using Android.Content;
using System.Collections.Generic;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
namespace CynoNo.AndroidPlot.Global
{
	/// <summary>
	/// Each entry is parsed from a #RRGGBB hex string by Color.ParseColor during static
	/// initialization, so a malformed string fails the first time the class is used.
	/// </summary>
	public static class PlotColors
	{
		/// <summary>
		/// Twelve entries, at indices 0 to 11; reading index 12 or higher through the List indexer
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public static readonly List<Color> PlotColorsList = new List<Color>()
		{
			Color.ParseColor("#FAB42E"),
			Color.ParseColor("#FF5E3A"),
			Color.ParseColor("#FFDB4C"),
			Color.ParseColor("#87FC70"),
			Color.ParseColor("#52EDC7"),
			Color.ParseColor("#1AD6FD"),
			Color.ParseColor("#C644FC"),
			Color.ParseColor("#FF9500"),
			Color.ParseColor("#D1EEFC"),
			Color.ParseColor("#EF4DB6"),
			Color.ParseColor("#58F6D6"),
			Color.ParseColor("#FF9500")

		};
		/// <summary>
		/// Also twelve entries and parallel to PlotColorsList: indices 1, 3, 5, 6, 7, 9, 10 and 11
		/// hold the same color in both lists, and indices 0, 2, 4 and 8 differ.
		/// </summary>
		public static readonly List<Color> LightPlotColorsList = new List<Color>()
		{
			Color.ParseColor("#fcab11"),
			Color.ParseColor("#FF5E3A"),
			Color.ParseColor("#ffd635"),
			Color.ParseColor("#87FC70"),
			Color.ParseColor("#00f4b8"),
			Color.ParseColor("#1AD6FD"),
			Color.ParseColor("#C644FC"),
			Color.ParseColor("#FF9500"),
			Color.ParseColor("#2e00ff"),
			Color.ParseColor("#EF4DB6"),
			Color.ParseColor("#58F6D6"),
			Color.ParseColor("#FF9500")

		};
		public static readonly Color PieGreen = Color.ParseColor("#388E3C");
		public static readonly Color PieLightGreen = Color.ParseColor("#558B2F");
		public static readonly Color PieYellow = Color.ParseColor("#F9A825");
		public static readonly Color PieOrange = Color.ParseColor("#EF6C00");
		public static readonly Color PieLightBlue = Color.ParseColor("#0277BD");
        public static readonly Color PiePink = Color.ParseColor("#D81B60");
        public static readonly Color PieLIme = Color.ParseColor("#AFB42B");
		/// <summary>
		/// Must stay below the Pie* fields, because static initializers run in textual order;
		/// placed above them, the list would capture default Color values. It holds four of the
		/// seven named pie colors in this order, and PieGreen, PieYellow and PieLIme are reachable
		/// only by name.
		/// </summary>
		public static readonly List<Color> PieColorList = new List<Color>(){ 
			PieLightGreen,
			PieOrange,
			PieLightBlue,
			PiePink
		};


	}

	/// <summary>
	/// Layout numbers for the plot wrapper: margins for four quadrant areas and for the wrapper's
	/// child views, plus weights that each add up to one of the weight sums of 10 declared below.
	/// </summary>
	public static class PlotViewWrapperContainerConstraints
	{
		/// <summary>
		/// Holds 4, the same as the number of Bar_Wrapper area margin groups (up and down, each
		/// with left and right).
		/// </summary>
		public static readonly int MAX_PlotView_Num = 4;

		/// <summary>
		/// Left-column areas use a left margin of 0 and a right margin of 2, and right-column areas
		/// the reverse, so two neighbouring areas end up 2 + 2 = 4 apart while the outer edges get
		/// 0; top and bottom are 1 for every area.
		/// </summary>
		public static readonly int Bar_Wrapper_UpLeftArea_Margin_Left = 0;
		public static readonly int Bar_Wrapper_UpLeftArea_Margin_Top = 1;
		public static readonly int Bar_Wrapper_UpLeftArea_Margin_Right = 2;
		public static readonly int Bar_Wrapper_UpLeftArea_Margin_Bot = 1;

		public static readonly int Bar_Wrapper_UpRightArea_Margin_Left = 2;
		public static readonly int Bar_Wrapper_UpRightArea_Margin_Top = 1;
		public static readonly int Bar_Wrapper_UpRightArea_Margin_Right = 0;
		public static readonly int Bar_Wrapper_UpRightArea_Margin_Bot = 1;

		public static readonly int Bar_Wrapper_DownLeftArea_Margin_Left = 0;
		public static readonly int Bar_Wrapper_DownLeftArea_Margin_Top = 1;
		public static readonly int Bar_Wrapper_DownLeftArea_Margin_Right = 2;
		public static readonly int Bar_Wrapper_DownLeftArea_Margin_Bot = 1;

		public static readonly int Bar_Wrapper_DownRightArea_Margin_Left = 2;
		public static readonly int Bar_Wrapper_DownRightArea_Margin_Top = 1;
		public static readonly int Bar_Wrapper_DownRightArea_Margin_Right = 0;
		public static readonly int Bar_Wrapper_DownRightArea_Margin_Bot = 1;

		/// <summary>
		/// 1 + 9 = 10, equal to Horizontal_WeightSum, so the two sides take 1/10 and 9/10 of the
		/// width.
		/// </summary>
		public static readonly int Bar_Container_Horizontal_Left_Weight = 1;
		public static readonly int Bar_Container_Horizontal_Right_Weight = 9;

		/// <summary>
		/// 2 + 8 = 10 as well, giving the left side 2/10 of the width instead of the bar layout's
		/// 1/10.
		/// </summary>
		public static readonly int Line_Container_Horizontal_Left_Weight = 2;
		public static readonly int Line_Container_Horizontal_Right_Weight = 8;

		/// <summary>
		/// 1 + 9 = 10, equal to Vertical_WeightSum, so the upper part gets 1/10 of the height and
		/// the plot view 9/10.
		/// </summary>
		public static readonly float UP_Vertical_Weight = 1;
		public static readonly float Mid_PlotView_Vertical_Weight = 9;

		public static readonly int PlotViewWrapper_Margin_Left = 2;
		public static readonly int PlotViewWrapper_Margin_Right = 2;
		public static readonly int PlotViewWrapper_Margin_Top = 5;
		public static readonly int PlotViewWrapper_Margin_Bot = 5;

		/// <summary>
		/// The Y axis, line area and info area groups hold identical margins: left 2, right 2, top
		/// 1, bottom 5.
		/// </summary>
		public static readonly int PlotViewWrapper_YAxis_Margin_Left = 2;
		public static readonly int PlotViewWrapper_YAxis_Margin_Right = 2;
		public static readonly int PlotViewWrapper_YAxis_Margin_Top = 1;
		public static readonly int PlotViewWrapper_YAxis_Margin_Bot = 5;

		public static readonly int PlotViewWrapper_LineArea_Margin_Left = 2;
		public static readonly int PlotViewWrapper_LineArea_Margin_Right = 2;
		public static readonly int PlotViewWrapper_LineArea_Margin_Top = 1;
		public static readonly int PlotViewWrapper_LineArea_Margin_Bot = 5;

		public static readonly int PlotViewWrapper_InfoArea_Margin_Left = 2;
		public static readonly int PlotViewWrapper_InfoArea_Margin_Right = 2;
		public static readonly int PlotViewWrapper_InfoArea_Margin_Top = 1;
		public static readonly int PlotViewWrapper_InfoArea_Margin_Bot = 5;

        public static readonly int PlotViewWrapper_OptionButton_Margin_Left = 0;
        public static readonly int PlotViewWrapper_OptionButton_Margin_Right = 0;
        public static readonly int PlotViewWrapper_OptionButton_Margin_Top = 0;
        public static readonly int PlotViewWrapper_OptionButton_Margin_Bot = 0;

        public static readonly float Horizontal_WeightSum = 10;
		public static readonly float Vertical_WeightSum = 10;

		/// <summary>
		/// Wrapper, Y scale and info weights add up to 8 + 1 + 1 = 10; X_Scale_View_Weight equals
		/// PlotViewWrapper_Weight at 8 and, with TitleTextView_Weight at 2, also makes 10.
		/// </summary>
		public static readonly float PlotViewWrapper_Weight = 8;
		public static readonly float Y_Scale_View_Weight = 1;
		public static readonly float PlotViewInfo_Weight = 1;
		public static readonly float X_Scale_View_Weight = 8;
		public static readonly float TitleTextView_Weight = 2;

		public static readonly int X_Scale_View_Margin_Left = 2;
		public static readonly int X_Scale_View_Margin_Right = 2;
		public static readonly int X_Scale_View_Margin_Top = 1;
		public static readonly int X_Scale_View_Margin_Bot = 1;

		/// <summary>
		/// Grid and axis defaults are identical: a count of 5 and a gap of 150 on both X and Y.
		/// </summary>
		public static readonly int X_GRID_DEFAULT_COUNT = 5;
		public static readonly int Y_GRID_DEFAULT_COUNT = 5;
		public static readonly int X_GRID_DEFAULT_GAP = 150;
		public static readonly int Y_GRID_DEFAULT_GAP = 150;
		public static readonly int X_AXIS_DEFAULT_COUNT = 5;
		public static readonly int Y_AXIS_DEFAULT_COUNT = 5;
		public static readonly int X_AXIS_DEFAULT_GAP = 150;
		public static readonly int Y_AXIS_DEFAULT_GAP = 150;

	}
	/// <summary>
	/// Axis defaults, one nested static class per data format, plus two lookups from a DataFormat
	/// value to the matching class's Y_Range_Min or Y_Range_Max. Only those two fields can be
	/// reached through a DataFormat.
	/// </summary>
	public static class SensorDataType
	{
		/// <summary>
		/// Picks the class's Y_Range_Min by switch; for example, DataFormat.MAG gives 100 and
		/// DataFormat.RMS_6mV gives 0.002. Any value without a case, including an int cast to the
		/// enum outside its members, reaches the throw of a plain System.Exception, so a catch for
		/// a narrower exception type will not catch it.
		/// </summary>
		public static float Get_Y_Range_Min(DataFormat f)
		{
			switch (f)
			{
				case DataFormat.EMG_mV:
					return EMG_mV.Y_Range_Min;
				case DataFormat.EMG_6mV:
					return EMG_6mV.Y_Range_Min;
				case DataFormat.EMG_12mV:
					return EMG_12mV.Y_Range_Min;
				case DataFormat.ArithmeticMean:
					return ArithmeticMean.Y_Range_Min;
				case DataFormat.RMS_6mV:
					return RMS_6mV.Y_Range_Min;
				case DataFormat.RMS_12mV:
					return RMS_12mV.Y_Range_Min;
				case DataFormat.TEST:
					return TEST.Y_Range_Min;
				case DataFormat.ACC_2G:
					return ACC_2G.Y_Range_Min;
				case DataFormat.ACC_4G:
					return ACC_4G.Y_Range_Min;
				case DataFormat.ACC_8G:
					return ACC_8G.Y_Range_Min;
				case DataFormat.ACC_16G:
					return ACC_16G.Y_Range_Min;
				case DataFormat.GYRO_250DPS:
					return GYRO_250DPS.Y_Range_Min;
				case DataFormat.GYRO_500DPS:
					return GYRO_500DPS.Y_Range_Min;
				case DataFormat.GYRO_1000DPS:
					return GYRO_1000DPS.Y_Range_Min;
				case DataFormat.GYRO_2000DPS:
					return GYRO_2000DPS.Y_Range_Min;
				case DataFormat.MAG:
					return MAG.Y_Range_Min;
				case DataFormat.Orientation:
					return Orientation.Y_Range_Min;
				case DataFormat.Accuracy:
					return Accuracy.Y_Range_Min;
            }
			throw new Exception("Not Implement yet");
		}

		/// <summary>
		/// Mirrors Get_Y_Range_Min case for case, so a format added to one switch must also be
		/// added to the other or only one lookup will throw for it; for example,
		/// DataFormat.GYRO_250DPS gives 4000 here and 100 from the minimum lookup.
		/// </summary>
		public static float Get_Y_Range_Max(DataFormat f)
		{
			switch (f)
			{
				case DataFormat.EMG_mV:
					return EMG_mV.Y_Range_Max;
				case DataFormat.EMG_6mV:
					return EMG_6mV.Y_Range_Max;
				case DataFormat.EMG_12mV:
					return EMG_12mV.Y_Range_Max;
				case DataFormat.ArithmeticMean:
					return ArithmeticMean.Y_Range_Max;
				case DataFormat.RMS_6mV:
					return RMS_6mV.Y_Range_Max;
				case DataFormat.RMS_12mV:
					return RMS_12mV.Y_Range_Max;
				case DataFormat.TEST:
					return TEST.Y_Range_Max;
				case DataFormat.ACC_2G:
					return ACC_2G.Y_Range_Max;
				case DataFormat.ACC_4G:
					return ACC_4G.Y_Range_Max;
				case DataFormat.ACC_8G:
					return ACC_8G.Y_Range_Max;
				case DataFormat.ACC_16G:
					return ACC_16G.Y_Range_Max;
				case DataFormat.GYRO_250DPS:
					return GYRO_250DPS.Y_Range_Max;
				case DataFormat.GYRO_500DPS:
					return GYRO_500DPS.Y_Range_Max;
				case DataFormat.GYRO_1000DPS:
					return GYRO_1000DPS.Y_Range_Max;
				case DataFormat.GYRO_2000DPS:
					return GYRO_2000DPS.Y_Range_Max;
				case DataFormat.MAG:
					return MAG.Y_Range_Max;
				case DataFormat.Orientation:
					return Orientation.Y_Range_Max;
				case DataFormat.Accuracy:
					return Accuracy.Y_Range_Max;
            }
			throw new Exception("Not Implement yet");
		}

		/// <summary>
		/// Every class below follows one scheme: X_Range equals X_Max − X_Min, which is 1000
		/// everywhere except TEST, and Y_Range equals Y_Max − Y_Min, here 12 − (−12) = 24. Each
		/// class has an X_Min_Limit but no X_Max_Limit.
		/// </summary>
		public static class EMG_mV
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 12;
			public static readonly float Y_Min = -12;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 24;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 15;
		}
		/// <summary>
		/// Same values as ArithmeticMean and EMG_V, field for field; EMG_mV and EMG_12mV likewise
		/// match each other.
		/// </summary>
		public static class EMG_6mV
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 6;
			public static readonly float Y_Min = -6;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 12;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 15;
		}
		public static class EMG_12mV
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 12;
			public static readonly float Y_Min = -12;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 24;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 15;
		}
		/// <summary>
		/// No case in either lookup refers to this class, so its values are reachable only by name.
		/// </summary>
		public static class EMG_V
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 6;
			public static readonly float Y_Min = -6;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 12;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 15;
		}
		/// <summary>
		/// The four ACC classes differ only in their symmetric Y bounds (±2, ±4, ±8, ±16) and spans
		/// (4, 8, 16, 32). All four share Y_Range_Min 1 and Y_Range_Max 32, which equals the
		/// ACC_16G span.
		/// </summary>
		public static class ACC_2G
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 2;
			public static readonly float Y_Min = -2;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 4;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 32;
		}
		public static class ACC_4G
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 4;
			public static readonly float Y_Min = -4;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 8;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 32;
		}
		public static class ACC_8G
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 8;
			public static readonly float Y_Min = -8;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 16;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 32;
		}
		public static class ACC_16G
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 16;
			public static readonly float Y_Min = -16;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 32;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 32;
		}

		/// <summary>
		/// The Y bounds of ±100 coincide with Y_Max_Limit and Y_Min_Limit, and Y_Range_Max 800 is
		/// four times the default span of 200.
		/// </summary>
		public static class MAG
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 100;
			public static readonly float Y_Min = -100;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 200;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 100;
			public static readonly float Y_Range_Max = 800f;
		}

		/// <summary>
		/// The four GYRO classes share Y_Range_Min 100 and Y_Range_Max 4000, while the default span
		/// doubles at each step, from 500 here up to 4000 for GYRO_2000DPS, where it equals
		/// Y_Range_Max.
		/// </summary>
		public static class GYRO_250DPS
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 250;
			public static readonly float Y_Min = -250;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 500;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 100;
			public static readonly float Y_Range_Max = 4000f;
		}

		public static class GYRO_500DPS
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 500;
			public static readonly float Y_Min = -500;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 1000;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 100;
			public static readonly float Y_Range_Max = 4000f;
		}

		public static class GYRO_1000DPS
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 1000;
			public static readonly float Y_Min = -1000;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 2000;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 100;
			public static readonly float Y_Range_Max = 4000;
		}

		public static class GYRO_2000DPS
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 2000;
			public static readonly float Y_Min = -2000;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 4000;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 100;
			public static readonly float Y_Range_Max = 4000;
		}


		public static class ArithmeticMean
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 6;
			public static readonly float Y_Min = -6;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 12;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 15;
		}
		/// <summary>
		/// Unlike the symmetric formats, Y runs from 0 to 6, for a span of 6 that equals
		/// Y_Range_Max; Y_Range_Min 0.002 is 1/3000 of that span.
		/// </summary>
		public static class RMS_6mV
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 6;
			public static readonly float Y_Min = 0;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 6;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 0.002F;
			public static readonly float Y_Range_Max = 6;
		}
		/// <summary>
		/// Same layout as RMS_6mV at twice the height: Y runs from 0 to 12, the span of 12 equals
		/// Y_Range_Max, and Y_Range_Min stays 0.002.
		/// </summary>
		public static class RMS_12mV
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 12;
			public static readonly float Y_Min = 0;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 12;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 0.002F;
			public static readonly float Y_Range_Max = 12;
		}

		/// <summary>
		/// Orientation and Accuracy hold identical values: Y from −1 to 1, a span of 2 equal to
		/// Y_Range_Max, and Y_Range_Min 0.02, which is 1/100 of that span.
		/// </summary>
		public static class Orientation
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;
			public static readonly float Y_Max = 1;
			public static readonly float Y_Min = -1;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 2;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 0.02F;
			public static readonly float Y_Range_Max = 2;
		}

		public static class Accuracy
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 1;
			public static readonly float Y_Min = -1;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 2;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 0.02F;
			public static readonly float Y_Range_Max = 2;
		}

        /// <summary>
        /// The only class whose Y limits are ±200 instead of ±100, matching its own Y bounds; like
        /// EMG_V, it has no case in either lookup.
        /// </summary>
        public static class PitchRollYaw
		{
			public static readonly float X_Max = 1000;
			public static readonly float X_Min = 0;
			public static readonly float Y_Max = 200;
			public static readonly float Y_Min = -200;

			public static readonly float X_Range = 1000;
			public static readonly float Y_Range = 400;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 200;
			public static readonly float Y_Min_Limit = -200;

			public static readonly float Y_Range_Min = 10;
			public static readonly float Y_Range_Max = 400;
		}

		/// <summary>
		/// X runs from 0 to 5 instead of 0 to 1000; Y is ±1.65, giving a span of 1.65 − (−1.65) =
		/// 3.3, equal to Y_Range_Max.
		/// </summary>
		public static class TEST
		{
			public static readonly float X_Max = 5;
			public static readonly float X_Min = 0;

			public static readonly float Y_Max = 1.65F;
			public static readonly float Y_Min = -1.65F;

			public static readonly float X_Range = 5;
			public static readonly float Y_Range = 3.3F;

			public static readonly float X_Min_Limit = 0;
			public static readonly float Y_Max_Limit = 100;
			public static readonly float Y_Min_Limit = -100;

			public static readonly float Y_Range_Min = 1;
			public static readonly float Y_Range_Max = 3.3F;
		}





	}


}
