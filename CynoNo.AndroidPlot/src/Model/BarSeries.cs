/*
 * Holds one bar-chart data series: its series and sensor keys, tag, sampling frequency, target
 * settings, a fill Paint and the current list of points. The constructor picks a random color from
 * one of two palettes by theme and allocates the point list and plot buffers. ReadData replaces
 * the point list and GetData hands it back as an array. Reset empties the list and both buffers,
 * sets the index to zero and marks the previous point as NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CynoNo.AndroidPlot.Abstraction;
using Android.Graphics;
using CynoNo.AndroidPlot.Global;

namespace CynoNo.AndroidPlot.Model
{
    public class BarSeries : IPlotDataSeries
    {
        private Paint mPaint;
        private int mIndex;
        private bool mIsVisible;
        private string mParentModelName;
        private Rect mRect;

        /// <summary>
        /// Set once by the constructor and read through SeriesFrequency, which has no setter.
        /// </summary>
        float mHz;
        string mChannelTag;
        float mTarget;
        bool mIsTarget;
        Guid mKey;
        Guid mSensorKey;
        List<DataPoint> mData;
        /// <summary>
        /// Handed out by reference through PreviousPoint, and Reset clears this same object in
        /// place, so any holder of it sees NaN afterwards.
        /// </summary>
        DataPoint mPreviousPoint;
        DataPointPlotBuffer mDataBuffer;
        List<DataPoint> mDataBufferToPlot;
        int mLeftEdge;
        int mRightEdge;
        private int mID = -1;        
        readonly int mDataBufferToPlotSize = 1000;

        public DataPoint PreviousPoint
        {
            get { return mPreviousPoint; }
            set { mPreviousPoint = value; }
        }

        private PlotterTheme mtheme;

        public float SeriesFrequency
        {
            get { return mHz; }
        }

        public Guid SeriesKey
        {
            get { return mKey; }
            set { mKey = value; }
        }

        public Guid SensorKey
        {
            get { return mSensorKey; }
            set { mSensorKey = value; }
        }

        public string SeriesTag
        {
            get { return mChannelTag; }
            set { mChannelTag = value; }
        }

        public float Target
        {
            get { return mTarget; }
            set { mTarget = value; }
        }
        public bool IsTarget
        {
            get { return mIsTarget; }
            set { mIsTarget = value; }
        }
        public float TargetRatio { get; set; }

        public Paint SeriesPaint
        {
            get { return mPaint; }
            set { mPaint = value; }
        }

        public double RMS
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string ParentModelName
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public float GainFactor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int Index
        {
            get { return mIndex; }
            set { mIndex = value; }
        }

        public BarSeries(Guid key, string tag, float frequency)
        {
            mChannelTag = tag;
            mKey = key;
            mHz = frequency;
            mPaint = new Paint();
            Random rnd = new Random();
            if (mtheme == PlotterTheme.Dark)
            {
                int colorIndex = rnd.Next(0, PlotColors.PlotColorsList.Count - 1);
                mPaint.Color = PlotColors.PlotColorsList[colorIndex];
            }
            else
            {
                int colorIndex = rnd.Next(0, PlotColors.LightPlotColorsList.Count - 1);
                mPaint.Color = PlotColors.LightPlotColorsList[colorIndex];
            }

            // The Fill style paints bar interiors; the stroke width matters only for drawing that
            // strokes.
            mPaint.StrokeWidth = 3;
            mPaint.SetStyle(Paint.Style.Fill);
            mRect = new Rect();

            mPreviousPoint = new DataPoint();
            mData = new List<DataPoint>();
            mDataBuffer = new DataPointPlotBuffer();
            mDataBufferToPlot = new List<DataPoint>();
        }

        public void Reset()
        {
            mData.Clear();
            // SetNaN changes the existing object instead of replacing it, so references obtained
            // earlier stay tied to this series.
            mPreviousPoint.SetNaN();

            mDataBuffer.ClearAll();
            mDataBufferToPlot.Clear();
            mIndex = 0;
        }        
        public void ReadData(DataPoint[] input)
        {
            // Replaces rather than appends. The input's DataPoint references are stored, not
            // copies, so later changes to those points show up in GetData. A null input throws at
            // input.Length.
            mData.Clear();
            for (int i = 0; i < input.Length; i++)
            {
                mData.Add(input[i]);
            }
        }
        public DataPoint[] GetData()
        {
            // ToArray gives a new array on each call, but its elements are the same DataPoint
            // objects held by the series.
            return mData.ToArray();
        }

        public void ReadDataAndBuffer(DataPoint[] input)
        {
            throw new NotImplementedException();
        }
        public void FreezeBuffer()
        {
            Console.WriteLine("Freeze  Buffer in Bar Series Triggered,  NOT IMPLMENTED YET");
        }
        public void ReadFastData(FastDataPoint[] input)
        {
        }
    }
}
