/*
 * Draws one sensor marker for a body map and lets the user select it. The marker is a 192×192
 * bitmap: a radial-gradient disc with a numbered badge in its top-left corner. It is placed by the
 * caller's matrix, pre-translated so the given point lands on the bitmap's centre.
 * InvalidateBodySensorImageView averages the plot model's series values into a 0–1 level and
 * redraws the disc with that level as the gradient's first stop. OnTouchEvent maps each touch back
 * into bitmap coordinates through _InverseMatrix, which must be recomputed whenever ImageMatrix
 * changes. A lift inside the bitmap toggles selection and raises BodySensorClickedEvent.
 */
using System;
using System.Linq;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;

using System.Threading.Tasks;

using Android.Graphics;
using Android.Graphics.Drawables;

using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Listeners;

using Math = System.Math;

namespace CynoNo.AndroidPlot.Bodymap
{
    public class BodySensorStaticView : ImageView, IPlotGestureHandler, IClickableView
    {
        private static readonly int BITMAP_WIDTH = 192;
        private static readonly int BITMAP_HEIGHT = 192;
        /// <summary>
        /// Half of the 192-pixel width, so a circle centred at (96,96) with this radius just
        /// touches all four edges of the bitmap.
        /// </summary>
        private static readonly int BITMAP_RADIUS = 96;
        private static readonly float TEXT_SIZE = 80.0f;
        private static readonly int STEP_SUM = 10;

        private Guid _SensorID;
        private string _SensorName;
        private string _MuscleName;
        private BodySensorImageView.ImageID _ImageID;

        private Matrix _SavedMatrix = new Matrix();
        private Matrix _CurrentMatrix = new Matrix();

        private Bitmap _OriginalBitmap;
        private Bitmap _OverlapBitmap;
        private bool _IsSelected = false;
        /// <summary>
        /// Inverse of ImageMatrix, mapping view coordinates back to bitmap pixels; InitView,
        /// ChangeTransformMatrix and RecenterImage rebuild it, and OnTouchEvent refreshes it before
        /// use.
        /// </summary>
        private Matrix _InverseMatrix;

        private PlotModel _PlotModel;

        /// <summary>
        /// Wraps the bitmap created in InitRadialGradientBitmap, so later level redraws paint into
        /// that same bitmap instead of allocating a new one.
        /// </summary>
        private Canvas _OriginalCanvas;
        private Context _context;

        private PointF _StartPoint = new PointF();
        private PointF _MidPoint = new PointF();
        private float _OldDist = 1f;

        private readonly float DRAG_SPACE_THRESHOLD = 10f;

        static readonly int EVENT_NONE = 0;
        static readonly int EVENT_DRAG = 1;
        static readonly int EVENT_ZOOM = 2;
        static readonly int EVENT_CLICK = 3;
        private int _EventMode = EVENT_NONE;

        private GestureDetector mSimpleGestureDetector;

        private int _Width;
        private int _Height;
        private int _StepIndex = 0;

        private string _CurrentSelectName = "No Muscle";

        /// <summary>
        /// When non-null, OnDraw strokes a ring at this point in view coordinates; ChangeImage
        /// clears it.
        /// </summary>
        private PointF _CurrentPoint = null;

        public event EventHandler<ClickBodySensorEventArgs> BodySensorClickedEvent;

        // For translation
        private float X_Offset;
        private float Y_Offset;

        // For Radial Gradeint
        private RadialGradient _RadialGradient;
        private Paint _RadialGradientPaint;
        private int[] _RadialGradientColors = new int[] { -1, unchecked((int)0x8000FF00), -1 };
        private float[] _RadialGradientStops = new float[] { 0.0f, 0.2f, 1.0f };

        // For Text
        private Paint _TextPaint;
        private Paint _TextBackgroundPaint;
        private float _Text_X_Offset;
        private float _Text_Y_Offset;
        private float _Text_Background_X_Offset;
        private float _Text_Background_Y_Offset;
        private string _DisplayName;

        // For Animation
        private bool _IsAnimation;
        private RotateAnimation _Anim;

