// Stand-in for the Android host (not the real API): touch and drag events, and the gesture
// detectors that read them.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
        PointerIndexMask = 65280,
        PointerIndexShift = 8
    }

    /// <summary>A touch event with one or more pointers (ids 0, 1, ... in index order).</summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float[] mX;
        private readonly float[] mY;

        private MotionEvent(long downTime, long eventTime, MotionEventActions action, float[] x, float[] y)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            mX = x;
            mY = y;
        }

        /// <summary>
        /// Several pointers at (x[i], y[i]); for PointerDown/PointerUp the action carries the
        /// index of the pointer that went down or up (action | index &lt;&lt; 8).
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float[] x, float[] y)
        {
            return new MotionEvent(downTime, eventTime, action, (float[])x.Clone(), (float[])y.Clone());
        }

        public long DownTime { get; }
        public long EventTime { get; }
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int PointerCount => mX.Length;

        public float GetX() => mX[0];
        public float GetY() => mY[0];
        public float GetX(int pointerIndex) => mX[pointerIndex];
        public float GetY(int pointerIndex) => mY[pointerIndex];

        internal MotionEvent Offset(float dx, float dy, MotionEventActions? action = null)
        {
            var x = (float[])mX.Clone();
            var y = (float[])mY.Clone();
            for (int i = 0; i < x.Length; i++)
            {
                x[i] += dx;
                y[i] += dy;
            }
            return new MotionEvent(DownTime, EventTime, action ?? Action, x, y);
        }
    }

    public enum DragAction
    {
        Started = 1,
        Location = 2,
        Drop = 3,
        Ended = 4,
        Entered = 5,
        Exited = 6
    }

    /// <summary>An event of the drag begun by the last View.StartDrag.</summary>
    public class DragEvent : Java.Lang.Object
    {
        private static ClipData sClipData;
        private static Java.Lang.Object sLocalState;
        private readonly float mX;
        private readonly float mY;

        private DragEvent(DragAction action, float x, float y, ClipData clipData, Java.Lang.Object localState)
        {
            Action = action;
            mX = x;
            mY = y;
            ClipData = clipData;
            LocalState = localState;
        }

        internal static void Begin(ClipData data, Java.Lang.Object localState)
        {
            sClipData = data;
            sLocalState = localState;
        }

        /// <summary>An event of the current drag at x, y of the view it is dispatched to.</summary>
        public static DragEvent Obtain(DragAction action, float x, float y)
        {
            return new DragEvent(action, x, y, action == DragAction.Drop ? sClipData : null, sLocalState);
        }

        public DragAction Action { get; }
        public ClipData ClipData { get; }
        public Java.Lang.Object LocalState { get; }

        public float GetX() => mX;
        public float GetY() => mY;

        internal DragEvent Offset(float dx, float dy)
        {
            return new DragEvent(Action, mX + dx, mY + dy, ClipData, LocalState);
        }
    }

    /// <summary>Reports a double tap: a second Down within 300 ms of the first tap's Up, near it.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        private readonly IOnGestureListener mListener;
        private MotionEvent mPreviousDown;
        private MotionEvent mPreviousUp;

        public interface IOnGestureListener
        {
        }

        public interface IOnDoubleTapListener
        {
            bool OnDoubleTap(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDoubleTap(MotionEvent e) => false;
        }

        /// <summary>
        /// The context is ignored, so the 300 ms and 100-unit limits below are fixed; Android takes
        /// both from the context's view configuration, with the distance scaled to the screen
        /// density.
        /// </summary>
        public GestureDetector(Context context, IOnGestureListener listener)
        {
            mListener = listener;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    bool handled = false;
                    if (mPreviousDown != null && mPreviousUp != null && e.EventTime - mPreviousUp.EventTime <= 300
                        && Math.Pow(e.GetX() - mPreviousDown.GetX(), 2) + Math.Pow(e.GetY() - mPreviousDown.GetY(), 2) < 100 * 100
                        && mListener is IOnDoubleTapListener doubleTap)
                    {
                        handled = doubleTap.OnDoubleTap(mPreviousDown);
                        mPreviousUp = null;
                    }
                    mPreviousDown = e;
                    return handled;
                case MotionEventActions.Up:
                    mPreviousUp = e;
                    break;
            }
            return false;
        }
    }

    /// <summary>A pinch: begins when a second pointer goes down, scales on moves, ends when one goes up.</summary>
    public class ScaleGestureDetector : Java.Lang.Object
    {
        private readonly IOnScaleGestureListener mListener;
        private float mPreviousSpan;
        private float mCurrentSpan;

        public interface IOnScaleGestureListener
        {
            bool OnScaleBegin(ScaleGestureDetector detector);
            bool OnScale(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;
            public virtual bool OnScale(ScaleGestureDetector detector) => false;
            public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
        }

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener)
        {
            mListener = listener;
        }

        private bool IsInProgress;
        public float CurrentSpanX { get; private set; }
        public float CurrentSpanY { get; private set; }
        public float ScaleFactor => mPreviousSpan > 0 ? mCurrentSpan / mPreviousSpan : 1f;

        public bool OnTouchEvent(MotionEvent e)
        {
            var action = e.ActionMasked;
            // Only pointers 0 and 1 set the span; Android derives it from every pointer around
            // their focal point, which gives the same value for two pointers but not for three or
            // more.
            if (e.PointerCount >= 2)
            {
                CurrentSpanX = Math.Abs(e.GetX(0) - e.GetX(1));
                CurrentSpanY = Math.Abs(e.GetY(0) - e.GetY(1));
                mCurrentSpan = (float)Math.Sqrt(CurrentSpanX * CurrentSpanX + CurrentSpanY * CurrentSpanY);
            }
            if (action == MotionEventActions.PointerDown && !IsInProgress && e.PointerCount >= 2)
            {
                mPreviousSpan = mCurrentSpan;
                IsInProgress = mListener.OnScaleBegin(this);
            }
            else if (action == MotionEventActions.Move && IsInProgress)
            {
                if (mListener.OnScale(this))
                {
                    mPreviousSpan = mCurrentSpan;
                }
            }
            else if ((action == MotionEventActions.PointerUp || action == MotionEventActions.Up || action == MotionEventActions.Cancel) && IsInProgress)
            {
                mListener.OnScaleEnd(this);
                IsInProgress = false;
            }
            return true;
        }
    }
}

namespace Android.Content
{
    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> mItems = new List<Item>();

        public ClipData(string label, Item item)
        {
            mItems.Add(item);
        }

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public string Text { get; }
        }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, new Item(text));
        }

        public Item GetItemAt(int index)
        {
            return mItems[index];
        }
    }
}
