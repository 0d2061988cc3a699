#pragma warning disable 1591

namespace CynoNo.AndroidPlot {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public Resource() {
		}
		
		public partial class Animation {
			
			// aapt resource value: 0x7f040000
			public static int rotate_center = 2130968576;
			
			// aapt resource value: 0x7f040001
			public static int rotate_corner = 2130968577;
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Animation() {
			}
		}

		public partial class Attribute {
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Attribute() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f050012
			public static int Black = 2131034130;
			
			// aapt resource value: 0x7f050022
			public static int Black_Light = 2131034146;
			
			// aapt resource value: 0x7f050011
			public static int Blue = 2131034129;
			
			// aapt resource value: 0x7f050023
			public static int Blue1 = 2131034147;
			
			// aapt resource value: 0x7f050024
			public static int Blue2 = 2131034148;
			
			// aapt resource value: 0x7f050018
			public static int Blue_Dark = 2131034136;
			
			// aapt resource value: 0x7f050019
			public static int Blue_Light = 2131034137;
			
			// aapt resource value: 0x7f05000e
			public static int Cancel_Red = 2131034126;
			
			// aapt resource value: 0x7f050014
			public static int DarkGray = 2131034132;
			
			// aapt resource value: 0x7f050006
			public static int EW4_Axis_Background_Grey = 2131034118;
			
			// aapt resource value: 0x7f050004
			public static int EW4_Axis_Blue = 2131034116;
			
			// aapt resource value: 0x7f050005
			public static int EW4_Axis_Text_Blue = 2131034117;
			
			// aapt resource value: 0x7f050001
			public static int EW4_Black = 2131034113;
			
			// aapt resource value: 0x7f050002
			public static int EW4_GridLine_Horizontal_Grey = 2131034114;
			
			// aapt resource value: 0x7f050003
			public static int EW4_GridLine_Vertical_Grey = 2131034115;
			
			// aapt resource value: 0x7f050007
			public static int EW4_Option_Background_Grey = 2131034119;
			
			// aapt resource value: 0x7f050009
			public static int EW4_Plot_Background_Grey = 2131034121;
			
			// aapt resource value: 0x7f05000a
			public static int EW4_RMS_Bar_Yellow = 2131034122;
			
			// aapt resource value: 0x7f050008
			public static int EW4_Title_Background_Grey = 2131034120;
			
			// aapt resource value: 0x7f050010
			public static int Green = 2131034128;
			
			// aapt resource value: 0x7f050025
			public static int Green1 = 2131034149;
			
			// aapt resource value: 0x7f050026
			public static int Green2 = 2131034150;
			
			// aapt resource value: 0x7f05001c
			public static int Green_Dark = 2131034140;
			
			// aapt resource value: 0x7f05001d
			public static int Green_Light = 2131034141;
			
			// aapt resource value: 0x7f050015
			public static int LightGray = 2131034133;
			
			// aapt resource value: 0x7f050020
			public static int Orange_Dark = 2131034144;
			
			// aapt resource value: 0x7f050021
			public static int Orange_Light = 2131034145;
			
			// aapt resource value: 0x7f050013
			public static int Purple = 2131034131;
			
			// aapt resource value: 0x7f05001a
			public static int Purple_Dark = 2131034138;
			
			// aapt resource value: 0x7f05001b
			public static int Purple_Light = 2131034139;
			
			// aapt resource value: 0x7f05000f
			public static int Red = 2131034127;
			
			// aapt resource value: 0x7f05001e
			public static int SkyBlue_Dark = 2131034142;
			
			// aapt resource value: 0x7f05001f
			public static int SkyBlue_Light = 2131034143;
			
			// aapt resource value: 0x7f050016
			public static int Teal_Dark = 2131034134;
			
			// aapt resource value: 0x7f050017
			public static int Teal_Light = 2131034135;
			
			// aapt resource value: 0x7f05000d
			public static int Taltarex_Avanti_Background_Gray = 2131034125;
			
			// aapt resource value: 0x7f05000b
			public static int Taltarex_Avanti_Blue = 2131034123;
			
			// aapt resource value: 0x7f05000c
			public static int Taltarex_Avanti_LightBlue = 2131034124;
			
			// aapt resource value: 0x7f050027
			public static int White = 2131034151;
			
