namespace CynoNo.AndroidPlot.PlotView
{
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using CynoNo.AndroidPlot.Abstraction;
    using CynoNo.AndroidPlot.Global;
    using CynoNo.AndroidPlot.Model;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Horizontal row of three parts: an info column (sensor details, option button, value axis), a
    /// 2px black divider, and the scrolling signal area. The model shown is marked through its
    /// IsVisible flag so two wrappers never show the same stream.
    /// </summary>
    public class PlotViewWrapper : LinearLayout, IPlotViewWrapper
    {
				//----------VIEWS---------
				private TextView mTextView;
				private Spinner mSpinner;

				private YAxisView mYAxisView;
				private Button mFakeOpetionButton;


				//----------Properties---------
				private Guid mKey;
				private LineAreaView mLineAreaView;

				private LinearLayout mInfoLinearLayout;
				private LinearLayout mOptionButtonLayout;
				private LinearLayout mSubInfoLinearLayout;
				private LinearLayout mLineAreaLinearLayout;
				private Context mContext;

				private SensorInfoView mSensorInfoView;

				//----------Models---------
				private PlotModel mPlotModel;
				private Dictionary<Guid, PlotModel> mPlotModelDictionary;

				//-----------Axis Property-----------
				private float X_Max;
				private float X_Min;
				private float mLastTouchX;
				private float mLastTouchY;
				private Rect mLineAreaViewRect;

				public Dictionary<Guid, PlotModel> ActualModelDictionary { get => mPlotModelDictionary; set => mPlotModelDictionary = value; }

				/// <summary>
				/// This constructor leaves the model dictionary null, so the spinner lists only its
				/// placeholder entry and no stream switching is possible.
				/// </summary>
				public PlotViewWrapper(Context context, PlotModel inputPlotModel) : base(context)
				{
						mPlotModel = inputPlotModel;
            InitView(context, GlobalPlotDataBase.Instance.X_TimeLine_Max, GlobalPlotDataBase.Instance.X_TimeLine_Min);
				}

				/// <summary>
				/// Throws KeyNotFoundException before any view is built if the key is not in the
				/// dictionary; mKey is only set on this path and the next.
				/// </summary>
				public PlotViewWrapper(Context context, 
                               Dictionary<Guid, PlotModel> inputModelDictionary, 
                               Guid key) : base(context)
				{
						ActualModelDictionary = inputModelDictionary;
						if (ActualModelDictionary.ContainsKey(key))
						{
								this.mPlotModel = ActualModelDictionary[key];
								this.mKey = key;
						}
						else
						{
								throw new KeyNotFoundException("DataModel not Found in dictionary");
						}

						InitView(context, GlobalPlotDataBase.Instance.X_TimeLine_Max, GlobalPlotDataBase.Instance.X_TimeLine_Min);
				}

				public PlotViewWrapper(Context context,
                               Dictionary<Guid, PlotModel> inputModelDictionary,
                               Guid key,
                               float x_max,
                               float x_min) : base(context)
				{
						this.ActualModelDictionary = inputModelDictionary;
						if (ActualModelDictionary.ContainsKey(key))
						{
								this.mPlotModel = ActualModelDictionary[key];
								this.mKey = key;
						}
						else
						{
								throw new KeyNotFoundException("DataModel not Found in dictionary");
						}
						InitView(context, x_max, x_min);
				}

				/// <summary>
				/// Builds and nests all child views; must run after mPlotModel is set, since the
				/// sensor info, value axis and line area are all built from it.
				/// </summary>
				private void InitView(Context context, float x_max, float x_min)
				{
						this.mContext = context;

						this.X_Max = x_max;
						this.X_Min = x_min;

						this.Orientation = Orientation.Horizontal;
						this.SetBackgroundColor(this.Resources.GetColor(Resource.Color.EW4_Plot_Background_Grey));

						this.WeightSum = PlotViewWrapperContainerConstraints.Horizontal_WeightSum;

						this.mInfoLinearLayout = new LinearLayout(mContext);

						var infoLinearLayoutParams = new LinearLayout.LayoutParams(
										0, LinearLayout.LayoutParams.MatchParent, 2f);

						this.mInfoLinearLayout.LayoutParameters = infoLinearLayoutParams;
						// Children weigh 3 (sensor column) and 2 (value axis), so the column gets
						// 3/5 of this block and the axis 2/5.
						this.mInfoLinearLayout.WeightSum = 5f;

						this.mInfoLinearLayout.Orientation = Orientation.Horizontal;

						this.mSubInfoLinearLayout = new LinearLayout(mContext);

						var mSubInfoLinearLayoutParams = new LinearLayout.LayoutParams(
										0, LinearLayout.LayoutParams.MatchParent, 3f);

						mSubInfoLinearLayoutParams.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_InfoArea_Margin_Left,
																									PlotViewWrapperContainerConstraints.PlotViewWrapper_InfoArea_Margin_Top,
																									PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Right,
																									PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Bot);
						this.mSubInfoLinearLayout.LayoutParameters = mSubInfoLinearLayoutParams;
						this.mSubInfoLinearLayout.WeightSum = 5f;
						this.mSubInfoLinearLayout.Orientation = Orientation.Vertical;

