/*
 * Shows a sensor's name and one coloured row per series, and paints each series' current value at
 * the right edge beside its row. InitView builds the rows from the PlotModel and maps each series
 * key to its label TextView. On the first call after a build, InvalidateSensorInfoView measures
 * where each label sits and places a value rectangle beside it. OnDraw then prints the first data
 * point of each series into those rectangles. Both steps share one lock over the ready flag and
 * the rectangle map.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Utils;

namespace CynoNo.AndroidPlot.PlotView
{
    public class SensorInfoView : LinearLayout
    {

        private Context mContext;
        //储存模型
        private PlotModel mPlotModel;

        //TableLayout 
        private TableLayout mTableLayout;

        // 传感器 Title
        private TextView mSensorTitleTextView;

        // Channel 与 TextView 的对应
        private Dictionary<Guid, TextView> mChannelInfoTextViewDict;

        // Channel 与数值 Rect 的对应
        private Dictionary<Guid, Rect> mChannelValueRectDict;

        /// <summary>
        /// Set in OnSizeChanged; _Width fixes the right edge of every value rectangle.
        /// </summary>
        private int _Width;
        private int _Height;

        //数据模型ID
        private Guid mSensorID;

        //数据是否准备
        private bool _DataReady = false;

        //是否第一次Draw
        private bool _IsFirstDraw = true;

        //Theme
        private PlotterTheme mtheme;

        public SensorInfoView(Context context) : base(context)
        {
            // These constructors leave mPlotModel null, so InitView builds no rows until a model
            // is given through SwitchDataModel.
            mContext = context;
            InitView();
        }

        public SensorInfoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mContext = context;
            InitView();
        }

        public SensorInfoView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            mContext = context;
            InitView();
        }

        /// <summary>
        /// Only this constructor sets the theme; the other constructors and SwitchDataModel keep
        /// whatever theme is already stored.
        /// </summary>
        public SensorInfoView(Context context, PlotModel inputModel) : base(context)
        {
            mContext = context;

            mPlotModel = inputModel;

            mtheme = inputModel.ThemeStyle;

            InitView();
        }

        /// <summary>
        /// Rebuilds from scratch on each call. The label map is recreated and _IsFirstDraw is set,
        /// so value rectangles are measured again. With no model it stops after setting the
        /// background, leaving an empty view.
        /// </summary>
        private void InitView()
        {
            Orientation = Orientation.Vertical;
            SetBackgroundColor(mtheme == PlotterTheme.Light ? Color.White : Resources.GetColor(Resource.Color.EW4_Black));
            _IsFirstDraw = true;

            mChannelInfoTextViewDict = new Dictionary<Guid, TextView>();
            if (mPlotModel == null)
                return;

            mSensorID = mPlotModel.ID;

            //主 Linear
            var mainLinearLayout = new LinearLayout(mContext);
            mainLinearLayout.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            mainLinearLayout.Orientation = Orientation.Horizontal;
            mainLinearLayout.SetGravity(GravityFlags.Center);

            //Channel Table Linear
            var sensorLinearLayout = new LinearLayout(mContext);
            sensorLinearLayout.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            sensorLinearLayout.Orientation = Orientation.Vertical;

            //传感器 TextView
            mSensorTitleTextView = new TextView(mContext);
            mSensorTitleTextView.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            mSensorTitleTextView.Text = mPlotModel.ModelName + "";
            mSensorTitleTextView.SetTextColor(Color.DodgerBlue);

            //TableLayout
            mTableLayout = new TableLayout(mContext);
            var tableLayoutParams = new TableLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            var tableRowParams = new TableRow.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            mTableLayout.LayoutParameters = tableLayoutParams;
            mTableLayout.SetColumnStretchable(1, true);

            //Channel View
            foreach (var key in mPlotModel.SeriesDictionary.Keys)
            {
                var tableRow = new TableRow(mContext);
                tableRow.LayoutParameters = tableRowParams;

                var channelTextView = new TextView(mContext);
                channelTextView.LayoutParameters = new TableRow.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                channelTextView.Text = mPlotModel.SeriesDictionary[key].SeriesTag;
                // Label colour comes from the model by series key, matching that series elsewhere
                // in the plot.
                channelTextView.SetTextColor(mPlotModel.GetColorByKey(key));

                // KeyValue Pairs
                mChannelInfoTextViewDict.Add(key, channelTextView);


                // Setups
                tableRow.AddView(channelTextView);

                mTableLayout.AddView(tableRow);
            }

            //Setup
            mainLinearLayout.AddView(mSensorTitleTextView);
            sensorLinearLayout.AddView(mTableLayout);

            AddView(mainLinearLayout);
            AddView(sensorLinearLayout);
        }

        public void Reset()
        {
            RemoveAllViews();
            InitView();
        }

        public void SwitchDataModel(PlotModel inputPlotModel)
        {
            mPlotModel = inputPlotModel;

            // Reset rebuilds the rows for the new model and sets _IsFirstDraw again, so the next
            // InvalidateSensorInfoView measures fresh rectangles.
            Reset();

        }
        /// <summary>
        /// Guards _DataReady and mChannelValueRectDict, which InvalidateSensorInfoView and OnDraw
        /// both read and write.
        /// </summary>
        private readonly object invalidateLock = new object();

        /// <summary>
        /// Call this after new data arrives. Value rectangles are measured only once per build,
        /// using _Width at that moment, so a later size change does not move them until Reset or
        /// SwitchDataModel.
        /// </summary>
        public void InvalidateSensorInfoView()
        {
            lock (invalidateLock)
            {
                _DataReady = true;
                if (_IsFirstDraw)
                {
                    mChannelValueRectDict = new Dictionary<Guid, Rect>();
                    var textViewWidth = 50;

                    foreach (var key in mChannelInfoTextViewDict.Keys)
                    {

                        var channelValueTextView = mChannelInfoTextViewDict[key];

                        // Each rectangle is the rightmost 50 px of the view, spanning the label's
                        // top and bottom. A label at 40..70 in a 400 px wide view gives (350, 40,
                        // 400, 70). If _Width is still 0, the rectangle lies left of the view.
                        var valueRect = new Rect(_Width - textViewWidth, GetRelativeTop(channelValueTextView), _Width,
                            GetRelativeBot(channelValueTextView));

                        mChannelValueRectDict.Add(key, valueRect);
                    }

                    _IsFirstDraw = false;
                }
            }

            Invalidate();

        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            _Width = w;
            _Height = h;

            // Logs each label's bounds in this view's coordinates after every size change.
            foreach (var key in mChannelInfoTextViewDict.Keys)
            {
                var view = mChannelInfoTextViewDict[key];

                Console.WriteLine("left:{0},top:{1},right:{2},bot:{3}",
                       GetRelativeLeft(view), GetRelativeTop(view), GetRelativeRight(view), GetRelativeBot(view));
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
        }

        /// <summary>
        /// Adds each ancestor's Left until the parent is this view. The view must be a descendant,
        /// since each parent is cast to View. Example: a label at Left 5 in a row at Left 10,
        /// inside containers at Left 0, gives 15.
        /// </summary>
        private int GetRelativeLeft(View view)
        {
            if (view.Parent == this)
                return view.Left;
            else
                return view.Left + GetRelativeLeft((View)view.Parent);
        }

        /// <summary>
        /// Right edge in this view's coordinates: the view's own Right plus its parent's offset
        /// from GetRelativeLeft.
        /// </summary>
        private int GetRelativeRight(View view)
        {
            if (view.Parent == this)
            {
                return view.Right;
            }
            else
            {
                return view.Right + GetRelativeLeft((View)view.Parent);
            }
        }

        /// <summary>
        /// Adds each ancestor's Top until the parent is this view, giving the top edge in this
        /// view's coordinates.
        /// </summary>
        private int GetRelativeTop(View view)
        {
            if (view.Parent == this)
            {
                return view.Top;
            }
            else
            {
                return view.Top + GetRelativeTop((View)view.Parent);
            }
        }

        /// <summary>
        /// Bottom edge in this view's coordinates: the view's own Bottom plus its parent's offset
        /// from GetRelativeTop.
        /// </summary>
        private int GetRelativeBot(View view)
        {
            if (view.Parent == this)
            {
                return view.Bottom;
            }
            else
            {
                return view.Bottom + GetRelativeTop((View)view.Parent);
            }
        }


        /// <summary>
        /// Draws values only when InvalidateSensorInfoView has run since the last draw. The flag is
        /// cleared afterwards, so a redraw from any other cause shows no values. A series with no
        /// data throws. A series without a measured rectangle is skipped. Only the first data point
        /// is shown.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            lock (invalidateLock)
            {
                if (_DataReady)
                {
                    foreach (var keyValuePair in mPlotModel.SeriesDictionary)
                    {
                        var dataPoints = keyValuePair.Value.GetData();
                        if (dataPoints.Length == 0)
                        {
                            throw new Exception("no data input error");
                        }
                        if (mChannelValueRectDict.ContainsKey(keyValuePair.Key))
                        {
                            DrawRectText(StringConverter.DoFormat2Dig(dataPoints[0].Y), canvas,
                            mChannelValueRectDict[keyValuePair.Key], keyValuePair.Value.SeriesPaint.Color,
                            EvrelixTextAlign.Right);
                        }
                    }
                    _DataReady = false;
                }
            }
        }

        /// <summary>
        /// The baseline is the rectangle's vertical centre plus half the 30 px font size: a
        /// rectangle from 40 to 70 gives 55 + 15 = 70. Right alignment subtracts the measured text
        /// width from the right edge, so the text ends exactly at it.
        /// </summary>
        private void DrawRectText(string text, Canvas canvas, Rect r, Color color, EvrelixTextAlign align)
        {
            var fontSize = 30;
            var paint = new Paint();
            paint.TextSize = fontSize;
            paint.Color = color;
            var textLength = paint.MeasureText(text);

            if (align == EvrelixTextAlign.Left)
            {
                canvas.DrawText(text, r.Left, r.ExactCenterY() + fontSize / 2, paint);
            }
            else if (align == EvrelixTextAlign.Right)
            {
                canvas.DrawText(text, r.Right - textLength, r.ExactCenterY() + fontSize / 2, paint);
            }
            else
            {
                canvas.DrawText(text, r.ExactCenterX() - textLength / 2, r.ExactCenterY() + fontSize / 2, paint);
            }
        }
    }
}
