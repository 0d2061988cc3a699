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
			
			// aapt resource value: 0x7f04001c
			public const int heart_beating = 2130968604;
			
			// aapt resource value: 0x7f04001d
			public const int heartrate = 2130968605;
			
			// aapt resource value: 0x7f04001e
			public const int mydrawableanimation = 2130968606;
			
			// aapt resource value: 0x7f04001f
			public const int start_button_anim = 2130968607;
			
			// aapt resource value: 0x7f040020
			public const int test_scale = 2130968608;
			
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
