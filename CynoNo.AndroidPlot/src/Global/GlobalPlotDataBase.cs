/*
 * Holds one shared store of plot models keyed by string, together with the visible time-line
 * window. The window has a start, an end, a current position, a width, and the allowed bounds for
 * that width. Callers read the window through getters and change it only through the SetTimeLine
 * overloads and SetTimeRange. The setters store values as given, without checking them against
 * each other.
 */
using System.Collections.Generic;
using Android.Graphics;
using CynoNo.AndroidPlot.Model;


namespace CynoNo.AndroidPlot.Global
{
    public class GlobalPlotDataBase
    {
        private static GlobalPlotDataBase instance = null;

        private Dictionary<string, PlotModel> mPlotModelDictionary = new Dictionary<string, PlotModel>();

        /// <summary>
        /// The defaults describe a window from 0 to 5, whose width of 5 lies inside the allowed
        /// bounds of 1 to 50.
        /// </summary>
        private float X_Min = 0;
        private float X_Max = 5;
        private float X_Current = 0;
        private float X_Range = 5;
        private float X_Range_Max = 50;
        private float X_Range_Min = 1;


        private GlobalPlotDataBase() { }

        public static GlobalPlotDataBase Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlobalPlotDataBase();
                }
                return instance;
            }
        }


        /// <summary>
        /// The setter replaces the whole dictionary, so a reference kept to the old dictionary no
        /// longer sees later changes.
        /// </summary>
        public Dictionary<string, PlotModel> PlotModelDictionary
        {
            get { return mPlotModelDictionary; }
            set { mPlotModelDictionary = value; }
        }

        public float X_TimeLine_Min
        {
            get { return X_Min; }
        }

        public float X_TimeLine_Max
        {
            get { return X_Max; }
        }

        public float X_TimeLine_Range
        {
            get { return X_Range; }
        }

        public float X_TimeLine_Current
        {
            get { return X_Current; }
        }

        public float X_TimeLine_Range_Max
        {
            get { return X_Range_Max; }
        }

        public float X_TimeLine_Range_Min
        {
            get { return X_Range_Min; }
        }

        /// <summary>
        /// This overload sets both ends directly and leaves X_Range untouched. X_Range can then
        /// differ from X_Max minus X_Min until the one-argument overload runs.
        /// </summary>
        public void SetTimeLine(float x_max, float x_min, float x_current)
        {
            X_Max = x_max;
            X_Min = x_min;
            X_Current = x_current;

        }

        public void SetTimeRange(float range_min, float range_max)
        {
            X_Range_Min = range_min;
            X_Range_Max = range_max;
        }

        /// <summary>
        /// Keeps the start and moves the end. For example, with X_Min 2 and x_range 10, X_Max
        /// becomes 12.
        /// </summary>
        public void SetTimeLine(float x_range)
        {
            X_Range = x_range;
            X_Max = X_Min + x_range;
        }

    }
}
