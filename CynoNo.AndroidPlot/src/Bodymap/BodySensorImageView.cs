/*
 * Draws a 200-by-200 marker bitmap for one sensor: a radial-gradient disc with a numbered badge in
 * its top-left corner. The bitmap is shown through an image matrix that centres the disc on a
 * given point. The constructor computes the badge layout, then InitView paints the bitmap and
 * applies the matrix. InvalidateBodySensorImageView turns the average of the model's series into a
 * gradient stop and repaints the same bitmap in place through one retained canvas.
 * ChangeTransformMatrix repositions the marker when the outer transform changes, and a double tap
 * reapplies the stored matrix.
 */
using System;
using System.Linq;

using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content;
using CynoNo.AndroidPlot.Listeners;

using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;
using System.Threading.Tasks;

namespace CynoNo.AndroidPlot.Bodymap
{
    public class BodySensorImageView : ImageView, IPlotGestureHandler
    {

        /// <summary>
        /// BITMAP_RADIUS is half the 200-pixel side, so the disc drawn at (100, 100) touches all
        /// four edges of the bitmap.
        /// </summary>
        private static readonly int BITMAP_WIDTH = 200;
        private static readonly int BITMAP_HEIGHT = 200;
        private static readonly int BITMAP_RADIUS = 100;
        /// <summary>
        /// TEXT_SIZE doubles as the badge diameter: the badge circle has radius TEXT_SIZE / 2 and
        /// is centred at (40, 40), so it covers the bitmap's top-left 80-by-80 square.
        /// </summary>
        private static readonly float TEXT_SIZE = 80f;
        private static readonly int STEP_SUM = 10;

        private static readonly int EVENT_NONE = 0;
        private static readonly int EVENT_DRAG = 1;
        private static readonly int EVENT_ZOOM = 2;
        private static readonly int EVENT_CLICK = 3;

        public enum ImageID
        {
            Anterior = 0,
            Posterior = 1,
            Three = 2,
        }

        private Guid _SensorID;
        private string _SensorName;
        private string _MuscleName;

        private ImageID _ImageID;


        private Bitmap _OriginalBitmap;
        private Bitmap _OverlapBitmap;
        private Matrix _InverseMatrix;
        private Matrix _SavedMatrix = new Matrix();
        /// <summary>
        /// _CurrentMatrix is the caller's matrix pre-translated by the offsets; it is what the view
        /// shows and what RecenterImage restores.
        /// </summary>
        private Matrix _CurrentMatrix = new Matrix();
        /// <summary>
        /// _PlotModel supplies the series and the LowEdge/HighEdge range from which the gradient
        /// level is computed; the XML constructors leave it null.
        /// </summary>
        private PlotModel _PlotModel;
        /// <summary>
        /// _OriginalCanvas keeps drawing into the bitmap it was created with, so every repaint
        /// edits that bitmap in place rather than allocating a new one.
        /// </summary>
        private Canvas _OriginalCanvas;

        private Context _context;

        private GestureDetector mSimpleGestureDetector;

        //Display Image Width and Height
        private int _Width;
        private int _Height;

        private PointF _StartPoint = new PointF();
        private PointF _MidPoint = new PointF();
        private float _OldDist = 1f;
        private readonly float DRAG_SPACE_THRESHOLD = 10f;
        private int _EventMode = EVENT_NONE;
        private int _StepIndex;

        /// <summary>
        /// _CurrentPoint, in view coordinates, is where OnDraw strokes a ring; null means no ring,
        /// and ChangeImage resets it to null.
        /// </summary>
        private PointF _CurrentPoint;

        //Only suitble for android ui system;
        private float X_Offset;
        private float Y_Offset;

        private RadialGradient _RadialGradient;
        private Paint _RadialGradientPaint;

        private Paint _TextPaint = new Paint();
        private Paint _TextBackgroundPaint = new Paint();

        /// <summary>
        /// _DisplayName is the index passed to the main constructor, as text, drawn inside the
        /// badge.
        /// </summary>
        private string _DisplayName = string.Empty;

