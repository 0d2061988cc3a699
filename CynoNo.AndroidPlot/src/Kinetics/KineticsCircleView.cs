/*
 * Renders one value per channel of a PlotModel as a circular data shape filled with a rainbow
 * gradient, over a cached background holding the circle outline, scale labels and channel names.
 * OnSizeChanged computes the centre and radius, allocates two full-size bitmaps and calls
 * InvalidateAll to paint the background and the gradient into them. InvalidateDataOnly normalizes
 * the first point of each series into the target range and rebuilds the data path. OnDraw
 * composites the cached bitmaps with the current data path, and a shared lock keeps updates from
 * interleaving with drawing. The bitmaps are released on detach and rebuilt on reattach.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Utils;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.PlotView;

namespace CynoNo.AndroidPlot.Kinetics
{
    public class KineticsCircleView : View, IKineticsView
    {
        PlotModel mPlotModel;
        Context mContext;

        KineticsCircleShape _CircleShape;
        float _RatioRadius;
        float _RatioInnerRadius;
        int _NumberOfPoint;
        Canvas mBackgroundCanvas;
        Bitmap mBackgroundBitmap;
        Canvas mGradientCircleCanvas;
        Bitmap mGradientCircleBitmap;
        Paint _MaskPaint;

        float _Rotate;

        int _Width;
        int _Height;
        float _CenterX;
        float _CenterY;
        float _Radius;

        TextView _TextLayerInfo;
        DashPathEffect _DashPathEffect;

        /// <summary>
        /// Held by OnDraw, InvalidateAll and InvalidateDataOnly so shape paths and bitmaps are not
        /// replaced while a frame is being composed.
        /// </summary>
        readonly object invalidateLock = new object();

        private bool _DataReady = false;

        public KineticsCircleView(Context context) : base(context) {
            InitKineticsView();
        }

        public KineticsCircleView(Context context, IAttributeSet attrs) : base(context, attrs) {
            InitKineticsView();
        }

        public KineticsCircleView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
            InitKineticsView();
        }

        /// <summary>
        /// Only this constructor sets mPlotModel, so with the others the label loops are skipped. A
        /// model with any series count other than 4 is rejected, and the point count is taken from
        /// the series count.
        /// </summary>
        public KineticsCircleView(Context context, PlotModel inputmodel, float x_min, float x_max) :base(context) {
            if (inputmodel.SeriesDictionary.Count != 4) {
                throw new Exception("Current KineticsView only support 4 channels");
            }

            mPlotModel = inputmodel;
            mContext = context;

            _NumberOfPoint = inputmodel.SeriesDictionary.Count;

            InitKineticsView();
        }

        public void InitKineticsView() {
            _CircleShape = new KineticsCircleShape();

            _DashPathEffect = new DashPathEffect(new float[] { 10, 5 }, 0);
            _MaskPaint = new Paint();
            // SrcIn keeps the drawn bitmap's pixels only where the layer underneath already has
            // alpha, which turns the data path into a stencil for the gradient.
            _MaskPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));

        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            lock (invalidateLock) {
                // Render texts
                if (mBackgroundBitmap != null)
                    canvas.DrawBitmap(mBackgroundBitmap, 0, 0, null);

                // The offscreen layer makes the SrcIn mask combine only with the data path drawn
                // into it, not with the background bitmap already on the canvas; RestoreToCount
                // then blends the masked result back.
                int saveCount = canvas.SaveLayer(0, 0, canvas.Width, canvas.Height, 
                                                 null,
                                                 SaveFlags.All);

                // Draw Data
                canvas.DrawPath(_CircleShape.getDataPath(), _CircleShape.getDataPaint());

                // Draw color Mask
                canvas.DrawBitmap(mGradientCircleBitmap, 0f, 0f, _MaskPaint);

                canvas.RestoreToCount(saveCount);

                // Render values
                for (int i = 0; mPlotModel != null && i < _CircleShape.getDataLabelRect().Count; i++) {
                    // Draw value
                    float labelata = mPlotModel.TargetMin + i * (mPlotModel.TargetMax - mPlotModel.TargetMin) / (_CircleShape.getDataLabelRect().Count - 1);
                    DrawRectText(StringConverter.DoFormat2Dig(labelata), canvas, _CircleShape.getDataLabelRect()[i], Color.White, EvrelixTextAlign.Center);
                }
            }
        }

        #region PublicAPI
        public void setShapeRadiusRatio(float ratio) {
            _RatioRadius = ratio;
        }

        public void setShapeInnerRadiusRatio(float ratio) {
            _RatioInnerRadius = ratio;
        }

        public void setNumberOfPoint(int pt) {
            _NumberOfPoint = pt;
        }
        #endregion PublicAPI

        public void passElements(TextView textLayerInfo) {
            _TextLayerInfo = textLayerInfo;
        }

        public void setShapeRotate(int rot) {
            this._Rotate = rot;
        }

        /// <summary>
        /// Draw text with a fixed font size inside a framed rectangle
        /// </summary>
        /// <param name="text">text to be displayed</param>
        /// <param name="canvas">plot canvas</param>
        /// <param name="r">Boundary</param>
        /// <param name="color">Text color</param>
        /// <param name="align">Alignment</param>
        private void DrawRectText(String text, Canvas canvas, Rect r, Color color, EvrelixTextAlign align)
        {
            // Font size is fixed, so long text can overflow the rectangle.
            int fontSize = 50;
            Paint paint = new Paint();
            paint.TextSize = fontSize;
            paint.Color = color;

            Paint paintRect = new Paint();
            paintRect.Color = color;
            paintRect.StrokeWidth = 3;
            paintRect.SetStyle(Paint.Style.Stroke);

            float width = paint.MeasureText(text);
            canvas.DrawRect(r, paintRect);

            if (align == EvrelixTextAlign.Left)
            {    // left
                // DrawText places the text's baseline at y, so adding half the font size (integer
                // 25) to the rectangle's vertical centre puts the text roughly in the middle.
                canvas.DrawText(text, r.Left, r.ExactCenterY() + fontSize / 2, paint);
            }
            else if (align == EvrelixTextAlign.Right)
            {   // right
                canvas.DrawText(text, r.Right - width, r.ExactCenterY() + fontSize / 2, paint);
            }
            else
            {
                // default center
                canvas.DrawText(text, r.ExactCenterX() - width / 2, r.ExactCenterY() + fontSize / 2, paint);
            }

        }

        public void InvalidateAll() {
            // Bitmaps
            lock (invalidateLock) {
                // Rebuilds the circle geometry from the current centre and radius, so the outline
                // and label rects below match the latest size.
                _CircleShape.setCircle(_CenterX, _CenterY, _Radius, 3, _NumberOfPoint, Path.Direction.Cw);

                // Clear mode erases the old contents so redraws do not stack labels on top of each
                // other.
                mBackgroundCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
                mBackgroundCanvas.DrawPath(_CircleShape.getPath(), _CircleShape.getPaint());


                for (int i = 0; mPlotModel != null && i < _CircleShape.getDataLabelRect().Count; i++)
                {
                    // Draw label
                    float labelText = mPlotModel.TargetMin + i * (mPlotModel.TargetMax - mPlotModel.TargetMin) / (_CircleShape.getDataLabelRect().Count - 1);
                    DrawRectText(StringConverter.DoFormat2Dig(labelText), mBackgroundCanvas, _CircleShape.getDataLabelRect()[i], Color.White, EvrelixTextAlign.Center);
                }

                int j = 0;
                // Channel names are drawn in the dictionary's enumeration order, the j-th series
                // going into the j-th channel label rect.
                if (mPlotModel != null)
                foreach (LineSeries lineseries in mPlotModel.SeriesDictionary.Values)
                {
                    DrawRectText(lineseries.SeriesTag, mBackgroundCanvas, _CircleShape.getChannelLabelRect()[j], Color.Black, EvrelixTextAlign.Center);
                    j++;
                }

                mGradientCircleCanvas.DrawColor(Android.Graphics.Color.Transparent, Android.Graphics.PorterDuff.Mode.Clear);
                // The rainbow drawable is stretched into the square around the circle, e.g. centre
                // (540, 400) and radius 310 give the rect (230, 90, 850, 710).
                mGradientCircleCanvas.DrawBitmap(
                    BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.rainbow),
                    null,
                    new RectF(_CenterX - _Radius, _CenterY - _Radius, _CenterX + _Radius, _CenterY + _Radius),
                    null);
                
            }


            Invalidate(); 
        }

        public void InvalidateData(List<float> data)
        {
            // Expects values already scaled by the caller.
            _CircleShape.setData(data, _CenterX, _CenterY, _Radius, ArcType.Outer);

            Invalidate();
        }

        public void InvalidateDataOnly(float currentPivot)
        {
            int i = 0;
            float[] _tmp = new float[_NumberOfPoint];
            
            lock (invalidateLock) {
                foreach (LineSeries lineseries in mPlotModel.SeriesDictionary.Values) {
                    DataPoint[] dataPointArray = lineseries.GetData();

                    // Maps the first point of each series into the target range: with TargetMin 0
                    // and TargetMax 200, a Y of 50 becomes 0.25.
                    _tmp[i] = (dataPointArray[0].Y - mPlotModel.TargetMin) / (mPlotModel.TargetMax - mPlotModel.TargetMin);
                    i++;
                }

                // The data path is replaced while the lock is held so OnDraw never sees a
                // half-built shape.
                _CircleShape.setData(_tmp.ToList(), _CenterX, _CenterY, _Radius, ArcType.Outer);

                _DataReady = true;
            }

            Invalidate();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            _Width = w;
            _Height = h;

            _CenterX = w / 2f;
            _CenterY = h / 2f;

            if (w > h)
            {
                // Half the shorter side at 90 percent, less 50 pixels of room for labels: a 1080
                // by 800 view gives 800 * 0.9 / 2 - 50 = 310.
                _Radius = h * 0.9f / 2f - 50;
            }
            else
            {
                _Radius = w * 0.9f / 2f - 50;
            }
            // Frees the old bitmaps before allocating new ones that match the new size.
            if (mBackgroundBitmap != null) {
                mBackgroundBitmap.Recycle();
                mBackgroundBitmap = null;
            }
            if (mGradientCircleBitmap != null) {
                mGradientCircleBitmap.Recycle();
                mGradientCircleBitmap = null;
            }
            mBackgroundBitmap = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            mBackgroundCanvas = new Canvas(mBackgroundBitmap);
            mGradientCircleBitmap = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            mGradientCircleCanvas = new Canvas(mGradientCircleBitmap);
            // Must follow the canvas creation above, since InvalidateAll draws into both bitmaps.
            InvalidateAll();
        }

        protected override void OnAttachedToWindow() {
            base.OnAttachedToWindow();
            // Bitmaps freed by OnDetachedFromWindow are rebuilt here when the view already has a
            // size, because OnSizeChanged does not fire again on reattach.
            if (mBackgroundBitmap == null && Width > 0 && Height > 0) {
                OnSizeChanged(Width, Height, Width, Height);
            }
        }

        protected override void OnDetachedFromWindow() {
            // Releases both bitmaps if OnSizeChanged has created them.
            mGradientCircleBitmap?.Recycle();
            mGradientCircleBitmap = null;
            mBackgroundBitmap?.Recycle();
            mBackgroundBitmap = null;
            base.OnDetachedFromWindow();
        }
    }
}