        // For Self-Define Mapping
        private string[,] _GridMapping = new string[,]
        {
            {"#C1D856", "Row 1 Col 1"},
            {"#7DA7D9", "Row 1 Col 2"},
            {"#F26522", "Row 1 Col 3"},
            {"#0054A6", "Row 1 Col 4"},
            {"#662D91", "Row 1 Col 5"},

            {"#F7941D", "Row 2 Col 1"},
            {"#0076A3", "Row 2 Col 2"},
            {"#8DC63F", "Row 2 Col 3"},
            {"#790000", "Row 2 Col 4"},
            {"#003471", "Row 2 Col 5"},

            {"#993333", "Row 3 Col 1"},
            {"#FF3300", "Row 3 Col 2"},
            {"#CC6666", "Row 3 Col 3"},
            {"#CC9999", "Row 3 Col 4"},
            {"#3CB878", "Row 3 Col 5"},

            {"#CC3333", "Row 4 Col 1"},
            {"#F26D7D", "Row 4 Col 2"},
            {"#1CBBB4", "Row 4 Col 3"},
            {"#FFCC33", "Row 4 Col 4"},
            {"#5674B9", "Row 4 Col 5"},

            {"#FF9966", "Row 5 Col 1"},
            {"#662D91", "Row 5 Col 2"},
            {"#8560A8", "Row 5 Col 3"},
            {"#CCCC00", "Row 5 Col 4"},
            {"#33FF66", "Row 5 Col 5"}
        };

        private string[,] _GridMapping2 = new string[,]
        {
            {"#2ED6CA", "Row 1 Col 1"},
            {"#00746B", "Row 1 Col 2"},
            {"#EBF2EB", "Row 1 Col 3"},
            {"#9E005D", "Row 1 Col 4"},

            {"#F26522", "Row 2 Col 1"},
            {"#FFFF00", "Row 2 Col 2"},
            {"#8393CA", "Row 2 Col 3"},
            {"#C4DF9B", "Row 2 Col 4"},

            {"#FF3333", "Row 3 Col 1"},
            {"#FFAC70", "Row 3 Col 2"},
            {"#0072BC", "Row 3 Col 3"},
            {"#6DD0F7", "Row 3 Col 4"},

            {"#CCCC00", "Row 4 Col 1"},
            {"#99FF00", "Row 4 Col 2"},
            {"#FF6666", "Row 4 Col 3"},
            {"#FF33CC", "Row 4 Col 4"}
        };

