using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace CynoNo.AndroidPlot.Tests
{
    /// <summary>Keeps the bounds of the rectangles and paths drawn on it.</summary>
    class RecordingCanvas : Canvas
    {
        public readonly List<RectF> Rects = new List<RectF>();
        public readonly List<RectF> Paths = new List<RectF>();

        /// <summary>
        /// Only this int Rect overload is recorded; rectangles drawn through other overloads are
        /// not.
        /// </summary>
        public override void DrawRect(Rect r, Paint paint) => Rects.Add(new RectF(r.Left, r.Top, r.Right, r.Bottom));

        public override void DrawPath(Path path, Paint paint)
        {
            var bounds = new RectF();
            // True asks for the exact bounds of the curve, not its control points.
            path.ComputeBounds(bounds, true);
            Paths.Add(bounds);
        }
    }

    /// <summary>Does the host's part for a test: lays out and draws a view, finds views, touches.</summary>
    static class Host
    {
        public static readonly Context Context = new Context();

        public static T Show<T>(T view, int width, int height) where T : View
        {
            // Exactly makes the view take the given size whatever it asks for.
            view.Measure(View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
            view.Layout(0, 0, width, height);
            // One draw pass, so views that build their parts on their first draw are ready for the
            // test.
            view.Draw(new Canvas());
            return view;
        }

        public static T Find<T>(View view) where T : View
        {
            // Depth first: the view itself, then its children in order; the first match wins, and
            // null if none.
            if (view is T found)
                return found;
            for (int i = 0; view is ViewGroup group && i < group.ChildCount; i++)
                if (Find<T>(group.GetChildAt(i)) is T child)
                    return child;
            return null;
        }

        /// <summary>Where a view sits in the root's coordinates.</summary>
        public static PointF Origin(View view)
        {
            var p = new PointF();
            for (var v = view; v != null; v = v.Parent as View)
                p.Set(p.X + v.Left, p.Y + v.Top);
            return p;
        }

        public static bool Touch(View root, long time, MotionEventActions action, params float[] xy)
        {
            var xs = new List<float>();
            var ys = new List<float>();
            // Coordinates come in x, y pairs, one pair per pointer; the down time is always 0.
            for (int i = 0; i < xy.Length; i += 2)
            {
                xs.Add(xy[i]);
                ys.Add(xy[i + 1]);
            }
            return root.DispatchTouchEvent(MotionEvent.Obtain(0, time, action, xs.ToArray(), ys.ToArray()));
        }
    }
}
