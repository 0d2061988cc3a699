/*
 * Draws up to four line series as colored strokes on an off-screen bitmap that keeps earlier
 * segments, then copies that bitmap to the screen. Data values become pixels through a linear
 * transform built from the current X/Y window and the view size. OnSizeChanged sets up that
 * transform together with the bitmap. The array overload of UpdateData builds paths for each new
 * batch, continuing from the previous batch's last points, and slides the X window forward and
 * clears the bitmap once a batch reaches maxX. That overload, InvalidatePlot and OnDraw share
 * invalidateLock, so path building and drawing do not interleave.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;
using System;
using System.Collections.Generic;

namespace CynoNo.AndroidPlot.PlotView
{
    public class MyPlotView : View
    {
        /// <summary>
        /// UpdateAxis raises this with the new window and NaN for the remaining values.
        /// </summary>
        public event EventHandler<OnAxisChangeEventArgs> mOnAxisChangeEvent;
        /// <summary>
        /// OnSizeChanged raises this at its end with the new pixel size.
        /// </summary>
        public event EventHandler<OnAreaSizeChangeEventArgs> mOnLineAreaSizeChangeEvent;

        /// <summary>
        /// This off-screen target collects every drawn segment. It is created in OnSizeChanged and
        /// replaced on each size change, which drops what was drawn before.
        /// </summary>
        private Canvas mBackgroundCanvas;
        private Bitmap mBackgroundBitmap;

        int mDrawIndex = 0;

        readonly object invalidateLock = new object();
        private bool mIsDataOnly;

        private int mWidth, mHeight;
        /// <summary>
        /// Each series has one paint and one path: purple, green, blue and red for series 1 to 4.
        /// </summary>
        private Paint mLinePaint1, mLinePaint2, mLinePaint3, mLinePaint4;
        private Path mLinePath1, mLinePath2, mLinePath3, mLinePath4;
        private List<float> mPoints;
        /// <summary>
        /// These hold each series' last data point from the previous array batch and are used to
        /// join batches. A window slide sets them to NaN, so the next batch starts a new line.
        /// </summary>
        private DataPoint mLastPoint1, mLastPoint2, mLastPoint3, mLastPoint4;
        private float mOffsetY, mOffsetX;
        private float mScaleY, mScaleX;
        private float minX, maxX; 
        private float minY, maxY;
        /// <summary>
        /// A window slide keeps this width. For example, a batch ending at X 1000 with rangeX 1000
        /// moves the window to 1000..2000.
        /// </summary>
        private float rangeX;

        private float mCurrentX;


        public MyPlotView(Context context) : base(context)
        {
            InitView();
        }

        public MyPlotView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitView();
        }

        public MyPlotView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            InitView();
        }

        /// <summary>
        /// The default window is X 0..1000 and Y -1..1, and each path starts with a MoveTo at the
        /// origin.
        /// </summary>
        private void InitView()
        {
            mLastPoint1 = new DataPoint();
            mLastPoint2 = new DataPoint();
            mLastPoint3 = new DataPoint();
            mLastPoint4 = new DataPoint();
            mLinePaint1 = new Paint();
            mLinePaint1.Color = Color.Purple;
            mLinePaint1.StrokeWidth = 3;
            mLinePaint1.SetStyle(Paint.Style.Stroke);
            mLinePaint2 = new Paint();
            mLinePaint2.Color = Color.Green;
            mLinePaint2.StrokeWidth = 3;
            mLinePaint2.SetStyle(Paint.Style.Stroke);
            mLinePaint3 = new Paint();
            mLinePaint3.Color = Color.Blue;
            mLinePaint3.StrokeWidth = 3;
            mLinePaint3.SetStyle(Paint.Style.Stroke);
            mLinePaint4 = new Paint();
            mLinePaint4.Color = Color.Red;
            mLinePaint4.StrokeWidth = 3;
            mLinePaint4.SetStyle(Paint.Style.Stroke);
            mLinePath1 = new Path();
            mLinePath1.MoveTo(0, 0);
            mLinePath2 = new Path();
            mLinePath2.MoveTo(0, 0);
            mLinePath3 = new Path();
            mLinePath3.MoveTo(0, 0);
            mLinePath4 = new Path();
            mLinePath4.MoveTo(0, 0);
            
            mPoints = new List<float>();
            mPoints.Add(0);
            mPoints.Add(0);
            minX = 0;
            maxX = 1000f;
            minY = -1f;
            maxY = 1f;
            rangeX = 1000;

        }

        private void UpdateAxis()
        {
            setTransformMatrix();
            if (mOnAxisChangeEvent != null)
            {
                mOnAxisChangeEvent(this, new OnAxisChangeEventArgs(minX, maxX, minY, maxY, float.NaN, float.NaN, float.NaN, GestureOrientation.None, GestureMode.None));
            }
        }

        /// <summary>
        /// This maps minX to pixel 0 and maxX to mWidth. Y is flipped because the canvas grows
        /// downward: maxY goes to pixel 0 and minY to mHeight. For example, mWidth 1000 with X
        /// 0..1000 gives mScaleX 1 and mOffsetX 0. mHeight 200 with Y -1..1 gives mScaleY -100 and
        /// mOffsetY 100, so Y 0 lands at pixel 100. It must be rerun whenever the window or the
        /// size changes, as UpdateAxis and OnSizeChanged do.
        /// </summary>
        private void setTransformMatrix()
        {
            mScaleX = mWidth / (maxX - minX);
            mOffsetX = minX * mWidth / (minX - maxX);
            mScaleY = mHeight / (minY - maxY);
            mOffsetY = maxY * mHeight / (maxY - minY);
        }

        private float TransformPointX(float inputX)
        {
            return inputX * this.mScaleX + this.mOffsetX;
        }

        private float TransformPointY(float inputY)
        {
            return inputY * this.mScaleY + this.mOffsetY;
        }

        

        /// <summary>
        /// The bitmap is recreated at the new size and the transform recomputed. OnDraw relies on
        /// this having run at least once.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            mWidth = w;
            mHeight = h;

            System.Console.WriteLine("canvas width is {0},height is {1}",new object[] { mWidth, mHeight});
            mBackgroundBitmap = Bitmap.CreateBitmap(mWidth, mHeight, Bitmap.Config.Argb8888);
            mBackgroundCanvas = new Canvas(mBackgroundBitmap);

            this.setTransformMatrix();

            if (this.mOnLineAreaSizeChangeEvent != null)
            {
                this.mOnLineAreaSizeChangeEvent(this, new OnAreaSizeChangeEventArgs(this.mWidth, this.mHeight));
            }
            
        }

        /// <summary>
        /// Only the flag is set under the lock. Invalidate schedules OnDraw for later rather than
        /// drawing now.
        /// </summary>
        public void InvalidatePlot(bool dataOnlyFlag)
        {
            lock (this.invalidateLock)
            {
                this.mIsDataOnly = dataOnlyFlag;
            }
            Invalidate();
        }

        /// <summary>
        /// The current paths are stroked onto the bitmap, then the whole bitmap is copied, so
        /// segments from earlier batches stay visible until a window slide clears it. Drawing the
        /// same path onto the bitmap twice repaints the same pixels.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            lock (this.invalidateLock)
            {
                base.OnDraw(canvas);
                mDrawIndex++;

                mBackgroundCanvas.DrawPath(mLinePath1, mLinePaint1);
                mBackgroundCanvas.DrawPath(mLinePath2, mLinePaint2);
                mBackgroundCanvas.DrawPath(mLinePath3, mLinePaint3);
                mBackgroundCanvas.DrawPath(mLinePath4, mLinePaint4);
                canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);
            }
        }

        /// <summary>
        /// inputData1 must not be empty, and the other three arrays must have at least as many
        /// entries, because all four are read at inputData1's indices. The X of the last point in
        /// inputData1 decides whether the window slides. For example, with window 0..1000, a batch
        /// ending at X 1000 or more moves the window to start at that X.
        /// </summary>
        public void UpdateData(DataPoint[] inputData1, DataPoint[] inputData2, DataPoint[] inputData3, DataPoint[] inputData4)
        {
            lock (this.invalidateLock)
            {
                // Paint the pending segments onto the bitmap first, so a batch that was never
                // drawn is kept.
                if (mBackgroundCanvas != null)
                {
                    mBackgroundCanvas.DrawPath(mLinePath1, mLinePaint1);
                    mBackgroundCanvas.DrawPath(mLinePath2, mLinePaint2);
                    mBackgroundCanvas.DrawPath(mLinePath3, mLinePaint3);
                    mBackgroundCanvas.DrawPath(mLinePath4, mLinePaint4);
                }
                mLinePath1.Reset();
                mLinePath2.Reset();
                mLinePath3.Reset();
                mLinePath4.Reset();

                mCurrentX = inputData1[inputData1.Length - 1].X;
                if (mCurrentX >= maxX)
                {
                    minX = mCurrentX;
                    maxX = mCurrentX + rangeX;
                    mLastPoint1.SetNaN();
                    mLastPoint2.SetNaN();
                    mLastPoint3.SetNaN();
                    mLastPoint4.SetNaN();
                    UpdateAxis();
                    // Wiping the collected bitmap makes the new window start empty.
                    mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
                }

                float x, y, x2, y2, x3, y3, x4, y4;
                for (int i = 0; i < inputData1.Length; i++)
                {
                    x = TransformPointX(inputData1[i].X);
                    y = TransformPointY(inputData1[i].Y);
                    x2 = TransformPointX(inputData2[i].X);
                    y2 = TransformPointY(inputData2[i].Y);
                    x3 = TransformPointX(inputData3[i].X);
                    y3 = TransformPointY(inputData3[i].Y);
                    x4 = TransformPointX(inputData4[i].X);
                    y4 = TransformPointY(inputData4[i].Y);
                    // The first point either starts a fresh line or draws from the previous
                    // batch's last point, so the series stays continuous across batches. Only
                    // series 1's last point is tested, because all four are set and cleared
                    // together.
                    if (i == 0)
                    {
                        if (mLastPoint1.IsNaN())
                        {
                            mLinePath1.MoveTo(x, y);
                            mLinePath2.MoveTo(x2, y2);
                            mLinePath3.MoveTo(x3, y3);
                            mLinePath4.MoveTo(x4, y4);
                        }
                        else
                        {
                            mLinePath1.MoveTo(TransformPointX(mLastPoint1.X), TransformPointY(mLastPoint1.Y));
                            mLinePath2.MoveTo(TransformPointX(mLastPoint2.X), TransformPointY(mLastPoint2.Y));
                            mLinePath3.MoveTo(TransformPointX(mLastPoint3.X), TransformPointY(mLastPoint3.Y));
                            mLinePath4.MoveTo(TransformPointX(mLastPoint4.X), TransformPointY(mLastPoint4.Y));
                            mLinePath1.LineTo(x, y);
                            mLinePath2.LineTo(x2, y2);
                            mLinePath3.LineTo(x3, y3);
                            mLinePath4.LineTo(x4, y4);
                        }
                    }
                    else
                    {
                        mLinePath1.LineTo(x, y);
                        mLinePath2.LineTo(x2, y2);
                        mLinePath3.LineTo(x3, y3);
                        mLinePath4.LineTo(x4, y4);
                    }

                }
                // These are kept in data units, not pixels, and transformed again at the next
                // batch, so a slid window is taken into account.
                mLastPoint1.SetData(inputData1[inputData1.Length - 1]);
                mLastPoint2.SetData(inputData2[inputData2.Length - 1]);
                mLastPoint3.SetData(inputData3[inputData3.Length - 1]);
                mLastPoint4.SetData(inputData4[inputData4.Length - 1]);
            }
        }

        /// <summary>
        /// This appends one segment to series 1's path only, with the current transform and without
        /// taking the lock.
        /// </summary>
        public void UpdateData(DataPoint inputData)
        {
            float x = TransformPointX(inputData.X);
            float y = TransformPointY(inputData.Y);
            mLinePath1.LineTo(x, y);
        }

        /// <summary>
        /// Series 1's path is rebuilt from the whole buffer, starting a new line at its first
        /// element. Nothing is drawn to the bitmap here.
        /// </summary>
        public void UpdateData(DataPointPlotBuffer inputData)
        {
            mLinePath1.Reset();
            float x, y;
            for (int i = 0; i < inputData.Count; i++)
            {
                x = TransformPointX(inputData.GetElementAtIndex(i).X);
                y = TransformPointY(inputData.GetElementAtIndex(i).Y);
                if (i == 0)
                {
                    mLinePath1.MoveTo(x, y);
                }
                else
                {
                    mLinePath1.LineTo(x, y);
                }
            }
        }
        /// <summary>
        /// This does the same rebuild for all four series. inputData1's count drives the loop, so
        /// the other buffers need at least that many elements. The buffer overloads neither take
        /// the lock nor slide the window.
        /// </summary>
        public void UpdateData(DataPointPlotBuffer inputData1, DataPointPlotBuffer inputData2, DataPointPlotBuffer inputData3, DataPointPlotBuffer inputData4)
        {
            mLinePath1.Reset();
            mLinePath2.Reset();
            mLinePath3.Reset();
            mLinePath4.Reset();
            float x, y, x2, y2, x3, y3, x4, y4;
            for (int i = 0; i < inputData1.Count; i++)
            {
                x = TransformPointX(inputData1.GetElementAtIndex(i).X);
                y = TransformPointY(inputData1.GetElementAtIndex(i).Y);
                x2 = TransformPointX(inputData2.GetElementAtIndex(i).X);
                y2 = TransformPointY(inputData2.GetElementAtIndex(i).Y);
                x3 = TransformPointX(inputData3.GetElementAtIndex(i).X);
                y3 = TransformPointY(inputData3.GetElementAtIndex(i).Y);
                x4 = TransformPointX(inputData4.GetElementAtIndex(i).X);
                y4 = TransformPointY(inputData4.GetElementAtIndex(i).Y);
                if (i == 0)
                {
                    mLinePath1.MoveTo(x, y);
                    mLinePath2.MoveTo(x2, y2);
                    mLinePath3.MoveTo(x3, y3);
                    mLinePath4.MoveTo(x4, y4);
                }
                else
                {
                    mLinePath1.LineTo(x, y);
                    mLinePath2.LineTo(x2, y2);
                    mLinePath3.LineTo(x3, y3);
                    mLinePath4.LineTo(x4, y4);
                }
            }
        }
    }

}