        /// <summary>
        /// Text and badge positions are in bitmap coordinates and are fixed once in the main
        /// constructor, before the first paint reads them.
        /// </summary>
        private float _Text_X_Offset;
        private float _Text_Y_Offset;

        private float _Text_Background_X_Offset;
        private float _Text_Background_Y_Offset;


        #region={muscle mapping string[][] to describe the attached muscle on the body}

        private int[] _RadialGradientColors = { Color.White, unchecked((int)0x80010000),  Color.White };
        private float[] _RadialGradientStops = { 0f ,0.20f, 1f};
        private string _CurrentSelectName = "No Muscle";

        private string[,] _GridMapping =
        {
            {"#C1D856","Row 1 Col 1"},
		{"#7DA7D9","Row 1 Col 2"},
		{"#F26522","Row 1 Col 3"},
		{"#0054A6","Row 1 Col 4"},
		{"#662D91","Row 1 Col 5"},

		{"#F7941D","Row 2 Col 1"},
		{"#0076A3","Row 2 Col 2"},
		{"#8DC63F","Row 2 Col 3"},
		{"#790000","Row 2 Col 4"},

		{"#003471","Row 2 Col 5"},

		{"#993333","Row 3 Col 1"},
		{"#FF3300","Row 3 Col 2"},
		{"#CC6666","Row 3 Col 3"},
		{"#CC9999","Row 3 Col 4"},
		{"#3CB878","Row 3 Col 5"},

		{"#CC3333","Row 4 Col 1"},
		{"#F26D7D","Row 4 Col 2"},
		{"#1CBBB4","Row 4 Col 3"},
		{"#FFCC33","Row 4 Col 4"},
		{"#5674B9","Row 4 Col 5"},

		{"#FF9966","Row 5 Col 1"},
		{"#662D91","Row 5 Col 2"},
		{"#8560A8","Row 5 Col 3"},
		{"#CCCC00","Row 5 Col 4"},
		{"#33FF66","Row 5 Col 5"},
	};

        private string[,] _GridMapping2 =
        {
            {"#2ED6CA","Row 1 Col 1"},
		    {"#00746B","Row 1 Col 2"},
		    {"#EBF2EB","Row 1 Col 3"},
		    {"#9E005D","Row 1 Col 4"},

		    {"#F26522","Row 2 Col 1"},
		    {"#FFFF00","Row 2 Col 2"},
		    {"#8393CA","Row 2 Col 3"},
		    {"#C4DF9B","Row 2 Col 4"},

		    {"#FF3333","Row 3 Col 1"},
		    {"#FFAC70","Row 3 Col 2"},
		    {"#0072BC","Row 3 Col 3"},
		    {"#6DD0F7","Row 3 Col 4"},

		    {"#CCCC00","Row 4 Col 1"},
		    {"#99FF00","Row 4 Col 2"},
		    {"#FF6666","Row 4 Col 3"},
		    {"#FF33CC","Row 4 Col 4"},
	};


