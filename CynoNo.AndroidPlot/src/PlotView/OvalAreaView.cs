/*
 * Draws a centred shape whose radius grows in three steps, and lets the user long-press the view
 * to start a drag. OnSizeChanged must run before anything is drawn. It stores the view size and
 * derives the outer radius from the shorter side, and OnDraw skips drawing while width or height
 * is still zero. InvalidateOvalAreaView picks the step and requests a redraw. OnDraw then hands
 * the centre, the scaled radius and the step to the OvalAreaShape, and draws its path with the
 * shape's own paint.
 */
using Android.Content;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using CynoNo.AndroidPlot.EvrelixDrawable;
using Android.Views;

namespace CynoNo.AndroidPlot.PlotView
{
    public class OvalAreaView : ImageView
    {

        readonly ShapeDrawable _shape;

        //width and height of view
        private int _width;
        private int _height;

        //rect area of oval icon
        private RectF _ovalRect;

        private Paint _paint;

        //oval path sharpe
        private OvalAreaShape _ovalShape;

        private DashPathEffect _dashPathEffect;

        private Context _Context;

        //Oval size
        private float _radius;
        private float _innerRadius;

        //Oval Center XY
        private float _center_X;
        private float _center_Y;

        //Oval Rotate
        private float _rotate;

        //Current Matrix
        private Matrix _CurrentMatrix;
        //OldMatrix
        private Matrix _OldMatrix;

        //radius ratio
        private float _ratioRadius = 0.4f;
        private float _ratioInnerRadius = 0.2f;

        //number of point
        private int _numberOfPoint = 8;

        //step
        readonly int STEP_NUM = 3;
        /// <summary>
        /// _stepIndex runs from 1 to STEP_NUM and sets what fraction of _radius is drawn; it starts
        /// at 1, so the first draw uses a third of the radius.
        /// </summary>
        private int _stepIndex = 1;

        public OvalAreaView(Context context) : base(context)
        {
            _Context = context;
            InitOvalAreaView();
        }
        private void InitOvalAreaView()
        {
            //generate oval area
            _ovalShape = new OvalAreaShape();

            //generate line style
            _dashPathEffect = new DashPathEffect(new float[] { 500, 50 }, 0);

            _paint = new Paint();
            _ovalRect = new RectF(100, 100, 200, 200);
            _paint.SetARGB(255, 200, 255, 0);


            _paint.SetStyle(Android.Graphics.Paint.Style.Stroke);

            _paint.StrokeWidth = 20f;
            _paint.StrokeCap = Android.Graphics.Paint.Cap.Round;

            LongClick += OvalAreaView_LongClick;
        }
        /// <summary>
        /// Starts a drag that carries a plain-text clip, a default shadow built from this view, and
        /// this view as local state, so a drop handler can get the dragged view back.
        /// </summary>
        private void OvalAreaView_LongClick(object sender, View.LongClickEventArgs e)
        {

            var dragData = ClipData.NewPlainText("name", "oval element");

            (sender as OvalAreaView).StartDrag(dragData, new View.DragShadowBuilder(sender as OvalAreaView), this, 0);

        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (_width == 0 || _height == 0)
            {
                return;
            }
            var center_x = _width / 2.0f;
            var center_y = _height / 2.0f;
            // Example: a 300x200 view gives _radius 80 (200 * 0.4); at step 2 the shape gets
            // radius 80 * 2 / 3, about 53.3, centred at (150, 100).
            _ovalShape.setCircle(center_x, center_y, _radius * _stepIndex / STEP_NUM, _stepIndex);
            canvas.DrawPath(_ovalShape.getPath(), _ovalShape.getPaint());
        }
        public void InvalidateOvalAreaView(int index)
        {
            // Maps the index onto steps 1 to 3: 0 gives 1, 2 gives 3, and 3 wraps back to 1. C#
            // remainder keeps the sign, so -1 gives step 0 and a radius of 0.
            _stepIndex = (index % STEP_NUM) + 1;
            Invalidate();
        }
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            _width = w;
            _height = h;
            _center_X = _width / 2.0f;
            _center_Y = _height / 2.0f;
            // The shorter side bounds both radii, so the shape fits in both landscape and portrait
            // sizes.
            if (_width > _height)
            {
                _radius = _height * _ratioRadius;
                _innerRadius = _height * _ratioInnerRadius;
            }
            else
            {
                _radius = _width * _ratioRadius;
                _innerRadius = _width * _ratioInnerRadius;
            }
        }
        /// <summary>
        /// The ratio is read only in OnSizeChanged, so a new value shows after the next size
        /// change, not at the next draw.
        /// </summary>
        public void setShapeRadiusRatio(float ratio)
        {
            this._ratioRadius = ratio;
        }
        public void setShapeInnerRadiusRatio(float ratio)
        {
            this._ratioInnerRadius = ratio;
        }
        public void setNumberOfPoint(int pt)
        {
            this._numberOfPoint = pt;
        }

        public void setShapeRotate(int rot)
        {
           this._rotate = rot; 
         }

    }
}