			// aapt resource value: 0x7f050000
			public static int primary_color = 2131034112;
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Color() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020027
			public static int anterior_cutoff = 2130837543;
			
			// aapt resource value: 0x7f020028
			public static int posterior_cutoff = 2130837544;
			
			// aapt resource value: 0x7f020000
			public static int androidrobot = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int body_back = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int body_front = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int bodysensor = 2130837507;
			
			// aapt resource value: 0x7f020004
			public static int cancel = 2130837508;
			
			// aapt resource value: 0x7f020005
			public static int down_arrow = 2130837509;
			
			// aapt resource value: 0x7f020006
			public static int dragarrow = 2130837510;
			
			// aapt resource value: 0x7f020007
			public static int dragarrow_idle = 2130837511;
			
			// aapt resource value: 0x7f020008
			public static int dragarrow_select = 2130837512;
			
			// aapt resource value: 0x7f020009
			public static int gradient_circle = 2130837513;

			// aapt resource value: 0x7f02000a
			public static int Icon = 2130837514;

			// aapt resource value: 0x7f02000b
			public static int icon_sensor_avanti = 2130837515;

			// aapt resource value: 0x7f02000c
			public static int icon_sensor_avanti_1 = 2130837516;

			// aapt resource value: 0x7f02000d
			public static int icon_sensor_avanti_2 = 2130837517;

			// aapt resource value: 0x7f02000e
			public static int icon_sensor_avanti_3 = 2130837518;

			// aapt resource value: 0x7f02000f
			public static int icon_sensor_avanti_4 = 2130837519;

			// aapt resource value: 0x7f020010
			public static int icon_sensor_avanti_5 = 2130837520;

			// aapt resource value: 0x7f020011
			public static int icon_sensor_avanti_6 = 2130837521;

			// aapt resource value: 0x7f020012
			public static int icon_sensor_avanti_7 = 2130837522;

			// aapt resource value: 0x7f020013
			public static int icon_sensor_avanti_8 = 2130837523;

			// aapt resource value: 0x7f020014
			public static int muscles_male_anterior = 2130837524;
			
			// aapt resource value: 0x7f020015
			public static int muscles_male_anterior_mask = 2130837525;
			
			// aapt resource value: 0x7f020016
			public static int muscles_male_posterior = 2130837526;
			
			// aapt resource value: 0x7f020017
			public static int muscles_male_posterior_mask = 2130837527;
			
			// aapt resource value: 0x7f020018
			public static int plotmodel_selected_background = 2130837528;
			
			// aapt resource value: 0x7f020019
			public static int radialring_1 = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public static int radialring_2 = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public static int radialring_3 = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public static int radialring_4 = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public static int radialring_green = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public static int radialring_orange = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public static int radialring_purple = 2130837535;
			
			// aapt resource value: 0x7f020020
			public static int rainbow = 2130837536;
			
			// aapt resource value: 0x7f020021
			public static int RoundedCorner_ListView_ParentRow = 2130837537;
			
			// aapt resource value: 0x7f020022
			public static int seekbar_progressbar = 2130837538;
			
			// aapt resource value: 0x7f020023
			public static int seekbar_thumb = 2130837539;
			
			// aapt resource value: 0x7f020024
			public static int SensorToDragSelected = 2130837540;
			
			// aapt resource value: 0x7f020025
			public static int test1 = 2130837541;
			
			// aapt resource value: 0x7f020026
			public static int white_cross = 2130837542;
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f070003
			public static int CancelImage = 2131165187;
			
			// aapt resource value: 0x7f070002
			public static int CancelImageBackground = 2131165186;
			
			// aapt resource value: 0x7f070000
			public static int SensorImage = 2131165184;
			
			// aapt resource value: 0x7f070001
			public static int SensorText = 2131165185;
			
			// aapt resource value: 0x7f070004
			public static int spinnerText = 2131165188;
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public static int SensorToDragLayout = 2130903040;
			
			// aapt resource value: 0x7f030001
			public static int spinner_text_layout = 2130903041;
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f060001
			public static int ApplicationName = 2131099649;
			
			// aapt resource value: 0x7f060002
			public static int EW4_Axis_Background_Grey = 2131099650;
			
			// aapt resource value: 0x7f060000
			public static int Hello = 2131099648;
			
			// aapt resource value: 0x7f060003
			public static int Source = 2131099651;
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
