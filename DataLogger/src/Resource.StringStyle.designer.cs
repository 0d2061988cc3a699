#pragma warning disable 1591

namespace DataLogger {
	
	
	public partial class Resource {
		
		public class String {
			
			// aapt resource value: 0x7f09004e
			public const int ApplicationName = 2131296334;
			
			// aapt resource value: 0x7f09009d
			public const int Arm_sensor = 2131296413;
			
			// aapt resource value: 0x7f0900a9
			public const int Average_EMG_Value = 2131296425;
			
			// aapt resource value: 0x7f0900a7
			public const int Average_Value = 2131296423;
			
			// aapt resource value: 0x7f0900a3
			public const int Bandwidth = 2131296419;
			
			// aapt resource value: 0x7f09005d
			public const int Bluetooth_unsupported = 2131296349;
			
			// aapt resource value: 0x7f09006e
			public const int Cancel = 2131296366;
			
			// aapt resource value: 0x7f09006d
			public const int Create = 2131296365;
			
			// aapt resource value: 0x7f090080
			public const int Data_logging = 2131296384;
			
			// aapt resource value: 0x7f09006a
			public const int Delete = 2131296362;
			
			// aapt resource value: 0x7f0900b1
			public const int Disabled = 2131296433;
			
			// aapt resource value: 0x7f09006f
			public const int Discard = 2131296367;
			
			// aapt resource value: 0x7f090070
			public const int Dismiss = 2131296368;
			
			// aapt resource value: 0x7f090059
			public const int EW4_Axis_Background_Grey = 2131296345;
			
			// aapt resource value: 0x7f09005e
			public const int Enable_ble = 2131296350;
			
			// aapt resource value: 0x7f0900b2
			public const int Enabled = 2131296434;
			
			// aapt resource value: 0x7f09009c
			public const int Enter_name_here = 2131296412;
			
			// aapt resource value: 0x7f09008b
			public const int Export = 2131296395;
			
			// aapt resource value: 0x7f090088
			public const int Favorite = 2131296392;
			
			// aapt resource value: 0x7f090082
			public const int File_browser = 2131296386;
			
			// aapt resource value: 0x7f09008e
			public const int File_empty = 2131296398;
			
			// aapt resource value: 0x7f090095
			public const int File_rename_failed = 2131296405;
			
			// aapt resource value: 0x7f090097
			public const int File_rename_success = 2131296407;
			
			// aapt resource value: 0x7f0900e2
			public const int FirmwareVersion = 2131296482;
			
			// aapt resource value: 0x7f09009a
			public const int HeartRateSensorPage = 2131296410;
			
			// aapt resource value: 0x7f09004d
			public const int Hello = 2131296333;
			
			// aapt resource value: 0x7f09007f
			public const int Home = 2131296383;
			
			// aapt resource value: 0x7f090063
			public const int IMU_Mode_Missing = 2131296355;
			
			// aapt resource value: 0x7f090099
			public const int Invalidname = 2131296409;
			
			// aapt resource value: 0x7f0900c1
			public const int Language = 2131296449;
			
			// aapt resource value: 0x7f0900b6
			public const int MVCButton_HelpDialogBox_title = 2131296438;
			
			// aapt resource value: 0x7f0900b7
			public const int MVC_Finish = 2131296439;
			
			// aapt resource value: 0x7f0900de
			public const int ManuName = 2131296478;
			
			// aapt resource value: 0x7f09009e
			public const int Mode = 2131296414;
			
			// aapt resource value: 0x7f0900df
			public const int ModelName = 2131296479;
			
			// aapt resource value: 0x7f090098
			public const int Newfolder = 2131296408;
			
			// aapt resource value: 0x7f090060
			public const int No_sensor_connected = 2131296352;
			
			// aapt resource value: 0x7f0900e8
			public const int Pair = 2131296488;
			
			// aapt resource value: 0x7f0900a8
			public const int Peak_EMG_Value = 2131296424;
			
			// aapt resource value: 0x7f0900a6
			public const int Peak_Value = 2131296422;
			
			// aapt resource value: 0x7f0900e4
			public const int PowerOnCount = 2131296484;
			
			// aapt resource value: 0x7f0900e5
			public const int PowerOnTimeSeconds = 2131296485;
			
			// aapt resource value: 0x7f090075
			public const int Press_again = 2131296373;
			
