#pragma warning disable 1591

namespace DataLogger {
	public partial class Resource {
		
		public class Id {
			
			public const int ALT = 2131492925;
			
			public const int BatteryImage = 2131493274;
			
			public const int CTRL = 2131492926;
			
			public const int CancelButton = 2131493117;
			
			public const int CancelImage = 2131493278;
			
			public const int CancelImageBackground = 2131493277;
			
			public const int CancelSettingButton = 2131493268;
			
			public const int DevicesTable = 2131493208;
			
			public const int DisplayOrientationSwitch = 2131493054;
			
			public const int Edit_Layout = 2131493114;
			
			public const int FUNCTION = 2131492927;
			
			public const int FrameInterval_Layout = 2131493288;
			
			public const int InfoTextView = 2131493291;
			
			public const int META = 2131492928;
			
			public const int MVC = 2131493259;
			
			public const int MVC_Button = 2131493260;
			
			public const int MVCvalue = 2131493298;
			
			public const int MVCvaluetext = 2131493263;
			
			public const int NormalizeEMGgraph = 2131493058;
			
			public const int Pair = 2131493224;
			
			public const int RootLayout = 2131493110;
			
			public const int SHIFT = 2131492929;
			
			public const int SQC = 2131493265;
			
			public const int SQC_Button = 2131493266;
			
			public const int SYM = 2131492930;
			
			public const int SaveSettingButton = 2131493269;
			
			public const int Scan = 2131493225;
			
			public const int ScanButton = 2131493207;
			
			public const int SensorImage = 2131493271;
			
			public const int SensorMode = 2131493273;
			
			public const int SensorName = 2131493221;
			
			public const int SensorText = 2131493276;
			
			public const int SensorTypeImage = 2131493275;
			
			public const int Sensors = 2131493140;
			
			public const int SessionNameHolder = 2131493106;
			
			public const int Start = 2131493315;
			
			public const int Stop = 2131493329;
			
			public const int TitleTextView = 2131493231;
			
			public const int UploadButton = 2131493118;
			
			public const int aboutLabel = 2131493040;
			
			public const int accrange = 2131493239;
			
			public const int accspinner = 2131493241;
			
			public const int action0 = 2131493186;
			
			public const int action_bar = 2131493023;
			
			public const int action_bar_activity_content = 2131492865;
			
			public const int action_bar_container = 2131493022;
			
			public const int action_bar_root = 2131493018;
			
			public const int action_bar_spinner = 2131492866;
			
			public const int action_bar_subtitle = 2131492991;
			
			public const int action_bar_title = 2131492990;
			
			public const int action_container = 2131493183;
			
			public const int action_context_bar = 2131493024;
			
			public const int action_divider = 2131493190;
			
			public const int action_file = 2131493331;
			
			public const int action_image = 2131493184;
			
			public const int action_menu_divider = 2131492867;
			
			public const int action_menu_presenter = 2131492868;
			
			public const int action_mode_bar = 2131493020;
			
			public const int action_mode_bar_stub = 2131493019;
			
			public const int action_mode_close_button = 2131492992;
			
			public const int action_setting = 2131493332;
			
			public const int action_text = 2131493185;
			
			public const int actions = 2131493199;
			
			public const int activity_chooser_view_content = 2131492993;
			
			public const int @add = 2131492914;
			
			public const int adjust_height = 2131492898;
			
			public const int adjust_width = 2131492899;
			
			public const int alertTitle = 2131493011;
			
			public const int all = 2131492956;
			
			public const int always = 2131492931;
			
			public const int annotationLayout = 2131493073;
			
			public const int app_icon = 2131493136;
			
			public const int @async = 2131492972;
			
			public const int auto = 2131492903;
			
			public const int avantiSensor = 2131493217;
			
			public const int axisLayout = 2131493070;
			
			public const int bandwidth = 2131493247;
			
			public const int bandwidthSwitch = 2131493250;
			
			public const int barrier = 2131492968;
			
			public const int battery = 2131493215;
			
			public const int beginning = 2131492922;
			
			public const int blocking = 2131492973;
			
			public const int bottom = 2131492936;
			
			public const int bottom_labels = 2131493203;
			
			public const int bottom_layout = 2131493143;
			
			public const int bpm = 2131493134;
			
			public const int bpm_figure = 2131493132;
			
			public const int btncleancache = 2131493050;
			
			public const int btncleandata = 2131493046;
			
			public const int buttonPanel = 2131492999;
			
			public const int buttonslayout = 2131493223;
			
			public const int bw1 = 2131493249;
			
			public const int bw2 = 2131493251;
			
			public const int cancel = 2131493314;
			
			public const int cancelButton = 2131493295;
			
			public const int cancel_action = 2131493187;
			
			public const int cancelbtn = 2131493210;
			
