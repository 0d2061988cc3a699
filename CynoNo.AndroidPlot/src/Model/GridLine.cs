/*
 * Builds and holds the background grid of a plot area as two Android Paths. The X path holds
 * vertical lines at evenly spaced x positions and the Y path holds horizontal lines at evenly
 * spaced y positions, each first stored as a list of GridLineRect segments. The constructor works
 * out line counts and spacing from the screen bounds, fills both segment lists, then turns them
 * into paths. A vertical drag builds a shifted copy of the horizontal lines that wraps around the
 * plot height and redraws the Y path from it. DragFinish rebuilds both paths from the base lists
 * and reapplies that shifted copy.
 */
using System.Collections.Generic;

using Android.Graphics;

namespace CynoNo.AndroidPlot.Model
{
    class GridLine
    {
        /// <summary>
        /// Number of lines in each direction, counting both edge lines; never below 3 once
        /// InitGridLine has run.
        /// </summary>
        int X_Grid_Count, Y_Grid_Count; 

        /// <summary>
        /// Base segments: the X list holds vertical lines (fixed x, spanning top to bottom) and the
        /// Y list holds horizontal lines. Drag offsets are computed from these lists, not from the
        /// shifted list.
        /// </summary>
        List<GridLineRect> mXGridLineRectList, mYGridLineRectList;  //用来画格子的数据结构
        /// <summary>
        /// Only the Y list is filled, by SetYGridRectByDistance; once it is non-empty, DragFinish
        /// keeps using it until the next drag clears and refills it.
        /// </summary>
        List<GridLineRect> mXNewGridLineRectList, mYNewGridLineRectList;//缩放或拖动格子线导致格子变化时的新格子列表，从而画新格子线用

        /// <summary>
        /// The properties return these same objects, which later Reset calls refill, so a caller
        /// holding a reference sees the updated lines.
        /// </summary>
        Path mX_Grid_Path, mY_Grid_Path;
        Paint mX_Grid_Paint, mY_Grid_Paint;

        float X_Screen_Min, X_Screen_Max, Y_Screen_Min, Y_Screen_Max;
        float X_Screen_Mid, Y_Screen_Mid;

        /// <summary>
        /// Pixel distance between neighbouring lines: the span divided by count minus one, so the
        /// first and last lines sit on the edges.
        /// </summary>
        float X_Step, Y_Step;

        public GridLine(float left, float top, float right, float bot)
        {
            InitGridLine(left,top,right ,bot);
        }

        public GridLine(float left, float top, float right, float bot, Paint paint)
        {
            InitGridLine(left, top, right, bot);

            // The given Paint replaces the gray stroke paints set up in InitGridLine. Both
            // directions share this one Paint, so a change to it affects both.
            mX_Grid_Paint = paint;
            mY_Grid_Paint = paint;
        }