        private string[,] _MuscleMapping =
        {
            {"#3EEA72","R OCCIPITOFRONTALIS"},
		    {"#AFD0A6","R LEVATOR LABII SUPERIORIS"},
		    {"#178CF6","R ZYGOMATICUS MINOR"},
		    {"#91EB59","R TEMPORALIS"},
		    {"#52EB07","R PROCERUS"},
		    {"#5454FD","R ZYGOMATICUS MAJOR"},
		    {"#6AC4A7","R MASSETER"},
		    {"#ACE38E","R ORBICULARIS ORIS"},
		    {"#A208D5","R ORBICULARIS OCULI"},
		    {"#2381E9","R DELTOID"},
		    {"#94DF8D","R PECTORALIS MAJOR"},
		    {"#CF7931","R DEPRESSOR ANGULI ORIS"},
		    {"#0EEF17","R STERNOCLEIDOMASTOID"},
		    {"#EBAF47","R TRAPEZIUS"},
		    {"#46BC7A","R RECTUS ABDOMINIS"},

		    {"#60E306","L TRAPEZIUS"},
		    {"#1C5859","L DELTOID"},
		    {"#967869","L LATISSIMUS DORSI"},
		    {"#F54948","L THORACOLUMBAR FASCIA"},
		    {"#19FC67","L GLUTEUS MEDIUS"},
		    {"#7C8508","L GLUTEUS MAXIMUS"},

		    { "#C1429A", "R BICEPS BRACHII" },
		    { "#C313B8", "R TRICEPS BRACHII" },
		    { "#CBD142", "R BRACHIORADIALIS" },
		    { "#95B921", "R ABDUCTOR POLLICIS BREVIS" },
		    { "#09D8FD", "R FLEXOR POLLICIS BREVIS" },
		    { "#0BF5E8", "R LUMBRICAL" },
		    { "#0AC1D7", "R FIRST DORSAL INTEROSSEOUS" },

		    {"#AA38B7","R GASTROCNEMIUS"},
		    {"#A5D5E0","R SOLEUS"},
		    {"#7E9468","R TIBIALIS ANTERIOR"},
		    {"#2642C2","R EXTENSOR DIGITORUM LONGUS"},
		    {"#ACC6DA","R PERONEUS LONGUS"},
		    {"#E85100","R EXTENSOR HALLUCIS LONGUS"},

		    {"#9A5704","R TENSOR FASCIAE LATAE"},
		    {"#7720C9","R SARTORIUS"},
		    {"#9F0E1C","R RECTUS FEMORIS"},
		    {"#1C8D36","R VASTUS MEDIALIS"},
		    {"#82ED4F","R VASTUS LATERALIS"},
		    {"#EEA45B","R ADDUCTOR LONGUS"},
		    {"#8C2BDF","R GRACILIS"},
		    {"#47F551","R PECTINEUS"},
		    {"#16EA41","R ILIOPSOAS"},
		    {"#0D4FB9","L GASTROCNEMIUS LATERAL HEAD"},

		    {"#F979DC","L GASTROCNEMIUS MEDIAL HEAD"},
		    {"#468716","L BICEPS FEMORIS"},
		    {"#76D6B2","L SEMITENDINOSUS"},
		    {"#8C967D","L ADDUCTOR MAGNUS"},

		    {"#87BC76","R CORRUGATOR SUPERCILII"},
		    {"#56FDFD","R BUCCINATOR"},
		    {"#9432B5","R RISORIUS"},
		    {"#82B597","R DEPRESSOR LABII INFERIORIS"},
		    {"#81417B","R MENTALIS"},
		    {"#FF3ACA","R SCALENE"},
		    {"#020FF0","R STERNOHYOID"},
		    {"#D840A0","R OMOHYOID"},
		    {"#63228B","R OMOHYOID"},
		    {"#90DE24","R EXTERNAL OBLIQUE"},

		    {"#941CB0","R SERRATUS ANTERIOR"},
		    {"#7C27C2","R LATISSIMUS DORSI"},
		    {"#89ACA5","R BRACHIALIS"},
		    {"#C19F31","R PRONATOR TERES"},
		    {"#BD28B5","R FLEXOR CARPI RADIALIS"},
		    {"#D56122","R PALMARIS LONGUS"},
		    {"#29F51B","R PALMARIS BREVIS"},
		    {"#79416F","R ABDUCTOR DIGITI MINIMI"},

		    {"#720024","L SEMISPINALIS"},
		    {"#2D155D","L SPLENIUS"},
		    {"#A22144","L TRAPEZIUS UPPER FIBERS"},
		    {"#36E2BF","L TRAPEZIUS MIDDLE FIBERS"},
		    {"#E2934F","L TRAPEZIUS LOWER FIBERS"},
		    {"#2C23C4","L INFRASPINATIS"},
		    {"#7F2847","L TERES MAJOR"},
		    {"#5EA8FF","L TRICEPS BRACHII"},
		    {"#D35B61","L ANCONEUS"},
		    {"#B44589","L EXTENSOR DIGITORUM"},
		    {"#4A56E2","L EXTENSOR CARPI ULNARIS"},

		    {"#B51DE5","L EXTENSOR CARPI RADIALIS"},
		    {"#5440C4","L EXTERNAL OBLIQUES"},
		    {"#FA856F","L VASTUS LATERALIS"},
		    {"#624B7C","L PLANTARIS"},
		    {"#4B7925","L SEMIMEMBRANOSUS"},
		    {"#CDADB9","L SEMIMEMBRANOSUS"},
        };
        #endregion
        public BodySensorImageView(Context context, PlotModel model, Matrix matrix, float x, float y, Guid id, string sensorName, string muslceName, int index, ImageID iid) : base(context)
        {
            _context = context;
            _PlotModel = model;

            // Subtracting half the bitmap size makes the bitmap's centre, not its corner, land on
            // (x, y): with x = 300 and y = 400 the offsets are 200 and 300, so bitmap pixel (100,
            // 100) maps to where the matrix sends (300, 400).
            X_Offset = x - BITMAP_WIDTH / 2;
            Y_Offset = y - BITMAP_HEIGHT / 2;

            _SensorID = id;
            _SensorName = sensorName;
            _MuscleName = muslceName;
            _ImageID = iid;

            _CurrentMatrix.Set(matrix);
            // PreTranslate applies the offset before the caller's matrix, so the offset lives in
            // the matrix's input space and is scaled and moved along with it;
            // ChangeTransformMatrix repeats this exact composition.
            _CurrentMatrix.PreTranslate(X_Offset, Y_Offset);
            _DisplayName = index.ToString();

            //Text Paint
            _TextPaint = new Paint();
            _TextPaint.AntiAlias = true;
            _TextPaint.TextSize = TEXT_SIZE;
            _TextPaint.StrokeWidth = 4;
            _TextPaint.SetStyle(Paint.Style.Fill);
            _TextPaint.Color = Color.White;
            

            _TextBackgroundPaint = new Paint();
            _TextBackgroundPaint.SetStyle(Paint.Style.Fill);
            _TextBackgroundPaint.SetARGB(255, 0, 158, 208);


            //Calculate the text display x and y offset;

            float width = _TextPaint.MeasureText(_DisplayName);
            // MeasureText gives the advance width used for horizontal centring, while
            // GetTextBounds gives the glyph height used to place the baseline.
            Rect bounds = new Rect();
            _TextPaint.GetTextBounds(_DisplayName, 0, _DisplayName.Length, bounds);
            int height = bounds.Height();

            // Centres the text on the badge centre (40, 40): x starts half the text width left of
            // 40 and the baseline sits half the glyph height below 40, so a width of 44 and a
            // height of 58 give x = 18 and baseline y = 69 (height / 2 is integer division).
            _Text_X_Offset = TEXT_SIZE / 2 -  width / 2;
            _Text_Y_Offset = TEXT_SIZE / 2 + height / 2;

            _Text_Background_X_Offset = TEXT_SIZE / 2;
            _Text_Background_Y_Offset = TEXT_SIZE / 2;

            // InitView must run after the offsets and display name are set, because the first
            // paint reads them.
            InitView();

        }

