/*
 * Builds a vertical LinearLayout that shows one PlotModel as a bar plot in a 2×2 grid: the Y axis
 * at top-left, the bar area at top-right, a "Channels" button at bottom-left and the series titles
 * at bottom-right. Each constructor picks the model, either directly or from a dictionary by key,
 * and sets the X range, then calls InitView. InitView creates the child views, nests them in row
 * layouts, and wires BarAreaView events so that Y-axis changes reach YAxisView. A spinner
 * selection goes through SwitchModel, which uses each model's IsVisible flag to refuse a model
 * that is already displayed. The public Invalidate methods pass redraws on to BarAreaView and keep
 * the X range for later model switches.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;

namespace CynoNo.AndroidPlot.PlotView
{
    public class BarPlotViewWrapper : LinearLayout, IPlotViewWrapper
    {
        private TextView mTextView;
        private Button mButton;
        private Spinner mSpinner;
        private YAxisView mYAxisView;
        /// <summary>
        /// Key of the displayed model in ActualModelDictionary; the single-model constructor leaves
        /// it at its default.
        /// </summary>
        private Guid mKey;
        private BarAreaView mBarAreaView;
        private LinearLayout mUpLinearLayout;
        private LinearLayout mDownLinearLayout;
        private LinearLayout mUpLeftLinearLayout;
        private LinearLayout mUpRightLinearLayout;
        private LinearLayout mDownLeftLinearLayout;
        private LinearLayout mDownRightLinearLayout;
        private Context mContext;
        private SensorInfoView mSensorInfoView;
        private BarTitleView mBarTitleView;
        private Button mFakeOpetionButton;
        private GridLayout mGridLayout;
        private PlotterTheme mTheme;
        private PlotModel mPlotModel;
        private Dictionary<Guid, PlotModel> mPlotModelDictionary;
        /// <summary>
        /// Null when the single-model constructor is used; SwitchModel reads it without a null
        /// check, so switching needs one of the dictionary constructors.
        /// </summary>
        public Dictionary<Guid,PlotModel> ActualModelDictionary
        {
            set { mPlotModelDictionary = value; }
            get { return mPlotModelDictionary; }
        }

        /// <summary>
        /// Last X range given to the bar area, stored so that SwitchModel can redraw a new model
        /// over the same range.
        /// </summary>
        private float X_Max;
        private float X_Min;
        private float mLastTouchX;
        private float mLastTouchY;
        private Rect mLineAreaViewRect;

        /* BarPlotViewWrapper Constructor for use with only one DataModel*/
        public BarPlotViewWrapper(Context context, PlotModel inputPlotModel) : base(context)
        {
            mPlotModel = inputPlotModel;
            // X range comes from the global timeline; mTheme keeps its default value here, so the
            // theme checks in InitView follow that value.
            InitView(context, GlobalPlotDataBase.Instance.X_TimeLine_Min, GlobalPlotDataBase.Instance.X_TimeLine_Max);
        }
        /* BarPlotViewWrapper Constructor for use with multiple DataModel with no given specific key*/
        public BarPlotViewWrapper(Context context, Dictionary<Guid, PlotModel> inputModelDictionary, Guid key) : base(context)
        {
            ActualModelDictionary = inputModelDictionary;
            // Precondition: the key must be in the dictionary, otherwise construction fails with
            // KeyNotFoundException before any view is built.
            if (ActualModelDictionary.ContainsKey(key))
            {
                mPlotModel = ActualModelDictionary[key];
                mKey = key;
            }
            else
            {
                throw new KeyNotFoundException("DataModel not Found in dictionary");
            }
            InitView(context, GlobalPlotDataBase.Instance.X_TimeLine_Min, GlobalPlotDataBase.Instance.X_TimeLine_Max);
        }
        /* BarPlotViewWrapper Constructor for use with multiple DataModel with given specific key and given x_min, x_max range*/
        public BarPlotViewWrapper(Context context, Dictionary<Guid, PlotModel> inputModelDictionary, Guid key, float x_min, float x_max, PlotterTheme theme) : base(context)
        {
            ActualModelDictionary = inputModelDictionary;
            mTheme = theme;
            if (ActualModelDictionary.ContainsKey(key))
            {
                mPlotModel = ActualModelDictionary[key];
                mKey = key;
            }
            else
            {
                throw new KeyNotFoundException("DataModel not Found in dictionary");
            }
            // Same as the other dictionary constructor, but the X range and theme come from the
            // caller.
            InitView(context, x_min, x_max);
        }
        private void InitView(Context context, float x_min, float x_max)
        {
            mContext = context;
            X_Max = x_max;
            X_Min = x_min;
            /* Init the BarPlotViewWrapper */
            Orientation = Android.Widget.Orientation.Vertical;
            this.SetBackgroundColor(this.Resources.GetColor(Resource.Color.EW4_Plot_Background_Grey));

            /* 
             * Add an 4 layer partition of the wrapper
             * -----------------
             * |000000|  111111  |
             * -----------------
             * |222222|  333333  |
             * -----------------
             * Y-axis will be drawn on the up left area, which is area "0"
             * Bar Area will be drawn on the up right area, which is area "1"
             * Channel option will be drawn on the down left area, which is area "2"
             * Title will be drawn on the down right area, which is area "3"
             */
            mUpLinearLayout = new LinearLayout(mContext);
            // Height 0 with weight 1 makes the upper row take all the height left over by the
            // fixed-height lower row.
            mUpLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, 0, 1f);
            mUpLinearLayout.WeightSum = PlotViewWrapperContainerConstraints.Horizontal_WeightSum;
            mUpLinearLayout.Orientation = Android.Widget.Orientation.Horizontal;

            mDownLinearLayout = new LinearLayout(mContext);
            // The lower row is a fixed 160 pixels tall, whatever the wrapper's height.
            mDownLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, 160);
            mDownLinearLayout.WeightSum = PlotViewWrapperContainerConstraints.Horizontal_WeightSum;
            mDownLinearLayout.Orientation = Android.Widget.Orientation.Horizontal;

            mUpLeftLinearLayout = new LinearLayout(mContext);
            // Width 0 plus a weight makes the left and right cells split the row by the share of
            // their weights in Horizontal_WeightSum; the lower row uses the same weights so both
            // columns line up.
            mUpLeftLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, (float)PlotViewWrapperContainerConstraints.Bar_Container_Horizontal_Left_Weight);
            mUpLeftLinearLayout.Orientation = Android.Widget.Orientation.Horizontal;

            mUpRightLinearLayout = new LinearLayout(mContext);
            mUpRightLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, (float)PlotViewWrapperContainerConstraints.Bar_Container_Horizontal_Right_Weight);
            mUpRightLinearLayout.Orientation = Android.Widget.Orientation.Horizontal;

            mDownLeftLinearLayout = new LinearLayout(mContext);
            mDownLeftLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, (float)PlotViewWrapperContainerConstraints.Bar_Container_Horizontal_Left_Weight);
            mDownLeftLinearLayout.Orientation = Android.Widget.Orientation.Horizontal;
            
            mDownRightLinearLayout = new LinearLayout(mContext);
            mDownRightLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, (float)PlotViewWrapperContainerConstraints.Bar_Container_Horizontal_Right_Weight);
            mDownRightLinearLayout.Orientation = Android.Widget.Orientation.Horizontal;
           
            /* Init the BarTitleView */
            LinearLayout.LayoutParams @params = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            @params.SetMargins(
                          PlotViewWrapperContainerConstraints.Bar_Wrapper_DownRightArea_Margin_Left,
                          PlotViewWrapperContainerConstraints.Bar_Wrapper_DownRightArea_Margin_Top,
                          PlotViewWrapperContainerConstraints.Bar_Wrapper_DownRightArea_Margin_Right,
                          PlotViewWrapperContainerConstraints.Bar_Wrapper_DownRightArea_Margin_Bot
                           );
            // The title view gets the same PlotModel and a horizontal orientation, so it lays out
            // one title cell per series side by side.
            mBarTitleView = new BarTitleView(mContext, mPlotModel, DisplayOrientation.Horizontal);
            mBarTitleView.LayoutParameters = @params;
            mBarTitleView.SetBackgroundColor(mTheme==PlotterTheme.Light?Color.White: this.Resources.GetColor(Resource.Color.EW4_Black));


            /* Init the SensorInfoView */
            LinearLayout.LayoutParams params_0 = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);            
            mSensorInfoView = new SensorInfoView(context, mPlotModel);
            mSensorInfoView.LayoutParameters = params_0;
            mSensorInfoView.SetBackgroundColor(mTheme == PlotterTheme.Light ? Color.White : Color.Black);

            /* Init the YAxisView */
            float tmp_Y_Max = mPlotModel.IsYReserved ? mPlotModel.Y_Max_Reserved : mPlotModel.Y_Max_Default;
            float tmp_Y_Min = mPlotModel.IsYReserved ? mPlotModel.Y_Min_Reserved : mPlotModel.Y_Min_Default;
            mYAxisView = new YAxisView(mContext, tmp_Y_Max, tmp_Y_Min, mPlotModel);
            LinearLayout.LayoutParams yaxis_params_ = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            yaxis_params_.SetMargins(
                PlotViewWrapperContainerConstraints.Bar_Wrapper_UpLeftArea_Margin_Left,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_UpLeftArea_Margin_Top,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_UpLeftArea_Margin_Right,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_UpLeftArea_Margin_Bot
                                );
            mYAxisView.LayoutParameters = yaxis_params_;
            mYAxisView.SetBackgroundColor(mTheme == PlotterTheme.Light ? Color.White : this.Resources.GetColor(Resource.Color.EW4_Axis_Background_Grey));


            /* Init the Fake option button */
            mFakeOpetionButton = new Button(context);
            mFakeOpetionButton.Text = "Channels";
            mFakeOpetionButton.TextSize = 10f;
            mFakeOpetionButton.SetTextColor(this.Resources.GetColor(Resource.Color.EW4_Black));
            mFakeOpetionButton.SetBackgroundColor(this.Resources.GetColor(Resource.Color.EW4_Option_Background_Grey));
            LinearLayout.LayoutParams option_params = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            option_params.SetMargins(
                PlotViewWrapperContainerConstraints.Bar_Wrapper_DownLeftArea_Margin_Left,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_DownLeftArea_Margin_Top,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_DownLeftArea_Margin_Right,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_DownLeftArea_Margin_Bot
                );
            mFakeOpetionButton.LayoutParameters = option_params;

            /* Init the spinner of this wrapper*/
            LinearLayout.LayoutParams mLayoutParams_0 = new LinearLayout.LayoutParams(
            LayoutParams.MatchParent, LayoutParams.WrapContent);
            mSpinner = new Spinner(context);
            mSpinner.SetBackgroundColor(Color.Pink);
            // The handler only acts on positions above 0; see MSpinner_ItemSelected.
            mSpinner.ItemSelected += MSpinner_ItemSelected;

            List<Guid> items = new List<Guid>();
            // Position 0 holds a placeholder entry that the handler ignores, so only dictionary
            // keys, which start at position 1, can trigger a model switch.
            items.Add(new Guid());
            // In the single-model case the list keeps only the placeholder, and no switch is
            // possible.
            if (ActualModelDictionary != null)
            {
                foreach (var tmpkey in ActualModelDictionary.Keys)
                {
                    items.Add(tmpkey);
                }
            }
            var adapter = new ArrayAdapter(context, global::Android.Resource.Layout.SimpleSpinnerItem, items);
            adapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);

            
            mSpinner.Adapter = adapter;
            /* Init the BarAreaView */
            LinearLayout.LayoutParams bar_params = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, 4f);
            bar_params.SetMargins(
                PlotViewWrapperContainerConstraints.Bar_Wrapper_UpRightArea_Margin_Left,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_UpRightArea_Margin_Top,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_UpRightArea_Margin_Right,
                PlotViewWrapperContainerConstraints.Bar_Wrapper_UpRightArea_Margin_Bot
                );

            mBarAreaView = new BarAreaView(context, mPlotModel, DisplayOrientation.Horizontal);
            mBarAreaView.LayoutParameters = bar_params;
            mBarAreaView.SetBackgroundColor(mTheme == PlotterTheme.Light ? Color.White : this.Resources.GetColor(Resource.Color.EW4_Black));
            /* 
             * Add the views 
             * -----------------
             * |000000|  111111  |
             * -----------------
             * |222222|  333333  |
             * -----------------
             */
            mUpLeftLinearLayout.AddView(mYAxisView);
            mUpRightLinearLayout.AddView(mBarAreaView);
            mDownLeftLinearLayout.AddView(mFakeOpetionButton);
            mDownRightLinearLayout.AddView(mBarTitleView);

            mUpLinearLayout.AddView(mUpLeftLinearLayout);
            mUpLinearLayout.AddView(mUpRightLinearLayout);
            mDownLinearLayout.AddView(mDownLeftLinearLayout);
            mDownLinearLayout.AddView(mDownRightLinearLayout);

            
            this.AddView(mUpLinearLayout);
            this.AddView(mDownLinearLayout);
            
            /*Add Event handler to react to BarAreaView event call*/
            mBarAreaView.OnAxisChangeEvent += MBarAreaView_OnAxisChangeEvent;
            mBarAreaView.OnAreaSizeChangeEvent += MBarAreaView_OnAreaSizeChangeEvent;
        }


        /* OnAreaSizeChangeEvent call back, reacting to the event of BarAreaView */
        private void MBarAreaView_OnAreaSizeChangeEvent(object sender, OnAreaSizeChangeEventArgs e)
        {
            /* BarAreaView ActualWidth has been changed */
            Console.WriteLine("plotViewWrapper received event , " +
                              "bar area size change to {0},{1}",
                              e.Width, e.Height);
        }

        /* OnAxisChangeEvent call back, reacting to the event of BarAreaView */
        private void MBarAreaView_OnAxisChangeEvent(object sender, OnAxisChangeEventArgs e)
        {
            /* Y-Axis has been changed before */
            /* Y-Axis View should be updated accordingly */
            mYAxisView.UpdateYAxisView(e);
        }

        private void MSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            // Position 0 is the placeholder entry, so it is skipped.
            if (e.Position>0)
            {
                SwitchModel(spinner.GetItemAtPosition(e.Position).ToString());
            }
        }

        /* called when want to switch DataModel*/
        private void SwitchModel(string tmpkey)
        {
            // The item's text is parsed back into a Guid; Guid.Parse throws FormatException if the
            // text is not in a Guid format.
            Guid key = Guid.Parse(tmpkey);
            if (ActualModelDictionary.ContainsKey(key))
            {
                /* Key not changed*/
                if (key == mKey) return;

                
                // IsVisible marks a model that is shown by some wrapper; this keeps one model from
                // being displayed by two wrappers at once.
                if (ActualModelDictionary[key].IsVisible)
                {
                    /* the dataModel is already displayed */
                    string tmp = string.Format("DataMode {0}Displayed already", key);
                    Toast.MakeText(mContext, tmp, ToastLength.Long).Show();
                }
                else
                {
                    /* 1. Set the IsVisible tag, the PopUp Setting button sholud be updated accordingly
                     * 2. Set mPlotModel with the new PlotModel
                     * 3. refresh the UI with new PlotModel
                     */
                    mKey = key;
                    
                    // The old model's flag is cleared before mPlotModel is replaced, because
                    // afterwards there is no reference left to clear it through.
                    mPlotModel.IsVisible = false;
                    mPlotModel = ActualModelDictionary[key];
                    mPlotModel.IsVisible = true;
                    mBarAreaView.ActualModel = mPlotModel;
                    // Redraws with the stored X range and GestureMode.Reset, so the new model
                    // starts from an unzoomed view rather than the old model's gesture state.
                    mBarAreaView.InvalidateBarAreaWholeView(X_Min, X_Max, GestureMode.Reset);

                    /* Re-Draw the SensorInfoView */
                    mSensorInfoView.SwitchDataModel(mPlotModel);

                    /* For debugging */
                    String tmp = String.Format("DataMode change to {0}", key);
                    Toast.MakeText(mContext, tmp, ToastLength.Long).Show();
                }

                
            }
            else
            {
                // Reached only when a key is in the spinner but no longer in the dictionary, for
                // example after the caller removed it.
                throw new KeyNotFoundException("DataModel not Found in dictionary");
            }
        }

        private void MButton_Click(object sender, EventArgs e)
        {
            Console.WriteLine("button click");
        }

        /* Reset the BarPlotViewWrapper */
        public void Reset()
        {
            // Only the bar area is reset; the Y axis follows through the next OnAxisChangeEvent,
            // if BarAreaView raises one.
            mBarAreaView.Reset();
        }

        public void InvalidatePlotViewWrapperWholeView(float x_min, float x_max)
        {
            /* Whole BarPlotViewWrapper View need to be updated */
            X_Max = x_max;
            X_Min = x_min;
            mBarAreaView.InvalidateBarAreaWholeView(x_min, x_max, GestureMode.None);
        }

        public void InvalidatePlotViewWrapperOnlyData(float currentPivot)
        {
            // Redraws only the data around the given pivot, without rebuilding the whole bar area.
            mBarAreaView.InvalidateBarAreaOnlyData(currentPivot);
        }
        public override bool ShouldDelayChildPressedState()
        {
            // False means children show their pressed state at once, with no delay as in scrolling
            // containers.
            return false;
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            Console.WriteLine("PlotView Wrapper with key:" + mKey + "disappear");
            // Clears the flag so that another wrapper can select this model once this one leaves
            // the window.
            mPlotModel.IsVisible = false;
        }
    }
}
