/*
 * Plots the line series of a PlotModel into an off-screen bitmap, mapping data to pixels with a
 * linear X and Y transform, and OnDraw copies that bitmap to the screen through matrices. This
 * lets vertical drags and pinches move the existing picture at once, while the Y range values
 * update alongside. OnTouchEvent sorts touches into drag, zoom and idle states: drags go to
 * ChangeAxis, pinches go through the scale detector to OnChangeScale, and double taps reach
 * DoubleTapHandle. Each target series gets a dashed line and a small child TargetView;
 * long-pressing that view lets OnInterceptTouchEvent take over the gesture, and the drag then
 * edits the series' TargetRatio. The bitmap, canvas and matrices are shared state guarded by
 * invalidateLock. The bitmap and the screen ranges exist only after OnSizeChanged, and until then
 * the X and Y scales are zero.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using CynoNo.AndroidPlot.Abstraction;
using Android.Graphics.Drawables;
using CynoNo.AndroidPlot.Listeners;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;

namespace CynoNo.AndroidPlot.PlotView
{
    public class TestAreaView : RelativeLayout, IPlotView, IPlotGestureHandler
    {
        private Canvas mBackgroundCanvas;
        private Bitmap mBackgroundBitmap;
        /// <summary>
        /// Matrix applied to the bitmap right of _OldScreenX, or to all of it when no split is
        /// active; drags and pinches post-translate and post-scale it.
        /// </summary>
        private Matrix mBackgroundMatrix;
        /// <summary>
        /// Holds the remap built by the last double tap, from the Y range in use then to the
        /// default Y range; it is reused when a later double tap finds the transform already
        /// default.
        /// </summary>
        private Matrix mOldMatrix;
        /// <summary>
        /// Matrix applied to the bitmap left of _OldScreenX; it starts from mOldMatrix and follows
        /// the same drags and pinches as mBackgroundMatrix.
        /// </summary>
        private Matrix mCurrentMatrix;
        private PlotModel mPlotModel;
        private Context mContext;
        private Dictionary<Guid, TargetView> _TargetViewDictionary;
        private Guid _SelectedTargetViewGuid;


        private int mViewWidth;
        private int mViewHeight;
        private float X_Offset, Y_Offset;
        private float X_Scale, Y_Scale;
        private float X_Max, X_Min, Y_Max, Y_Min, X_Screen_Min, X_Screen_Max, Y_Screen_Min, Y_Screen_Max,
        X_Range, Y_Range, Y_Max_Reserved = float.NaN, Y_Min_Reserved = float.NaN, Y_Max_Default = float.NaN, Y_Min_Default = float.NaN;
        private float mCurrentPivot;

        private GridLine mGridLine;

        private float _Dx;
        private float _Dy;
        private float _LastDx;
        private float _LastDy;

        private float _LastTarget;

        /// <summary>
        /// Y range snapshot taken on touch down; drag and zoom compute new ranges from this
        /// snapshot, so rounding does not build up across move events.
        /// </summary>
        private float Y_MAX_Before_Touch, Y_MIN_Before_Touch, Y_MID_Before_Touch;

        private float _TouchStartX = 0;
        private float _TouchStartY = 0;
        private float _LastTouchX = 0;
        private float _LastTouchY = 0;
        private float _StartScreenX = 0;
        private float _EndScreenX = 0;
        /// <summary>
        /// Screen x that splits the bitmap between the two matrices in OnDraw; -1 turns the split
        /// off.
        /// </summary>
        private float _OldScreenX = -1;

        private int _LastTargetLeft, _LastTargetTop, _LastTargetRight, _LastTargetBottom = 0;


        private static int INVALID_POINTER_ID = -1;
        private int activePointer = INVALID_POINTER_ID;

        private ScaleGestureDetector mScaleGestureDetector;
        private GestureDetector mSimpleGestureDetector;

        private readonly int EVENT_IDLE = 0;
        private readonly int EVENT_DRAG = 1;
        private readonly int EVENT_ZOOM = 2;
        /// <summary>
        /// Starts at -1, which matches none of the three states until the first touch or
        /// intercepted gesture.
        /// </summary>
        private int EVENT_STATE = -1;

        /// <summary>
        /// Compared against the squared drag distance, so the real threshold is about 6.3 pixels.
        /// </summary>
        private readonly float MINIMUM_DISTANCE = 40;

        private bool _IsTransformDefault = true;

        public event EventHandler<OnAxisChangeEventArgs> OnAxisChangeEvent;
        public event EventHandler<OnAreaSizeChangeEventArgs> OnAreaSizeChangeEvent;
        private bool _IsTargetViewSelected = false;

        readonly object invalidateLock = new object();

        public TestAreaView(Context context, PlotModel inputPlotModel, float x_min, float x_max) :
            base(context)
        {
            mPlotModel = inputPlotModel;
            mContext = context;
            mBackgroundMatrix = new Matrix();
            mOldMatrix = new Matrix();
            mCurrentMatrix = new Matrix();
            // InitView must run before InitTargetLine, because both use mPlotModel and the gesture
            // detectors created here.
            InitView(x_min, x_max);
            InitTargetLine();
        }

        public PlotModel ActualModel
        {
            get
            {
                return mPlotModel;
            }
            set
            {
                mPlotModel = value;
                // Keeps the current X range but reloads the Y range, paints and gesture detectors
                // from the new model; the old model's TargetViews are then detached and rebuilt
                // for the new one.
                InitView(X_Min, X_Max);
                foreach (TargetView oldTv in _TargetViewDictionary.Values)
                {
                    this.RemoveView(oldTv);
                }
                InitTargetLine();
            }
        }

        private void InitTargetLine()
        {

            // One TargetView per target series, keyed by SeriesKey; Dictionary.Add throws if two
            // series share a key. The views are placed later by UpdateTargetLine, and the 100 by
            // 100 size here matches the size it uses.
            _TargetViewDictionary = new Dictionary<Guid, TargetView>();
            foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
            {
                if (series.IsTarget)
                {
                    TargetView tv = new TargetView(mContext);
                    LayoutParams paras = new LayoutParams(100, 100);
                    tv.LayoutParameters = paras;
                    tv.LongClick += _targetView_LongClick;
                    this.AddView(tv);
                    _TargetViewDictionary.Add(series.SeriesKey, tv);
                }
            }
        }


        private void _targetView_LongClick(object sender, LongClickEventArgs e)
        {
            // The selection flag is set before the sender is checked, so a sender not found in the
            // dictionary throws with the flag already true.
            Console.WriteLine("Long Click ************************************");
            _IsTargetViewSelected = true;
            TargetView tv = sender as TargetView;
            if (_TargetViewDictionary.ContainsValue(tv))
            {
                _SelectedTargetViewGuid = _TargetViewDictionary.FirstOrDefault(x => x.Value == tv).Key;
            }
            else
            {
                throw new Exception("TargetView is not valid");
            }

        }

        /// <summary>
        /// Once a TargetView is long-pressed, this takes the rest of the gesture from the child.
        /// The following moves reach OnTouchEvent without a fresh Down, so the start point, the
        /// view bounds and the current target value are captured here instead.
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

                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    if (series.IsTarget)
                    {
                        if (series.SeriesKey.Equals(_SelectedTargetViewGuid))
                        {
                            // Stores the target in data units, the base value that
                            // ChangeTargetLine offsets during the drag.
                            _LastTarget = series.Target * series.TargetRatio;

                        }
                    }
                }
                EVENT_STATE = EVENT_DRAG;
            }
            return _IsTargetViewSelected;
        }


        /// <summary>
        /// Rebuilds the gesture detectors and reloads the Y range, using the model's reserved range
        /// if it has one and its defaults otherwise. Each series gets a fresh 3 px stroke paint in
        /// its own color, and its PreviousPoint is cleared, so the next draw starts a new path
        /// instead of joining the old last point.
        /// </summary>
        private void InitView(float x_min, float x_max)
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


            int n = 0;
            foreach (IPlotDataSeries series in mPlotModel.SeriesDictionary.Values)
            {
                Paint testPaint = new Paint();
                testPaint.Color = series.SeriesPaint.Color;
                testPaint.StrokeWidth = 3;
                testPaint.SetStyle(Paint.Style.Stroke);
                series.SeriesPaint = testPaint;
                series.PreviousPoint.SetNaN();
                n++;

            }

            // With screen ranges still zero, as when called from the constructor, both scales come
            // out zero; OnSizeChanged recomputes them once the size is known.
            setTransformMatrix();
        }


        private void ResetBackgroundMatrix()
        {
            Console.WriteLine("reset background matrix");
            mBackgroundMatrix.Reset();
            mOldMatrix.Reset();
            mCurrentMatrix.Reset();
            _OldScreenX = -1;
        }

        /// <summary>
        /// Returns to the global timeline X range and clears the bitmap. Only the target lines are
        /// redrawn, so series data reappears only after a caller invalidates again.
        /// </summary>
        public void Reset()
        {

            InitView(GlobalPlotDataBase.Instance.X_TimeLine_Min, GlobalPlotDataBase.Instance.X_TimeLine_Max);
            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
            mBackgroundMatrix = new Matrix();
            mBackgroundMatrix.Reset();
            ResetBackgroundMatrix();
            UpdateTargetLine();
            this.Invalidate();
        }


        /// <summary>
        /// Builds the linear maps screen = value * scale + offset. X_Min goes to X_Screen_Min, and
        /// Y is inverted so Y_Max lands at the top. Example: height 1000, Y from 0 to 100 gives
        /// Y_Scale -10 and Y_Offset 1000, so y=25 maps to 750. Width 800 and X from 0 to 10 give
        /// X_Scale 80, so x=5 maps to 400. Equal min and max divide by zero and yield infinity or
        /// NaN.
        /// </summary>
        private void setTransformMatrix()
        {
            Console.WriteLine("tansform matrix change");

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
        /// Draws only the newest batch of each series onto the bitmap without clearing it, so
        /// earlier segments stay visible. Each batch starts at the series' PreviousPoint when one
        /// is set, which joins it to the last point of the previous call.
        /// </summary>
        public void InvalidateLineAreaOnlyData(float currentPivot)
        {
            float newx = 0;
            float newy = 0;

            lock (invalidateLock)
            {
                mCurrentPivot = mPlotModel.LastPoint;

                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    DataPoint[] datas = series.GetData();
                    series.LinePath.Reset();
                    for (int i = 0; i < datas.Length; i++)
                    {
                        newx = TransformPointX(datas[i].X);
                        newy = TransformPointY(datas[i].Y);
                        if (i == 0)
                        {
                            // Ends up holding the screen x of the first point of the last series
                            // in the loop; _EndScreenX below likewise holds its last point, which
                            // DoubleTapHandle uses as the split position.
                            _StartScreenX = newx;
                            if (series.PreviousPoint.IsNaN())
                            {
                                series.LinePath.MoveTo(newx, newy);

                            }
                            else
                            {
                                series.LinePath.MoveTo(TransformPointX(series.PreviousPoint.X), TransformPointY(series.PreviousPoint.Y));
                                series.LinePath.LineTo(newx, newy);
                            }

                        }
                        else
                        {
                            series.LinePath.LineTo(newx, newy);
                        }
                    }
                    _EndScreenX = newx;
                    if (datas.Length != 0)
                    {
                        series.PreviousPoint.SetData(datas[datas.Length - 1]);
                    }
                    else
                    {
                        // An empty batch throws here, after the path was reset and before
                        // PreviousPoint changes.
                        throw new IndexOutOfRangeException("PlotModel Data is NULL in InvalidateOnlyData");
                    }
                    mBackgroundCanvas.DrawPath(series.LinePath, series.SeriesPaint);

                }
                this.Invalidate();
            }

        }


        /// <summary>
        /// Full redraw for a new X range. PreviousPoint is cleared so no path joins stale data, the
        /// mapping is recomputed, the matrices return to identity and the bitmap is cleared. Target
        /// lines are drawn before the data, so the series paint over them. Unlike the incremental
        /// method, an empty series is just skipped.
        /// </summary>
        public void InvalidateLineAreaWholeView(float x_min, float x_max, GestureMode mode)
        {
            lock (invalidateLock)
            {
                mCurrentPivot = mPlotModel.LastPoint;
                X_Min = x_min;
                X_Max = x_max;
                float newx, newy;
                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    series.PreviousPoint.SetNaN();
                }

                // Marks the view as changed from its default transform, so the next double tap
                // builds a remap instead of only restoring matrices.
                _IsTransformDefault = false;

                setTransformMatrix();
                ResetBackgroundMatrix();

                if (OnAxisChangeEvent != null)
                {
                    OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN, float.NaN, GestureOrientation.None, mode));
                }

                mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);

                UpdateTargetLine();

                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    DataPoint[] datas = series.GetData();
                    series.LinePath.Reset();
                    for (int i = 0; i < datas.Length; i++)
                    {
                        newx = TransformPointX(datas[i].X);
                        newy = TransformPointY(datas[i].Y);
                        if (i == 0)
                        {
                            if (series.PreviousPoint.IsNaN())
                            {
                                series.LinePath.MoveTo(newx, newy);
                            }
                            else
                            {
                                series.LinePath.MoveTo(TransformPointX(series.PreviousPoint.X), TransformPointY(series.PreviousPoint.Y));
                                series.LinePath.LineTo(newx, newy);
                            }

                        }
                        else
                        {
                            series.LinePath.LineTo(newx, newy);
                        }
                    }
                    if (datas.Length != 0)
                    {
                        series.PreviousPoint.SetData(datas[datas.Length - 1]);
                    }
                    mBackgroundCanvas.DrawPath(series.LinePath, series.SeriesPaint);

                }
                this.Invalidate();
            }
            Console.WriteLine("Invalidate Whole View is Called");
        }


        /// <summary>
        /// Redraws every series from its data buffer with the current mapping, on top of the bitmap
        /// without clearing it; paths start fresh because PreviousPoint is cleared first.
        /// </summary>
        private void InvalidateLineAreaWholeViewVertical()
        {

            lock (invalidateLock)
            {
                float newx, newy;
                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    series.PreviousPoint.SetNaN();
                }

                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    DataPoint[] datas = series.GetDataBuffer();
                    series.LinePath.Reset();
                    for (int i = 0; i < datas.Length; i++)
                    {
                        newx = TransformPointX(datas[i].X);
                        newy = TransformPointY(datas[i].Y);
                        if (i == 0)
                        {
                            if (series.PreviousPoint.IsNaN())
                            {
                                series.LinePath.MoveTo(newx, newy);
                            }
                            else
                            {
                                series.LinePath.MoveTo(TransformPointX(series.PreviousPoint.X), TransformPointY(series.PreviousPoint.Y));
                                series.LinePath.LineTo(newx, newy);
                            }

                        }
                        else
                        {
                            series.LinePath.LineTo(newx, newy);
                        }
                    }
                    if (datas.Length != 0)
                    {
                        series.PreviousPoint.SetData(datas[datas.Length - 1]);
                    }
                    mBackgroundCanvas.DrawPath(series.LinePath, series.SeriesPaint);

                }
                this.Invalidate();
            }


        }


        protected override void OnDraw(Canvas canvas)
        {

            base.OnDraw(canvas);
            lock (invalidateLock)
            {
                if (mPlotModel != null)
                {

                    // The grid is drawn straight onto the screen canvas, so the bitmap matrices
                    // never move it.
                    canvas.DrawPath(mGridLine.Y_Grid_Path, mGridLine.Y_Grid_Paint);


                    // After a double tap, pixels left of _OldScreenX were drawn with the old Y
                    // mapping and are remapped by mCurrentMatrix. Data drawn later to the right
                    // already uses the default mapping and needs only mBackgroundMatrix.
                    if (_OldScreenX > 0)
                    {
                        canvas.Save();
                        canvas.ClipRect(0, 0, _OldScreenX, canvas.Height);
                        canvas.DrawBitmap(mBackgroundBitmap, mCurrentMatrix, null);
                        canvas.Restore();

                        canvas.Save();
                        canvas.ClipRect(_OldScreenX, 0, canvas.Width, canvas.Height);
                        canvas.DrawBitmap(mBackgroundBitmap, mBackgroundMatrix, null);
                        canvas.Restore();
                    }
                    else
                    {
                        canvas.Save();
                        canvas.DrawBitmap(mBackgroundBitmap, mBackgroundMatrix, null);
                        canvas.Restore();
                    }
                }
            }
        }

        protected override void OnDetachedFromWindow()
        {
            // Frees the native bitmap memory. The bitmap is created again when the view is
            // reattached.
            lock (invalidateLock)
            {
                if (mBackgroundBitmap != null)
                {
                    mBackgroundBitmap.Recycle();
                    mBackgroundBitmap = null;
                }
            }
            base.OnDetachedFromWindow();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            lock (invalidateLock)
            {
                // Rebuilds the bitmap freed on detach, if a size is already known; the old
                // contents are gone, so only target lines are drawn here.
                if (mBackgroundBitmap == null && mViewWidth > 0 && mViewHeight > 0)
                {
                    mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
                    mBackgroundCanvas = new Canvas(mBackgroundBitmap);
                    UpdateTargetLine();
                }
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {

            float deltaX = 0, deltaY = 0, deltaXBefore = 0, deltaYBefore = 0;

            // Masking the action keeps the pointer index out of it, so second-finger down and up
            // events match PointerDown and PointerUp.
            switch (e.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.Down:
                    _TouchStartX = e.GetX();
                    _TouchStartY = e.GetY();
                    _LastTouchX = e.GetX();
                    _LastTouchY = e.GetY();
                    _LastDx = _Dx;
                    _LastDy = _Dy;
                    Y_MAX_Before_Touch = Y_Max;
                    Y_MIN_Before_Touch = Y_Min;
                    // The midpoint is the fixed centre that OnChangeScale zooms the Y range
                    // around.
                    Y_MID_Before_Touch = (Y_Max + Y_Min) / 2;
                    EVENT_STATE = EVENT_DRAG;
                    break;
                case MotionEventActions.Move:
                    if (EVENT_STATE == EVENT_DRAG)
                    {
                        // Total offset since the touch started drives the axis and target changes,
                        // while the offset since the last move, a few lines down, drives the
                        // incremental matrix translation.
                        deltaX = e.GetX() - _TouchStartX;
                        deltaY = e.GetY() - _TouchStartY;
                        deltaXBefore = e.GetX() - _LastTouchX;
                        deltaYBefore = e.GetY() - _LastTouchY;
                        _LastTouchX = e.GetX();
                        _LastTouchY = e.GetY();
                    }
                    break;
                case MotionEventActions.Up:

                    EVENT_STATE = EVENT_IDLE;
                    // When the finger lifts, the dragged or zoomed Y range is stored as the
                    // model's reserved range, so InitView restores it later.
                    mPlotModel.SetReservedY(Y_Max, Y_Min);
                    _IsTargetViewSelected = false;
                    break;
                case MotionEventActions.PointerDown:
                    EVENT_STATE = EVENT_ZOOM;
                    break;
                case MotionEventActions.PointerUp:
                    EVENT_STATE = EVENT_IDLE;
                    break;

            }

            // Every event reaches the simple detector here, which lets it recognise double taps in
            // any state.
            mSimpleGestureDetector.OnTouchEvent(e);
            if (EVENT_STATE == EVENT_DRAG)
            {

                if (IsLargeDistance(deltaX, deltaY))
                {
                    _Dx = _LastDx + deltaX;
                    _Dy = _LastDy + deltaY;
                    if (_IsTargetViewSelected)
                    {
                        ChangeTargetLine(deltaX, deltaY);
                    }
                    else
                    {
                        // Shifts the cached bitmap by only this move's step, so the drawn lines
                        // follow the finger without redrawing points.
                        mBackgroundMatrix.PostTranslate(0, deltaYBefore);
                        mCurrentMatrix.PostTranslate(0, deltaYBefore);
                        ChangeAxis(deltaX, deltaY);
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
        /// Tests squared length against MINIMUM_DISTANCE: dx=5 and dy=4 give 41, which passes,
        /// while 4 and 4 give 32, which fails.
        /// </summary>
        private bool IsLargeDistance(float dX, float dY)
        {
            if (dX * dX + dY * dY > MINIMUM_DISTANCE)
            {
                return true;
            }
            else
            {
                    return false;
            }
        }


        /// <summary>
        /// Turns pixel drag into data units: a range of 0 to 100 over 1000 px with dy=200 gives a
        /// Delta of 20. A _LastTarget of 60 then becomes 40, and with Target 80 the TargetRatio
        /// becomes 0.5. Dragging down lowers the target. A Target of 0 divides by zero. The full
        /// redraw afterwards also moves the TargetView and its label.
        /// </summary>
        private void ChangeTargetLine(float dx, float dy)
        {
            float Delta = (Y_Max - Y_Min) * dy / (Y_Screen_Max - Y_Screen_Min);

            foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
            {
                if (series.IsTarget)
                {
                    if (series.SeriesKey.Equals(_SelectedTargetViewGuid))
                    {

                        float mvcnew = _LastTarget - Delta;
                        series.TargetRatio = mvcnew / series.Target;

                    }
                }
            }

            InvalidateLineAreaWholeView(X_Min, X_Max, GestureMode.Reset);
        }

        /// <summary>
        /// Shifts both Y ends by the same data amount, so the span stays fixed: a range of 0 to 100
        /// on 1000 px dragged down 100 px becomes 10 to 110. Y_Scale and Y_Offset keep their values
        /// until setTransformMatrix runs, for example in InvalidateLineAreaWholeView.
        /// </summary>
        private void ChangeAxis(float dx, float dy)
        {


            Y_Max = Y_MAX_Before_Touch + (Y_MAX_Before_Touch - Y_MIN_Before_Touch) * dy / (Y_Screen_Max - Y_Screen_Min);
            Y_Min = Y_MIN_Before_Touch + (Y_MAX_Before_Touch - Y_MIN_Before_Touch) * dy / (Y_Screen_Max - Y_Screen_Min);


            mGridLine.DragGridLine(dx, dy, GestureOrientation.Vertical);
            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, dx, dy, float.NaN, GestureOrientation.Vertical, GestureMode.Drag));
            }
            this.Invalidate();


        }

        /// <summary>
        /// Same Y formulas as setTransformMatrix, but for any range and without touching the
        /// fields.
        /// </summary>
        private float GetScaleY(float min, float max)
        {
            float sy = (Y_Screen_Max - Y_Screen_Min) / (min - max);
            return sy;
        }

        private float GetOffsetY(float min, float max)
        {
            float ofy = (min * Y_Screen_Min - max * Y_Screen_Max) / (min - max);
            return ofy;
        }

        /// <summary>
        /// When the transform is not default, this builds a matrix that moves pixels drawn under
        /// the current Y range to where the default range would put them. A screen y equal to
        /// s1*v+o1 becomes (s2/s1)*y + (o2*s1 - s2*o1)/s1. Example: height 1000, current range 0 to
        /// 100 (s1=-10, o1=1000), default range 0 to 200 (s2=-5, o2=1000). That gives scale 0.5 and
        /// offset 500, so 750 becomes 875, which is where 25 falls under the default mapping.
        /// </summary>
        public void DoubleTapHandle()
        {
            lock (invalidateLock)
            {
                if (!_IsTransformDefault)
                {

                    float fromscaley = GetScaleY(Y_Min, Y_Max);
                    float toscaley = GetScaleY(mPlotModel.Y_Min_Default, mPlotModel.Y_Max_Default);

                    float fromoffsety = GetOffsetY(Y_Min, Y_Max);
                    float tooffsety = GetOffsetY(mPlotModel.Y_Min_Default, mPlotModel.Y_Max_Default);

                    float scale = toscaley / fromscaley;
                    float preScale = tooffsety * fromscaley - toscaley * fromoffsety;
                    float offset = preScale / fromscaley;

                    mBackgroundMatrix.Reset();
                    mOldMatrix.Reset();
                    mOldMatrix.SetScale(1, scale);
                    mOldMatrix.PostTranslate(0, offset);
                    // Only bitmap pixels left of the last drawn x get the remap; new data to the
                    // right is drawn with the mapping rebuilt by setTransformMatrix.
                    _OldScreenX = _EndScreenX;
                    mCurrentMatrix.Reset();
                    mCurrentMatrix.Set(mOldMatrix);
                    Y_Max = mPlotModel.Y_Max_Default;
                    Y_Min = mPlotModel.Y_Min_Default;
                    mPlotModel.ClearReservedY();
                    setTransformMatrix();
                    _IsTransformDefault = true;

                    this.Invalidate();
                }
                else
                {

                    // Already default: drops the drag and zoom steps added to the matrices since
                    // then and goes back to the stored remap; the Y range returns to the model
                    // defaults.
                    mBackgroundMatrix.Reset();
                    mCurrentMatrix.Reset();
                    mCurrentMatrix.Set(mOldMatrix);
                    Y_Max = mPlotModel.Y_Max_Default;
                    Y_Min = mPlotModel.Y_Min_Default;
                    mPlotModel.ClearReservedY();
                    this.Invalidate();
                }
            }
            




            // Raised outside the lock, so handlers run without holding invalidateLock.
            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN, float.NaN, GestureOrientation.None, GestureMode.Reset));
            }

        }


        private void DrawRectText(string text, Canvas canvas, Rect r, Color color, EvrelixTextAlign align)
        {
            int textsize = 30;
            Paint darkpaint = new Paint();
            darkpaint.TextSize = textsize;
            darkpaint.Color = color;


            var textlength = darkpaint.MeasureText(text);



            if (align == EvrelixTextAlign.Left)
            {
                // The baseline sits half the text size below the rect's centre, which roughly
                // centres the text vertically; Right alignment moves the start left by the
                // measured text width.
                canvas.DrawText(text, r.Left, r.ExactCenterY() + textsize / 2, darkpaint);
            }
            else if (align == EvrelixTextAlign.Right)
            {
                canvas.DrawText(text, r.Right - textlength, r.ExactCenterY() + textsize / 2, darkpaint);
            }
            else
            {
                canvas.DrawText(text, r.ExactCenterX() - textlength / 2, r.ExactCenterY() + textsize / 2, darkpaint);
            }
        }


        /// <summary>
        /// The screen range becomes the full view size, so the mapping is recomputed and the grid
        /// rebuilt. The bitmap is replaced with an empty one of the new size, and only target lines
        /// are redrawn; listeners of OnAreaSizeChangeEvent are told the size, since series data
        /// must be drawn again.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            mViewHeight = h;
            mViewWidth = w;

            Console.WriteLine("LineArea size has been changed to width:{0},height:{1}", mViewWidth, mViewHeight);
            X_Screen_Min = 0;
            X_Screen_Max = mViewWidth;
            Y_Screen_Min = 0;
            Y_Screen_Max = mViewHeight;
            setTransformMatrix();

            Paint yGridPaint = new Paint();
            yGridPaint.Color = this.Resources.GetColor(Resource.Color.EW4_GridLine_Vertical_Grey);
            yGridPaint.StrokeWidth = 3;
            yGridPaint.SetStyle(Paint.Style.Stroke);


            mGridLine = new GridLine(X_Screen_Min, Y_Screen_Min, X_Screen_Max, Y_Screen_Max, yGridPaint);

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
        /// For each target series this draws a dashed line, 20 px on and 20 px off, across the
        /// bitmap at the target's screen y. It puts the 100 px TargetView at the right edge,
        /// centred on that line, and writes the ratio as a percentage above the line, ending 100 px
        /// before the right edge so the view does not cover it.
        /// </summary>
        private void UpdateTargetLine()
        {

            Paint paint = new Paint();
            paint.StrokeWidth = 5;
            paint.SetStyle(Paint.Style.Stroke);

            float dash_length_px = 20f;
            float space_length_px = 20f;
            paint.SetPathEffect(new DashPathEffect(new float[] { dash_length_px, space_length_px }, 0f));

            foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
            {
                if (series.IsTarget)
                {
                    paint.Color = series.SeriesPaint.Color;
                    float targetY = TransformPointY(series.Target * series.TargetRatio);
                    LayoutParams paras = new LayoutParams(100, 100);
                    paras.LeftMargin = mViewWidth - 100;
                    paras.RightMargin = mViewWidth;
                    paras.TopMargin = (int)targetY - 50;
                    paras.BottomMargin = (int)targetY + 50;
                    _TargetViewDictionary[series.SeriesKey].LayoutParameters = paras;
                    Path sub_target_path = new Path();
                    sub_target_path.MoveTo(X_Screen_Min, targetY);
                    sub_target_path.LineTo(X_Screen_Max, targetY);
                    mBackgroundCanvas.DrawPath(sub_target_path, paint);
                    Rect rectLow = new Rect((int)X_Screen_Min, (int)targetY - 50, (int)X_Screen_Max - 100, (int)targetY);
                    // Example: a TargetRatio of 0.456 rounds to 46 and reads "46% MVC".
                    string rectString = Math.Round(series.TargetRatio * 100) + "% MVC";
                    DrawRectText(rectString, mBackgroundCanvas, rectLow, paint.Color, EvrelixTextAlign.Right);
                }
            }

        }

        public void OnScaleEnd(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {

        }

        public void OnScaleBegin()
        {
        }

        /// <summary>
        /// Resizes the Y range around the touch-down midpoint by the total scale: a range of 0 to
        /// 100 at scale 2 becomes 25 to 75. The matrices instead take only this step's scale, about
        /// the view centre, since their earlier steps are already applied.
        /// </summary>
        public void OnChangeScale(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {
            Y_Max = (Y_MAX_Before_Touch - Y_MID_Before_Touch) / accumulatedScale + Y_MID_Before_Touch;
            Y_Min = (Y_MIN_Before_Touch - Y_MID_Before_Touch) / accumulatedScale + Y_MID_Before_Touch;

            mBackgroundMatrix.PostScale(1, currentscale, mViewWidth / 2, mViewHeight / 2);
            mCurrentMatrix.PostScale(1, currentscale, mViewWidth / 2, mViewHeight / 2);

            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN, accumulatedScale, GestureOrientation.Vertical, GestureMode.Zoom));
            }
            this.Invalidate();
        }
    }




}
