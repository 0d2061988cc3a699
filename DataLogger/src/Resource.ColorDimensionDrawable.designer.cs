#pragma warning disable 1591

namespace DataLogger {
	
	
	/// <summary>
	///  
	///  AAPT generated file from resource files and assets within the /Resources folder
	/// </summary>
	public partial class Resource {
		
		public class Color {
			
			// aapt resource value: 0x7F0A0065
			public const int Black = 2131361893;
			
			// aapt resource value: 0x7F0A0075
			public const int Black_Light = 2131361909;
			
			// aapt resource value: 0x7F0A0064
			public const int Blue = 2131361892;
			
			// aapt resource value: 0x7F0A0076
			public const int Blue1 = 2131361910;
			
			// aapt resource value: 0x7F0A0077
			public const int Blue2 = 2131361911;
			
			// aapt resource value: 0x7F0A007C
			public const int Blue3 = 2131361916;
			
			// aapt resource value: 0x7F0A006B
			public const int Blue_Dark = 2131361899;
			
			// aapt resource value: 0x7F0A006C
			public const int Blue_Light = 2131361900;
			
			// aapt resource value: 0x7F0A0061
			public const int Cancel_Red = 2131361889;

			// aapt resource value: 0x7F0A0067
			public const int DarkGray = 2131361895;
			
			// aapt resource value: 0x7F0A0059
			public const int EW4_Axis_Background_Grey = 2131361881;
			
			// aapt resource value: 0x7F0A0057
			public const int EW4_Axis_Blue = 2131361879;
			
			// aapt resource value: 0x7F0A0058
			public const int EW4_Axis_Text_Blue = 2131361880;
			
			// aapt resource value: 0x7F0A0054
			public const int EW4_Black = 2131361876;
			
			// aapt resource value: 0x7F0A0055
			public const int EW4_GridLine_Horizontal_Grey = 2131361877;
			
			// aapt resource value: 0x7F0A0056
			public const int EW4_GridLine_Vertical_Grey = 2131361878;
			
			// aapt resource value: 0x7F0A005A
			public const int EW4_Option_Background_Grey = 2131361882;
			
			// aapt resource value: 0x7F0A005C
			public const int EW4_Plot_Background_Grey = 2131361884;
			
			// aapt resource value: 0x7F0A005D
			public const int EW4_RMS_Bar_Yellow = 2131361885;
			
			// aapt resource value: 0x7F0A005B
			public const int EW4_Title_Background_Grey = 2131361883;
			
			// aapt resource value: 0x7F0A0063
			public const int Green = 2131361891;
			
			// aapt resource value: 0x7F0A0078
			public const int Green1 = 2131361912;
			
			// aapt resource value: 0x7F0A0079
			public const int Green2 = 2131361913;
			
			// aapt resource value: 0x7F0A006F
			public const int Green_Dark = 2131361903;
			
			// aapt resource value: 0x7F0A0070
			public const int Green_Light = 2131361904;

			// aapt resource value: 0x7F0A007B
			public const int Grey = 2131361915;

			// aapt resource value: 0x7F0A0068
			public const int LightGray = 2131361896;
			
			// aapt resource value: 0x7F0A0073
			public const int Orange_Dark = 2131361907;

			// aapt resource value: 0x7F0A0074
			public const int Orange_Light = 2131361908;
			// aapt resource value: 0x7F0A0066
			public const int Purple = 2131361894;
			
			// aapt resource value: 0x7F0A006D
			public const int Purple_Dark = 2131361901;
			
			// aapt resource value: 0x7F0A006E
			public const int Purple_Light = 2131361902;
			
			// aapt resource value: 0x7F0A0062
			public const int Red = 2131361890;
			
			// aapt resource value: 0x7F0A0071
			public const int SkyBlue_Dark = 2131361905;
			
			// aapt resource value: 0x7F0A0072
			public const int SkyBlue_Light = 2131361906;
			
			// aapt resource value: 0x7F0A0069
			public const int Teal_Dark = 2131361897;
			
			// aapt resource value: 0x7F0A006A
			public const int Teal_Light = 2131361898;

			// aapt resource value: 0x7F0A0060
			public const int Taltarex_Avanti_Background_Gray = 2131361888;
			
			// aapt resource value: 0x7F0A005E
			public const int Taltarex_Avanti_Blue = 2131361886;
			
			// aapt resource value: 0x7F0A005F
			public const int Taltarex_Avanti_LightBlue = 2131361887;
			
			// aapt resource value: 0x7F0A007A
			public const int White = 2131361914;
			
			// aapt resource value: 0x7F0A007D
			public const int abc_background_cache_hint_selector_material_dark = 2131361917;
			
			// aapt resource value: 0x7F0A007E
			public const int abc_background_cache_hint_selector_material_light = 2131361918;
			
			// aapt resource value: 0x7F0A007F
			public const int abc_btn_colored_borderless_text_material = 2131361919;
			
			// aapt resource value: 0x7F0A0080
			public const int abc_btn_colored_text_material = 2131361920;
			
			// aapt resource value: 0x7F0A0081
			public const int abc_color_highlight_material = 2131361921;
			
			// aapt resource value: 0x7F0A0082
			public const int abc_hint_foreground_material_dark = 2131361922;
			