			// aapt resource value: 0x7f090062
			public const int RMS_Mode_Missing = 2131296354;
			
			// aapt resource value: 0x7f09008a
			public const int Rename = 2131296394;
			
			// aapt resource value: 0x7f0900b9
			public const int SQCButton_HelpDialogBox_title = 2131296441;
			
			// aapt resource value: 0x7f09006c
			public const int Save = 2131296364;
			
			// aapt resource value: 0x7f0900e9
			public const int Scan = 2131296489;
			
			// aapt resource value: 0x7f0900a5
			public const int Sensor = 2131296421;
			
			// aapt resource value: 0x7f0900e1
			public const int SensorType = 2131296481;
			
			// aapt resource value: 0x7f0900dd
			public const int Sensor_Info = 2131296477;
			
			// aapt resource value: 0x7f090064
			public const int Sensor_List = 2131296356;
			
			// aapt resource value: 0x7f090081
			public const int Sensor_list = 2131296385;
			
			// aapt resource value: 0x7f09009b
			public const int Sensor_name = 2131296411;
			
			// aapt resource value: 0x7f0900a4
			public const int Sensorsettings = 2131296420;
			
			// aapt resource value: 0x7f0900e0
			public const int SerialNumber = 2131296480;
			
			// aapt resource value: 0x7f090094
			public const int Session_rename_failed = 2131296404;
			
			// aapt resource value: 0x7f090096
			public const int Session_rename_success = 2131296406;
			
			// aapt resource value: 0x7f09008c
			public const int Sessions = 2131296396;
			
			// aapt resource value: 0x7f090083
			public const int Settings = 2131296387;
			
			// aapt resource value: 0x7f09005a
			public const int Source = 2131296346;
			
			// aapt resource value: 0x7f090065
			public const int Start = 2131296357;
			
			// aapt resource value: 0x7f090066
			public const int Stop = 2131296358;
			
			// aapt resource value: 0x7f090067
			public const int Stop_task = 2131296359;
			
			// aapt resource value: 0x7f09006b
			public const int Submit = 2131296363;
			
			// aapt resource value: 0x7f0900e3
			public const int Vbatt = 2131296483;
			
			// aapt resource value: 0x7f090089
			public const int View = 2131296393;
			
			// aapt resource value: 0x7f090026
			public const int abc_action_bar_home_description = 2131296294;
			
			// aapt resource value: 0x7f090027
			public const int abc_action_bar_up_description = 2131296295;
			
			// aapt resource value: 0x7f090028
			public const int abc_action_menu_overflow_description = 2131296296;
			
			// aapt resource value: 0x7f090029
			public const int abc_action_mode_done = 2131296297;
			
			// aapt resource value: 0x7f09002a
			public const int abc_activity_chooser_view_see_all = 2131296298;
			
			// aapt resource value: 0x7f09002b
			public const int abc_activitychooserview_choose_application = 2131296299;
			
			// aapt resource value: 0x7f09002c
			public const int abc_capital_off = 2131296300;
			
			// aapt resource value: 0x7f09002d
			public const int abc_capital_on = 2131296301;
			
			// aapt resource value: 0x7f090038
			public const int abc_font_family_body_1_material = 2131296312;
			
			// aapt resource value: 0x7f090039
			public const int abc_font_family_body_2_material = 2131296313;
			
			// aapt resource value: 0x7f09003a
			public const int abc_font_family_button_material = 2131296314;
			
			// aapt resource value: 0x7f09003b
			public const int abc_font_family_caption_material = 2131296315;
			
			// aapt resource value: 0x7f09003c
			public const int abc_font_family_display_1_material = 2131296316;
			
			// aapt resource value: 0x7f09003d
			public const int abc_font_family_display_2_material = 2131296317;
			
			// aapt resource value: 0x7f09003e
			public const int abc_font_family_display_3_material = 2131296318;
			
			// aapt resource value: 0x7f09003f
			public const int abc_font_family_display_4_material = 2131296319;
			
			// aapt resource value: 0x7f090040
			public const int abc_font_family_headline_material = 2131296320;
			
			// aapt resource value: 0x7f090041
			public const int abc_font_family_menu_material = 2131296321;
			
			// aapt resource value: 0x7f090042
			public const int abc_font_family_subhead_material = 2131296322;
			
			// aapt resource value: 0x7f090043
			public const int abc_font_family_title_material = 2131296323;
			
