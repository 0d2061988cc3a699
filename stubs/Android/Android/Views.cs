// Stand-in for the Android host (not the real API): views and view groups that keep what is set
// on them, with the host's measure, layout, draw, touch and drag passes for a caller to run.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17
    }

    public interface IViewParent
    {
        void RequestLayout();
    }

    public class View : Java.Lang.Object
    {
        private ViewGroup.LayoutParams mLayoutParams;
        private int mMeasuredWidth;
        private int mMeasuredHeight;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        protected View(IntPtr javaReference, Runtime.JniHandleOwnership transfer)
        {
        }

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public virtual int Id { get; set; }
        public IViewParent Parent { get; internal set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Selected { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public Animations.Animation Animation { get; private set; }

        private static readonly HashSet<View> sWindowRoots = new HashSet<View>();

        /// <summary>Puts a root view on screen (an activity's content, a showing dialog's) or takes it off.</summary>
        internal static void SetWindowRoot(View root, bool attached)
        {
            lock (sWindowRoots)
            {
                if (attached)
                {
                    sWindowRoots.Add(root);
                }
                else
                {
                    sWindowRoots.Remove(root);
                }
            }
        }

        /// <summary>Visible, as every parent is, and on screen.</summary>
        public bool IsShown
        {
            get
            {
                View view = this;
                while (view.Visibility == ViewStates.Visible)
                {
                    if (!(view.Parent is View parent))
                    {
                        lock (sWindowRoots)
                        {
                            return sWindowRoots.Contains(view);
                        }
                    }
                    view = parent;
                }
                return false;
            }
        }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth => mMeasuredWidth;
        public int MeasuredHeight => mMeasuredHeight;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public Color BackgroundColor { get; private set; }
        public int BackgroundResource { get; private set; }

        public virtual ViewGroup.LayoutParams LayoutParameters
        {
            get { return mLayoutParams; }
            set
            {
                mLayoutParams = value;
                RequestLayout();
            }
        }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<DragEventArgs> Drag;

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class DragEventArgs : EventArgs
        {
            public DragEventArgs(bool handled, DragEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public DragEvent Event { get; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & 0x3fffffff) | (int)mode;
            }

            public static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
            }

            public static int GetSize(int measureSpec)
            {
                return measureSpec & 0x3fffffff;
            }
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view)
            {
                View = view;
            }

            public View View { get; }
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }

        public virtual void SetBackgroundResource(int resid)
        {
            BackgroundResource = resid;
        }

        /// <summary>
        /// Always false in this stub; Android reports whether the view's window is hardware
        /// accelerated.
        /// </summary>
        public bool IsHardwareAccelerated => false;

        /// <summary>
        /// Does nothing in this stub; Android schedules the view to be drawn again.
        /// </summary>
        public void Invalidate()
        {
        }

        public void ClearAnimation()
        {
            Animation = null;
        }

        public void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
        }

        /// <summary>
        /// Does nothing in this stub; Android recomputes the drawable state and applies it to the
        /// background.
        /// </summary>
        public void RefreshDrawableState()
        {
        }

        /// <summary>Runs the action on the UI thread's queue.</summary>
        public bool Post(Action action)
        {
            OS.Looper.MainLooper.Enqueue(action, 0, this);
            return true;
        }

        public virtual void RequestLayout()
        {
            Parent?.RequestLayout();
        }

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public virtual bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            LongClick?.Invoke(this, args);
            return LongClick != null && args.Handled;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return FindViewTraversal(id) as T;
        }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        // Measure and layout, as the host runs them from the root view.

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(GetDefaultSize(0, widthMeasureSpec), GetDefaultSize(0, heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            mMeasuredWidth = measuredWidth;
            mMeasuredHeight = measuredHeight;
        }

        public static int GetDefaultSize(int size, int measureSpec)
        {
            return MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);
        }

        /// <summary>Sets the frame, calls OnSizeChanged when the size changed, then OnLayout.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            int oldWidth = Width, oldHeight = Height;
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            if (Width != oldWidth || Height != oldHeight)
            {
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            }
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        internal virtual void DispatchAttachedToWindow()
        {
            OnAttachedToWindow();
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            OnDetachedFromWindow();
        }

        // Drawing: the host calls Draw on the root with a canvas.

        public virtual void Draw(Canvas canvas)
        {
            OnDraw(canvas);
            DispatchDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }

        // Touch: the host hands each MotionEvent to the root's DispatchTouchEvent.

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            return Enabled && OnTouchEvent(e);
        }

        /// <summary>A view with a Click handler clicks on Up.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (Click != null && e.ActionMasked == MotionEventActions.Up)
            {
                PerformClick();
            }
            return Click != null;
        }

        // Drag and drop: StartDrag begins a drag session; the host dispatches DragEvents to the root.

        public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
        {
            DragEvent.Begin(data, myLocalState);
            return true;
        }

        public virtual bool DispatchDragEvent(DragEvent e)
        {
            var args = new DragEventArgs(false, e);
            Drag?.Invoke(this, args);
            return args.Handled;
        }

        internal bool Contains(float x, float y)
        {
            return Visibility == ViewStates.Visible && x >= Left && x < Right && y >= Top && y < Bottom;
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> mChildren = new List<View>();
        private View mTouchTarget;

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }

        public int ChildCount => mChildren.Count;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < mChildren.Count ? mChildren[index] : null;
        }

        public virtual void AddView(View child, LayoutParams layoutParams)
        {
            child.LayoutParameters = layoutParams;
            AddView(child);
        }

        public virtual void AddView(View child, int index)
        {
            AddView(child);
            if (index >= 0 && index < mChildren.Count - 1)
            {
                mChildren.Remove(child);
                mChildren.Insert(index, child);
            }
        }

        public virtual void AddView(View child)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.Parent = this;
            if (child.LayoutParameters == null)
            {
                child.LayoutParameters = GenerateDefaultLayoutParams();
            }
            mChildren.Add(child);
            // Every add raises OnAttachedToWindow on the child's tree, even when this group is not
            // on screen. Android does so only once the group is attached to a window.
            child.DispatchAttachedToWindow();
            RequestLayout();
        }

        public virtual void RemoveView(View view)
        {
            if (mChildren.Remove(view))
            {
                view.Parent = null;
                if (mTouchTarget == view)
                {
                    mTouchTarget = null;
                }
                view.DispatchDetachedFromWindow();
                RequestLayout();
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in mChildren.ToArray())
            {
                RemoveView(child);
            }
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        public virtual bool ShouldDelayChildPressedState()
        {
            return true;
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in mChildren)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var child in mChildren)
            {
                child.DispatchAttachedToWindow();
            }
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in mChildren)
            {
                child.DispatchDetachedFromWindow();
            }
            base.DispatchDetachedFromWindow();
        }

        internal IList<View> Children => mChildren;

        /// <summary>The host's rule for a child's measure spec from the parent's spec and the child's size.</summary>
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            int size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            var mode = MeasureSpec.GetMode(spec);
            if (childDimension >= 0)
            {
                return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            }
            if (mode == MeasureSpecMode.Unspecified)
            {
                return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            }
            return MeasureSpec.MakeMeasureSpec(size, childDimension == LayoutParams.MatchParent ? mode : MeasureSpecMode.AtMost);
        }

        protected void MeasureChildWithMargins(View child, int widthSpec, int widthUsed, int heightSpec, int heightUsed)
        {
            var lp = child.LayoutParameters;
            var m = lp as MarginLayoutParams;
            int h = PaddingLeft + PaddingRight + (m == null ? 0 : m.LeftMargin + m.RightMargin) + widthUsed;
            int v = PaddingTop + PaddingBottom + (m == null ? 0 : m.TopMargin + m.BottomMargin) + heightUsed;
            child.Measure(GetChildMeasureSpec(widthSpec, h, lp.Width), GetChildMeasureSpec(heightSpec, v, lp.Height));
        }

        /// <summary>Like a frame: every child measured within this view, laid out at its margins.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            foreach (var child in mChildren)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    MeasureChildWithMargins(child, widthMeasureSpec, 0, heightMeasureSpec, 0);
                }
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in mChildren)
            {
                var m = child.LayoutParameters as MarginLayoutParams;
                int left = PaddingLeft + (m?.LeftMargin ?? 0), top = PaddingTop + (m?.TopMargin ?? 0);
                child.Layout(left, top, left + child.MeasuredWidth, top + child.MeasuredHeight);
            }
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            foreach (var child in mChildren.ToArray())
            {
                if (child.Visibility == ViewStates.Visible)
                {
                    child.Draw(canvas);
                }
            }
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        /// <summary>
        /// Down goes to the topmost child under the finger that takes it, and the rest of the
        /// gesture to that child, unless OnInterceptTouchEvent takes the gesture for this view.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            var action = e.ActionMasked;
            if (action == MotionEventActions.Down)
            {
                mTouchTarget = null;
            }
            bool intercepted = action == MotionEventActions.Down || mTouchTarget != null ? OnInterceptTouchEvent(e) : true;
            if (!intercepted && action == MotionEventActions.Down)
            {
                for (int i = mChildren.Count - 1; i >= 0; i--)
                {
                    var child = mChildren[i];
                    if (child.Contains(e.GetX(), e.GetY()) && child.DispatchTouchEvent(e.Offset(-child.Left, -child.Top)))
                    {
                        mTouchTarget = child;
                        return true;
                    }
                }
            }
            if (mTouchTarget == null)
            {
                return base.DispatchTouchEvent(e);
            }
            var target = mTouchTarget;
            if (intercepted || action == MotionEventActions.Up || action == MotionEventActions.Cancel)
            {
                mTouchTarget = null;
            }
            return target.DispatchTouchEvent(intercepted ? e.Offset(-target.Left, -target.Top, MotionEventActions.Cancel) : e.Offset(-target.Left, -target.Top));
        }

        /// <summary>Started and Ended reach every child; the others the topmost child under the point.</summary>
        public override bool DispatchDragEvent(DragEvent e)
        {
            bool handled = false;
            if (e.Action == DragAction.Started || e.Action == DragAction.Ended)
            {
                foreach (var child in mChildren.ToArray())
                {
                    handled |= child.DispatchDragEvent(e);
                }
                return base.DispatchDragEvent(e) | handled;
            }
            for (int i = mChildren.Count - 1; i >= 0; i--)
            {
                var child = mChildren[i];
                if (child.Contains(e.GetX(), e.GetY()))
                {
                    return child.DispatchDragEvent(e.Offset(-child.Left, -child.Top));
                }
            }
            return base.DispatchDragEvent(e);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context mContext;

        protected LayoutInflater(Context context)
        {
            mContext = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public Context Context => mContext;

        /// <summary>Builds the views of a layout (LayoutXml) and adds them to root.</summary>
        public virtual View Inflate(int resource, ViewGroup root)
        {
            return LayoutXml.Inflate(mContext, resource, root, root != null);
        }

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            return LayoutXml.Inflate(mContext, resource, root, attachToRoot);
        }
    }
}