        // For Muscle Mapping
        private string[,] _MuscleMapping = new string[,]
        {
            {"#3EEA72", "R OCCIPITOFRONTALIS"},
            {"#AFD0A6", "R LEVATOR LABII SUPERIORIS"},
            {"#178CF6", "R ZYGOMATICUS MINOR"},
            {"#91EB59", "R TEMPORALIS"},
            {"#52EB07", "R PROCERUS"},
            {"#5454FD", "R ZYGOMATICUS MAJOR"},
            {"#6AC4A7", "R MASSETER"},
            {"#ACE38E", "R ORBICULARIS ORIS"},
            {"#A208D5", "R ORBICULARIS OCULI"},
            {"#2381E9", "R DELTOID"},
            {"#94DF8D", "R PECTORALIS MAJOR"},
            {"#CF7931", "R DEPRESSOR ANGULI ORIS"},
            {"#0EEF17", "R STERNOCLEIDOMASTOID"},
            {"#EBAF47", "R TRAPEZIUS"},
            {"#46BC7A", "R RECTUS ABDOMINIS"},
            {"#60E306", "L TRAPEZIUS"},
            {"#1C5859", "L DELTOID"},
            {"#967869", "L LATISSIMUS DORSI"},
            {"#F54948", "L THORACOLUMBAR FASCIA"},
            {"#19FC67", "L GLUTEUS MEDIUS"},
            {"#7C8508", "L GLUTEUS MAXIMUS"},
            {"#C1429A", "R BICEPS BRACHII"},
            {"#C313B8", "R TRICEPS BRACHII"},
            {"#CBD142", "R BRACHIORADIALIS"},
            {"#95B921", "R ABDUCTOR POLLICIS BREVIS"},
            {"#09D8FD", "R FLEXOR POLLICIS BREVIS"},
            {"#0BF5E8", "R LUMBRICAL"},
            {"#0AC1D7", "R FIRST DORSAL INTEROSSEOUS"},
            {"#AA38B7", "R GASTROCNEMIUS"},
            {"#A5D5E0", "R SOLEUS"},
            {"#7E9468", "R TIBIALIS ANTERIOR"},
            {"#2642C2", "R EXTENSOR DIGITORUM LONGUS"},
            {"#ACC6DA", "R PERONEUS LONGUS"},
            {"#E85100", "R EXTENSOR HALLUCIS LONGUS"},
            {"#9A5704", "R TENSOR FASCIAE LATAE"},
            {"#7720C9", "R SARTORIUS"},
            {"#9F0E1C", "R RECTUS FEMORIS"},
            {"#1C8D36", "R VASTUS MEDIALIS"},
            {"#82ED4F", "R VASTUS LATERALIS"},
            {"#EEA45B", "R ADDUCTOR LONGUS"},
            {"#8C2BDF", "R GRACILIS"},
            {"#47F551", "R PECTINEUS"},
            {"#16EA41", "R ILIOPSOAS"},
            {"#0D4FB9", "L GASTROCNEMIUS LATERAL HEAD"},
            {"#F979DC", "L GASTROCNEMIUS MEDIAL HEAD"},
            {"#468716", "L BICEPS FEMORIS"},
            {"#76D6B2", "L SEMITENDINOSUS"},
            {"#8C967D", "L ADDUCTOR MAGNUS"},
            {"#87BC76", "R CORRUGATOR SUPERCILII"},
            {"#56FDFD", "R BUCCINATOR"},
            {"#9432B5", "R RISORIUS"},
            {"#82B597", "R DEPRESSOR LABII INFERIORIS"},
            {"#81417B", "R MENTALIS"},
            {"#FF3ACA", "R SCALENE"},
            {"#020FF0", "R STERNOHYOID"},
            {"#D840A0", "R OMOHYOID"},
            {"#63228B", "R OMOHYOID"},
            {"#90DE24", "R EXTERNAL OBLIQUE"},
            {"#941CB0", "R SERRATUS ANTERIOR"},
            {"#7C27C2", "R LATISSIMUS DORSI"},
            {"#89ACA5", "R BRACHIALIS"},
            {"#C19F31", "R PRONATOR TERES"},
            {"#BD28B5", "R FLEXOR CARPI RADIALIS"},
            {"#D56122", "R PALMARIS LONGUS"},
            {"#29F51B", "R PALMARIS BREVIS"},
            {"#79416F", "R ABDUCTOR DIGITI MINIMI"},
            {"#720024", "L SEMISPINALIS"},
            {"#2D155D", "L SPLENIUS"},
            {"#A22144", "L TRAPEZIUS UPPER FIBERS"},
            {"#36E2BF", "L TRAPEZIUS MIDDLE FIBERS"},
            {"#E2934F", "L TRAPEZIUS LOWER FIBERS"},
            {"#2C23C4", "L INFRASPINATIS"},
            {"#7F2847", "L TERES MAJOR"},
            {"#5EA8FF", "L TRICEPS BRACHII"},
            {"#D35B61", "L ANCONEUS"},
            {"#B44589", "L EXTENSOR DIGITORUM"},
            {"#4A56E2", "L EXTENSOR CARPI ULNARIS"},
            {"#B51DE5", "L EXTENSOR CARPI RADIALIS"},
            {"#5440C4", "L EXTERNAL OBLIQUES"},
            {"#FA856F", "L VASTUS LATERALIS"},
            {"#624B7C", "L PLANTARIS"},
            {"#4B7925", "L SEMIMEMBRANOSUS"},
            {"#CDADB9", "L SEMIMEMBRANOSUS"},
        };