			public const int category = 2131492976;
			
			public const int center = 2131492943;
			
			public const int center_horizontal = 2131492944;
			
			public const int center_vertical = 2131492945;
			
			public const int chains = 2131492969;
			
			public const int chartBehaviorLayout = 2131493072;
			
			public const int chartLegendScrollView = 2131493076;
			
			public const int checkbox = 2131493014;
			
			public const int child_heartrate_gauge = 2131493147;
			
			public const int chronometer = 2131493195;
			
			public const int clip_horizontal = 2131492952;
			
			public const int clip_vertical = 2131492953;
			
			public const int clipped = 2131493312;
			
			public const int collapseActionView = 2131492932;
			
			public const int connect = 2131493211;
			
			public const int container = 2131493083;
			
			public const int container_scroll_view = 2131493038;
			
			public const int content = 2131493204;
			
			public const int contentPanel = 2131493002;
			
			public const int coordinator = 2131493084;
			
			public const int createButton = 2131493107;
			
			public const int current_value = 2131493262;
			
			public const int custom = 2131492985;
			
			public const int customPanel = 2131493008;
			
			public const int dark = 2131492904;
			
			public const int dataMarkerLayout = 2131493068;
			
			public const int dateTime = 2131492977;
			
			public const int dateTimeCategory = 2131492978;
			
			public const int decor_content_parent = 2131493021;
			
			public const int default_activity_button = 2131492996;
			
			public const int delete = 2131493336;
			
			public const int design_bottom_sheet = 2131493086;
			
			public const int design_menu_item_action_area = 2131493093;
			
			public const int design_menu_item_action_area_stub = 2131493092;
			
			public const int design_menu_item_text = 2131493091;
			
			public const int design_navigation_view = 2131493090;
			
			public const int dialogButtonLayout = 2131493209;
			
			public const int dialogTitle = 2131493316;
			
			public const int dimensions = 2131492970;
			
			public const int direct = 2131492971;
			
			public const int disableHome = 2131492908;
			
			public const int displayGraph = 2131493302;
			
			public const int distance = 2131493320;
			
			public const int distance_gauge_frame_layout = 2131493321;
			
			public const int dummy = 2131493061;
			
			public const int editText = 2131493317;
			
			public const int edit_query = 2131493025;
			
			public const int eightsegment = 2131493096;
			
			public const int emg_layout = 2131493327;
			
			public const int emg_logger_icon = 2131493137;
			
			public const int end = 2131492923;
			
			public const int end_padder = 2131493201;
			
			public const int enterAlways = 2131492938;
			
			public const int enterAlwaysCollapsed = 2131492939;
			
			public const int excel_export = 2131493338;
			
			public const int exitUntilCollapsed = 2131492940;
			
			public const int expandArea = 2131493272;
			
			public const int expand_activities_button = 2131492994;
			
			public const int expanded_menu = 2131493013;
			
			public const int export = 2131493335;
			
			public const int favButton = 2131493105;
			
			public const int favorite = 2131493333;
			
			public const int fileFilterSpinner = 2131493108;
			
			public const int file_picker_image = 2131493099;
			
			public const int filedetail = 2131493101;
			
			public const int filelist = 2131493111;
			
			public const int filename = 2131493100;
			
			public const int filesize = 2131493102;
			
			public const int fill = 2131492954;
			
			public const int fill_horizontal = 2131492955;
			
			public const int fill_vertical = 2131492946;
			
			public const int @fixed = 2131492958;
			
			public const int floating = 2131492982;
			
			public const int forever = 2131492974;
			
			public const int fourteensegment = 2131493097;
			
			public const int frameLayout1 = 2131493216;
			
			public const int frameLayout_clipping = 2131493305;
			
			public const int frameLayout_linescore = 2131493306;
			
			public const int frameLayout_snr = 2131493304;
			
			public const int ghost_view = 2131492874;
			
			public const int go_button_layout = 2131493151;
			
			public const int gone = 2131492960;
			
			public const int gps = 2131493149;
			
			public const int gps_gauge = 2131493150;
			
			public const int gps_layout = 2131493148;
			
			public const int graph_layout = 2131493326;
			
			public const int graphics_layout = 2131493131;
			
			public const int gridLayout = 2131493142;
			
			public const int gridLayout1 = 2131493125;
			
			public const int gridLineLayout = 2131493065;
			
			public const int gridLinesLayout = 2131493205;
			
			public const int gyrorange = 2131493243;
			
			public const int gyrospinner = 2131493245;
			
			public const int heart = 2131493133;
			
			public const int heart_rate_layout = 2131493280;
			
			public const int heartrate = 2131493145;
			
			public const int heartrate_gauge = 2131493146;
			
			public const int heartrate_layout = 2131493144;
			
			public const int home = 2131492869;
			
