using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Android.Graphics;
using System.Collections.Concurrent;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;

namespace CynoNo.AndroidPlot.Model
{
    /// <summary>
    /// Holds the end points of one grid line in screen coordinates.
    /// </summary>
    class GridLineRect
    {
        public GridLineRect(float x_start, float y_start, float x_end, float y_end)
        {
            X_Start = x_start;
            Y_Start = y_start;
            X_End = x_end;
            Y_End = y_end;
        }

        public float X_Start;
        public float X_End;
        public float Y_Start;
        public float Y_End;
        
    }
    /// <summary>
    /// a class that holds a series of DataPoints. 
    /// A DataPoint is a XY position, but we these two values only represent raw data, which can be 
    /// -Volts, or meters, it depends 
    /// But when people want to plot a bunch of XY data, we need to map raw Volts to position on the canvas. 
    /// 
    /// Everytime when wen read 4 channels from bluetooth in real time, we only have values in Volts, but no Volts/meter, meter/screen_unit ration; or Volts/screen_unit. 
    /// We have to set default value for that . 
    /// </summary>
    public class ObservableSeries: ObservableCollection<FastDataPoint>, IPlotDataSeries
    {
        /// pain that defines how each point or  marker or line segment or path looks like
        private Android.Graphics.Paint mPaint;
        /// a path is a concaternated list of point from head to tail
        private Path mPath;
        /// flag to indicate if points should be visible
        private bool mIsVisible;
        /// record position of the sample/data which is written on the screen. 
        private int mIndex;
        /// the name of the parent plot modle that this series belongs to. This should not be here which should be encapulated under the plot model.
        private string mParentModelName;
        /// sample rate/frequency of this data stream 
        private float mHz;
        /// gain factor. it could be not 1 , but trial valuse or experimental value 
        private float mGainFactor;
        /// the tag name of this Data stream. The 4 streams of data have got 4 different tags, PhIf,Wlink,ARM,TMS
        private string mChannelTag;
        /// target value the person needs to reach
        private float mTarget;
        /// flag indicate if the series is within the range of target value
        private bool mIsTarget;
        /// ratio of +-x%*target value
        private float mTargetRatio;
        /// unique GUID to distinguish this dataseries
        private Guid mKey;
        /// the unique GUID of the sensor this data belongs to.
        private Guid mSensorKey;
        /// unique id 
        private int mID=-1;
        /// the previous data point. Used for drawing a segment of line. FromXY , ToXY
        private DataPoint mPreviousPoint;

        private DataPointPlotBuffer mDataBuffer;
        private List<DataPoint> mDataBufferToPlot;
        private readonly int mDataBufferToPlotSize=1000; 
        private double mRMS = 0;

        public ObservableSeries(Guid key,Guid sensorkey, string tag, string parentModelName, float frequency,bool istarget,float target,float ratio, float gain)
        {
            mChannelTag = tag;
            mKey = key;
            mSensorKey = sensorkey;
            mHz = frequency;
            mIndex = 0;
            mParentModelName = parentModelName;
            mIsTarget = istarget;
            mTarget = target;
            mTargetRatio = ratio;
            mPaint = new Paint();
            mGainFactor = gain;
            //each channel should have unique color. 
            Random rand = new Random();
            // The upper bound of Random.Next is exclusive, so the last color in PlotColorsList is
            // never picked. Two series can also get the same color, since each one draws
            // independently. A new Random per series created in quick succession can also repeat
            // the same seed and therefore the same color.
            int index = rand.Next(0,PlotColors.PlotColorsList.Count-1);
            this.mPaint.Color = PlotColors.PlotColorsList[index];
            // StrokeWidth is in pixels. The Stroke style draws the path as a line and does not
            // fill it.
            mPaint.StrokeWidth = 20;
            // set it into an internal path painter; it keeps all data points in a list so that it can be repainted on next page
            mPaint.SetStyle(Paint.Style.Stroke);
            mPath = new Path();
            mPreviousPoint = new DataPoint();
            mDataBuffer = new DataPointPlotBuffer();
            mDataBufferToPlot = new List<DataPoint>();
        }

        public Path LinePath
        {
            get
            {
                return this.mPath;
            }
            set
            {
                this.mPath = value;
            }
        }

        public Paint SeriesPaint
        {
            get
            { 
                return this.mPaint;
            }
            set
            {
                this.mPaint = value;
            }
        }