        /// <summary>
        /// The XML constructors leave the offsets at zero and the display name empty, so InitView
        /// draws with default paints.
        /// </summary>
        public BodySensorImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
            InitView();
        }

        public BodySensorImageView(Context context ,IAttributeSet attrs,int defStyleAttr) : base(context,attrs,defStyleAttr)
        {
            _context = context;
            InitView();
        }

        /// <summary>
        /// The scale type must be Matrix for ImageMatrix to take effect, and the gesture detector
        /// is created only after the bitmap and matrix are in place.
        /// </summary>
        private async Task InitView()
        {
            SetScaleType(ScaleType.Matrix);
            await InitBitmap();
            mSimpleGestureDetector = new GestureDetector(_context, new IPlotViewSimpleGestureListener(this) );
        }

        public Guid SensorID
        {
            get
            {
                return _SensorID;
            }
        }
        public string SensorName
        {
            get
            {
                return _SensorName;
            }
        }

        public ImageID AttchedImage
        {
            get
            {
                return _ImageID;
            }
        }
        public string MuslceName
        {
            get
            {
                return _MuscleName;
            }
        }
        /// <summary>
        /// Paints the initial bitmap, shows it, then applies _CurrentMatrix through RecenterImage,
        /// which throws if no bitmap was created.
        /// </summary>
        public async Task InitBitmap()
        {
            await InitRadialGradientBitmap();
            
            SetImageBitmap(_OriginalBitmap);
            await RecenterImage();
        }
        /// <summary>
        /// Replaces the marker with a drawable resource. Bounds are read first, then the image is
        /// decoded with a power-of-two sample size and finally stretched to exactly 200 by 200,
        /// which does not keep the aspect ratio: a 1600-by-1200 resource gets sample size 4,
        /// decodes at 400 by 300, then is squashed square.
        /// </summary>
        public async Task ChangeImage(int id)
        {
            var options = await GetBitmapOptionsOfImageAsync(id);
            _OriginalBitmap = await LoadScaledDownBitmapForDisplayAsync(Resources, id, options, BITMAP_WIDTH, BITMAP_HEIGHT);
            // The sampled decode is only roughly the target size, so this exact resize is what
            // guarantees a 200-by-200 bitmap.
            _OriginalBitmap = Bitmap.CreateScaledBitmap(_OriginalBitmap, BITMAP_WIDTH, BITMAP_HEIGHT, true);
            SetImageBitmap(_OriginalBitmap);
            Console.WriteLine("***************************Down Scale Original bitmap size:{0},width:{1},height:{2}", _OriginalBitmap.ByteCount, _OriginalBitmap.Width, _OriginalBitmap.Height);
            // Clearing _CurrentPoint removes any ring OnDraw would otherwise stroke over the new
            // image.
            _CurrentPoint = null;
        }
        /// <summary>
        /// Rebuilds _CurrentMatrix from a new outer matrix with the same offsets as the
        /// constructor, so the disc stays centred on its original point as the outer transform pans
        /// or zooms, and shows it immediately.
        /// </summary>
        public void ChangeTransformMatrix(Matrix matrix)
        {
            _CurrentMatrix.Set(matrix);
            _CurrentMatrix.PreTranslate(X_Offset, Y_Offset);
            ImageMatrix = _CurrentMatrix;
        }
        private float Spacing(MotionEvent e)
        {
            float x = e.GetX(0) - e.GetX(1);
            float y = e.GetY(0) - e.GetY(1);
            return (float)Math.Sqrt(x * x + y * y);
        }
        private void GetMidPoint(PointF point, MotionEvent e)
        {
            float x = e.GetX(0) + e.GetX(1);
            float y = e.GetY(0) + e.GetY(1);
            point.Set(x / 2, y / 2);
        }

