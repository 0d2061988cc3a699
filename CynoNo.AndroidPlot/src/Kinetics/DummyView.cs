/*
 * Draws a rotated circle outline and data path centred in the view and reports per-frame draw
 * timing and hardware acceleration in a supplied TextView. The shape size comes from the shorter
 * side of the view times a ratio set by the caller. Callers set the ratios, point count and
 * rotation through the setters. They must hand over the TextView with passElements before the view
 * is first drawn at a nonzero size, because OnDraw writes its status text there.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using CynoNo.AndroidPlot.Utils;
using JavaLangSystem = Java.Lang.JavaSystem;

namespace CynoNo.AndroidPlot.Kinetics
{
    public class DummyView : View
    {
        KineticsShape _Shape;
        KineticsCircleShape _CircleShape;
        /// <summary>
        /// Point count passed to both shape builders in OnDraw; starts at 4 until setNumberOfPoint
        /// replaces it.
        /// </summary>
        int _NumberOfPoint = 4;
        float _RatioRadius;
        float _RatioInnerRadius;
        Canvas mBackgroundCanvas;
        Bitmap mBackgroundBitmap;
        float _Rotate;

        int _Width;
        int _Height;
        float _CenterX;
        float _CenterY;
        float _Radius;

        TextView _TextLayerInfo;
        DashPathEffect _DashPathEffect;

        float _Data1;
        float _Data2;
        float _Data3;
        float _Data4;
        public DummyView(Context context) : base(context)
        {
            InitKineticsView();
        }

        public DummyView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitKineticsView();
        }

        public DummyView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            InitKineticsView();
        }

        public void InitKineticsView() {
            _Shape = new KineticsShape();
            _CircleShape = new KineticsCircleShape();
            // Dash pattern of 10 pixels drawn then 5 skipped, from phase 0; OnDraw attaches it to
            // the star shape's paint.
            _DashPathEffect = new DashPathEffect(new float[] { 10, 5 }, 0);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            long _BeginOfTime = JavaLangSystem.NanoTime();

            int w = Width;
            int h = Height;

            // A view not yet laid out has zero size, so this returns before building shapes and
            // leaves the status text as it was.
            if (w ==0 || h == 0)
            {
                return;
            }

            float centerX = w / 2f;
            float centerY = h / 2f;

            float Radius;
            float InnerRadius;

            // The shorter side is used so the shape fits in both directions: an 800 by 600 view
            // with a radius ratio of 0.4 gives Radius = 600 * 0.4 = 240.
            if (w > h)
            {
                Radius = h * _RatioRadius;
                InnerRadius = h * _RatioInnerRadius;
            }
            else
            {
                Radius = w * _RatioRadius;
                InnerRadius = w * _RatioInnerRadius;
            }

            _Shape.setStar(centerX, centerY, Radius, InnerRadius, _NumberOfPoint);

            _CircleShape.setCircle( centerX, centerY, Radius, InnerRadius, _NumberOfPoint, Path.Direction.Cw);

            // Save and Restore bracket the rotation so it applies only to the two paths drawn here
            // and not to later drawing on this canvas.
            canvas.Save();

            // Rotates by _Rotate degrees about the centre, so the shape turns in place instead of
            // swinging around the top-left corner.
            canvas.Rotate(_Rotate, centerX, centerY);

            Paint _ShapePaint = _Shape.getPaint();
            _ShapePaint.SetPathEffect(_DashPathEffect);

            canvas.DrawPath(_CircleShape.getPath(), _CircleShape.getPaint());
            canvas.DrawPath(_CircleShape.getDataPath(), _CircleShape.getDataPaint());

            canvas.Restore();

            long _EndOfTime = JavaLangSystem.NanoTime();
            // The reported time spans shape building and path drawing, in nanoseconds between the
            // two NanoTime calls.
            String TextKineticsViewStatus = 
                "myView.isHardwareAccelerated() = " + IsHardwareAccelerated + "\n" + 
                "canvas.isHardwareAccelerated() = " + canvas.IsHardwareAccelerated + "\n" +
                "processing time (reference only) : " + (_EndOfTime - _BeginOfTime) + " (ns)";
            _TextLayerInfo.Text = TextKineticsViewStatus;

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
        /// Only stores the four values; no redraw is requested here.
        /// </summary>
        public void InvalidateData(float d1, float d2, float d3, float d4) {
            _Data1 = d1;
            _Data2 = d2;
            _Data3 = d3;
            _Data4 = d4;
        }

        /// <summary>
        /// Caches the size, the centre and 90 percent of the shorter side, e.g. 1000 by 700 gives
        /// centre (500, 350) and _Radius 630; OnDraw computes its own sizes from Width and Height
        /// instead.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            _Width = w;
            _Height = h;

            _CenterX = w / 2f;
            _CenterY = h / 2f;

            if (w > h)
            {
                _Radius = h * 0.9f;
            }
            else
            {
                _Radius = w * 0.9f;
            }
        }
    }
}