        //Android Color !
        public void SetColor(Color inputColor)
        {
            mPaint.Color = inputColor;
        }

        public bool IsVisible
        {
            get
            {
                return this.mIsVisible;
            }
            set
            {
                this.mIsVisible = value;
            }
        }

        /// <summary>
        /// In this class no samples are stored here, so FreezeBuffer only ever copies whatever
        /// mDataBuffer already holds.
        /// </summary>
        public void ReadDataAndBuffer(DataPoint [] input)
        {

        }

        public void FreezeBuffer()
        {
            // Takes a snapshot copy, so the list that GetDataBuffer returns does not change while
            // new input is appended to mDataBuffer. Call this before each redraw to pick up the
            // new samples.
            mDataBufferToPlot = mDataBuffer.GetPointList().ToList();
        }


        public DataPoint[] GetDataBuffer()
        {
            // Returns a new array each time, so callers cannot change the frozen list. Before the
            // first FreezeBuffer call, and after Reset, the array is empty.
            return mDataBufferToPlot.ToArray();
        }

        /// <summary>
        /// Always returns null here. The samples are in the collection itself.
        /// </summary>
        public DataPoint[] GetData()
        {
            return null;
        }


        public void PrintData()
        {
            for (int i = 0; i < this.Count; i++)
            {
                Console.WriteLine("index {0} data is X: {1},Y: {2}",i,this[i].XValue,this[i].YValue);
            }
        }
        // last point
        public DataPoint PreviousPoint
        {
            get
            {
                return this.mPreviousPoint;
            }
            set
            {
                this.mPreviousPoint = value;
            }
        }

        public Guid SeriesKey
        {
            get
            {
                return this.mKey;
            }
            set
            {
                this.mKey = value;
            }
        }

        public Guid SensorKey
        {
            get
            {
                return this.mSensorKey;
            }
            set
            {
                this.mSensorKey = value;
            }
        }

        public string SeriesTag
        {
            get
            {
                return this.mChannelTag;
            }
            set
            {
                this.mChannelTag = value;
            }
        }

        public float SeriesFrequency
        {
            get
            {
                return this.mHz;
            }
        }

        public float Target
        {
            get
            {
                return mTarget;
            }
            set
            {
                mTarget = value;
            }
        }

        public bool IsTarget
        {
            get
            {
                return mIsTarget;
            }
            set
            {
                mIsTarget = value;
            }
        }

        public float TargetRatio
        {
            get
            {
                return mTargetRatio;
            }
            set
            {
                mTargetRatio = value;
            }
        }

        public double RMS
        {
            get
            {
                return mRMS;
            }
            set
            {
                mRMS = value;
            }
        }

        public string ParentModelName
        {
            get
            {
                return mParentModelName;
            }
            set
            {
                mParentModelName = value;
            }
        }

        public float GainFactor
        {
            get
            {
                return mGainFactor;
            }
            set
            {
                mGainFactor = value;
            }
        }

        public int Index
        {
            get
            {
                return mIndex;
            }
            set
            {
                mIndex = value;
            }
        }

        // clear data and reset index 
        public void Reset()
        {
            // Reset clears the collection, the accumulating buffer and the frozen snapshot, so a
            // redraw right after Reset draws nothing. PreviousPoint is set to NaN so the first new
            // segment has no start point.
            this.Clear();
            mPreviousPoint.SetNaN();
            mDataBuffer.ClearAll();
            mDataBufferToPlot.Clear();
            mIndex = 0;
        }

        public void ReadData(DataPoint[] input)
        {
        }

        /// <summary>
        /// Samples accumulate in the collection itself without any limit on its size. Each Add
        /// raises a CollectionChanged event, so a batch of n points notifies observers n times.
        /// </summary>
        public void ReadFastData(FastDataPoint[] input)
        {
            for (int i = 0; i < input.Length; i++)
            {
                Add(input[i]);
            }
        }
    }