			// aapt resource value: 0x7f09002e
			public const int abc_search_hint = 2131296302;
			
			// aapt resource value: 0x7f09002f
			public const int abc_searchview_description_clear = 2131296303;
			
			// aapt resource value: 0x7f090030
			public const int abc_searchview_description_query = 2131296304;
			
			// aapt resource value: 0x7f090031
			public const int abc_searchview_description_search = 2131296305;
			
			// aapt resource value: 0x7f090032
			public const int abc_searchview_description_submit = 2131296306;
			
			// aapt resource value: 0x7f090033
			public const int abc_searchview_description_voice = 2131296307;
			
			// aapt resource value: 0x7f090034
			public const int abc_shareactionprovider_share_with = 2131296308;
			
			// aapt resource value: 0x7f090035
			public const int abc_shareactionprovider_share_with_application = 2131296309;
			
			// aapt resource value: 0x7f090036
			public const int abc_toolbar_collapse_description = 2131296310;
			
			// aapt resource value: 0x7f0900aa
			public const int about = 2131296426;
			
			// aapt resource value: 0x7f0900a0
			public const int acc_range = 2131296416;
			
			// aapt resource value: 0x7f09005b
			public const int app_name = 2131296347;
			
			// aapt resource value: 0x7f090044
			public const int appbar_scrolling_view_behavior = 2131296324;
			
			// aapt resource value: 0x7f090077
			public const int avg_emg = 2131296375;
			
			// aapt resource value: 0x7f0900bb
			public const int baseline_noise = 2131296443;
			
			// aapt resource value: 0x7f090045
			public const int bottom_sheet_behavior = 2131296325;
			
			// aapt resource value: 0x7f0900ad
			public const int cache = 2131296429;
			
			// aapt resource value: 0x7f090046
			public const int character_counter_pattern = 2131296326;
			
			// aapt resource value: 0x7f090086
			public const int check_connection = 2131296390;
			
			// aapt resource value: 0x7f0900ac
			public const int clear_all_data = 2131296428;
			
			// aapt resource value: 0x7f0900ae
			public const int clear_cache = 2131296430;
			
			// aapt resource value: 0x7f0900bd
			public const int clipped = 2131296445;
			
			// aapt resource value: 0x7f090001
			public const int common_google_play_services_enable_button = 2131296257;
			
			// aapt resource value: 0x7f090002
			public const int common_google_play_services_enable_text = 2131296258;
			
			// aapt resource value: 0x7f090003
			public const int common_google_play_services_enable_title = 2131296259;
			
			// aapt resource value: 0x7f090004
			public const int common_google_play_services_install_button = 2131296260;
			
			// aapt resource value: 0x7f090005
			public const int common_google_play_services_install_text = 2131296261;
			
			// aapt resource value: 0x7f090006
			public const int common_google_play_services_install_title = 2131296262;
			
			// aapt resource value: 0x7f090007
			public const int common_google_play_services_notification_ticker = 2131296263;
			
			// aapt resource value: 0x7f090000
			public const int common_google_play_services_unknown_issue = 2131296256;
			
			// aapt resource value: 0x7f090008
			public const int common_google_play_services_unsupported_text = 2131296264;
			
			// aapt resource value: 0x7f090009
			public const int common_google_play_services_update_button = 2131296265;
			
			// aapt resource value: 0x7f09000a
			public const int common_google_play_services_update_text = 2131296266;
			
			// aapt resource value: 0x7f09000b
			public const int common_google_play_services_update_title = 2131296267;
			
			// aapt resource value: 0x7f09000c
			public const int common_google_play_services_updating_text = 2131296268;
			
			// aapt resource value: 0x7f09000d
			public const int common_google_play_services_wear_update_text = 2131296269;
			
			// aapt resource value: 0x7f09000e
			public const int common_open_on_phone = 2131296270;
			
			// aapt resource value: 0x7f09000f
			public const int common_signin_button_text = 2131296271;
			
			// aapt resource value: 0x7f090010
			public const int common_signin_button_text_long = 2131296272;
			
			// aapt resource value: 0x7f090068
			public const int confirm_delete = 2131296360;
			
			// aapt resource value: 0x7f0900ce
			public const int could_not_get_last_location = 2131296462;
			
			// aapt resource value: 0x7f0900af
			public const int current_session = 2131296431;
			
			// aapt resource value: 0x7f0900b5
			public const int current_value = 2131296437;
			
