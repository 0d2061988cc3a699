/*
 * Draws one bar per data series of a plot model inside an Android RelativeLayout, plus optional
 * draggable target lines. A size change sets the screen range, rebuilds a cached background bitmap
 * holding the grid and target lines, and lays out one bar rectangle per series. The invalidate
 * methods then map each series' data through a linear value-to-pixel transform into those
 * rectangles, and OnDraw paints the bitmap followed by the rectangles. A long click on a target
 * handle makes the view take over the touch stream, so vertical drags change that series' target
 * ratio and redraw; OnChangeScale rescales the Y range and DoubleTapHandle restores the model's
 * defaults. A shared lock keeps drawing from reading the rectangles while they are being
 * rewritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;
using Android.Graphics;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Listeners;
using System.Linq.Expressions;
using CynoNo.AndroidPlot.Events;

namespace CynoNo.AndroidPlot.PlotView
{
    /// <summary>
    /// The only child views this class adds are the TargetView handles; bars, grid and target
    /// outlines are drawn rather than laid out.
    /// </summary>
    public class BarAreaView : RelativeLayout, IPlotView, IPlotGestureHandler
    {
        /// <summary>
        /// Held by OnDraw and by the methods that rewrite bar rectangles and line paths, so a draw
        /// never reads a rectangle halfway through an update.
        /// </summary>
        private readonly Object invalidateLock = new Object();

        /// <summary>
        /// Off-screen cache for the grid and target lines. It is created on each size change and
        /// recycled on detach, so it is null before the first size change and after detaching.
        /// </summary>
        private Canvas mBackgroundCanvas;
        private Bitmap mBackgroundBitmap;

        private PlotModel mPlotModel;
        private Context mContext;

        private DisplayOrientation mDisplayOrientation;

        /// <summary>
        /// Maps a series' SeriesKey to its handle; only series with IsTarget get an entry.
        /// </summary>
        Dictionary<Guid, TargetView> _TargetViewDictionary;
        /// <summary>
        /// Key of the handle picked by the last long click; it stays the empty Guid until then.
        /// </summary>
        Guid _SelectedTargetViewGuid = new Guid();
        bool _IsTargetViewSelected = false;

        /// <summary>
        /// One rectangle per series, in the enumeration order of SeriesDictionary.Values. OnDraw
        /// and UpdateTargetLine pair rectangles with series by that position, so they stay matched
        /// only while the dictionary's contents are unchanged.
        /// </summary>
        private List<Rect> mSeriesRectList;
        public PlotModel ActualModel
        {
            get { return mPlotModel; }
            // Swapping the model keeps the current X range but rebuilds the Y range, paints and
            // gesture detectors from the new model.
            set
            {
                mPlotModel = value;
                InitView(X_Min, X_Max);
            }
        }

        public event EventHandler<OnAxisChangeEventArgs> OnAxisChangeEvent;
        public event EventHandler<OnAreaSizeChangeEventArgs> OnAreaSizeChangeEvent;

        /// <summary>
        /// Y range captured at touch-down; ChangeAxis offsets from these, so every Move applies the
        /// whole drag since Down instead of adding steps.
        /// </summary>
        private float Y_MAX_Before_Touch;
        private float Y_MIN_Before_Touch;
        private float Y_MID_Before_Touch;

        // non-state-dependent
        int mViewWidth;
        int mViewHeight;

        private float X_Offset;
        private float Y_Offset;

        private float X_Scale;
        private float Y_Scale;

        /// <summary>
        /// NaN until InitView runs; these data-unit ranges are what setTransformMatrix maps onto
        /// the screen range.
        /// </summary>
        private float X_Max = float.NaN;
        private float X_Min = float.NaN;
        private float Y_Max = float.NaN;
        private float Y_Min = float.NaN;

        private float Y_Max_Reserved = float.NaN;
        private float Y_Min_Reserved = float.NaN;

        private float Y_Max_Default = float.NaN;
        private float Y_Min_Default = float.NaN;

        private float X_Range;
        private float Y_Range;
        /// <summary>
        /// Bounds for the Y span in OnChangeScale, taken from the model's sensor data type in the
        /// constructor.
        /// </summary>
        private float Y_Range_Min;
        private float Y_Range_Max;

        /// <summary>
        /// Pixel range the data range maps to; set to the full view size in OnSizeChanged and zero
        /// before that.
        /// </summary>
        private float X_Screen_Min;
        private float X_Screen_Max;
        private float Y_Screen_Min;
        private float Y_Screen_Max;

        float mScaleFactor = 1.0f;

        float mCurrentPivot;

        int Bar_Left;
        int Bar_Right;
        int Bar_Top;
        int Bar_Bottom;

        GridLine mGridLine;

        /// <summary>
        /// Target value (Target times TargetRatio) of the selected handle when the drag started.
        /// </summary>
        float _LastTarget;
        private float lastTouchX = 0;
        private float lastTouchY = 0;

        int _LastTargetLeft = 0;
        int _LastTargetTop = 0;
        int _LastTargetRight = 0;
        int _LastTargetBottom = 0;

        ScaleGestureDetector mScaleGestureDetector;
        GestureDetector mSimpleGestureDetector;

        private static int INVALID_POINTER_ID = -1;
        private int activePointer = INVALID_POINTER_ID;

        private readonly int EVENT_IDLE = 0;
        private readonly int EVENT_DRAG = 1;
        private readonly int EVENT_ZOOM = 2;

        /// <summary>
        /// -1 matches none of the three states until the first touch arrives.
        /// </summary>
        private int EVENT_STATE = -1;

        /// <summary>
        /// Compared with the squared movement in IsLargeDistance.
        /// </summary>
        private readonly float MINIMUM_DISTANCE = 10; //pixel

        private int crazyindex = 1;
        #region debug
        /// <summary>
        /// The Y zoom bounds are read before InitView. Handles are created last, but they are only
        /// positioned once OnSizeChanged knows the size.
        /// </summary>
        public BarAreaView(Context context, PlotModel inputPlotModel, DisplayOrientation orientation = DisplayOrientation.Horizontal) : base(context)
        {
            mPlotModel = inputPlotModel;
            mContext = context;
            Y_Range_Min = SensorDataType.Get_Y_Range_Min(mPlotModel.DataType);
            Y_Range_Max = SensorDataType.Get_Y_Range_Max(mPlotModel.DataType);
            Console.WriteLine("BarAreaView Init");
            InitView(GlobalPlotDataBase.Instance.X_TimeLine_Max, GlobalPlotDataBase.Instance.X_TimeLine_Min);
            mDisplayOrientation = orientation;
            InitTargetLine();
        }
        /// <summary>
        /// Creates a 100x100 handle for each target series and adds it as a child; positions come
        /// later from UpdateTargetLine. The foreach casts every series to LineSeries, so the model
        /// must hold only LineSeries.
        /// </summary>
        private void InitTargetLine()
        {
            _TargetViewDictionary = new Dictionary<Guid, TargetView>();
            foreach (LineSeries ls in mPlotModel.SeriesDictionary.Values)
            {
                if (ls.IsTarget)
                {
                    TargetView _targetView = new TargetView(mContext);
                    RelativeLayout.LayoutParams temp = new RelativeLayout.LayoutParams(100, 100);
                    _targetView.LayoutParameters = temp;
                    _targetView.LongClick += _targetView_LongClick;
                    this.AddView(_targetView);
                    _TargetViewDictionary.Add(ls.SeriesKey, _targetView);
                }
            }
        }
        /// <summary>
        /// Finds the handle's key by reference lookup over the dictionary; a sender that is not one
        /// of the handles throws.
        /// </summary>
        private void _targetView_LongClick(object sender, View.LongClickEventArgs e)
        {
            Console.WriteLine("Long Click ************************************");
            _IsTargetViewSelected = true;
            TargetView _sender = sender as TargetView;
            if (_TargetViewDictionary.ContainsValue(_sender))
            {
                _SelectedTargetViewGuid = _TargetViewDictionary.FirstOrDefault(x => x.Value == _sender).Key;
            }
            else
            {
                throw new Exception("TargetView is not valid");
            }
        }
        /// <summary>
        /// Resets view state from the model. The X range is taken as given; the Y range comes from
        /// the reserved values when the model has them and from its defaults otherwise. Each series
        /// gets a fill paint colored by its position, so PlotColors.PlotColorsList needs an entry
        /// for every series. The transform computed at the end is meaningful only once
        /// OnSizeChanged has set the screen range.
        /// </summary>
        private void InitView(float x_min, float x_max)
        {
            mCurrentPivot = x_min;

            X_Max = x_max;
            X_Min = x_min;

            mScaleFactor = 1.0f;

            //generate gesture detector
            mScaleGestureDetector = new ScaleGestureDetector(mContext, new IPlotViewZoomGestureListener(this));
            mSimpleGestureDetector = new GestureDetector(mContext, new IPlotViewSimpleGestureListener(this));

            if (mPlotModel.IsYReserved)
            {
                Y_Max = mPlotModel.Y_Max_Reserved;
                Y_Min = mPlotModel.Y_Min_Reserved;

                Y_Range = Y_Max - Y_Min;
            }
            else
            {
                Y_Max = mPlotModel.Y_Max_Default;
                Y_Min = mPlotModel.Y_Min_Default;
                Y_Range = Y_Max - Y_Min;
            }

            int serieCount = 0;
            foreach (IPlotDataSeries dataSeries in mPlotModel.SeriesDictionary.Values)
            {
                Paint mPaint = new Paint();
                mPaint.Color = PlotColors.PlotColorsList[serieCount];
                mPaint.StrokeWidth = 3.0f;
                mPaint.SetStyle(Paint.Style.Fill);
                dataSeries.SeriesPaint = mPaint;
                serieCount++;
            }
            //reset transfom matrix
            setTransformMatrix();
        }
        /// <summary>
        /// Needs the background canvas created in OnSizeChanged. Handles are recreated before
        /// InitSeriesRectList and UpdateTargetLine, because UpdateTargetLine positions entries of
        /// the new dictionary using the new rectangles.
        /// </summary>
        public void Reset()
        {
            InitView(GlobalPlotDataBase.Instance.X_TimeLine_Max, GlobalPlotDataBase.Instance.X_TimeLine_Min);
            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
            //Draw Grid
            mBackgroundCanvas.DrawPath(mGridLine.Y_Grid_Path, mGridLine.Y_Grid_Paint);//y axis
            // Drops the old handles so InitTargetLine does not add them a second time.
            this.RemoveAllViews();
            InitTargetLine();
            InitSeriesRectList();
            UpdateTargetLine();
            this.Invalidate();
        }
        /// <summary>
        /// Splits the width (or the height, in vertical orientation) into equal slots, one per
        /// series, and puts the bar in the middle half of its slot. Example: width 600 with 3
        /// series gives 200-pixel slots, so the series at index 1 spans 250 to 350. The other two
        /// edges start at 0 and are filled from data by the invalidate methods.
        /// </summary>
        private void InitSeriesRectList()
        {
            mSeriesRectList = new List<Rect>();
            int dataCount = mPlotModel.SeriesDictionary.Values.Count;
            int viewEachWidth = 0;
            int viewEachHeight = 0;
            // An empty model keeps the full size, which avoids dividing by zero.
            if (dataCount == 0)
            {
                viewEachWidth = mViewWidth;
                viewEachHeight = mViewHeight;
            }
            else
            {
                viewEachWidth = mViewWidth / dataCount;
                viewEachHeight = mViewHeight / dataCount;

            }
            int index = 0;
            foreach (IPlotDataSeries dataSeries in mPlotModel.SeriesDictionary.Values)
            {
                if (mDisplayOrientation == DisplayOrientation.Horizontal)
                {
                    int left = index * viewEachWidth + (int)(viewEachWidth * 0.25) + (int)X_Screen_Min;
                    int top = 0;
                    int right = index * viewEachWidth + (int)(viewEachWidth * 0.75) + (int)X_Screen_Min;
                    int bottom = 0;
                    mSeriesRectList.Add(new Rect(left, top, right, bottom));
                }
                else if (mDisplayOrientation == DisplayOrientation.Vertical)
                {
                    int left = 0;
                    int top = (int)(index * viewEachHeight + viewEachHeight * 0.25 + Y_Screen_Min);
                    int right = 0;
                    int bottom = (int)(index * viewEachHeight + viewEachHeight * 0.75 + Y_Screen_Min);
                    mSeriesRectList.Add(new Rect(left, top, right, bottom));
                }
                index++;
            }

        }
        /// <summary>
        /// For each target series, this moves its handle and draws onto the background canvas a
        /// dashed outline from the target level down to the zero line, plus a percentage label.
        /// mBackgroundCanvas and mSeriesRectList must already exist. Index i pairs each series with
        /// its rectangle by dictionary order.
        /// </summary>
        private void UpdateTargetLine()
        {
            List<IPlotDataSeries> dataList = new List<IPlotDataSeries>(mPlotModel.SeriesDictionary.Values);
            Paint mPaint = new Paint();
            mPaint.StrokeWidth = 5.0f;
            mPaint.SetStyle(Paint.Style.Stroke);
            mPaint.SetPathEffect(new Android.Graphics.DashPathEffect(new float[] { 20, 20 }, 0));
            for (int i = 0; i < dataList.Count; i++)
            {
                LineSeries temp = dataList[i] as LineSeries;

                if (temp.IsTarget)
                {
                    mPaint.Color = temp.SeriesPaint.Color;
                    // Target level in pixels. The ±50 margins center the 100-pixel handle on it,
                    // and the handle's right edge sits on the bar's right edge.
                    float transformBarRectY = TransformPointY(temp.Target * temp.TargetRatio);
                    int target_top = (int)transformBarRectY - 50;
                    int target_bottom = (int)transformBarRectY + 50;
                    RelativeLayout.LayoutParams temp2 = new RelativeLayout.LayoutParams(100, 100);
                    temp2.LeftMargin = mSeriesRectList[i].Right - 100;
                    temp2.RightMargin = mSeriesRectList[i].Right;
                    temp2.TopMargin = target_top;
                    temp2.BottomMargin = target_bottom;
                    _TargetViewDictionary[temp.SeriesKey].LayoutParameters = temp2;
                    _TargetViewDictionary[temp.SeriesKey].Invalidate();
                    Rect targetRect = new Rect(mSeriesRectList[i].Left, (int)TransformPointY(temp.Target * temp.TargetRatio), mSeriesRectList[i].Right, (int)TransformPointY(0));
                    // The label strip is the 50 pixels above the line and ends 100 pixels short of
                    // the bar's right edge, so the text clears the handle.
                    Rect targetTextRect = new Rect(mSeriesRectList[i].Left, (int)TransformPointY(temp.Target * temp.TargetRatio) - 50, mSeriesRectList[i].Right - 100, (int)TransformPointY(temp.Target * temp.TargetRatio));
                    mBackgroundCanvas.DrawRect(targetRect, mPaint);
                    // Example: TargetRatio 0.8 gives "80% MVC".
                    string targetString = Math.Round(temp.TargetRatio * 100).ToString() + "% MVC";
                    DrawRectText(targetString, mBackgroundCanvas, targetTextRect, temp.SeriesPaint.Color, EvrelixTextAlign.Right);
                }
            }
        }
        #endregion
        #region Touch Event
        /// <summary>
        /// Once a handle has been long-clicked, this returns true so the touch stream goes to this
        /// view's OnTouchEvent instead of the handle. It snapshots the touch point, the handle
        /// bounds and the selected series' current target value, which ChangeTargetLine offsets
        /// from.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (_IsTargetViewSelected)
            {
                lastTouchX = ev.GetX();
                lastTouchY = ev.GetY();
                _LastTargetLeft = _TargetViewDictionary[_SelectedTargetViewGuid].Left;
                _LastTargetRight = _TargetViewDictionary[_SelectedTargetViewGuid].Right;
                _LastTargetTop = _TargetViewDictionary[_SelectedTargetViewGuid].Top;
                _LastTargetBottom = _TargetViewDictionary[_SelectedTargetViewGuid].Bottom;
                foreach (LineSeries ls in mPlotModel.SeriesDictionary.Values)
                {
                    if (ls.IsTarget)
                    {
                        if (ls.SeriesKey.Equals(_SelectedTargetViewGuid))
                        {
                            _LastTarget = ls.Target * ls.TargetRatio;
                        }
                    }
                }
                EVENT_STATE = EVENT_DRAG;
            }
            return _IsTargetViewSelected;
        }
        #endregion
        /// <summary>
        /// call this function after Y_Range changed or Y_Screen_Max changed
        /// </summary>
        private void setTransformMatrix()
        {
            // X maps X_Min to X_Screen_Min and X_Max to X_Screen_Max. Y is inverted: Y_Max maps to
            // Y_Screen_Min (the top) and Y_Min maps to Y_Screen_Max. Example: Y 0..100 on a
            // 500-pixel view gives Y_Scale -5 and Y_Offset 500, so value 20 lands at pixel 400.
            // Equal min and max give a non-finite scale.
            X_Scale = (X_Screen_Max - X_Screen_Min) / (X_Max - X_Min);
            X_Offset = (X_Screen_Min * X_Max - X_Screen_Max * X_Min) / (X_Max - X_Min);
            Y_Scale = (Y_Screen_Max - Y_Screen_Min) / (Y_Min - Y_Max);
            Y_Offset = (Y_Min * Y_Screen_Min - Y_Max * Y_Screen_Max) / (Y_Min - Y_Max);
        }

        private float TransformPointX(float inputX)
        {
            return (float)(inputX * X_Scale + X_Offset);
        }

        private float TransformPointY(float inputY)
        {
            return (float)(inputY * Y_Scale + Y_Offset);
        }
        /// <summary>
        /// Updates bar heights from the latest data without clearing the background, and sets
        /// mCurrentPivot from the model's LastPoint. Every point of a series rewrites the same
        /// rectangle, so the bar shows the last point GetData returns, and a series with no points
        /// keeps its previous bar.
        /// </summary>
        public void InvalidateBarAreaOnlyData(float currentPivot)
        {

            lock (invalidateLock)
            {
                mCurrentPivot = mPlotModel.LastPoint;

                DataPoint[] tempPointsArray;

                float transformPointX;
                float transformPointY;
                int serieCount = 0;

                foreach (var dataSeries in mPlotModel.SeriesDictionary.Values)
                {
                    tempPointsArray = dataSeries.GetData();
                    for (int i = 0; i < tempPointsArray.Length; i++)
                    {
                        transformPointX = TransformPointX(tempPointsArray[i].X);
                        transformPointY = TransformPointY(tempPointsArray[i].Y);
                        var zero_Y = (int)TransformPointY(0);

                        // A positive value spans from the value down to the zero line, a negative
                        // one from the zero line down to the value. Because Y_Scale is negative,
                        // Top stays above Bottom in both cases.
                        if (tempPointsArray[i].Y >= 0)
                        {
                            mSeriesRectList[serieCount].Top = (int)transformPointY;
                            mSeriesRectList[serieCount].Bottom = zero_Y;
                        }
                        else
                        {
                            mSeriesRectList[serieCount].Top = zero_Y;
                            mSeriesRectList[serieCount].Bottom = (int)transformPointY;
                        }
                    }
                    serieCount++;
                }
                UpdateTargetLine();
            }
            this.Invalidate();
        }

        /// <summary>
        /// Applies a new X range and notifies listeners with the given gesture mode. It then
        /// rebuilds the background (clear, grid, target lines) and recomputes the bars the same way
        /// InitVBarAreaOnlyData does. The background canvas must exist, so this only works after
        /// OnSizeChanged.
        /// </summary>
        public void InvalidateBarAreaWholeView(float x_min, float x_max, GestureMode mode)
        {
            lock (invalidateLock)
            {
                X_Min = x_min;
                X_Max = x_max;
                setTransformMatrix();

                if (OnAxisChangeEvent != null)
                {
                    OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN, float.NaN, GestureOrientation.None,mode));
                }

                // Clearing first stops earlier target outlines from staying on the cached bitmap.
                mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
                //Draw Grid
                mBackgroundCanvas.DrawPath(mGridLine.Y_Grid_Path, mGridLine.Y_Grid_Paint);//y axis
                UpdateTargetLine();
                //Draw Data
                float transformPointX;
                float transformPointY;
                int serieCount = 0;

                foreach (var dataSeries in mPlotModel.SeriesDictionary.Values)
                {
                    DataPoint[] tempPointsArray = dataSeries.GetData();
                    for (int i = 0; i < tempPointsArray.Length; i++)
                    {
                        transformPointX = TransformPointX(tempPointsArray[i].X);
                        transformPointY = TransformPointY(tempPointsArray[i].Y);
                        var zero_Y = (int)TransformPointY(0);

                        if (tempPointsArray[i].Y >= 0)
                        {
                            mSeriesRectList[serieCount].Top = (int)transformPointY;
                            mSeriesRectList[serieCount].Bottom = zero_Y;
                        }
                        else
                        {
                            mSeriesRectList[serieCount].Top = zero_Y;
                            mSeriesRectList[serieCount].Bottom = (int)transformPointY;
                        }

                    }
                    serieCount++;
                }
            }
            Console.WriteLine("Invalidate Whole View is Called");
            this.Invalidate();
        }
        /// <summary>
        /// Redraw used after any Y change; every series is cast to LineSeries. Besides updating the
        /// bars, it rebuilds each series' LinePath from GetDataBuffer and records the last buffered
        /// point in PreviousPoint.
        /// </summary>
        private void InvalidateBarAreaWholeViewVertical()
        {
            lock (invalidateLock)
            {
                float transformPointX;
                float transformPointY;
                foreach (LineSeries lineSeriesValue in mPlotModel.SeriesDictionary.Values)
                {
                    //rePaint 
                    //re-construct the path since the X,Y Axis have been changed
                    lineSeriesValue.PreviousPoint.SetNaN();
                }
                mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
                //Draw Grid
                mBackgroundCanvas.DrawPath(mGridLine.Y_Grid_Path, mGridLine.Y_Grid_Paint);//y axis
                UpdateTargetLine();
                //Draw Data
                int serieCount = 0;
                foreach (LineSeries lineSeriesValue in mPlotModel.SeriesDictionary.Values)
                {
                    DataPoint[] tempPointsArray = lineSeriesValue.GetDataBuffer();
                    Path tempPath = lineSeriesValue.LinePath;
                    tempPath.Reset();

                    for (int i = 0; i < tempPointsArray.Length; i++)
                    {
                        transformPointX = TransformPointX(tempPointsArray[i].X);
                        transformPointY = TransformPointY(tempPointsArray[i].Y);
                        var zero_Y = (int)TransformPointY(0);
                        if (tempPointsArray[i].Y >= 0)
                        {
                            mSeriesRectList[serieCount].Top = (int)transformPointY;
                            mSeriesRectList[serieCount].Bottom = zero_Y;
                        }
                        else
                        {
                            mSeriesRectList[serieCount].Top = zero_Y;
                            mSeriesRectList[serieCount].Bottom = (int)transformPointY;
                        }

                        if (i == 0)//first data point
                        {
                            // PreviousPoint was cleared at the top of this method, so the path
                            // here starts with MoveTo at the first buffered point.
                            if (lineSeriesValue.PreviousPoint.IsNaN())//this is the head after system just started
                            {
                                tempPath.MoveTo(transformPointX, transformPointY);
                            }
                            else
                            {
                                tempPath.MoveTo(TransformPointX(lineSeriesValue.PreviousPoint.X), TransformPointY(lineSeriesValue.PreviousPoint.Y));
                                tempPath.LineTo(transformPointX, transformPointY);
                            }
                        }
                        else
                        {
                            tempPath.LineTo(transformPointX, transformPointY);
                        }
                    }
                    // An empty buffer leaves PreviousPoint cleared.
                    if (tempPointsArray.Length != 0)
                        lineSeriesValue.PreviousPoint.SetData(tempPointsArray[tempPointsArray.Length - 1]);

                    serieCount++;

                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Draws the cached background, then each series' rectangle with the paint InitView gave
        /// it, pairing them by dictionary order under the shared lock. The bitmap must exist
        /// whenever a model is set; OnSizeChanged and OnAttachedToWindow create it.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            Console.WriteLine("BarAreaView OnDraw is called...");
            lock (invalidateLock)
            {
                if (mPlotModel != null)
                {
                    canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);
                    int i = 0;
                    foreach (var dataSeries in mPlotModel.SeriesDictionary.Values)
                    {
                        canvas.DrawRect(mSeriesRectList[i], dataSeries.SeriesPaint);
                        i++;
                    }

                }
            }
        }
        /// <summary>
        /// Recomputes the transform and announces the unchanged ranges with GestureMode.None.
        /// </summary>
        private void UpdateAxis()
        {
            setTransformMatrix();
            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN, float.NaN, GestureOrientation.None, GestureMode.None));
            }
        }
        #region ScaleChanged Handle
        /// <summary>
        /// Recreates the bitmap recycled by OnDetachedFromWindow when the view is reattached with a
        /// known size. A view not yet measured waits for OnSizeChanged instead.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (mBackgroundBitmap == null && mViewWidth > 0 && mViewHeight > 0)
            {
                mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
                mBackgroundCanvas = new Canvas(mBackgroundBitmap);
                mBackgroundCanvas.DrawPath(mGridLine.Y_Grid_Path, mGridLine.Y_Grid_Paint);//y axis
                UpdateTargetLine();
            }
        }
        /// <summary>
        /// Frees the bitmap's pixel memory; it has to be recreated before the next draw.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            if (mBackgroundBitmap != null)
            {
                mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }
            base.OnDetachedFromWindow();
        }
        #endregion
        /// <summary>
        /// Runs a small state machine: Down starts a drag, a second pointer switches to zoom, and
        /// lifting a pointer returns to idle. A drag only moves a selected target line; zoom events
        /// go to the scale detector, and every event goes to the simple gesture detector first. The
        /// event is always consumed.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            float dx = 0;
            float dy = 0;
            switch (e.Action & MotionEventActions.Mask)//get current action code
            {
                //when put one finger on the screen
                case MotionEventActions.Down:
                    {
                        lastTouchX = (float)e.GetX();
                        lastTouchY = e.GetY();
                        Y_MAX_Before_Touch = Y_Max;
                        Y_MIN_Before_Touch = Y_Min;
                        Y_MID_Before_Touch = (Y_Max + Y_Min) / 2f;

                        // Freezes the model's data buffer and sends a freeze notification while
                        // the finger is down; Up sends the matching release notification.
                        mPlotModel.FreezeBuffer();
                        GlobalMessageCenter.MessageSubject.FreezeScreenNotify();
                        EVENT_STATE = EVENT_DRAG;
                    }
                    break;
                //when drag
                case MotionEventActions.Move:
                    {
                        if (EVENT_STATE == EVENT_DRAG)
                        {
                            // Measured from the Down point rather than the previous Move, so dx
                            // and dy are the total drag distance.
                            dx = (float)e.GetX() - lastTouchX;
                            dy = (float)e.GetY() - lastTouchY;
                        }
                        break;
                    }
                case MotionEventActions.Up:
                    {
                        GlobalMessageCenter.MessageSubject.ReleaseScreenNotify();
                        EVENT_STATE = EVENT_IDLE;
                        // The Y range in effect at lift-off becomes the model's reserved range,
                        // which InitView prefers over the defaults.
                        mPlotModel.SetReservedY(Y_Max, Y_Min);
                        // Ends target dragging, so OnInterceptTouchEvent stops taking events from
                        // the handles.
                        _IsTargetViewSelected = false;
                    }
                    break;
                case MotionEventActions.PointerDown:
                    {
                        EVENT_STATE = EVENT_ZOOM;
                        break;
                    }
                case MotionEventActions.PointerUp:
                    {
                        EVENT_STATE = EVENT_IDLE;
                        break;
                    }
            }
            mSimpleGestureDetector.OnTouchEvent(e);
            if (EVENT_STATE == EVENT_DRAG)
            {
                if (IsLargeDistance(dx, dy))
                {
                    if (_IsTargetViewSelected)
                    {
                        ChangeTargetLine(dx, dy);
                    }
                    else
                    {
                        //dont allow this gesture
                    }
                }
            }
            else if (EVENT_STATE == EVENT_ZOOM)
            {
                mScaleGestureDetector.OnTouchEvent(e);
            }
            else if (EVENT_STATE == EVENT_IDLE)
            {
                mSimpleGestureDetector.OnTouchEvent(e);
            }

            return true;
        }
        /// <summary>
        /// Converts the vertical drag into data units and lowers the target by that amount, since
        /// screen Y grows downward. Example: range 0..100 on a 500-pixel view and a 50-pixel drag
        /// down give dY 10, so a starting target of 80 becomes 70. With Target 100 the ratio
        /// becomes 0.7, which is passed to the model by SensorKey. A Target of zero would give a
        /// non-finite ratio.
        /// </summary>
        private void ChangeTargetLine(float dx, float dy)
        {
            float dY = (Y_Max - Y_Min) * dy / (Y_Screen_Max - Y_Screen_Min);
            foreach (LineSeries ls in mPlotModel.SeriesDictionary.Values)
            {
                if (ls.IsTarget)
                {
                    if (ls.SeriesKey.Equals(_SelectedTargetViewGuid))
                    {
                        float resultTarget = _LastTarget - dY;
                        ls.TargetRatio = resultTarget / ls.Target;
                        mPlotModel.TargetRatioUpdate(ls.SensorKey, ls.TargetRatio);
                    }
                }
            }
            UpdateTargetLine();

            InvalidateBarAreaWholeViewVertical();
        }
        /// <summary>
        /// The squared drag length is compared with MINIMUM_DISTANCE itself, so a drag passes once
        /// it exceeds about 3.2 pixels (3.2 squared is just over 10).
        /// </summary>
        private bool IsLargeDistance(float dX, float dY)
        {
            if (dX * dX + dY * dY > MINIMUM_DISTANCE)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Shifts both Y bounds by the same amount relative to the touch-down snapshot, keeping the
        /// span. Example: snapshot 0..100, a 500-pixel view and a 50-pixel drag down add 10 to
        /// both, giving 10..110. The grid lines move with it, the transform and target lines are
        /// refreshed, listeners are told, and the whole view is redrawn.
        /// </summary>
        private void ChangeAxis(float dx, float dy)
        {
            Y_Max = Y_MAX_Before_Touch + (Y_MAX_Before_Touch - Y_MIN_Before_Touch) * dy / (Y_Screen_Max - Y_Screen_Min);
            Y_Min = Y_MIN_Before_Touch + (Y_MAX_Before_Touch - Y_MIN_Before_Touch) * dy / (Y_Screen_Max - Y_Screen_Min);
            mGridLine.DragGridLine(dx, dy, GestureOrientation.Vertical);
            setTransformMatrix();
            UpdateTargetLine();
            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, dx, dy, float.NaN, GestureOrientation.Vertical, GestureMode.Drag));
            }
            InvalidateBarAreaWholeViewVertical();
        }
        /// <summary>
        /// Restores the model's default Y range and clears the reserved one, so a later InitView
        /// also uses the defaults; X is untouched.
        /// </summary>
        public void DoubleTapHandle()
        {
            Console.WriteLine("double tap handler in BarAreaView");
            Y_Max = mPlotModel.Y_Max_Default;
            Y_Min = mPlotModel.Y_Min_Default;
            Y_Range = Y_Max - Y_Min;
            mPlotModel.ClearReservedY();
            setTransformMatrix();
            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN, float.NaN, GestureOrientation.None, GestureMode.Reset));
            }
            InvalidateBarAreaWholeViewVertical();
        }
        /// <summary>
        /// Main setup point once the size is known. The screen ranges become the full view and the
        /// transform is recomputed. Grid, background bitmap, bar slots and target lines are then
        /// rebuilt in that order, because each step uses the ones before it. Finally listeners get
        /// the new size.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            mViewHeight = h;
            mViewWidth = w;
            Console.WriteLine("BarArea size has been changed to width:{0},height:{1}", mViewWidth, mViewHeight);
            X_Screen_Min = 0;
            X_Screen_Max = mViewWidth;
            Y_Screen_Min = 0;
            Y_Screen_Max = mViewHeight;
            setTransformMatrix();
            mGridLine = new GridLine(X_Screen_Min, Y_Screen_Min, X_Screen_Max, Y_Screen_Max);
            if (mBackgroundBitmap != null)
            {
                mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }
            //initilize background cache bitmap
            mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
            mBackgroundCanvas = new Canvas(mBackgroundBitmap);
            mBackgroundCanvas.DrawPath(mGridLine.Y_Grid_Path, mGridLine.Y_Grid_Paint);//y axis
            InitSeriesRectList();
            UpdateTargetLine();
            if (OnAreaSizeChangeEvent != null)
            {
                OnAreaSizeChangeEvent(this, new OnAreaSizeChangeEventArgs(mViewWidth, mViewHeight));
            }
        }
        #region Drawing Helper
        /// <summary>
        /// Centers the text vertically on r by putting the baseline half the text size below the
        /// center. Right alignment subtracts the measured width so the text ends at r.Right, and
        /// anything but Left or Right centers it horizontally. Example: a 120-pixel-wide string
        /// with r.Right at 400 starts at 280.
        /// </summary>
        private void DrawRectText(string text, Canvas canvas, Rect r, Color color, EvrelixTextAlign align)
        {
            int TextSize = 30;
            Paint _paint = new Paint();
            _paint.TextSize = TextSize;
            _paint.Color = color;
            float width_of_text = _paint.MeasureText(text);
            if (align == EvrelixTextAlign.Left)
            {
                canvas.DrawText(text, r.Left, r.ExactCenterY() + TextSize / 2, _paint);
            }
            else if (align == EvrelixTextAlign.Right)
            {
                canvas.DrawText(text, r.Right - width_of_text, r.ExactCenterY() + TextSize / 2, _paint);
            }
            else
            {
                canvas.DrawText(text, r.ExactCenterX() - width_of_text / 2, r.ExactCenterY() + TextSize / 2, _paint);
            }
        }
        #endregion
        #region Scale Events
        /// <summary>
        /// Nothing to finish here: OnChangeScale has already applied every step.
        /// </summary>
        public void OnScaleEnd(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {
        }

        /// <summary>
        /// Divides the Y span by the step's scale factor and clamps it to the data type's bounds,
        /// keeping Y_Min fixed and moving Y_Max. Example: a span of 100 with factor 2 gives 50;
        /// factor 0.25 gives 400, which is cut to Y_Range_Max if that is lower. Listeners get zeros
        /// for the X range.
        /// </summary>
        public void OnChangeScale(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {
            float tempRange = Y_Range / currentscale;
            tempRange = tempRange > Y_Range_Max ? Y_Range_Max : tempRange;
            tempRange = tempRange < Y_Range_Min ? Y_Range_Min : tempRange;
            Y_Range = tempRange;
            Y_Max = Y_Min + Y_Range;
            setTransformMatrix();
            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(0, 0, Y_Min, Y_Max, 0, 0, currentscale, GestureOrientation.Vertical, GestureMode.Zoom));
            }
            InvalidateBarAreaWholeViewVertical();
        }

        public void OnScaleBegin()
        {

        }
        #endregion
    }
}
