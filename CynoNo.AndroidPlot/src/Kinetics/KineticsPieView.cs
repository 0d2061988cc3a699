/*
 * An Android view that draws per-channel values from a PlotModel as pie wedges over a cached
 * background bitmap holding the grid and labels. OnSizeChanged derives the centre and radius,
 * recreates the bitmaps and calls InvalidateAll to repaint the background. InvalidateData or
 * InvalidateDataOnly then reshape the wedges from values scaled to 0..1. OnDraw copies the
 * background and paints the wedges on top. Rebuilding the shape and drawing it both hold the same
 * lock, so the two never interleave.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.PlotView;
using CynoNo.AndroidPlot.Utils;

using System.Linq;
using System.Collections.Generic;


namespace CynoNo.AndroidPlot.Kinetics
{
    public class KineticsPieView : View, IKineticsView
    {
        private PlotModel mPlotModel;
        private Context mContext;
        private KineticsPieShape _PieShape;
        private float _RatioRadius;
        private float _RatioInnerRadius;
        private int _NumberOfPoint;
        private Canvas mBackgroundCanvas;
        private Bitmap mBackgroundBitmap;
        private Canvas mGradientCircleCanvas;
        private Bitmap mGradientCircleBitmap;
        private readonly object invalidateLock = new object();
        private Paint _MaskPaint;
        /// <summary>
        /// Stays false until the first data call, so OnDraw skips the wedges before any values
        /// exist.
        /// </summary>
        private bool _DataReady = false;
        private float _Rotate;
        private int _Width;
        private int _Height;
        private float _CenterX;
        private float _CenterY;
        private float _Radius;


        TextView _TextLayerInfo;

        DashPathEffect _DashPathEffect;

        /// <summary>
        /// The layout-style constructors leave mPlotModel null and _NumberOfPoint at 0.
        /// setNumberOfPoint must therefore supply at least three channels before the view gets a
        /// size, or setCircle throws.
        /// </summary>
        public KineticsPieView(Context context) : base(context)
        {
            InitKineticsView();
        }

        public KineticsPieView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitKineticsView();
        }

        public KineticsPieView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            InitKineticsView();
        }



        /// <summary>
        /// The channel count comes from the number of series in the model.
        /// </summary>
        public KineticsPieView(Context context, PlotModel inputmodel, float x_min, float x_max) : base(context)
        {
            mPlotModel = inputmodel;
            mContext = context;
            _NumberOfPoint = inputmodel.SeriesDictionary.Count;
            InitKineticsView();
        }



        /// <summary>
        /// Every constructor calls this, so the shape exists before any sizing or data call reaches
        /// it.
        /// </summary>
        public void InitKineticsView()
        {
            _PieShape = new KineticsPieShape();
            _DashPathEffect = new DashPathEffect(new float[] { 10, 5 }, 0);
            _MaskPaint = new Paint();
            _MaskPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            lock (invalidateLock)
            { 
                // The background bitmap is null before the first size change and after detachment.
                if (mBackgroundBitmap != null)
                    canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);
                if (_DataReady)
                {
                    // Loops over the shape's own channel count, which always matches the paint and
                    // path lists that setCircle built.
                    for (int i = 0; i < _PieShape.ChannelNum; i++)
                    {
                        canvas.DrawPath(_PieShape.DataPathList[i], _PieShape.DataPaintList[i]);
                    }
                    // Slices stay on every redraw until data is set again.
                }
            }
        }

        public void setShapeRadiusRatio(float ratio)
        {
            _RatioRadius = ratio;
        }

        public void setShapeInnerRadiusRatio(float ratio)
        {
            _RatioInnerRadius = ratio;
        }

        /// <summary>
        /// Takes effect at the next InvalidateAll, which rebuilds the grid with this count.
        /// </summary>
        public void setNumberOfPoint(int pt)
        {
            _NumberOfPoint = pt;
        }

        public void passElements(TextView textLayerInfo)
        {
            _TextLayerInfo = textLayerInfo;
        }

        public void setShapeRotate(int rot)
        {
            _Rotate = rot;
        }

        /// <summary>
        /// Strokes the outline of r and writes the text inside it at size 50. The baseline sits 25
        /// below the box's vertical centre. Left and Right alignment put the text against the
        /// matching edge, and anything else centres it using the measured width.
        /// </summary>
        void DrawRectText(string text, Canvas canvas, Rect r, Android.Graphics.Color color, EvrelixTextAlign align)
        {
            int textSize = 50;
            Paint _TextPaint = new Paint();
            _TextPaint.TextSize = textSize;
            _TextPaint.Color = color;

            Paint _Paint = new Paint();
            _Paint.Color = color;
            _Paint.StrokeWidth = 3;
            _Paint.SetStyle(Paint.Style.Stroke);

            float width = _TextPaint.MeasureText(text);
            canvas.DrawRect(r, _Paint);

            if (align == EvrelixTextAlign.Left)
            {
                canvas.DrawText(text, r.Left, r.ExactCenterY() + textSize / 2, _TextPaint);
            }
            else if (align == EvrelixTextAlign.Right)
            {
                canvas.DrawText(text, r.Right - width, r.ExactCenterY() + textSize / 2, _TextPaint);
            }
            else
            {
                canvas.DrawText(text, r.ExactCenterX() - width / 2, r.ExactCenterY() + textSize / 2, _TextPaint);
            }
        }

        /// <summary>
        /// Must come after OnSizeChanged, which creates the canvases drawn on here. It repaints the
        /// grid with three steps, which gives four rings, then the ring labels, series labels and
        /// colour circle, and finally requests a redraw.
        /// </summary>
        public void InvalidateAll()
        {
            lock (invalidateLock)
            {
                _PieShape.setCircle(_CenterX, _CenterY, (_Radius), 3, _NumberOfPoint, Path.Direction.Cw);
                mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
                mBackgroundCanvas.DrawPath(_PieShape.getPath(), _PieShape.getPaint());

                //draw y-axis information
                for (var i = 0; mPlotModel != null && i < _PieShape.getDataLabelRect().Count; i++)
                {
                    // Ring labels step evenly from TargetMin at the centre to TargetMax at the
                    // outer ring. For example, with four rings, min 0 and max 30, they read 0, 10,
                    // 20 and 30.
                    float label = mPlotModel.TargetMin + i * (mPlotModel.TargetMax - mPlotModel.TargetMin) / (_PieShape.getDataLabelRect().Count - 1);
                    DrawRectText(StringConverter.DoFormat2Dig(label), mBackgroundCanvas, _PieShape.getDataLabelRect()[i], Color.White, EvrelixTextAlign.Center);
                }

                //draw x-axis information
                int count = 0;
                if (mPlotModel != null)
                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    // Series tags are paired with channel boxes in the enumeration order of
                    // SeriesDictionary.Values.
                    DrawRectText(series.SeriesTag, mBackgroundCanvas, _PieShape.getChannelLabelRect()[count++], Color.Black, EvrelixTextAlign.Center);
                }

                //draw color circle
                mGradientCircleCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
                // The rainbow drawable is decoded on every call and scaled into the square that
                // bounds the chart circle.
                mGradientCircleCanvas.DrawBitmap(BitmapFactory.DecodeResource(Context.Resources,Resource.Drawable.rainbow), null, new RectF(_CenterX - _Radius, _CenterY - _Radius, _CenterX + _Radius, _CenterY + _Radius), null);
            }
            Invalidate();
        }

        /// <summary>
        /// Expects values already scaled so that 1 reaches the outer ring, with one value per
        /// channel. Otherwise setData throws, and the lock is released as the exception leaves it.
        /// </summary>
        public void InvalidateData(List<float> data)
        {
            lock (invalidateLock)
            {
                _PieShape.setData(data, _CenterX,_CenterY, _Radius, ArcType.Outer);
                _DataReady = true;
            }
            Invalidate();
        }

        public void InvalidateDataOnly(float currentPivot)
        {
            lock (invalidateLock)
            {
                int count = 0;
                float[] newData = new float[_NumberOfPoint];
                foreach (LineSeries series in mPlotModel.SeriesDictionary.Values)
                {
                    // Maps each series' RMS onto 0..1 between TargetMin and TargetMax. For
                    // example, RMS 15 with targets 0 and 30 gives 0.5, drawn at half the radius,
                    // and values above TargetMax are capped at 1 by the shape.
                    newData[count] = ((float)series.RMS - mPlotModel.TargetMin) / (mPlotModel.TargetMax - mPlotModel.TargetMin);
                    count++;
                }
                _PieShape.setData(newData.ToList(), _CenterX, _CenterY, _Radius, ArcType.Outer);
                _DataReady = true;
            }
            Invalidate();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            _Width = w;
            _Height = h;
            _CenterX = (w) / 2.0f;
            _CenterY = (h) / 2.0f;
            // The radius takes 90% of the shorter side, halved, minus 50, leaving space for the
            // label boxes that sit 50 beyond the grid. For example, a 1000 by 800 view gives
            // 800*0.9/2-50 = 310.
            if (w > h)
            {
                _Radius = ((h) * 0.9f) / 2 - 50;
            }
            else
            {
                _Radius = ((w) * 0.9f) / 2 - 50;
            }

            // The old bitmaps are recycled before being replaced, releasing their pixel memory.
            if (mBackgroundBitmap != null)
            {
                mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }
            if (mGradientCircleBitmap != null)
            {
                mGradientCircleBitmap.Recycle();
                mGradientCircleBitmap = null;
            }

            mBackgroundBitmap = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            mBackgroundCanvas = new Canvas(mBackgroundBitmap);
            mGradientCircleBitmap = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            mGradientCircleCanvas = new Canvas(mGradientCircleBitmap);
            InvalidateAll();
        }


        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // A view that is detached and then reattached at an unchanged size gets its bitmaps
            // and background rebuilt here.
            if (mBackgroundBitmap == null && Width > 0 && Height > 0)
            {
                OnSizeChanged(Width, Height, Width, Height);
            }
        }

        /// <summary>
        /// Releases both bitmaps if OnSizeChanged has created them.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            mGradientCircleBitmap?.Recycle();
            mGradientCircleBitmap = null;
            mBackgroundBitmap?.Recycle();
            mBackgroundBitmap = null;
            base.OnDetachedFromWindow();
        }



    }
}