    /// <summary>
    /// Bundles a target line path and its paint with the tag box and the drag box. All of them are
    /// fixed once the object is built.
    /// </summary>
    internal class TargetLine 
    {
        public TargetLine(Path path, Paint paint, Rect tagrect,Rect dragrect)
        {
            _Path = path;
            _Paint = paint;
            _TagRect = tagrect;
            _DragRect = dragrect;
        }
        Paint _Paint;
        Path _Path;
        Rect _TagRect;
        Rect _DragRect;
        public Path TargetLinePath { get { return _Path; } }
        public Paint TargetLinePaint { get { return _Paint; } }
        public Rect TagRect { get { return _TagRect;} }
        public Rect DragRect { get { return _DragRect; } }
        
    }
    /// <summary>
    /// a class that holds a series of DataPoints. 
    /// A DataPoint is a XY position, but we these two values only represent raw data, which can be 
    /// -Volts, or meters, it depends 
    /// But when people want to plot a bunch of XY data, we need to map raw Volts to position on the canvas. 
    /// 
    /// Everytime when wen read 4 channels from bluetooth in real time, we only have values in Volts, but no Volts/meter, meter/screen_unit ration; or Volts/screen_unit. 
    /// We have to set default value for that . 
    /// </summary>
    public class LineSeries: IPlotDataSeries
    {
        /// pain that defines how each point or  marker or line segment or path looks like
        private Paint mPaint;
        /// a list of XY points at real time. It has a limited size. When new data come in, old data will be eliminated. If the data structure is a simple vector,  that will be many writes per seconds which is high cost. 
        private List<DataPoint> mData;
        /// a path is a concaternated list of point from head to tail
        private Path mPath;
        /// flag to indicate if points should be visible
        private bool mIsVisible;
        /// record position of the sample/data which is written on the screen. 
        private int mIndex;
        /// the name of the parent plot modle that this series belongs to. This should not be here which should be encapulated under the plot model.
        private string mParentModelName;
        /// sample rate/frequency of this data stream 
        private float mHz;
        /// gain factor. it could be not 1 , but trial valuse or experimental value 
        private float mGainFactor;
        /// the tag name of this Data stream. The 4 streams of data have got 4 different tags, PhIf,Wlink,ARM,TMS
        private string mChannelTag;
        /// target value the person needs to reach
        private float mTarget;
        /// flag indicate if the series is within the range of target value
        private bool mIsTarget;
        /// ratio of +-x%*target value
        private float mTargetRatio;
        /// unique GUID to distinguish this dataseries
        private Guid mKey;
        /// the unique GUID of the sensor this data belongs to.
        private Guid mSensorKey;
        /// unique id 
        private int mID=-1;
        /// the previous data point. Used for drawing a segment of line. FromXY , ToXY
        private DataPoint mPreviousPoint;

        private DataPointPlotBuffer mDataBuffer;
        private List<DataPoint> mDataBufferToPlot;
        private readonly int mDataBufferToPlotSize=1000; 
        private double mRMS = 0;

        /// <summary>
        /// Defaults are no parent name, no target, target 0, ratio 1 and gain 1.
        /// </summary>
        public LineSeries(Guid key, Guid sensorkey, string tag, float frequency):this(key,sensorkey,tag,String.Empty,frequency,false,0,1,1)
        {

        }
        public LineSeries(Guid key,Guid sensorkey, string tag, string parentModelName, float frequency,bool istarget,float target,float ratio, float gain)
        {
            mChannelTag = tag;
            mKey = key;
            mSensorKey = sensorkey;
            mHz = frequency;
            mIndex = 0;
            mParentModelName = parentModelName;
            mIsTarget = istarget;
            mTarget = target;
            mTargetRatio = ratio;
            mPaint = new Paint();
            mGainFactor = gain;
            //each channel should have unique color. 
            Random rand = new Random();
            // The upper bound of Random.Next is exclusive, so the last color is never picked. Two
            // series can still end up with the same color.
            int index = rand.Next(0,PlotColors.PlotColorsList.Count-1);
            this.mPaint.Color = PlotColors.PlotColorsList[index];
            mPaint.StrokeWidth = 20;
            // set it into an internal path painter; it keeps all data points in a list so that it can be repainted on next page
            mPaint.SetStyle(Paint.Style.Stroke);
            mPath = new Path();
            mPreviousPoint = new DataPoint();
            mData = new List<DataPoint>();
            mDataBuffer = new DataPointPlotBuffer();
            mDataBufferToPlot = new List<DataPoint>();
        }

        public Path LinePath
        {
            get
            {
                return this.mPath;
            }
            set
            {
                this.mPath = value;
            }
        }

        public Paint SeriesPaint
        {
            get
            { 
                return this.mPaint;
            }
            set
            {
                this.mPaint = value;
            }
        }

        //Android Color !
        public void SetColor(Color inputColor)
        {
            mPaint.Color = inputColor;
        }

        public bool IsVisible
        {
            get
            {
                return this.mIsVisible;
            }
            set
            {
                this.mIsVisible = value;
            }
        }