			public const int homeAsUp = 2131492909;
			
			public const int horizontal = 2131492983;
			
			public const int hybrid = 2131492893;
			
			public const int icon = 2131492998;
			
			public const int iconView = 2131493079;
			
			public const int icon_group = 2131493200;
			
			public const int icon_only = 2131492900;
			
			public const int ifRoom = 2131492933;
			
			public const int image = 2131492995;
			
			public const int imageView1 = 2131493220;
			
			public const int info = 2131493196;
			
			public const int invisible = 2131492961;
			
			public const int italic = 2131492975;
			
			public const int item_touch_helper_previous_elevation = 2131492864;
			
			public const int kpi_layout = 2131493319;
			
			public const int label = 2131493080;
			
			public const int lable1 = 2131493115;
			
			public const int language_spinner = 2131493062;
			
			public const int largeLabel = 2131493082;
			
			public const int layout1 = 2131493039;
			
			public const int layout2 = 2131493043;
			
			public const int layout3 = 2131493047;
			
			public const int layout4 = 2131493051;
			
			public const int layout5 = 2131493055;
			
			public const int layout6 = 2131493059;
			
			public const int ledstatus = 2131493219;
			
			public const int ledstatus_layout = 2131493218;
			
			public const int left = 2131492947;
			
			public const int legendHeader = 2131493075;
			
			public const int legendItemsLayout = 2131493078;
			
			public const int legendLayout = 2131493071;
			
			public const int legendScrollView = 2131493077;
			
			public const int legendViewGroup = 2131493074;
			
			public const int light = 2131492905;
			
			public const int line1 = 2131492887;
			
			public const int line3 = 2131492888;
			
			public const int linearLayout0 = 2131493227;
			
			public const int linearLayout1 = 2131493229;
			
			public const int linearLayout10 = 2131493267;
			
			public const int linearLayout2 = 2131493232;
			
			public const int linearLayout3 = 2131493234;
			
			public const int linearLayout4 = 2131493238;
			
			public const int linearLayout5 = 2131493242;
			
			public const int linearLayout6 = 2131493246;
			
			public const int linearLayout7 = 2131493252;
			
			public const int linearLayout8 = 2131493258;
			
			public const int linearLayout9 = 2131493264;
			
			public const int listMode = 2131492906;
			
			public const int list_item = 2131492997;
			
			public const int list_layout = 2131493126;
			
			public const int listview = 2131493130;
			
			public const int live_emg = 2131493328;
			
			public const int loading_summary_text = 2131493119;
			
			public const int logarithmic = 2131492979;
			
			public const int major_fragment_container = 2131493156;
			
			public const int map_layout = 2131493120;
			
			public const int masked = 2131493330;
			
			public const int media_actions = 2131493189;
			
			public const int message = 2131493287;
			
			public const int metro = 2131492986;
			
			public const int middle = 2131492924;
			
			public const int middleLinearLayout = 2131493294;
			
			public const int mini = 2131492957;
			
			public const int mobile_suite_image = 2131493135;
			
			public const int mode = 2131493235;
			
			public const int modespinner = 2131493237;
			
			public const int more_button = 2131493103;
			
			public const int mr_art = 2131493169;
			
			public const int mr_chooser_list = 2131493158;
			
			public const int mr_chooser_route_desc = 2131493161;
			
			public const int mr_chooser_route_icon = 2131493159;
			
			public const int mr_chooser_route_name = 2131493160;
			
			public const int mr_chooser_title = 2131493157;
			
			public const int mr_close = 2131493166;
			
			public const int mr_control_divider = 2131493172;
			
			public const int mr_control_playback_ctrl = 2131493178;
			
			public const int mr_control_subtitle = 2131493181;
			
			public const int mr_control_title = 2131493180;
			
			public const int mr_control_title_container = 2131493179;
			
			public const int mr_custom_control = 2131493167;
			
			public const int mr_default_control = 2131493168;
			
			public const int mr_dialog_area = 2131493163;
			
			public const int mr_expandable_area = 2131493162;
			
			public const int mr_group_expand_collapse = 2131493182;
			
			public const int mr_media_main_control = 2131493170;
			
			public const int mr_name = 2131493165;
			
			public const int mr_playback_control = 2131493171;
			
			public const int mr_title_bar = 2131493164;
			
			public const int mr_volume_control = 2131493173;
			
			public const int mr_volume_group_list = 2131493174;
			
			public const int mr_volume_item_icon = 2131493176;
			
			public const int mr_volume_slider = 2131493177;
			
			public const int multiply = 2131492915;
			
			public const int mvcplot = 2131493290;
			
			public const int myProgress = 2131493282;
			
			public const int myTextProgress = 2131493283;
			
			public const int name = 2131493213;
			
			public const int natural = 2131492987;
			