			// aapt resource value: 0x7f0900ab
			public const int data_storage = 2131296427;
			
			// aapt resource value: 0x7f0900b3
			public const int delete_message = 2131296435;
			
			// aapt resource value: 0x7f0900b4
			public const int delete_message2 = 2131296436;
			
			// aapt resource value: 0x7f09008d
			public const int delete_message_file = 2131296397;
			
			// aapt resource value: 0x7f090069
			public const int delete_settings = 2131296361;
			
			// aapt resource value: 0x7f0900bf
			public const int display_graph = 2131296447;
			
			// aapt resource value: 0x7f0900be
			public const int done = 2131296446;
			
			// aapt resource value: 0x7f0900e7
			public const int error_sensorinfo = 2131296487;
			
			// aapt resource value: 0x7f0900d8
			public const int export_to_excel = 2131296472;
			
			// aapt resource value: 0x7f0900ca
			public const int get_last_location_button_text = 2131296458;
			
			// aapt resource value: 0x7f0900cd
			public const int getting_last_location = 2131296461;
			
			// aapt resource value: 0x7f0900a1
			public const int gyro_range = 2131296417;
			
			// aapt resource value: 0x7f090079
			public const int hours = 2131296377;
			
			// aapt resource value: 0x7f0900d9
			public const int invalidFile = 2131296473;
			
			// aapt resource value: 0x7f090087
			public const int invalid_url = 2131296391;
			
			// aapt resource value: 0x7f0900c2
			public const int lang_prompt = 2131296450;
			
			// aapt resource value: 0x7f0900d0
			public const int latitude_string = 2131296464;
			
			// aapt resource value: 0x7f090058
			public const int library_name = 2131296344;
			
			// aapt resource value: 0x7f0900bc
			public const int linescore = 2131296444;
			
			// aapt resource value: 0x7f09007e
			public const int loading_summary = 2131296382;
			
			// aapt resource value: 0x7f0900cf
			public const int location_unavailable = 2131296463;
			
			// aapt resource value: 0x7f0900d4
			public const int location_updates_in_progress = 2131296468;
			
			// aapt resource value: 0x7f0900d1
			public const int longitude_string = 2131296465;
			
			// aapt resource value: 0x7f090085
			public const int maps_failed = 2131296389;
			
			// aapt resource value: 0x7f09007a
			public const int minutes = 2131296378;
			
			// aapt resource value: 0x7f0900d5
			public const int missing_gps_location_provider = 2131296469;
			
			// aapt resource value: 0x7f09009f
			public const int mode_prompt = 2131296415;
			
			// aapt resource value: 0x7f090011
			public const int mr_button_content_description = 2131296273;
			
			// aapt resource value: 0x7f090012
			public const int mr_cast_button_connected = 2131296274;
			
			// aapt resource value: 0x7f090013
			public const int mr_cast_button_connecting = 2131296275;
			
			// aapt resource value: 0x7f090014
			public const int mr_cast_button_disconnected = 2131296276;
			
			// aapt resource value: 0x7f090015
			public const int mr_chooser_searching = 2131296277;
			
			// aapt resource value: 0x7f090016
			public const int mr_chooser_title = 2131296278;
			
			// aapt resource value: 0x7f090017
			public const int mr_controller_album_art = 2131296279;
			
			// aapt resource value: 0x7f090018
			public const int mr_controller_casting_screen = 2131296280;
			
			// aapt resource value: 0x7f090019
			public const int mr_controller_close_description = 2131296281;
			
			// aapt resource value: 0x7f09001a
			public const int mr_controller_collapse_group = 2131296282;
			
			// aapt resource value: 0x7f09001b
			public const int mr_controller_disconnect = 2131296283;
			
			// aapt resource value: 0x7f09001c
			public const int mr_controller_expand_group = 2131296284;
			
			// aapt resource value: 0x7f09001d
			public const int mr_controller_no_info_available = 2131296285;
			
			// aapt resource value: 0x7f09001e
			public const int mr_controller_no_media_selected = 2131296286;
			
			// aapt resource value: 0x7f09001f
			public const int mr_controller_pause = 2131296287;
			
			// aapt resource value: 0x7f090020
			public const int mr_controller_play = 2131296288;
			
			// aapt resource value: 0x7f090021
			public const int mr_controller_stop = 2131296289;
			
			// aapt resource value: 0x7f090022
			public const int mr_controller_stop_casting = 2131296290;
			
