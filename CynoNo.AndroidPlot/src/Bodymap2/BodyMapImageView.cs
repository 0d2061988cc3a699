/*
 * Shows a front or back muscle picture, full body or forearms only, fitted and centered in an
 * Android image view, and paints colored muscle highlights over it. The three-argument constructor
 * stores the map type and plane, then SetImage decodes the matching drawable, plus a mask for full
 * maps, through a bounds-only pass followed by a sampled decode. When the view gets its size,
 * RecenterImageAsync builds a fit-and-center matrix and its inverse. UpdateBitmap turns a muscle
 * name, body side and color into a drawable name, and ChangeBitmap composites that image onto the
 * current picture, which then becomes the base for later highlights.
 */
using System;
using System.Threading.Tasks;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using Console = System.Console;
using CynoNo.AndroidPlot.Muscles;

namespace CynoNo.AndroidPlot.Bodymap2
{
    public class BodyMapImageView : ImageView
    {
        #region Member Fields.

        private static readonly int EVENT_NONE = 0;
        private static readonly int EVENT_DRAG = 1;
        private static readonly int EVENT_ZOOM = 2;
        private static readonly int EVENT_CLICK = 3;

        Context Context;
        /// <summary>
        /// Read by SetImage to choose which drawables to decode, and by UpdateBitmap, through
        /// ToString, as one segment of the highlight resource name.
        /// </summary>
        private BodyMapType BodyMapType;
        private AnteroposteriorPlane BodyAxisPlane;

        Matrix _SavedMatrix = new Matrix();
        Matrix _CurrentMatrix = new Matrix();
        int _EventMode = EVENT_NONE;
        float _OldDist = 1.0f;

        /// <summary>
        /// Picture currently shown; ChangeBitmap replaces it with each merged result, so highlights
        /// stack on top of earlier ones.
        /// </summary>
        Bitmap _OriginalBitmap;
        /// <summary>
        /// Decoded only for Full maps and resized to the picture's exact size so its pixels line up
        /// with it.
        /// </summary>
        Bitmap _MaskBitmap;
        Bitmap _OverlapBitmap;

        int _Width;
        int _Height;

        /// <summary>
        /// Inverse of ImageMatrix, mapping view coordinates back to bitmap pixels; ResetCoordinate
        /// rebuilds it after every recenter.
        /// </summary>
        Matrix _InverseMatrix;
        ForearmMuscles forearmMuscles;

        #endregion

        #region Constructors.

        public BodyMapImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            
        }

        public BodyMapImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {

        }

        /// <summary>
        /// The type and plane are stored before Initialize because SetImage reads BodyMapType to
        /// pick its drawables; the stored Context is used later for resource lookups.
        /// </summary>
        public BodyMapImageView(Context context, BodyMapType bodyMapType, AnteroposteriorPlane bodyPlane) : base(context)
        {
            this.Context = context;
            this.BodyMapType = bodyMapType;
            BodyAxisPlane = bodyPlane;

            Initialize();
        }

        #endregion

        #region Private Methods.

        private void Initialize()
        {
            this.forearmMuscles = new ForearmMuscles();
            // The Matrix scale type makes the view draw through ImageMatrix, so the transform set
            // in RecenterImageAsync takes effect.
            this.SetScaleType(ScaleType.Matrix);
            this.SetImage(this.BodyAxisPlane);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Returns false when the muscle name has no key or no drawable matches the built name;
        /// otherwise merges the highlight and returns true. The first two key entries become the
        /// plane and muscle segments, so a Right call on a Forearms map with color blue looks up
        /// r_forearms_&lt;key0&gt;_&lt;key1&gt;_blue.
        /// </summary>
        internal bool UpdateBitmap(string muscleFullName, SagittalPlane plane, string color)
        {
            int imageId = -1;
            string[] key = forearmMuscles.GetMuscleKey(muscleFullName, false);

            if(key == null)
                return false;

            string bodymapType = this.GetBodyMapType().ToString();

            if (plane == SagittalPlane.Right)
            {
                imageId = this.GetImageId("R", bodymapType, key[0], key[1], color);
            }
            else
            {
                imageId = this.GetImageId("L", bodymapType, key[0], key[1], color);
            }

            if (imageId == -1)
                return false;
            
            this.ChangeBitmap(imageId);

            return true;
        }

        /// <summary>
        /// The fit depends on the view size, so the picture is recentered whenever layout changes
        /// it.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            _Width = w;
            _Height = h;
            RecenterImageAsync();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            MotionEventActions action = e.Action & MotionEventActions.Mask;

            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Recycles the previous picture and mask before decoding new ones. Full maps decode toward
        /// 812x1560 and also load a mask; Forearms maps decode toward 533x500 with no mask.
        /// </summary>
        private void SetImage(AnteroposteriorPlane bodyAxisPlane)
        {
            this.RecycleBitmaps();
            this.BodyAxisPlane = bodyAxisPlane;

            if (bodyAxisPlane == AnteroposteriorPlane.Anterior)
            {
                if(this.BodyMapType == BodyMapType.Full)
                {
                    BitmapFactory.Options anteriorBitmapOptions = this.GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_anterior);
                    _OriginalBitmap = ScaleDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_anterior, anteriorBitmapOptions, 812, 1560);

                    BitmapFactory.Options maskBitmapOptions = this.GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_anterior_mask);
                    _MaskBitmap = ScaleDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_anterior_mask, maskBitmapOptions, 812, 1560);
                    // The mask is forced to the picture's exact size because its own sample size
                    // can differ, which would misalign mask pixels.
                    _MaskBitmap = Bitmap.CreateScaledBitmap(_MaskBitmap, _OriginalBitmap.Width, _OriginalBitmap.Height, true);