			public const int navigation_header_container = 2131493089;
			
			public const int never = 2131492934;
			
			public const int none = 2131492894;
			
			public const int normal = 2131492895;
			
			public const int notification_background = 2131493198;
			
			public const int notification_main_column = 2131493192;
			
			public const int notification_main_column_container = 2131493191;
			
			public const int numerical = 2131492980;
			
			public const int packagingtxt = 2131493113;
			
			public const int packed = 2131492966;
			
			public const int parallax = 2131492950;
			
			public const int parent = 2131492962;
			
			public const int parentPanel = 2131493001;
			
			public const int parent_matrix = 2131492875;
			
			public const int percent = 2131492963;
			
			public const int photo = 2131493212;
			
			public const int pin = 2131492951;
			
			public const int pineapple = 2131492988;
			
			public const int progressBar1 = 2131493112;
			
			public const int progress_circular = 2131492870;
			
			public const int progress_horizontal = 2131492871;
			
			public const int progress_overlay = 2131493153;
			
			public const int progress_work = 2131493129;
			
			public const int radio = 2131493016;
			
			public const int range = 2131493253;
			
			public const int range1 = 2131493255;
			
			public const int rangeSwitch = 2131493256;
			
			public const int recording_layout = 2131493122;
			
			public const int recording_time_text = 2131493123;
			
			public const int relLayout = 2131493236;
			
			public const int relLayout0 = 2131493297;
			
			public const int relLayout2 = 2131493240;
			
			public const int relLayout3 = 2131493244;
			
			public const int relLayout4 = 2131493248;
			
			public const int relLayout5 = 2131493254;
			
			public const int relLayout6 = 2131493261;
			
			public const int relative3 = 2131493292;
			
			public const int relativeLayout1 = 2131493226;
			
			public const int relativelayout0 = 2131493300;
			
			public const int relativelayout1 = 2131493303;
			
			public const int relativelayout2 = 2131493307;
			
			public const int relativelayout3 = 2131493311;
			
			public const int relativelayout4 = 2131493313;
			
			public const int release = 2131493128;
			
			public const int rename = 2131493334;
			
			public const int rg2 = 2131493257;
			
			public const int right = 2131492948;
			
			public const int right_icon = 2131493197;
			
			public const int right_side = 2131493193;
			
			public const int root = 2131493299;
			
			public const int rootLayout = 2131493063;
			
			public const int rootLoadingscreen = 2131493154;
			
			public const int rootlayout = 2131493155;
			
			public const int rootlayout1 = 2131493318;
			
			public const int rootscreen = 2131493270;
			
			public const int rotator = 2131493121;
			
			public const int satellite = 2131492896;
			
			public const int saveButton = 2131493296;
			
			public const int save_image_matrix = 2131492876;
			
			public const int save_non_transition_alpha = 2131492877;
			
			public const int save_scale_type = 2131492878;
			
			public const int scan = 2131493127;
			
			public const int screen = 2131492916;
			
			public const int scroll = 2131492941;
			
			public const int scrollIndicatorDown = 2131493007;
			
			public const int scrollIndicatorUp = 2131493003;
			
			public const int scrollView = 2131493004;
			
			public const int scrollable = 2131492959;
			
			public const int search_badge = 2131493027;
			
			public const int search_bar = 2131493026;
			
			public const int search_button = 2131493028;
			
			public const int search_close_btn = 2131493033;
			
			public const int search_edit_frame = 2131493029;
			
			public const int search_go_btn = 2131493035;
			
			public const int search_mag_icon = 2131493030;
			
			public const int search_plate = 2131493031;
			
			public const int search_src_text = 2131493032;
			
			public const int search_voice_btn = 2131493036;
			
			public const int select_dialog_listview = 2131493037;
			
			public const int sensor_gauge = 2131493141;
			
			public const int sensor_layout = 2131493139;
			
			public const int sensorstatusLayout = 2131493279;
			
			public const int seriesLayout = 2131493067;
			
			public const int sevensegment = 2131493095;
			
			public const int shortcut = 2131493015;
			
			public const int showCustom = 2131492910;
			
			public const int showFile = 2131493109;
			
			public const int showHome = 2131492911;
			
			public const int showTitle = 2131492912;
			
			public const int sixteensegment = 2131493098;
			
			public const int smallLabel = 2131493081;
			
			public const int snackbar_action = 2131493088;
			
			public const int snackbar_text = 2131493087;
			
			public const int snap = 2131492942;
			
			public const int spacer = 2131493000;
			
			public const int speed = 2131493322;
			
			public const int speed_gauge_frame_layout = 2131493323;
			
			public const int spinnerText = 2131493286;
			
			public const int split_action_bar = 2131492872;
			
			public const int spread = 2131492964;
			
			public const int spread_inside = 2131492967;
			
