/*
 * Builds the geometry and paints for a pie-style chart with at least three channels. The parts are
 * a ring-and-spoke grid, label boxes, and one wedge path per channel whose length follows that
 * channel's value. setCircle must run first, because it sets the channel count, the wedge angle,
 * and the per-channel paints and paths that setData then reshapes in place. Each wedge paint fades
 * from transparent at the centre to the channel's opaque colour at the grid radius.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using CynoNo.AndroidPlot.Global;

namespace CynoNo.AndroidPlot.Kinetics
{
    public class KineticsPieShape
    {
        private Paint _Paint;
        private List<Paint> _DataPaintList;
        private Path _Path;
        private List<Path> _DataPathList;
        List<Rect> _DataLabelRectList;
        List<Rect> _ChannelLabelPosList;
        /// <summary>
        /// The wedge angle in radians, its copy in degrees and the channel count are all set by
        /// setCircle and read by setData.
        /// </summary>
        private double _Section;
        private float _SectionDegree;
        private int _ChannelNum;
        private readonly int DATA_RECT_SIZE = 25;
        private readonly int LABEL_RECT_SIZE = 25;
        private readonly int MIN_CHANNEL_NUM = 3;

        public KineticsPieShape()
        {
            _Paint = new Paint();
            _Paint.Color = Color.White;
            _Paint.StrokeWidth = 3;
            _Paint.SetStyle(Paint.Style.Stroke);
            _DataPaintList = new List<Paint>();
            _Paint.Flags = PaintFlags.AntiAlias;
            _Path = new Path();
            _DataPathList = new List<Path>();
            _DataLabelRectList = new List<Rect>();
            _ChannelLabelPosList = new List<Rect>();
        }

        public void setCircle(float x, float y, float radius, int numOfStep,int numOfPt, Path.Direction dir)
        {
            if(numOfPt < MIN_CHANNEL_NUM){
                throw new Exception("Pie chart support "+ MIN_CHANNEL_NUM + " channels or more");
            }
            // Fresh lists replace the old ones, so lists obtained earlier through DataPaintList or
            // DataPathList still hold the previous channels.
            _DataPaintList = new List<Paint>();
            _DataPathList = new List<Path>();
            for (int i = 0; i < numOfPt; i++)
            {
                Paint _Paint = new Paint();
                _Paint.Dither = true;
                // Colours cycle through PlotColors.PieColorList. For example, with four colours,
                // channel index 4 reuses the first, and an empty list makes the modulo throw.
                Android.Graphics.Color color = PlotColors.PieColorList[i % PlotColors.PieColorList.Count]; 
                // The gradient is fixed to this call's centre and radius, so setData needs the
                // same values for the fade to line up with the wedges. Clamp keeps the full colour
                // beyond the radius.
                RadialGradient mShader = new RadialGradient(x, y, radius,
                        Android.Graphics.Color.Argb(0,(int)color.R,(int)color.G,(int)color.B), Android.Graphics.Color.Argb(255,(int)color.R,(int)color.G,(int)color.B), Shader.TileMode.Clamp);
                _Paint.SetShader(mShader);
                _DataPaintList.Add(_Paint); 
                _DataPathList.Add(new Path()); 
            }
            _ChannelNum = numOfPt;
            _Section = 2 * Math.PI / numOfPt;
            _SectionDegree = 360f/numOfPt;

            _Path.Reset();
            _DataLabelRectList.Clear();
            _ChannelLabelPosList.Clear();

            // As in the circle shape, numOfStep plus one rings are drawn, starting from a
            // zero-radius one at the centre.
            for(int i = 0; i <= numOfStep; i++)
            {
                float levelRadius = radius * i / numOfStep;
                _Path.AddCircle(x, y, levelRadius, dir);

                float _DataLabelx = (float)(x + levelRadius * (float)Math.Cos(Math.PI / 4));
                float _DataLabely = (float)(y - levelRadius * (float)Math.Sin(Math.PI / 4));
                Rect _DataLabelRect = new Rect((int)_DataLabelx-DATA_RECT_SIZE*2, (int)_DataLabely-DATA_RECT_SIZE, (int)_DataLabelx+DATA_RECT_SIZE*2, (int)_DataLabely+DATA_RECT_SIZE);
                _DataLabelRectList.Add(_DataLabelRect);
            }

            for (int i = 0; i < numOfPt; i++)
            {
                // Channel labels sit 50 pixels outside the grid, in the middle of each wedge. For
                // example, with four channels the first label lies at 45 degrees, below and to the
                // right of the centre.
                float _ChannelLabelx = x + (radius + LABEL_RECT_SIZE*2) * (float)Math.Cos(_Section * i + _Section/2);
                float _ChannelLabely = y + (radius + LABEL_RECT_SIZE * 2) * (float)Math.Sin(_Section * i + _Section/2);
                Rect _ChannelLabelRect = new Rect((int)_ChannelLabelx-LABEL_RECT_SIZE*3, (int)_ChannelLabely-LABEL_RECT_SIZE, (int)_ChannelLabelx+LABEL_RECT_SIZE*3, (int)_ChannelLabely+LABEL_RECT_SIZE);
                _ChannelLabelPosList.Add(_ChannelLabelRect);
                // Spokes mark the wedge boundaries at multiples of the section angle.
                _Path.MoveTo((float)(x + radius * Math.Cos(_Section * i)), (float)(y + radius * Math.Sin(_Section * i)));
                _Path.LineTo(x, y);
            }
        }

 

        /// <summary>
        /// Needs exactly one value per channel from the last setCircle. Before any setCircle the
        /// count is 0, so only an empty list passes.
        /// </summary>
        public void setData(List<float> data, float x, float y,float radius, ArcType type)
        {
            if (data.Count != _ChannelNum)
            {
                throw new Exception("channel doesn't match");
            }
            if (type == ArcType.Straight)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    // Only the upper end is capped, so a wedge never reaches past the grid radius.
                    float r = (data[i] > 1) ? 1 : data[i];
                    _DataPathList[i].Reset();
                    _DataPathList[i].MoveTo(x, y);
                    // Forms a triangle from the centre to the wedge's two boundary points. For
                    // example, with value 0.5, radius 200 and four channels, wedge 0 has corners
                    // at 100 right of and 100 below the centre.
                    _DataPathList[i].LineTo(x + r * radius * (float)Math.Cos(_Section * (i)), y + r * radius * (float)Math.Sin(_Section * (i)));
                    _DataPathList[i].LineTo(x + r * radius * (float)Math.Cos(_Section * (i + 1)), y + r * radius * (float)Math.Sin(_Section * (i + 1)));
                    _DataPathList[i].Close();
                }
            }
            else if (type == ArcType.Inner)
            {
                // Inner leaves every wedge path with its previous shape.
                return;
            }
            else if (type == ArcType.Outer)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    _DataPathList[i].Reset();
                    _DataPathList[i].MoveTo(x, y);
                    float r = (data[i] > 1) ? 1 : data[i];
                    RectF rec = new RectF(x - r* radius,
                            y - r * radius, x + r * radius, y + r* radius);
                    // Draws a line out to the wedge's starting edge, then a clockwise arc of
                    // _SectionDegree degrees beginning at i times that angle. With four channels,
                    // channel 2 spans 180 to 270 degrees, ending above the centre.
                    _DataPathList[i].LineTo(x + r * radius * (float)Math.Cos(_Section * (i)),
                            y + r * radius * (float)Math.Sin(_Section * (i)));
                    _DataPathList[i].ArcTo(rec, _SectionDegree * (i), _SectionDegree);

                    _DataPathList[i].Close();
                }
            }
        }





        /// <summary>
        /// These accessors expose the live paths, paints and lists that setCircle and setData
        /// rebuild.
        /// </summary>
        public Path getPath()
        {
            return _Path;
        }

        public List<Path> DataPathList {
            get
            {
                return _DataPathList;
            }
        }

        public Paint getPaint()
        {
            return _Paint;
        }

        public List<Paint> DataPaintList {
            get
            {
                return _DataPaintList;
            }
        }

        public List<Rect> getDataLabelRect() {
            return _DataLabelRectList;
        }

        public List<Rect> getChannelLabelRect()
        {
            return _ChannelLabelPosList;
        }

        public int ChannelNum
        {
            get
            {
                return _ChannelNum;
            }
        }
    }
}