			// aapt resource value: 0x7f090023
			public const int mr_controller_volume_slider = 2131296291;
			
			// aapt resource value: 0x7f090024
			public const int mr_system_route_name = 2131296292;
			
			// aapt resource value: 0x7f090025
			public const int mr_user_route_category_name = 2131296293;
			
			// aapt resource value: 0x7f0900b8
			public const int mvc_equals = 2131296440;
			
			// aapt resource value: 0x7f0900dc
			public const int no_application_found = 2131296476;
			
			// aapt resource value: 0x7f090084
			public const int no_internet_connection = 2131296388;
			
			// aapt resource value: 0x7f0900c0
			public const int normalize_emg_graph = 2131296448;
			
			// aapt resource value: 0x7f090071
			public const int notification_text = 2131296369;
			
			// aapt resource value: 0x7f090073
			public const int off = 2131296371;
			
			// aapt resource value: 0x7f0900c9
			public const int ok = 2131296457;
			
			// aapt resource value: 0x7f090072
			public const int on = 2131296370;
			
			// aapt resource value: 0x7f0900b0
			public const int orientation_type = 2131296432;
			
			// aapt resource value: 0x7f09008f
			public const int packaging = 2131296399;
			
			// aapt resource value: 0x7f090047
			public const int password_toggle_content_description = 2131296327;
			
			// aapt resource value: 0x7f090048
			public const int path_password_eye = 2131296328;
			
			// aapt resource value: 0x7f090049
			public const int path_password_eye_mask_strike_through = 2131296329;
			
			// aapt resource value: 0x7f09004a
			public const int path_password_eye_mask_visible = 2131296330;
			
			// aapt resource value: 0x7f09004b
			public const int path_password_strike_through = 2131296331;
			
			// aapt resource value: 0x7f090076
			public const int peak_emg = 2131296374;
			
			// aapt resource value: 0x7f0900d6
			public const int permission_location_rationale = 2131296470;
			
			// aapt resource value: 0x7f0900d7
			public const int permission_not_granted_termininating_app = 2131296471;
			
			// aapt resource value: 0x7f0900d2
			public const int provider_string = 2131296466;
			
			// aapt resource value: 0x7f090050
			public const int q = 2131296336;
			
			// aapt resource value: 0x7f09004f
			public const int quarter = 2131296335;
			
			// aapt resource value: 0x7f0900a2
			public const int range = 2131296418;
			
			// aapt resource value: 0x7f09005c
			public const int refresh_sensors = 2131296348;
			
			// aapt resource value: 0x7f090092
			public const int rename_file = 2131296402;
			
			// aapt resource value: 0x7f090093
			public const int rename_session = 2131296403;
			
			// aapt resource value: 0x7f0900cb
			public const int request_location_button_text = 2131296459;
			
			// aapt resource value: 0x7f0900cc
			public const int request_location_in_progress_button_text = 2131296460;
			
			// aapt resource value: 0x7f0900d3
			public const int requesting_updates_provider_string = 2131296467;
			
			// aapt resource value: 0x7f0900c3
			public const int restart_app = 2131296451;
			
			// aapt resource value: 0x7f0900c7
			public const int restart_timer = 2131296455;
			
			// aapt resource value: 0x7f0900c5
			public const int restart_timestamp_service_button_text = 2131296453;
			
			// aapt resource value: 0x7f090090
			public const int save_as = 2131296400;
			
			// aapt resource value: 0x7f09005f
			public const int scanning_sensors = 2131296351;
			
			// aapt resource value: 0x7f090037
			public const int search_menu_title = 2131296311;
			
			// aapt resource value: 0x7f09007b
			public const int seconds = 2131296379;
			
			// aapt resource value: 0x7f090061
			public const int select_one_sensor = 2131296353;
			
			// aapt resource value: 0x7f09007c
			public const int sensor_connection_lost = 2131296380;
			
			// aapt resource value: 0x7f0900e6
			public const int sensor_id = 2131296486;
			
			// aapt resource value: 0x7f0900c6
			public const int service_started = 2131296454;
			
			// aapt resource value: 0x7f090056
			public const int sfchart_close_label = 2131296342;
			
			// aapt resource value: 0x7f090053
			public const int sfchart_high_label = 2131296339;
			
			// aapt resource value: 0x7f090054
			public const int sfchart_low_label = 2131296340;
			