			public const int sqcplot = 2131493301;
			
			public const int src_atop = 2131492917;
			
			public const int src_in = 2131492918;
			
			public const int src_over = 2131492919;
			
			public const int standard = 2131492901;
			
			public const int start = 2131492949;
			
			public const int startButton = 2131493293;
			
			public const int start_button = 2131493152;
			
			public const int status = 2131493214;
			
			public const int status_bar_latest_event_content = 2131493188;
			
			public const int stopButtonLayout = 2131493284;
			
			public const int stopbutton = 2131493285;
			
			public const int stripLinesLayout = 2131493066;
			
			public const int submenuarrow = 2131493017;
			
			public const int submit_area = 2131493034;
			
			public const int summary_layout = 2131493124;
			
			public const int swiperefresh = 2131493222;
			
			public const int tabMode = 2131492907;
			
			public const int tag_transition_group = 2131492889;
			
			public const int technicalIndicatorLayout = 2131493069;
			
			public const int terrain = 2131492897;
			
			public const int text = 2131492890;
			
			public const int text13 = 2131493052;
			
			public const int text14 = 2131493056;
			
			public const int text15 = 2131493060;
			
			public const int text2 = 2131492891;
			
			public const int text5 = 2131493044;
			
			public const int text7 = 2131493048;
			
			public const int text8 = 2131493049;
			
			public const int textSpacerNoButtons = 2131493006;
			
			public const int textSpacerNoTitle = 2131493005;
			
			public const int textView0 = 2131493228;
			
			public const int textView2 = 2131493230;
			
			public const int textView3 = 2131493233;
			
			public const int text_input_password_toggle = 2131493094;
			
			public const int textinput_counter = 2131492884;
			
			public const int textinput_error = 2131492885;
			
			public const int textview1 = 2131493289;
			
			public const int textview_baseline = 2131493309;
			
			public const int textview_linescore = 2131493310;
			
			public const int textview_snr = 2131493308;
			
			public const int thumbLayout = 2131493206;
			
			public const int time = 2131493194;
			
			public const int timer = 2131493324;
			
			public const int timerLayout = 2131493281;
			
			public const int timer_gauge_frame_layout = 2131493325;
			
			public const int title = 2131492892;
			
			public const int titleDividerNoCustom = 2131493012;
			
			public const int titleLayout = 2131493064;
			
			public const int title_template = 2131493010;
			
			public const int tomatoSpectrum = 2131492989;
			
			public const int top = 2131492937;
			
			public const int topLayer = 2131493104;
			
			public const int topPanel = 2131493009;
			
			public const int top_labels = 2131493202;
			
			public const int top_layout = 2131493138;
			
			public const int touch_outside = 2131493085;
			
			public const int transition_current_scene = 2131492879;
			
			public const int transition_layout_save = 2131492880;
			
			public const int transition_position = 2131492881;
			
			public const int transition_scene_layoutid_cache = 2131492882;
			
			public const int transition_transform = 2131492883;
			
			public const int txtappversion = 2131493041;
			
			public const int txtavailablestorage = 2131493045;
			
			public const int txtsolmelixversion = 2131493042;
			
			public const int txtdisplayNormalize = 2131493057;
			
			public const int txtdisplayOrientation = 2131493053;
			
			public const int txtfilename = 2131493116;
			
			public const int uniform = 2131492920;
			
			public const int up = 2131492873;
			
			public const int useLogo = 2131492913;
			
			public const int vertical = 2131492984;
			
			public const int view = 2131493337;
			
			public const int view_offset_helper = 2131492886;
			
			public const int visible = 2131492981;
			
			public const int volume_item_container = 2131493175;
			
			public const int wide = 2131492902;
			
			public const int withText = 2131492935;
			
			public const int wrap = 2131492965;
			
			public const int wrap_content = 2131492921;
			
			public const int AccSettings = 2131493339;
			
			public const int BaseListView = 2131493340;
			
			public const int BatteryText = 2131493341;
			
			public const int CreateFolderImageButton = 2131493342;
			
			public const int CurrentFolderName = 2131493343;
			
			public const int FavouriteImageButton = 2131493344;
			
			public const int FileListView = 2131493345;
			
			public const int FilenameEditText = 2131493346;
			
			public const int FilterSpinner = 2131493347;
			
			public const int GyroSettings = 2131493348;
			
			public const int IsClipped = 2131493349;
			
			public const int ModeSelectionSettings = 2131493350;
			
			public const int SaveInProgress = 2131493351;
			
			public const int SensorNameText = 2131493352;
			
			public const int Simple_workout_timer_layout = 2131493353;
			
			public const int SmallButtonOKButton = 2131493354;
			
			public const int SmallCancelButton = 2131493355;
			
			public const int StatusText = 2131493356;
			
			public const int action_app_setting = 2131493357;
			