        /// <summary>
        /// Creates the bitmap and its retained canvas, then paints disc, badge circle and text in
        /// that order so the number ends up on top; the first gradient stop starts at 0 here, and
        /// later repaints move it to the computed level.
        /// </summary>
        private async Task InitRadialGradientBitmap()
        {
            _RadialGradient = new RadialGradient(BITMAP_WIDTH / 2, BITMAP_HEIGHT / 2, 
                                                BITMAP_RADIUS, 
                                                new int[] { unchecked((int)0x80010000), Color.White},
                                                new float[] { 0f, 1f },
                                                Shader.TileMode.Clamp);

            _RadialGradientPaint = new Paint();
            _RadialGradientPaint.Dither = true;
            _RadialGradientPaint.SetShader(_RadialGradient);
            _OriginalBitmap = Bitmap.CreateBitmap(BITMAP_WIDTH, BITMAP_HEIGHT, Bitmap.Config.Argb8888);
            _OriginalCanvas = new Canvas(_OriginalBitmap);
            _OriginalCanvas.DrawCircle(BITMAP_WIDTH / 2, BITMAP_HEIGHT / 2, BITMAP_RADIUS, _RadialGradientPaint);
            _OriginalCanvas.DrawCircle(_Text_Background_X_Offset , _Text_Background_Y_Offset, TEXT_SIZE / 2 ,_TextBackgroundPaint);
            _OriginalCanvas.DrawText(_DisplayName, _Text_X_Offset, _Text_Y_Offset, _TextPaint);
            SetImageBitmap(_OriginalBitmap);
        }