        //fist read the input data in the modle, reserve a bufferToPlot,  a list of data for plot on next page, and 
        // read data from the input, add 
        public void ReadData(DataPoint [] input)
        {
            // Replaces the previous batch instead of appending to it. Unlike ReadDataAndBuffer,
            // this path never reaches mDataBuffer, so the samples do not appear in the next frozen
            // buffer.
            mData.Clear();
            for (int i = 0; i < input.Length; i++)
            {
                mData.Add(input[i]);
            }
        }


        /// <summary>
        /// mData holds only the latest batch, while mDataBuffer collects the batches through
        /// AddToTail. An empty input clears mData and still leaves the buffer as it was.
        /// </summary>
        public void ReadDataAndBuffer(DataPoint [] input)
        {
            mData.Clear();
            mDataBuffer.AddToTail(input);
            for (int i = 0; i < input.Length; i++)
            {
                mData.Add(input[i]);
            }
        }

        public void FreezeBuffer()
        {
            // Takes a snapshot copy, so the redraw works from a stable list while
            // ReadDataAndBuffer keeps appending to mDataBuffer.
            mDataBufferToPlot = mDataBuffer.GetPointList().ToList();
        }

        public DataPoint[] GetDataBuffer()
        {
            return mDataBufferToPlot.ToArray();
        }

        public DataPoint[] GetData()
        {
            return this.mData.ToArray();
        }


        public void PrintData()
        {
            for (int i = 0; i < this.mData.Count; i++)
            {
                Console.WriteLine("index {0} data is X: {1},Y: {2}",i,mData[i].X,mData[i].Y);
            }
        }
        // last point
        public DataPoint PreviousPoint
        {
            get
            {
                return this.mPreviousPoint;
            }
            set
            {
                this.mPreviousPoint = value;
            }
        }

        public Guid SeriesKey
        {
            get
            {
                return this.mKey;
            }
            set
            {
                this.mKey = value;
            }
        }

        public Guid SensorKey
        {
            get
            {
                return this.mSensorKey;
            }
            set
            {
                this.mSensorKey = value;
            }
        }

        public string SeriesTag
        {
            get
            {
                return this.mChannelTag;
            }
            set
            {
                this.mChannelTag = value;
            }
        }

        public float SeriesFrequency
        {
            get
            {
                return this.mHz;
            }
        }

        public float Target
        {
            get
            {
                return mTarget;
            }
            set
            {
                mTarget = value;
            }
        }

        public bool IsTarget
        {
            get
            {
                return mIsTarget;
            }
            set
            {
                mIsTarget = value;
            }
        }

        public float TargetRatio
        {
            get
            {
                return mTargetRatio;
            }
            set
            {
                mTargetRatio = value;
            }
        }

        public double RMS
        {
            get
            {
                return mRMS;
            }
            set
            {
                mRMS = value;
            }
        }

        public string ParentModelName
        {
            get
            {
                return mParentModelName;
            }
            set
            {
                mParentModelName = value;
            }
        }

        public float GainFactor
        {
            get
            {
                return mGainFactor;
            }
            set
            {
                mGainFactor = value;
            }
        }

        public int Index
        {
            get
            {
                return mIndex;
            }
            set
            {
                mIndex = value;
            }
        }

        // clear data and reset index 
        public void Reset()
        {
            mData.Clear();
            // PreviousPoint becomes NaN so the next batch does not connect with a line to a point
            // from before the reset.
            mPreviousPoint.SetNaN();
            mDataBuffer.ClearAll();
            mDataBufferToPlot.Clear();
            mIndex = 0;
        }

        /// <summary>
        /// Does nothing. This class takes its input only through ReadData and ReadDataAndBuffer.
        /// </summary>
        public void ReadFastData(FastDataPoint[] input)
        {

        }
    }
    /// <summary>
    /// Class that holds rect and numbers, which will be used by PlotView to draw Y-coordinates
    /// </summary>
    public class NumberDisplayRectBuffer
    {
        float Data_Max;
        float Data_Min;
        float Screen_Edge_Max;
        float Screen_Edge_Min;
        float Left_Edge;
        float Right_Edge;
        float Top_Edge;
        float Bot_Edge;

