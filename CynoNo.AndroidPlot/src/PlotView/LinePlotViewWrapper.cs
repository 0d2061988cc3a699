/*
 * Builds a horizontal plot row that shows one PlotModel chosen from a Guid-keyed dictionary. The
 * row holds a left info column, a YAxisView, a thin black separator and a LineAreaView. The info
 * column has an optional source spinner above a SensorInfoView. The full constructor picks the
 * starting model and marks it visible, then calls InitView, which creates and nests every child
 * view and wires the events. Choosing another source in the spinner hides the old model, shows the
 * new one and hands it to the line area and sensor info views, which redraw over the stored X
 * range. Axis changes from the line area are passed to the Y axis view, and leaving the window
 * clears the current model's visible flag.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Adapters;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Utils;
using System;
using System.Collections.Generic;

namespace CynoNo.AndroidPlot.PlotView
{
    public class LinePlotViewWrapper : LinearLayout, IPlotViewWrapper
    {
        private TextView mTextView;
        private Spinner mSpinner;
        private YAxisView mYAxisView;
        /// <summary>
        /// The selection handler compares against this key to ignore reselecting the model already
        /// shown.
        /// </summary>
        private Guid mKey; //Current SwitchModel GUID.

        /// <summary>
        /// The setter keeps the caller's dictionary object itself. The spinner entries and
        /// mSwitchModelDictionary are built from its contents during construction, so a replaced
        /// dictionary or later additions do not reach the spinner.
        /// </summary>
        public Dictionary<Guid, PlotModel> ActualModelDictionary
        {
            get { return mPlotModelDictionary; }
            set { mPlotModelDictionary = value; }
        }
        
        private LineAreaView mLineAreaView;

        private LinearLayout mInfoLinearLayout;
        private RelativeLayout mOptionButtonLayout;
        private LinearLayout mSubInfoLinearLayout;
        private LinearLayout mLineAreaLinearLayout;

        private Context mContext;

        private SensorInfoView mSensorInfoView;
        private PlotterTheme mTheme;

        private PlotModel mPlotModel;
        private Dictionary<Guid, PlotModel> mPlotModelDictionary;
        /// <summary>
        /// This reverse map from model to key is filled once in the constructor. Dictionary.Add
        /// throws if the same PlotModel instance is stored under two keys.
        /// </summary>
        private Dictionary<PlotModel, Guid> mSwitchModelDictionary;

        /// <summary>
        /// This is the X range last given to the line area. A model switch redraws the whole view
        /// over it again.
        /// </summary>
        private float X_Max = 0f;
        private float X_Min = 0f;
        private float mLastTouchX, mLastTouchY;


        private PlotModelSpinnerAdapter mSpinnerAdapter;

        /// <summary>
        /// A rejected selection puts the spinner back on this index.
        /// </summary>
        private int mSelectedIndex; //record current selected index in spinner view.
        private EventArgs e1 = new EventArgs();
        /// <summary>
        /// This counter spaces out sensor info refreshes in InvalidatePlotViewWrapperOnlyData.
        /// </summary>
        private int pivot = 0;

        /// <summary>
        /// This constructor builds no children and leaves mPlotModel and the child views unset, so
        /// members that use them need the other constructor.
        /// </summary>
        public LinePlotViewWrapper(Context context) : base(context)
        {
            
        }
        /// <summary>
        /// If key is missing, this throws KeyNotFoundException before any view is built. The chosen
        /// model takes the wrapper's theme and is marked visible, which the selection handler
        /// treats as already displayed.
        /// </summary>
        public LinePlotViewWrapper(Context context, Dictionary<Guid, PlotModel> inputModelDictionary, Guid key, float x_min , float x_max , PlotterTheme theme) : base(context)
        {
            mTheme = theme;
            ActualModelDictionary = inputModelDictionary;
            if (ActualModelDictionary.ContainsKey(key))
            {
                mPlotModel = ActualModelDictionary[key];
                mPlotModel.ThemeStyle = mTheme;
                mPlotModel.IsVisible = true;
                mKey = key;
            }
            else
            {
                throw new KeyNotFoundException("DataModel not Found in dictionary");
            }

            mSwitchModelDictionary = new Dictionary<PlotModel, Guid>();
            foreach(KeyValuePair<Guid,PlotModel> item in ActualModelDictionary)
            {
                mSwitchModelDictionary.Add(item.Value, item.Key);
            }

            InitView(context, x_min , x_max);
        }

        /// <summary>
        /// mPlotModel must be set before this runs, because the sensor info, Y axis and line area
        /// views all receive it. The row is split by the constraint weights between the info column
        /// and the line area. Inside the info column, whose weight sum is 5, the sub info column
        /// takes 3 and the Y axis takes 2. Children are attached only at the end, after every view
        /// exists.
        /// </summary>
        private void InitView(Context context, float x_min, float x_max)
        {
            mContext = context;
            X_Max = x_max;
            X_Min = x_min;
            Orientation = Orientation.Horizontal;
            this.SetBackgroundColor(Resources.GetColor(Resource.Color.EW4_Plot_Background_Grey));
            WeightSum = PlotViewWrapperContainerConstraints.Horizontal_WeightSum;

            this.SetPadding(0, 0, 0, 0);

            mInfoLinearLayout = new LinearLayout(mContext);
            LayoutParams mInfoLinearLayout_lp = new LayoutParams(0, LayoutParams.MatchParent, PlotViewWrapperContainerConstraints.Line_Container_Horizontal_Left_Weight);
            mInfoLinearLayout.LayoutParameters = mInfoLinearLayout_lp;
            mInfoLinearLayout.WeightSum = 5;//default weightsum of info layout.
            mInfoLinearLayout.Orientation = Orientation.Horizontal;

            mSubInfoLinearLayout = new LinearLayout(mContext);
            LayoutParams mSubInfoLinearLayout_lp = new LayoutParams(0, LayoutParams.MatchParent, 3);
            mSubInfoLinearLayout_lp.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_InfoArea_Margin_Left, PlotViewWrapperContainerConstraints.PlotViewWrapper_InfoArea_Margin_Top, 
                PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Right, PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Bot);
            mSubInfoLinearLayout.LayoutParameters = mSubInfoLinearLayout_lp;
            mSubInfoLinearLayout.Orientation = Orientation.Vertical;

            mLineAreaLinearLayout = new LinearLayout(mContext);
            LayoutParams mLineAreaLinearLayout_lp = new LayoutParams(0, LayoutParams.MatchParent, PlotViewWrapperContainerConstraints.Line_Container_Horizontal_Right_Weight);
            mLineAreaLinearLayout.LayoutParameters = mLineAreaLinearLayout_lp;
            mLineAreaLinearLayout.Orientation = Orientation.Horizontal;

            //SensorInfoView
            LayoutParams sensorInfoView_lp = new LayoutParams(LayoutParams.MatchParent, 0, 1);
            mSensorInfoView = new SensorInfoView(context , mPlotModel);
            mSensorInfoView.LayoutParameters = sensorInfoView_lp;
            mSensorInfoView.SetBackgroundColor(mTheme == PlotterTheme.Light ? Color.White : Color.Black);//default backgroudn color with theme.
            
            //YAxisView
            float yMax = mPlotModel.IsYReserved ? mPlotModel.Y_Max_Reserved : mPlotModel.Y_Max_Default ;
            float yMin = mPlotModel.IsYReserved ? mPlotModel.Y_Min_Reserved : mPlotModel.Y_Min_Default;

            mYAxisView = new YAxisView(mContext, yMax , yMin, mPlotModel);

            LayoutParams mYAxisView_lp = new LayoutParams(0, LayoutParams.MatchParent, 2);
            mYAxisView_lp.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_YAxis_Margin_Left, PlotViewWrapperContainerConstraints.PlotViewWrapper_YAxis_Margin_Top, 0 , PlotViewWrapperContainerConstraints.PlotViewWrapper_YAxis_Margin_Bot);
            mYAxisView.SetBackgroundColor(mTheme == PlotterTheme.Light ? Color.White : Resources.GetColor(Resource.Color.EW4_Axis_Background_Grey));
            mYAxisView.LayoutParameters = mYAxisView_lp;

            // The option row, mSpinner and mSpinnerAdapter are created only for models that allow
            // switching, and stay null otherwise.
            if (mPlotModel.IsSwitchAllowed)
            {
                mOptionButtonLayout = new RelativeLayout(mContext);
                LayoutParams mOptionButtonLayout_lp = new LayoutParams(LayoutParams.MatchParent, 100);
                mOptionButtonLayout_lp.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_OptionButton_Margin_Left, PlotViewWrapperContainerConstraints.PlotViewWrapper_OptionButton_Margin_Top, PlotViewWrapperContainerConstraints.PlotViewWrapper_OptionButton_Margin_Right,
                    PlotViewWrapperContainerConstraints.PlotViewWrapper_OptionButton_Margin_Bot);
                mOptionButtonLayout.LayoutParameters = mOptionButtonLayout_lp;
                mOptionButtonLayout.SetBackgroundColor(mTheme == PlotterTheme.Light ? Color.White : Color.Black);

                LinearLayout.LayoutParams spinnerParam = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                mSpinner = new Spinner(context);
                mSpinner.SetBackgroundResource(Android.Resource.Drawable.BtnDropdown);
                mSpinner.LayoutParameters = spinnerParam;
                mSpinner.ItemSelected += MSpinner_ItemSelected;


                // Items are the PlotModel objects themselves, in the dictionary's enumeration
                // order. The current model's index is found in the same pass, so mSelectedIndex
                // matches its adapter position.
                List<object> itemNames = new List<object>();
                int index = 0;
                foreach (PlotModel item in ActualModelDictionary.Values)
                {
                    if(mPlotModel == item)
                    {
                        mSelectedIndex = index;
                    }
                    itemNames.Add(item);
                    index++;
                }
                mSpinnerAdapter = new PlotModelSpinnerAdapter(context, Android.Resource.Layout.SimpleSpinnerItem, itemNames);
                mSpinnerAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                mSpinnerAdapter.setSelection(mSelectedIndex);
                mSpinner.Adapter = mSpinnerAdapter;//ArrayAdapter just wrap the  strings, if want to wrap object,please use generic or something like that.
                mSpinner.SetSelection(mSelectedIndex, true);//Set Selection
            }

            View seperateView = new View(mContext);
            seperateView.LayoutParameters = new LayoutParams(2, LayoutParams.MatchParent);
            seperateView.SetBackgroundColor(Color.Black);
            //LineAreaView;
            LayoutParams mLineAreaView_lp = new LayoutParams(0, LayoutParams.MatchParent, 4);
            mLineAreaView_lp.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Left, PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Top, PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Right, PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Bot);
            mLineAreaView = new LineAreaView(context, mPlotModel, X_Min, X_Max);
            mLineAreaView.SetBackgroundColor(mTheme == PlotterTheme.Light ? Color.White : Resources.GetColor(Resource.Color.EW4_Black));
            mLineAreaView.LayoutParameters = mLineAreaView_lp;

            // The label is added after the spinner, so the RelativeLayout draws it on top of the
            // spinner.
            if (mPlotModel.IsSwitchAllowed)
            {
                TextView btnLeft = new TextView(context);
                btnLeft.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                btnLeft.Text = "Source";
                btnLeft.SetPadding(15, 0, 0, 15);
                btnLeft.Gravity = GravityFlags.CenterVertical;
                btnLeft.SetBackgroundColor(Color.Transparent);
                btnLeft.TextSize = 15;
                btnLeft.SetTextColor(Color.Black);
                mOptionButtonLayout.AddView(mSpinner);
                mOptionButtonLayout.AddView(btnLeft);
                mSubInfoLinearLayout.AddView(mOptionButtonLayout);
            }
            mSubInfoLinearLayout.AddView(mSensorInfoView);

            mInfoLinearLayout.AddView(mSubInfoLinearLayout);
            mInfoLinearLayout.AddView(mYAxisView);

            mLineAreaLinearLayout.AddView(mLineAreaView);
            this.AddView(mInfoLinearLayout);
            this.AddView(seperateView);
            this.AddView(mLineAreaLinearLayout);

            // This subscription is how axis changes reach the Y axis view. Size changes are only
            // logged.
            mLineAreaView.OnAxisChangeEvent += MLineAreaView_mOnAxisChangeEvent;
            mLineAreaView.OnAreaSizeChangeEvent += MLineAreaView_mOnLineAreaSizeChangeEvent;

        }

        /// <summary>
        /// Reselecting the current model, or picking one whose IsVisible is already true, puts both
        /// the spinner and the adapter back on mSelectedIndex, and the second case also shows a
        /// toast. Otherwise the old model is marked hidden before the new one is marked visible.
        /// The line area then redraws with GestureMode.Reset over X_Min..X_Max, and the sensor info
        /// view gets the new model.
        /// </summary>
        private void MSpinner_ItemSelected ( object sender, AdapterView.ItemSelectedEventArgs e )
        {
            Spinner spinner = (Spinner)sender;
            PlotModel item = ObjectTypeHelper.Cast<PlotModel>(spinner.GetItemAtPosition(e.Position));
            if(item == null)
                throw new System.Exception("No PlotModel found");
            if (ActualModelDictionary.ContainsKey(item.ID))
            { 
                if(item.ID == mKey)
                {
                    mSpinner.SetSelection(mSelectedIndex);
                    mSpinnerAdapter.setSelection(mSelectedIndex);
                    return;
                }
                if(ActualModelDictionary[item.ID].IsVisible == true)
                {
                    var message = string.Format("Displayed already", item.ID);
                    Toast.MakeText(mContext, message, ToastLength.Long).Show();
                    mSpinner.SetSelection(mSelectedIndex);
                    mSpinnerAdapter.setSelection(mSelectedIndex);
                    return;
                }

                mSpinner.SetSelection(e.Position);
                mSpinnerAdapter.setSelection(e.Position);
                mSelectedIndex = e.Position;
                mKey = item.ID;
                mPlotModel.IsVisible = false;
                mPlotModel = ActualModelDictionary[item.ID];
                mPlotModel.IsVisible = true;
                mLineAreaView.SwitchDataModel(mPlotModel);
                mLineAreaView.InvalidateLineAreaWholeView(X_Min, X_Max, GestureMode.Reset);
                mSensorInfoView.SwitchDataModel(mPlotModel);
            }
            else
            {
                throw new KeyNotFoundException("DataModel not Found in dictionary");
            }
        }
        
        /// <summary>
        /// This does the same switch as the selection handler, but is driven by a key and a
        /// position. A rejected switch leaves the spinner as it is. mSelectedIndex is not updated
        /// here, so a later rejection in the handler goes back to the index recorded before this
        /// call.
        /// </summary>
        private void SwitchModel( Guid key , int position )
        {
            if (ActualModelDictionary.ContainsKey(key))
            {
                if(key == mKey)
                {
                    return;
                }
                if(ActualModelDictionary[key].IsVisible == true)
                {
                    var message = string.Format("Displayed already", key);
                    Toast.MakeText(mContext, message, ToastLength.Long).Show();
                    return;
                }

                mSpinner.SetSelection(position);
                mSpinnerAdapter.setSelection(position);
                mKey = key;
                mPlotModel.IsVisible = false;
                mPlotModel = ActualModelDictionary[key];
                mPlotModel.IsVisible = true;
                mLineAreaView.SwitchDataModel(mPlotModel);
                mLineAreaView.InvalidateLineAreaWholeView(X_Min, X_Max, GestureMode.Reset);
                mSensorInfoView.SwitchDataModel(mPlotModel);
                
            }
            else
            {
                throw new KeyNotFoundException("DataModel not Found in dictionary");
            }

        }


        private void MLineAreaView_mOnLineAreaSizeChangeEvent(object sender, OnAreaSizeChangeEventArgs e)
        {
            System.Console.WriteLine("plotViewWrapper received event , line area size change to {0},{1}", e.Width, e.Height);
        }

        private void MLineAreaView_mOnAxisChangeEvent(object sender, OnAxisChangeEventArgs e)
        {
            mYAxisView.UpdateYAxisView(e);
        }

        public void Reset()
        {
            mLineAreaView.Reset();
        }

        /// <summary>
        /// The new range is stored first so a later model switch redraws with it. The line area is
        /// redrawn with no gesture mode.
        /// </summary>
        public void InvalidatePlotViewWrapperWholeView(float x_min , float x_max)
        {
            X_Max = x_max;
            X_Min = x_min;
            mLineAreaView.InvalidateLineAreaWholeView(x_min, x_max, GestureMode.None);
        }

        /// <summary>
        /// The line area redraws on every call, the sensor info only on some. pivot starts at 0, so
        /// the first call refreshes, sets pivot to 1 and then increments it to 2. Eight more calls
        /// bring it back to 10, so refreshes happen on calls 1, 10, 19 and so on.
        /// </summary>
        public void InvalidatePlotViewWrapperOnlyData(float currentPivot)
        {
           if(pivot %10 ==0)
            {
               mSensorInfoView.InvalidateSensorInfoView();
                pivot = 1;
            }
            pivot++;
            mLineAreaView.InvalidateLineAreaOnlyData(currentPivot);
        }

        /// <summary>
        /// Returning false tells Android this layout does not scroll, so children show their
        /// pressed state at once.
        /// </summary>
        public override bool ShouldDelayChildPressedState()
        {
            return false;
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// Clearing the flag lets a spinner select this model again after this wrapper leaves the
        /// window.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            System.Console.WriteLine("PlotView Wrapper with key:" + mKey + "disappear");
            mPlotModel.IsVisible = false;
        }
    }
}
