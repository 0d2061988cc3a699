/*
 * Builds a vertical chart panel with a header row and a stack of plots below it. The header row
 * holds a title and a shared x-axis strip, and each plot below is a line or bar wrapper for one
 * plot model. The constructor stores the models and chart type and then builds the whole view tree
 * in InitView, so the set of plots is fixed once construction returns. Callers redraw through the
 * two Invalidate methods and Reset, which pass the call to every wrapper and then to the axis
 * view, so all plots and the axis follow one x range and pivot. Zoom and double-tap gestures from
 * the axis strip are re-raised as this container's own AxisChangeEvent. IsTouchEnable lets the
 * container swallow touches before its children see them.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Utils;

namespace CynoNo.AndroidPlot.PlotView
{
    public class KineticsPlotViewWrapperContainer : LinearLayout
    {

        private Context mContext;
        /// <summary>
        /// Shared with every wrapper: each one receives this whole dictionary plus its own key and
        /// reads its model from it.
        /// </summary>
        private Dictionary<Guid, PlotModel> mPlotModelDictionary;
        private PlotterTheme mtheme;

        /// <summary>
        /// Holds the wrappers built in InitView, keyed by the same Guid as their model, so the
        /// Invalidate and Reset methods can reach every plot.
        /// </summary>
        private Dictionary<Guid, IPlotViewWrapper> mPlotViewWrapperDictionary;

        private TextView mTitleTextView;
        private XAxisView mXAxisView;

        private SeekBar mSeekBar;
        /// <summary>
        /// Seek bar progress is snapped to multiples of this step in MSeekBar_ProgressChanged.
        /// </summary>
        private int mSeekBarStep = 200;


        private float X_Min; //Define the min index value for x-axis
        private float X_Max; //Define the max index value for x-axis
        private float X_Range; //Define the range index for x-axis
        private float X_Current; //Chart sweet pivot, to split positive X & negative X

        private ChartType mChartType;

        /// <summary>
        /// Raised with this container as sender whenever the x-axis strip reports a zoom or a
        /// double tap.
        /// </summary>
        public event EventHandler<OnAxisChangeEventArgs> AxisChangeEvent;

        /// <summary>'KineticsPlotViewWrapperContainer' constructor</summary>
        /// <param name="context">Context.</param>
        /// <param name="inputModelDictionary"></param>
        public KineticsPlotViewWrapperContainer(Context context,
                                                Dictionary<Guid,PlotModel> inputModelDictionary,
                                                float min,
                                                float max,
                                                ChartType type) : base(context)
        {
            mContext = context;
            mPlotModelDictionary = inputModelDictionary;
            mChartType = type;
            
            // The layout is built here, so the chart type and the model dictionary must be
            // assigned before this call.
            InitView(min, max);
        }

        /// <summary>
        /// When false, OnInterceptTouchEvent claims every touch, so the plots and axis strip below
        /// receive none.
        /// </summary>
        private bool mIsTouchEnable = true;
        public bool IsTouchEnable
        {
            get { return mIsTouchEnable; }
            set { mIsTouchEnable = value; }
        }

        public void SetTitle(string title)
        {
            mTitleTextView.Text = title;

        }
        private void InitView(float min, float max)
        {
            System.Console.WriteLine("Init PlotViewWrapperContainer");
            X_Min = min;
            X_Max = max;
            X_Range = max - min;
            X_Current = min;
            // The root stacks the header row above the plot column; children use height 0 plus a
            // weight, so their heights come from their share of WeightSum.
            Orientation = Orientation.Vertical;

            this.SetBackgroundColor(Color.White);

            this.WeightSum = Global.PlotViewWrapperContainerConstraints.Vertical_WeightSum;

            mPlotViewWrapperDictionary = new Dictionary<Guid, IPlotViewWrapper>();

            LinearLayout mUpperLayout = new LinearLayout(mContext);
            mUpperLayout.LayoutParameters = new LinearLayout.LayoutParams(
                                                                          ViewGroup.LayoutParams.MatchParent,
                                                                          0,
                                                                          PlotViewWrapperContainerConstraints.UP_Vertical_Weight);
            
            mUpperLayout.Orientation = Orientation.Horizontal;
            mUpperLayout.WeightSum = PlotViewWrapperContainerConstraints.Horizontal_WeightSum;

            mUpperLayout.SetBackgroundColor(Resources.GetColor(Resource.Color.EW4_Plot_Background_Grey));

            LinearLayout mUpperLeftLayout = new LinearLayout(mContext);
            // Line charts and bar charts use different left and right weights, so the title and
            // axis columns split the header width differently for each type.
            LinearLayout.LayoutParams mUpperLeftLayout_Params = new LinearLayout.LayoutParams(
                                                                                              0,
                                                                                              ViewGroup.LayoutParams.MatchParent,
                                                                                              mChartType ==ChartType.Line ?  
                                                                                              (float) PlotViewWrapperContainerConstraints.Line_Container_Horizontal_Left_Weight :
                                                                                              (float) PlotViewWrapperContainerConstraints.Bar_Container_Horizontal_Left_Weight);
            
            
            mUpperLeftLayout.LayoutParameters = mUpperLeftLayout_Params;
            mUpperLeftLayout.Orientation = Orientation.Horizontal;

            LinearLayout mUpperRightLayout = new LinearLayout(mContext);
            LinearLayout.LayoutParams mUpperRightLayout_Params = new LinearLayout.LayoutParams(
                                                                                               0,
                                                                                               ViewGroup.LayoutParams.MatchParent,
                                                                                               mChartType == ChartType.Line ?
                                                                                               (float) PlotViewWrapperContainerConstraints.Line_Container_Horizontal_Right_Weight :
                                                                                               (float) PlotViewWrapperContainerConstraints.Bar_Container_Horizontal_Right_Weight);


            mUpperRightLayout.LayoutParameters = mUpperRightLayout_Params;
            mUpperRightLayout.Orientation = Orientation.Horizontal;

            LinearLayout mMiddleLayout = new LinearLayout(mContext);
            mMiddleLayout.LayoutParameters = new LinearLayout.LayoutParams(
                                                                        ViewGroup.LayoutParams.MatchParent,
                                                                        0,
                                                                        PlotViewWrapperContainerConstraints.Mid_PlotView_Vertical_Weight);
            mMiddleLayout.WeightSum = PlotViewWrapperContainerConstraints.Vertical_WeightSum;
            mMiddleLayout.Orientation = Orientation.Vertical;

            mTitleTextView = new TextView(mContext);
            mTitleTextView.Text = "this is title";

            mTitleTextView.SetBackgroundColor(Resources.GetColor(Resource.Color.EW4_Title_Background_Grey));
            mTitleTextView.SetTextColor(Color.Black);

            LinearLayout.LayoutParams mTitleTextView_Params = new LinearLayout.LayoutParams(
                                                                                    ViewGroup.LayoutParams.MatchParent, 
                                                                                    ViewGroup.LayoutParams.MatchParent);

            mTitleTextView_Params.SetMargins(
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Left,  
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Top,   
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Right, 
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Bot);

            mTitleTextView.LayoutParameters = mTitleTextView_Params;

            // The axis strip starts at the same x range that each wrapper receives below, so axis
            // and plots line up from the first draw.
            mXAxisView = new XAxisView(mContext, X_Min, X_Max);

            LinearLayout.LayoutParams mXAxisView_Params = new LinearLayout.LayoutParams(
                                                                                         ViewGroup.LayoutParams.MatchParent, 
                                                                                         ViewGroup.LayoutParams.MatchParent);

            mXAxisView_Params.SetMargins(
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Left,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Top,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Right,
                PlotViewWrapperContainerConstraints.PlotViewWrapper_Margin_Bot);

            mXAxisView.LayoutParameters = mXAxisView_Params;

            // Gestures on the axis strip reach callers only through this handler, which re-raises
            // them as the container's event.
            mXAxisView.AxisChangeEvent += MXAxisView_AxisChangeEvent;

            View divider_Vertical_VerticalMagineBar = new View(mContext);
            // A 2-pixel black line between the title column and the axis column.
            divider_Vertical_VerticalMagineBar.LayoutParameters = new LinearLayout.LayoutParams(2, ViewGroup.LayoutParams.MatchParent);
            divider_Vertical_VerticalMagineBar.SetBackgroundColor(Color.Black);

            mUpperLeftLayout.AddView(mTitleTextView);
            mUpperRightLayout.AddView(mXAxisView);

            //Init Viewer
            mUpperLayout.AddView(mUpperLeftLayout);
            mUpperLayout.AddView(divider_Vertical_VerticalMagineBar);
            mUpperLayout.AddView(mUpperRightLayout);

            // Caps the number of plots at MAX_PlotView_Num, and the rows share the column height
            // evenly. For example, if Vertical_WeightSum were 100 and three models were given,
            // each row would get weight 100 / 3.
            int viewer_num = mPlotModelDictionary.Count > PlotViewWrapperContainerConstraints.MAX_PlotView_Num ? PlotViewWrapperContainerConstraints.MAX_PlotView_Num : mPlotModelDictionary.Count;

            float perPlotViewWeight = PlotViewWrapperContainerConstraints.Vertical_WeightSum / viewer_num;

            int viewNo = 0;
            foreach (Guid key in mPlotModelDictionary.Keys)
            {
                LinearLayout.LayoutParams MidLyoutViewParams = new LinearLayout.LayoutParams(
                                                ViewGroup.LayoutParams.MatchParent,
                                                0,
                                                perPlotViewWeight);
                
                // A model whose ChartMode is neither Line nor Bar gets no wrapper, but it still
                // counts toward viewNo and the weight split, so its share of height stays empty.
                if (mPlotModelDictionary[key].ChartMode == ChartType.Line)
                {
                    LinePlotViewWrapper mPlotViewWrapper = new LinePlotViewWrapper(mContext, mPlotModelDictionary, key, X_Min, X_Max,mtheme);
                    mPlotViewWrapper.LayoutParameters = MidLyoutViewParams;
                    // Keys come straight from the model dictionary, so they are unique and Add
                    // meets no duplicate.
                    mPlotViewWrapperDictionary.Add(key, mPlotViewWrapper);
                    mMiddleLayout.AddView(mPlotViewWrapper);
                }
                else if (mPlotModelDictionary[key].ChartMode == ChartType.Bar)
                {
                    BarPlotViewWrapper mPlotViewWrapper = new BarPlotViewWrapper(mContext, mPlotModelDictionary, key, X_Min, X_Max,mtheme);
                    mPlotViewWrapper.LayoutParameters = MidLyoutViewParams;
                    mPlotViewWrapperDictionary.Add(key, mPlotViewWrapper);
                    mMiddleLayout.AddView(mPlotViewWrapper);
                }

                viewNo++;
                // The loop stops after four models, whatever is left in the dictionary, and the
                // order follows the dictionary's enumeration.
                if (viewNo >= 4)
                    break;

            }


            View cap = new View(mContext);
            // A fixed 2-pixel black line with no weight closes the bottom of the plot column.
            cap.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 2);
            cap.SetBackgroundColor(Color.Black);
            mMiddleLayout.AddView(cap);


            this.AddView(mUpperLayout);
            this.AddView(mMiddleLayout);

        }

        private void MXAxisView_AxisChangeEvent(object sender, OnAxisChangeEventArgs e)
        {
            // Zoom and double tap are forwarded unchanged. Any other gesture mode throws, and the
            // exception surfaces in the axis view's event call.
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
                throw new System.Exception("Unhandled Gesture in X-Axis");
            }



        }

        private void MSeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {

            float progress = e.Progress;
            // Rounds to the nearest multiple of mSeekBarStep. With a step of 200, 290 becomes 200
            // and 310 becomes 400. Math.Round breaks ties to the even number, so 100 becomes 0 and
            // 500 becomes 400. A value already on a multiple maps to itself, so the write below
            // leaves a snapped value unchanged.
            int correctProgress = (int)System.Math.Round(progress / mSeekBarStep * 1.0f) * mSeekBarStep;
            e.SeekBar.Progress = correctProgress;
        }


        /// <summary>
        /// Redraws every plot and the axis labels for a new x range. Wrappers are updated first,
        /// then the axis strip.
        /// </summary>
        public void InvalidatePlotViewWrapperWholeView(float x_min, float x_max)
        {
            foreach (IPlotViewWrapper mIPlotViewWrapper in mPlotViewWrapperDictionary.Values)
            {
                mIPlotViewWrapper.InvalidatePlotViewWrapperWholeView(x_min, x_max);
            }

            mXAxisView.InvalidateAxisArea(x_min, x_max);

        }

        /// <summary>
        /// A lighter redraw that only moves the pivot. Each wrapper redraws its data around the
        /// pivot, and the axis strip marks the same pivot, so they stay in sync.
        /// </summary>
        public void InvalidatePlotViewWrapperOnlyData(float currentPivot)
        {
            foreach (IPlotViewWrapper mIPlotViewWrapper in mPlotViewWrapperDictionary.Values)
            {
                mIPlotViewWrapper.InvalidatePlotViewWrapperOnlyData(currentPivot);
            }

            mXAxisView.InvalidateCurrentPivot(currentPivot);
        }

        /// <summary>
        /// Resets every wrapper and then the axis strip. Each of them decides what its own reset
        /// clears.
        /// </summary>
        public void Reset()
        {
            foreach (IPlotViewWrapper mIPlotViewWrapper in mPlotViewWrapperDictionary.Values)
            {
                mIPlotViewWrapper.Reset();
            }

            mXAxisView.Reset();
        }
        
        #region -- override methods --

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// Returning true makes Android send the whole gesture to this container's own touch
        /// handling, so children never see it. Passing the call to the base class leaves normal
        /// dispatch to the plots and the axis strip.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {

            if (mIsTouchEnable)
                return base.OnInterceptTouchEvent(ev);
            return true;

        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }




        #endregion

    }
}
