// Stand-in for the Android host (not the real API): Android.Graphics value types, paints and paths.
// A Canvas draws nothing; Bitmap (Bitmap.cs) keeps real pixels.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Graphics
{
    /// <summary>An ARGB colour; converts to and from its int value.</summary>
    public struct Color
    {
        private readonly int mArgb;

        public Color(int argb)
        {
            mArgb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            mArgb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff);
        }

        public byte A => (byte)(mArgb >> 24);
        public byte R => (byte)(mArgb >> 16);
        public byte G => (byte)(mArgb >> 8);
        public byte B => (byte)mArgb;

        public static implicit operator int(Color c)
        {
            return c.mArgb;
        }

        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color(red, green, blue, alpha);
        }

        public static int GetAlphaComponent(int color) => (color >> 24) & 0xff;
        public static int GetRedComponent(int color) => (color >> 16) & 0xff;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;
        public static int GetBlueComponent(int color) => color & 0xff;

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Colour names are refused here, though Android also parses names such as red.
            if (colorString == null || !colorString.StartsWith("#") || (colorString.Length != 7 && colorString.Length != 9))
            {
                throw new ArgumentException("Unknown color");
            }
            uint value = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber);
            if (colorString.Length == 7)
            {
                value |= 0xff000000;
            }
            return new Color(unchecked((int)value));
        }

        public override bool Equals(object obj) => obj is Color c && c.mArgb == mArgb;
        public override int GetHashCode() => mArgb;
        public static bool operator ==(Color a, Color b) => a.mArgb == b.mArgb;
        public static bool operator !=(Color a, Color b) => a.mArgb != b.mArgb;
        public override string ToString() => "#" + mArgb.ToString("X8");

        private static Color Rgb(uint argb) => new Color(unchecked((int)argb));

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static Color Transparent => Rgb(0x00000000);
        public static Color Black => Rgb(0xff000000);
        public static Color White => Rgb(0xffffffff);
        public static Color Gray => Rgb(0xff808080);
        public static Color Red => Rgb(0xffff0000);
        public static Color Green => Rgb(0xff008000);
        public static Color Blue => Rgb(0xff0000ff);
        public static Color Yellow => Rgb(0xffffff00);
        public static Color Purple => Rgb(0xff800080);
        public static Color Pink => Rgb(0xffffc0cb);
        public static Color OrangeRed => Rgb(0xffff4500);
        public static Color Ivory => Rgb(0xfffffff0);
        public static Color DodgerBlue => Rgb(0xff1e90ff);
        public static Color LightBlue => Rgb(0xffadd8e6);
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface();
        public static readonly Typeface DefaultBold = new Typeface();
    }

    public class PointF : Java.Lang.Object
    {
        public float X;
        public float Y;

        public PointF()
        {
        }

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public void Set(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public float ExactCenterX() => (Left + Right) * 0.5f;
        public float ExactCenterY() => (Top + Bottom) * 0.5f;

    }

    public class RectF : Java.Lang.Object
    {
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;

        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Set(left, top, right, bottom);
        }

        public void Set(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
        public float CenterX() => (Left + Right) * 0.5f;
        public float CenterY() => (Top + Bottom) * 0.5f;
    }

    /// <summary>A 3x3 affine matrix, values in the order of the M* constants.</summary>
    public class Matrix : Java.Lang.Object
    {
        public const int MscaleX = 0;
        public const int MscaleY = 4;

        private float[] v = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        public Matrix()
        {
        }

        public Matrix(Matrix src)
        {
            Set(src);
        }

        public void Reset()
        {
            v = new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        }

        public void Set(Matrix src)
        {
            if (src == null)
            {
                Reset();
            }
            else
            {
                v = (float[])src.v.Clone();
            }
        }

        public void GetValues(float[] values)
        {
            Array.Copy(v, values, 9);
        }

        public void SetScale(float sx, float sy)
        {
            v = new float[] { sx, 0, 0, 0, sy, 0, 0, 0, 1 };
        }

        public bool PostTranslate(float dx, float dy)
        {
            return Post(new float[] { 1, 0, dx, 0, 1, dy, 0, 0, 1 });
        }

        public bool PreTranslate(float dx, float dy)
        {
            var t = new float[] { 1, 0, dx, 0, 1, dy, 0, 0, 1 };
            var m = v;
            v = t;
            return Post(m);
        }

        public bool PostScale(float sx, float sy)
        {
            return Post(new float[] { sx, 0, 0, 0, sy, 0, 0, 0, 1 });
        }

        public bool PostScale(float sx, float sy, float px, float py)
        {
            return Post(new float[] { sx, 0, px - sx * px, 0, sy, py - sy * py, 0, 0, 1 });
        }

        /// <summary>False, leaving inverse unchanged, when this matrix cannot be inverted.</summary>
        public bool Invert(Matrix inverse)
        {
            float det = v[0] * v[4] - v[1] * v[3];
            if (det == 0 || float.IsNaN(det) || float.IsInfinity(det))
            {
                return false;
            }
            float a = v[4] / det, b = -v[1] / det, d = -v[3] / det, e = v[0] / det;
            inverse.v = new float[] { a, b, -(a * v[2] + b * v[5]), d, e, -(d * v[2] + e * v[5]), 0, 0, 1 };
            return true;
        }

        /// <summary>Maps x,y pairs in place.</summary>
        public void MapPoints(float[] pts)
        {
            for (int i = 0; i + 1 < pts.Length; i += 2)
            {
                float x = pts[i], y = pts[i + 1];
                pts[i] = v[0] * x + v[1] * y + v[2];
                pts[i + 1] = v[3] * x + v[4] * y + v[5];
            }
        }

        private bool Post(float[] m)
        {
            var r = new float[9];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    r[i * 3 + j] = m[i * 3] * v[j] + m[i * 3 + 1] * v[3 + j] + m[i * 3 + 2] * v[6 + j];
                }
            }
            v = r;
            return true;
        }
    }

    /// <summary>Keeps its points (MoveTo/LineTo, arc ends, circles' corners) for ComputeBounds.</summary>
    public class Path : Java.Lang.Object
    {
        private readonly List<PointF> mPoints = new List<PointF>();

        public enum Direction
        {
            Cw = 0,
            Ccw = 1
        }

        public void Reset()
        {
            mPoints.Clear();
        }

        public void MoveTo(float x, float y)
        {
            mPoints.Add(new PointF(x, y));
        }

        public void LineTo(float x, float y)
        {
            mPoints.Add(new PointF(x, y));
        }

        public void Close()
        {
        }

        /// <summary>Adds the arc's start and end points on the oval (angles in degrees, clockwise from 3 o'clock).</summary>
        public void ArcTo(RectF oval, float startAngle, float sweepAngle)
        {
            // Only the arc's two ends are kept, so ComputeBounds leaves out the bulge that
            // Android's bounds take in.
            foreach (var angle in new[] { startAngle, startAngle + sweepAngle })
            {
                double r = angle * Math.PI / 180;
                LineTo(oval.CenterX() + oval.Width() / 2 * (float)Math.Cos(r), oval.CenterY() + oval.Height() / 2 * (float)Math.Sin(r));
            }
        }

        public void AddCircle(float x, float y, float radius, Direction dir)
        {
            MoveTo(x - radius, y - radius);
            LineTo(x + radius, y + radius);
        }

        public void ComputeBounds(RectF bounds, bool exact)
        {
            bounds.Set(0, 0, 0, 0);
            if (mPoints.Count > 0)
            {
                bounds.Set(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
                foreach (var p in mPoints)
                {
                    bounds.Set(Math.Min(bounds.Left, p.X), Math.Min(bounds.Top, p.Y), Math.Max(bounds.Right, p.X), Math.Max(bounds.Bottom, p.Y));
                }
            }
        }
    }

    public class PathEffect : Java.Lang.Object
    {
    }

    public class DashPathEffect : PathEffect
    {
        public DashPathEffect(float[] intervals, float phase)
        {
        }
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode
        {
            Clamp = 0,
            Repeat = 1,
            Mirror = 2
        }
    }

    public class RadialGradient : Shader
    {
        /// <summary>
        /// The arguments are ignored here; Android throws when fewer than two colours are given or
        /// the stops differ in length.
        /// </summary>
        public RadialGradient(float centerX, float centerY, float radius, int[] colors, float[] stops, TileMode tileMode)
        {
        }

        public RadialGradient(float centerX, float centerY, float radius, int centerColor, int edgeColor, TileMode tileMode)
            : this(centerX, centerY, radius, new[] { centerColor, edgeColor }, null, tileMode)
        {
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            Clear = 0,
            Src = 1,
            Dst = 2,
            SrcOver = 3,
            SrcIn = 5
        }
    }

    public class Xfermode : Java.Lang.Object
    {
    }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode)
        {
        }
    }

    /// <summary>Keeps its settings; text is measured at half the text size per character.</summary>
    public class Paint : Java.Lang.Object
    {
        public enum Style
        {
            Fill = 0,
            Stroke = 1,
            FillAndStroke = 2
        }

        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2
        }

        public enum Cap
        {
            Butt = 0,
            Round = 1,
            Square = 2
        }

        public Paint()
        {
        }

        public Color Color { get; set; } = Color.Black;
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12;
        public PaintFlags Flags { get; set; }
        public bool AntiAlias { get; set; }
        public bool Dither { get; set; }
        public Align TextAlign { get; set; }
        public Cap StrokeCap { get; set; }
        public Style PaintStyle { get; private set; }
        public PathEffect PathEffect { get; private set; }
        public Shader Shader { get; private set; }
        public Xfermode Xfermode { get; private set; }

        public void SetStyle(Style style)
        {
            PaintStyle = style;
        }

        public void SetARGB(int a, int r, int g, int b)
        {
            Color = new Color(r, g, b, a);
        }

        public PathEffect SetPathEffect(PathEffect effect)
        {
            return PathEffect = effect;
        }

        public Shader SetShader(Shader shader)
        {
            return Shader = shader;
        }

        public Xfermode SetXfermode(Xfermode xfermode)
        {
            return Xfermode = xfermode;
        }

        public float MeasureText(string text)
        {
            return text == null ? 0 : text.Length * TextSize * 0.5f;
        }

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            // Android measures the glyphs; here the box is fixed, so text size 20 and "abc" give
            // (0, -14, 30, 0).
            bounds.Set(0, -(int)(TextSize * 0.7f), (int)MeasureText(text.Substring(start, end - start)), 0);
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1
    }

    [Flags]
    public enum SaveFlags
    {
        All = 31
    }

    /// <summary>Draws nothing (a subclass may watch the draw calls); keeps its bitmap and save count.</summary>
    public class Canvas : Java.Lang.Object
    {
        private int mSaveCount = 1;

        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
        public int Width => Bitmap?.Width ?? 0;
        public int Height => Bitmap?.Height ?? 0;

        public int Save()
        {
            return mSaveCount++;
        }

        public int SaveLayer(RectF bounds, Paint paint)
        {
            return mSaveCount++;
        }

        public bool IsHardwareAccelerated => false;

        public int SaveLayer(float left, float top, float right, float bottom, Paint paint, SaveFlags saveFlags)
        {
            return mSaveCount++;
        }

        public void Restore()
        {
            if (mSaveCount <= 1)
            {
                throw new InvalidOperationException("Underflow in restore");
            }
            mSaveCount--;
        }

        public void RestoreToCount(int saveCount)
        {
            // Counts under 1 become 1 here and higher ones are taken as they stand; Android throws
            // on a count under 1.
            mSaveCount = Math.Max(1, saveCount);
        }

        /// <summary>
        /// Always true here; Android returns false when the clip is left empty.
        /// </summary>
        public bool ClipRect(Rect rect) => true;
        public bool ClipRect(RectF rect) => true;
        public bool ClipRect(float left, float top, float right, float bottom) => true;
        public virtual void Rotate(float degrees) { }
        public virtual void Rotate(float degrees, float px, float py) { }
        public virtual void DrawColor(Color color) { }
        public virtual void DrawColor(Color color, PorterDuff.Mode mode) { }
        public virtual void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public virtual void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }
        public virtual void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
        public virtual void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint) { }
        public virtual void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public virtual void DrawPath(Path path, Paint paint) { }
        public virtual void DrawRect(Rect rect, Paint paint) { }
        public virtual void DrawRect(RectF rect, Paint paint) { }
        public virtual void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
        public virtual void DrawText(string text, float x, float y, Paint paint) { }
    }
}