						this.mLineAreaLinearLayout = new LinearLayout(mContext);

						var mLineAreaLinearLayoutParams = new LinearLayout.LayoutParams(
										0, LinearLayout.LayoutParams.MatchParent, 8f);

						this.mLineAreaLinearLayout.LayoutParameters = mLineAreaLinearLayoutParams;
						this.mLineAreaLinearLayout.Orientation = Orientation.Horizontal;

						//-----------Sensor Info-----------

						var mSensorInfoLayoutParams = new LinearLayout.LayoutParams(
										LinearLayout.LayoutParams.MatchParent, 0, 4f);

						this.mSensorInfoView = new SensorInfoView(context, mPlotModel);
						this.mSensorInfoView.LayoutParameters = mSensorInfoLayoutParams;

						//-----------YAxis-----------
						float tmpY_Max = (mPlotModel.IsYReserved) ? mPlotModel.Y_Max_Reserved : mPlotModel.Y_Max_Default;
						float tmpY_Min = (mPlotModel.IsYReserved) ? mPlotModel.Y_Min_Reserved : mPlotModel.Y_Min_Default;
						this.mYAxisView = new YAxisView(this.mContext,
                                            tmpY_Max,
                                            tmpY_Min,
                                            mPlotModel);

						var mYAxisViewParams = new LinearLayout.LayoutParams(
										0, LinearLayout.LayoutParams.MatchParent, 2f);

						mYAxisViewParams.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_YAxis_Margin_Left, PlotViewWrapperContainerConstraints.PlotViewWrapper_YAxis_Margin_Top, 0, PlotViewWrapperContainerConstraints.PlotViewWrapper_YAxis_Margin_Bot);

						this.mYAxisView.SetBackgroundColor(this.Resources.GetColor(Resource.Color.EW4_Axis_Background_Grey));
						this.mYAxisView.LayoutParameters = mYAxisViewParams;

						//-----------Option Button----------
						this.mOptionButtonLayout = new LinearLayout(mContext);

						var optionButtonLayoutParams = new LinearLayout.LayoutParams(
										LinearLayout.LayoutParams.MatchParent, 0, 1f);

