/*
 * Holds one reusable blue stroked path that is rebuilt as either a circle or a star. Each setter
 * resets the path first, so only the most recent shape remains.
 */
using System;
using Android.Graphics;

namespace CynoNo.AndroidPlot.Kinetics
{
    //Define the base shapes for the chart
    public class KineticsShape
    {
        private Paint _Paint;
        private Path _Path;

        public KineticsShape()
        {
            _Paint = new Paint();
            _Paint.Color = Color.Blue;
            _Paint.StrokeWidth = 5;
            _Paint.SetStyle(Paint.Style.Stroke);
            _Path = new Path();
        }

        public void setCircle(float x, float y, float radius, Path.Direction dir)
        {
            _Path.Reset();
            _Path.AddCircle(x, y, radius, dir);
        }

        /// <summary>
        /// Alternates outer points on radius with inner points at innerRadius halfway between them,
        /// starting at angle 0. For example, numOfPt 5 gives a ten-cornered star with outer points
        /// every 72 degrees.
        /// </summary>
        public void setStar(float x, float y, float radius, float innerRadius, int numOfPt)
        {
            double _Section = 2 * Math.PI / numOfPt;

            _Path.Reset();
            _Path.MoveTo((float)(x + radius * Math.Cos(0)), (float)(y + radius * Math.Sin(0)));
            _Path.LineTo((float)(x + innerRadius * Math.Cos(0 + _Section / 2)), (float)(y + innerRadius * Math.Sin(0 + _Section / 2)));

            for (int i = 1; i < numOfPt; i++)
            {
                _Path.LineTo((float)(x + radius * Math.Cos(_Section * i)), (float)(y + radius * Math.Sin(_Section * i)));
                _Path.LineTo((float)(x + innerRadius * Math.Cos(_Section * i + _Section / 2)), (float)(y + innerRadius * Math.Sin(_Section * i + _Section / 2)));
            }
            _Path.Close();
        }

        public Path getPath()
        {
            return _Path;
        }

        public Paint getPaint()
        {
            return _Paint;
        }
    }

}