			public const int action_open_file_browser = 2131493358;
			
			public const int battery_status = 2131493359;
			
			public const int browserLayoutRoot = 2131493360;
			
			public const int btnReleaseHeartSensor = 2131493361;
			
			public const int btnScan = 2131493362;
			
			public const int btn_app_clean_cache = 2131493363;
			
			public const int btn_app_clean_data = 2131493364;
			
			public const int cancel_cancelpackaging_button = 2131493365;
			
			public const int cancel_uploadpackage_button = 2131493366;
			
			public const int detialsPage_cancelBtn = 2131493367;
			
			public const int detialsPage_doneBtn = 2131493368;
			
			public const int fileNameEditText = 2131493369;
			
			public const int filenameedittext = 2131493370;
			
			public const int fragment_bt_imu_title = 2131493371;
			
			public const int frame_clipping = 2131493372;
			
			public const int frame_linescore = 2131493373;
			
			public const int frame_snr = 2131493374;
			
			public const int gps_text = 2131493375;
			
			public const int gridlayout_grid = 2131493376;
			
			public const int heart_animation = 2131493377;
			
			public const int heartrate_text = 2131493378;
			
			public const int layout_TaltarexLayout_taltarexBtItemCheckButton = 2131493379;
			
			public const int layout_taltarexBt_settings_InfoButton = 2131493380;
			
			public const int layout_taltarexBt_settings_MVCButton = 2131493381;
			
			public const int layout_taltarexBt_settings_SQCButton = 2131493382;
			
			public const int layout_taltarexBt_settings_bandwidthSwitch = 2131493383;
			
			public const int layout_taltarexBt_settings_bandwidthTxt1 = 2131493384;
			
			public const int layout_taltarexBt_settings_bandwidthTxt2 = 2131493385;
			
			public const int layout_taltarexBt_settings_rangeSwitch = 2131493386;
			
			public const int layout_taltarexBt_settings_rangeTxt1 = 2131493387;
			
			public const int layout_taltarexBt_settings_rangeTxt2 = 2131493388;
			
			public const int lsfile_Image = 2131493389;
			
			public const int lsfile_fileDetail = 2131493390;
			
			public const int lsfile_fileName = 2131493391;
			
			public const int lsfile_fileSize = 2131493392;
			
			public const int lsfile_moreButton2 = 2131493393;
			
			public const int maplayout = 2131493394;
			
			public const int packaging_progress = 2131493395;
			
			public const int packaging_progressbar = 2131493396;
			
			public const int progressOverlay = 2131493397;
			
			public const int renamefilenotice = 2131493398;
			
			public const int root_layout = 2131493399;
			
			public const int sensorTypeIcon = 2131493400;
			
			public const int sensor_mode = 2131493401;
			
			public const int sensor_name = 2131493402;
			
			public const int sensor_text = 2131493403;
			
			public const int sensorpage_refresh_btn = 2131493404;
			
			public const int sensorpage_swipeRefresh = 2131493405;
			
			public const int simple_workout_sensor_layout_container = 2131493406;
			
			public const int simple_workout_timer = 2131493407;
			
			public const int simpleworkout_heart_imgview = 2131493408;
			
			public const int simpleworkout_heartrate_info_container = 2131493409;
			
			public const int simpleworkout_heartrate_number_txt = 2131493410;
			
			public const int simpleworkout_led_status_img = 2131493411;
			
			public const int simpleworkout_progressbar = 2131493412;
			
			public const int simpleworkout_senso_status_layout = 2131493413;
			
			public const int simpleworkout_sensordetail_txt = 2131493414;
			
			public const int simpleworkout_sensorname_txt = 2131493415;
			
			public const int simpleworkout_singlebattery_status_img = 2131493416;
			
			public const int simpleworkout_stop_btn = 2131493417;
			
			public const int spinner_language = 2131493418;
			
			public const int stop_plot_button = 2131493419;
			
			public const int switch_display_normalize_EMG = 2131493420;
			
			public const int switch_display_orientation = 2131493421;
			
			public const int taltarexBt_MVC_value = 2131493422;
			
			public const int taltarex_bt_sq_cancel_button = 2131493423;
			
			public const int taltarex_bt_sq_plot_layout = 2131493424;
			
			public const int taltarex_bt_sq_start_button = 2131493425;
			
			public const int textProgress = 2131493426;
			
			public const int text_loading_summary = 2131493427;
			
			public const int textview_totalcollectiontime = 2131493428;
			
			public const int trignobt_mvc_titletext = 2131493429;
			
			public const int trignobt_mvc_value = 2131493430;
			
			public const int trignobt_plot_layout = 2131493431;
			
			public const int trignobtmvc_cancel_button = 2131493432;
			
			public const int trignobtmvc_info = 2131493433;
			