						optionButtonLayoutParams.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_OptionButton_Margin_Left,
																									PlotViewWrapperContainerConstraints.PlotViewWrapper_OptionButton_Margin_Top,
																									PlotViewWrapperContainerConstraints.PlotViewWrapper_OptionButton_Margin_Right,
																									PlotViewWrapperContainerConstraints.PlotViewWrapper_OptionButton_Margin_Bot);
						this.mOptionButtonLayout.LayoutParameters = optionButtonLayoutParams;
						this.mOptionButtonLayout.Orientation = Orientation.Vertical;

						this.mFakeOpetionButton = new Button(context);
						this.mFakeOpetionButton.Text = "Options";
						this.mFakeOpetionButton.TextSize = 10;
						this.mFakeOpetionButton.SetTextColor(this.Resources.GetColor(Resource.Color.EW4_Black));
						this.mFakeOpetionButton.SetBackgroundColor(this.Resources.GetColor(Resource.Color.EW4_Option_Background_Grey));

						var mSpinnerLayoutParams = new LinearLayout.LayoutParams(
										LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

						this.mSpinner = new Spinner(context);
						this.mSpinner.SetBackgroundColor(Color.Pink);

						this.mSpinner.ItemSelected += MSpinner_ItemSelected;

						// Guid.Empty is added first as a placeholder at position 0, so the
						// spinner's first automatic selection picks no stream; the real keys
						// follow from position 1.
						var tmpList = new List<Guid>();
						tmpList.Add(Guid.Empty);

						if (this.ActualModelDictionary != null)
						{
								foreach (var item in this.ActualModelDictionary.Keys)
								{
										tmpList.Add(item);
								}
						}

						// Items are Guids shown through ToString, which SwitchModel parses back
						// with Guid.Parse.
						var adapter = new ArrayAdapter(context, Android.Resource.Layout.SimpleSpinnerItem, tmpList);
						adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
						this.mSpinner.Adapter = adapter;

						var mLineAreaSpilter = new View(mContext);
						mLineAreaSpilter.LayoutParameters =
										new LinearLayout.LayoutParams(2, LayoutParams.MatchParent);

						mLineAreaSpilter.SetBackgroundColor(Color.Black);

						//----------LINEAREA----------
						var mLineAreaViewParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 4);

						mLineAreaViewParams.SetMargins(PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Left,
																		PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Top,
																		PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Right,
																		PlotViewWrapperContainerConstraints.PlotViewWrapper_LineArea_Margin_Bot);


						this.mLineAreaView = new LineAreaView(context, this.mPlotModel, this.X_Min, this.X_Max);
						this.mLineAreaView.SetBackgroundColor(this.Resources.GetColor(Resource.Color.EW4_Black));
						this.mLineAreaView.LayoutParameters = mLineAreaViewParams;

						this.mOptionButtonLayout.AddView(this.mFakeOpetionButton);
						this.mOptionButtonLayout.AddView(this.mSpinner, mSpinnerLayoutParams);

						this.mSubInfoLinearLayout.AddView(this.mOptionButtonLayout);
						this.mSubInfoLinearLayout.AddView(this.mSensorInfoView);

						this.mInfoLinearLayout.AddView(mSubInfoLinearLayout);
						this.mInfoLinearLayout.AddView(this.mYAxisView);

						this.mLineAreaLinearLayout.AddView(mLineAreaView);

						this.AddView(this.mInfoLinearLayout);
						this.AddView(mLineAreaSpilter);
						this.AddView(this.mLineAreaLinearLayout);


						// Axis changes from the line area are forwarded to the value axis so the
						// labels follow scrolling and zooming.
						mLineAreaView.OnAxisChangeEvent += MLineAreaView_mOnAxisChangeEvent;
						mLineAreaView.OnAreaSizeChangeEvent += MLineAreaView_mOnLineAreaSizeChangeEvent;
				}

				/// <summary>
				/// Position 0 is the placeholder and is ignored, so the initial selection Android
				/// fires on attach does not switch the model.
				/// </summary>
				private void MSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
				{

						var spinner = (Spinner)sender;
						var pos = e.Position;
						if (pos > 0)
						{
								var kk = spinner.GetItemAtPosition(pos).ToString();
								SwitchModel(kk);
						}
				}

				/// <summary>
				/// Switches the shown stream to another model from the dictionary. Re-selecting the
				/// current key does nothing; a model already shown elsewhere (IsVisible) is refused
				/// with a toast, so one stream is never in two wrappers.
				/// </summary>
				private void SwitchModel(string tmpkey)
				{
						var key = Guid.Parse(tmpkey);
						if (!this.ActualModelDictionary.ContainsKey(key))
						{
								throw new KeyNotFoundException("DataModel not Found in dictionary");
						}

						if (key == mKey)
						{
								return;
						}

						if (ActualModelDictionary[key].IsVisible)
						{ 
								var message = $"DataMode {key}Displayed already";

								Toast.MakeText(mContext, message, ToastLength.Long).Show();
								return;
						}


						// Order matters: the old model is released (IsVisible false) before the
						// new one is claimed, then the line area and sensor info are pointed at
						// it.
						mKey = key;
						this.mPlotModel.IsVisible = false;

						//Switch PlotModel
						mPlotModel = this.ActualModelDictionary[key];
						ActualModelDictionary[key].IsVisible = true;

						//Set Line Area View Model
						mLineAreaView.ActualModel = this.mPlotModel;

						//Invalidate line area
						mLineAreaView.InvalidateLineAreaWholeView(X_Max, X_Min, GestureMode.Reset);

						mSensorInfoView.SwitchDataModel(this.mPlotModel);

						//Toast Model has been switched
						var message2 = $"DataMode change to {key}";
						Toast.MakeText(mContext, message2, ToastLength.Long).Show();
				}

				private void MLineAreaView_mOnLineAreaSizeChangeEvent(object sender, Events.OnAreaSizeChangeEventArgs e)
				{
						System.Console.WriteLine("plotViewWrapper received event , line area size change to {0},{1}", e.Width, e.Height);
				}

				private void MLineAreaView_mOnAxisChangeEvent(object sender, Events.OnAxisChangeEventArgs e)
				{
						this.mYAxisView.UpdateYAxisView(e);
				}



				public void Reset()
				{
						this.mLineAreaView.Reset();
				}


				/// <summary>
				/// Stores the new X range so a later model switch redraws with it rather than the
				/// range from construction.
				/// </summary>
				public void InvalidatePlotViewWrapperWholeView(float x_max, float x_min)
				{
						this.X_Max = x_max;
						this.X_Min = x_min;

						this.mLineAreaView.InvalidateLineAreaWholeView(x_max, x_min, GestureMode.None);
				}

				/// <summary>
				/// Redraws only the data around the given pivot, leaving axes and layout alone;
				/// cheaper than a whole-view redraw for live updates.
				/// </summary>
				public void InvalidatePlotViewWrapperOnlyData(float currentPivot)
				{
						this.mLineAreaView.InvalidateLineAreaOnlyData(currentPivot);
				}

				public override bool ShouldDelayChildPressedState()
				{
						return false;
				}

				protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
				{
						base.OnSizeChanged(w, h, oldw, oldh);
				}

				/// <summary>
				/// Releases the model when the view leaves the window so another wrapper can pick
				/// this stream in its spinner.
				/// </summary>
				protected override void OnDetachedFromWindow()
				{
						base.OnDetachedFromWindow();
						Console.WriteLine("PlotView Wrapper with key:" + this.mKey.ToString() + "disappear");
						this.mPlotModel.IsVisible = false;
				}
		}
}
