/*
 * Stacks a header row above up to four plot wrappers and keeps them all on one shared X range. The
 * constructor builds everything at once. The header holds a title and an XAxisView, split by a
 * thin black line. Each model in the given dictionary becomes a line or bar wrapper, chosen by
 * that model's own chart mode. The public invalidate and reset calls go to every wrapper and then
 * to the axis view, so callers drive all plots through this container. Zoom and double-tap
 * gestures on the axis are passed on to AxisChangeEvent subscribers and are not applied here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;
using Orientation = Android.Widget.Orientation;

namespace CynoNo.AndroidPlot.PlotView
{
    
    public class PlotViewWrapperContainer : LinearLayout
    {
        /// <summary>
        /// Raised with this container as sender for zoom and double-tap gestures relayed from the X
        /// axis view.
        /// </summary>
        public event EventHandler<OnAxisChangeEventArgs> AxisChangeEvent;
        private Context mContext;
        private Dictionary<Guid, PlotModel> mPlotModelDictionary;
        /// <summary>
        /// Holds only the wrappers actually built, keyed like the model dictionary; the invalidate
        /// and reset methods iterate over it.
        /// </summary>
        private Dictionary<Guid, IPlotViewWrapper> mPlotViewWrapperDictionary;
        private TextView mTitleTextView;
        private float X_Min; //Current X Min
        private float X_Max; //Current X Max
        private float X_Range; //Current X Range

        private float X_Current;//Decided by click action;

        private ChartType mChartType;

        private PlotterTheme mTheme;


        private XAxisView mXAxisView;

        private SeekBar mSeekBar;
        /// <summary>
        /// Granularity used to snap seek bar progress in MSeekBar_ProgressChanged.
        /// </summary>
        private int mSeekBarStep = 200;
        private bool mIsTouchEnable = true;

        /// <summary>
        /// When false, OnInterceptTouchEvent takes every touch, so no plot or axis child reacts to
        /// gestures.
        /// </summary>
        public bool IsTouchEnable
        {
            get { return mIsTouchEnable; }
            set { mIsTouchEnable = value; }
        }

        /// <summary>
        /// The whole layout is built in the constructor, so SetTitle and the invalidate methods
        /// work as soon as it returns. The model dictionary is kept by reference and is also passed
        /// to each wrapper.
        /// </summary>
        public PlotViewWrapperContainer(Context context, Dictionary<Guid, PlotModel> inputModelDictionary, float min,
            float max, ChartType type, PlotterTheme theme)
            : base(context)
        {
            mContext = context;
            mPlotModelDictionary = inputModelDictionary;
            mChartType = type;
            mTheme = theme;
            InitView(min, max);
        }

        public void SetTitle(string title)
        {
            mTitleTextView.Text = title;
        }

        private void InitView(float min, float max)
        {
            Console.WriteLine("Init PlotViewWrapperContainer");
            X_Min = min;
            X_Max = max;
            // X_Range and X_Current come from the starting range here; the invalidate methods pass
            // new ranges on without updating these fields.
            X_Range = max - min;
            X_Current = min;

            Orientation = Orientation.Vertical;
            SetBackgroundColor(Color.White);
            // The header and the plot area both use weights against this sum, so their heights
            // split in proportion to the screen size.
            WeightSum = PlotViewWrapperContainerConstraints.Vertical_WeightSum;
            //初始化Dictionary
            mPlotViewWrapperDictionary = new Dictionary<Guid, IPlotViewWrapper>();

            //Title And XAxis Container
            var plotViewWrapperContainer_UP = new LinearLayout(mContext);
            plotViewWrapperContainer_UP.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                0, PlotViewWrapperContainerConstraints.UP_Vertical_Weight);
            plotViewWrapperContainer_UP.Orientation = Orientation.Horizontal;
            plotViewWrapperContainer_UP.WeightSum = PlotViewWrapperContainerConstraints.Horizontal_WeightSum;
            plotViewWrapperContainer_UP.SetBackgroundColor(
                Resources.GetColor(Resource.Color.EW4_Plot_Background_Grey));


            //TitleView Container
            var plotViewWrapperContainer_Title = new LinearLayout(mContext);

            // Header column widths use the line or bar weights according to the container's chart
            // type, not each model's chart mode.
            var titleViewContainerLayoutParams = new LinearLayout.LayoutParams(0,
                LinearLayout.LayoutParams.MatchParent,
                mChartType == ChartType.Line
                    ? PlotViewWrapperContainerConstraints.Line_Container_Horizontal_Left_Weight
                    : PlotViewWrapperContainerConstraints.Bar_Container_Horizontal_Left_Weight);
            plotViewWrapperContainer_Title.LayoutParameters = titleViewContainerLayoutParams;
            plotViewWrapperContainer_Title.Orientation = Orientation.Horizontal;

            // XAxis Container
            var plotViewWrapperContainer_XAxis = new LinearLayout(mContext);

            var axisViewContainerLayoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent,
                mChartType == ChartType.Line
                    ? PlotViewWrapperContainerConstraints.Line_Container_Horizontal_Right_Weight
                    : PlotViewWrapperContainerConstraints.Bar_Container_Horizontal_Right_Weight);
            plotViewWrapperContainer_XAxis.LayoutParameters = axisViewContainerLayoutParams;
            plotViewWrapperContainer_XAxis.Orientation = Orientation.Horizontal;

            //Container
            var plotViewWrapperContainer_DOWN = new LinearLayout(mContext);
            plotViewWrapperContainer_DOWN.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                0, PlotViewWrapperContainerConstraints.Mid_PlotView_Vertical_Weight);
            plotViewWrapperContainer_DOWN.WeightSum = PlotViewWrapperContainerConstraints.Vertical_WeightSum;
            plotViewWrapperContainer_DOWN.Orientation = Orientation.Vertical;

            //TitleView
            mTitleTextView = new TextView(mContext);
            mTitleTextView.SetTextColor(Color.Black);
            // The light theme uses white backgrounds; any other theme uses the grey colour
            // resources.
            mTitleTextView.SetBackgroundColor(mTheme == PlotterTheme.Light
                ? Color.White
                : Resources.GetColor(Resource.Color.EW4_Title_Background_Grey));
            var titleViewLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                LinearLayout.LayoutParams.MatchParent);
            titleViewLayoutParams.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Left,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Top,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Right,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Bot);
            mTitleTextView.LayoutParameters = titleViewLayoutParams;

            //XAxis View
            mXAxisView = new XAxisView(mContext, X_Min, X_Max);
            var xAxisViewLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                LinearLayout.LayoutParams.MatchParent);
            xAxisViewLayoutParams.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Left,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Top,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Right,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Bot);
            mXAxisView.LayoutParameters = xAxisViewLayoutParams;
            mXAxisView.SetBackgroundColor(mTheme == PlotterTheme.Light
                ? Color.White
                : Resources.GetColor(Resource.Color.EW4_Axis_Background_Grey));
            // Subscribed during construction; the handler relays gestures outward through
            // AxisChangeEvent.
            mXAxisView.AxisChangeEvent += MXAxisView_AxisChangeEvent;


            //Splitter
            var splitter = new View(mContext);
            // A 2 px wide black divider between the title column and the axis column.
            splitter.LayoutParameters = new LinearLayout.LayoutParams(2, LinearLayout.LayoutParams.MatchParent);
            splitter.SetBackgroundColor(Color.Black);


            //Setup
            plotViewWrapperContainer_Title.AddView(mTitleTextView);
            plotViewWrapperContainer_XAxis.AddView(mXAxisView);
            plotViewWrapperContainer_UP.AddView(plotViewWrapperContainer_Title);


            plotViewWrapperContainer_UP.AddView(splitter);

            plotViewWrapperContainer_UP.AddView(plotViewWrapperContainer_XAxis);

            // Actual PlotView 部分

            var total = mPlotModelDictionary.Count > PlotViewWrapperContainerConstraints.MAX_PlotView_Num
                ? PlotViewWrapperContainerConstraints.MAX_PlotView_Num
                : mPlotModelDictionary.Count;
            var partWeight = PlotViewWrapperContainerConstraints.Vertical_WeightSum/total;
            var i = 0;
            // Enumerates models in dictionary order and stops after four, whatever
            // MAX_PlotView_Num is. A model whose mode is neither Line nor Bar gets no wrapper but
            // still counts toward the four.
            foreach (var key in mPlotModelDictionary.Keys)
            {
                // Zero height plus a weight lets the layout give each wrapper its share of the
                // plot area's height.
                var parms = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 0, partWeight);

                if (mPlotModelDictionary[key].ChartMode == ChartType.Line)
                {
                    var wrapper = new LinePlotViewWrapper(mContext, mPlotModelDictionary, key, X_Min, X_Max, mTheme);
                    wrapper.LayoutParameters = parms;
                    mPlotViewWrapperDictionary.Add(key, wrapper);
                    plotViewWrapperContainer_DOWN.AddView(wrapper);
                }
                else if (mPlotModelDictionary[key].ChartMode == ChartType.Bar)
                {
                    var wrapper = new BarPlotViewWrapper(mContext, mPlotModelDictionary, key, X_Min, X_Max, mTheme);
                    wrapper.LayoutParameters = parms;
                    mPlotViewWrapperDictionary.Add(key, wrapper);
                    plotViewWrapperContainer_DOWN.AddView(wrapper);
                }

                i++;
                if (i >= 4)
                {
                    break;
                }
            }

            //CapView
            var capView = new View(mContext);
            // A 2 px black line closes the bottom of the plot stack.
            capView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 2);
            capView.SetBackgroundColor(Color.Black);
            plotViewWrapperContainer_DOWN.AddView(capView);

            AddView(plotViewWrapperContainer_UP);
            AddView(plotViewWrapperContainer_DOWN);
        }

        /// <summary>
        /// Zoom and double tap are passed on unchanged, with this container as sender. Any other
        /// gesture mode throws, so a new mode added in the axis view needs its own branch here.
        /// </summary>
        private void MXAxisView_AxisChangeEvent(object sender, OnAxisChangeEventArgs e)
        {
            if (e.Mode == GestureMode.Zoom)
            {
                AxisChangeEvent?.Invoke(this, e);
            }
            else if (e.Mode == GestureMode.DoubleTap)
            {
                AxisChangeEvent?.Invoke(this, e);
            }
            else
            {
                throw new Exception("Unhandled Gesture in X-Axis");
            }
        }


        /// <summary>
        /// Snaps progress to the nearest multiple of mSeekBarStep: 350 / 200 is 1.75, which rounds
        /// to 2, giving 400. Math.Round sends halves to even, so 300 (1.5) and 500 (2.5) both
        /// become 400. Setting Progress raises this event again, but a snapped value maps to
        /// itself, so this stops after one repeat.
        /// </summary>
        private void MSeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            var progress = e.Progress;
            var prog = (int) Math.Round(progress*1.0/mSeekBarStep)*mSeekBarStep;
            e.SeekBar.Progress = prog;
        }

        /// <summary>
        /// Recalculate REAL REF XY , invalidate WHOLE VIEW
        /// </summary>
        /// <param name="x_min"></param>
        /// <param name="x_max"></param>
        public void InvalidatePlotViewWrapperWholeView(float x_min, float x_max)
        {
            // Every wrapper and then the axis view receive the same new range, so all plots and
            // the axis are redrawn against identical bounds.
            foreach (var plotViewWrapper in mPlotViewWrapperDictionary.Values)
            {
                plotViewWrapper.InvalidatePlotViewWrapperWholeView(x_min,x_max);
            }
            mXAxisView.InvalidateAxisArea(x_min, x_max);
        }
        /// <summary>
        /// Only update current Data (only draw up to pivot)
        /// </summary>
        /// <param name="currentPivot"></param>
        public void InvalidatePlotViewWrapperOnlyData(float currentPivot)
        {
            // Passes one pivot to every wrapper and to the axis view, so all of them show data up
            // to the same X.
            foreach (var plotViewWrapper in mPlotViewWrapperDictionary.Values)
            {
                plotViewWrapper.InvalidatePlotViewWrapperOnlyData(currentPivot);
            }
            mXAxisView.InvalidateCurrentPivot(currentPivot);
        }

        /// <summary>
        /// Resets each wrapper and the axis view; the layout and the stored starting range stay as
        /// built.
        /// </summary>
        public void Reset()
        {
            foreach (var plotViewWrapper in mPlotViewWrapperDictionary.Values)
            {
                plotViewWrapper.Reset();
            }

            mXAxisView.Reset();
        }
        
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// Returning true intercepts the gesture, so it goes to this container's own touch handling
        /// instead of the plots and axis. With touch enabled, the base layout decides.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (mIsTouchEnable)
            {
                return base.OnInterceptTouchEvent(ev);
            }
            return true;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }
    }
}