			public const int trignobtmvc_save_button = 2131493434;
			
			public const int trignobtmvc_start_button = 2131493435;
			
			public const int txt_app_version = 2131493436;
			
			public const int txt_available_storage = 2131493437;
			
			public const int txt_display_normalize_EMG = 2131493438;
			
			public const int txt_display_orientation = 2131493439;
			
			public const int txt_solmeLix_version = 2131493440;
			
			public const int workout_distanceGauege_layout = 2131493441;
			
			public const int workout_graph_layout = 2131493442;
			
			public const int workout_speedGauege_layout = 2131493443;
			
			public const int workout_timerGauege_layout = 2131493444;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			public const int abc_config_activityDefaultDur = 2131230724;
			
			public const int abc_config_activityShortDur = 2131230725;
			
			public const int app_bar_elevation_anim_duration = 2131230729;
			
			public const int bottom_sheet_slide_duration = 2131230730;
			
			public const int cancel_button_image_alpha = 2131230726;
			
			public const int config_tooltipAnimTime = 2131230727;
			
			public const int design_snackbar_text_max_lines = 2131230728;
			
			public const int google_play_services_version = 2131230720;
			
			public const int hide_password_duration = 2131230731;
			
			public const int mr_controller_volume_group_list_animation_duration_ms = 2131230721;
			
			public const int mr_controller_volume_group_list_fade_in_duration_ms = 2131230722;
			
			public const int mr_controller_volume_group_list_fade_out_duration_ms = 2131230723;
			
			public const int show_password_duration = 2131230732;
			
