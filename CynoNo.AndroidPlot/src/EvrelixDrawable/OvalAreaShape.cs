/*
 * Builds a yellow stroked outline, either a circle or a star, into one Path and Paint that are
 * reused across calls. Each setter resets the path first, so only the latest shape is kept; a
 * caller sets a shape, then draws getPath() with getPaint().
 */
using System;
using Android.Graphics;

namespace CynoNo.AndroidPlot.EvrelixDrawable
{
    public class OvalAreaShape
    {
        private Paint _paint;
        private Path _path;
        private DashPathEffect _dashPathEffect;

        public OvalAreaShape()
        {
            this._paint = new Paint();
            this._paint.Color = Color.Yellow;
            this._paint.SetStyle(Paint.Style.Stroke);
            _paint.StrokeWidth = 30f;
            this._path = new Path();
        }

        public void setCircle(float x, float y, float radius, int index)
        {
            // Width shrinks as index grows, e.g. radius 100 and index 3 give 30; setStar keeps
            // whatever width was last set here.
            this._paint.StrokeWidth = radius * 0.9f / index;
            this._path.Reset();
            this._path.AddCircle(x, y, radius, Path.Direction.Cw);
        }

        public void setStar(float x, float y, float radius, float innerRadius, int numOfPt)
        {
            // For 5 points, step is 72 degrees, and each inner vertex sits halfway, 36 degrees
            // past its outer one.
            double step = 2 * Math.PI / numOfPt; //2π radians / number of star points = radians between star points

            this._path.Reset();
            this._path.MoveTo((float)(x + radius * Math.Cos(0)), (float)(y + radius * Math.Sin(0))); //start at the first outer point
            this._path.LineTo((float)(x + innerRadius * Math.Cos(0 + step / 2.0)), (float)(y + innerRadius * Math.Sin(0 + step / 2.0))); //draw line to next "inner" point

            for (int i = 1; i < numOfPt; i++) //sequentially draw alternatively from outer -> inner -> outer...
            {
                this._path.LineTo((float)(x + radius * Math.Cos(step * i)), (float)(y + radius * Math.Sin(step * i)));
                this._path.LineTo((float)(x + innerRadius * Math.Cos(step * i + step / 2.0)), (float)(y + innerRadius * Math.Sin(step * i + step / 2.0)));
            }

            this._path.Close();
        }

        public Path getPath()
        {
            // Returns the live path, so a later setter call changes what any holder draws.
            return this._path;
        }

        public Paint getPaint()
        {
            return this._paint;
        }
    }
}