        /// <summary>
        /// The level is the series' average Y normalised between LowEdge and HighEdge: with edges 0
        /// and 100 and an average of 25, level is 0.25. An empty series is skipped, and equal edges
        /// divide by zero.
        /// </summary>
        public void InvalidateBodySensorImageView(float index)
        {
            // A null model or one with no series throws, unlike an empty series below, which is
            // only skipped.
            if(_PlotModel == null || _PlotModel.SeriesDictionary.Count == 0)
            {
                throw new Exception("Only one line allowed in bodymap");
            }

            // Each non-empty series repaints the whole bitmap and each repaint clears the previous
            // one, so with several series only the last non-empty one stays visible.
            foreach(LineSeries series in _PlotModel.SeriesDictionary.Values)
            {
                var dataArry = series.GetData();

                float avarage = 0f;

                foreach (DataPoint p in dataArry)
                {
                    avarage += p.Y;
                }

                if (dataArry.Count() == 0)
                {
                    continue;
                }

                avarage /= dataArry.Count();

               

                // The level is not clamped: an average above HighEdge gives a value over 1, which
                // goes straight into the gradient stops.
                float level = ((avarage - _PlotModel.LowEdge)) / (_PlotModel.HighEdge - _PlotModel.LowEdge);


                Console.WriteLine("average :{0}", avarage);
                Console.WriteLine("level:{0}",level);

                InvalidateBodySensorImageViewInternal(level);
            }


            
        }