			public const int status_bar_notification_info_maxnum = 2131230733;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Interpolator {
			
			public const int mr_fast_out_slow_in = 2131099648;
			
			public const int mr_linear_out_slow_in = 2131099649;
			
			static Interpolator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
		
		public class Layout {
			
			public const int abc_action_bar_title_item = 2130903040;
			
			public const int abc_action_bar_up_container = 2130903041;
			
			public const int abc_action_menu_item_layout = 2130903042;
			
			public const int abc_action_menu_layout = 2130903043;
			
			public const int abc_action_mode_bar = 2130903044;
			
			public const int abc_action_mode_close_item_material = 2130903045;
			
			public const int abc_activity_chooser_view = 2130903046;
			
			public const int abc_activity_chooser_view_list_item = 2130903047;
			
			public const int abc_alert_dialog_button_bar_material = 2130903048;
			
			public const int abc_alert_dialog_material = 2130903049;
			
			public const int abc_alert_dialog_title_material = 2130903050;
			
			public const int abc_dialog_title_material = 2130903051;
			
			public const int abc_expanded_menu_layout = 2130903052;
			
			public const int abc_list_menu_item_checkbox = 2130903053;
			
			public const int abc_list_menu_item_icon = 2130903054;
			
			public const int abc_list_menu_item_layout = 2130903055;
			
			public const int abc_list_menu_item_radio = 2130903056;
			
			public const int abc_popup_menu_header_item_layout = 2130903057;
			
			public const int abc_popup_menu_item_layout = 2130903058;
			
			public const int abc_screen_content_include = 2130903059;
			
			public const int abc_screen_simple = 2130903060;
			
			public const int abc_screen_simple_overlay_action_mode = 2130903061;
			
			public const int abc_screen_toolbar = 2130903062;
			
			public const int abc_search_dropdown_item_icons_2line = 2130903063;
			
			public const int abc_search_view = 2130903064;
			
			public const int abc_select_dialog_material = 2130903065;
			
			public const int AppSetting_screen = 2130903066;
			
			public const int chart_layout = 2130903067;
			
			public const int chart_legend = 2130903068;
			
			public const int chart_legend_item = 2130903069;
			
			public const int circulargauge_layout = 2130903070;
			
			public const int design_bottom_navigation_item = 2130903071;
			
			public const int design_bottom_sheet_dialog = 2130903072;
			
			public const int design_layout_snackbar = 2130903073;
			
			public const int design_layout_snackbar_include = 2130903074;
			
			public const int design_layout_tab_icon = 2130903075;
			
			public const int design_layout_tab_text = 2130903076;
			
			public const int design_menu_item_action_area = 2130903077;
			
			public const int design_navigation_item = 2130903078;
			
			public const int design_navigation_item_header = 2130903079;
			
			public const int design_navigation_item_separator = 2130903080;
			
			public const int design_navigation_item_subheader = 2130903081;
			
			public const int design_navigation_menu = 2130903082;
			
			public const int design_navigation_menu_item = 2130903083;
			
			public const int design_text_input_password_icon = 2130903084;
			
			public const int digitalgauge_layout = 2130903085;
			
			public const int file_picker_list_item = 2130903086;
			
			public const int filebrowser_screen = 2130903087;
			
			public const int FileExportDialog = 2130903088;
			
			public const int FilePackagingDialog = 2130903089;
			
			public const int finalreceipt_screen = 2130903090;
			
			public const int HeartrateSensorPage_screen = 2130903091;
			
			public const int homepage_screen = 2130903092;
			
			public const int include_progress_overlay = 2130903093;
			
			public const int list_item = 2130903094;
			
			public const int loading_screen = 2130903095;
			
			public const int Main = 2130903096;
			
			public const int mr_chooser_dialog = 2130903097;
			
			public const int mr_chooser_list_item = 2130903098;
			
			public const int mr_controller_material_dialog_b = 2130903099;
			
			public const int mr_controller_volume_item = 2130903100;
			
			public const int mr_playback_control = 2130903101;
			
			public const int mr_volume_control = 2130903102;
			
			public const int notification_action = 2130903103;
			
			public const int notification_action_tombstone = 2130903104;
			
			public const int notification_media_action = 2130903105;
			
			public const int notification_media_cancel_action = 2130903106;
			
			public const int notification_template_big_media = 2130903107;
			
			public const int notification_template_big_media_custom = 2130903108;
			
			public const int notification_template_big_media_narrow = 2130903109;
			
			public const int notification_template_big_media_narrow_custom = 2130903110;
			
			public const int notification_template_custom_big = 2130903111;
			
			public const int notification_template_icon_group = 2130903112;
			
			public const int notification_template_lines_media = 2130903113;
			
			public const int notification_template_media = 2130903114;
			
			public const int notification_template_media_custom = 2130903115;
			
			public const int notification_template_part_chronometer = 2130903116;
			
			public const int notification_template_part_time = 2130903117;
			
			public const int range_navigator_layout = 2130903118;
			
			public const int ScannerHome = 2130903119;
			
			public const int select_dialog_item_material = 2130903120;
			
			public const int select_dialog_multichoice_material = 2130903121;
			
			public const int select_dialog_singlechoice_material = 2130903122;
			
			public const int sensor_list_row = 2130903123;
			
			public const int sensor_off_screen = 2130903124;
			
			public const int sensorpage_screen = 2130903125;
			
			public const int sensorsetting_screen = 2130903126;
			
			public const int sensorstatus_screen = 2130903127;
			
			public const int sensorstatus_tcu_screen = 2130903128;
			
			public const int SensorToDragLayout = 2130903129;
			
			public const int SimpleWorkoutScreen = 2130903130;
			
			public const int spinner_text_layout = 2130903131;
			
			public const int support_simple_spinner_dropdown_item = 2130903132;
			
			public const int tooltip = 2130903133;
			
			public const int TaltarexBTMVCDialog2 = 2130903134;
			
			public const int TaltarexBTSQDialog = 2130903135;
			
			public const int user_input_dialog_box = 2130903136;
			
			public const int workout_screen = 2130903137;
			
			public const int DataLoggingAndroidSmallDialog = 2130903138;
			
			public const int HeartratePage = 2130903139;
			
			public const int LoadingActivityLayout = 2130903140;
			
			public const int filenamechangelayout = 2130903141;
			
			public const int fragment_filebrowser = 2130903142;
			
			public const int homepage_details = 2130903143;
			
			public const int homepage_tiledata_empty = 2130903144;
			
			public const int homepage_tiledata_generic = 2130903145;
			
			public const int hr_sensor_layout = 2130903146;
			
			public const int layout_app_setting_page = 2130903147;
			
			public const int layout_taltarexBt_settings = 2130903148;
			
			public const int layout_taltarex_packaging_setting = 2130903149;
			
			public const int lsfiles = 2130903150;
			
			public const int main = 2130903151;
			
			public const int sensor_page_layout = 2130903152;
			
			public const int simple_workout_screen_layout = 2130903153;
			
			public const int simple_workout_sensor_item_layout = 2130903154;
			
			public const int summaryN = 2130903155;
			
			public const int taltarex_bt_sq_dialog = 2130903156;
			
			public const int trignobtmvc_layout = 2130903157;
			
			public const int workout_layout = 2130903158;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Menu {
			
			public const int action_menu = 2131689472;
			
			public const int directory_popup_menu = 2131689473;
			
			public const int file_popup_menu = 2131689474;
			
			public const int main = 2131689475;
			
			public const int menu_file_dafault = 2131689476;
			
			public const int menu_file_directory = 2131689477;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public class Mipmap {
			
			public const int blue_excel_data = 2131623936;
			
			public const int folder = 2131623937;
			
			public const int folder_filled = 2131623938;
			
			public const int lsfilered1 = 2131623939;
			
			public const int lspdfcan1 = 2131623940;
			
			public const int lsshpffilered1 = 2131623941;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
	}
}
#pragma warning restore 1591
