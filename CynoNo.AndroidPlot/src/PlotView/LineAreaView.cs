/*
 * Draws the series of a PlotModel as line plots inside a RelativeLayout and lets the user pan and
 * zoom the Y axis and drag horizontal target lines. Series are stroked onto an offscreen bitmap in
 * the model's default Y range, and mBackgroundMatrix maps that bitmap onto the current
 * Y_Min..Y_Max, so vertical gestures change only the matrix and the range instead of redrawing
 * data. Each target series gets a small TargetView child; a long click selects it,
 * OnInterceptTouchEvent then routes the following touches here, and vertical drags change that
 * series' TargetRatio. OnSizeChanged must run before any data redraw, because it sets the screen
 * extents, builds the grid line and creates the bitmap and its canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Listeners;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Abstraction;

namespace CynoNo.AndroidPlot.PlotView
{  
    /// <summary>
    /// The gesture listeners created in InitView are given this instance as their handler, which is
    /// why it implements IPlotGestureHandler.
    /// </summary>
    public class LineAreaView : RelativeLayout, IPlotView,IPlotGestureHandler
    {
        /// <summary>
        /// Canvas that draws into mBackgroundBitmap; both are replaced in OnSizeChanged, and the
        /// bitmap is recycled on detach.
        /// </summary>
        private Canvas mBackgroundCanvas;
        private Bitmap mBackgroundBitmap;
        /// <summary>
        /// Maps bitmap pixels, which are drawn with the default Y mapping, onto the current Y
        /// range; it is identity when the current range equals the default.
        /// </summary>
        private Matrix mBackgroundMatrix;
        private PlotModel mPlotModel;
        private Context mContext = null;

        /// <summary>
        /// One TargetView per target series, keyed by the series' SeriesKey; rebuilt whenever the
        /// model is replaced.
        /// </summary>
        private Dictionary<Guid, TargetView> _TargetViewDictionary;
        private Guid _SelectedTargetViewGuid;
        /// <summary>
        /// Set by a long click on a TargetView and cleared on the Up of the next gesture; while
        /// true, drags move the target line instead of the axis.
        /// </summary>
        private bool _IsTargetViewSelected = false;

        /// <summary>
        /// Serialises bitmap drawing in the Invalidate methods with OnDraw and with bitmap
        /// recreation in OnAttachedToWindow.
        /// </summary>
        private readonly object invalidateLock = new object();

        private int mViewWidth;
        private int mViewHeight;

        /// <summary>
        /// Linear data-to-pixel mapping from setTransformMatrix: pixel = value * scale + offset.
        /// The Y pair uses the model's default Y range, not Y_Min/Y_Max.
        /// </summary>
        private float X_Offset;
        private float Y_Offset;
       

        private float X_Scale;
        private float Y_Scale;

        private float X_Max;  //current model's Max Value
        private float X_Min;  //current model's Min Value

        /// <summary>
        /// Currently visible Y range; panning and zooming move it away from the model defaults.
        /// </summary>
        private float Y_Max; 
        private float Y_Min;
        private float Y_Max_Reserved = float.NaN;
        private float Y_Min_Reserved = float.NaN;

        private float Y_Max_Default = float.NaN;
        private float Y_Min_Default = float.NaN;

        private float X_Screen_Min;  //actual Screen X Min pixel
        private float X_Screen_Max;  //actual Screen X Max pixel

        private float Y_Screen_Min;  //actual Screen Y Min pixel
        private float Y_Screen_Max;  //actual Screen Y Max pixel

        private float X_Range;
        private float Y_Range;

        private float mCurrentPivot; //last input value which wrote onto canvas

        private GridLine mGridLine;

        private float _Dx;
        private float _Dy;
        private float _LastDx;
        private float _LastDy;
        private float _LastTarget;

        private float _TouchStartX= 0;
        private float _TouchStartY= 0;

        private float _LastTouchX= 0;
        private float _LastTouchY= 0;

        private float _StartScreenX = 0;
        private float _EndScreenX = 0;

        /// <summary>
        /// Range and midpoint captured when a drag or pinch starts; ChangeAxis and OnChangeScale
        /// compute from these fixed values, so per-event movement does not accumulate rounding
        /// error.
        /// </summary>
        private float Y_MAX_Before_Touch;
        private float Y_MIN_Before_Touch;
        private float Y_MID_Before_Touch;

        private int _LastTargetLeft = 0;
        private int _LastTargetTop = 0;
        private int _LastTargetRight = 0;
        private int _LastTargetBottom = 0;

        private ScaleGestureDetector mScaleGestureDetector;  //手指距離偵測
        private GestureDetector mSimpleGestureDetector;  //手指移動偵測
        private int activePointer = INVALID_POINTER_ID;
        private static int INVALID_POINTER_ID = -1;
        private readonly int EVENT_IDLE = 0;
        private readonly int EVENT_DRAG = 1;
        private readonly int EVENT_ZOOM = 2;
        /// <summary>
        /// Starts at -1, which matches none of the three states until the first Down.
        /// </summary>
        private int EVENT_STATE = -1;
        /// <summary>
        /// Compared with the squared finger distance in IsLargeDistance, so the real threshold is
        /// about 6.3 pixels.
        /// </summary>
        private readonly float MINIMUM_DISTANCE = 40;


        public PlotModel ActualModel 
        {
            get
            {
                return mPlotModel;
            }
            set
            {
                mPlotModel = value;
                // Re-initialises with the current X range, drops the old TargetView children
                // before InitTargetLine adds views for the new model's target series, then
                // UpdateTargetLine positions them.
                InitView(X_Min,X_Max);
                this.RemoveAllViews();
                InitTargetLine();
                UpdateTargetLine();
            }
        }


        public event EventHandler<OnAxisChangeEventArgs> OnAxisChangeEvent;

        public event EventHandler<OnAreaSizeChangeEventArgs> OnAreaSizeChangeEvent;



        /// <summary>
        /// Screen extents are still zero here, so InitView yields zero scales and leaves the bitmap
        /// matrix at identity until OnSizeChanged recomputes them; the bitmap does not exist yet
        /// either.
        /// </summary>
        public LineAreaView(Context context, PlotModel inputPlotModel,float x_min,float x_max) : base(context)
        {

            mPlotModel = inputPlotModel;
            mContext = context;
            mBackgroundMatrix = new Matrix();

            InitView(x_min,x_max);
            InitTargetLine();

        }

        /// <summary>
        /// Creates a 100×100 TargetView child per target series and hooks the long click that
        /// selects it. Dictionary.Add throws if two target series share a SeriesKey. Views are only
        /// added, so callers remove the old children first.
        /// </summary>
        private void InitTargetLine()
        {
            _TargetViewDictionary = new Dictionary<Guid, TargetView>();
            _TargetViewDictionary.Clear();

            foreach (LineSeries lineSeries in mPlotModel.SeriesDictionary.Values)
            {
                if (lineSeries.IsTarget)
                {
                    TargetView targetView = new TargetView(mContext);
                    targetView.LayoutParameters = new RelativeLayout.LayoutParams(100, 100);
                    targetView.LongClick += _targetView_LongClick;
                    this.AddView(targetView);
                    _TargetViewDictionary.Add(lineSeries.SeriesKey, targetView);
                    }
                }
            }

        /// <summary>
        /// Selects the long-pressed view by looking up its key from the value; a sender that is not
        /// one of these views throws.
        /// </summary>
        private void _targetView_LongClick(object sender, View.LongClickEventArgs e)
        {
            Console.WriteLine("Long Click ************************************");
            _IsTargetViewSelected = true;

            TargetView tv = sender as TargetView;
            if (_TargetViewDictionary.ContainsValue(tv))
            {
                _SelectedTargetViewGuid = _TargetViewDictionary.Where(x => x.Value == tv).FirstOrDefault().Key;
            }
            else
            {
                throw new Exception("TargetView is not valid");
            }
        }

        /// <summary>
        /// While a target is selected, takes the touch stream from the child views by returning
        /// true, and snapshots the start touch, the view's bounds and the series' absolute target
        /// (Target × TargetRatio) so ChangeTargetLine works from fixed start values. Returning
        /// false otherwise lets TargetViews keep getting touches, which is how the long click is
        /// detected.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (_IsTargetViewSelected)
            {
                _TouchStartX = ev.GetX();
                _TouchStartY = ev.GetY();

                _LastTargetLeft = _TargetViewDictionary[_SelectedTargetViewGuid].Left;
                _LastTargetRight = _TargetViewDictionary[_SelectedTargetViewGuid].Right;
                _LastTargetTop = _TargetViewDictionary[_SelectedTargetViewGuid].Top;
                _LastTargetBottom = _TargetViewDictionary[_SelectedTargetViewGuid].Bottom;

                // Only the series whose key matches the selection sets _LastTarget; if none
                // matches, the previous value stays.
                foreach (var item in mPlotModel.SeriesDictionary)
                {
                    if (item.Value.IsTarget)
                    {
                        if (item.Value.SeriesKey.Equals(_SelectedTargetViewGuid))
                        {
                            _LastTarget = item.Value.Target * item.Value.TargetRatio;
                        }
                    }
                }
                EVENT_STATE = EVENT_DRAG;
            }
            return _IsTargetViewSelected;
        }


        /// <summary>
        /// Sets the X range and pivot, builds fresh gesture detectors, and takes the starting Y
        /// range from the model: its reserved range if IsYReserved, otherwise its defaults.
        /// </summary>
        private void InitView(float x_min,float x_max)
        {
            mCurrentPivot = x_min;

            X_Max = x_max;
            X_Min = x_min;

            mScaleGestureDetector = new ScaleGestureDetector(mContext, new IPlotViewZoomGestureListener(this));
            mSimpleGestureDetector = new GestureDetector(mContext, new IPlotViewSimpleGestureListener(this));


            if (mPlotModel.IsYReserved)
            {
                Y_Max = mPlotModel.Y_Max_Reserved;
                Y_Min = mPlotModel.Y_Min_Reserved;
            }
            else
            {
                Y_Max = mPlotModel.Y_Max_Default;
                Y_Min = mPlotModel.Y_Min_Default;

            }

            int i = 0;
            // Gives every series a new 3-pixel stroke paint in its own colour and clears its
            // PreviousPoint, so the next redraw starts a new path instead of joining an old point.
            foreach (IPlotDataSeries seriesItem in mPlotModel.SeriesDictionary.Values)
            {
                Paint seriesPaint = new Paint();
                seriesPaint.Color = seriesItem.SeriesPaint.Color;
       
                seriesPaint.StrokeWidth = 3;
                seriesPaint.SetStyle(Paint.Style.Stroke);

                seriesItem.SeriesPaint = seriesPaint;
                seriesItem.PreviousPoint.SetNaN();
                i++;
            }
            // Order matters: the transforms must exist before SyncBitmapMatrixToRange derives the
            // bitmap matrix from them.
            setTransformMatrix();
            SyncBitmapMatrixToRange();
        }

        /// <summary>
        /// Rebuilds the matrix so a pixel p drawn with the default mapping moves to p × scaleY +
        /// translation, which equals value × current scale + current offset. Example: height 1000,
        /// defaults 0..100 (scale -10, offset 1000), current 0..50 (scale -20, offset 1000) give
        /// scaleY 2 and translation -1000; value 25 is drawn at 750 and lands at 500, as 25 × -20 +
        /// 1000.
        /// </summary>
        private void SyncBitmapMatrixToRange()
        {
            mBackgroundMatrix.Reset();
            // Equal extents mean the view has no height yet; the matrix stays identity and the
            // division by a zero Y_Scale below is avoided.
            if (Y_Screen_Max == Y_Screen_Min)
            {
                return;
            }
            float scaleY = GetScaleY(Y_Min, Y_Max) / Y_Scale;
            mBackgroundMatrix.PostScale(1, scaleY);
            mBackgroundMatrix.PostTranslate(0, GetOffsetY(Y_Min, Y_Max) - Y_Offset * scaleY);
        }


        /// <summary>
        /// Replaces the model and rebuilds through Reset, which needs the bitmap canvas to exist.
        /// </summary>
        public void SwitchDataModel( PlotModel inputPlotModel)
        {
            mPlotModel = inputPlotModel;
            Reset();
        }

        /// <summary>
        /// Re-initialises with the global timeline X range, wipes the bitmap and rebuilds the
        /// target views. Series are not redrawn here, so the bitmap stays empty until an Invalidate
        /// method draws it; mBackgroundCanvas must already exist from OnSizeChanged.
        /// </summary>
        public void Reset()
        {

            InitView(GlobalPlotDataBase.Instance.X_TimeLine_Min, GlobalPlotDataBase.Instance.X_TimeLine_Max);
            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
            // InitView synced the previous matrix; this one is new, so it is synced again below.
            mBackgroundMatrix = new Matrix();
            mBackgroundMatrix.Reset();
            SyncBitmapMatrixToRange();
            this.RemoveAllViews();
            InitTargetLine();
            UpdateTargetLine();
            this.Invalidate();
        }


        /// <summary>
        /// Solves the maps so X_Min goes to X_Screen_Min and X_Max to X_Screen_Max, the default Y
        /// minimum to Y_Screen_Max (bottom) and the default Y maximum to Y_Screen_Min (top).
        /// Example: X range 0..10 on 500 pixels gives scale 50 and offset 0, so 4 maps to 200.
        /// Equal min and max divide by zero and give infinite or NaN values.
        /// </summary>
        private void setTransformMatrix()
        {
            Console.WriteLine("tansform matrix change");
            X_Scale = (X_Screen_Max - X_Screen_Min) / (X_Max - X_Min);
            X_Offset = (X_Screen_Min * X_Max - X_Screen_Max * X_Min) / (X_Max - X_Min);
            Y_Scale = (Y_Screen_Max - Y_Screen_Min) / (mPlotModel.Y_Min_Default - mPlotModel.Y_Max_Default);
            Y_Offset = (mPlotModel.Y_Min_Default * Y_Screen_Min - mPlotModel.Y_Max_Default * Y_Screen_Max) / (mPlotModel.Y_Min_Default - mPlotModel.Y_Max_Default);
        }


        private float TransformPointX(float inputX)
        {
            return (float)(inputX * X_Scale + X_Offset);
        }


        /// <summary>
        /// Uses the default-range Y mapping, so the result is a bitmap pixel; on screen it is moved
        /// by mBackgroundMatrix once the range has been panned or zoomed.
        /// </summary>
        private float TransformPointY(float inputY)
        {
            return (float)(inputY * Y_Scale + Y_Offset);
        }

        /// <summary>
        /// Maps a value straight to screen pixels for the given range; target lines use it because
        /// they are drawn directly in OnDraw, not through the bitmap matrix. Its locals shadow the
        /// fields, which stay unchanged.
        /// </summary>
        private float TransformTargetPointY(float min,float max,float inputY)
        {
            float Y_Scale = (Y_Screen_Max - Y_Screen_Min) / (min- max);
          float  Y_Offset = (min * Y_Screen_Min - max * Y_Screen_Max) / (min -max);
            return (float)(inputY * Y_Scale + Y_Offset);
        }

        /// <summary>
        /// Appends new data to the bitmap without clearing it. Each path starts at the series'
        /// PreviousPoint when one is set, so the new segment joins the last point drawn earlier,
        /// and PreviousPoint then advances to the newest point. A series with no data throws after
        /// its path was reset, skipping the remaining series for this call.
        /// </summary>
        public void InvalidateLineAreaOnlyData(float currentPivot)
        {
            float nextPointX = 0;
            float nextPointY = 0;
            lock (invalidateLock)
            {
                mCurrentPivot = mPlotModel.LastPoint;
                DataPoint[] newData;
                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                   
                    newData = series.GetData();

                    series.LinePath.Reset();
                   
                    for (int cnt = 0; cnt < newData.Length; cnt++)
                    {

                        nextPointX = TransformPointX(newData[cnt].X);
                        nextPointY = TransformPointY(newData[cnt].Y);

                        // The first point either starts a fresh path or is joined back to the
                        // previously drawn point.
                        if (cnt==0)
                        {
                            _StartScreenX = nextPointX;
                            if (series.PreviousPoint.IsNaN())
                            {
                                series.LinePath.MoveTo(nextPointX, nextPointY);
                            }
                            else
                            {
                                series.LinePath.MoveTo(TransformPointX(series.PreviousPoint.X), TransformPointY(series.PreviousPoint.Y));
                                series.LinePath.LineTo(nextPointX, nextPointY);
                            }
                        }
                        else
                        {
                            series.LinePath.LineTo(nextPointX, nextPointY);
                        }
                           
                      }
                    // Holds the last pixel of the series just processed, so after the loop it
                    // reflects the last series.
                    _EndScreenX = nextPointX;


                    if(newData.Length != 0)
                    {
                        series.PreviousPoint.SetData(newData[newData.Length - 1]);
                    }
                    else
                    {
                        throw new IndexOutOfRangeException("PlotModel Data is NULL in InvalidateOnlyData");
                    }
                    mBackgroundCanvas.DrawPath(series.LinePath,series.SeriesPaint);
                }

                this.Invalidate();
            }
        }


        /// <summary>
        /// Redraws everything for a new X range: recomputes the transforms, forgets every
        /// PreviousPoint so paths do not join across the old range, reports the change, clears the
        /// bitmap, repositions target lines and strokes each series from GetData. An empty series
        /// is skipped here without error. The Y pan or zoom survives because the bitmap is still
        /// drawn in the default Y range and mBackgroundMatrix is untouched.
        /// </summary>
        public void InvalidateLineAreaWholeView(float x_min,float x_max,GestureMode mode)
        {
            lock(invalidateLock)
            {
                 mCurrentPivot = mPlotModel.LastPoint;

                X_Min = x_min;
                X_Max = x_max;

               setTransformMatrix();


                float nextPointX;

                float nextPointY;

                //intialize series's last points
                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    series.PreviousPoint.SetNaN();
                }

                if (OnAxisChangeEvent != null)
                {
                    // The drag and scale arguments are NaN since no gesture produced this change.
                    OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN,float.NaN, GestureOrientation.None,mode));
                }
               
                mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);


                UpdateTargetLine();
                DataPoint[] newData;
                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    
                    newData = series.GetData();

                    series.LinePath.Reset();

                    for (int cnt = 0; cnt < newData.Length; cnt++)
                    {

                        nextPointX = TransformPointX(newData[cnt].X);
                        nextPointY = TransformPointY(newData[cnt].Y);

                        if (cnt == 0)
                        {
                            if (series.PreviousPoint.IsNaN())
                            {
                                series.LinePath.MoveTo(nextPointX, nextPointY);
                            }
                            else
                            {


                                series.LinePath.MoveTo(TransformPointX(series.PreviousPoint.X), TransformPointY(series.PreviousPoint.Y));
                                series.LinePath.LineTo(nextPointX, nextPointY);
                            }
                        }
                        else
                        {
                            series.LinePath.LineTo(nextPointX, nextPointY);
                        }

                    }

                    if (newData.Length != 0)
                    {
                        series.PreviousPoint.SetData(newData[newData.Length - 1]);
                    }

                    mBackgroundCanvas.DrawPath(series.LinePath, series.SeriesPaint);
                }


                this.Invalidate();
            
            }

            Console.WriteLine("Invalidate Whole View is Called");
        }


        /// <summary>
        /// Restrokes every series from GetDataBuffer with the current transforms, starting each
        /// path fresh; the bitmap is not cleared first, so the paths are drawn over its existing
        /// content.
        /// </summary>
        private void InvalidateLineAreaWholeViewVertical()
        {
            lock (invalidateLock)
            {
          
               
                    float nextPointX;

                    float nextPointY;

                //intialize series's last points
                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    series.PreviousPoint.SetNaN();
                }

                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                    {
                        DataPoint[] buffer = series.GetDataBuffer();

                        series.LinePath.Reset();

                        for (int cnt = 0; cnt < buffer.Length; cnt++)
                        {
                            nextPointX = TransformPointX(buffer[cnt].X);
                            nextPointY = TransformPointY(buffer[cnt].Y);

                            if (cnt == 0)
                            {
                                if (series.PreviousPoint.IsNaN())
                                {
                                    series.LinePath.MoveTo(nextPointX, nextPointY);
                                }
                                else
                                {
                                    series.LinePath.MoveTo(TransformPointX(series.PreviousPoint.X), TransformPointY(series.PreviousPoint.Y));
                                    series.LinePath.LineTo(nextPointX, nextPointY);
                                }
                            }
                            else
                            {
                                series.LinePath.LineTo(nextPointX, nextPointY);
                            }
                        }

                        if (buffer.Length != 0)
                        {
                            series.PreviousPoint.SetData(buffer[buffer.Length - 1]);
                        }

                       mBackgroundCanvas.DrawPath(series.LinePath, series.SeriesPaint);
                        }

                        this.Invalidate();
                    
                
            }
        }







        /// <summary>
        /// Paints the grid, then the series bitmap through mBackgroundMatrix, then each target's
        /// dashed line and label, so targets sit on top of the data. Grid and target geometry are
        /// built in OnSizeChanged and UpdateTargetLine; this method only paints them.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            lock (invalidateLock)
            {

                
                    if (mPlotModel != null)
                    {
                        canvas.DrawPath(mGridLine.Y_Grid_Path, mGridLine.Y_Grid_Paint);
                        canvas.Save();
                        canvas.DrawBitmap(mBackgroundBitmap, mBackgroundMatrix,null);
                        canvas.Restore();
                        foreach (var lineSeriesItem in mPlotModel.SeriesDictionary.Values)
                        {
                            if (lineSeriesItem.IsTarget)
                            {
                                
                                // Every target series needs a TargetView entry, or the lookup
                                // throws.
                                canvas.DrawPath(_TargetViewDictionary[lineSeriesItem.SeriesKey].TargetLinePath, _TargetViewDictionary[lineSeriesItem.SeriesKey].TargetLinePaint);
                                DrawRectText(_TargetViewDictionary[lineSeriesItem.SeriesKey].Label, canvas, _TargetViewDictionary[lineSeriesItem.SeriesKey].TagRect, _TargetViewDictionary[lineSeriesItem.SeriesKey].TargetLinePaint.Color,EvrelixTextAlign.Right);
                            }
                        }
                    }
              
            }
        }

        /// <summary>
        /// The bitmap is released on detach and created again on attach once the size is known.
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

        /// <summary>
        /// Recreates the bitmap only when the size is already known; the new bitmap is empty, so
        /// data reappears only after the next redraw.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            lock (invalidateLock)
            {
                if (mBackgroundBitmap == null && mViewWidth > 0 && mViewHeight > 0)
                {
                    mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
                    mBackgroundCanvas = new Canvas(mBackgroundBitmap);
                }
            }
        }


        /// <summary>
        /// Tracks one drag or pinch: Down snapshots the touch point and Y range, Move computes
        /// total movement from the start (nowdx, nowdy) and the step since the last move (offsetX,
        /// offsetY), a second finger switches to zoom, and Up ends it. Always returns true so the
        /// rest of the gesture keeps coming here.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {

            float nowdx = 0;
            float nowdy = 0;

            float offsetX = 0;
            float offsetY = 0;
            switch (e.Action & MotionEventActions.Mask)
            {
                case  MotionEventActions.Down:
                    {
                        _TouchStartX = e.GetX();
                        _TouchStartY = e.GetY();


                        _LastTouchX = e.GetX();
                        _LastTouchY = e.GetY();


                        _LastDx = _Dx;
                        _LastDy = _Dy;

                        Y_MAX_Before_Touch = Y_Max;
                        Y_MIN_Before_Touch = Y_Min;
                        Y_MID_Before_Touch = (Y_Max + Y_Min) / 2;
                            
                        EVENT_STATE = EVENT_DRAG;
                        break;
                    }
                case MotionEventActions.Move:
                    {
                        if (EVENT_STATE == EVENT_DRAG)
                        {
                            nowdx = e.GetX() - _TouchStartX;

                            nowdy = e.GetY() - _TouchStartY;

                            offsetX = e.GetX() - _LastTouchX;
                            offsetY = e.GetY() - _LastTouchY;

                            _LastTouchX = e.GetX();
                            _LastTouchY = e.GetY();
                        }
                        break;
                    }
                case MotionEventActions.Up:

                    EVENT_STATE = EVENT_IDLE;

                    // Storing the range as reserved lets InitView restore it through IsYReserved
                    // the next time the view is initialised.
                    mPlotModel.SetReservedY(Y_Max, Y_Min);
                    _IsTargetViewSelected = false;

                break;
                case MotionEventActions.PointerDown:
                    // A drag that turns into a pinch re-snapshots the range, so the zoom starts
                    // from where the pan left off.
                    if (EVENT_STATE == EVENT_DRAG)
                    {
                        Y_MAX_Before_Touch = Y_Max;
                        Y_MIN_Before_Touch = Y_Min;
                        Y_MID_Before_Touch = (Y_Max + Y_Min) / 2;
                    }
                    EVENT_STATE = EVENT_ZOOM;
                    break;
                case MotionEventActions.PointerUp:
                    // Lifting one of two fingers ends the gesture; further moves do nothing until
                    // the next Down.
                    EVENT_STATE = EVENT_IDLE;
                    break;
            }


            //SimpleGestrue and Scale Gesture can be activated at the same time 
            

            mSimpleGestureDetector.OnTouchEvent(e);
            if (EVENT_STATE == EVENT_DRAG)
            {
                // Nothing moves until the finger leaves the dead zone around the touch start.
                if (IsLargeDistance(nowdx, nowdy))
                {
                    _Dx = _LastDx + nowdx;
                    _Dy =_LastDy + nowdy;


                    if (_IsTargetViewSelected)
                    {
                        ChangeTargetLine(nowdx, nowdy);
                    }
                    else
                    {
                        // The bitmap shifts by the same pixel step as the finger, in step with the
                        // range shift ChangeAxis applies.
                        mBackgroundMatrix.PostTranslate(0, offsetY);
                        //view move
                        ChangeAxis(nowdx, nowdy);
                    }

                }
            }

            else if(EVENT_STATE == EVENT_ZOOM)
            {
            
                // Pinch events reach the scale detector only in zoom state.
                mScaleGestureDetector.OnTouchEvent(e);
            }
            else if(EVENT_STATE == EVENT_IDLE)
            {
                mSimpleGestureDetector.OnTouchEvent(e);
            }

            return true;
        }



        /// <summary>
        /// True when the squared distance exceeds 40; a move of (5, 4) gives 41 and passes, (4, 4)
        /// gives 32 and does not.
        /// </summary>
        private bool IsLargeDistance(float dX,float dY)
        {
            if ((dX * dX + dY * dY) >MINIMUM_DISTANCE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Converts the vertical drag into a value change using the current range per pixel and
        /// subtracts it from the target captured at selection, since screen Y grows downward.
        /// Example: range 0..100 on 1000 pixels, Target 50, ratio 0.8 (captured 40), drag down 100
        /// pixels: change 10, new target 30, ratio 0.6. The model gets the ratio by sensor key,
        /// then the lines are repositioned.
        /// </summary>
        private void ChangeTargetLine(float dx,float dy)
        {
           float absTargetChange = (Y_Max- Y_Min)*dy/( Y_Screen_Max - Y_Screen_Min);

            foreach (var lineSeriesItem in mPlotModel.SeriesDictionary.Values)
            {
                if (lineSeriesItem.IsTarget)
                {
                    if (lineSeriesItem.SeriesKey.Equals(_SelectedTargetViewGuid))
                    {
                        float newTarget = _LastTarget -absTargetChange;
                        // NewMVC = Target * ratio
                        lineSeriesItem.TargetRatio = newTarget / lineSeriesItem.Target;
                        mPlotModel.TargetRatioUpdate(lineSeriesItem.SensorKey, lineSeriesItem.TargetRatio);
                    }
                }
            }



            UpdateTargetLine();
            this.Invalidate();

        }


        /// <summary>
        /// Shifts both ends of the snapshot range by the same amount, so the span is kept and the
        /// data follows the finger. Example: 0..100 on 1000 pixels dragged down 200 gives 20..120,
        /// and value 25 moves from pixel 750 to 950. The grid is dragged too and listeners get the
        /// new range with the drag distances.
        /// </summary>
        private void ChangeAxis(float dx,float dy)
        {

            Y_Max = Y_MAX_Before_Touch + (Y_MAX_Before_Touch - Y_MIN_Before_Touch) * dy / (Y_Screen_Max - Y_Screen_Min);
            Y_Min = Y_MIN_Before_Touch + (Y_MAX_Before_Touch - Y_MIN_Before_Touch) * dy / (Y_Screen_Max - Y_Screen_Min);


            mGridLine.DragGridLine(dx, dy,GestureOrientation.Vertical);

            UpdateTargetLine();

            if(OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max,dx,dy,float.NaN, GestureOrientation.Vertical,GestureMode.Drag));
            }

            this.Invalidate();


        }


        /// <summary>
        /// Same Y formulas as setTransformMatrix but for any range; SyncBitmapMatrixToRange uses
        /// the pair to get the current-range mapping.
        /// </summary>
        private float GetScaleY(float min, float max)
        {
            float Y_Scale = (Y_Screen_Max - Y_Screen_Min) / (min - max);
            return Y_Scale;
        }

        private float GetOffsetY(float min, float max)
        {
            float Y_Offset = (min * Y_Screen_Min - max * Y_Screen_Max) / (min - max);
            return Y_Offset;
        }


        /// <summary>
        /// Returns to the model's default Y range; an identity matrix fits that range because the
        /// bitmap is already drawn with the default mapping. The reserved range is cleared so later
        /// re-initialisation uses the defaults, and the event is raised after the lock is released.
        /// </summary>
        public void DoubleTapHandle()
        {

            lock (invalidateLock)
            {
                mBackgroundMatrix.Reset();

                Y_Max = mPlotModel.Y_Max_Default;
                Y_Min = mPlotModel.Y_Min_Default;

                mPlotModel.ClearReservedY();


                UpdateTargetLine();
                this.Invalidate();

           
            }

            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN,float.NaN, GestureOrientation.None, GestureMode.Reset));
            }
        }

        /// <summary>
        /// Draws 30-pixel text inside r, aligned left, right or centred; the baseline sits 15
        /// pixels below the vertical centre so the text looks roughly centred.
        /// </summary>
        private void DrawRectText(string text,Canvas canvas, Rect r, Android.Graphics.Color color, EvrelixTextAlign align)
        {
            int fontSize = 30;
            Paint paint = new Paint();
            paint.TextSize = fontSize;
            paint.Color = color;
            float textWidth = paint.MeasureText(text);

            if (align == EvrelixTextAlign.Left)
            {
                canvas.DrawText(text, r.Left, r.ExactCenterY() + fontSize / 2, paint);
            }
            else if (align == EvrelixTextAlign.Right)
            {
                canvas.DrawText(text, r.Right- textWidth, r.ExactCenterY() + fontSize/2, paint);
            }
            else
            {
                canvas.DrawText(text, r.ExactCenterX() - textWidth/2, r.ExactCenterY() + fontSize/2, paint);
            }
        }

        /// <summary>
        /// Rebuilds everything sized to the view: screen extents, transforms, bitmap matrix, grid
        /// line and bitmap. The new bitmap is empty, so earlier data is gone until the next redraw.
        /// Must run before any Invalidate method or Reset, which draw into mBackgroundCanvas.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            //Called when the size of the view is changed.
            base.OnSizeChanged(w, h, oldw, oldh);

            mViewHeight = h;
            mViewWidth = w;
            Console.WriteLine("LineArea size has been changed to width:{0},height:{1}", mViewWidth, mViewHeight);


            X_Screen_Min = 0;
            X_Screen_Max = (float)mViewWidth;

            Y_Screen_Min = 0;
            Y_Screen_Max = (float)mViewHeight;


            setTransformMatrix();
            SyncBitmapMatrixToRange();





            Paint gridlinePaint = new Paint();
            gridlinePaint.Color = Resources.GetColor(Resource.Color.EW4_GridLine_Vertical_Grey);
            gridlinePaint.StrokeWidth = 3;
            gridlinePaint.SetStyle(Paint.Style.Stroke);

            //left top right  bottom
            mGridLine = new GridLine(X_Screen_Min,  Y_Screen_Min,  X_Screen_Max, Y_Screen_Max , gridlinePaint);




            if (mBackgroundBitmap != null)
            {
                mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }

            mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);

            mBackgroundCanvas = new Canvas(mBackgroundBitmap);


            UpdateTargetLine();



            if (OnAreaSizeChangeEvent != null)
            {
                OnAreaSizeChangeEvent(this, new OnAreaSizeChangeEventArgs(mViewWidth, mViewHeight));
            }

        }

        /// <summary>
        /// Recomputes each target's screen Y in the current range and stores its dashed full-width
        /// line, label rectangle, 100-pixel drag square at the right edge and label text on its
        /// TargetView for OnDraw. It runs after every change of range, ratio or size; each target
        /// series must already have a view from InitTargetLine.
        /// </summary>
        private void UpdateTargetLine()
        {
            foreach (var lineSeriesItem in mPlotModel.SeriesDictionary.Values)
            {
                if (lineSeriesItem.IsTarget)
                {
                    Paint targetLinePaint = new Paint();
                    targetLinePaint.StrokeWidth = 5;
                    targetLinePaint.SetStyle(Paint.Style.Stroke);
                    // Dashes are 20 pixels drawn, 20 pixels skipped.
                    targetLinePaint.SetPathEffect(new DashPathEffect(new float[] { 20, 20 }, 0));
                    targetLinePaint.Color = lineSeriesItem.SeriesPaint.Color;


                    float PointY = TransformTargetPointY(Y_Min, Y_Max, lineSeriesItem.Target * lineSeriesItem.TargetRatio);
                    RelativeLayout.LayoutParams params1 = new RelativeLayout.LayoutParams(100,100);
                    // The left and top margins place the 100×100 view flush with the right edge
                    // and centred on the line.
                    params1.LeftMargin = (mViewWidth-100);
                    params1.RightMargin = (mViewWidth);
                    params1.TopMargin = ((int)PointY -50);
                    params1.BottomMargin =(int)PointY +50;
                   Rect r_drag = new Rect(mViewWidth - 100,(int) PointY-50,(int)mViewWidth, ((int)PointY + 50)) ;

                    _TargetViewDictionary[lineSeriesItem.SeriesKey].LayoutParameters = params1;



                    // The label rectangle spans the width left of the drag square and the 50
                    // pixels above the line, so right-aligned text ends just before the handle.
                    Path targetLinePath = new Path();
                    targetLinePath.MoveTo(X_Screen_Min, PointY);
                    targetLinePath.LineTo(X_Screen_Max, PointY);


                    //left top right bottom
                    Rect r_tag = new Rect((int)X_Screen_Min, (int)PointY - 50, (int)X_Screen_Max - 100, (int)PointY );
                    // Shows the ratio as a rounded percentage; a ratio of 0.756 gives "76% MVC".
                    String label = Math.Round(lineSeriesItem.TargetRatio * 100) + "% MVC";
                    _TargetViewDictionary[lineSeriesItem.SeriesKey].TargetLinePath = targetLinePath;
                    _TargetViewDictionary[lineSeriesItem.SeriesKey].TargetLinePaint = targetLinePaint;
                    _TargetViewDictionary[lineSeriesItem.SeriesKey].TagRect = r_tag;

                    _TargetViewDictionary[lineSeriesItem.SeriesKey].DragRect = r_drag;

                    _TargetViewDictionary[lineSeriesItem.SeriesKey].Label = label;



                }


            }
        }

        /// <summary>
        /// No-op; range changes happen in OnChangeScale.
        /// </summary>
        public void OnScaleEnd(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {
            
            return;
        }

        public void OnScaleBegin()
        {

        }

        /// <summary>
        /// Zooms about the midpoint captured when the pinch began: each end's distance from it is
        /// divided by the accumulated scale, so 0..100 at scale 2 becomes 25..75. The bitmap matrix
        /// is scaled by the per-event factor about the view centre, where that midpoint sits on
        /// screen, so the data and range stay in step.
        /// </summary>
        public void OnChangeScale(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {


            Y_Max = (Y_MAX_Before_Touch - Y_MID_Before_Touch) / accumulatedScale + Y_MID_Before_Touch;
            Y_Min = (Y_MIN_Before_Touch - Y_MID_Before_Touch) / accumulatedScale + Y_MID_Before_Touch;


            mBackgroundMatrix.PostScale(1, currentscale, mViewWidth / 2, mViewHeight / 2);
            UpdateTargetLine();

            if(OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN,accumulatedScale, GestureOrientation.Vertical,GestureMode.Zoom));
            }
            this.Invalidate();
        }


    }
}
