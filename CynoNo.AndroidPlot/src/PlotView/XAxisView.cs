/*
 * Draws a horizontal value axis as an Android view and turns touch gestures on it into requests
 * for a new axis range. A range given to InvalidateAxisArea is split into evenly spaced major
 * label values. OnSizeChanged lays out tick segments and label boxes in pixels and creates an
 * off-screen bitmap that holds the static axis. OnDraw copies that bitmap to the screen,
 * rebuilding it unless a flag says it is already current, and can overlay one pivot line set by
 * InvalidateCurrentPivot. Zoom and double-tap callbacks do not redraw; they compute a new min and
 * max and raise AxisChangeEvent.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Listeners;
using CynoNo.AndroidPlot.Utils;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CynoNo.AndroidPlot.PlotView
{
    /// <summary>
    /// Axis view that owns its pixel layout, its value range and an off-screen buffer. Drawing
    /// state passes from the public invalidate methods to OnDraw through two flags.
    /// </summary>
    public class XAxisView : View,IPlotGestureHandler,IPlotAxis
    {
        private Context mContext;
        //------------数据-----------
        private float X_Min;
        private float X_Max;
        /// <summary>
        /// Width of the current range. Zoom divides it by the gesture scale, and DoubleTapHandle
        /// replaces it with the global default range.
        /// </summary>
        private float X_Range;
        /// <summary>
        /// Start value used by zoom and double tap. ChangeNumberDisplayList sets it to the new
        /// minimum, so both gestures keep the left edge fixed and only move the right edge.
        /// </summary>
        private float X_Current;

        private int mViewHeight;
        private int mViewWidth;
        //------------画笔-----------
        private Paint mBaseLinePaint;

        private Paint mMajorPaint;
        private Paint mMinorPaint;

        private Paint mCurrentPivotPaint;

        private Paint mTextPaint;

        //----------路径工具----------
        private Path mBaseLinePath;
        private Path mMajorPath;
        private Path mMinorPath;
        private Path mCurrentPivotPath;

        /// <summary>
        /// Off-screen canvas and bitmap that hold the baseline, ticks and labels. PreparePathRect
        /// creates them at view size, so InvalidateAxisArea and OnDraw need the size to be known
        /// first.
        /// </summary>
        private Canvas mBackgroundCanvas;
        private Bitmap mBackgroundBitmap;

        /// <summary>
        /// Taken by OnDraw and OnAttachedToWindow so that rebuilding the buffer and drawing from it
        /// do not overlap.
        /// </summary>
        private readonly object invalidateLock = new object();

        //----------平面刷新状态-------

        private bool IsInvalidateWholeViewFlag;
        /// <summary>
        /// Like IsInvalidateWholeViewFlag above, this is a one-frame request telling the next
        /// OnDraw the buffer is already current; OnDraw clears the flag it acts on.
        /// </summary>
        private bool IsCurrentPivotFlag;
        //-----------------------X轴实用参数---------------
        //--- 数字显示坐标

        private float Num_Major_X_Max;
        /// <summary>
        /// Label boxes occupy the band from 10% to 40% of the view height across the full width,
        /// set in OnSizeChanged.
        /// </summary>
        private float Num_Major_X_Min;
        private float Num_Major_Y_Max;
        private float Num_Major_Y_Min;
        //--- 主刻度线坐标
        private float Tick_Major_X_Max;
        private float Tick_Major_X_Min;
        private float Tick_Major_Y_Max;
        private float Tick_Major_Y_Min;
        //--- 次刻度线坐标
        private float Tick_Minor_X_Max;
        private float Tick_Minor_X_Min;
        private float Tick_Minor_Y_Max;
        private float Tick_Minor_Y_Min;
        //--- 当前时刻点坐标
        private float Pivot_X_Max;
        private float Pivot_X_Min;
        private float Pivot_Y_Max;
        private float Pivot_Y_Min;

        /// <summary>
        /// Must be at least 2, because both the value gap and the pixel gap divide by
        /// Tick_Major_Count - 1.
        /// </summary>
        private int Tick_Major_Count;//主刻度个数
        private int Tick_Minor_Per_Major_Count;//主刻度之间的次刻度个数

        private float Tick_Major_Gap; //主刻度间距
        private float Tick_Minor_Gap;//次刻度间距
        //---- 辅助坐标参数

        private List<TickRect> mMajorTickRectList;
        /// <summary>
        /// Per-segment tick geometry built by PreparePathRect and turned into paths by
        /// DrawMajorTick and DrawMinorTick.
        /// </summary>
        private List<TickRect> mMinorTickRectList;

        /// <summary>
        /// Label values and their boxes are paired by index. DrawNumText throws if the two lists
        /// differ in length, which is the case after InitView until PreparePathRect has built the
        /// boxes.
        /// </summary>
        private List<float> mMajorNumList;
        private List<Rect> mMajorNumRectList;
        //------------手势监听-----------
        private ScaleGestureDetector mScaleGestureDetector;
        private GestureDetector mSimpleGestureDetector;

        //------------事件触发------------
        public event EventHandler<OnAxisChangeEventArgs> AxisChangeEvent;
        /// <summary>
        /// 默认时间轴
        /// </summary>
        /// <param name="context"></param>
        public XAxisView(Context context)
            : base(context)
        {
            this.mContext = context;
            // Starts from the global default time-line bounds.
            InitView(GlobalPlotDataBase.Instance.X_TimeLine_Min, GlobalPlotDataBase.Instance.X_TimeLine_Max);
        }

        /// <summary>
        /// Starts with an explicit range; the pixel layout still waits for OnSizeChanged.
        /// </summary>
        public XAxisView(Context context, float x_min, float x_max)
            : base(context)
        {
            this.mContext = context;
            InitView(x_min, x_max);
        }

        ///<summary>
        ///初始化视图
        ///</summary>
        private void InitView(float x_min, float x_max)
        {
            //手势监听
            mScaleGestureDetector = new ScaleGestureDetector(mContext, new IPlotViewZoomGestureListener(this));
            mSimpleGestureDetector = new GestureDetector(mContext, new IPlotViewSimpleGestureListener(this));
            //初始化画笔
            this.SetBackgroundColor(Resources.GetColor(Resource.Color.EW4_Axis_Background_Grey));

            mBaseLinePaint = new Paint();
            mBaseLinePaint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Blue);
            mBaseLinePaint.StrokeWidth = 5.0f;
            mBaseLinePaint.SetStyle(Paint.Style.Stroke);

            mMajorPaint = new Paint();
            mMajorPaint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Blue);
            mMajorPaint.StrokeWidth = 5.0f;
            mMajorPaint.SetStyle(Paint.Style.Stroke);

            mMinorPaint = new Paint();
            mMinorPaint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Blue);
            mMinorPaint.StrokeWidth = 4.0f;
            mMinorPaint.SetStyle(Paint.Style.Stroke);


            mCurrentPivotPaint = new Paint();
            mCurrentPivotPaint.Color = Color.OrangeRed;
            mCurrentPivotPaint.StrokeWidth = 3.0f;
            mCurrentPivotPaint.SetStyle(Paint.Style.Stroke);

            mTextPaint = new Paint();
            mTextPaint.TextSize = 5.0f;
            mTextPaint.TextAlign = Paint.Align.Center;
            mTextPaint.SetStyle(Paint.Style.Fill);
            mTextPaint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Text_Blue);

            //初始化arraylist
            mBaseLinePath = new Path();
            mMajorPath = new Path();
            mMinorPath = new Path();
            mCurrentPivotPath = new Path();
            mMajorTickRectList = new List<TickRect>();
            mMinorTickRectList = new List<TickRect>();
            mMajorNumList = new List<float>();
            mMajorNumRectList = new List<Rect>();

            //设置默认参数
            Tick_Major_Count = 5;
            Tick_Minor_Per_Major_Count = 5;

            // Runs after the counts are set because it divides the range by Tick_Major_Count - 1.
            // The pixel layout is not built here, since the view size is not known yet.
            ChangeNumberDisplayList(x_min, x_max);
        }

        #region 刷新模块
        /// <summary>
        /// 根据新的数据范围重绘整个坐标轴画布
        /// </summary>
        /// <param name="x_min"></param>
        /// <param name="x_max"></param>
        public void InvalidateAxisArea(float x_min, float x_max)
        {
            // Needs PreparePathRect to have created mBackgroundCanvas and the label boxes, which
            // OnSizeChanged does once the view has a size.
            ChangeNumberDisplayList(x_min, x_max);

            #region 路径刷新
            DrawBaseLine();
            DrawMajorTick();
            DrawMinorTick();
            #endregion

            #region 画布刷新
            // Clears the buffer to transparent first so old ticks and labels do not stay behind;
            // the view background color shows through.
            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
            mBackgroundCanvas.DrawPath(mBaseLinePath, mBaseLinePaint);
            mBackgroundCanvas.DrawPath(mMajorPath, mMajorPaint);
            mBackgroundCanvas.DrawPath(mMinorPath, mMinorPaint);
            DrawNumText(mBackgroundCanvas);
            #endregion

            // Tells OnDraw the buffer is already current, so it only copies it instead of
            // rebuilding paths and bitmap.
            IsInvalidateWholeViewFlag = true;

            Invalidate();
        }

        public void InvalidateCurrentPivot(float inputPivot)
        {
            // Bounds are inclusive: a pivot equal to X_Min or X_Max is drawn at the left or right
            // edge. Anything outside throws before any state changes.
            if(inputPivot > X_Max || inputPivot < X_Min)
            {
                throw new IndexOutOfRangeException("current pivot is out of boundary");
            }
            DrawCurrentPivot(inputPivot);
            // The pivot shows only on the next frame. OnDraw clears this flag, and a later
            // ordinary redraw rebuilds the buffer without the pivot line.
            IsCurrentPivotFlag = true;
            Invalidate();
        }
        #endregion

        #region view的路径绘制固定模块

        protected override void OnDraw(Canvas canvas)
        {
            // Three cases are checked in order. A pending pivot copies the buffer and adds the
            // pivot line. A pending whole-view update only copies the buffer. Otherwise the buffer
            // is rebuilt from the current tick lists and labels. If both flags are set, the pivot
            // branch wins and the whole-view flag stays set for the following frame.
            lock (invalidateLock)
            {
                base.OnDraw(canvas);
                if (IsCurrentPivotFlag)
                {
                    canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);
                    canvas.DrawPath(mCurrentPivotPath, mCurrentPivotPaint);
                    IsCurrentPivotFlag = false;
                }
                else if (IsInvalidateWholeViewFlag)
                {
                    canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);
                    this.IsInvalidateWholeViewFlag = false;
                }
                else
                {
                    #region 路径刷新
                    DrawBaseLine();
                    DrawMajorTick();
                    DrawMinorTick();
                    #endregion

                    #region 画布刷新
                    mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
                    mBackgroundCanvas.DrawPath(mBaseLinePath, mBaseLinePaint);
                    mBackgroundCanvas.DrawPath(mMajorPath, mMajorPaint);
                    mBackgroundCanvas.DrawPath(mMinorPath, mMinorPaint);
                    DrawNumText(mBackgroundCanvas);
                    #endregion

                    //画入双缓冲区
                    canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);
                }
            }
           
        }

        /// <summary>
        /// 重置基线路径
        /// </summary>
        private void DrawBaseLine()
        {
            mBaseLinePath.Reset();
            // The baseline runs along the bottom edge, at y equal to the view height, across the
            // full width.
            mBaseLinePath.MoveTo(0, mViewHeight);
            mBaseLinePath.LineTo(mViewWidth, mViewHeight);
        }

        /// <summary>
        /// 重置主刻度线路径
        /// </summary>
        private void DrawMajorTick()
        {
            mMajorPath.Reset();
            // Each TickRect becomes one separate segment; MoveTo starts a new contour so the
            // segments are not joined.
            foreach (TickRect tickRect in mMajorTickRectList)
            {
                mMajorPath.MoveTo(tickRect.X_Start, tickRect.Y_Start);
                mMajorPath.LineTo(tickRect.X_End, tickRect.Y_End);
            }
        }

        /// <summary>
        /// 重置次刻度线路径
        /// </summary>
        private void DrawMinorTick()
        {
            mMinorPath.Reset();
            foreach (TickRect tickRect in mMinorTickRectList)
            {
                mMinorPath.MoveTo(tickRect.X_Start, tickRect.Y_Start);
                mMinorPath.LineTo(tickRect.X_End, tickRect.Y_End);
            }
        }
        /// <summary>
        /// 重置当前时间线路径
        /// </summary>
        /// <param name="inputPivot"></param>
        private void DrawCurrentPivot(float inputPivot)
        {
            mCurrentPivotPath.Reset();
            // Linear map from value to pixel. Example: X_Min 0, X_Max 10, width 1000 and pivot 2.5
            // give (2.5 - 0) / 10 * 1000 + 0 = 250.
            float x = (inputPivot - this.X_Min) / (this.X_Max - this.X_Min) * (this.Pivot_X_Max - this.Pivot_X_Min) + this.Pivot_X_Min;
            // The line runs from 20% of the height down to the bottom edge.
            mCurrentPivotPath.MoveTo(x, Pivot_Y_Min);
            mCurrentPivotPath.LineTo(x, Pivot_Y_Max);
        }

        /// <summary>
        /// 绘制主刻度数字
        /// </summary>
        /// <param name="canvas"></param>
        private void DrawNumText(Canvas canvas)
        {
            if (this.mMajorNumRectList.Count != this.mMajorNumList.Count)
            {
                throw new Exception(" Num in Major Tick NOT Match!");
            }
            for (int i = 0; i < this.mMajorNumList.Count; i++)
            {
                string numStr = StringConverter.DoFormat2Dig(mMajorNumList[i]);
                // The first label is left-aligned and the last right-aligned inside their boxes so
                // neither is cut off at the view edges; the rest are centered on their tick. Each
                // value gets the suffix S.
                if(i == 0)
                {
                    DrawRectText(numStr+"S", canvas, mMajorNumRectList[i], EvrelixTextAlign.Left);
                }else if(i == mMajorNumList.Count - 1)
                {
                    DrawRectText(numStr + "S", canvas, mMajorNumRectList[i], EvrelixTextAlign.Right);
                }
                else
                {
                    DrawRectText(numStr + "S", canvas, mMajorNumRectList[i], EvrelixTextAlign.Center);
                }
            }
        }

        /// <summary>
        /// 将给定文本按对齐方式绘制到画布的给定矩形中
        /// </summary>
        /// <param name="text">绘制文本</param>
        /// <param name="canvas">画布</param>
        /// <param name="r">矩形</param>
        /// <param name="align">对齐方式</param>
        void DrawRectText(string text, Canvas canvas, Rect r, EvrelixTextAlign align)
        {
            // A new paint with size 30 is built on each call. With the default left alignment, the
            // x passed to DrawText is where the text starts, so right and center alignment
            // subtract the measured width.
            Paint paint = new Paint();
            paint.TextSize = 30;
            paint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Text_Blue);
            float width = paint.MeasureText(text);
            if (align == EvrelixTextAlign.Left)
            {
                // The baseline sits 15 pixels below the box center, half the text size. Center
                // example: a box from 0 to 100 and a text width of 40 start the text at 50 - 20 =
                // 30.
                canvas.DrawText(text, r.Left, r.ExactCenterY() + 15, paint);
            }
            else if (align == EvrelixTextAlign.Right)
            {
                canvas.DrawText(text, r.Right - width, r.ExactCenterY() + 15, paint);
            }
            else
            {
               canvas.DrawText(text, r.ExactCenterX() - width / 2, r.ExactCenterY() + 15, paint);
            }
        }

        #endregion

        /// <summary>
        /// 根据当前窗口重置数字等分点
        /// </summary>
        /// <param name="x_min"></param>
        /// <param name="x_max"></param>
        private void ChangeNumberDisplayList(float x_min,float x_max)
        {
            this.X_Max = x_max;
            this.X_Min = x_min;
            // Resetting the zoom anchor to the new minimum keeps later gestures starting from the
            // left edge.
            this.X_Current = x_min;
            this.X_Range = x_max - x_min;
            // Both ends are included. Example: 0 to 20 with 5 majors gives a gap of 20 / 4 = 5 and
            // the labels 0, 5, 10, 15, 20.
            float x_gap = ((x_max - x_min) / (Tick_Major_Count - 1));
            mMajorNumList.Clear();
            for (int i = 0; i < Tick_Major_Count; i++)
            {
                mMajorNumList.Add(x_min + i * x_gap);
            }
        }

        #region 手势监听
        public override bool OnTouchEvent(MotionEvent e)
        {
            // Every event goes to both detectors, so a tap and a pinch can be recognized from the
            // same stream. Returning true keeps the view receiving the rest of each gesture.
            mSimpleGestureDetector.OnTouchEvent(e);
            mScaleGestureDetector.OnTouchEvent(e);
            return true;
        }
        #endregion

        #region 手势触发 以及View全局坐标参数的初始化Init
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            System.Console.WriteLine("XAxisView OnSizeChanged width:{0},height:{1}!!!!!!!!!!!!!!!!!!!!!!", w, h);
            // Pixel bands, example height 100: labels 10 to 40, pivot 20 to 100, major ticks 50 to
            // 100, minor ticks 75 to 100. All of them span the full width.
            this.mViewHeight = h;
            this.mViewWidth = w;
            
            //数字显示坐标初始化
            Num_Major_X_Max = mViewWidth;
            Num_Major_X_Min = 0;
            Num_Major_Y_Max = mViewHeight * 0.4f;
            Num_Major_Y_Min = mViewHeight * 0.1f;
            //主刻度线坐标初始化
            Tick_Major_X_Max = mViewWidth;
            Tick_Major_X_Min = 0;
            Tick_Major_Y_Max = mViewHeight;
            // Integer division, so an odd height rounds the tick top down.
            Tick_Major_Y_Min = mViewHeight/2;
            //次刻度线坐标初始化
            Tick_Minor_X_Max = mViewWidth;
            Tick_Minor_X_Min = 0;
            Tick_Minor_Y_Max = mViewHeight;
            Tick_Minor_Y_Min = mViewHeight*3/4;
            //时间线坐标初始化
            Pivot_X_Max = mViewWidth;
            Pivot_X_Min = 0;
            Pivot_Y_Max = mViewHeight;
            Pivot_Y_Min = mViewHeight * 0.2f;

            // Rebuilds tick segments, label boxes and the buffer bitmap for the new size.
            PreparePathRect();
        }
        /// <summary>
        /// 计算每个坐上的横坐标和纵坐标
        /// </summary>
        private void PreparePathRect()
        {
            // New lists replace the old ones rather than being cleared, so the layout matches the
            // current size and counts.
            this.mMajorTickRectList = new List<TickRect>();
            this.mMinorTickRectList = new List<TickRect>();
            this.mMajorNumRectList = new List<Rect>();
            //计算刻度
            Tick_Major_Gap = ((this.Tick_Major_X_Max - this.Tick_Major_X_Min) / (this.Tick_Major_Count - 1));
            Tick_Minor_Gap = this.Tick_Major_Gap / this.Tick_Minor_Per_Major_Count;
            // The old bitmap is recycled before the new one is made, so its pixel memory is freed
            // at once instead of waiting for collection.
            if(mBackgroundBitmap != null)
            {
                mBackgroundBitmap.Recycle();mBackgroundBitmap = null;
            }
            //绘制
            mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth,mViewHeight, Bitmap.Config.Argb8888);
            mBackgroundCanvas = new Canvas(mBackgroundBitmap);

            for (int i = 0; i < Tick_Major_Count; i++)
            {
                //计算主刻度份点 以及仅仅需要主刻度份点的数字方块
                float x_point = i * Tick_Major_Gap + Tick_Major_X_Min;
                TickRect tickRectMajor = new TickRect(x_point, Tick_Major_Y_Max, x_point, Tick_Major_Y_Min);
                mMajorTickRectList.Add(tickRectMajor);
                Rect rectNum;
                // Minor ticks fill only the gaps after each major except the last. j starts at 1
                // to skip the major position, so 5 majors with 5 per gap give 4 gaps of 4 ticks,
                // 16 in all.
                if (i != Tick_Major_Count - 1)
                {
                    //主刻度分割点之间，每个次刻度分割点
                    for (int j = 1; j < Tick_Minor_Per_Major_Count; j++)
                    {
                        float x_point_2 = x_point + j * Tick_Minor_Gap;
                        TickRect tickRectMinor = new TickRect(x_point_2, Tick_Minor_Y_Max, x_point_2, Tick_Minor_Y_Min);
                        this.mMinorTickRectList.Add(tickRectMinor);
                    }
                }
                //对于第一个和最后一个单独处理
                if (i == 0)
                {
                    // Label boxes are two minor gaps wide. The first extends right of its tick,
                    // the last extends left, and inner boxes center on their tick. With a minor
                    // gap of 50, the first box spans 0 to 100 and a middle tick at 250 gets 200 to
                    // 300.
                    rectNum = new Rect((int)x_point, (int)Num_Major_Y_Min, (int)(x_point + 2 * Tick_Minor_Gap), (int)Num_Major_Y_Max);
                }else if(i == Tick_Major_Count - 1)
                {
                    rectNum = new Rect((int)(x_point - 2 * Tick_Minor_Gap), (int)Num_Major_Y_Min, (int)x_point, (int)Num_Major_Y_Max);
                }
                else
                {
                    rectNum = new Rect((int)(x_point - Tick_Minor_Gap), (int)Num_Major_Y_Min, (int)(x_point + Tick_Minor_Gap), (int)Num_Major_Y_Max);
                }
                mMajorNumRectList.Add(rectNum);
            }
        }


        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Recreates the buffer only when a detach has recycled it and the size from an earlier
            // OnSizeChanged is still stored.
            if (mBackgroundBitmap == null && mViewWidth > 0 && mViewHeight > 0)
            {
                lock (invalidateLock)
                {
                    PreparePathRect();
                    // Clearing both flags makes the next OnDraw take the rebuild branch and paint
                    // the new, empty bitmap.
                    IsInvalidateWholeViewFlag = false;
                    IsCurrentPivotFlag = false;
                }
            }
        }

        protected override void OnDetachedFromWindow()
        {
            // After this the bitmap is gone. Drawing again depends on OnAttachedToWindow or
            // OnSizeChanged creating a new one.
            if (mBackgroundBitmap != null)
            {
                this.mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }
            base.OnDetachedFromWindow();
        }

        public void Reset()
        {
            // Restores the global default range. InitView recreates detectors, paints and empty
            // lists, PreparePathRect rebuilds the layout those lists lost, and only then can
            // InvalidateAxisArea draw the labels. A known view size is needed, because
            // PreparePathRect creates a bitmap of that size.
            this.InitView(GlobalPlotDataBase.Instance.X_TimeLine_Min, GlobalPlotDataBase.Instance.X_TimeLine_Max);

            this.PreparePathRect();
            this.InvalidateAxisArea(GlobalPlotDataBase.Instance.X_TimeLine_Min, GlobalPlotDataBase.Instance.X_TimeLine_Max);
        }
        /// <summary>
        /// 重置时间轴坐标
        /// </summary>
        public void DoubleTapHandle()
        {
            // Replacing X_Range also changes the base for later zoom gestures until the next
            // ChangeNumberDisplayList.
            X_Range = GlobalPlotDataBase.Instance.X_TimeLine_Range;
            //统一起点
            float min = this.X_Current;
            //计算最大值
            //不放缩
            float max = min + X_Range;

            // The view itself is not redrawn here. The new min and max are only reported through
            // AxisChangeEvent, with zero scale and DoubleTap mode.
            AxisChangeEvent?.Invoke(this, new OnAxisChangeEventArgs(min, max, 0f, 0f, 0f, 0f, 0f
                , GestureOrientation.None, GestureMode.DoubleTap));
        }

        public void OnChangeScale(float accumulatedScale, float currentscale , GestureOrientation orientation , GestureMode mode)
        {
            // Only horizontal gestures change this axis; other orientations are ignored.
            if (orientation == GestureOrientation.Horizontal)
            {
                //根据缩放大小计算数据范围
                float range = (this.X_Range / currentscale);
                //最大范围限制
                range = range > GlobalPlotDataBase.Instance.X_TimeLine_Range_Max ? GlobalPlotDataBase.Instance.X_TimeLine_Range_Max : range;
                //最小范围限制
                range = range < GlobalPlotDataBase.Instance.X_TimeLine_Range_Min ? GlobalPlotDataBase.Instance.X_TimeLine_Range_Min : range;
                //统一起点
                float min = this.X_Current;
                //计算最大值
                float max = min + range;

                // The scale applies to X_Range as last set and does not accumulate, because
                // X_Range is not updated here. Example: range 20 and scale 2 give 10; if the
                // global minimum range were 15, it becomes 15. The lower clamp is applied last, so
                // it wins if the two limits cross. The left edge stays at X_Current.
                AxisChangeEvent?.Invoke(this, new OnAxisChangeEventArgs(min, max, 0f, 0f, 0f, 0f,currentscale
                    , GestureOrientation.Horizontal,GestureMode.Zoom));
            }
            else
            {
               
            }
        }

        /// <summary>
        /// Same computation as OnChangeScale, reported once more at the end of the pinch with the
        /// last scale factor.
        /// </summary>
        public void OnScaleEnd(float accumulatedScale, float currentscale , GestureOrientation orientation, GestureMode mode)
        {
            if (orientation == GestureOrientation.Horizontal)
            {
                System.Console.WriteLine("Scale in X-Axis :{0}", currentscale);
                //根据缩放大小计算数据范围
                float range = (this.X_Range / currentscale);
                //最大范围限制
                range = range > GlobalPlotDataBase.Instance.X_TimeLine_Range_Max ? GlobalPlotDataBase.Instance.X_TimeLine_Range_Max : range;
                //最小范围限制
                range = range < GlobalPlotDataBase.Instance.X_TimeLine_Range_Min ? GlobalPlotDataBase.Instance.X_TimeLine_Range_Min : range;
                //统一起点
                float min = this.X_Current;
                //计算最大值
                float max = min + range;

                AxisChangeEvent?.Invoke(this, new OnAxisChangeEventArgs(min, max, 0f, 0f, 0f, 0f, currentscale
                    , GestureOrientation.Horizontal, GestureMode.Zoom));
            }
            else
            {
                
            }
        }

        /// <summary>
        /// Nothing is prepared when a pinch starts; each step works from X_Range directly.
        /// </summary>
        public void OnScaleBegin()
        {
            
        }
        #endregion
    }
    #region 辅助路径RECT
    /// <summary>
    /// One straight tick segment in pixels, from a start point to an end point. PreparePathRect
    /// builds major and minor ticks as vertical segments that start at the bottom edge.
    /// </summary>
    class TickRect
    {
        public float X_Start;
        public float Y_Start;
        public float X_End;
        public float Y_End;
        public TickRect(float x_start, float y_start, float x_end, float y_end)
        {
            this.X_Start = x_start;
            this.Y_Start = y_start;
            this.X_End = x_end;
            this.Y_End = y_end;
        }
    }
    #endregion
}