			// aapt resource value: 0x7F0A0083
			public const int abc_hint_foreground_material_light = 2131361923;
			
			// aapt resource value: 0x7F0A000C
			public const int abc_input_method_navigation_guard = 2131361804;
			
			// aapt resource value: 0x7F0A0084
			public const int abc_primary_text_disable_only_material_dark = 2131361924;
			
			// aapt resource value: 0x7F0A0085
			public const int abc_primary_text_disable_only_material_light = 2131361925;
			
			// aapt resource value: 0x7F0A0086
			public const int abc_primary_text_material_dark = 2131361926;
			
			// aapt resource value: 0x7F0A0087
			public const int abc_primary_text_material_light = 2131361927;
			
			// aapt resource value: 0x7F0A0088
			public const int abc_search_url_text = 2131361928;
			
			// aapt resource value: 0x7F0A000D
			public const int abc_search_url_text_normal = 2131361805;
			
			// aapt resource value: 0x7F0A000E
			public const int abc_search_url_text_pressed = 2131361806;
			
			// aapt resource value: 0x7F0A000F
			public const int abc_search_url_text_selected = 2131361807;
			
			// aapt resource value: 0x7F0A0089
			public const int abc_secondary_text_material_dark = 2131361929;
			
			// aapt resource value: 0x7F0A008A
			public const int abc_secondary_text_material_light = 2131361930;
			
			// aapt resource value: 0x7F0A008B
			public const int abc_tint_btn_checkable = 2131361931;
			
			// aapt resource value: 0x7F0A008C
			public const int abc_tint_default = 2131361932;
			
			// aapt resource value: 0x7F0A008D
			public const int abc_tint_edittext = 2131361933;
			
			// aapt resource value: 0x7F0A008E
			public const int abc_tint_seek_thumb = 2131361934;
			
			// aapt resource value: 0x7F0A008F
			public const int abc_tint_spinner = 2131361935;
			
			// aapt resource value: 0x7F0A0090
			public const int abc_tint_switch_track = 2131361936;
			
			// aapt resource value: 0x7F0A0010
			public const int accent_material_dark = 2131361808;
			
			// aapt resource value: 0x7F0A0011
			public const int accent_material_light = 2131361809;
			
			// aapt resource value: 0x7F0A0012
			public const int background_floating_material_dark = 2131361810;
			
			// aapt resource value: 0x7F0A0013
			public const int background_floating_material_light = 2131361811;
			
			// aapt resource value: 0x7F0A0014
			public const int background_material_dark = 2131361812;
			
			// aapt resource value: 0x7F0A0015
			public const int background_material_light = 2131361813;
			
			// aapt resource value: 0x7F0A0016
			public const int bright_foreground_disabled_material_dark = 2131361814;
			
			// aapt resource value: 0x7F0A0017
			public const int bright_foreground_disabled_material_light = 2131361815;
			
			// aapt resource value: 0x7F0A0018
			public const int bright_foreground_inverse_material_dark = 2131361816;
			
			// aapt resource value: 0x7F0A0019
			public const int bright_foreground_inverse_material_light = 2131361817;
			
			// aapt resource value: 0x7F0A001A
			public const int bright_foreground_material_dark = 2131361818;
			
			// aapt resource value: 0x7F0A001B
			public const int bright_foreground_material_light = 2131361819;
			
			// aapt resource value: 0x7F0A001C
			public const int button_material_dark = 2131361820;
			
			// aapt resource value: 0x7F0A001D
			public const int button_material_light = 2131361821;
			
			// aapt resource value: 0x7F0A0008
			public const int cardview_dark_background = 2131361800;
			
			// aapt resource value: 0x7F0A0009
			public const int cardview_light_background = 2131361801;
			
			// aapt resource value: 0x7F0A000A
			public const int cardview_shadow_end_color = 2131361802;
			
			// aapt resource value: 0x7F0A000B
			public const int cardview_shadow_start_color = 2131361803;
			
			// aapt resource value: 0x7F0A0091
			public const int common_google_signin_btn_text_dark = 2131361937;
			
			// aapt resource value: 0x7F0A0000
			public const int common_google_signin_btn_text_dark_default = 2131361792;
			
			// aapt resource value: 0x7F0A0001
			public const int common_google_signin_btn_text_dark_disabled = 2131361793;
			
			// aapt resource value: 0x7F0A0002
			public const int common_google_signin_btn_text_dark_focused = 2131361794;
			
			// aapt resource value: 0x7F0A0003
			public const int common_google_signin_btn_text_dark_pressed = 2131361795;
			
			// aapt resource value: 0x7F0A0092
			public const int common_google_signin_btn_text_light = 2131361938;
			
			// aapt resource value: 0x7F0A0004
			public const int common_google_signin_btn_text_light_default = 2131361796;
			
			// aapt resource value: 0x7F0A0005
			public const int common_google_signin_btn_text_light_disabled = 2131361797;
			
			// aapt resource value: 0x7F0A0006
			public const int common_google_signin_btn_text_light_focused = 2131361798;
			
			// aapt resource value: 0x7F0A0007
			public const int common_google_signin_btn_text_light_pressed = 2131361799;
			
			// aapt resource value: 0x7F0A0093
			public const int common_google_signin_btn_tint = 2131361939;
			