                    SetImageBitmap(_OriginalBitmap);
                }
                else if(this.BodyMapType == BodyMapType.Forearms)
                {
                    BitmapFactory.Options anteriorBitmapOptions = this.GetBitmapOptionsOfImage(Resource.Drawable.anterior_cutoff);
                    _OriginalBitmap = ScaleDownBitmapForDisplay(Resources, Resource.Drawable.anterior_cutoff, anteriorBitmapOptions, 533, 500);

                    SetImageBitmap(_OriginalBitmap);
                }
            }
            else
            {
                if (this.BodyMapType == BodyMapType.Full)
                {
                    BitmapFactory.Options posteriorBitmapOptions = this.GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_posterior);
                    _OriginalBitmap = ScaleDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_posterior, posteriorBitmapOptions, 812, 1560);

                    BitmapFactory.Options maskBitmapOptions = this.GetBitmapOptionsOfImage(Resource.Drawable.muscles_male_posterior_mask);
                    _MaskBitmap = ScaleDownBitmapForDisplay(Resources, Resource.Drawable.muscles_male_posterior_mask, maskBitmapOptions, 812, 1560);
                    _MaskBitmap = Bitmap.CreateScaledBitmap(_MaskBitmap, _OriginalBitmap.Width, _OriginalBitmap.Height, true);

                    SetImageBitmap(_OriginalBitmap);
                }
                else if (this.BodyMapType == BodyMapType.Forearms)
                {
                    BitmapFactory.Options posteriorBitmapOptions = this.GetBitmapOptionsOfImage(Resource.Drawable.posterior_cutoff);
                    _OriginalBitmap = ScaleDownBitmapForDisplay(Resources, Resource.Drawable.posterior_cutoff, posteriorBitmapOptions, 533, 500);

                    SetImageBitmap(_OriginalBitmap);
                }
            }
        }

        /// <summary>
        /// The overlay is decoded toward 533x500, stretched to the current picture's size and
        /// composited on top; the result becomes both _OriginalBitmap and the displayed image, and
        /// Invalidate requests a redraw.
        /// </summary>
        private void ChangeBitmap(int imageID)
        {
            BitmapFactory.Options bitmappOptions = this.GetBitmapOptionsOfImage(imageID);
            _OverlapBitmap = ScaleDownBitmapForDisplay(Resources, imageID, bitmappOptions, 533, 500);
            _OverlapBitmap = Bitmap.CreateScaledBitmap(_OverlapBitmap, _OriginalBitmap.Width, _OriginalBitmap.Height, true);

            Bitmap overlapedBitmap = MergeBitmaps(_OriginalBitmap, _OverlapBitmap);
            overlapedBitmap = Bitmap.CreateScaledBitmap(overlapedBitmap, _OriginalBitmap.Width, _OriginalBitmap.Height, true);

            _OriginalBitmap = overlapedBitmap;
            SetImageBitmap(_OriginalBitmap);

            this.Invalidate();
        }

        /// <summary>
        /// Copies the base into a new bitmap of the same size and configuration, then draws the
        /// overlay at the origin with no paint, so its transparent pixels leave the base visible
        /// and anything past the base's edges is clipped.
        /// </summary>
        private Bitmap MergeBitmaps(Bitmap originalBitmap, Bitmap newBitMap)
        {
            Bitmap overlayedBitmap = Bitmap.CreateBitmap(originalBitmap.Width, originalBitmap.Height, originalBitmap.GetConfig());
            Canvas canvas = new Canvas(overlayedBitmap);

            canvas.DrawBitmap(originalBitmap, new Matrix(), null);
            canvas.DrawBitmap(newBitMap, 0, 0, null);

            return overlayedBitmap;
        }

        /// <summary>
        /// Expects options whose OutWidth and OutHeight were filled by a bounds-only pass; clearing
        /// InJustDecodeBounds makes DecodeResource return pixels instead of only sizes.
        /// </summary>
        private Bitmap ScaleDownBitmapForDisplay(Resources resources, int imageId, BitmapFactory.Options options, int width, int height)
        {
            // Calculate inSampleSize
            options.InSampleSize = this.CalculateInSampleSize(options, width, height);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeResource(resources, imageId, options);
        }

        /// <summary>
        /// With InJustDecodeBounds set, DecodeResource only fills OutWidth and OutHeight and
        /// returns no pixel data, so sizes are read without a full decode.
        /// </summary>
        private BitmapFactory.Options GetBitmapOptionsOfImage(int id)
        {
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            Bitmap testBitmap = BitmapFactory.DecodeResource(Resources, id, options);

            int imageHeight = options.OutHeight;
            int imageWidth = options.OutWidth;

            Console.WriteLine("Original Size= " + imageWidth + "x" + imageHeight);

            return options;
        }

        /// <summary>
        /// Scales uniformly by the smaller view-to-bitmap ratio so the whole picture fits, then
        /// centers the spare space. For a 1080x1920 view and an 812x1560 bitmap, scale is
        /// min(1.330, 1.231) = 1.231, the picture spans about 999x1920, and the offsets are about
        /// 40.3 and 0.
        /// </summary>
        private async Task RecenterImageAsync()
        {
            if(_OriginalBitmap == null)
            {
                throw new Exception("No original bitmap found");
            }

            float tmpScaleX = (float)_Width / (float)_OriginalBitmap.Width;
            float tmpScaleY = (float)_Height / (float)_OriginalBitmap.Height;
            float scale = Math.Min(tmpScaleX, tmpScaleY);
            _CurrentMatrix = new Matrix();
            _CurrentMatrix.SetScale(scale, scale);
            _OldDist = 1f;

            float Xoffset = (float)_Width - scale * (float)_OriginalBitmap.Width;
            float Yoffset = (float)_Height - scale * (float)_OriginalBitmap.Height;

            Xoffset /= 2.0F;
            Yoffset /= 2.0F;

            // PostTranslate applies after the scale, so the offsets are in view pixels.
            _CurrentMatrix.PostTranslate(Xoffset, Yoffset);
            Console.WriteLine("recenter scale:" + scale + ",Xoffset:" + Xoffset + ",Yoffset:" + Yoffset);

            ImageMatrix = _CurrentMatrix;

            // The inverse must be rebuilt whenever ImageMatrix changes, or it maps coordinates
            // through a stale transform.
            ResetCoordinate();
        }

        private void ResetCoordinate()
        {
            _InverseMatrix = new Matrix();
            ImageMatrix.Invert(_InverseMatrix);
        }

        /// <summary>
        /// Frees the pixel memory of the current picture and mask; recycled bitmaps must not be
        /// drawn again, so SetImage assigns fresh ones right after.
        /// </summary>
        private void RecycleBitmaps()
        {
            if (_OriginalBitmap != null)
            {
                _OriginalBitmap.Recycle();
            }

            if (_MaskBitmap != null)
            {
                _MaskBitmap.Recycle();
            }

            GC.Collect();
        }

        #endregion

        #region Public Methods.

        /// <summary>
        /// Starts at 1 and doubles while half the original height or width, divided by the sample
        /// size, still exceeds the request. For a 2436x4680 image against 812x1560, the halves are
        /// 1218 and 2340; 2340 &gt; 1560 gives 2, then 1170 and 609 both fit, so it returns 2.
        /// Images already within the request, or with sizes of 0 or -1, get 1.
        /// </summary>
        public int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            //Dimensions
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;

            //Scale down for smaller images
            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                //Calculate the largest power of two as inSampleSize while
                //maintaining both width and height sizes being larger or
                //equal to the requested size.
                while ((halfHeight / inSampleSize) > reqHeight || (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }

        #endregion

        public BodyMapType GetBodyMapType()
        {
            return BodyMapType;
        }

        public AnteroposteriorPlane GetBodyAxisPlane()
        {
            return BodyAxisPlane;
        }

        /// <summary>
        /// Joins the parts with underscores in a fixed order: side, map type, plane, muscle, color.
        /// </summary>
        private int GetImageId(string side, string bodyType, string bodyPlane, string fullMuscleName, string color)
        {
            string sideName = side + "_" + bodyType + "_" + bodyPlane + "_" + fullMuscleName + "_" + color;
            return GetResId(sideName, "drawable");
        }

        /// <summary>
        /// Android resource names are lowercase, so the name is lowercased before lookup.
        /// GetIdentifier returns 0 when nothing matches; that and any exception become -1, the
        /// value UpdateBitmap treats as not found.
        /// </summary>
        private int GetResId(String resourceName, String defType)
        {
            try
            {
                int resID = Resources.GetIdentifier
                (
                    resourceName.ToLower(), defType, Context.PackageName
                );

                return resID == 0 ? -1 : resID;
            }
            catch (Exception ex)
            {
                return -1;
            }
        }

    }
}
