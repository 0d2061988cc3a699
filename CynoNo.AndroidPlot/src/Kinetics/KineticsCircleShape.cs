/*
 * Builds Android Path geometry for a four-channel radial chart. The geometry is a grid of
 * concentric rings with spokes, label rectangles for ring values and channel names, and a data
 * outline filled in purple. A caller runs a setCircle overload to rebuild the grid path and then a
 * setData overload to rebuild the data path. It then draws the paths from the getters with the
 * matching paints. Only the first setCircle overload rebuilds the label lists, and the getters
 * hand out the internal objects, which later calls rewrite in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;

namespace CynoNo.AndroidPlot.Kinetics
{
    public class KineticsCircleShape
    {
        private Paint _Paint;
        private Paint _DataPaint;
        private Path _Path;
        private Path _DataPath;
        List<Rect> _DataLabelRectList;
        List<Rect> _ChannelLabelPosList;
        private double _Section;
        private int _ChannelNum;
        /// <summary>
        /// These are half-heights for the label boxes. Data-label boxes come out 100 by 50 and
        /// channel-label boxes 150 by 50.
        /// </summary>
        private readonly int DATA_RECT_SIZE = 25;
        private readonly int LABEL_RECT_SIZE = 25;

        public KineticsCircleShape()
        {
            _Paint = new Paint();
            _Paint.Color = Color.White;
            _Paint.StrokeWidth = 3;
            _Paint.SetStyle(Paint.Style.Stroke);
            _DataPaint = new Paint();
            _DataPaint.Color = Color.Purple;
            _DataPaint.StrokeWidth = 3;
            _DataPaint.SetStyle(Paint.Style.Fill);
            // Assigning Flags replaces the grid paint's whole flag set with anti-aliasing alone.
            // The data paint keeps its default flags.
            _Paint.Flags = PaintFlags.AntiAlias;
            _Path = new Path();
            _DataPath = new Path();
            _DataLabelRectList = new List<Rect>();
            _ChannelLabelPosList = new List<Rect>();
        }

        /// <summary>
        /// Rebuilds the grid and both label lists from scratch. The rings are spaced evenly out to
        /// radius, there is one value-label box per ring, and there is one spoke and one name box
        /// per channel.
        /// </summary>
        public void setCircle(float x, float y, float radius, int numOfStep,int numOfPt, Path.Direction dir)
        {
            // Only four channels are accepted, matching the four values that both setData
            // overloads require.
            if (numOfPt != 4)
            {
                throw new Exception("Only support 4 channels");
            }
            double _Section = 2 * Math.PI / numOfPt;

            _Path.Reset();
            _DataLabelRectList.Clear();
            _ChannelLabelPosList.Clear();

            // The loop is inclusive. For example, numOfStep 3 gives four rings at 0, r/3, 2r/3 and
            // r, and the first ring has zero radius.
            for(int i = 0; i <= numOfStep; i++)
            {
                float levelRadius = radius * i / numOfStep;
                _Path.AddCircle(x, y, levelRadius, dir);

                // The value label sits where the ring crosses 45 degrees up and to the right. Y is
                // subtracted because screen y grows downward. For a levelRadius of 100, the label
                // centre is about 70.7 right of and 70.7 above (x, y).
                float _DataLabelx = (float)(x + levelRadius * (float)Math.Cos(Math.PI / 4));
                float _DataLabely = (float)(y - levelRadius * (float)Math.Sin(Math.PI / 4));
                Rect _DataLabelRect = new Rect((int)_DataLabelx - DATA_RECT_SIZE*2, (int)_DataLabely - DATA_RECT_SIZE, (int)_DataLabelx + DATA_RECT_SIZE*2, (int)_DataLabely + DATA_RECT_SIZE);
                _DataLabelRectList.Add(_DataLabelRect);
            }

            for (int i = 0; i < numOfPt; i++)
            {
                // Channel labels sit 50 pixels beyond the outer ring at multiples of 90 degrees.
                // Because screen y grows downward, channel 0 is to the right, channel 1 below,
                // channel 2 to the left and channel 3 above.
                float _ChannelLabelx = x + (radius + LABEL_RECT_SIZE * 2) * (float)Math.Cos(_Section * i);
                float _ChannelLabely = y + (radius + LABEL_RECT_SIZE * 2) * (float)Math.Sin(_Section * i);
                Rect _ChannelLabelRect = new Rect((int)_ChannelLabelx - LABEL_RECT_SIZE*3, (int)_ChannelLabely - LABEL_RECT_SIZE, (int)_ChannelLabelx + LABEL_RECT_SIZE*3, (int)_ChannelLabely + LABEL_RECT_SIZE);
                _ChannelLabelPosList.Add(_ChannelLabelRect);
                // Each spoke is its own subpath, running from the rim point in to the centre.
                _Path.MoveTo((float)(x + radius * Math.Cos(_Section * i)), (float)(y + radius * Math.Sin(_Section * i)));
                _Path.LineTo(x, y);
            }
        }

        /// <summary>
        /// This overload accepts any channel count and draws exactly three rings, at r, 2r/3 and
        /// r/3. It never reads innerRadius and leaves both label lists as the other overload last
        /// built them.
        /// </summary>
        public void setCircle(float x, float y, float radius, float innerRadius, int numOfPt, Path.Direction dir)
        {
            double _Section = 2 * Math.PI / numOfPt;

            _Path.Reset();
            _Path.AddCircle(x, y, radius, dir);
            _Path.AddCircle(x, y, radius * 2/3, dir);
            _Path.AddCircle(x, y, radius / 3, dir);

            for (int i = 0; i < numOfPt; i++)
            {
                _Path.MoveTo((float)(x + radius * Math.Cos(_Section * i)), (float)(y + radius * Math.Sin(_Section * i)));
                _Path.LineTo(x, y);
            }           
        }

        /// <summary>
        /// Traces the same curves as the Inner case of the other overload. Because the reset comes
        /// before validation, a rejected call leaves an empty data path rather than the previous
        /// one.
        /// </summary>
        public void setData(List<float> data, float x, float y, float radius)
        {
            _DataPath.Reset();
            if (data.Count() != 4)
            {
                throw new Exception("not valid data");
            }
            // Index 1 is named top but is drawn toward positive y. That is the downward direction
            // on screen, the same side as channel 1's spoke and label.
            float right = data[0];
            float top = data[1];
            float left = data[2];
            float bottom = data[3];

            // Each rectangle has one corner at the centre and extends twice value*radius along
            // each axis. Its quarter-arc therefore meets the two neighbouring axes at
            // value*radius. For example, with right and top set to 1 and radius 100, arc1 runs
            // from 100 below the centre to 100 right of it.
            var arc1 = new RectF(x, y, x+right*radius*2, y+top * radius*2);
            var arc2 = new RectF(x - left * radius*2, y, x , y+top *radius*2 );
            var arc3 = new RectF(x - left * radius*2, y-bottom*radius*2, x , y );
            var arc4 = new RectF(x, y-bottom*radius*2, x+right*radius*2, y);

            _DataPath.ArcTo(arc1, 180, 90);
            _DataPath.ArcTo(arc2, 270, 90);
            _DataPath.ArcTo(arc3, 0, 90);
            _DataPath.ArcTo(arc4, 90, 90);
        }

        /// <summary>
        /// Validates the count before resetting, so a rejected call keeps the previous data path.
        /// </summary>
        public void setData(List<float> data, float x, float y,float radius, ArcType type)
        {
            if (data.Count() != 4)
            {
                throw new Exception("not valid data");
            }
            float right = data[0];
            float top = data[1];
            float left = data[2];
            float bottom = data[3];

            _DataPath.Reset();

            if (type == ArcType.Straight)
            {
                // Joins the four axis points at value*radius into a closed diamond. For example,
                // with radius 100 and values 1, 0.5, 1, 0.5, the corners are 100 right, 50 below,
                // 100 left and 50 above the centre.
                _DataPath.MoveTo(x + right* radius, y);
                _DataPath.LineTo(x, y + top * radius);
                _DataPath.LineTo(x - left * radius, y);
                _DataPath.LineTo(x, y - bottom * radius);
                _DataPath.Close();
            }
            else if (type == ArcType.Inner)
            {      
                var arc1 = new RectF(x, y, x+right*radius*2, y+top * radius*2);
                var arc2 = new RectF(x - left * radius*2, y, x , y+top *radius*2 );
                var arc3 = new RectF(x - left * radius*2, y-bottom*radius*2, x , y );
                var arc4 = new RectF(x, y-bottom*radius*2, x+right*radius*2, y);

                _DataPath.ArcTo(arc1, 180, 90);
                _DataPath.ArcTo(arc2, 270, 90);
                _DataPath.ArcTo(arc3, 0, 90);
                _DataPath.ArcTo(arc4, 90, 90);
            }
            else if (type == ArcType.Outer)
            {
                // Each quarter comes from an ellipse centred on (x, y) whose semi-axes are the two
                // neighbouring values times radius. Consecutive arcs therefore share endpoints,
                // and the outline bulges outward. For example, with radius 100, right 1 and top
                // 0.5, the first arc runs from 100 right of the centre to 50 below it.
                var arc1 = new RectF(x - right * radius, y - top * radius, x + right * radius, y + top * radius);
                var arc2 = new RectF(x - left * radius, y - top * radius, x + left * radius, y + top * radius);
                var arc3 = new RectF(x - left * radius, y - bottom * radius, x + left * radius, y + bottom * radius);
                var arc4 = new RectF(x - right * radius, y - bottom * radius, x + right * radius, y + bottom * radius);

                _DataPath.ArcTo(arc1, 0, 90);
                _DataPath.ArcTo(arc2, 90, 90);
                _DataPath.ArcTo(arc3, 180, 90);
                _DataPath.ArcTo(arc4, 270, 90);	
            }
        }

        /// <summary>
        /// These getters return the live Path, Paint and list objects rather than copies.
        /// </summary>
        public Path getPath()
        {
            return _Path;
        }

        public Path getDataPath()
        {
            return _DataPath;
        }

        public Paint getPaint()
        {
            return _Paint;
        }

        public Paint getDataPaint()
        {
            return _DataPaint;
        }

        public List<Rect> getDataLabelRect() {
            return _DataLabelRectList;
        }

        public List<Rect> getChannelLabelRect()
        {
            return _ChannelLabelPosList;
        }
    }
}
