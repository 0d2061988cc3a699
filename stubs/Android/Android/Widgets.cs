// Stand-in for the Android host (not the real API): Android.Widget views that keep what is set on
// them, with the linear and relative layout rules the host applies.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum LayoutRules
    {
        AlignParentTop = 10,
        AlignParentRight = 11
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>Children one after another (Orientation), weighted children sharing what is left.</summary>
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }

        public Orientation Orientation { get; set; }
        public float WeightSum { get; set; }
        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity)
        {
            Gravity = gravity;
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            bool vertical = Orientation == Orientation.Vertical;
            int mainSpec = vertical ? heightMeasureSpec : widthMeasureSpec;
            int used = 0, across = 0;
            float totalWeight = 0;
            foreach (var child in Children)
            {
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }
                var lp = child.LayoutParameters as LayoutParams;
                int mainSize = lp == null ? 0 : vertical ? lp.Height : lp.Width;
                totalWeight += lp?.Weight ?? 0;
                if (mainSize != 0 || (lp?.Weight ?? 0) <= 0)
                {
                    MeasureChildWithMargins(child, widthMeasureSpec, vertical ? 0 : used, heightMeasureSpec, vertical ? used : 0);
                    used += vertical ? child.MeasuredHeight : child.MeasuredWidth;
                }
                used += MainMargins(child, vertical);
                across = Math.Max(across, (vertical ? child.MeasuredWidth : child.MeasuredHeight) + CrossMargins(child, vertical));
            }
            int padding = vertical ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
            int own = Resolve(used + padding, mainSpec);
            int remaining = own - padding - used;
            float weightSum = WeightSum > 0 ? WeightSum : totalWeight;
            foreach (var child in Children)
            {
                var lp = child.LayoutParameters as LayoutParams;
                if (child.Visibility == ViewStates.Gone || lp == null || lp.Weight <= 0)
                {
                    continue;
                }
                int share = weightSum > 0 ? (int)(lp.Weight * remaining / weightSum) : 0;
                remaining -= share;
                weightSum -= lp.Weight;
                int size = Math.Max(0, ((vertical ? lp.Height : lp.Width) == 0 ? 0 : vertical ? child.MeasuredHeight : child.MeasuredWidth) + share);
                int exact = MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
                if (vertical)
                {
                    child.Measure(GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight + CrossMargins(child, true), lp.Width), exact);
                }
                else
                {
                    child.Measure(exact, GetChildMeasureSpec(heightMeasureSpec, PaddingTop + PaddingBottom + CrossMargins(child, false), lp.Height));
                }
                across = Math.Max(across, (vertical ? child.MeasuredWidth : child.MeasuredHeight) + CrossMargins(child, vertical));
            }
            int crossSize = Resolve(across + (vertical ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom), vertical ? widthMeasureSpec : heightMeasureSpec);
            SetMeasuredDimension(vertical ? crossSize : own, vertical ? own : crossSize);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            bool vertical = Orientation == Orientation.Vertical;
            int position = vertical ? PaddingTop : PaddingLeft;
            foreach (var child in Children)
            {
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }
                var m = child.LayoutParameters as MarginLayoutParams;
                int left = vertical ? PaddingLeft + (m?.LeftMargin ?? 0) : position + (m?.LeftMargin ?? 0);
                int top = vertical ? position + (m?.TopMargin ?? 0) : PaddingTop + (m?.TopMargin ?? 0);
                child.Layout(left, top, left + child.MeasuredWidth, top + child.MeasuredHeight);
                position += (vertical ? child.MeasuredHeight : child.MeasuredWidth) + MainMargins(child, vertical);
            }
        }

        private static int Resolve(int size, int spec)
        {
            var mode = MeasureSpec.GetMode(spec);
            return mode == MeasureSpecMode.Exactly ? MeasureSpec.GetSize(spec) : mode == MeasureSpecMode.AtMost ? Math.Min(size, MeasureSpec.GetSize(spec)) : size;
        }

        private static int MainMargins(View child, bool vertical)
        {
            var m = child.LayoutParameters as MarginLayoutParams;
            return m == null ? 0 : vertical ? m.TopMargin + m.BottomMargin : m.LeftMargin + m.RightMargin;
        }

        private static int CrossMargins(View child, bool vertical)
        {
            return MainMargins(child, !vertical);
        }
    }

    /// <summary>Children at their margins, or against the parent's right edge (AlignParentRight).</summary>
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            private readonly HashSet<LayoutRules> mRules = new HashSet<LayoutRules>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public void AddRule(LayoutRules verb)
            {
                mRules.Add(verb);
            }

            public bool HasRule(LayoutRules verb) => mRules.Contains(verb);
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in Children)
            {
                var m = child.LayoutParameters as MarginLayoutParams;
                int left = PaddingLeft + (m?.LeftMargin ?? 0), top = PaddingTop + (m?.TopMargin ?? 0);
                if (child.LayoutParameters is LayoutParams lp && lp.HasRule(LayoutRules.AlignParentRight))
                {
                    left = Width - PaddingRight - lp.RightMargin - child.MeasuredWidth;
                }
                child.Layout(left, top, left + child.MeasuredWidth, top + child.MeasuredHeight);
            }
        }
    }

    /// <summary>
    /// Measured like any group in this stub, within its own width. Android measures a
    /// HorizontalScrollView's child with an unspecified width so it can be wider than the view.
    /// </summary>
    public class HorizontalScrollView : ViewGroup
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        /// <summary>
        /// Ignored in this stub; Android lets the column stretch to take spare width.
        /// </summary>
        public void SetColumnStretchable(int columnIndex, bool isStretchable)
        {
        }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// Row and column specs are kept but not laid out. Children stack at their margins as in a
    /// frame, where Android arranges them in cells.
    /// </summary>
    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context)
        {
        }

        public const int Undefined = int.MinValue;

        public int ColumnCount { get; set; }
        public int RowCount { get; set; }

        public static readonly Alignment Fill = new Alignment();

        public class Alignment : Java.Lang.Object
        {
        }

        /// <summary>A row or column span: start (Undefined for the next free cell), alignment and weight.</summary>
        public class Spec : Java.Lang.Object
        {
            internal Spec(int start, Alignment alignment, float weight)
            {
                Start = start;
                Alignment = alignment;
                Weight = weight;
            }

            public int Start { get; }
            public Alignment Alignment { get; }
            public float Weight { get; }
        }

        public static Spec InvokeSpec(int start, Alignment alignment, float weight) => new Spec(start, alignment, weight);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(Spec rowSpec, Spec columnSpec) : base(WrapContent, WrapContent)
            {
                RowSpec = rowSpec;
                ColumnSpec = columnSpec;
            }

            public Spec RowSpec { get; set; }
            public Spec ColumnSpec { get; set; }
            public GravityFlags Gravity { get; private set; }

            public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        }
    }

    public class ImageView : View
    {
        private Matrix mImageMatrix = new Matrix();

        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public sealed class ScaleType : Java.Lang.Object
        {
            public static readonly ScaleType Matrix = new ScaleType();
            public static readonly ScaleType FitCenter = new ScaleType();
            public static readonly ScaleType FitXy = new ScaleType();
        }

        public Drawable Drawable { get; private set; }
        public int ImageResource { get; private set; }
        public ScaleType ImageScaleType { get; private set; } = ScaleType.FitCenter;

        /// <summary>Set keeps a copy, as the host does.</summary>
        public Matrix ImageMatrix
        {
            get { return mImageMatrix; }
            set { mImageMatrix = new Matrix(value); }
        }

        public void SetScaleType(ScaleType scaleType)
        {
            ImageScaleType = scaleType;
        }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            Drawable = new BitmapDrawable(Resources, bm);
        }

        public virtual void SetImageResource(int resId)
        {
            ImageResource = resId;
            Drawable = resId == 0 ? null : Resources.GetDrawable(resId);
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }
    }

    public class TextView : View
    {
        private string mText = "";

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        /// <summary>A change raises TextChanged.</summary>
        public string Text
        {
            get { return mText; }
            set
            {
                string old = mText;
                mText = value ?? "";
                if (old != mText)
                {
                    TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(mText, 0, old.Length, mText.Length));
                }
            }
        }

        public string Hint { get; set; }
        public float TextSize { get; set; } = 14;
        public GravityFlags Gravity { get; set; }
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public bool SingleLine { get; private set; }
        public Typeface Typeface { get; private set; }
        public TypefaceStyle TypefaceStyle { get; private set; }

        public void SetText(string text, BufferType type) => Text = text;

        public void SetText(int resid) => Text = Resources.GetString(resid);

        public void SetText(int resid, BufferType type) => Text = Resources.GetString(resid);

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color;
        }

        /// <summary>
        /// The unit is ignored and the size kept as given. Android converts it to pixels, so
        /// TextSize reads back in pixels there.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = tf;
            TypefaceStyle = style;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class SeekBar : View
    {
        private int mProgress;

        public SeekBar(Context context) : base(context)
        {
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public int Progress
        {
            get { return mProgress; }
            // Not clamped in this stub; Android keeps progress between the bar's minimum and
            // maximum.
            set
            {
                if (value != mProgress)
                {
                    mProgress = value;
                    ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, false));
                }
            }
        }
    }
}