			// aapt resource value: 0x7F0A0048
			public const int design_bottom_navigation_shadow_color = 2131361864;
			
			// aapt resource value: 0x7F0A0094
			public const int design_error = 2131361940;
			
			// aapt resource value: 0x7F0A0049
			public const int design_fab_shadow_end_color = 2131361865;
			
			// aapt resource value: 0x7F0A004A
			public const int design_fab_shadow_mid_color = 2131361866;
			
			// aapt resource value: 0x7F0A004B
			public const int design_fab_shadow_start_color = 2131361867;
			
			// aapt resource value: 0x7F0A004C
			public const int design_fab_stroke_end_inner_color = 2131361868;
			
			// aapt resource value: 0x7F0A004D
			public const int design_fab_stroke_end_outer_color = 2131361869;
			
			// aapt resource value: 0x7F0A004E
			public const int design_fab_stroke_top_inner_color = 2131361870;
			
			// aapt resource value: 0x7F0A004F
			public const int design_fab_stroke_top_outer_color = 2131361871;
			
			// aapt resource value: 0x7F0A0050
			public const int design_snackbar_background_color = 2131361872;
			
			// aapt resource value: 0x7F0A0095
			public const int design_tint_password_toggle = 2131361941;
			
			// aapt resource value: 0x7F0A001E
			public const int dim_foreground_disabled_material_dark = 2131361822;
			
			// aapt resource value: 0x7F0A001F
			public const int dim_foreground_disabled_material_light = 2131361823;
			
			// aapt resource value: 0x7F0A0020
			public const int dim_foreground_material_dark = 2131361824;
			
			// aapt resource value: 0x7F0A0021
			public const int dim_foreground_material_light = 2131361825;
			
			// aapt resource value: 0x7F0A0022
			public const int error_color_material = 2131361826;
			
			// aapt resource value: 0x7F0A0023
			public const int foreground_material_dark = 2131361827;
			
			// aapt resource value: 0x7F0A0024
			public const int foreground_material_light = 2131361828;
			
			// aapt resource value: 0x7F0A0025
			public const int highlighted_text_material_dark = 2131361829;
			
			// aapt resource value: 0x7F0A0026
			public const int highlighted_text_material_light = 2131361830;
			
			// aapt resource value: 0x7F0A0027
			public const int material_blue_grey_800 = 2131361831;
			
			// aapt resource value: 0x7F0A0028
			public const int material_blue_grey_900 = 2131361832;
			
			// aapt resource value: 0x7F0A0029
			public const int material_blue_grey_950 = 2131361833;
			
			// aapt resource value: 0x7F0A002A
			public const int material_deep_teal_200 = 2131361834;
			
			// aapt resource value: 0x7F0A002B
			public const int material_deep_teal_500 = 2131361835;
			
			// aapt resource value: 0x7F0A002C
			public const int material_grey_100 = 2131361836;
			
			// aapt resource value: 0x7F0A002D
			public const int material_grey_300 = 2131361837;
			
			// aapt resource value: 0x7F0A002E
			public const int material_grey_50 = 2131361838;
			
			// aapt resource value: 0x7F0A002F
			public const int material_grey_600 = 2131361839;
			
			// aapt resource value: 0x7F0A0030
			public const int material_grey_800 = 2131361840;
			
			// aapt resource value: 0x7F0A0031
			public const int material_grey_850 = 2131361841;
			
			// aapt resource value: 0x7F0A0032
			public const int material_grey_900 = 2131361842;
			
			// aapt resource value: 0x7F0A0051
			public const int notification_action_color_filter = 2131361873;
			
			// aapt resource value: 0x7F0A0052
			public const int notification_icon_bg_color = 2131361874;
			
			// aapt resource value: 0x7F0A0047
			public const int notification_material_background_media_default_color = 2131361863;
			
			// aapt resource value: 0x7F0A0053
			public const int primary_color = 2131361875;
			
			// aapt resource value: 0x7F0A0033
			public const int primary_dark_material_dark = 2131361843;
			
			// aapt resource value: 0x7F0A0034
			public const int primary_dark_material_light = 2131361844;
			
			// aapt resource value: 0x7F0A0035
			public const int primary_material_dark = 2131361845;
			
			// aapt resource value: 0x7F0A0036
			public const int primary_material_light = 2131361846;
			
			// aapt resource value: 0x7F0A0037
			public const int primary_text_default_material_dark = 2131361847;
			
			// aapt resource value: 0x7F0A0038
			public const int primary_text_default_material_light = 2131361848;
			
			// aapt resource value: 0x7F0A0039
			public const int primary_text_disabled_material_dark = 2131361849;
			
			// aapt resource value: 0x7F0A003A
			public const int primary_text_disabled_material_light = 2131361850;
			
			// aapt resource value: 0x7F0A003B
			public const int ripple_material_dark = 2131361851;
			
			// aapt resource value: 0x7F0A003C
			public const int ripple_material_light = 2131361852;
			
			// aapt resource value: 0x7F0A003D
			public const int secondary_text_default_material_dark = 2131361853;
			
			// aapt resource value: 0x7F0A003E
			public const int secondary_text_default_material_light = 2131361854;
			
			// aapt resource value: 0x7F0A003F
			public const int secondary_text_disabled_material_dark = 2131361855;
			
