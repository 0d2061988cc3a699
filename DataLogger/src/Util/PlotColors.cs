/*
 * Fixed colour palettes for plots and pie charts, parsed from hex strings once when the class is
 * first used. Two series palettes hold 12 and 16 entries, and PieColorList takes four of the named
 * pie colours in a fixed order.
 */
using Android.Graphics;
using System.Collections.Generic;

namespace DataLogger.Util
{
    public static class PlotColors
    {
        /// <summary>
        /// The list has only 12 entries, so a series index of 12 or more throws unless the caller
        /// wraps it. For example, series 13 % 12 = 1.
        /// </summary>
        public static List<Color> PlotColorsList = new List<Color>()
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
            Color.ParseColor("#FF9500"),
        
        };
        public static List<Color> LightPlotColorsList = new List<Color>()
        {
            Color.ParseColor("#8309bc"),
            Color.ParseColor("#1AD6FD"),
            Color.ParseColor("#aa1d90"),
            Color.ParseColor("#ff0000"),
            Color.ParseColor("#2e00ff"),
            Color.ParseColor("#cc3d99"),
            Color.ParseColor("#07b592"),
            Color.ParseColor("#424b6b"),
            Color.ParseColor("#fcab11"),
            Color.ParseColor("#FF5E3A"),
            Color.ParseColor("#993880"),
            Color.ParseColor("#87FC70"),
            Color.ParseColor("#a5a500"),
            Color.ParseColor("#00aaaa"),
            Color.ParseColor("#000000"),
            Color.ParseColor("#930000"),

        };




        /// <summary>
        /// Static initializers run in textual order, so these fields must stay above PieColorList.
        /// Otherwise that list would be filled with default, all-zero colours.
        /// </summary>
        public static readonly Color PieGreen = Color.ParseColor("#388E3C");
        public static readonly Color PieLightGreen = Color.ParseColor("#558B2F");
        public static readonly Color PieYellow = Color.ParseColor("#F9A825");
        public static readonly Color PieOrange = Color.ParseColor("#EF6C00");
        public static readonly Color PieLightBlue = Color.ParseColor("#0277BD");
        public static readonly Color PiePink = Color.ParseColor("#D81B60");
        public static readonly Color PieLIme = Color.ParseColor("#AFB42B");

        /// <summary>
        /// Only four of the seven named colours are used; PieGreen, PieYellow and PieLIme are left
        /// out.
        /// </summary>
        public static readonly List<Color> PieColorList = new List<Color>()
     {
         PieLightGreen,
         PieOrange,
         PieLightBlue,
         PiePink,
     };
    }
}
