/*
 * Draws, for each data series of its PlotModel, the series tag and the parent model name centred
 * in that series' own cell, with cells side by side in Horizontal orientation or stacked in
 * Vertical. OnSizeChanged records the size, rebuilds the list of title rectangles, reallocates a
 * backing bitmap and raises OnAreaSizeChangeEvent. OnDraw copies the bitmap to the screen and then
 * draws the text, pairing each series with a rectangle by enumeration order. The bitmap is
 * recycled on detach and recreated on attach once a size is known.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;

namespace CynoNo.AndroidPlot.PlotView
{
    public class BarTitleView : View, IPlotView
    {
        private Canvas mBackgroundCanvas;
        private Bitmap mBackgroundBitmap;
        private PlotModel mPlotModel;
        private Context mContext;
        /// <summary>
        /// OnDraw holds this lock while it reads the model and the rectangle list.
        /// </summary>
        private readonly object invalidateLock = new object();
        /// <summary>
        /// Setting the model rebuilds the title rectangles at the current size; they are also
        /// rebuilt on size change.
        /// </summary>
        public PlotModel ActualModel { get => mPlotModel;
            // With no size yet, both sizes are 0, so every rectangle collapses to the origin until
            // OnSizeChanged rebuilds the list.
            set {
                mPlotModel = value;
                InitView();
                if (mPlotModel != null)
                {
                    InitTitleRectList();
                }
                
            }
        }
        private DisplayOrientation mDisplayOrientation;
        
        /// <summary>
        /// Both stay 0 until the first OnSizeChanged.
        /// </summary>
        private int mViewWidth;
        private int mViewHeight;

        /* Final Screen-Plotter conversion factors, Important!*/
        private float X_Screen_Min;
        /// <summary>
        /// Screen bounds are always the full view (0..width, 0..height); InitTitleRectList adds the
        /// minima as offsets.
        /// </summary>
        private float X_Screen_Max;
        private float Y_Screen_Min;
        private float Y_Screen_Max;
        private float X_Range;
        private float Y_Range;

        /* Touch Events related Variables*/
        public event EventHandler<OnAxisChangeEventArgs> OnAxisChangeEvent;
        public event EventHandler<OnAreaSizeChangeEventArgs> OnAreaSizeChangeEvent;

        private float lastTouchX = 0f;
        private float lastTouchY = 0f;
        private int activePointer = INVALID_POINTER_ID;
        private static int INVALID_POINTER_ID = -1;
        private readonly int EVENT_IDLE = 0;
        private readonly int EVENT_DRAG = 1;
        private readonly int EVENT_ZOOM = 2;
        private int EVENT_STATE = -1;
        private readonly float MINIMUM_DISTANCE = 10.0f;

        /* For Bar Title rect */
        private List<Rect> mTitleRectList;

        /* Used for one finger up-down event */
        private float Y_MAX_Before_Touch;
        private float Y_MIN_Before_Touch;
        private float Y_MID_Before_Touch;

        public BarTitleView(Context context, PlotModel inputPlotModel, DisplayOrientation orientation) : base(context)
        {
            mPlotModel = inputPlotModel;
            mContext = context;
            mDisplayOrientation = orientation;
            Console.WriteLine("BarTitleView Init");
            InitView();
        }

        private void InitView()
        {
            
        }

        public void Reset()
        {
            InitView();
            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
        }

        public void InvalidateBarTitleArea()
        {
            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
            Invalidate();
        }

        /// <summary>
        /// Example, Horizontal: width 400 with 2 series gives itemWidth 200; series 0 gets x
        /// 50..150 and series 1 gets x 250..350, and both get y from 25% to 75% of the height.
        /// </summary>
        private void InitTitleRectList()
        {
            mTitleRectList = new List<Rect>();

            int tmpSeriesNum = mPlotModel.SeriesDictionary.Values.Count;

            int itemWidth = 0;
            int itemHeight = 0;
            // With no series, the cell size is the whole view, but the loop below adds no
            // rectangles.
            if (tmpSeriesNum==0)
            {
                itemWidth = mViewWidth;
                itemHeight = mViewHeight;
            }
            else
            {
                // Integer division drops the remainder, so a few pixels at the right or bottom
                // edge may stay unused.
                itemWidth = (int)(mViewWidth / tmpSeriesNum);
                itemHeight = (int)(mViewHeight / tmpSeriesNum);
            }
            

            int index = 0;
            foreach(IPlotDataSeries ds in mPlotModel.SeriesDictionary.Values)
            {
                if (mDisplayOrientation == DisplayOrientation.Horizontal)
                {
                    // Each rectangle is the middle half of its cell across and the middle half of
                    // the view's height.
                    int rect_x_left = (int)(index * itemWidth + itemWidth*0.25) + (int)X_Screen_Min;
                    int rect_y_top = (int)(mViewHeight * 0.25 + Y_Screen_Min);
                    int rect_x_right = (int)(index * itemWidth + itemWidth * 0.75) + (int)X_Screen_Min;
                    int rect_y_bot = (int)(mViewHeight * 0.75 + Y_Screen_Min);
                    mTitleRectList.Add(new Rect(
                        rect_x_left,
                        rect_y_top,
                        rect_x_right,
                        rect_y_bot
                        ));
                }
                else if (mDisplayOrientation == DisplayOrientation.Vertical)
                {
                    // Vertical stacking mirrors the horizontal case: the middle half of the width,
                    // and the middle half of each cell's height.
                    int rect_x_left = (int)(mViewWidth * 0.25 + X_Screen_Min);
                    int rect_y_top = (int)(index * itemHeight + itemHeight * 0.25 + Y_Screen_Min);
                    int rect_x_right = (int)(mViewWidth * 0.75 + X_Screen_Min);
                    int rect_y_bot = (int)(index * itemHeight + itemHeight * 0.75 + Y_Screen_Min);
                    mTitleRectList.Add(new Rect(
                        rect_x_left,
                        rect_y_top,
                        rect_x_right,
                        rect_y_bot
                        ));
                }
                index++;
            }
        }



        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            Console.WriteLine("BarTitleAreaView OnDraw is called...");
            lock (invalidateLock)
            {
                if (mPlotModel != null)
                {
                    
                    // Needs mBackgroundBitmap to exist, which holds once OnSizeChanged or
                    // OnAttachedToWindow has created it.
                    canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);
                    int index = 0;
                    // Walks SeriesDictionary.Values in the same order as InitTitleRectList, so the
                    // list must have been rebuilt since the series count last changed.
                    foreach (IPlotDataSeries ds in mPlotModel.SeriesDictionary.Values)
                    {
                        DrawRectText(ds, canvas, mTitleRectList[index]);
                        index++;
                    }
                }
            }
                
        }

        private void DrawRectText(IPlotDataSeries ds, Canvas canvas, Rect r)
        {
            Paint mPaint = new Paint();
            // Text size is in pixels and fixed, whatever the cell size.
            mPaint.TextSize = 40f;
            mPaint.SetStyle(Paint.Style.Fill);
            mPaint.Color = ds.SeriesPaint.Color;
            float textWidth_1 = mPaint.MeasureText(ds.SeriesTag);
            float textWidth_3 = mPaint.MeasureText(ds.ParentModelName);

            
            
            // Tag is drawn 20 pixels above the cell centre and the model name 20 pixels below,
            // each centred across by half its measured width.
            canvas.DrawText(ds.SeriesTag, r.ExactCenterX() - textWidth_1 / 2, r.ExactCenterY()-20, mPaint);
            canvas.DrawText(ds.ParentModelName, r.ExactCenterX() - textWidth_3 / 2, r.ExactCenterY()+20, mPaint);

        }

        protected override void OnDetachedFromWindow()
        {
            // Recycles the bitmap; reattachment or a new size recreates it before OnDraw runs again.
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
            // Recreated only when a size is already known, since CreateBitmap needs positive
            // dimensions.
            if (mBackgroundBitmap == null && mViewWidth > 0 && mViewHeight > 0)
            {
                mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
                mBackgroundCanvas = new Canvas(mBackgroundBitmap);
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // Size is stored before the rectangles are rebuilt, because InitTitleRectList reads
            // these fields.
            mViewHeight = h;
            mViewWidth = w;


            Console.WriteLine("LineArea size has been changed to width:{0},height:{1}", mViewWidth, mViewHeight);
            /*Recalculate the plotter x_screen & y_screen conversion factor here*/
            X_Screen_Min = 0;
            X_Screen_Max = mViewWidth;
            Y_Screen_Min = 0;
            Y_Screen_Max = mViewHeight;
            // The list is rebuilt for the new size; this is the main place where it is rebuilt.
            InitTitleRectList();
            
            if (mBackgroundBitmap!=null)
            {

                mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }

            /* Init the Bitmap */
            mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
            mBackgroundCanvas = new Canvas(mBackgroundBitmap);

            // Raised last, after the size, rectangles and bitmap are all updated.
            if (OnAreaSizeChangeEvent != null)
            {
                OnAreaSizeChangeEvent(this, new OnAreaSizeChangeEventArgs(mViewWidth, mViewHeight));
            }
        }
    }
}
