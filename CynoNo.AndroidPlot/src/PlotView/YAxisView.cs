/*
 * Draws a vertical value axis: a baseline at the right edge, major and minor ticks, and a numeric
 * label beside each major, all rendered into an offscreen bitmap that OnDraw copies to the screen.
 * OnSizeChanged derives the label and tick regions from the view size, and InitPathRect builds the
 * base tick layout, label rects and bitmap, so both must run before InvalidateAxisArea or Reset.
 * UpdateYAxisView routes gesture events: a drag shifts the ticks by dy with wraparound, while zoom
 * and reset redraw the base layout with a new value range.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Model;
using Android.Graphics;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Events;

namespace CynoNo.AndroidPlot.PlotView
{
    public class YAxisView : View
    {
        /// <summary>
        /// Offscreen layer that holds the baseline, ticks and labels; InitPathRect sizes it to the
        /// view, and it is recycled on detach.
        /// </summary>
        private Canvas
            mBackgroundCanvas;
        private Bitmap
            mBackgroundBitmap;
        private Context
            mContext;
        readonly object
            invalidateLock = new object();

        private PlotModel
            mPlotModel;

        /// <summary>
        /// Y_Max and Y_Min are set only by the constructors. Gesture ranges go to
        /// mDisplayRectBuffer instead, so InitPathRect and Reset start again from this initial
        /// range.
        /// </summary>
        float
            Y_Max,
            Y_Min,
            X_Current;
        int
            mViewHeight,
            mViewWidth;

        private Paint
            mBaseLinePaint,
            mMajorPaint,
            mMinorPaint,
            mCurrentPivotPaint,
            mTextPaint;
        private Path
            mBaseLinePath,
            mMajorPath,
            mMinorPath,
            mCurrentPivotPath;
        
        private bool 
            IsInvalidateWholeViewFlag,
            IsCurrentPivotFlag;

        /// <summary>
        /// Computed in OnSizeChanged from the view size. Labels use the left 60% of the width,
        /// major ticks run from 70% of the width to the right edge, and minor ticks from 85%; all
        /// span the full height.
        /// </summary>
        float
            Num_Major_X_Max,
            Num_Major_X_Min,
            Num_Major_Y_Max,
            Num_Major_Y_Min,
            Tick_Major_X_Max,
            Tick_Major_X_Min,
            Tick_Major_Y_Max,
            Tick_Major_Y_Min,
            Tick_Minor_X_Max,
            Tick_Minor_X_Min,
            Tick_Minor_Y_Max,
            Tick_Minor_Y_Min,
            Pivot_X_Max,
            Pivot_X_Min,
            Pivot_Y_Max,
            Pivot_Y_Min;

        /// <summary>
        /// The minor count divides each major interval into 5 parts, which gives four minor ticks
        /// between neighbouring majors.
        /// </summary>
        int
            Tick_Major_Count,
            Tick_Minor_Per_Major_Count;
        float
            Tick_Major_Gap,
            Tick_Minor_Gap;

        /// <summary>
        /// The base lists hold the layout built by InitPathRect, and the _New_ lists hold the
        /// drag-shifted copy. An empty _New_ list means no shift is active, which DrawMajorTick and
        /// DrawMinorTick rely on.
        /// </summary>
        private List<TickRect>
            mMajorTickRectList,
            mMinorTickRectList,
            mMajor_New_TickRectList,
            mMinor_New_TickRectList
            ;

        /// <summary>
        /// Maps major tick positions to label rects and values for the current range; null until
        /// the first OnSizeChanged.
        /// </summary>
        private NumberDisplayRectBuffer
            mDisplayRectBuffer;

        /// <summary>
        /// This constructor leaves mPlotModel null, so DrawNumText draws its labels without a unit.
        /// </summary>
        public YAxisView(Context context, float y_max, float y_min):base(context)
        {
            mContext = context;
            Y_Max = y_max;
            Y_Min = y_min;
            InitView();
        }

        public YAxisView(Context context, float y_max, float y_min, PlotModel inputModel)
            : base(context)
        {
            mContext = context;
            Y_Max = y_max;
            Y_Min = y_min;
            mPlotModel = inputModel;
            InitView();
        }

        /// <summary>
        /// Builds the paints, paths and empty tick lists. Reset calls this again, which replaces
        /// the lists with new empty ones before InitPathRect refills them.
        /// </summary>
        private void InitView()
        {
            mBaseLinePaint = new Paint();
            mBaseLinePaint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Blue);
            mBaseLinePaint.StrokeWidth = 5;
            mBaseLinePaint.SetStyle(Paint.Style.Stroke);

            mMajorPaint = new Paint();
            mMajorPaint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Blue);
            mMajorPaint.StrokeWidth = 5;
            mMajorPaint.SetStyle(Paint.Style.Stroke);

            mMinorPaint = new Paint();
            mMinorPaint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Blue);
            mMinorPaint.StrokeWidth = 4;
            mMinorPaint.SetStyle(Paint.Style.Stroke);

            mCurrentPivotPaint = new Paint();
            mCurrentPivotPaint.Color = Color.OrangeRed;
            mCurrentPivotPaint.StrokeWidth = 3;
            mCurrentPivotPaint.SetStyle(Paint.Style.Stroke);

            mTextPaint = new Paint();
            mTextPaint.TextSize = 30;
            mTextPaint.TextAlign = Paint.Align.Center;
            mTextPaint.SetStyle(Paint.Style.Fill);
            mTextPaint.Color = Resources.GetColor(Resource.Color.EW4_Axis_Text_Blue);

            mBaseLinePath = new Path();
            mMajorPath = new Path();
            mMinorPath = new Path();
            mCurrentPivotPath = new Path();

            mMajorTickRectList = new List<TickRect>();
            mMinorTickRectList = new List<TickRect>();
            mMajor_New_TickRectList = new List<TickRect>();
            mMinor_New_TickRectList = new List<TickRect>();
        }

        /// <summary>
        /// GestureMode.None leaves the axis as drawn. Drag shifts the ticks vertically by e.Dy, and
        /// Zoom and Reset both redraw the unshifted layout with the new range.
        /// </summary>
        public void UpdateYAxisView(OnAxisChangeEventArgs e)
        {
            if(e.Mode == GestureMode.None)
            {
                
            }
            else if (e.Mode == GestureMode.Drag)
            {
                InvalidateAxisArea(e.Ymax, e.Ymin, e.Dx, e.Dy, e.Orientation);
                
            }
            else if (e.Mode == GestureMode.Zoom)
            {
                InvalidateAxisArea(e.Ymax, e.Ymin);
                
            }
            else if (e.Mode == GestureMode.Reset)
            {
                InvalidateAxisArea(e.Ymax, e.Ymin);
            }
        }

        private void ResetRectPath(float y_max, float y_min)
        {
            // Clearing the shifted lists makes later plain redraws fall back to the base layout
            // too. Both paths are then rebuilt, with one label per base major for the new range.
            mMajor_New_TickRectList.Clear();
            mMinor_New_TickRectList.Clear();
            mDisplayRectBuffer.Clear();
            mDisplayRectBuffer.SetDataRange(y_max, y_min);

            mMajorPath.Reset();
            foreach (var tick in mMajorTickRectList)
            {
                mMajorPath.MoveTo(tick.X_Start, tick.Y_Start);
                mMajorPath.LineTo(tick.X_End, tick.Y_End);
                mDisplayRectBuffer.AddRectByPivot(tick.Y_Start);
            }
            mMinorPath.Reset();
            foreach (var tick in mMinorTickRectList)
            {
                mMinorPath.MoveTo(tick.X_Start, tick.Y_Start);
                mMinorPath.LineTo(tick.X_End, tick.Y_End);
            }
        }

        private void SetPathRect(float y_max, float y_min, float dy, GestureOrientation orientation)
        {
            // Shifts are applied to the base tick lists, not to the last shifted ones, so dy acts
            // as an offset from the InitPathRect layout and successive calls do not add up.
            mMajor_New_TickRectList.Clear();
            mMinor_New_TickRectList.Clear();
            mDisplayRectBuffer.Clear();
            mDisplayRectBuffer.SetDataRange(y_max, y_min);

            // Example: height 600, major gap 120, major at 480, dy 300 gives 780 % 720 = 60, so the
            // tick wraps to the top. Majors wrap over the height plus one gap, so the top and bottom
            // majors never share a position; minors wrap over the height.
            float majorWrap = Tick_Major_Y_Max - Tick_Major_Y_Min + Tick_Major_Gap;
            if (dy > 0)
            {
                foreach (var tick in mMajorTickRectList)
                {
                    mMajor_New_TickRectList.Add(new TickRect(tick.X_Start, (tick.Y_Start + dy) % majorWrap, tick.X_End, (tick.Y_End + dy) % majorWrap));
                }

                foreach (var tick in mMinorTickRectList)
                {
                    mMinor_New_TickRectList.Add(new TickRect(tick.X_Start, (tick.Y_Start + dy) % (Tick_Major_Y_Max - Tick_Major_Y_Min), tick.X_End, (tick.Y_End + dy) % (Tick_Major_Y_Max - Tick_Major_Y_Min)));
                }
            }
            else
            {
                foreach (var tick in mMajorTickRectList)
                {
                    float temp = 0;
                    // C# % keeps the sign of the dividend, so a negative sum is raised by the
                    // height plus one gap and wrapped again. Major 120 with dy -250 and gap 120
                    // gives (-130 % 720 + 720) % 720 = 590.
                    if (tick.Y_Start + dy < Tick_Major_Y_Min)
                    {
                        temp = ((tick.Y_Start + dy) % majorWrap + majorWrap) % majorWrap;
                    }
                    else
                    {
                        temp = (tick.Y_Start + dy) % majorWrap;
                    }
                    mMajor_New_TickRectList.Add(new TickRect(tick.X_Start, temp, tick.X_End, temp));
                }

                foreach (var tick in mMinorTickRectList)
                {
                    float temp = 0;
                    // Wraps over the minor bounds alone; OnSizeChanged sets these equal to the
                    // major ones.
                    if (tick.Y_Start + dy < Tick_Minor_Y_Min)
                    {
                        // The height is added once instead of wrapping a second time: minor 40
                        // with dy -100 on height 600 gives -60 % 600 + 600 = 540.
                        temp = (tick.Y_Start + dy) % (Tick_Minor_Y_Max - Tick_Minor_Y_Min) + Tick_Minor_Y_Max;
                    }
                    else
                    {
                        temp = (tick.Y_Start + dy) % (Tick_Minor_Y_Max - Tick_Minor_Y_Min);
                    }
                    mMinor_New_TickRectList.Add(new TickRect(tick.X_Start, temp, tick.X_End, temp));
                }
            }


            // Paths are rebuilt from the shifted lists, and labels are added again here because
            // mDisplayRectBuffer was cleared at the top.
            mMajorPath.Reset();
            foreach (var tick in mMajor_New_TickRectList)
            {
                mMajorPath.MoveTo(tick.X_Start, tick.Y_Start);
                mMajorPath.LineTo(tick.X_End, tick.Y_End);
                // Labels follow the shifted major ticks, one per major on the axis; the one
                // wrapped into the extra gap below the bottom edge gets none.
                if (tick.Y_Start <= Tick_Major_Y_Max)
                {
                    mDisplayRectBuffer.AddRectByPivot(tick.Y_Start);
                }
            }
            mMinorPath.Reset();
            foreach (var tick in mMinor_New_TickRectList)
            {
                mMinorPath.MoveTo(tick.X_Start, tick.Y_Start);
                mMinorPath.LineTo(tick.X_End, tick.Y_End);
            }
        }

        /// <summary>
        /// Draws into the bitmap right away rather than in OnDraw, then sets
        /// IsInvalidateWholeViewFlag so the next OnDraw only copies it. OnSizeChanged must already
        /// have created the bitmap and the label buffer.
        /// </summary>
        public void InvalidateAxisArea(float y_max, float y_min)
        {
            mDisplayRectBuffer.SetDataRange(y_max, y_min);
            DrawBaseLine();
            ResetRectPath(y_max, y_min);

            // PorterDuff Clear sets every pixel to transparent, so the previous frame's ticks and
            // labels do not remain under the new ones.
            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
            mBackgroundCanvas.DrawPath(mBaseLinePath, mBaseLinePaint);
            mBackgroundCanvas.DrawPath(mMajorPath, mMajorPaint);
            mBackgroundCanvas.DrawPath(mMinorPath, mMinorPaint);
            DrawNumText(mBackgroundCanvas);
            IsInvalidateWholeViewFlag = true;
            Invalidate();
        }

        public void InvalidateAxisArea(float y_max, float y_min, float dx, float dy, GestureOrientation orientation)
        {
            // Same sequence as the two-argument overload, but tick positions come from
            // SetPathRect's shifted layout.
            mDisplayRectBuffer.SetDataRange(y_max, y_min);
            DrawBaseLine();
            SetPathRect(y_max, y_min, dy, orientation);

            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
            mBackgroundCanvas.DrawPath(mBaseLinePath, mBaseLinePaint);
            mBackgroundCanvas.DrawPath(mMajorPath, mMajorPaint);
            mBackgroundCanvas.DrawPath(mMinorPath, mMinorPaint);
            DrawNumText(mBackgroundCanvas);
            IsInvalidateWholeViewFlag = true;
            Invalidate();
        }

        /// <summary>
        /// Draws the pivot overlay, or copies a bitmap prepared by InvalidateAxisArea. Any other
        /// redraw rebuilds the ticks from the last shifted tick lists, or the base ones when none.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            lock(invalidateLock)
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
                    IsInvalidateWholeViewFlag = false;
                }
                else
                {
                    // Plain redraw: the paths come from the current tick lists, but the labels
                    // come from whatever mDisplayRectBuffer last held.
                    DrawBaseLine();
                    DrawMajorTick();
                    DrawMinorTick();

                    mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
                    mBackgroundCanvas.DrawPath(mBaseLinePath, mBaseLinePaint);
                    mBackgroundCanvas.DrawPath(mMajorPath, mMajorPaint);
                    mBackgroundCanvas.DrawPath(mMinorPath, mMinorPaint);
                    DrawNumText(mBackgroundCanvas);
                    canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);
                }
            }
        }

        private void DrawBaseLine()
        {
            mBaseLinePath.Reset();
            // The line runs along x = mViewWidth, and the stroke is centred on it, so only the
            // inner half of its width falls inside the view.
            mBaseLinePath.MoveTo((float)mViewWidth, 0);
            mBaseLinePath.LineTo((float)mViewWidth, (float)mViewHeight);
        }

        private void DrawMajorTick()
        {
            mMajorPath.Reset();
            foreach(var tick in mMajor_New_TickRectList.Count > 0 ? mMajor_New_TickRectList : mMajorTickRectList)
            {
                mMajorPath.MoveTo(tick.X_Start, tick.Y_Start);
                mMajorPath.LineTo(tick.X_End, tick.Y_End);
            }
        }
        private void DrawMinorTick()
        {
            mMinorPath.Reset();
            foreach (var tick in mMinor_New_TickRectList.Count > 0 ? mMinor_New_TickRectList : mMinorTickRectList)
            {
                mMinorPath.MoveTo(tick.X_Start, tick.Y_Start);
                mMinorPath.LineTo(tick.X_End, tick.Y_End);
            }
        }

        private void DrawNumText(Canvas canvas)
        {
            // NumList and RectList are read as parallel lists, so each number needs a rect at the
            // same index.
            List<Rect> rectlist = mDisplayRectBuffer.RectList;
            List<float> nums = mDisplayRectBuffer.NumList;
            for (int i = 0; i < nums.Count; i++)
            {
                string num = Utils.StringConverter.DoFormat2Dig(nums[i]);
                DrawRectText(num + mPlotModel?.ModelUnit, canvas, rectlist[i]);
            }
        }

        private void DrawRectText(string text, Canvas canvas, Rect r)
        {
            Paint p = new Paint();
            p.TextSize = 20;
            p.SetStyle(Paint.Style.Fill);
            p.Color = Resources.GetColor(Resource.Color.EW4_Axis_Text_Blue);

            float textlength = p.MeasureText(text);
            // Centres the text horizontally in the rect, with the baseline 10 px below its centre.
            // A 40 px wide label in a rect centred at (50, 100) is drawn from x 30 with its
            // baseline at 110.
            canvas.DrawText(text, r.ExactCenterX() - textlength / 2, r.ExactCenterY() + 10, p);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            mViewHeight = h;
            mViewWidth = w;
            Num_Major_X_Max = mViewWidth * 0.6f;
            Num_Major_X_Min = 0f;
            Num_Major_Y_Max = mViewHeight;
            Num_Major_Y_Min = 0f;

            Tick_Major_X_Max = mViewWidth;
            Tick_Major_X_Min = mViewWidth * 0.7f;
            Tick_Major_Y_Max = mViewHeight;
            Tick_Major_Y_Min = 0f;

            Tick_Minor_X_Max = mViewWidth;
            Tick_Minor_X_Min = mViewWidth * 0.85f;
            Tick_Minor_Y_Max = mViewHeight;
            Tick_Minor_Y_Min = 0f;

            Pivot_X_Max = mViewWidth;
            Pivot_X_Min = 0f;
            Pivot_Y_Max = mViewHeight;
            Pivot_Y_Min = mViewHeight * 0.2f;

            Tick_Minor_Per_Major_Count = 5;
            // Integer division gives one major per default grid gap, clamped to at least 3. A 600
            // px height with a gap of 150 gives 4 majors, and a 100 px height gives 0, which is
            // raised to 3.
            Tick_Major_Count = (int)(Tick_Major_Y_Max - Tick_Major_Y_Min) / PlotViewWrapperContainerConstraints.Y_GRID_DEFAULT_GAP;
            Tick_Major_Count = Tick_Major_Count < 3 ? 3 : Tick_Major_Count;
            
            InitPathRect();
        }

        private void InitPathRect()
        {
            // The label buffer is created with the label area and the constructor range; each
            // major pivot below adds one label rect.
            mDisplayRectBuffer = new NumberDisplayRectBuffer(Num_Major_X_Min, Num_Major_Y_Min, Num_Major_X_Max, Num_Major_Y_Max, Y_Max, Y_Min, GestureOrientation.Vertical);

            // Majors span the full height with Count - 1 intervals, so the first sits at the top
            // and the last at the bottom. A height of 600 with 4 majors gives a major gap of 200
            // and a minor gap of 40.
            Tick_Major_Gap = (Tick_Major_Y_Max - Tick_Major_Y_Min) / (Tick_Major_Count - 1);
            Tick_Minor_Gap = Tick_Major_Gap / Tick_Minor_Per_Major_Count;
            if(mBackgroundBitmap != null)
            {
                // The old bitmap is recycled before a new one is made at the new size, which frees
                // its pixel memory.
                mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }
            mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
            mBackgroundCanvas = new Canvas(mBackgroundBitmap);

            mMajorTickRectList.Clear();
            mMinorTickRectList.Clear();
            // Clearing the shifted lists drops any drag offset, so the axis restarts from the base
            // layout.
            mMajor_New_TickRectList.Clear();
            mMinor_New_TickRectList.Clear();
            for (int i = 0; i < Tick_Major_Count; i++)
            {
                float pivot = i * Tick_Major_Gap + Tick_Major_Y_Min;
                TickRect mTick = new TickRect(Tick_Major_X_Max, pivot, Tick_Major_X_Min, pivot);
                mMajorTickRectList.Add(mTick);
                mDisplayRectBuffer.AddRectByPivot(pivot);

                // No minors follow the last major, which sits on the bottom edge. With a gap of
                // 200, the minors after pivot 0 are at 40, 80, 120 and 160.
                if (i != (Tick_Major_Count - 1))
                {
                    for (int j = 1; j < Tick_Minor_Per_Major_Count; j++)
                    {
                        float minorpivot = pivot + j * Tick_Minor_Gap;
                        TickRect mTick_Minor = new TickRect(Tick_Minor_X_Max, minorpivot, Tick_Minor_X_Min, minorpivot);
                        mMinorTickRectList.Add(mTick_Minor);
                    }
                }
            }
        }
        /// <summary>
        /// After this the offscreen bitmap is gone. A new one is made on reattach at the last size,
        /// or by InitPathRect through a size change or Reset.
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

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Recreates the bitmap dropped on detach. Clearing IsInvalidateWholeViewFlag makes the
            // next OnDraw rebuild the ticks into it rather than copy a blank bitmap.
            if (mBackgroundBitmap == null && mViewWidth > 0 && mViewHeight > 0)
            {
                mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
                mBackgroundCanvas = new Canvas(mBackgroundBitmap);
                IsInvalidateWholeViewFlag = false;
            }
        }

        public void Reset()
        {
            // Rebuilds everything from the constructor range Y_Max and Y_Min, not the last gesture
            // range. It needs a prior size change, because InitPathRect sizes the bitmap from
            // mViewWidth and mViewHeight and Android rejects zero-sized bitmaps.
            InitView();
            InitPathRect();
            InvalidateAxisArea(Y_Max, Y_Min);
        }

        public void PrintPlotModelID()
        {
            // Prints the constructor range, since nothing else assigns Y_Max or Y_Min.
            System.Console.WriteLine("YAxisview Y_Max is{0}, Y_Min is {1}", Y_Max, Y_Min);
        }
    }
}