        /// <summary>
        /// Main constructor: stores the sensor identity, builds the placement matrix and text
        /// paints, and computes the badge offsets. These must all be set before InitView, which
        /// draws the bitmap from them.
        /// </summary>
        public BodySensorStaticView(Context context, PlotModel model, Matrix matrix, float x, float y, Guid id,
            string sensorName, string muslceName, int index, BodySensorImageView.ImageID iid, bool isAnamtion)
            : base(context)
        {
            _context = context;

            _PlotModel = model;

            // Shifts the placement by half the bitmap so (x, y) is the marker's centre: for x =
            // 300, X_Offset = 300 - 96 = 204, and bitmap pixel 96 lands on 300.
            X_Offset = x - BITMAP_WIDTH / 2;
            Y_Offset = y - BITMAP_HEIGHT / 2;

            _SensorID = id;
            _SensorName = sensorName;
            this._MuscleName = muslceName;

            _ImageID = iid;

            _CurrentMatrix.Set(matrix);
            // PreTranslate applies the offset in the caller matrix's source space, so the caller's
            // scale and translation also act on the offset.
            _CurrentMatrix.PreTranslate(X_Offset, Y_Offset);

            _IsAnimation = isAnamtion;

            _DisplayName = index.ToString();

            _TextPaint = new Paint();
            _TextPaint.AntiAlias = true;
            _TextPaint.TextSize = TEXT_SIZE;
            _TextPaint.StrokeWidth = 4.0f;
            _TextPaint.SetStyle(Paint.Style.Fill);
            _TextPaint.Color = Color.White;

            _TextBackgroundPaint = new Paint();
            _TextBackgroundPaint.SetStyle(Paint.Style.Fill);
            _TextBackgroundPaint.SetARGB(255, 0, 158, 208);

            // Centres the number in an 80-pixel square. For text 44 wide and 58 high, the x offset
            // is 40 - 22 = 18 and the baseline is 40 + 29 = 69. textHeight / 2 is integer
            // division, so a height of 57 also gives 28.
            float textWidth = _TextPaint.MeasureText(_DisplayName);
            Rect _bounds = new Rect();
            _TextPaint.GetTextBounds(_DisplayName, 0, _DisplayName.Length, _bounds);
            int textHeight = _bounds.Height();
            _Text_X_Offset = (TEXT_SIZE / 2.0f - textWidth / 2.0f);
            _Text_Y_Offset = TEXT_SIZE / 2.0f + textHeight / 2;
            // The badge circle is centred at (40, 40) with radius 40, covering the bitmap's
            // top-left 80×80 corner.
            _Text_Background_X_Offset = TEXT_SIZE / 2.0f;
            _Text_Background_Y_Offset = TEXT_SIZE / 2.0f;

            // InitView is not awaited. The methods it awaits contain no awaits of their own, so
            // the whole chain runs synchronously before the constructor returns.
            InitView();
        }

        /// <summary>
        /// Layout-inflation constructors: sensor identity, offsets and text fields keep their
        /// default values here.
        /// </summary>
        public BodySensorStaticView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            InitView();
        }

