/*
 * Keeps a plotter-to-screen transform for a default axis of X 0..1000 and Y −1..1, together with a
 * backing bitmap the size of the view. OnSizeChanged reallocates the bitmap, recomputes the
 * transform and raises OnAreaSizeChangeEvent; UpdateAxis recomputes the transform and raises
 * OnAxisChangeEvent with the current limits. OnDraw adds nothing beyond the base View drawing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;
using static System.Math;
namespace CynoNo.AndroidPlot.PlotView
{
    class InfoAreaView : View, IPlotView
    {
        private Canvas mBackgroundCanvas;
        private Bitmap mBackgroundBitmap;
        private PlotModel mPlotModel;

        public PlotModel ActualModel { get => mPlotModel; set => mPlotModel = value; }

        private int mViewWidth;
        private int mViewHeight;
        /* Plotter to Screen axis transform factor */
        private float X_Offset;
        private float Y_Offset;
        private float X_Scale;
        private float Y_Scale;

        /* Axis of the plotter */
        /* These parameters are of Plotter's XYaxis metrics, 
         * different from the Screens (0,0) coordinate system
         */
        private float X_Max;
        private float X_Min;
        private float Y_Max;
        private float Y_Min;

        private float X_Range;
        private float Y_Range;
        private float mCurrentPivot;
       

        /* Touch Events related Variables*/
        public event EventHandler<OnAxisChangeEventArgs> OnAxisChangeEvent;
        public event EventHandler<OnAreaSizeChangeEventArgs> OnAreaSizeChangeEvent;
        private readonly object invalidateLock = new object();

        public InfoAreaView(Context context)
            : base(context)
        {
            InitView();
        }

        public InfoAreaView(Context context, IAttributeSet attrs)
             : base(context, attrs)
        {
            InitView();
        }

        public InfoAreaView(Context context, IAttributeSet attrs, int defStyle)
             : base(context, attrs, defStyle)
        {
            InitView();
        }
        /* Single plot test oriented constructor */
        public InfoAreaView(Context context, PlotModel inputPlotModel) : base(context)
        {
            InitView();
            mPlotModel = inputPlotModel;
        }


        /// <summary>
        /// Defaults shared with Reset: X 0..1000, Y −1..1, pivot 0.
        /// </summary>
        private void InitView()
        {
            /* Default Axis valus */
            X_Max = 1000;
            X_Min = 0;
            Y_Max = 1;
            Y_Min = -1;

            X_Range = 1000;
            Y_Range = 2;
            mCurrentPivot = 0;
        }

        /// <summary>
        /// Precondition: OnSizeChanged must have run, since mBackgroundCanvas is created there and
        /// is null before.
        /// </summary>
        public void Reset()
        {
            /* Default Axis valus for bar Plot */
            X_Max = 1000;
            X_Min = 0;
            Y_Max = 1;
            Y_Min = -1;

            X_Range = 1000;
            Y_Range = 2;
            mCurrentPivot = 0;
            /* By calling this method, the back ground bitmap will be redrawed */
            setTransformMatrix();
            mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
        }

        private void setTransformMatrix()
        {
            // Example: width 1000, X 100..600 gives X_Scale 2 and X_Offset 100·1000/(−500) = −200,
            // so X 100 maps to 0 and X 600 maps to 1000.
            X_Scale = mViewWidth / (X_Max - X_Min);

            X_Offset = X_Min * mViewWidth / (X_Min - X_Max);


            // Y_Scale is negative so that larger values go up: height 200 with Y −1..1 gives scale
            // −100 and offset 100, so Y 1 maps to 0, Y 0 to 100 and Y −1 to 200.
            Y_Scale = mViewHeight / (Y_Min - Y_Max);
            Y_Offset = Y_Max * mViewHeight / (Y_Max - Y_Min);
        }

        /// <summary>
        /// Valid only after setTransformMatrix has run with a non-zero view size.
        /// </summary>
        private float TransformPointX(float inputX)
        {
            return (float)(inputX * X_Scale + X_Offset);
        }

        private float TransformPointY(float inputY)
        {
            return (float)(inputY * Y_Scale + Y_Offset);
        }


        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }

        /// <summary>
        /// The transform is recomputed before listeners are told, so they see the new limits
        /// already applied; NaN marks the event fields that this view does not supply.
        /// </summary>
        private void UpdateAxis()
        {
            setTransformMatrix();
            if (OnAxisChangeEvent != null)
            {
                OnAxisChangeEvent(this, new OnAxisChangeEventArgs(X_Min, X_Max, Y_Min, Y_Max, float.NaN, float.NaN, float.NaN, GestureOrientation.None, GestureMode.None));
            }
        }

        protected override void OnDetachedFromWindow()
        {
            // Null-conditional call, so detaching before any size change is allowed.
            mBackgroundBitmap?.Recycle();
            mBackgroundBitmap = null;
            base.OnDetachedFromWindow();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            /* Currently, invalidateions like line endpoint and line color need not to realloc 
             * the background bitmap, it the xrange, yrange changed or bar width changed, it is 
             * needed to realloc this mBackgroundBitmap
             */
            mViewHeight = h;
            mViewWidth = w;


            Console.WriteLine("LineArea size has been changed to width:{0},height:{1}", mViewWidth, mViewHeight);
            if (mBackgroundBitmap != null)
            {

                mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }

            /* Init the Bitmap */
            mBackgroundBitmap = Bitmap.CreateBitmap(mViewWidth, mViewHeight, Bitmap.Config.Argb8888);
            mBackgroundCanvas = new Canvas(mBackgroundBitmap);

            setTransformMatrix();
            if (OnAreaSizeChangeEvent != null)
            {
                OnAreaSizeChangeEvent(this, new OnAreaSizeChangeEventArgs(mViewWidth, mViewHeight));
            }
        }
    }
}