        private void InitGridLine(float left, float top, float right, float bot)
        {
            X_Screen_Min = left;
            X_Screen_Max = right;
            Y_Screen_Min = top;
            Y_Screen_Max = bot;

            X_Screen_Mid = (left + right) / 2;
            Y_Screen_Mid = (top + bot) / 2;

            mX_Grid_Path = new Path();
            mY_Grid_Path = new Path();

            mX_Grid_Paint = new Paint();
            mY_Grid_Paint = new Paint();

            mXGridLineRectList = new List<GridLineRect>();
            mYGridLineRectList = new List<GridLineRect>();

            mXNewGridLineRectList = new List<GridLineRect>();
            mYNewGridLineRectList = new List<GridLineRect>();

            // The span is truncated to int before it is divided by the default gap. Example: top
            // 0, bottom 600 and a count of 4 give Y_Step 600 / 3 = 200, with lines at 0, 200, 400
            // and 600.
            X_Grid_Count = (int)(X_Screen_Max - X_Screen_Min) / Global.PlotViewWrapperContainerConstraints.X_GRID_DEFAULT_GAP;
            Y_Grid_Count = (int)(Y_Screen_Max - Y_Screen_Min) / Global.PlotViewWrapperContainerConstraints.Y_GRID_DEFAULT_GAP;

            // The clamp keeps the divisor below at 2 or more, so a narrow area cannot divide by
            // zero and still gets both edges plus a middle line.
            X_Grid_Count = (X_Grid_Count < 3) ? 3 : X_Grid_Count;
            Y_Grid_Count = (Y_Grid_Count < 3) ? 3 : Y_Grid_Count;

            X_Step = (X_Screen_Max - X_Screen_Min) / (X_Grid_Count - 1);
            Y_Step = (Y_Screen_Max - Y_Screen_Min) / (Y_Grid_Count - 1);

            mX_Grid_Paint.Color = Color.Gray;
            mX_Grid_Paint.StrokeWidth = 3;
            mX_Grid_Paint.SetStyle(Paint.Style.Stroke);


            mY_Grid_Paint.Color = Color.Gray;
            mY_Grid_Paint.StrokeWidth = 3;
            mY_Grid_Paint.SetStyle(Paint.Style.Stroke);

            //设置两种方向的格子列表
            InitGridLineRect();
            //设置两种方向的格子Path
            InitGridLinePath();

            
        }

       

        private void InitGridLineRect()
        {
            // Clearing first keeps a repeated call from appending a second set of segments.
            mXGridLineRectList.Clear();
            mYGridLineRectList.Clear();

            //X方向的格子
            for (int i = 0; i < X_Grid_Count; i++)
            {
                mXGridLineRectList.Add(new GridLineRect(
                    X_Screen_Min + i * X_Step,
                    (Y_Screen_Min),
                    (X_Screen_Min + i * X_Step),
                    (Y_Screen_Max)));
            }

            //Y方向的格子
            for (int i = 0; i < Y_Grid_Count; i++)
            {
                mYGridLineRectList.Add(new GridLineRect(
                    X_Screen_Min, 
                    (Y_Screen_Min + i * Y_Step),
                    (X_Screen_Max ),
                    (Y_Screen_Min + i * Y_Step)));
            }
        }

        private void InitGridLinePath()
        {
            // Each segment becomes its own MoveTo/LineTo subpath, so the lines are never joined to
            // each other.
            mX_Grid_Path.Reset();
            mY_Grid_Path.Reset();

            foreach (GridLineRect gridline in mXGridLineRectList)
            {
                mX_Grid_Path.MoveTo(gridline.X_Start, gridline.Y_Start);
                mX_Grid_Path.LineTo(gridline.X_End, gridline.Y_End);

            }

            foreach (GridLineRect gridline in mYGridLineRectList)
            {
                mY_Grid_Path.MoveTo(gridline.X_Start, gridline.Y_Start);
                mY_Grid_Path.LineTo(gridline.X_End, gridline.Y_End);
            }
        }



        /// <summary>
        /// Rebuilds the X path from the initial list, and the Y path from mYNewGridLineRectList
        /// once a drag has shifted it.
        /// </summary>
        public void DragFinish()
        {
            //更新GridLine
            InitGridLinePath();
            // InitGridLinePath has just put the Y path back on the base positions; if a drag
            // produced a shifted list, the Y path is rebuilt from that list instead.
            if (mYNewGridLineRectList.Count > 0)
            {
                SetYGridPath();
            }

        }

        public void DragGridLine(float dx, float dy, Global.GestureOrientation inputOrientation)
        {

            // Only Vertical changes the grid; Horizontal and Both leave both lists and paths as
            // they are.
            switch (inputOrientation)
            {
                case Global.GestureOrientation.Horizontal:
                    break;
                case Global.GestureOrientation.Vertical:
                    SetYGridRectByDistance(dy);
                    break;
                case Global.GestureOrientation.Both:
                    break;
            }
        }