        public BodySensorStaticView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            InitView();           
        }

        /// <summary>
        /// ScaleType.Matrix makes ImageMatrix control where the drawable is drawn. The resource
        /// image is replaced by the generated bitmap once InitBitmap runs.
        /// </summary>
        private async Task InitView()
        {
            this.SetScaleType(ScaleType.Matrix);
            this.SetImageResource(Resource.Drawable.bodysensor);

            mSimpleGestureDetector = new GestureDetector(_context, new IPlotViewSimpleGestureListener(this));

            ImageMatrix = _CurrentMatrix;

            _InverseMatrix = new Matrix();
            ImageMatrix.Invert(_InverseMatrix);
            await InitBitmap();
        }

        /// <summary>
        /// Casts to BitmapDrawable, so any other drawable type throws InvalidCastException. The
        /// copy is scaled to 192×192 without filtering.
        /// </summary>
        private Drawable ResizeImage(Drawable image)
        {
            var d = (BitmapDrawable) image;
            var bitmap = d.Bitmap;
            var resizedbitmap = Bitmap.CreateScaledBitmap(bitmap, BITMAP_WIDTH, BITMAP_HEIGHT, false);
            return new BitmapDrawable(this.Resources, resizedbitmap);
        }

        public Guid SensorID
        {
            get { return _SensorID; }
        }

        public String SensorName
        {
            get { return _SensorName; }
        }

        public BodySensorImageView.ImageID AttchedImage
        {
            get { return _ImageID; }
        }

        public String MuslceName
        {
            get { return _MuscleName; }
        }

        /// <summary>
        /// Renders the gradient bitmap first, then applies _CurrentMatrix and its inverse.
        /// RecenterImage throws if no bitmap exists, so this order is required.
        /// </summary>
        public async Task InitBitmap()
        {
            await InitRadialGradientBitmap();

            SetImageBitmap(_OriginalBitmap);
            await RecenterImage();
        }

        /// <summary>
        /// Decodes bounds only, decodes a power-of-two downsample, then scales to exactly 192×192
        /// with filtering, so the touch bounds in OnTouchEvent still match the image.
        /// </summary>
        public async Task ChangeImage(int id)
        {
            BitmapFactory.Options op1 = await GetBitmapOptionsOfImageAsync(id);
            _OriginalBitmap = await LoadScaledDownBitmapForDisplayAsync(this.Resources, id, op1, BITMAP_WIDTH, BITMAP_HEIGHT);

            _OriginalBitmap = Bitmap.CreateScaledBitmap(_OriginalBitmap, BITMAP_WIDTH, BITMAP_HEIGHT, true);

            SetImageBitmap(_OriginalBitmap);

            System.Console.WriteLine("***************************Down Scale Original bitmap size:{0},width:{1},height:{2}",
                _OriginalBitmap.ByteCount, _OriginalBitmap.Width, _OriginalBitmap.Height);

            // Reset Cursor
            _CurrentPoint = null;
        }

        /// <summary>
        /// Set replaces the previous matrix before the offset is re-applied, so repeated calls
        /// never stack offsets.
        /// </summary>
        public void ChangeTransformMatrix(Matrix matrix)
        {
            _CurrentMatrix.Set(matrix);
            _CurrentMatrix.PreTranslate(X_Offset, Y_Offset);
            ImageMatrix = _CurrentMatrix;

            _InverseMatrix = new Matrix();
            ImageMatrix.Invert(_InverseMatrix);
        }

        /// <summary>
        /// Euclidean distance between the first two pointers; the event must carry at least two
        /// pointers.
        /// </summary>
        private float Spacing(MotionEvent e)
        {
            float val = e.GetX(0) - e.GetX(1);
            float val1 = e.GetY(0) - e.GetY(1);

            return FloatMath.Sqrt(val * val + val1 * val1);
        }

        /// <summary>
        /// Midpoint of the first two pointers, written into the supplied point rather than a new
        /// one.
        /// </summary>
        private void GetMidPoint(PointF point, MotionEvent e)
        {
            float x = e.GetX(0) + e.GetX(1);
            float y = e.GetY(0) + e.GetY(1);
            point.Set(x / 2.0f, y / 2.0f);
        }

        private async Task InitRadialGradientBitmap()
        {
            // Stops at 0 and 1 blend the two colours across the whole 96-pixel radius. The disc is
            // drawn first, then the badge circle, then the number on top.
            _RadialGradient = new RadialGradient(BITMAP_WIDTH / 2, BITMAP_HEIGHT / 2, BITMAP_RADIUS, new int[]
            {
                unchecked((int)0x8000FF00), -1
            }, new float[]
            {
                0.0f,
                1.0f
            }, Shader.TileMode.Clamp);
            _RadialGradientPaint = new Paint();
            _RadialGradientPaint.Dither = true;
            _RadialGradientPaint.SetShader(_RadialGradient);

            _OriginalBitmap = Bitmap.CreateBitmap(BITMAP_WIDTH, BITMAP_HEIGHT, Bitmap.Config.Argb8888);
            _OriginalCanvas = new Canvas(_OriginalBitmap);
            _OriginalCanvas.DrawCircle(BITMAP_WIDTH / 2, BITMAP_HEIGHT / 2, BITMAP_RADIUS, _RadialGradientPaint);
            _OriginalCanvas.DrawCircle(_Text_Background_X_Offset, _Text_Background_Y_Offset, TEXT_SIZE / 2.0f, _TextBackgroundPaint);
            _OriginalCanvas.DrawText(_DisplayName, _Text_X_Offset, _Text_Y_Offset, _TextPaint);

            SetImageBitmap(_OriginalBitmap);
        }

        /// <summary>
        /// Throws when there is no model or no series. Each non-empty series redraws the whole
        /// bitmap, so with several series the last non-empty one decides what is shown.
        /// </summary>
        public void InvalidateBodySensorImageView(float index)
        {
            if (_PlotModel == null || _PlotModel.SeriesDictionary.Count == 0)
            {
                throw new Exception("Only one line allowed in bodymap");
            }

            foreach (LineSeries series in _PlotModel.SeriesDictionary.Values)
            {
                var datas = series.GetData();
                float sum = 0.0f;
                foreach (DataPoint data in datas)
                {
                    sum += data.Y;
                }

                if (datas.Count() == 0)
                {
                    continue;
                }

                sum = sum / datas.Count();
                // The level uses the average of the series' data points; empty series are skipped.

                float level = (sum - _PlotModel.LowEdge)/(_PlotModel.HighEdge - _PlotModel.LowEdge);

                System.Console.WriteLine("average :{0}", sum);
                System.Console.WriteLine("level:{0}", level);

                InvalidateBodySensorImageViewInternal(level);
            }
        }

        /// <summary>
        /// Cancels and resets any rotate animation and clears the view animation before the view
        /// leaves the window.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            if (_Anim != null)
            {
                _Anim.Cancel();
                _Anim.Reset();
            }
            this.ClearAnimation();

            base.OnDetachedFromWindow();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            float[] pos = new float[]
            {
                e.GetX(),
                e.GetY()
            };

            // Refreshed on every touch so the mapping follows the current ImageMatrix.
            ImageMatrix.Invert(_InverseMatrix);
            _InverseMatrix.MapPoints(pos);

            System.Console.WriteLine("X:{0},Y:{1}", pos[0], pos[1]);

            // Bounds are strict, so a touch mapped exactly onto an edge pixel (0 or 192) counts as
            // outside.
            if (pos[0] > 0 && pos[0] < BITMAP_WIDTH && pos[1] > 0 && pos[1] < BITMAP_HEIGHT)
            {
                // Masking removes the pointer-index bits. Only the final Up matches, not PointerUp
                // from a secondary finger.
                MotionEventActions action = e.Action & MotionEventActions.Mask;

                switch (action)
                {
                    case MotionEventActions.Up:
                    {
                        FlipSelectState(e.GetX(), e.GetY());
                        break;
                    }
                }

                // Returning true for the Down inside the bounds keeps the gesture's later events,
                // including Up, coming to this view.
                return true;
            }
            else
            {
                // Touches outside the bitmap go to the default ImageView handling, so they are not
                // consumed here.
                return base.OnTouchEvent(e);
            }
        }

        /// <summary>
        /// Clears selection and stops animations without raising BodySensorClickedEvent, unlike
        /// FlipSelectState.
        /// </summary>
        public void DeSelectSensor()
        {
            _IsSelected = false;
            if (_Anim != null)
            {
                _Anim.Cancel();
                _Anim = null;
            }

            this.ClearAnimation();

            // The current drawable is only stopped when it is an AnimationDrawable; after
            // InitBitmap or ChangeImage it holds a bitmap drawable.
            AnimationDrawable AnimationImage = Drawable as AnimationDrawable;
            if (AnimationImage != null && AnimationImage.IsRunning)
            {
                AnimationImage.Stop();
            }
        }

        /// <summary>
        /// Toggles selection. Selecting starts a frame animation only when animation was requested
        /// and the drawable is an AnimationDrawable. Deselecting cancels both kinds of animation.
        /// The event reports the new state in both directions.
        /// </summary>
        private void FlipSelectState(float x, float y)
        {
            _IsSelected = !_IsSelected;
            if (_IsSelected)
            {
                if (_IsAnimation)
                {
                    
                    AnimationDrawable AnimationImage = Drawable as AnimationDrawable;
                    if (AnimationImage != null && !AnimationImage.IsRunning)
                    {
                        AnimationImage.Start();
                    }
                }
            }
            else
            {
                if (_Anim != null)
                {
                    _Anim.Cancel();
                    _Anim = null;
                }

                this.ClearAnimation();

                AnimationDrawable AnimationImage = Drawable as AnimationDrawable;
                if (AnimationImage != null && AnimationImage.IsRunning)
                {
                    AnimationImage.Stop();
                }
            }

            if (BodySensorClickedEvent != null)
            {
                BodySensorClickedEvent(this, new ClickBodySensorEventArgs(_SensorID, _SensorName, _IsSelected));
            }
        }

        /// <summary>
        /// Same layout as InitRadialGradientBitmap, but the first colour stop sits at level. For
        /// level 0.3 the inner 28.8 pixels (0.3 × 96) show a flat first colour before the blend
        /// begins.
        /// </summary>
        public void InvalidateBodySensorImageViewInternal(float level)
        {
            _RadialGradient = new RadialGradient(BITMAP_WIDTH / 2, BITMAP_HEIGHT / 2, BITMAP_RADIUS, new int[]
            {
                unchecked((int)0x8000FF00), -1
            }, new float[] 
            {
                level,
                1
            }, Shader.TileMode.Clamp);
            _RadialGradientPaint.SetShader(_RadialGradient);

            // The bitmap is reused, so it is cleared first; otherwise translucent pixels would
            // blend with the previous frame.
            _OriginalCanvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
            _OriginalCanvas.DrawCircle(BITMAP_WIDTH / 2, BITMAP_HEIGHT / 2, BITMAP_RADIUS, _RadialGradientPaint);
            _OriginalCanvas.DrawCircle(_Text_Background_X_Offset, _Text_Background_Y_Offset, TEXT_SIZE / 2.0f, _TextBackgroundPaint);
            _OriginalCanvas.DrawText(_DisplayName, _Text_X_Offset, _Text_Y_Offset, _TextPaint);

            // Re-setting the bitmap makes the ImageView redraw with the new pixels.
            SetImageBitmap(_OriginalBitmap);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            MeasureSpecMode widthMode = MeasureSpec.GetMode(widthMeasureSpec);
            int widthSize = MeasureSpec.GetSize(widthMeasureSpec);
            MeasureSpecMode heightMode = MeasureSpec.GetMode(heightMeasureSpec);
            int heightSize = MeasureSpec.GetSize(heightMeasureSpec);
        }

        /// <summary>
        /// The base class draws the bitmap first, so the 20-pixel ring appears on top of it.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if (_CurrentPoint != null)
            {
                Paint circlePaint = new Paint();
                circlePaint.SetARGB(255, 200, 255, 0);
                circlePaint.SetStyle(Paint.Style.Stroke);
                circlePaint.StrokeWidth = 4.0f;
                circlePaint.StrokeCap = Paint.Cap.Round;
                canvas.DrawCircle(_CurrentPoint.X, _CurrentPoint.Y, 20, circlePaint);
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            _Width = w;
            _Height = h;
        }

        /// <summary>
        /// Re-applies _CurrentMatrix and recomputes its inverse. Because the method is async, the
        /// exception for a missing bitmap is stored in the returned Task rather than thrown at the
        /// call.
        /// </summary>
        private async Task RecenterImage()
        {
            if (_OriginalBitmap == null)
            {
                throw new Exception("No original bitmap found");
            }
            else
            {
                ImageMatrix = _CurrentMatrix;
                _InverseMatrix = new Matrix();
                ImageMatrix.Invert(_InverseMatrix);
            }
        }

        /// <summary>
        /// With InJustDecodeBounds set, decoding fills OutWidth and OutHeight without allocating
        /// pixels, and the decoded result is null.
        /// </summary>
        private async Task<BitmapFactory.Options> GetBitmapOptionsOfImageAsync(int id)
        {
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };

            Bitmap result = await BitmapFactory.DecodeResourceAsync(this.Resources, id, options);

            int imageHeight = options.OutHeight;
            int imageWidth = options.OutWidth;

            return options;
        }

        /// <summary>
        /// Doubles the divisor until both halved dimensions fit the request. For a 1000×800 image
        /// and 192×192: 500/1 and 500/2 are still above 192, while 500/4 = 125 and 400/4 = 100 fit,
        /// so the result is 4. Images already within the request give 1.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options,
        int reqWidth, int reqHeight)
        {
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;
            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);
                while ((halfHeight / inSampleSize) > reqHeight
                        || (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }

            }
            return (int)inSampleSize;
        }

        /// <summary>
        /// Throws unless the mask and source have the same size. Where a mask pixel equals
        /// colorToReplace, the matching source pixel's red channel is forced to 255 while alpha,
        /// green and blue are kept.
        /// </summary>
        private Bitmap changeColor(Bitmap src, Bitmap mask, int colorToReplace, int colorThatWillReplace, bool flip) 
        {
            if (src.Width != mask.Width || src.Height != mask.Height) 
            {
                throw new Exception("mask and original bitmap not match");
            }

            int w = mask.Width;
            int h = mask.Height;
            int[] maskPixels = new int[w*h];
            int[] origPixels = new int[w*h];
            mask.GetPixels(maskPixels, 0, w, 0, 0, w, h);
            src.GetPixels(origPixels, 0, w, 0, 0, w, h);

            Bitmap result = Bitmap.CreateBitmap(w, h, src.GetConfig());

            for(int y = 0; y < h; y++) 
            {
                for(int x = 0; x < w; x++) 
                {
                    int index = y*w + x;
                    int color = maskPixels[index];
                    if (color == colorToReplace) 
                    {
                        // With flip, the index is mirrored within the row: for w = 192, x = 0 maps
                        // to 191 and x = 191 maps to 0. The mask is still read unmirrored.
                        int origIndex = flip ? (y + 1) * w - 1 - x : index;
                        int orig = origPixels[origIndex];

                        int aorig = Color.GetAlphaComponent(orig);
                        int rnew = 255;
                        int gorig = Color.GetGreenComponent(orig);
                        int borig = Color.GetBlueComponent(orig);

                        // The Color value converts implicitly to its packed int form for the pixel
                        // array.
                        origPixels[origIndex] = new Color(rnew, gorig, borig, aorig);
                    }
                }
            }
            result.SetPixels(origPixels, 0, w, 0, 0, w, h);
            return result;
        }

        /// <summary>
        /// Mutates the caller's options: sets the sample size from the bounds read earlier and
        /// turns off bounds-only decoding so pixels are actually decoded.
        /// </summary>
        public async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync(Android.Content.Res.Resources res, int id, BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            options.InSampleSize =
                CalculateInSampleSize(options, reqWidth, reqHeight);
            options.InJustDecodeBounds = false;

            Bitmap result = await BitmapFactory.DecodeResourceAsync(res, id, options);

            return result;
        }

        /// <summary>
        /// Not awaited, so any exception from RecenterImage stays inside the discarded Task.
        /// </summary>
        public void DoubleTapHandle()
        {
            RecenterImage();
        }

        /// <summary>
        /// Scale callbacks are left empty, so pinch gestures reported by the listener do not change
        /// this view.
        /// </summary>
        public void OnChangeScale(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {
        }

        public void OnScaleEnd(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {
        }

        public void OnScaleBegin()
        {
        }
    }
}