        /// <summary>
        /// Repaints with the first gradient colour held solid from the centre out to level times
        /// the radius, then blending to white at the edge: level 0.25 keeps it solid for 25 of the
        /// 100 pixels. It needs the paint and canvas created by InitRadialGradientBitmap.
        /// </summary>
        public void InvalidateBodySensorImageViewInternal(float level)
        {
            _RadialGradient = new RadialGradient(BITMAP_WIDTH / 2, BITMAP_HEIGHT / 2,
                                                BITMAP_RADIUS,
                                                new int[] { unchecked((int)0x80010000), Color.White },
                                                new float[] { level, 1f },
                                                Shader.TileMode.Clamp);

            _RadialGradientPaint.SetShader(_RadialGradient);
            // Clearing to transparent first keeps the new disc from being composited over the
            // previous one; the badge and text are then redrawn because the clear erased them too.
            _OriginalCanvas.DrawColor(Color.Transparent,PorterDuff.Mode.Clear);
            _OriginalCanvas.DrawCircle(BITMAP_WIDTH / 2, BITMAP_HEIGHT / 2, BITMAP_RADIUS, _RadialGradientPaint);
            _OriginalCanvas.DrawCircle(_Text_Background_X_Offset, _Text_Background_Y_Offset, TEXT_SIZE / 2, _TextBackgroundPaint);
            _OriginalCanvas.DrawText(_DisplayName, _Text_X_Offset, _Text_Y_Offset, _TextPaint);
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
        /// The ring is drawn after the image so it appears on top, with a 20-pixel radius and a
        /// 4-pixel stroke, and only while _CurrentPoint is non-null.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if(_CurrentPoint != null)
            {
                Paint paint = new Paint();
                paint.SetARGB(255, 200, 255, 0);
                paint.SetStyle(Paint.Style.Stroke);
                paint.StrokeWidth = 4f;
                paint.StrokeCap = Paint.Cap.Round;

                canvas.DrawCircle(_CurrentPoint.X, _CurrentPoint.Y,20, paint);
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            _Width = w;
            _Height = h;
        }

        /// <summary>
        /// Restores the position last set by the constructor or ChangeTransformMatrix by reapplying
        /// _CurrentMatrix; it throws when no bitmap has been created.
        /// </summary>
        private async Task RecenterImage()
        {
            if (_OriginalBitmap == null)
            {
                throw new Exception("No original bitmap found");
            }
            ImageMatrix = _CurrentMatrix;
        }

        #region{following code may be used later}
        /// <summary>
        /// Reads only the resource's dimensions into OutWidth and OutHeight; the returned options
        /// are meant for LoadScaledDownBitmapForDisplayAsync, which relies on those fields and
        /// switches bounds-only mode back off.
        /// </summary>
        private async Task<BitmapFactory.Options> GetBitmapOptionsOfImageAsync(int id)
        {
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            // The result will be null because InJustDecodeBounds == true.
            Bitmap result = await BitmapFactory.DecodeResourceAsync(Resources, id, options);
            int imageHeight = options.OutHeight;
            int imageWidth = options.OutWidth;


            return options;
        }

        /// <summary>
        /// Returns 1 when the image already fits; otherwise doubles the factor until both
        /// half-dimensions divided by it are no larger than requested. For 1600 by 1200 into 200 by
        /// 200 the halves are 800 and 600, the factor passes 1 and 2 and stops at 4, where 600 / 4
        /// = 150 and 800 / 4 = 200.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                // Double inSampleSize while either halved dimension is still larger
                // than the requested height or width.
                while ((halfHeight / inSampleSize) > reqHeight
                        || (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            // The result is always a power of two, at least 1.
            return (int)inSampleSize;
        }


        private Bitmap changeColor(Bitmap src, Bitmap mask, int colorToReplace, int colorThatWillReplace, bool flip)
        {
            if (src.Width != mask.Width || src.Height != mask.Height)
            {
                throw new Exception("mask and original bitmap not match");
            }


            int width = mask.Width;
            int height = mask.Height;

            int[] maskColorArry = new int[width * height];
            int[] srcColorArry = new int[width * height];

            mask.GetPixels(maskColorArry, 0, width, 0, 0, width, height);
            src.GetPixels(srcColorArry, 0, width, 0, 0, width, height);

            Bitmap bitmap = Bitmap.CreateBitmap(width, height, src.GetConfig());



            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    int index = i * width + j;
                    int color = maskColorArry[index];

                    if (color == colorToReplace)
                    {

                        int nindex = (flip) ? (((i + 1) * width) - j - 1) : index;

                        int a = (Color.GetAlphaComponent(srcColorArry[nindex]));
                        int r = (255);
                        int g = (Color.GetGreenComponent(srcColorArry[nindex]));
                        int b = (Color.GetBlueComponent(srcColorArry[nindex]));

                        srcColorArry[nindex] = new Color(r, g, b, a);

                    }
                }
            }

            bitmap.SetPixels(srcColorArry, 0, width, 0, 0, width, height);
            return bitmap;
        }

        /// <summary>
        /// Mutates the caller's options: it sets InSampleSize from the bounds already read, then
        /// turns off bounds-only mode so the decode returns pixels.
        /// </summary>
        public async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync(Android.Content.Res.Resources res, int id, BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Calculate inSampleSize
            options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            return await BitmapFactory.DecodeResourceAsync(res, id, options);

        }

        #endregion

        #region ={implements of IPlotGestureHandler interface

        /// <summary>
        /// A double tap returns the marker to the position held in _CurrentMatrix.
        /// </summary>
        public void DoubleTapHandle()
        {
            RecenterImage();
        }

        public void OnChangeScale(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {
        }

        public void OnScaleEnd(float accumulatedScale, float currentscale, GestureOrientation orientation, GestureMode mode)
        {
        }

        public void OnScaleBegin()
        {
        }
        #endregion ={end region

    }
}