			// aapt resource value: 0x7F0A0040
			public const int secondary_text_disabled_material_light = 2131361856;
			
			// aapt resource value: 0x7F0A0041
			public const int switch_thumb_disabled_material_dark = 2131361857;
			
			// aapt resource value: 0x7F0A0042
			public const int switch_thumb_disabled_material_light = 2131361858;
			
			// aapt resource value: 0x7F0A0096
			public const int switch_thumb_material_dark = 2131361942;
			
			// aapt resource value: 0x7F0A0097
			public const int switch_thumb_material_light = 2131361943;
			
			// aapt resource value: 0x7F0A0043
			public const int switch_thumb_normal_material_dark = 2131361859;
			
			// aapt resource value: 0x7F0A0044
			public const int switch_thumb_normal_material_light = 2131361860;
			
			// aapt resource value: 0x7F0A0045
			public const int tooltip_background_dark = 2131361861;
			
			// aapt resource value: 0x7F0A0046
			public const int tooltip_background_light = 2131361862;
			
			// aapt resource value: 0x7F0A0098
			public const int disabled_grey = 2131361944;
			
			// aapt resource value: 0x7F0A0099
			public const int taltarex_blue = 2131361945;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public class Dimension {
			
			// aapt resource value: 0x7F0B001B
			public const int abc_action_bar_content_inset_material = 2131427355;
			
			// aapt resource value: 0x7F0B001C
			public const int abc_action_bar_content_inset_with_nav = 2131427356;
			
			// aapt resource value: 0x7F0B0010
			public const int abc_action_bar_default_height_material = 2131427344;
			
			// aapt resource value: 0x7F0B001D
			public const int abc_action_bar_default_padding_end_material = 2131427357;
			
			// aapt resource value: 0x7F0B001E
			public const int abc_action_bar_default_padding_start_material = 2131427358;
			
			// aapt resource value: 0x7F0B0020
			public const int abc_action_bar_elevation_material = 2131427360;

			// aapt resource value: 0x7F0B0021
			public const int abc_action_bar_icon_vertical_padding_material = 2131427361;
			
			// aapt resource value: 0x7F0B0022
			public const int abc_action_bar_overflow_padding_end_material = 2131427362;
			
			// aapt resource value: 0x7F0B0023
			public const int abc_action_bar_overflow_padding_start_material = 2131427363;
			
			// aapt resource value: 0x7F0B0011
			public const int abc_action_bar_progress_bar_size = 2131427345;
			
			// aapt resource value: 0x7F0B0024
			public const int abc_action_bar_stacked_max_height = 2131427364;
			
			// aapt resource value: 0x7F0B0025
			public const int abc_action_bar_stacked_tab_max_width = 2131427365;
			
			// aapt resource value: 0x7F0B0026
			public const int abc_action_bar_subtitle_bottom_margin_material = 2131427366;
			
			// aapt resource value: 0x7F0B0027
			public const int abc_action_bar_subtitle_top_margin_material = 2131427367;

			// aapt resource value: 0x7F0B0028
			public const int abc_action_button_min_height_material = 2131427368;
			
			// aapt resource value: 0x7F0B0029
			public const int abc_action_button_min_width_material = 2131427369;
			
			// aapt resource value: 0x7F0B002A
			public const int abc_action_button_min_width_overflow_material = 2131427370;
			
			// aapt resource value: 0x7F0B000F
			public const int abc_alert_dialog_button_bar_height = 2131427343;
			
			// aapt resource value: 0x7F0B002B
			public const int abc_button_inset_horizontal_material = 2131427371;
			
			// aapt resource value: 0x7F0B002C
			public const int abc_button_inset_vertical_material = 2131427372;
			
			// aapt resource value: 0x7F0B002D
			public const int abc_button_padding_horizontal_material = 2131427373;
			
			// aapt resource value: 0x7F0B002E
			public const int abc_button_padding_vertical_material = 2131427374;
			
			// aapt resource value: 0x7F0B002F
			public const int abc_cascading_menus_min_smallest_width = 2131427375;
			
			// aapt resource value: 0x7F0B0014
			public const int abc_config_prefDialogWidth = 2131427348;
			
			// aapt resource value: 0x7F0B0030
			public const int abc_control_corner_material = 2131427376;
			
			// aapt resource value: 0x7F0B0031
			public const int abc_control_inset_material = 2131427377;
			
			// aapt resource value: 0x7F0B0032
			public const int abc_control_padding_material = 2131427378;
			
			// aapt resource value: 0x7F0B0015
			public const int abc_dialog_fixed_height_major = 2131427349;
			
			// aapt resource value: 0x7F0B0016
			public const int abc_dialog_fixed_height_minor = 2131427350;
			
			// aapt resource value: 0x7F0B0017
			public const int abc_dialog_fixed_width_major = 2131427351;
			
			// aapt resource value: 0x7F0B0018
			public const int abc_dialog_fixed_width_minor = 2131427352;
			
			// aapt resource value: 0x7F0B0033
			public const int abc_dialog_list_padding_bottom_no_buttons = 2131427379;
			
			// aapt resource value: 0x7F0B0034
			public const int abc_dialog_list_padding_top_no_title = 2131427380;
			
			// aapt resource value: 0x7F0B0019
			public const int abc_dialog_min_width_major = 2131427353;
			
			// aapt resource value: 0x7F0B001A
			public const int abc_dialog_min_width_minor = 2131427354;

			// aapt resource value: 0x7F0B0035
			public const int abc_dialog_padding_material = 2131427381;
			
			// aapt resource value: 0x7F0B0036
			public const int abc_dialog_padding_top_material = 2131427382;
			
			// aapt resource value: 0x7F0B0037
			public const int abc_dialog_title_divider_material = 2131427383;
			
			// aapt resource value: 0x7F0B0038
			public const int abc_disabled_alpha_material_dark = 2131427384;
			
			// aapt resource value: 0x7F0B0039
			public const int abc_disabled_alpha_material_light = 2131427385;
			
			// aapt resource value: 0x7F0B003A
			public const int abc_dropdownitem_icon_width = 2131427386;
			
			// aapt resource value: 0x7F0B003B
			public const int abc_dropdownitem_text_padding_left = 2131427387;
			
			// aapt resource value: 0x7F0B003C
			public const int abc_dropdownitem_text_padding_right = 2131427388;
			
			// aapt resource value: 0x7F0B003D
			public const int abc_edit_text_inset_bottom_material = 2131427389;
			
			// aapt resource value: 0x7F0B003E
			public const int abc_edit_text_inset_horizontal_material = 2131427390;
			
			// aapt resource value: 0x7F0B003F
			public const int abc_edit_text_inset_top_material = 2131427391;
			
			// aapt resource value: 0x7F0B0040
			public const int abc_floating_window_z = 2131427392;
			
			// aapt resource value: 0x7F0B0041
			public const int abc_list_item_padding_horizontal_material = 2131427393;
			
			// aapt resource value: 0x7F0B0042
			public const int abc_panel_menu_list_width = 2131427394;
			
			// aapt resource value: 0x7F0B0043
			public const int abc_progress_bar_height_material = 2131427395;
			
			// aapt resource value: 0x7F0B0044
			public const int abc_search_view_preferred_height = 2131427396;
			
			// aapt resource value: 0x7F0B0045
			public const int abc_search_view_preferred_width = 2131427397;
			
			// aapt resource value: 0x7F0B0046
			public const int abc_seekbar_track_background_height_material = 2131427398;
			
			// aapt resource value: 0x7F0B0047
			public const int abc_seekbar_track_progress_height_material = 2131427399;
			
			// aapt resource value: 0x7F0B0048
			public const int abc_select_dialog_padding_start_material = 2131427400;
			
			// aapt resource value: 0x7F0B001F
			public const int abc_switch_padding = 2131427359;
			
			// aapt resource value: 0x7F0B0049
			public const int abc_text_size_body_1_material = 2131427401;
			
			// aapt resource value: 0x7F0B004A
			public const int abc_text_size_body_2_material = 2131427402;
			
			// aapt resource value: 0x7F0B004B
			public const int abc_text_size_button_material = 2131427403;
			
			// aapt resource value: 0x7F0B004C
			public const int abc_text_size_caption_material = 2131427404;
			
			// aapt resource value: 0x7F0B004D
			public const int abc_text_size_display_1_material = 2131427405;
			
			// aapt resource value: 0x7F0B004E
			public const int abc_text_size_display_2_material = 2131427406;
			
			// aapt resource value: 0x7F0B004F
			public const int abc_text_size_display_3_material = 2131427407;
			
			// aapt resource value: 0x7F0B0050
			public const int abc_text_size_display_4_material = 2131427408;
			
			// aapt resource value: 0x7F0B0051
			public const int abc_text_size_headline_material = 2131427409;
			
			// aapt resource value: 0x7F0B0052
			public const int abc_text_size_large_material = 2131427410;
			
			// aapt resource value: 0x7F0B0053
			public const int abc_text_size_medium_material = 2131427411;
			
			// aapt resource value: 0x7F0B0054
			public const int abc_text_size_menu_header_material = 2131427412;
			
			// aapt resource value: 0x7F0B0055
			public const int abc_text_size_menu_material = 2131427413;
			
			// aapt resource value: 0x7F0B0056
			public const int abc_text_size_small_material = 2131427414;
			
			// aapt resource value: 0x7F0B0057
			public const int abc_text_size_subhead_material = 2131427415;
			
			// aapt resource value: 0x7F0B0012
			public const int abc_text_size_subtitle_material_toolbar = 2131427346;
			
			// aapt resource value: 0x7F0B0058
			public const int abc_text_size_title_material = 2131427416;
			
			// aapt resource value: 0x7F0B0013
			public const int abc_text_size_title_material_toolbar = 2131427347;
			
			// aapt resource value: 0x7F0B00A4
			public const int btn_Size = 2131427492;
			
			// aapt resource value: 0x7F0B000C
			public const int cardview_compat_inset_shadow = 2131427340;
			
			// aapt resource value: 0x7F0B000D
			public const int cardview_default_elevation = 2131427341;
			
			// aapt resource value: 0x7F0B000E
			public const int cardview_default_radius = 2131427342;
			
			// aapt resource value: 0x7F0B0094
			public const int compat_button_inset_horizontal_material = 2131427476;
			
			// aapt resource value: 0x7F0B0095
			public const int compat_button_inset_vertical_material = 2131427477;
			
			// aapt resource value: 0x7F0B0096
			public const int compat_button_padding_horizontal_material = 2131427478;
			
			// aapt resource value: 0x7F0B0097
			public const int compat_button_padding_vertical_material = 2131427479;
			
			// aapt resource value: 0x7F0B0098
			public const int compat_control_corner_material = 2131427480;
			
			// aapt resource value: 0x7F0B00A7
			public const int conc_circle = 2131427495;
			
			// aapt resource value: 0x7F0B0072
			public const int design_appbar_elevation = 2131427442;
			
			// aapt resource value: 0x7F0B0073
			public const int design_bottom_navigation_active_item_max_width = 2131427443;
			
			// aapt resource value: 0x7F0B0074
			public const int design_bottom_navigation_active_text_size = 2131427444;
			
			// aapt resource value: 0x7F0B0075
			public const int design_bottom_navigation_elevation = 2131427445;
			
			// aapt resource value: 0x7F0B0076
			public const int design_bottom_navigation_height = 2131427446;
			
			// aapt resource value: 0x7F0B0077
			public const int design_bottom_navigation_item_max_width = 2131427447;
			
			// aapt resource value: 0x7F0B0078
			public const int design_bottom_navigation_item_min_width = 2131427448;
			
			// aapt resource value: 0x7F0B0079
			public const int design_bottom_navigation_margin = 2131427449;
			
			// aapt resource value: 0x7F0B007A
			public const int design_bottom_navigation_shadow_height = 2131427450;
			
			// aapt resource value: 0x7F0B007B
			public const int design_bottom_navigation_text_size = 2131427451;
			
			// aapt resource value: 0x7F0B007C
			public const int design_bottom_sheet_modal_elevation = 2131427452;

			// aapt resource value: 0x7F0B007D
			public const int design_bottom_sheet_peek_height_min = 2131427453;
			
			// aapt resource value: 0x7F0B007E
			public const int design_fab_border_width = 2131427454;
			
			// aapt resource value: 0x7F0B007F
			public const int design_fab_elevation = 2131427455;
			
			// aapt resource value: 0x7F0B0080
			public const int design_fab_image_size = 2131427456;
			
			// aapt resource value: 0x7F0B0081
			public const int design_fab_size_mini = 2131427457;
			
			// aapt resource value: 0x7F0B0082
			public const int design_fab_size_normal = 2131427458;
			
			// aapt resource value: 0x7F0B0083
			public const int design_fab_translation_z_pressed = 2131427459;
			
			// aapt resource value: 0x7F0B0084
			public const int design_navigation_elevation = 2131427460;
			
			// aapt resource value: 0x7F0B0085
			public const int design_navigation_icon_padding = 2131427461;
			
			// aapt resource value: 0x7F0B0086
			public const int design_navigation_icon_size = 2131427462;
			
			// aapt resource value: 0x7F0B006A
			public const int design_navigation_max_width = 2131427434;
			
			// aapt resource value: 0x7F0B0087
			public const int design_navigation_padding_bottom = 2131427463;
			
			// aapt resource value: 0x7F0B0088
			public const int design_navigation_separator_vertical_padding = 2131427464;
			
			// aapt resource value: 0x7F0B006B
			public const int design_snackbar_action_inline_max_width = 2131427435;
			
			// aapt resource value: 0x7F0B006C
			public const int design_snackbar_background_corner_radius = 2131427436;
			
			// aapt resource value: 0x7F0B0089
			public const int design_snackbar_elevation = 2131427465;
			
			// aapt resource value: 0x7F0B006D
			public const int design_snackbar_extra_spacing_horizontal = 2131427437;
			
			// aapt resource value: 0x7F0B006E
			public const int design_snackbar_max_width = 2131427438;
			
			// aapt resource value: 0x7F0B006F
			public const int design_snackbar_min_width = 2131427439;
			
			// aapt resource value: 0x7F0B008A
			public const int design_snackbar_padding_horizontal = 2131427466;
			
			// aapt resource value: 0x7F0B008B
			public const int design_snackbar_padding_vertical = 2131427467;
			
			// aapt resource value: 0x7F0B0070
			public const int design_snackbar_padding_vertical_2lines = 2131427440;
			
			// aapt resource value: 0x7F0B008C
			public const int design_snackbar_text_size = 2131427468;
			
			// aapt resource value: 0x7F0B008D
			public const int design_tab_max_width = 2131427469;
			
			// aapt resource value: 0x7F0B0071
			public const int design_tab_scrollable_min_width = 2131427441;
			
			// aapt resource value: 0x7F0B008E
			public const int design_tab_text_size = 2131427470;
			
			// aapt resource value: 0x7F0B008F
			public const int design_tab_text_size_2line = 2131427471;
			
			// aapt resource value: 0x7F0B0059
			public const int disabled_alpha_material_dark = 2131427417;
			
			// aapt resource value: 0x7F0B005A
			public const int disabled_alpha_material_light = 2131427418;
			
			// aapt resource value: 0x7F0B00A8
			public const int dot_space = 2131427496;
			
			// aapt resource value: 0x7F0B0000
			public const int fastscroll_default_thickness = 2131427328;
			
			// aapt resource value: 0x7F0B0001
			public const int fastscroll_margin = 2131427329;
			
			// aapt resource value: 0x7F0B0002
			public const int fastscroll_minimum_range = 2131427330;
			
			// aapt resource value: 0x7F0B005B
			public const int highlight_alpha_material_colored = 2131427419;
			
			// aapt resource value: 0x7F0B005C
			public const int highlight_alpha_material_dark = 2131427420;
			
			// aapt resource value: 0x7F0B005D
			public const int highlight_alpha_material_light = 2131427421;
			
			// aapt resource value: 0x7F0B005E
			public const int hint_alpha_material_dark = 2131427422;
			
			// aapt resource value: 0x7F0B005F
			public const int hint_alpha_material_light = 2131427423;
			
			// aapt resource value: 0x7F0B0060
			public const int hint_pressed_alpha_material_dark = 2131427424;
			
			// aapt resource value: 0x7F0B0061
			public const int hint_pressed_alpha_material_light = 2131427425;
			
			// aapt resource value: 0x7F0B00A6
			public const int inner_circle = 2131427494;
	
			// aapt resource value: 0x7F0B0003
			public const int item_touch_helper_max_drag_scroll_per_frame = 2131427331;
			
			// aapt resource value: 0x7F0B0004
			public const int item_touch_helper_swipe_escape_max_velocity = 2131427332;
			
			// aapt resource value: 0x7F0B0005
			public const int item_touch_helper_swipe_escape_velocity = 2131427333;
			
			// aapt resource value: 0x7F0B0006
			public const int mr_controller_volume_group_list_item_height = 2131427334;
			
			// aapt resource value: 0x7F0B0007
			public const int mr_controller_volume_group_list_item_icon_size = 2131427335;
			
			// aapt resource value: 0x7F0B0008
			public const int mr_controller_volume_group_list_max_height = 2131427336;
			
			// aapt resource value: 0x7F0B000B
			public const int mr_controller_volume_group_list_padding_top = 2131427339;
			
			// aapt resource value: 0x7F0B0009
			public const int mr_dialog_fixed_width_major = 2131427337;
			
			// aapt resource value: 0x7F0B000A
			public const int mr_dialog_fixed_width_minor = 2131427338;
			
			// aapt resource value: 0x7F0B0099
			public const int notification_action_icon_size = 2131427481;
			
			// aapt resource value: 0x7F0B009A
			public const int notification_action_text_size = 2131427482;
			
			// aapt resource value: 0x7F0B009B
			public const int notification_big_circle_margin = 2131427483;
			
			// aapt resource value: 0x7F0B0091
			public const int notification_content_margin_start = 2131427473;
			
			// aapt resource value: 0x7F0B009C
			public const int notification_large_icon_height = 2131427484;
			
			// aapt resource value: 0x7F0B009D
			public const int notification_large_icon_width = 2131427485;
			
			// aapt resource value: 0x7F0B0092
			public const int notification_main_column_padding_top = 2131427474;
			
			// aapt resource value: 0x7F0B0093
			public const int notification_media_narrow_margin = 2131427475;
			
			// aapt resource value: 0x7F0B009E
			public const int notification_right_icon_size = 2131427486;
			
			// aapt resource value: 0x7F0B0090
			public const int notification_right_side_padding_top = 2131427472;
			
			// aapt resource value: 0x7F0B009F
			public const int notification_small_icon_background_padding = 2131427487;
			
			// aapt resource value: 0x7F0B00A0
			public const int notification_small_icon_size_as_large = 2131427488;
			
			// aapt resource value: 0x7F0B00A1
			public const int notification_subtext_size = 2131427489;
			
			// aapt resource value: 0x7F0B00A2
			public const int notification_top_pad = 2131427490;

			// aapt resource value: 0x7F0B00A3
			public const int notification_top_pad_large_text = 2131427491;
			
			// aapt resource value: 0x7F0B00A5
			public const int outerCircle = 2131427493;
			
			// aapt resource value: 0x7F0B00AB
			public const int pading_bottom = 2131427499;
			
			// aapt resource value: 0x7F0B00AA
			public const int pading_top = 2131427498;
			
			// aapt resource value: 0x7F0B00A9
			public const int thumb_padding = 2131427497;
			
			// aapt resource value: 0x7F0B0062
			public const int tooltip_corner_radius = 2131427426;
			
			// aapt resource value: 0x7F0B0063
			public const int tooltip_horizontal_padding = 2131427427;
			
			// aapt resource value: 0x7F0B0064
			public const int tooltip_margin = 2131427428;
			
			// aapt resource value: 0x7F0B0065
			public const int tooltip_precise_anchor_extra_offset = 2131427429;
			
			// aapt resource value: 0x7F0B0066
			public const int tooltip_precise_anchor_threshold = 2131427430;
			
			// aapt resource value: 0x7F0B0067
			public const int tooltip_vertical_padding = 2131427431;
			
			// aapt resource value: 0x7F0B0068
			public const int tooltip_y_offset_non_touch = 2131427432;
			
			// aapt resource value: 0x7F0B0069
			public const int tooltip_y_offset_touch = 2131427433;
			
			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension()
			{
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7F0D0000
			public const int AccelerometerLogo = 2131558400;
			
			// aapt resource value: 0x7F0D0001
			public const int Icon = 2131558401;
			
			// aapt resource value: 0x7F0D0002
			public const int LogoGyroscope = 2131558402;
			
			// aapt resource value: 0x7F0D0003
			public const int RoundedCorner_ListView_ParentRow = 2131558403;
			
			// aapt resource value: 0x7F0D0004
			public const int SensorToDragSelected = 2131558404;
			
			// aapt resource value: 0x7F0D0005
			public const int androidrobot = 2131558405;
			
			// aapt resource value: 0x7F0D0006
			public const int bat_00 = 2131558406;
			
			// aapt resource value: 0x7F0D0007
			public const int bat_10 = 2131558407;
			
			// aapt resource value: 0x7F0D0008
			public const int bat_100 = 2131558408;
			
			// aapt resource value: 0x7F0D0009
			public const int bat_25 = 2131558409;
			
			// aapt resource value: 0x7F0D000A
			public const int bat_50 = 2131558410;
			
			// aapt resource value: 0x7F0D000B
			public const int battery_indicator_100 = 2131558411;
			
			// aapt resource value: 0x7F0D000C
			public const int battery_indicator_20 = 2131558412;
			
			// aapt resource value: 0x7F0D000D
			public const int battery_indicator_40 = 2131558413;
			
			// aapt resource value: 0x7F0D000E
			public const int battery_indicator_60 = 2131558414;
			
			// aapt resource value: 0x7F0D000F
			public const int battery_indicator_80 = 2131558415;
			
			// aapt resource value: 0x7F0D0010
			public const int body_back = 2131558416;
			
			// aapt resource value: 0x7F0D0011
			public const int body_front = 2131558417;
			
			// aapt resource value: 0x7F0D0012
			public const int btn_pause = 2131558418;
			
			// aapt resource value: 0x7F0D0013
			public const int btn_play = 2131558419;
			
			// aapt resource value: 0x7F0D0014
			public const int cancel = 2131558420;
			
			// aapt resource value: 0x7F0D0015
			public const int down_arrow = 2131558421;
			
			// aapt resource value: 0x7F0D0016
			public const int dragarrow = 2131558422;
			
			// aapt resource value: 0x7F0D0017
			public const int dragarrow_idle = 2131558423;
			
			// aapt resource value: 0x7F0D0018
			public const int dragarrow_select = 2131558424;
			
			// aapt resource value: 0x7F0D0019
			public const int favorite = 2131558425;
			
			// aapt resource value: 0x7F0D001A
			public const int favoriteout = 2131558426;
			
			// aapt resource value: 0x7F0D001B
			public const int gradient_circle = 2131558427;
			
			// aapt resource value: 0x7F0D001C
			public const int icon_sensor_avanti = 2131558428;
			
			// aapt resource value: 0x7F0D001D
			public const int icon_sensor_avanti_1 = 2131558429;
			
			// aapt resource value: 0x7F0D001E
			public const int icon_sensor_avanti_2 = 2131558430;
			
			// aapt resource value: 0x7F0D001F
			public const int icon_sensor_avanti_3 = 2131558431;
			
			// aapt resource value: 0x7F0D0020
			public const int icon_sensor_avanti_4 = 2131558432;
			
			// aapt resource value: 0x7F0D0021
			public const int icon_sensor_avanti_5 = 2131558433;
			
			// aapt resource value: 0x7F0D0022
			public const int icon_sensor_avanti_6 = 2131558434;
			
			// aapt resource value: 0x7F0D0023
			public const int icon_sensor_avanti_7 = 2131558435;
			
			// aapt resource value: 0x7F0D0024
			public const int icon_sensor_avanti_8 = 2131558436;
			
			// aapt resource value: 0x7F0D0025
			public const int layout_taltarexBt_settings_info_icon = 2131558437;
			
			// aapt resource value: 0x7F0D0026
			public const int location_on = 2131558438;
			
			// aapt resource value: 0x7F0D0027
			public const int logo_EMG = 2131558439;
			
			// aapt resource value: 0x7F0D0028
			public const int muscles_male_anterior = 2131558440;
			
			// aapt resource value: 0x7F0D0029
			public const int muscles_male_anterior_mask = 2131558441;
			
			// aapt resource value: 0x7F0D002A
			public const int muscles_male_posterior = 2131558442;
			
			// aapt resource value: 0x7F0D002B
			public const int muscles_male_posterior_mask = 2131558443;
			
			// aapt resource value: 0x7F0D002C
			public const int plotmodel_selected_background = 2131558444;
			
			// aapt resource value: 0x7F0D002D
			public const int rainbow = 2131558445;
			
			// aapt resource value: 0x7F0D002E
			public const int seekbar_progressbar = 2131558446;
			
			// aapt resource value: 0x7F0D002F
			public const int seekbar_thumb = 2131558447;
			
			// aapt resource value: 0x7F0D0030
			public const int taltarex_check_btn_ic_no = 2131558448;
			
			// aapt resource value: 0x7F0D0031
			public const int taltarex_check_btn_ic_yes = 2131558449;
			
			// aapt resource value: 0x7F0D0032
			public const int theherosensor = 2131558450;
			
			// aapt resource value: 0x7F0D0033
			public const int white_cross = 2131558451;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
	}
}
#pragma warning restore 1591