        /// <summary>
        /// Draw Y-Coordinates
        /// </summary>
        public NumberDisplayRectBuffer(float left, float top, float right, float bot, float data_max, float data_min, GestureOrientation orientation)
        {
            Left_Edge = left;
            Right_Edge = right;
            Top_Edge = top;
            Bot_Edge = bot;
            Data_Max = data_max;
            Data_Min = data_min;
            _Orientation = orientation;

            _RectList = new List<Rect>();
            _NumberList = new List<float>();

            // The axis span follows the orientation. Vertical uses top..bottom and horizontal uses
            // left..right. The ranges are fixed here and are not recomputed when SetDataRange
            // changes the data range.
            if (orientation == GestureOrientation.Vertical)
            {
                Screen_Edge_Max = Bot_Edge;
                Screen_Edge_Min = Top_Edge;
            }
            else
            {
                Screen_Edge_Max = Right_Edge;
                Screen_Edge_Min = Left_Edge;
            }
        }

        private List<Rect> _RectList;
        private List<float> _NumberList;
        private float Minimum_Width = 10;
        private GestureOrientation _Orientation;

        /// <summary>
        /// Only the data range changes here. Numbers that were already added keep the old range
        /// until Clear is called and the numbers are added again.
        /// </summary>
        public void SetDataRange(float data_max,float data_min)
        {
            Data_Max = data_max;
            Data_Min = data_min;
        }

        public void Clear()
        {
            _RectList.Clear();
            _NumberList.Clear();
        }

        /// <summary>
        /// Adds one axis number and its label box for a screen position along the axis. Both lists
        /// grow together, so NumList[i] always belongs with RectList[i].
        /// </summary>
        public void AddRectByPivot(float pivot )
        {
            // Rejects a pivot outside the axis span and an inverted span. When the span has zero
            // length the check passes, and the division below then gives NaN or infinity instead
            // of throwing.
            if (pivot < Screen_Edge_Min || pivot > Screen_Edge_Max || Screen_Edge_Max < Screen_Edge_Min)
            {
                throw (new Exception("Invalid Y-Axis Number Display Rect "));
            }


            if (_Orientation==GestureOrientation.Vertical)
            {
                // Vertical axes grow upward while screen Y grows downward, so the top edge maps to
                // Data_Max. Example: top 0, bottom 200, data 10..-10, pivot 50 gives 10 -
                // (50/200)*20 = 5.
                this._NumberList.Add(
                (Data_Max - ((pivot - Screen_Edge_Min) / (Screen_Edge_Max - Screen_Edge_Min)) * (Data_Max - Data_Min)));
            }
            else
            {
                // Horizontal axes run left to right, so the left edge maps to Data_Min. Example:
                // left 0, right 400, data 0..100, pivot 100 gives 0 + (100/400)*100 = 25.
                this._NumberList.Add(
                    (Data_Min + ((pivot - Screen_Edge_Min) / (Screen_Edge_Max - Screen_Edge_Min)) * (Data_Max - Data_Min)));
            }


            if (_Orientation == GestureOrientation.Vertical)
            {
                // Near an end of the axis the box is shifted back inside the span, keeping its
                // full height of 2 * Minimum_Width. For example, with the top at 0 and a pivot at
                // 4, the box spans 0..20 instead of -6..14.
                if (pivot - Minimum_Width < Screen_Edge_Min)
                {
                    // The coordinates are truncated to int because Android Rect holds integer
                    // pixels.
                    this._RectList.Add(new Rect((int)(Left_Edge), (int)(Screen_Edge_Min), (int)(Right_Edge), (int)(Screen_Edge_Min + 2 * Minimum_Width)));
                }
                else if (pivot + Minimum_Width > Screen_Edge_Max)
                {
                    this._RectList.Add(new Rect((int)(Left_Edge), (int)(Screen_Edge_Max - 2 * Minimum_Width), (int)(Right_Edge), (int)(Screen_Edge_Max)));
                }
                else
                {
                    this._RectList.Add(new Rect((int)(Left_Edge), (int)(pivot - Minimum_Width), (int)(Right_Edge), (int)(pivot + Minimum_Width)));
                }
            }
            else
            {
                // Horizontal boxes are not clamped, so a pivot within Minimum_Width of either edge
                // gives a box that sticks out past Left_Edge or Right_Edge.
                this._RectList.Add(new Rect((int)(pivot - Minimum_Width), (int)(Top_Edge), (int)(pivot + Minimum_Width), (int)(Bot_Edge)));
            }

        }

        public List<Rect> RectList { get { return _RectList; } }

        public List<float> NumList { get { return _NumberList; } }
    }
}