			// aapt resource value: 0x7f090055
			public const int sfchart_open_label = 2131296341;
			
			// aapt resource value: 0x7f090057
			public const int sfchart_others_label = 2131296343;
			
			// aapt resource value: 0x7f0900db
			public const int show_files = 2131296475;
			
			// aapt resource value: 0x7f0900da
			public const int shpf_extension = 2131296474;
			
			// aapt resource value: 0x7f0900ba
			public const int snr = 2131296442;
			
			// aapt resource value: 0x7f090074
			public const int speed = 2131296372;
			
			// aapt resource value: 0x7f09004c
			public const int status_bar_notification_info_overflow = 2131296332;
			
			// aapt resource value: 0x7f09007d
			public const int stop_recording = 2131296381;
			
			// aapt resource value: 0x7f0900c8
			public const int stop_service = 2131296456;
			
			// aapt resource value: 0x7f0900c4
			public const int stop_timestamp_service_button_text = 2131296452;
			
			// aapt resource value: 0x7f090078
			public const int time_elapsed = 2131296376;
			
			// aapt resource value: 0x7f090091
			public const int upload = 2131296401;
			
			// aapt resource value: 0x7f090052
			public const int w = 2131296338;
			
			// aapt resource value: 0x7f090051
			public const int week = 2131296337;
			
			// aapt resource value: 0x7f0900ea
			public const int APP_SETTING = 2131296490;
			
			// aapt resource value: 0x7f0900eb
			public const int MEAN_RECTIFIED_MV = 2131296491;
			
			// aapt resource value: 0x7f0900ec
			public const int Map_isnt_available = 2131296492;
			
			// aapt resource value: 0x7f0900ed
			public const int NO_GPS_data__no_GPS_data_were_recorded = 2131296493;
			
			// aapt resource value: 0x7f0900ee
			public const int PEAK_RECTIFIED_MV = 2131296494;
			
			// aapt resource value: 0x7f0900ef
			public const int RESTART_TO_APPLY = 2131296495;
			
			// aapt resource value: 0x7f0900f0
			public const int SENSOR = 2131296496;
			
			// aapt resource value: 0x7f0900f1
			public const int SensorSetting = 2131296497;
			
			// aapt resource value: 0x7f0900f2
			public const int TALTAREX_ALERT = 2131296498;
			
			// aapt resource value: 0x7f0900f3
			public const int TALTAREX_CANCEL = 2131296499;
			
			// aapt resource value: 0x7f0900f4
			public const int TALTAREX_CLEAN_CACHE = 2131296500;
			
			// aapt resource value: 0x7f0900f5
			public const int TALTAREX_CLEAN_DATA = 2131296501;
			
			// aapt resource value: 0x7f0900f6
			public const int TALTAREX_CLEAR = 2131296502;
			
			// aapt resource value: 0x7f0900f7
			public const int TALTAREX_EMG = 2131296503;
			
			// aapt resource value: 0x7f0900f8
			public const int TALTAREX_NORMALIZED_EMG = 2131296504;
			
			// aapt resource value: 0x7f0900f9
			public const int TALTAREX_NO_SELECT = 2131296505;
			
			// aapt resource value: 0x7f0900fa
			public const int WE_mast_be_connected_to_the_internet_to_load_the_google_map_that_show_the_map = 2131296506;
			
			// aapt resource value: 0x7f0900fb
			public const int appname = 2131296507;
			
			// aapt resource value: 0x7f0900fc
			public const int bluetooth_disabled = 2131296508;
			
			// aapt resource value: 0x7f0900fd
			public const int bluetooth_not_supported = 2131296509;
			
			// aapt resource value: 0x7f0900fe
			public const int cancel = 2131296510;
			
			// aapt resource value: 0x7f0900ff
			public const int cannotreadpadffile = 2131296511;
			
			// aapt resource value: 0x7f090100
			public const int close_app_again_to_quit = 2131296512;
			
			// aapt resource value: 0x7f090101
			public const int createnewsession = 2131296513;
			
			// aapt resource value: 0x7f090102
			public const int deletefilemessage = 2131296514;
			
			// aapt resource value: 0x7f090103
			public const int dismiss = 2131296515;
			
			// aapt resource value: 0x7f090104
			public const int export = 2131296516;
			
			// aapt resource value: 0x7f090105
			public const int fileaction_delete = 2131296517;
			
