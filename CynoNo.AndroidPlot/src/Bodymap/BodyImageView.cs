/*
 * An image view that shows a body diagram bitmap over a same-sized colour-coded mask, pans it with
 * one finger and pinch-zooms it with two, and turns taps or drag-and-drop positions into region
 * names. The touch and drag handlers keep _CurrentMatrix, which is applied as ImageMatrix, and its
 * inverse _InverseMatrix. DropTest maps a view point through that inverse into bitmap pixels,
 * reads the mask colour there, and looks it up in a colour-to-name table. On a match it shows a
 * highlighted copy of the image. Results leave through ViewDropEvent, ViewDragEvent and
 * ViewTransformEvent. ChangeImage or ChangeImageAsync must load both bitmaps before RecenterImage
 * runs, because recentring throws when either bitmap is null.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Util;
using CynoNo.AndroidPlot.Listeners;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Events;
using System.Threading.Tasks;

namespace CynoNo.AndroidPlot.Bodymap
{
	public class BodyImageView : ImageView, IDropZoneView, IPlotGestureHandler
	{
		/// <summary>
		/// Raised when a tap, a touch that ends without moving more than DRAG_SPACE_THRESHOLD,
		/// lands on a mapped region. It carries the region name, the tap point in bitmap pixel
		/// coordinates and the image id cast to int.
		/// </summary>
		public event EventHandler<OnViewDropEventArgs> ViewDropEvent;
		public event EventHandler<OnTouchUpEventArgs> TouchUpEvent;
		/// <summary>
		/// Raised when a drag-and-drop drop lands on a mapped region. It carries the dragged view
		/// taken from the drag's local state, the drop point in bitmap coordinates, the region name
		/// and the image id.
		/// </summary>
		public event EventHandler<OnViewDragEventArgs> ViewDragEvent;
		/// <summary>
		/// Raised with _CurrentMatrix after each accepted zoom step, each pan move, pointer-up, the
		/// end of a pan and every recentre, so listeners can follow the view transform.
		/// </summary>
		public event EventHandler<OnViewTransformEventArgs> ViewTransformEvent;

		/// <summary>
		/// Snapshot of the transform taken when a gesture starts. Each move rebuilds _CurrentMatrix
		/// from this snapshot plus the total offset or scale since the start, so per-move steps
		/// never compound.
		/// </summary>
		private Matrix _SavedMatrix = new Matrix();
		private Matrix _CurrentMatrix = new Matrix();
		private Bitmap _OriginalBitmap;
		private Bitmap _MaskBitmap;
		private Bitmap _OverlapBitmap;
		/// <summary>
		/// Inverse of ImageMatrix that maps view coordinates to bitmap pixel coordinates. Only
		/// ResetCoordinate rebuilds it, which happens on touch Up, drag end, image load and
		/// recentre.
		/// </summary>
		private Matrix _InverseMatrix;
		private Context _context;

		/// <summary>
		/// Values for _EventMode. A Down sets CLICK, movement past the threshold turns it into
		/// DRAG, and a second finger more than 10 px from the first turns it into ZOOM. A second
		/// pointer lifting sets NONE.
		/// </summary>
		static readonly int EVENT_NONE = 0;
		static readonly int EVENT_DRAG = 1;
		static readonly int EVENT_ZOOM = 2;
		static readonly int EVENT_CLICK = 3;

		private float _OldDist = 1f;
		/// <summary>
		/// Per-axis distance in view pixels. For example, a Down at (100,100) followed by a move to
		/// (105,112) differs by 12 in Y, so the gesture becomes a pan.
		/// </summary>
		private readonly float DRAG_SPACE_THRESHOLD = 10f;
		private int _EventMode = EVENT_NONE;

		/// <summary>
		/// Zero until OnSizeChanged supplies the real view size.
		/// </summary>
		private int _Width, _Height;
		private PointF _StartPoint = new PointF();
		private PointF _MidPoint = new PointF();

		/// <summary>
		/// Last region name DropTest matched. A hit on the same name makes DropTest return false,
		/// so repeated Location events over one region do not rebuild the highlight. Callers set it
		/// to null before a final test so the result still reports.
		/// </summary>
		private string _CurrentSelectName = "No Muscle";
		/// <summary>
		/// View-space point of the last colour match, or null after a miss or an image change.
		/// </summary>
		private PointF _CurrentPoint;
		/// <summary>
		/// Selects which colour table DropTest searches and which side letter it adds to mirrored
		/// hits.
		/// </summary>
		private BodySensorImageView.ImageID _CurrentImageID;

		private GestureDetector mSimpleGestureDetector;

		/// <summary>
		/// Rows of {"#RRGGBB" colour, label} that DropTest searches when the image id is Three.
		/// Matching is case-insensitive, and the first matching row wins.
		/// </summary>
		private string[,] _GridMapping = new string[,]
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

		private string[,] _GridMapping2 = new string[,]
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

		private string[,] _MuscleMapping2 = new string[,]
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
		{"#CBD142","R BRACHIORADIALIS"},
		{"#95B921", "R ABDUCTOR POLLICIS BREVIS"},
		{"#09D8FD", "R FLEXOR POLLICIS BREVIS"},
		{"#0BF5E8", "R LUMBRICAL"},
		{"#0AC1D7", "R FIRST DORSAL INTEROSSEOUS"},
		{"#AA38B7","R GASTROCNEMIUS"},
		{"#A5D5E0","R SOLEUS"},
		{"#7E9468","R TIBIALIS ANTERIOR"},
		{"#2642C2", "R EXTENSOR DIGITORUM LONGUS"},
		{"#ACC6DA", "R PERONEUS LONGUS"},
		{"#E85100","R EXTENSOR HALLUCIS LONGUS"},
		{"#9A5704", "R TENSOR FASCIAE LATAE"},
		{"#7720C9","R SARTORIUS"},
		{"#9F0E1C", "R RECTUS FEMORIS"},
		{"#1C8D36","R VASTUS MEDIALIS"},
		{"#82ED4F","R VASTUS LATERALIS"},
		{"#EEA45B","R ADDUCTOR LONGUS"},
		{"#8C2BDF","R GRACILIS"},
		{"#47F551","R PECTINEUS"},
		{"#16EA41","R ILIOPSOAS"},
		{"#0D4FB9","L GASTROCNEMIUS LATERAL HEAD"},
		{"#F979DC", "L GASTROCNEMIUS MEDIAL HEAD"},
		{"#468716","L BICEPS FEMORIS"},
		{"#76D6B2","L SEMITENDINOSUS"},
		{"#8C967D","L ADDUCTOR MAGNUS"},
		{"#87BC76", "R CORRUGATOR SUPERCILII"},
		{"#56FDFD", "R BUCCINATOR"},
		{"#9432B5", "R RISORIUS"},
		{"#82B597", "R DEPRESSOR LABII INFERIORIS"},
		{"#81417B", "R MENTALIS"},
		{"#FF3ACA", "R SCALENE"},
		{"#020FF0", "R STERNOHYOID"},
		{"#D840A0", "R OMOHYOID"},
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
		{"#CDADB9","L SEMIMEMBRANOSUS"}
		};

		/// <summary>
		/// Colour table DropTest uses for both the Anterior and Posterior images, with the region
		/// name in the second column. Some colours repeat, such as "#744f2e" on rows "4" and "47";
		/// the search stops at the first match, so that colour reports "4".
		/// </summary>
		private string[,] _MuscleMapping = new string[,]{
		{"#746252","1"},
		{"#f3a360","2"},
		{"#f5ccaa","3"},
		{"#744f2e","4"},
		{"#f0646a","5"},
		{"#6c0f12","6"},
		{"#eb2026","7"},
		{"#6d2f30","8"},
		{"#cbc591","9"},
		{"#7e7930","10"},
		{"#cbc02c","11"},
		{"#dacd55","12"},
		{"#97d0a1","13"},
		{"#66bd67","14"},
		{"#00733b","15"},
		{"#75c48b","16"},
		{"#00a54f","17"},
		{"#34b373","18"},
		{"#005270","19"},
		{"#6667a4","20"},
		{"#4f58a6","21"},
		{"#2e348e","22"},
		{"#8a8ac2","23"},
		{"#27235d","24"},
		{"#8588bb","25"},
		{"#4dc2f0","26"},
		{"#2aaae1","27"},
		{"#215b6f","28"},
		{"#0087bc","29"},
		{"#1e373f","30"},
		{"#b81e70","31"},
		{"#ea0889","32"},
		{"#e34f9b","33"},
		{"#6b1141","34"},
		{"#6d204d","35"},
		{"#cb5427","36"},
		{"#886555","37"},
		{"#804d33","38"},
		{"#7f351a","39"},
		{"#f69867","40"},
		{"#f16823","41"},
		{"#b2539e","42"},
		{"#a35ca1","43"},
		{"#c580b6","44"},
		{"#8f278c","45"},
		{"#f2a460","46"},
		{"#744f2e","47"},
		{"#005270","48"},
		{"#50c1ef","49"},
		{"#6c1013","50"},
		{"#e92328","51"},
		{"#6d2f30","52"},
		{"#f06369","53"},
		{"#cac48f","54"},
		{"#cac12d","55"},
		{"#d8cb54","56"},
		{"#7e7930","57"},
		{"#96d0a2","58"},
		{"#67bd67","59"},
		{"#00733b","60"},
		{"#75c48c","61"},
		{"#00a54d","62"},
		{"#33b272","63"},
		{"#2aa9e0","64"},
		{"#2d368c","65"},
		{"#6667a4","66"},
		{"#8989c2","67"},
		{"#26245d","68"},
		{"#b71f6f","69"},
		{"#e80f89","70"},
		{"#e24f9b","71"},
		{"#6b1141","72"},
		{"#804d33","73"},
		{"#cb5528","74"},
		{"#f16924","75"},
		{"#f69868","76"},
		{"#8f278a","77"},
		};



		/// <summary>
		/// This is the only constructor that stores the context later passed to the
		/// GestureDetector. It loads the image synchronously, scaled to fit 812x1560.
		/// </summary>
		public BodyImageView(Context context) : base(context)
		{
			_context = context;
			InitView();
		}

		/// <summary>
		/// Starts InitViewAsync without awaiting it, so the image, recentring and gesture detector
		/// are set up only when that task completes.
		/// </summary>
		public BodyImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InitViewAsync();
		}

		public BodyImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			InitViewAsync();
		}

		/// <summary>
		/// The order matters. ScaleType.Matrix must be set first, the bitmaps must be loaded before
		/// RecenterImage (which throws without them), and the detector and drag handler come last.
		/// At construction _Width and _Height are still 0, so this recentre uses scale 0;
		/// OnSizeChanged recentres again once the view has a real size.
		/// </summary>
		private void InitView()
		{
			System.Console.WriteLine("InitView BodyImageViewAsync");
			// Matrix scale type makes the ImageView draw through ImageMatrix, which the whole pan
			// and zoom scheme depends on.
			SetScaleType(ScaleType.Matrix);
			this.ChangeImage(BodySensorImageView.ImageID.Anterior);
			RecenterImage();
			mSimpleGestureDetector = new GestureDetector(_context, new IPlotViewSimpleGestureListener(this));
			this.Drag += new EventHandler<DragEventArgs>(MyImageView_Drag);
		}

		private async Task InitViewAsync()
		{
			System.Console.WriteLine("InitView BodyImageViewAsync");
			SetScaleType(ScaleType.Matrix);
			await this.ChangeImageAsync(BodySensorImageView.ImageID.Anterior);
			await RecenterImageAsync();
			mSimpleGestureDetector = new GestureDetector(_context, new IPlotViewSimpleGestureListener(this));
			this.Drag += new EventHandler<DragEventArgs>(MyImageView_Drag);
		}

		/// <summary>
		/// Frees both bitmaps' pixel memory when the view leaves its window and clears the
		/// references.
		/// </summary>
		protected override void OnDetachedFromWindow()
		{
			if (_OriginalBitmap != null)
			{
				_OriginalBitmap.Recycle();
				_OriginalBitmap = null;
			}

			if (_MaskBitmap != null)
			{
				_MaskBitmap.Recycle();
				_MaskBitmap = null;
			}
			System.GC.Collect();
			base.OnDetachedFromWindow();
		}

		/// <summary>
		/// Started is accepted so the view receives the later drag events. Location runs DropTest
		/// so the region under the pointer is highlighted while dragging. Ended refreshes the
		/// inverse matrix. Drop reports the region.
		/// </summary>
		private void MyImageView_Drag(object sender, DragEventArgs e)
		{
			DragEvent evt = e.Event;
			switch (evt.Action)
			{

				case DragAction.Entered:
					break;
				case DragAction.Started:
					// Marking Started as handled tells Android this view wants the Location and
					// Drop events of this drag.
					e.Handled = true;
					break;
				case DragAction.Ended:
					ResetCoordinate();
					break;
				case DragAction.Location:
					DropTest(e.Event.GetX(), e.Event.GetY());
					break;
				case DragAction.Exited:
					break;
				case DragAction.Drop:
					e.Handled = true;

					ClipData data = e.Event.ClipData;
					if (data != null)
					{
						Console.WriteLine("Item:{0} drop at X:{1},Y:{2}", data.GetItemAt(0).Text, e.Event.GetX(), e.Event.GetY());
					}
					// Clearing the last name lets DropTest count the drop region as new even after
					// Location has already highlighted it, so it returns true and the event fires.
					_CurrentSelectName = null;
					if (DropTest(e.Event.GetX(), e.Event.GetY()))
					{
						float[] dst1 = { e.Event.GetX(), e.Event.GetY() };
						// Converts the drop point to bitmap pixels. For example, with scale 0.5
						// and offset (10,0), view x 210 maps to bitmap x 400.
						_InverseMatrix.MapPoints(dst1);
						if (ViewDragEvent != null)
						{
							PointF pointf = new PointF();
							pointf.X = dst1[0];
							pointf.Y = dst1[1];
							// The drag must have been started with a View as its local state, or
							// this cast throws.
							ViewDragEvent(this, new OnViewDragEventArgs((View)e.Event.LocalState, pointf, _CurrentSelectName, (int)_CurrentImageID));
						}
					}
					break;
			}
		}

		/// <summary>
		/// Drives the gesture state machine in _EventMode and applies _CurrentMatrix as ImageMatrix
		/// after every event. It returns true for every event, so this view consumes whole touch
		/// sequences.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			// Masking removes the pointer-index bits, so PointerDown and PointerUp match for
			// whichever finger caused them.
			switch (e.Action & MotionEventActions.Mask)
			{
				case MotionEventActions.Down:
					_SavedMatrix.Set(_CurrentMatrix);
					_StartPoint.Set(e.GetX(), e.GetY());
					_EventMode = EVENT_CLICK;
					break;
				case MotionEventActions.Move:
					if (_EventMode == EVENT_ZOOM)
					{
						// The zoom factor is the current finger spacing divided by the spacing at
						// PointerDown, applied to the snapshot around the initial midpoint. For
						// example, fingers 100 px apart at the start and 150 px apart now give a
						// scale of 1.5.
						float newDist = Spacing(e);
						// Spacings of 10 px or less are skipped so that nearly touching fingers
						// cannot produce extreme ratios.
						if (newDist > 10f)
						{
							float scale = newDist / _OldDist;
							// The scale is tried on a scratch matrix first. The step is kept only
							// if the resulting X scale stays between 0.2 and 3.0; otherwise the
							// previous transform stays in place.
							Matrix mx = new Matrix();
							mx.Set(_SavedMatrix);
							mx.PostScale(scale, scale, _MidPoint.X, _MidPoint.Y);
							float[] matrixValue = new float[9];
							mx.GetValues(matrixValue);
							float x_scale = matrixValue[Matrix.MscaleX];
							float y_scale = matrixValue[Matrix.MscaleY];
							if (x_scale < 3.0f && x_scale > 0.2)
							{
								_CurrentMatrix.Set(_SavedMatrix);
								_CurrentMatrix.PostScale(scale, scale, _MidPoint.X, _MidPoint.Y);
								if (ViewTransformEvent != null)
								{
									ViewTransformEvent(this, new OnViewTransformEventArgs(_CurrentMatrix));
								}
							}
						}
					}
					else if (_EventMode == EVENT_DRAG)
					{
						// Pan uses the total offset from the Down point, not the offset since the
						// last move.
						_CurrentMatrix.Set(_SavedMatrix);
						_CurrentMatrix.PostTranslate(e.GetX() - _StartPoint.X, e.GetY() - _StartPoint.Y);
						if (ViewTransformEvent != null)
						{
							ViewTransformEvent(this, new OnViewTransformEventArgs(_CurrentMatrix));
						}
					}
					else if (_EventMode == EVENT_CLICK)
					{
						// Leaving the threshold box switches to a pan and moves the image at once.
						// This first step does not raise ViewTransformEvent.
						if (Math.Abs(_StartPoint.X - e.GetX()) > DRAG_SPACE_THRESHOLD || Math.Abs(_StartPoint.Y - e.GetY()) > DRAG_SPACE_THRESHOLD)
						{
							_EventMode = EVENT_DRAG;
							_CurrentMatrix.Set(_SavedMatrix);
							_CurrentMatrix.PostTranslate(e.GetX() - _StartPoint.X, e.GetY() - _StartPoint.Y);
						}
					}
					break;
				case MotionEventActions.PointerDown:
					// Measured when a second finger goes down. If the fingers are 10 px or closer,
					// the mode is left as it was.
					_OldDist = Spacing(e);
					if (_OldDist > 10f)
					{
						// Re-snapshots the transform so the zoom builds on any pan already done in
						// this gesture.
						_SavedMatrix.Set(_CurrentMatrix);
						GetMidPoint(_MidPoint, e);
						_EventMode = EVENT_ZOOM;
					}
					break;
				case MotionEventActions.PointerUp:
					// Lifting one of two fingers ends the zoom. The remaining finger's moves do
					// nothing until a new Down, because the mode is now NONE.
					_EventMode = EVENT_NONE;
					if (ViewTransformEvent != null)
					{
						ViewTransformEvent(this, new OnViewTransformEventArgs(_CurrentMatrix));
					}
					break;
				case MotionEventActions.Up:
					// ImageMatrix already holds the transform from the last Move, so the inverse
					// computed here matches what is on screen before DropTest maps the tap.
					ResetCoordinate();
					if (_EventMode == EVENT_CLICK)
					{
						// Cleared for the same reason as in the drop path: a tap on the already
						// highlighted region still reports.
						_CurrentSelectName = null;
						if (DropTest(e.GetX(), e.GetY()))
						{
							float[] dst = { e.GetX(), e.GetY() };
							_InverseMatrix.MapPoints(dst);
							Console.WriteLine("inverse point X:{0},Y:{1}", dst[0], dst[1]);
							if (ViewDropEvent != null)
							{
								PointF pointf = new PointF();
								pointf.X = dst[0]; pointf.Y = dst[1];
								ViewDropEvent(this, new OnViewDropEventArgs(_CurrentSelectName, pointf,(int)_CurrentImageID));
							}
						}
					}
					if (_EventMode == EVENT_DRAG)
					{
						if (ViewTransformEvent != null)
						{
							ViewTransformEvent(this, new OnViewTransformEventArgs(_CurrentMatrix));
						}
					}
					break;
			}
			// The detector sees every event after this view's own handling. Its listener was given
			// this view.
			mSimpleGestureDetector.OnTouchEvent(e);
			ImageMatrix = _CurrentMatrix;
			return true;
		}

		/// <summary>
		/// Distance between pointers 0 and 1; for example (0,0) and (30,40) give 50. It is called
		/// only from PointerDown and from ZOOM moves, where at least two pointers are down.
		/// </summary>
		private float Spacing(MotionEvent e)
		{
			float x = e.GetX(0) - e.GetX(1);
			float y = e.GetY(0) - e.GetY(1);
			return FloatMath.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// Average of pointers 0 and 1; for example (0,0) and (30,40) give (15,20).
		/// </summary>
		private void GetMidPoint(PointF point, MotionEvent e)
		{
			float x = e.GetX(0) + e.GetX(1);
			float y = e.GetY(0) + e.GetY(1);
			point.Set(x / 2, y / 2);

		}

		/// <summary>
		/// Returns true only when the point maps inside the bitmap onto a mask colour found in the
		/// current table. For the muscle tables the name must also differ from _CurrentSelectName.
		/// On success it stores the name and point and shows a highlighted copy. On a repeated name
		/// it returns false but has still updated _CurrentPoint.
		/// </summary>
		private bool DropTest(float x, float y)
		{
			PointF pointf = new PointF(x, y);
			float[] points = { x, y };
			_InverseMatrix.MapPoints(points);
			bool flip = false;
			// The bounds test runs in bitmap pixel space after inverse mapping and includes both
			// edges.
			if (points[0] >= 0 && points[0] <= _OriginalBitmap.Width && points[1] >= 0 && points[1] >= 0 && points[1] <= _OriginalBitmap.Height)
			{
				// Only the left half of the mask carries distinct colours per muscle, so a point
				// on the right half is mirrored across the centre and the muscle name gets a
				// side letter. For example, on an 812 px wide bitmap, x = 700 is looked up
				// at x = 112.
				if (points[0] > _OriginalBitmap.Width / 2)
				{
					flip = true;
					points[0] = _OriginalBitmap.Width - points[0];
				}
				int color = _MaskBitmap.GetPixel((int)points[0], (int)points[1]);
				// Drops alpha and formats six uppercase hex digits. For example, pixel 0xFF12AB34
				// becomes "#12AB34", which the case-insensitive comparison can match against
				// either letter case in the tables.
				string hexColor = "#" + (0x00ffffff & color).ToString("X6");
				// On the Anterior image, mirrored right-half hits get an "L" prefix.
				if (_CurrentImageID == BodySensorImageView.ImageID.Anterior)
				{
					for (int i = 0; i <= _MuscleMapping.GetUpperBound(0); i++)
					{
						if (_MuscleMapping[i, 0].Equals(hexColor, StringComparison.OrdinalIgnoreCase))
						{
							_CurrentPoint = new PointF(x, y);
							if (flip)
							{
								// The side letter goes in front of the table name, so region "39"
								// mirrored reads "L39".
								string nameFlip = "L" + _MuscleMapping[i, 1];
								if (_CurrentSelectName == nameFlip)
								{
									return false;
								}
								else
								{
									_CurrentSelectName = nameFlip;
								}
								// Passes the full ARGB pixel value, alpha included, because
								// changeColor compares whole mask pixels. The flip flag makes the
								// highlight land on the right half the user touched.
								_OverlapBitmap = changeColor(_OriginalBitmap, _MaskBitmap, color, unchecked((int)Color.Black), true);
							}
							else
							{
								string name = _MuscleMapping[i, 1];
								if (_CurrentSelectName == name)
								{
									return false;
								}
								else
								{
									_CurrentSelectName = name;
								}
								_OverlapBitmap = changeColor(_OriginalBitmap, _MaskBitmap, color, unchecked((int)Color.Black), false);
							}
							// Shows a newly built full-size copy; the unmodified original stays in
							// _OriginalBitmap for the next highlight.
							SetImageBitmap(_OverlapBitmap);
							this.Invalidate();
							return true;
						}
					}
				}
				else if (_CurrentImageID == BodySensorImageView.ImageID.Posterior)
				{
					for (int i = 0; i <= _MuscleMapping.GetUpperBound(0); i++)
					{
						if (_MuscleMapping[i, 0].Equals(hexColor, StringComparison.OrdinalIgnoreCase))
						{
							_CurrentPoint = new PointF(x, y);
							if (flip)
							{
								string nameFlip = "R" + _MuscleMapping[i, 1];
								if (_CurrentSelectName == nameFlip)
								{
									return false;
								}
								else
								{
									_CurrentSelectName = nameFlip;
								}
								_OverlapBitmap = changeColor(_OriginalBitmap, _MaskBitmap, color, unchecked((int)Color.Black), true);
							}
							else
							{
								string name = _MuscleMapping[i, 1];
								if (_CurrentSelectName == name)
								{
									return false;
								}
								else
								{
									_CurrentSelectName = name;
								}
								_OverlapBitmap = changeColor(_OriginalBitmap, _MaskBitmap, color, unchecked((int)Color.Black), false);
							}
							SetImageBitmap(_OverlapBitmap);
							this.Invalidate();
							return true;
						}
					}
				}
				else if (_CurrentImageID == BodySensorImageView.ImageID.Three)
				{
					for (int i = 0; i <= _GridMapping.GetUpperBound(0); i++)
					{
						if (_GridMapping[i, 0].Equals(hexColor, StringComparison.OrdinalIgnoreCase))
						{
							_CurrentPoint = new PointF(x, y);
							if (flip)
							{
								_OverlapBitmap = changeColor(_OriginalBitmap, _MaskBitmap, color, unchecked((int)Color.Black), true);
							}
							else
							{

								_OverlapBitmap = changeColor(_OriginalBitmap, _MaskBitmap, color, unchecked((int)Color.Black), false);
							}
							SetImageBitmap(_OverlapBitmap);
							this.Invalidate();
							return true;
						}
					}
				}
			}

			// Reached when the point falls outside the bitmap or its colour is not in the table.
			_CurrentPoint = null;
			return false;
		}


		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout(changed, left, top, right, bottom);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			var widthMode = View.MeasureSpec.GetMode(widthMeasureSpec);
			var widthSize = View.MeasureSpec.GetSize(widthMeasureSpec);
			var heightMode = View.MeasureSpec.GetMode(heightMeasureSpec);
			var heightSize = View.MeasureSpec.GetSize(heightMeasureSpec);
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

		}

		/// <summary>
		/// Stores the new size and recentres. RecenterImageAsync contains no await, so it finishes
		/// before this method returns.
		/// </summary>
		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			System.Console.WriteLine("OnSizechanged*****************************");
			System.Console.WriteLine("OnSize change,width:{0},height:{1}", w, h);
			_Width = w;
			_Height = h;
			RecenterImageAsync();
		}

		/// <summary>
		/// For Anterior and Posterior, frees the old bitmaps and decodes the new image and mask
		/// subsampled toward 812x1560. No other id loads an image.
		/// </summary>
		public void ChangeImage(BodySensorImageView.ImageID id)
		{
			if (_OriginalBitmap != null)
			{
				_OriginalBitmap.Recycle();
			}
			if (_MaskBitmap != null)
			{
				_MaskBitmap.Recycle();
			}
			System.GC.Collect();
			if (id == BodySensorImageView.ImageID.Anterior)
			{
				_CurrentImageID = id;
				BitmapFactory.Options bmOptions = GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_anterior);
				_OriginalBitmap = LoadScaledDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_anterior, bmOptions, 812, 1560);
				BitmapFactory.Options bmOptionMask = GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_anterior_mask);
				_MaskBitmap = LoadScaledDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_anterior_mask, bmOptionMask, 812, 1560);
				// The mask is resized to exactly the original's size because DropTest reads mask
				// pixels at coordinates bounded by the original, and changeColor throws if the
				// sizes differ.
				_MaskBitmap = Bitmap.CreateScaledBitmap(_MaskBitmap, _OriginalBitmap.Width, _OriginalBitmap.Height, true);
				SetImageBitmap(_OriginalBitmap);
				System.Console.WriteLine("***************************Down Scale Original bitmap size:{0},width:{1},height:{2}", _OriginalBitmap.ByteCount, _OriginalBitmap.Width, _OriginalBitmap.Height);
				System.Console.WriteLine("***************************Down Scale Mask bitmap size:{0},width:{1},height:{2}", _MaskBitmap.ByteCount, _MaskBitmap.Width, _MaskBitmap.Height);
			}
			else if (id == BodySensorImageView.ImageID.Posterior)
			{
				_CurrentImageID = id;
				BitmapFactory.Options bmOptions = GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_posterior);
				_OriginalBitmap = LoadScaledDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_posterior, bmOptions, 812, 1560);
				BitmapFactory.Options bmOptionMask = GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_posterior_mask);
				_MaskBitmap = LoadScaledDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_posterior_mask, bmOptionMask, 812, 1560);
				System.Console.WriteLine("***************************Original bitmap size:{0},width:{1},height:{2}", _OriginalBitmap.ByteCount, _OriginalBitmap.Width, _OriginalBitmap.Height);
				System.Console.WriteLine("***************************Mask bitmap size:{0},width:{1},height:{2}", _MaskBitmap.ByteCount, _MaskBitmap.Width, _MaskBitmap.Height);
				_MaskBitmap = Bitmap.CreateScaledBitmap(_MaskBitmap, _OriginalBitmap.Width, _OriginalBitmap.Height, true);
				SetImageBitmap(_OriginalBitmap);
				System.Console.WriteLine("Down Scale Original bitmap size:{0},width:{1},height:{2}", _OriginalBitmap.ByteCount, _OriginalBitmap.Width, _OriginalBitmap.Height);
				System.Console.WriteLine("Down Scale Mask bitmap size:{0},width:{1},height:{2}", _MaskBitmap.ByteCount, _MaskBitmap.Width, _MaskBitmap.Height);
			}

			_CurrentPoint = null;
			// Refreshes the inverse matrix after the new bitmap is set.
			ResetCoordinate();
		}

		public BodySensorImageView.ImageID GetCurrentImageID()
		{
			return _CurrentImageID;
		}

		/// <summary>
		/// Same loading scheme as ChangeImage, but with a 406x780 target, half the synchronous
		/// limits, so the bitmaps come out smaller.
		/// </summary>
		public async Task ChangeImageAsync(BodySensorImageView.ImageID id)
		{
			if (id == BodySensorImageView.ImageID.Anterior)
			{
				_CurrentImageID = id;
				_OriginalBitmap = await BitmapFactory.DecodeResourceAsync(Resources, Resource.Drawable.muscles_male_anterior);
				_MaskBitmap = await BitmapFactory.DecodeResourceAsync(Resources, Resource.Drawable.muscles_male_anterior_mask);
				BitmapFactory.Options bmOptions = await GetBitmapOptionsOfImageAsync(Resource.Drawable.muscles_male_anterior);
				_OriginalBitmap = await LoadScaledDownBitmapForDisplayAsync(Resources, Resource.Drawable.muscles_male_anterior, bmOptions, 406, 780);
				bmOptions = await GetBitmapOptionsOfImageAsync(Resource.Drawable.muscles_male_anterior_mask);
				_MaskBitmap = await LoadScaledDownBitmapForDisplayAsync(Resources, Resource.Drawable.muscles_male_anterior_mask, bmOptions, 406, 780);
				_MaskBitmap = Bitmap.CreateScaledBitmap(_MaskBitmap, _OriginalBitmap.Width, _OriginalBitmap.Height, true);
				SetImageBitmap(_OriginalBitmap);
				System.Console.WriteLine("***************************Down Scale Original bitmap size:{0},width:{1},height:{2}", _OriginalBitmap.ByteCount, _OriginalBitmap.Width, _OriginalBitmap.Height);
				System.Console.WriteLine("***************************Down Scale Mask bitmap size:{0},width:{1},height:{2}", _MaskBitmap.ByteCount, _MaskBitmap.Width, _MaskBitmap.Height);
			}
			else if (id == BodySensorImageView.ImageID.Posterior)
			{
				_CurrentImageID = id;
				BitmapFactory.Options bmOptions = GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_posterior);
				_OriginalBitmap = LoadScaledDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_posterior, bmOptions, 406, 780);
				BitmapFactory.Options bmOptionMask = GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_posterior_mask);
				_MaskBitmap = LoadScaledDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_posterior_mask, bmOptionMask, 406, 780);
				_MaskBitmap = Bitmap.CreateScaledBitmap(_MaskBitmap, _OriginalBitmap.Width, _OriginalBitmap.Height, true);
				SetImageBitmap(_OriginalBitmap);
				System.Console.WriteLine("Down Scale Original bitmap size:{0},width:{1},height:{2}", _OriginalBitmap.ByteCount, _OriginalBitmap.Width, _OriginalBitmap.Height);
				System.Console.WriteLine("Down Scale Mask bitmap size:{0},width:{1},height:{2}", _MaskBitmap.ByteCount, _MaskBitmap.Width, _MaskBitmap.Height);
			}

			_CurrentPoint = null;
			ResetCoordinate();
		}

		/// <summary>
		/// Inverts the current ImageMatrix. When the matrix cannot be inverted, such as with scale
		/// 0 before the view has a size, Android leaves the target untouched, so _InverseMatrix
		/// stays the identity.
		/// </summary>
		private void ResetCoordinate()
		{
			_InverseMatrix = new Matrix();
			ImageMatrix.Invert(_InverseMatrix);
		}

		/// <summary>
		/// Scales the bitmap uniformly so it fits the view, then centres it. For example, a
		/// 1080x1920 view and a 406x780 bitmap give scales 2.660 and 2.462; the smaller, 2.462,
		/// wins. The drawn width is about 999.4, so Xoffset is about 40.3 and Yoffset is 0.
		/// </summary>
		private async Task RecenterImageAsync()
		{
			if (_OriginalBitmap == null || _MaskBitmap == null)
			{
				throw new Exception("No original bitmap found");
			}

			float scale;
			float tmpScaleX = (float)_Width / _OriginalBitmap.Width;
			float tmpScaleY = (float)_Height / _OriginalBitmap.Height;
			scale = Math.Min(tmpScaleX, tmpScaleY);
			_CurrentMatrix = new Matrix();
			_CurrentMatrix.SetScale(scale, scale);

			// Resets the stored pinch spacing along with the transform.
			_OldDist = 1;

			float Xoffset = _Width - (scale * _OriginalBitmap.Width);
			float Yoffset = _Height - (scale * _OriginalBitmap.Height);
			Xoffset /= 2;
			Yoffset /= 2;
			_CurrentMatrix.PostTranslate(Xoffset, Yoffset);
			System.Console.WriteLine("recenter scale:{0},Xoffset:{1},Yoffset:{2}", scale, Xoffset, Yoffset);
			ImageMatrix = _CurrentMatrix;
			ResetCoordinate();
			if (ViewTransformEvent != null)
			{
				ViewTransformEvent(this, new OnViewTransformEventArgs(_CurrentMatrix));
			}
		}

		/// <summary>
		/// Same computation as RecenterImageAsync, run synchronously during InitView.
		/// </summary>
		private void RecenterImage()
		{
			if (_OriginalBitmap == null || _MaskBitmap == null)
			{
				throw new Exception("No original bitmap found");
			}

			float scale;
			float tmpScaleX = (float)_Width / _OriginalBitmap.Width;
			float tmpScaleY = (float)_Height / _OriginalBitmap.Height;
			scale =Math.Min(tmpScaleX, tmpScaleY);
			_CurrentMatrix = new Matrix();
			_CurrentMatrix.SetScale(scale, scale);

			_OldDist = 1;

			float Xoffset = _Width - (scale * _OriginalBitmap.Width);
			float Yoffset = _Height - (scale * _OriginalBitmap.Height);
			Xoffset /= 2;
			Yoffset /= 2;
			_CurrentMatrix.PostTranslate(Xoffset, Yoffset);
			System.Console.WriteLine("recenter scale:{0},Xoffset:{1},Yoffset:{2}", scale, Xoffset, Yoffset);
			ImageMatrix = _CurrentMatrix;
			ResetCoordinate();
			if (ViewTransformEvent != null)
			{
				ViewTransformEvent(this, new OnViewTransformEventArgs(_CurrentMatrix));
			}
		}

		/// <summary>
		/// With InJustDecodeBounds set, decoding only fills OutWidth and OutHeight and returns no
		/// bitmap. The returned options are then handed to the loader, which clears that flag.
		/// </summary>
		private BitmapFactory.Options GetBitmapOptionsOfImage(int id)
		{
			BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
			Bitmap result = BitmapFactory.DecodeResource(Resources, id, options);
			int imageHeight = options.OutHeight;
			int imageWidth = options.OutWidth;
			System.Console.WriteLine("Original Size= {0}x{1}", imageWidth, imageHeight);
			return options;
		}

		private async Task<BitmapFactory.Options> GetBitmapOptionsOfImageAsync(int id)
		{
			BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
			Bitmap result = await BitmapFactory.DecodeResourceAsync(Resources, id, options);
			int imageHeight = options.OutHeight;
			int imageWidth = options.OutWidth;
			System.Console.WriteLine("Original Size= {0}x{1}", imageWidth, imageHeight);
			return options;
		}

		/// <summary>
		/// Doubles the sample size until both half-dimensions divided by it are no larger than the
		/// request. For example, 3248x6240 with a 812x1560 request gives halves 1624x3120; 1624
		/// &gt; 812 gives 2, then 812 and 1560 stop the loop, so the result is 2 and the decoded
		/// size is 1624x3120.
		/// </summary>
		public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			float height = options.OutHeight;
			float width = options.OutWidth;
			double inSampleSize = 1D;
			if (height > reqHeight || width > reqWidth)
			{
				int halfHeight = (int)(height / 2);
				int halfWidth = (int)(width / 2);
				while ((halfHeight / inSampleSize) > reqHeight || (halfWidth / inSampleSize) > reqWidth)
				{
					inSampleSize *= 2;
				}
			}

			return (int)inSampleSize;
		}

		/// <summary>
		/// Returns a new bitmap copied from src in which every pixel whose mask value equals
		/// colorToReplace has its blue channel set to 255, keeping its red, green and alpha. With
		/// flip, each write goes to the mirrored column width - x of the same row. For example,
		/// with width 400, mask column 100 paints column 300.
		/// </summary>
		private Bitmap changeColor(Bitmap src, Bitmap mask, int colorToReplace, int colorThatWillReplace, bool flip)
		{
			if (src.Width != mask.Width || src.Height != mask.Height)
			{
				throw new Exception("mask and original bitmap not match");
			}
			int width = mask.Width;
			int height = mask.Height;
			int[] maskPixels = new int[width * height];
			int[] pixels = new int[width * height];
			mask.GetPixels(maskPixels, 0, width, 0, 0, width, height);
			src.GetPixels(pixels, 0, width, 0, 0, width, height);
			// The result is a new bitmap with the same config, so src itself is not changed.
			Bitmap updateBitmap = Bitmap.CreateBitmap(width, height, src.GetConfig());
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int index = y * width + x;
					int alpha;
					int red;
					int green;
					int blue;
					int src1;
					src1 = maskPixels[index];
					if (src1 == colorToReplace)
					{
						int srcIndex = flip ? (y + 1) * width - x : index;
						alpha = Color.GetAlphaComponent(pixels[srcIndex]);
						red = Color.GetRedComponent(pixels[srcIndex]);
						green = Color.GetGreenComponent(pixels[srcIndex]);
						blue = 255;
						pixels[srcIndex] = unchecked((int)new Color(red, green, blue, alpha));
					}
				}
			}
			updateBitmap.SetPixels(pixels, 0, width, 0, 0, width, height);
			return updateBitmap;
		}

		/// <summary>
		/// Expects options already filled with the image size by GetBitmapOptionsOfImage. It
		/// changes those options in place, setting the sample size and turning bounds-only decoding
		/// off, then decodes the subsampled bitmap.
		/// </summary>
		public Bitmap LoadScaledDownBitmapForDisplay(Android.Content.Res.Resources res, int id, BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
			System.Console.WriteLine("Options width:{0},height:{1},reqWidth:{2},reqheight:{3},down scale:{4}", options.OutWidth, options.OutHeight, reqWidth, reqHeight, options.InSampleSize);
			options.InJustDecodeBounds = false;
			return BitmapFactory.DecodeResource(res, id, options);
		}

		public async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync(Android.Content.Res.Resources res, int id, BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
			System.Console.WriteLine("Options width:{0},height:{1},reqWidth:{2},reqheight:{3},down scale:{4}", options.OutWidth, options.OutHeight, reqWidth, reqHeight, options.InSampleSize);
			options.InJustDecodeBounds = false;
			return await BitmapFactory.DecodeResourceAsync(res, id, options);
		}

		/// <summary>
		/// Restores the fitted, centred transform, discarding any zoom and pan.
		/// </summary>
		public void DoubleTapHandle()
		{
			RecenterImageAsync();
		}

		/// <summary>
		/// Left empty; pinch zoom is handled directly in OnTouchEvent.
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