        public void ZoomGridLine(float scale, Global.GestureOrientation inputOrientation)
        {

            switch (inputOrientation)
            {
                case Global.GestureOrientation.Horizontal:
                    break;
                case Global.GestureOrientation.Vertical:
                    SetYGridRectByScale(scale);
                    break;
                case Global.GestureOrientation.Both:
                    break;
            }
        }

        private void SetYGridRectByScale(float scale)
        {

        }

        /// <summary>
        /// 根据单次移动距离设置新的网格线
        /// </summary>
        /// <param name="dy">Y方向单次移动距离</param>
        private void SetYGridRectByDistance(float dy)
        {
            mYNewGridLineRectList.Clear();
            // Positive dy moves lines down, and the remainder wraps a line pushed past the bottom
            // back in from the top. Example: top 0, bottom 600, line at 400, dy 300 gives (400 +
            // 300) % 600 = 100.
            if (dy > 0)
            {
                foreach (GridLineRect gridline in mYGridLineRectList)
                {
                    mYNewGridLineRectList.Add(new GridLineRect(
                        (gridline.X_Start),
                        (Y_Screen_Min + (gridline.Y_Start + dy - Y_Screen_Min) % (Y_Screen_Max - Y_Screen_Min)),
                        (gridline.X_End),
                        (Y_Screen_Min + (gridline.Y_End + dy - Y_Screen_Min) % (Y_Screen_Max - Y_Screen_Min))));

                    SetYGridPath();
                }
            }
            else
            {
                foreach (GridLineRect gridline in mYGridLineRectList)
                {
                    float y = 0;
                    // The C# remainder keeps the sign of the dividend, so a line moved above the
                    // top gives a negative remainder, which is then added to Y_Screen_Max.
                    // Example: line at 100, dy -300 gives -200 % 600 = -200, plus 600 = 400.
                    if (gridline.Y_Start + dy < Y_Screen_Min)
                    {
                        y = ((gridline.Y_Start + dy - Y_Screen_Min) % (Y_Screen_Max - Y_Screen_Min)) + Y_Screen_Max;
                    }
                    else
                    {
                        // Lines still inside stay where dy puts them. The one exception is a line
                        // landing exactly on Y_Screen_Max, which maps to Y_Screen_Min because span
                        // % span is 0; this also holds when dy is 0.
                        y = Y_Screen_Min + ((gridline.Y_Start + dy - Y_Screen_Min) % (Y_Screen_Max - Y_Screen_Min));
                    }

                    mYNewGridLineRectList.Add(new GridLineRect(
                        (gridline.X_Start),
                         y,
                        (gridline.X_End),
                        (y)));

                    SetYGridPath();
                }
            }
        }

        /// <summary>
        /// 设置Y方向网格Path
        /// </summary>
        private void SetYGridPath()
        {
            // Reset discards the earlier lines, including those from InitGridLinePath, so the Y
            // path then holds only the shifted list.
            mY_Grid_Path.Reset();

            foreach (GridLineRect gridLine in mYNewGridLineRectList)
            {
                mY_Grid_Path.MoveTo(gridLine.X_Start, gridLine.Y_Start);
                mY_Grid_Path.LineTo(gridLine.X_End, gridLine.Y_End);
            }
        }

        public Path X_Grid_Path
        {
            get
            {
                return mX_Grid_Path;
            }
        }
        
        public Path Y_Grid_Path
        {
            get
            {
                return mY_Grid_Path;
            }
        }

        /// <summary>
        /// The setter swaps the Paint reference only; the paths are left unchanged.
        /// </summary>
        public Paint X_Grid_Paint
        {
            get { return mX_Grid_Paint; }
            set { mX_Grid_Paint = value; }
        }

        public Paint Y_Grid_Paint
        {
            get { return mY_Grid_Paint; }
            set { mY_Grid_Paint = value; }
        }
    }
}
