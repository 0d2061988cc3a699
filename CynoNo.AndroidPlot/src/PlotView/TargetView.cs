/*
 * An ImageView that shows the dragarrow drawable scaled to fit, and carries a line path, its
 * paint, a tag rectangle, a drag rectangle and a label for other code to set and read. It draws
 * none of these itself; the properties only store what they are given.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;

using CynoNo.AndroidPlot.Utils;

namespace CynoNo.AndroidPlot.PlotView
{
    public class TargetView : ImageView
    {

        private Paint _Paint;

        private Path _Path;

        private Rect _TagRect;

        private Rect _DragRect;

        private string _Label;

        public TargetView(Context context,IAttributeSet attrs):base(context,attrs)
        {
            Initialize();
        }

        public TargetView(Context context, IAttributeSet attrs, int defStyle):base(context,attrs,defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Passes null attributes and style 0, so all three constructors end in the same setup.
        /// </summary>
        public TargetView(Context context):base(context,null,0)
        {
            Initialize();
        }



        private void Initialize()
        {
            SetScaleType(ScaleType.FitCenter);


            SetImageResource(Resource.Drawable.dragarrow);
        }

        public Path TargetLinePath
        {
            get { return _Path; }
            set { _Path = value; }
        }

        public Paint TargetLinePaint
        {
            get { return _Paint; }
            set { _Paint = value; }
        }

     
        public Rect TagRect
        {
            get { return _TagRect; }
            set { _TagRect = value; }
        }

        public Rect DragRect
        {
            get { return _DragRect; }
            set { _DragRect = value; }
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
    }
}
