#pragma warning disable 1591

namespace DataLogger {
	
	
	/// <summary>
	///  Ressource pour les drawables, les layout, les chaînes, etc ...
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::SolmeLix.Android.Resource.String.ApplicationName = global::DataLogger.Resource.String.ApplicationName;
			global::SolmeLix.Android.Resource.String.Hello = global::DataLogger.Resource.String.Hello;
			global::CynoNo.AndroidPlot.Resource.Color.Black = global::DataLogger.Resource.Color.Black;
			global::CynoNo.AndroidPlot.Resource.Color.Black_Light = global::DataLogger.Resource.Color.Black_Light;
			global::CynoNo.AndroidPlot.Resource.Color.Blue = global::DataLogger.Resource.Color.Blue;
			global::CynoNo.AndroidPlot.Resource.Color.Blue1 = global::DataLogger.Resource.Color.Blue1;
			global::CynoNo.AndroidPlot.Resource.Color.Blue2 = global::DataLogger.Resource.Color.Blue2;
			global::CynoNo.AndroidPlot.Resource.Color.Blue_Dark = global::DataLogger.Resource.Color.Blue_Dark;
			global::CynoNo.AndroidPlot.Resource.Color.Blue_Light = global::DataLogger.Resource.Color.Blue_Light;
			global::CynoNo.AndroidPlot.Resource.Color.Cancel_Red = global::DataLogger.Resource.Color.Cancel_Red;
			global::CynoNo.AndroidPlot.Resource.Color.DarkGray = global::DataLogger.Resource.Color.DarkGray;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_Axis_Background_Grey = global::DataLogger.Resource.Color.EW4_Axis_Background_Grey;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_Axis_Blue = global::DataLogger.Resource.Color.EW4_Axis_Blue;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_Axis_Text_Blue = global::DataLogger.Resource.Color.EW4_Axis_Text_Blue;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_Black = global::DataLogger.Resource.Color.EW4_Black;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_GridLine_Horizontal_Grey = global::DataLogger.Resource.Color.EW4_GridLine_Horizontal_Grey;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_GridLine_Vertical_Grey = global::DataLogger.Resource.Color.EW4_GridLine_Vertical_Grey;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_Option_Background_Grey = global::DataLogger.Resource.Color.EW4_Option_Background_Grey;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_Plot_Background_Grey = global::DataLogger.Resource.Color.EW4_Plot_Background_Grey;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_RMS_Bar_Yellow = global::DataLogger.Resource.Color.EW4_RMS_Bar_Yellow;
			global::CynoNo.AndroidPlot.Resource.Color.EW4_Title_Background_Grey = global::DataLogger.Resource.Color.EW4_Title_Background_Grey;
			global::CynoNo.AndroidPlot.Resource.Color.Green = global::DataLogger.Resource.Color.Green;
			global::CynoNo.AndroidPlot.Resource.Color.Green1 = global::DataLogger.Resource.Color.Green1;
			global::CynoNo.AndroidPlot.Resource.Color.Green2 = global::DataLogger.Resource.Color.Green2;
			global::CynoNo.AndroidPlot.Resource.Color.Green_Dark = global::DataLogger.Resource.Color.Green_Dark;
			global::CynoNo.AndroidPlot.Resource.Color.Green_Light = global::DataLogger.Resource.Color.Green_Light;
			global::CynoNo.AndroidPlot.Resource.Color.LightGray = global::DataLogger.Resource.Color.LightGray;
			global::CynoNo.AndroidPlot.Resource.Color.Orange_Dark = global::DataLogger.Resource.Color.Orange_Dark;
			global::CynoNo.AndroidPlot.Resource.Color.Orange_Light = global::DataLogger.Resource.Color.Orange_Light;
			global::CynoNo.AndroidPlot.Resource.Color.Purple = global::DataLogger.Resource.Color.Purple;
			global::CynoNo.AndroidPlot.Resource.Color.Purple_Dark = global::DataLogger.Resource.Color.Purple_Dark;
			global::CynoNo.AndroidPlot.Resource.Color.Purple_Light = global::DataLogger.Resource.Color.Purple_Light;
			global::CynoNo.AndroidPlot.Resource.Color.Red = global::DataLogger.Resource.Color.Red;
			global::CynoNo.AndroidPlot.Resource.Color.SkyBlue_Dark = global::DataLogger.Resource.Color.SkyBlue_Dark;
			global::CynoNo.AndroidPlot.Resource.Color.SkyBlue_Light = global::DataLogger.Resource.Color.SkyBlue_Light;
			global::CynoNo.AndroidPlot.Resource.Color.Teal_Dark = global::DataLogger.Resource.Color.Teal_Dark;
			global::CynoNo.AndroidPlot.Resource.Color.Teal_Light = global::DataLogger.Resource.Color.Teal_Light;
			global::CynoNo.AndroidPlot.Resource.Color.Taltarex_Avanti_Background_Gray = global::DataLogger.Resource.Color.Taltarex_Avanti_Background_Gray;
			global::CynoNo.AndroidPlot.Resource.Color.Taltarex_Avanti_Blue = global::DataLogger.Resource.Color.Taltarex_Avanti_Blue;
			global::CynoNo.AndroidPlot.Resource.Color.Taltarex_Avanti_LightBlue = global::DataLogger.Resource.Color.Taltarex_Avanti_LightBlue;
			global::CynoNo.AndroidPlot.Resource.Color.White = global::DataLogger.Resource.Color.White;
			global::CynoNo.AndroidPlot.Resource.Color.primary_color = global::DataLogger.Resource.Color.primary_color;
			global::CynoNo.AndroidPlot.Resource.Drawable.androidrobot = global::DataLogger.Resource.Drawable.androidrobot;
			global::CynoNo.AndroidPlot.Resource.Drawable.body_back = global::DataLogger.Resource.Drawable.body_back;
			global::CynoNo.AndroidPlot.Resource.Drawable.body_front = global::DataLogger.Resource.Drawable.body_front;
			global::CynoNo.AndroidPlot.Resource.Drawable.cancel = global::DataLogger.Resource.Drawable.cancel;
			global::CynoNo.AndroidPlot.Resource.Drawable.down_arrow = global::DataLogger.Resource.Drawable.down_arrow;
			global::CynoNo.AndroidPlot.Resource.Drawable.dragarrow = global::DataLogger.Resource.Drawable.dragarrow;
			global::CynoNo.AndroidPlot.Resource.Drawable.dragarrow_idle = global::DataLogger.Resource.Drawable.dragarrow_idle;
			global::CynoNo.AndroidPlot.Resource.Drawable.dragarrow_select = global::DataLogger.Resource.Drawable.dragarrow_select;
			global::CynoNo.AndroidPlot.Resource.Drawable.gradient_circle = global::DataLogger.Resource.Drawable.gradient_circle;
			global::CynoNo.AndroidPlot.Resource.Drawable.Icon = global::DataLogger.Resource.Drawable.Icon;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti = global::DataLogger.Resource.Drawable.icon_sensor_avanti;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti_1 = global::DataLogger.Resource.Drawable.icon_sensor_avanti_1;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti_2 = global::DataLogger.Resource.Drawable.icon_sensor_avanti_2;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti_3 = global::DataLogger.Resource.Drawable.icon_sensor_avanti_3;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti_4 = global::DataLogger.Resource.Drawable.icon_sensor_avanti_4;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti_5 = global::DataLogger.Resource.Drawable.icon_sensor_avanti_5;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti_6 = global::DataLogger.Resource.Drawable.icon_sensor_avanti_6;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti_7 = global::DataLogger.Resource.Drawable.icon_sensor_avanti_7;
			global::CynoNo.AndroidPlot.Resource.Drawable.icon_sensor_avanti_8 = global::DataLogger.Resource.Drawable.icon_sensor_avanti_8;
			global::CynoNo.AndroidPlot.Resource.Drawable.muscles_male_anterior = global::DataLogger.Resource.Drawable.muscles_male_anterior;
			global::CynoNo.AndroidPlot.Resource.Drawable.muscles_male_anterior_mask = global::DataLogger.Resource.Drawable.muscles_male_anterior_mask;
			global::CynoNo.AndroidPlot.Resource.Drawable.muscles_male_posterior = global::DataLogger.Resource.Drawable.muscles_male_posterior;
			global::CynoNo.AndroidPlot.Resource.Drawable.muscles_male_posterior_mask = global::DataLogger.Resource.Drawable.muscles_male_posterior_mask;
			global::CynoNo.AndroidPlot.Resource.Drawable.plotmodel_selected_background = global::DataLogger.Resource.Drawable.plotmodel_selected_background;
			global::CynoNo.AndroidPlot.Resource.Drawable.rainbow = global::DataLogger.Resource.Drawable.rainbow;
			global::CynoNo.AndroidPlot.Resource.Drawable.RoundedCorner_ListView_ParentRow = global::DataLogger.Resource.Drawable.RoundedCorner_ListView_ParentRow;
			global::CynoNo.AndroidPlot.Resource.Drawable.seekbar_progressbar = global::DataLogger.Resource.Drawable.seekbar_progressbar;
			global::CynoNo.AndroidPlot.Resource.Drawable.seekbar_thumb = global::DataLogger.Resource.Drawable.seekbar_thumb;
			global::CynoNo.AndroidPlot.Resource.Drawable.SensorToDragSelected = global::DataLogger.Resource.Drawable.SensorToDragSelected;
			global::CynoNo.AndroidPlot.Resource.Drawable.white_cross = global::DataLogger.Resource.Drawable.white_cross;
			global::CynoNo.AndroidPlot.Resource.Id.CancelImage = global::DataLogger.Resource.Id.CancelImage;
			global::CynoNo.AndroidPlot.Resource.Id.CancelImageBackground = global::DataLogger.Resource.Id.CancelImageBackground;
			global::CynoNo.AndroidPlot.Resource.Id.SensorImage = global::DataLogger.Resource.Id.SensorImage;
			global::CynoNo.AndroidPlot.Resource.Id.SensorText = global::DataLogger.Resource.Id.SensorText;
			global::CynoNo.AndroidPlot.Resource.Id.spinnerText = global::DataLogger.Resource.Id.spinnerText;
			global::CynoNo.AndroidPlot.Resource.Layout.SensorToDragLayout = global::DataLogger.Resource.Layout.SensorToDragLayout;
			global::CynoNo.AndroidPlot.Resource.Layout.spinner_text_layout = global::DataLogger.Resource.Layout.spinner_text_layout;
			global::CynoNo.AndroidPlot.Resource.String.ApplicationName = global::DataLogger.Resource.String.ApplicationName;
			global::CynoNo.AndroidPlot.Resource.String.EW4_Axis_Background_Grey = global::DataLogger.Resource.String.EW4_Axis_Background_Grey;
			global::CynoNo.AndroidPlot.Resource.String.Hello = global::DataLogger.Resource.String.Hello;
			global::CynoNo.AndroidPlot.Resource.String.Source = global::DataLogger.Resource.String.Source;
			global::Com.Syncfusion.Sfbusyindicator.Resource.String.library_name = global::DataLogger.Resource.String.library_name;
			global::Com.Syncfusion.Charts.Resource.Animation.Fadein = global::DataLogger.Resource.Animation.Fadein;
			global::Com.Syncfusion.Charts.Resource.Animation.Fadeout = global::DataLogger.Resource.Animation.Fadeout;
			global::Com.Syncfusion.Charts.Resource.Animation.Scale_in = global::DataLogger.Resource.Animation.Scale_in;
			global::Com.Syncfusion.Charts.Resource.Animation.Scale_out = global::DataLogger.Resource.Animation.Scale_out;
			global::Com.Syncfusion.Charts.Resource.Attribute.colorPalette = global::DataLogger.Resource.Attribute.colorPalette;
			global::Com.Syncfusion.Charts.Resource.Attribute.enableTrackball = global::DataLogger.Resource.Attribute.enableTrackball;
			global::Com.Syncfusion.Charts.Resource.Attribute.enableZooming = global::DataLogger.Resource.Attribute.enableZooming;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendDockPosition = global::DataLogger.Resource.Attribute.legendDockPosition;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendIconHeight = global::DataLogger.Resource.Attribute.legendIconHeight;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendIconWidth = global::DataLogger.Resource.Attribute.legendIconWidth;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendItemMarginBottom = global::DataLogger.Resource.Attribute.legendItemMarginBottom;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendItemMarginLeft = global::DataLogger.Resource.Attribute.legendItemMarginLeft;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendItemMarginRight = global::DataLogger.Resource.Attribute.legendItemMarginRight;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendItemMarginTop = global::DataLogger.Resource.Attribute.legendItemMarginTop;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendOrientation = global::DataLogger.Resource.Attribute.legendOrientation;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendTitleText = global::DataLogger.Resource.Attribute.legendTitleText;
			global::Com.Syncfusion.Charts.Resource.Attribute.legendVisibility = global::DataLogger.Resource.Attribute.legendVisibility;
			global::Com.Syncfusion.Charts.Resource.Attribute.titleBackgroundColor = global::DataLogger.Resource.Attribute.titleBackgroundColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.titleColor = global::DataLogger.Resource.Attribute.titleColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.titlePaddingBottom = global::DataLogger.Resource.Attribute.titlePaddingBottom;
			global::Com.Syncfusion.Charts.Resource.Attribute.titlePaddingLeft = global::DataLogger.Resource.Attribute.titlePaddingLeft;
			global::Com.Syncfusion.Charts.Resource.Attribute.titlePaddingRight = global::DataLogger.Resource.Attribute.titlePaddingRight;
			global::Com.Syncfusion.Charts.Resource.Attribute.titlePaddingTop = global::DataLogger.Resource.Attribute.titlePaddingTop;
			global::Com.Syncfusion.Charts.Resource.Attribute.titleSize = global::DataLogger.Resource.Attribute.titleSize;
			global::Com.Syncfusion.Charts.Resource.Attribute.titleText = global::DataLogger.Resource.Attribute.titleText;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxis = global::DataLogger.Resource.Attribute.xAxis;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxisLineColor = global::DataLogger.Resource.Attribute.xAxisLineColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxisLineWidth = global::DataLogger.Resource.Attribute.xAxisLineWidth;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxisMajorGridLineColor = global::DataLogger.Resource.Attribute.xAxisMajorGridLineColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxisMajorGridLineWidth = global::DataLogger.Resource.Attribute.xAxisMajorGridLineWidth;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxisTitleBackgroundColor = global::DataLogger.Resource.Attribute.xAxisTitleBackgroundColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxisTitleSize = global::DataLogger.Resource.Attribute.xAxisTitleSize;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxisTitleText = global::DataLogger.Resource.Attribute.xAxisTitleText;
			global::Com.Syncfusion.Charts.Resource.Attribute.xAxisTitleTextColor = global::DataLogger.Resource.Attribute.xAxisTitleTextColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxis = global::DataLogger.Resource.Attribute.yAxis;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxisLineColor = global::DataLogger.Resource.Attribute.yAxisLineColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxisLineWidth = global::DataLogger.Resource.Attribute.yAxisLineWidth;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxisMajorGridLineColor = global::DataLogger.Resource.Attribute.yAxisMajorGridLineColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxisMajorGridLineWidth = global::DataLogger.Resource.Attribute.yAxisMajorGridLineWidth;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxisTitleBackgroundColor = global::DataLogger.Resource.Attribute.yAxisTitleBackgroundColor;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxisTitleSize = global::DataLogger.Resource.Attribute.yAxisTitleSize;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxisTitleText = global::DataLogger.Resource.Attribute.yAxisTitleText;
			global::Com.Syncfusion.Charts.Resource.Attribute.yAxisTitleTextColor = global::DataLogger.Resource.Attribute.yAxisTitleTextColor;
			global::Com.Syncfusion.Charts.Resource.Id.annotationLayout = global::DataLogger.Resource.Id.annotationLayout;
			global::Com.Syncfusion.Charts.Resource.Id.auto = global::DataLogger.Resource.Id.auto;
			global::Com.Syncfusion.Charts.Resource.Id.axisLayout = global::DataLogger.Resource.Id.axisLayout;
			global::Com.Syncfusion.Charts.Resource.Id.bottom = global::DataLogger.Resource.Id.bottom;
			global::Com.Syncfusion.Charts.Resource.Id.bottom_labels = global::DataLogger.Resource.Id.bottom_labels;
			global::Com.Syncfusion.Charts.Resource.Id.category = global::DataLogger.Resource.Id.category;
			global::Com.Syncfusion.Charts.Resource.Id.chartBehaviorLayout = global::DataLogger.Resource.Id.chartBehaviorLayout;
			global::Com.Syncfusion.Charts.Resource.Id.chartLegendScrollView = global::DataLogger.Resource.Id.chartLegendScrollView;
			global::Com.Syncfusion.Charts.Resource.Id.content = global::DataLogger.Resource.Id.content;
			global::Com.Syncfusion.Charts.Resource.Id.custom = global::DataLogger.Resource.Id.custom;
			global::Com.Syncfusion.Charts.Resource.Id.dataMarkerLayout = global::DataLogger.Resource.Id.dataMarkerLayout;
			global::Com.Syncfusion.Charts.Resource.Id.dateTime = global::DataLogger.Resource.Id.dateTime;
			global::Com.Syncfusion.Charts.Resource.Id.dateTimeCategory = global::DataLogger.Resource.Id.dateTimeCategory;
			global::Com.Syncfusion.Charts.Resource.Id.floating = global::DataLogger.Resource.Id.floating;
			global::Com.Syncfusion.Charts.Resource.Id.gone = global::DataLogger.Resource.Id.gone;
			global::Com.Syncfusion.Charts.Resource.Id.gridLineLayout = global::DataLogger.Resource.Id.gridLineLayout;
			global::Com.Syncfusion.Charts.Resource.Id.gridLinesLayout = global::DataLogger.Resource.Id.gridLinesLayout;
			global::Com.Syncfusion.Charts.Resource.Id.horizontal = global::DataLogger.Resource.Id.horizontal;
			global::Com.Syncfusion.Charts.Resource.Id.iconView = global::DataLogger.Resource.Id.iconView;
			global::Com.Syncfusion.Charts.Resource.Id.label = global::DataLogger.Resource.Id.label;
			global::Com.Syncfusion.Charts.Resource.Id.left = global::DataLogger.Resource.Id.left;
			global::Com.Syncfusion.Charts.Resource.Id.legendHeader = global::DataLogger.Resource.Id.legendHeader;
			global::Com.Syncfusion.Charts.Resource.Id.legendItemsLayout = global::DataLogger.Resource.Id.legendItemsLayout;
			global::Com.Syncfusion.Charts.Resource.Id.legendLayout = global::DataLogger.Resource.Id.legendLayout;
			global::Com.Syncfusion.Charts.Resource.Id.legendScrollView = global::DataLogger.Resource.Id.legendScrollView;
			global::Com.Syncfusion.Charts.Resource.Id.legendViewGroup = global::DataLogger.Resource.Id.legendViewGroup;
			global::Com.Syncfusion.Charts.Resource.Id.logarithmic = global::DataLogger.Resource.Id.logarithmic;
			global::Com.Syncfusion.Charts.Resource.Id.metro = global::DataLogger.Resource.Id.metro;
			global::Com.Syncfusion.Charts.Resource.Id.natural = global::DataLogger.Resource.Id.natural;
			global::Com.Syncfusion.Charts.Resource.Id.none = global::DataLogger.Resource.Id.none;
			global::Com.Syncfusion.Charts.Resource.Id.numerical = global::DataLogger.Resource.Id.numerical;
			global::Com.Syncfusion.Charts.Resource.Id.pineapple = global::DataLogger.Resource.Id.pineapple;
			global::Com.Syncfusion.Charts.Resource.Id.right = global::DataLogger.Resource.Id.right;
			global::Com.Syncfusion.Charts.Resource.Id.rootLayout = global::DataLogger.Resource.Id.rootLayout;
			global::Com.Syncfusion.Charts.Resource.Id.seriesLayout = global::DataLogger.Resource.Id.seriesLayout;
			global::Com.Syncfusion.Charts.Resource.Id.stripLinesLayout = global::DataLogger.Resource.Id.stripLinesLayout;
			global::Com.Syncfusion.Charts.Resource.Id.technicalIndicatorLayout = global::DataLogger.Resource.Id.technicalIndicatorLayout;
			global::Com.Syncfusion.Charts.Resource.Id.thumbLayout = global::DataLogger.Resource.Id.thumbLayout;
			global::Com.Syncfusion.Charts.Resource.Id.titleLayout = global::DataLogger.Resource.Id.titleLayout;
			global::Com.Syncfusion.Charts.Resource.Id.tomatoSpectrum = global::DataLogger.Resource.Id.tomatoSpectrum;
			global::Com.Syncfusion.Charts.Resource.Id.top = global::DataLogger.Resource.Id.top;
			global::Com.Syncfusion.Charts.Resource.Id.top_labels = global::DataLogger.Resource.Id.top_labels;
			global::Com.Syncfusion.Charts.Resource.Id.vertical = global::DataLogger.Resource.Id.vertical;
			global::Com.Syncfusion.Charts.Resource.Id.visible = global::DataLogger.Resource.Id.visible;
			global::Com.Syncfusion.Charts.Resource.Layout.chart_layout = global::DataLogger.Resource.Layout.chart_layout;
			global::Com.Syncfusion.Charts.Resource.Layout.chart_legend = global::DataLogger.Resource.Layout.chart_legend;
			global::Com.Syncfusion.Charts.Resource.Layout.chart_legend_item = global::DataLogger.Resource.Layout.chart_legend_item;
			global::Com.Syncfusion.Charts.Resource.Layout.range_navigator_layout = global::DataLogger.Resource.Layout.range_navigator_layout;
			global::Com.Syncfusion.Charts.Resource.String.q = global::DataLogger.Resource.String.q;
			global::Com.Syncfusion.Charts.Resource.String.quarter = global::DataLogger.Resource.String.quarter;
			global::Com.Syncfusion.Charts.Resource.String.sfchart_close_label = global::DataLogger.Resource.String.sfchart_close_label;
			global::Com.Syncfusion.Charts.Resource.String.sfchart_high_label = global::DataLogger.Resource.String.sfchart_high_label;
			global::Com.Syncfusion.Charts.Resource.String.sfchart_low_label = global::DataLogger.Resource.String.sfchart_low_label;
			global::Com.Syncfusion.Charts.Resource.String.sfchart_open_label = global::DataLogger.Resource.String.sfchart_open_label;
			global::Com.Syncfusion.Charts.Resource.String.sfchart_others_label = global::DataLogger.Resource.String.sfchart_others_label;
			global::Com.Syncfusion.Charts.Resource.String.w = global::DataLogger.Resource.String.w;
			global::Com.Syncfusion.Charts.Resource.String.week = global::DataLogger.Resource.String.week;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart = global::DataLogger.Resource.Styleable.SfChart;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_colorPalette = global::DataLogger.Resource.Styleable.SfChart_colorPalette;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_enableTrackball = global::DataLogger.Resource.Styleable.SfChart_enableTrackball;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_enableZooming = global::DataLogger.Resource.Styleable.SfChart_enableZooming;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendDockPosition = global::DataLogger.Resource.Styleable.SfChart_legendDockPosition;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendIconHeight = global::DataLogger.Resource.Styleable.SfChart_legendIconHeight;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendIconWidth = global::DataLogger.Resource.Styleable.SfChart_legendIconWidth;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendItemMarginBottom = global::DataLogger.Resource.Styleable.SfChart_legendItemMarginBottom;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendItemMarginLeft = global::DataLogger.Resource.Styleable.SfChart_legendItemMarginLeft;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendItemMarginRight = global::DataLogger.Resource.Styleable.SfChart_legendItemMarginRight;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendItemMarginTop = global::DataLogger.Resource.Styleable.SfChart_legendItemMarginTop;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendOrientation = global::DataLogger.Resource.Styleable.SfChart_legendOrientation;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendTitleText = global::DataLogger.Resource.Styleable.SfChart_legendTitleText;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_legendVisibility = global::DataLogger.Resource.Styleable.SfChart_legendVisibility;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_titleBackgroundColor = global::DataLogger.Resource.Styleable.SfChart_titleBackgroundColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_titleColor = global::DataLogger.Resource.Styleable.SfChart_titleColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_titlePaddingBottom = global::DataLogger.Resource.Styleable.SfChart_titlePaddingBottom;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_titlePaddingLeft = global::DataLogger.Resource.Styleable.SfChart_titlePaddingLeft;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_titlePaddingRight = global::DataLogger.Resource.Styleable.SfChart_titlePaddingRight;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_titlePaddingTop = global::DataLogger.Resource.Styleable.SfChart_titlePaddingTop;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_titleSize = global::DataLogger.Resource.Styleable.SfChart_titleSize;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_titleText = global::DataLogger.Resource.Styleable.SfChart_titleText;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxis = global::DataLogger.Resource.Styleable.SfChart_xAxis;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxisLineColor = global::DataLogger.Resource.Styleable.SfChart_xAxisLineColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxisLineWidth = global::DataLogger.Resource.Styleable.SfChart_xAxisLineWidth;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxisMajorGridLineColor = global::DataLogger.Resource.Styleable.SfChart_xAxisMajorGridLineColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxisMajorGridLineWidth = global::DataLogger.Resource.Styleable.SfChart_xAxisMajorGridLineWidth;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxisTitleBackgroundColor = global::DataLogger.Resource.Styleable.SfChart_xAxisTitleBackgroundColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxisTitleSize = global::DataLogger.Resource.Styleable.SfChart_xAxisTitleSize;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxisTitleText = global::DataLogger.Resource.Styleable.SfChart_xAxisTitleText;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_xAxisTitleTextColor = global::DataLogger.Resource.Styleable.SfChart_xAxisTitleTextColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxis = global::DataLogger.Resource.Styleable.SfChart_yAxis;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxisLineColor = global::DataLogger.Resource.Styleable.SfChart_yAxisLineColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxisLineWidth = global::DataLogger.Resource.Styleable.SfChart_yAxisLineWidth;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxisMajorGridLineColor = global::DataLogger.Resource.Styleable.SfChart_yAxisMajorGridLineColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxisMajorGridLineWidth = global::DataLogger.Resource.Styleable.SfChart_yAxisMajorGridLineWidth;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxisTitleBackgroundColor = global::DataLogger.Resource.Styleable.SfChart_yAxisTitleBackgroundColor;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxisTitleSize = global::DataLogger.Resource.Styleable.SfChart_yAxisTitleSize;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxisTitleText = global::DataLogger.Resource.Styleable.SfChart_yAxisTitleText;
			global::Com.Syncfusion.Charts.Resource.Styleable.SfChart_yAxisTitleTextColor = global::DataLogger.Resource.Styleable.SfChart_yAxisTitleTextColor;
			global::Com.Syncfusion.Gauges.Resource.Dimension.pading_bottom = global::DataLogger.Resource.Dimension.pading_bottom;
			global::Com.Syncfusion.Gauges.Resource.Dimension.pading_top = global::DataLogger.Resource.Dimension.pading_top;
			global::Com.Syncfusion.Gauges.Resource.Id.eightsegment = global::DataLogger.Resource.Id.eightsegment;
			global::Com.Syncfusion.Gauges.Resource.Id.fourteensegment = global::DataLogger.Resource.Id.fourteensegment;
			global::Com.Syncfusion.Gauges.Resource.Id.rootLayout = global::DataLogger.Resource.Id.rootLayout;
			global::Com.Syncfusion.Gauges.Resource.Id.sevensegment = global::DataLogger.Resource.Id.sevensegment;
			global::Com.Syncfusion.Gauges.Resource.Id.sixteensegment = global::DataLogger.Resource.Id.sixteensegment;
			global::Com.Syncfusion.Gauges.Resource.Layout.circulargauge_layout = global::DataLogger.Resource.Layout.circulargauge_layout;
			global::Com.Syncfusion.Gauges.Resource.Layout.digitalgauge_layout = global::DataLogger.Resource.Layout.digitalgauge_layout;
			global::Com.Syncfusion.Gauges.Resource.String.ApplicationName = global::DataLogger.Resource.String.ApplicationName;
			global::Com.Syncfusion.Gauges.Resource.String.Hello = global::DataLogger.Resource.String.Hello;
			global::Com.Syncfusion.Rotator.Resource.Dimension.btn_Size = global::DataLogger.Resource.Dimension.btn_Size;
			global::Com.Syncfusion.Rotator.Resource.Dimension.conc_circle = global::DataLogger.Resource.Dimension.conc_circle;
			global::Com.Syncfusion.Rotator.Resource.Dimension.dot_space = global::DataLogger.Resource.Dimension.dot_space;
			global::Com.Syncfusion.Rotator.Resource.Dimension.inner_circle = global::DataLogger.Resource.Dimension.inner_circle;
			global::Com.Syncfusion.Rotator.Resource.Dimension.outerCircle = global::DataLogger.Resource.Dimension.outerCircle;
			global::Com.Syncfusion.Rotator.Resource.Dimension.thumb_padding = global::DataLogger.Resource.Dimension.thumb_padding;
			global::Xamarin.Forms.Platform.Android.Resource.Attribute.actionBarSize = global::DataLogger.Resource.Attribute.actionBarSize;
		}
		
		public class Animation {
			
			// aapt resource value: 0x7f040000
			public const int abc_fade_in = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int abc_fade_out = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int abc_grow_fade_in_from_bottom = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int abc_popup_enter = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int abc_popup_exit = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int abc_shrink_fade_out_from_bottom = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int abc_slide_in_bottom = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int abc_slide_in_top = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int abc_slide_out_bottom = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int abc_slide_out_top = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int bounce = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int design_bottom_sheet_slide_in = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public const int design_bottom_sheet_slide_out = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int design_snackbar_in = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public const int design_snackbar_out = 2130968590;
			
			// aapt resource value: 0x7f04000f
			public const int enter_from_left = 2130968591;
			
			// aapt resource value: 0x7f040010
			public const int enter_from_right = 2130968592;
			
			// aapt resource value: 0x7f040011
			public const int exit_to_left = 2130968593;
			
			// aapt resource value: 0x7f040012
			public const int exit_to_right = 2130968594;
			
			// aapt resource value: 0x7f040013
			public const int Fadein = 2130968595;
			
			// aapt resource value: 0x7f040014
			public const int Fadeout = 2130968596;
			
			// aapt resource value: 0x7f040015
			public const int heartbeat_animation = 2130968597;
			
			// aapt resource value: 0x7f040016
			public const int Scale_in = 2130968598;
			
			// aapt resource value: 0x7f040017
			public const int Scale_out = 2130968599;
			
			// aapt resource value: 0x7f040018
			public const int slide_right = 2130968600;
			
			// aapt resource value: 0x7f040019
			public const int slide_up = 2130968601;
			
			// aapt resource value: 0x7f04001a
			public const int tooltip_enter = 2130968602;
			
			// aapt resource value: 0x7f04001b
			public const int tooltip_exit = 2130968603;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		
		public class Animator {
			
			// aapt resource value: 0x7f050000
			public const int design_appbar_state_list_animator = 2131034112;
			
			static Animator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animator() {
			}
		}
	}
}
#pragma warning restore 1591