			// aapt resource value: 0x7f090106
			public const int fileaction_favourite = 2131296518;
			
			// aapt resource value: 0x7f090107
			public const int fileaction_open = 2131296519;
			
			// aapt resource value: 0x7f090108
			public const int fileaction_rename = 2131296520;
			
			// aapt resource value: 0x7f090109
			public const int fileaction_upload = 2131296521;
			
			// aapt resource value: 0x7f09010a
			public const int filebrowseractiontitle = 2131296522;
			
			// aapt resource value: 0x7f09010b
			public const int fileformatnotaccp = 2131296523;
			
			// aapt resource value: 0x7f09010c
			public const int fileupdated = 2131296524;
			
			// aapt resource value: 0x7f09010d
			public const int firmwareVersion = 2131296525;
			
			// aapt resource value: 0x7f09010e
			public const int folderupdated = 2131296526;
			
			// aapt resource value: 0x7f09010f
			public const int gps_not_enabled = 2131296527;
			
			// aapt resource value: 0x7f090110
			public const int hour = 2131296528;
			
			// aapt resource value: 0x7f090111
			public const int hr_sensor_title = 2131296529;
			
			// aapt resource value: 0x7f090112
			public const int minute = 2131296530;
			
			// aapt resource value: 0x7f090113
			public const int no_data_we_could_not_find_any_data = 2131296531;
			
			// aapt resource value: 0x7f090114
			public const int notvalid = 2131296532;
			
			// aapt resource value: 0x7f090115
			public const int notvalid_ = 2131296533;
			
			// aapt resource value: 0x7f090116
			public const int ok_string = 2131296534;
			
			// aapt resource value: 0x7f090117
			public const int okay = 2131296535;
			
			// aapt resource value: 0x7f090118
			public const int packnostring = 2131296536;
			
			// aapt resource value: 0x7f090119
			public const int recording_time = 2131296537;
			
			// aapt resource value: 0x7f09011a
			public const int renameselectedfile = 2131296538;
			
			// aapt resource value: 0x7f09011b
			public const int renameselectedfolder = 2131296539;
			
			// aapt resource value: 0x7f09011c
			public const int scanning_sensor_info = 2131296540;
			
			// aapt resource value: 0x7f09011d
			public const int second = 2131296541;
			
			// aapt resource value: 0x7f09011e
			public const int sensorInfoError = 2131296542;
			
			// aapt resource value: 0x7f09011f
			public const int sensorInfoTitle = 2131296543;
			
			// aapt resource value: 0x7f090120
			public const int sensorSerial = 2131296544;
			
			// aapt resource value: 0x7f090121
			public const int sensorType = 2131296545;
			
			// aapt resource value: 0x7f090122
			public const int sensor_title = 2131296546;
			
			// aapt resource value: 0x7f090123
			public const int sensorpage_noediturmsg = 2131296547;
			
			// aapt resource value: 0x7f090124
			public const int service_on_text = 2131296548;
			
			// aapt resource value: 0x7f090125
			public const int simpleworkout_onconnectionlostconfirm = 2131296549;
			
			// aapt resource value: 0x7f090126
			public const int simpleworkout_onconnectionlostmsg = 2131296550;
			
			// aapt resource value: 0x7f090127
			public const int simpleworkout_title = 2131296551;
			
			// aapt resource value: 0x7f090128
			public const int still_task_running = 2131296552;
			
			// aapt resource value: 0x7f090129
			public const int stop_record_to_switch = 2131296553;
			
			// aapt resource value: 0x7f09012a
			public const int title_disableGPS = 2131296554;
			
			// aapt resource value: 0x7f09012b
			public const int title_enableGPS = 2131296555;
			
			// aapt resource value: 0x7f09012c
			public const int title_homepage = 2131296556;
			
			// aapt resource value: 0x7f09012d
			public const int toast_message9 = 2131296557;
			
			// aapt resource value: 0x7f09012e
			public const int toast_please_enable_atleast_one_sensor = 2131296558;
			
			// aapt resource value: 0x7f09012f
			public const int unknown_sensor_list_item = 2131296559;
			
			// aapt resource value: 0x7f090130
			public const int validnamestr = 2131296560;
			
			// aapt resource value: 0x7f090131
			public const int yoursessions = 2131296561;
			
			static String() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			
			// aapt resource value: 0x7f100000
			public const int MyTheme = 2131755008;
			
			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
