#pragma warning disable 1591

namespace ValnoRo.Droid {
	
	
	public partial class Resource {
		public class Id {
			
			public const int action0 = 2131230736;
			
			public const int actions = 2131230754;
			
			public const int action_bar = 2131230737;
			
			public const int action_bar_activity_content = 2131230738;
			
			public const int action_bar_container = 2131230739;
			
			public const int action_bar_root = 2131230740;
			
			public const int action_bar_spinner = 2131230741;
			
			public const int action_bar_subtitle = 2131230742;
			
			public const int action_bar_title = 2131230743;
			
			public const int action_container = 2131230744;
			
			public const int action_context_bar = 2131230745;
			
			public const int action_divider = 2131230746;
			
			public const int action_image = 2131230747;
			
			public const int action_menu_divider = 2131230748;
			
			public const int action_menu_presenter = 2131230749;
			
			public const int action_mode_bar = 2131230750;
			
			public const int action_mode_bar_stub = 2131230751;
			
			public const int action_mode_close_button = 2131230752;
			
			public const int action_text = 2131230753;
			
			public const int ActivationCodeButton = 2131230721;
			
			public const int activity_chooser_view_content = 2131230755;
			
			public const int add = 2131230756;
			
			public const int adjust_height = 2131230757;
			
			public const int adjust_width = 2131230758;
			
			public const int alertTitle = 2131230759;
			
			public const int all = 2131230760;
			
			public const int ALT = 2131230720;
			
			public const int always = 2131230761;
			
			public const int async = 2131230762;
			
			public const int auto = 2131230763;
			
			public const int barrier = 2131230764;
			
			public const int BaseElementsConstraintLayout = 2131230722;
			
			public const int BaseLogoImageView = 2131230723;
			
			public const int BaseMainConstraintLayout = 2131230724;
			
			public const int BasePreLoaderConstraintLayout = 2131230725;
			
			public const int BaseProgressBar = 2131230726;
			
			public const int BaseScrollView = 2131230727;
			
			public const int base_fragment_content = 2131230765;
			
			public const int base_fragment_layout = 2131230766;
			
			public const int bb_bottom_bar_icon = 2131230767;
			
			public const int bb_bottom_bar_title = 2131230768;
			
			public const int beginning = 2131230769;
			
			public const int blocking = 2131230770;
			
			public const int bottom = 2131230771;
			
			public const int bottomBar = 2131230772;
			
			public const int bottombar_menu_item_load_board = 2131230773;
			
			public const int bottombar_menu_item_my_loads = 2131230774;
			
			public const int bottombar_menu_item_profile = 2131230775;
			
			public const int buttonPanel = 2131230776;
			
			public const int cancel_action = 2131230777;
			
			public const int cbCheckBoxService = 2131230778;
			
			public const int center = 2131230779;
			
			public const int center_horizontal = 2131230780;
			
			public const int center_vertical = 2131230781;
			
			public const int chains = 2131230782;
			
			public const int checkbox = 2131230783;
			
			public const int chronometer = 2131230784;
			
			public const int clActivationCode = 2131230785;
			
			public const int clActivationCodeScreen = 2131230786;
			
			public const int clAddress = 2131230787;
			
			public const int clAutocompleteDiscounts = 2131230788;
			
			public const int clAutocompletePatient = 2131230789;
			
			public const int clAutocompletePatients = 2131230790;
			
			public const int clAutocompleteResearch = 2131230791;
			
			public const int clAutocompleteServices = 2131230792;
			
			public const int clBackground = 2131230793;
			
			public const int clBackgroundItem = 2131230794;
			
			public const int clBank = 2131230795;
			
			public const int clBarcode = 2131230796;
			
			public const int clBirthDay = 2131230797;
			
			public const int clButtonsBlock = 2131230798;
			
			public const int clCall = 2131230799;
			
			public const int clCalloutAddressDescription = 2131230800;
			
			public const int clCalloutCommentToAddress = 2131230801;
			
			public const int clCalloutFragmentLayout = 2131230802;
			
			public const int clCalloutPlanningAndPatients = 2131230803;
			
			public const int clCalloutPrimaryInfo = 2131230804;
			
			public const int clCalloutServices = 2131230805;
			
			public const int clCalloutSum = 2131230806;
			
			public const int clCalloutTargetPlaceDescription = 2131230807;
			
			public const int clCardItem = 2131230808;
			
			public const int clCart = 2131230809;
			
			public const int clCash = 2131230810;
			
			public const int clClose = 2131230811;
			
			public const int clComment = 2131230812;
			
			public const int clContent = 2131230813;
			
			public const int clDateItem = 2131230814;
			
			public const int clDiscount = 2131230815;
			
			public const int clDoctor = 2131230816;
			
			public const int clDoctorEmpty = 2131230817;
			
			public const int clDoctorView = 2131230818;
			
			public const int clEmail = 2131230819;
			
			public const int clExit = 2131230820;
			
			public const int clExitIcon = 2131230821;
			
			public const int clFilterScreen = 2131230822;
			
			public const int clFirstName = 2131230823;
			
			public const int clGender = 2131230824;
			
			public const int clGreenLayout = 2131230825;
			
			public const int clHeaderItem = 2131230826;
			
			public const int clip_horizontal = 2131230865;
			
			public const int clip_vertical = 2131230866;
			
			public const int clLastName = 2131230827;
			
			public const int clLogIn = 2131230828;
			
			public const int clLogInScreen = 2131230829;
			
			public const int clMapFragmentLayout = 2131230830;
			
			public const int clMyTimetable = 2131230831;
			
			public const int clNumberDiscount = 2131230832;
			
			public const int clOddMoney = 2131230833;
			
			public const int clOrderInfo = 2131230834;
			
			public const int clOrderPrice = 2131230835;
			
			public const int clOrderServicesAndTubes = 2131230836;
			
			public const int clOrderSubstance = 2131230837;
			
			public const int clOrderSubstanceRoot = 2131230838;
			
			public const int clOrderSum = 2131230839;
			
			public const int clOrderWebcodeAndStatus = 2131230840;
			
			public const int clPassword = 2131230841;
			
			public const int clPaternalName = 2131230842;
			
			public const int clPatient = 2131230843;
			
			public const int clPatientEmpty = 2131230844;
			
			public const int clPatientScreen = 2131230845;
			
			public const int clPatientView = 2131230846;
			
			public const int clPaymentMethodScreen = 2131230847;
			
			public const int clPaymentScreen = 2131230848;
			
			public const int clPhoneNumber = 2131230849;
			
			public const int clProfile = 2131230850;
			
			public const int clProfileName = 2131230851;
			
			public const int clQuestions = 2131230852;
			
			public const int clReceivedFromCustomer = 2131230853;
			
			public const int clResearch = 2131230854;
			
			public const int clResearchScreen = 2131230855;
			
			public const int clSchedule = 2131230856;
			
			public const int clSegmentedView = 2131230857;
			
			public const int clSelectAddress = 2131230858;
			
			public const int clServiceButton = 2131230859;
			
			public const int clTime = 2131230860;
			
			public const int clTimeItem = 2131230861;
			
			public const int clTimetableItemScreen = 2131230862;
			
			public const int clTimetableScreen = 2131230863;
			
			public const int clTubes = 2131230864;
			
			public const int collapseActionView = 2131230867;
			
			public const int container = 2131230868;
			
			public const int content = 2131230869;
			
			public const int contentPanel = 2131230870;
			
			public const int coordinator = 2131230871;
			
			public const int CTRL = 2131230728;
			
			public const int custom = 2131230872;
			
			public const int customPanel = 2131230873;
			
			public const int cvWorkCalendar = 2131230874;
			
			public const int dark = 2131230875;
			
			public const int decor_content_parent = 2131230876;
			
			public const int default_activity_button = 2131230877;
			
			public const int design_bottom_sheet = 2131230878;
			
			public const int design_menu_item_action_area = 2131230879;
			
			public const int design_menu_item_action_area_stub = 2131230880;
			
			public const int design_menu_item_text = 2131230881;
			
			public const int design_navigation_view = 2131230882;
			
			public const int dimensions = 2131230883;
			
			public const int direct = 2131230884;
			
			public const int disableHome = 2131230885;
			
			public const int done_menu_item = 2131230886;
			
			public const int done_search_menu_item = 2131230887;
			
			public const int edit_query = 2131230888;
			
			public const int end = 2131230889;
			
			public const int end_padder = 2131230890;
			
			public const int enterAlways = 2131230891;
			
			public const int enterAlwaysCollapsed = 2131230892;
			
			public const int etActivationCode = 2131230893;
			
			public const int etAnswer = 2131230894;
			
			public const int etBarcode = 2131230895;
			
			public const int etComment = 2131230896;
			
			public const int etEmail = 2131230897;
			
			public const int etFirstName = 2131230898;
			
			public const int etLastName = 2131230899;
			
			public const int etLogIn = 2131230900;
			
			public const int etNumberDiscount = 2131230901;
			
			public const int etOddMoney = 2131230902;
			
			public const int etOrderPrice = 2131230903;
			
			public const int etPassword = 2131230904;
			
			public const int etPaternalName = 2131230905;
			
			public const int etPhoneNumber = 2131230906;
			
			public const int etReceivedFromCustomer = 2131230907;
			
			public const int exitUntilCollapsed = 2131230908;
			
			public const int expanded_menu = 2131230910;
			
			public const int expand_activities_button = 2131230909;
			
			public const int fifthWeekDay = 2131230911;
			
			public const int fill = 2131230912;
			
			public const int fill_horizontal = 2131230913;
			
			public const int fill_vertical = 2131230914;
			
			public const int filled = 2131230915;
			
			public const int filter_button = 2131230916;
			
			public const int firstWeekDay = 2131230917;
			
			public const int @fixed = 2131230918;
			
			public const int forever = 2131230919;
			
			public const int fourthWeekDay = 2131230920;
			
			public const int FUNCTION = 2131230729;
			
			public const int ghost_view = 2131230921;
			
			public const int gone = 2131230922;
			
			public const int group_divider = 2131230923;
			
			public const int guideline_callotsum_details_left = 2131230925;
			
			public const int guideline_call_details_left = 2131230924;
			
			public const int guideline_ordersum_details_left = 2131230927;
			
			public const int guideline_order_details_left = 2131230926;
			
			public const int guideline_research_details_left = 2131230928;
			
			public const int home = 2131230929;
			
			public const int homeAsUp = 2131230930;
			
			public const int hybrid = 2131230931;
			
			public const int icon = 2131230932;
			
			public const int icon_group = 2131230933;
			
			public const int icon_only = 2131230934;
			
			public const int ifRoom = 2131230935;
			
			public const int image = 2131230936;
			
			public const int info = 2131230937;
			
			public const int input = 2131230938;
			
			public const int invisible = 2131230939;
			
			public const int italic = 2131230940;
			
			public const int item_touch_helper_previous_elevation = 2131230941;
			
			public const int ivAddIcon = 2131230942;
			
			public const int ivAddPatient = 2131230943;
			
			public const int ivArrow = 2131230944;
			
			public const int ivArrowDoctor = 2131230945;
			
			public const int ivArrowIcon = 2131230946;
			
			public const int ivArrowPatient = 2131230947;
			
			public const int ivBankIcon = 2131230948;
			
			public const int ivCalendarIcon = 2131230949;
			
			public const int ivCardIcon = 2131230950;
			
			public const int ivCashIcon = 2131230951;
			
			public const int ivClose = 2131230952;
			
			public const int ivDelete = 2131230953;
			
			public const int ivDeleteService = 2131230954;
			
			public const int ivDoctor = 2131230955;
			
			public const int ivDoctorBlue = 2131230956;
			
			public const int ivEditButtonView = 2131230957;
			
			public const int ivEditIcon = 2131230958;
			
			public const int ivEditPatientIcon = 2131230959;
			
			public const int ivIcon = 2131230960;
			
			public const int ivIconExit = 2131230961;
			
			public const int ivIconMyTimetable = 2131230962;
			
			public const int ivLogo = 2131230963;
			
			public const int ivNext = 2131230964;
			
			public const int ivPatient = 2131230965;
			
			public const int ivPatientBlue = 2131230966;
			
			public const int ivPatientIcon = 2131230967;
			
			public const int ivPrev = 2131230968;
			
			public const int ivTodayIcon = 2131230969;
			
			public const int labeled = 2131230970;
			
			public const int largeLabel = 2131230971;
			
			public const int left = 2131230972;
			
			public const int light = 2131230973;
			
			public const int line1 = 2131230974;
			
			public const int line3 = 2131230975;
			
			public const int listMode = 2131230976;
			
			public const int list_item = 2131230977;
			
			public const int LogInButton = 2131230730;
			
			public const int masked = 2131230978;
			
			public const int media_actions = 2131230979;
			
			public const int menu_search = 2131230980;
			
			public const int message = 2131230981;
			
			public const int META = 2131230731;
			
			public const int middle = 2131230982;
			
			public const int mini = 2131230983;
			
			public const int mtrl_child_content_container = 2131230984;
			
			public const int mtrl_internal_children_alpha_tag = 2131230985;
			
			public const int multiply = 2131230986;
			
			public const int mvMap = 2131230987;
			
			public const int MvvmCrossTagId = 2131230732;
			
			public const int MvxBindingTagUnique = 2131230733;
			
			public const int mvxsrlCallouts = 2131230988;
			
			public const int navigation_header_container = 2131230989;
			
			public const int never = 2131230990;
			
			public const int none = 2131230991;
			
			public const int normal = 2131230992;
			
			public const int notification_background = 2131230993;
			
			public const int notification_main_column = 2131230994;
			
			public const int notification_main_column_container = 2131230995;
			
			public const int outline = 2131230996;
			
			public const int packed = 2131230997;
			
			public const int parallax = 2131230998;
			
			public const int parent = 2131230999;
			
			public const int parentPanel = 2131231000;
			
			public const int parent_matrix = 2131231001;
			
			public const int percent = 2131231002;
			
			public const int pin = 2131231003;
			
			public const int progress_circular = 2131231004;
			
			public const int progress_horizontal = 2131231005;
			
			public const int radio = 2131231006;
			
			public const int right = 2131231007;
			
			public const int right_icon = 2131231008;
			
			public const int right_side = 2131231009;
			
			public const int rootLayout = 2131231010;
			
			public const int rvAddresses = 2131231011;
			
			public const int rvCalloutList = 2131231012;
			
			public const int rvCalloutOrders = 2131231013;
			
			public const int rvCalloutServices = 2131231014;
			
			public const int rvInfoFromPreanalytics = 2131231015;
			
			public const int rvPatients = 2131231016;
			
			public const int rvQuestionsFromPreanalytics = 2131231017;
			
			public const int rvServices = 2131231018;
			
			public const int rvTimetableItem = 2131231019;
			
			public const int rvTubesFromDb = 2131231020;
			
			public const int rvTubesFromPreanalytics = 2131231021;
			
			public const int satellite = 2131231023;
			
			public const int save_image_matrix = 2131231024;
			
			public const int save_non_transition_alpha = 2131231025;
			
			public const int save_scale_type = 2131231026;
			
			public const int screen = 2131231027;
			
			public const int scroll = 2131231028;
			
			public const int scrollable = 2131231032;
			
			public const int scrollIndicatorDown = 2131231029;
			
			public const int scrollIndicatorUp = 2131231030;
			
			public const int scrollView = 2131231031;
			
			public const int search_badge = 2131231033;
			
			public const int search_bar = 2131231034;
			
			public const int search_button = 2131231035;
			
			public const int search_close_btn = 2131231036;
			
			public const int search_edit_frame = 2131231037;
			
			public const int search_go_btn = 2131231038;
			
			public const int search_mag_icon = 2131231039;
			
			public const int search_plate = 2131231040;
			
			public const int search_src_text = 2131231041;
			
			public const int search_voice_btn = 2131231042;
			
			public const int secondWeekDay = 2131231043;
			
			public const int select_dialog_listview = 2131231044;
			
			public const int selected = 2131231045;
			
			public const int sevenWeekDay = 2131231046;
			
			public const int SHIFT = 2131230734;
			
			public const int shortcut = 2131231047;
			
			public const int showCustom = 2131231048;
			
			public const int showHome = 2131231049;
			
			public const int showTitle = 2131231050;
			
			public const int sixWeekDay = 2131231051;
			
			public const int smallLabel = 2131231052;
			
			public const int smvSelectedMarker = 2131231053;
			
			public const int snackbar_action = 2131231054;
			
			public const int snackbar_text = 2131231055;
			
			public const int snap = 2131231056;
			
			public const int snapMargins = 2131231057;
			
			public const int spacer = 2131231058;
			
			public const int split_action_bar = 2131231059;
			
			public const int spread = 2131231060;
			
			public const int spread_inside = 2131231061;
			
			public const int src_atop = 2131231062;
			
			public const int src_in = 2131231063;
			
			public const int src_over = 2131231064;
			
			public const int sSwitch = 2131231022;
			
			public const int standard = 2131231065;
			
			public const int start = 2131231066;
			
			public const int status_bar_latest_event_content = 2131231067;
			
			public const int stretch = 2131231068;
			
			public const int submenuarrow = 2131231069;
			
			public const int submit_area = 2131231070;
			
			public const int SYM = 2131230735;
			
			public const int tabMode = 2131231071;
			
			public const int tag_transition_group = 2131231072;
			
			public const int tag_unhandled_key_event_manager = 2131231073;
			
			public const int tag_unhandled_key_listeners = 2131231074;
			
			public const int terrain = 2131231075;
			
			public const int text = 2131231076;
			
			public const int text2 = 2131231077;
			
			public const int textinput_counter = 2131231082;
			
			public const int textinput_error = 2131231083;
			
			public const int textinput_helper_text = 2131231084;
			
			public const int textSpacerNoButtons = 2131231078;
			
			public const int textSpacerNoTitle = 2131231079;
			
			public const int textStart = 2131231080;
			
			public const int text_input_password_toggle = 2131231081;
			
			public const int thirdWeekDay = 2131231085;
			
			public const int time = 2131231086;
			
			public const int title = 2131231087;
			
			public const int titleDividerNoCustom = 2131231088;
			
			public const int title_template = 2131231089;
			
			public const int toolbar = 2131231090;
			
			public const int top = 2131231091;
			
			public const int topPanel = 2131231092;
			
			public const int touch_outside = 2131231093;
			
			public const int transition_current_scene = 2131231094;
			
			public const int transition_layout_save = 2131231095;
			
			public const int transition_position = 2131231096;
			
			public const int transition_scene_layoutid_cache = 2131231097;
			
			public const int transition_transform = 2131231098;
			
			public const int tvAddress = 2131231099;
			
			public const int tvAddressTitle = 2131231100;
			
			public const int tvBank = 2131231101;
			
			public const int tvBarcodeTitle = 2131231102;
			
			public const int tvBirthDay = 2131231103;
			
			public const int tvBirthDayPatient = 2131231104;
			
			public const int tvCallourCreatorName = 2131231105;
			
			public const int tvCalloutAddressDescription = 2131231106;
			
			public const int tvCalloutAddressTitle = 2131231107;
			
			public const int tvCalloutCommentToAddress = 2131231108;
			
			public const int tvCalloutCommentToAddressTitle = 2131231109;
			
			public const int tvCalloutCreationDate = 2131231110;
			
			public const int tvCalloutCreationDateTitle = 2131231111;
			
			public const int tvCalloutCreatorTitle = 2131231112;
			
			public const int tvCalloutPatientsTitle = 2131231113;
			
			public const int tvCalloutPlanningDateTime = 2131231114;
			
			public const int tvCalloutPlanningTitle = 2131231115;
			
			public const int tvCalloutServiceName = 2131231116;
			
			public const int tvCalloutServicesTitle = 2131231117;
			
			public const int tvCalloutStatus = 2131231118;
			
			public const int tvCalloutStatusTitle = 2131231119;
			
			public const int tvCalloutSumTitle = 2131231120;
			
			public const int tvCalloutTargetPlaceDescription = 2131231121;
			
			public const int tvCalloutTargetPlaceTitle = 2131231122;
			
			public const int tvCard = 2131231123;
			
			public const int tvCash = 2131231124;
			
			public const int tvClearButton = 2131231125;
			
			public const int tvCode = 2131231126;
			
			public const int tvComment = 2131231127;
			
			public const int tvComplitedOrders = 2131231128;
			
			public const int tvCount = 2131231129;
			
			public const int tvCountCode = 2131231130;
			
			public const int tvCountDays = 2131231131;
			
			public const int tvCountDiscount = 2131231132;
			
			public const int tvCountDiscountPrice = 2131231133;
			
			public const int tvCountPrice = 2131231134;
			
			public const int tvDate = 2131231135;
			
			public const int tvDay = 2131231136;
			
			public const int tvDays = 2131231137;
			
			public const int tvDiscount = 2131231138;
			
			public const int tvDiscountCode = 2131231139;
			
			public const int tvDiscountName = 2131231140;
			
			public const int tvDiscountPrice = 2131231141;
			
			public const int tvDoctorEmpty = 2131231142;
			
			public const int tvDoctorName = 2131231143;
			
			public const int tvDoctorTitle = 2131231144;
			
			public const int tvEmail = 2131231145;
			
			public const int tvEmptyQuestions = 2131231146;
			
			public const int tvExit = 2131231147;
			
			public const int tvFirstName = 2131231148;
			
			public const int tvFrom = 2131231149;
			
			public const int tvFromTitle = 2131231150;
			
			public const int tvGender = 2131231151;
			
			public const int tvInfo = 2131231152;
			
			public const int tvInfoFromPreanalyticsTitle = 2131231153;
			
			public const int tvLastNameTitle = 2131231154;
			
			public const int tvLoadingState = 2131231155;
			
			public const int tvMyTimetable = 2131231156;
			
			public const int tvName = 2131231157;
			
			public const int tvNumberDiscount = 2131231158;
			
			public const int tvOddMoney = 2131231159;
			
			public const int tvOk = 2131231160;
			
			public const int tvOrderPriceTitle = 2131231161;
			
			public const int tvOrdersSum = 2131231162;
			
			public const int tvOrdersSumTitle = 2131231163;
			
			public const int tvPaternalName = 2131231164;
			
			public const int tvPatientEmpty = 2131231165;
			
			public const int tvPatientName = 2131231166;
			
			public const int tvPatientTitle = 2131231167;
			
			public const int tvPay = 2131231168;
			
			public const int tvPhoneNumber = 2131231169;
			
			public const int tvPrice = 2131231170;
			
			public const int tvQuantity = 2131231171;
			
			public const int tvQuestion = 2131231172;
			
			public const int tvQuestions = 2131231173;
			
			public const int tvQuestionsFromPreanalyticsTitle = 2131231174;
			
			public const int tvReceivedFromCustomer = 2131231175;
			
			public const int tvResearchCode = 2131231176;
			
			public const int tvResearchName = 2131231177;
			
			public const int tvSave = 2131231178;
			
			public const int tvServiceButton = 2131231179;
			
			public const int tvServices = 2131231180;
			
			public const int tvServicesSum = 2131231181;
			
			public const int tvServicesSumTitle = 2131231182;
			
			public const int tvServiseName = 2131231183;
			
			public const int tvSpend = 2131231184;
			
			public const int tvStatus = 2131231185;
			
			public const int tvStatusTitle = 2131231186;
			
			public const int tvSumTitle = 2131231187;
			
			public const int tvTime = 2131231188;
			
			public const int tvTimeTitle = 2131231189;
			
			public const int tvTitle = 2131231190;
			
			public const int tvTo = 2131231191;
			
			public const int tvToPay = 2131231192;
			
			public const int tvToPayTitle = 2131231193;
			
			public const int tvToTitle = 2131231194;
			
			public const int tvTubes = 2131231195;
			
			public const int tvWebcode = 2131231197;
			
			public const int tvWebCodeTitle = 2131231196;
			
			public const int underline = 2131231198;
			
			public const int uniform = 2131231199;
			
			public const int unlabeled = 2131231200;
			
			public const int up = 2131231201;
			
			public const int useLogo = 2131231202;
			
			public const int vAddButton = 2131231203;
			
			public const int vEvent = 2131231204;
			
			public const int viewPager = 2131231208;
			
			public const int view_offset_helper = 2131231209;
			
			public const int visible = 2131231210;
			
			public const int vLine = 2131231205;
			
			public const int vLineNumber2 = 2131231206;
			
			public const int vTubesColor = 2131231207;
			
			public const int wdvWeekDays = 2131231211;
			
			public const int wide = 2131231212;
			
			public const int withText = 2131231213;
			
			public const int wrap = 2131231214;
			
			public const int wrap_content = 2131231215;
			
			// aapt resource value: 0x7f0801f0
			public const int action_save = 2131231216;
			
			// aapt resource value: 0x7f0801f1
			public const int clDate = 2131231217;
			
			// aapt resource value: 0x7f0801f2
			public const int clGreen = 2131231218;
			
			// aapt resource value: 0x7f0801f3
			public const int iv_today_icon = 2131231219;
			
			// aapt resource value: 0x7f0801f4
			public const int menu_done = 2131231220;
			
			// aapt resource value: 0x7f0801f5
			public const int menu_filter = 2131231221;
			
			// aapt resource value: 0x7f0801f6
			public const int tvDateFrom = 2131231222;
			
			// aapt resource value: 0x7f0801f7
			public const int tvDateTo = 2131231223;
			public const int action_map = 2131232512;
			
			public const int tabLayout = 2131232513;
			
			public const int tvAddOrder = 2131232514;
			
			public const int tvClose = 2131232515;
			
			public const int tvDeleteService = 2131232516;
			
			public const int tvEditPatient = 2131232517;
			
			public const int tvEditServices = 2131232518;
			
			public const int tvNext = 2131232519;
			
			public const int tvOrderSubstance = 2131232520;
			
			public const int tvPrev = 2131232521;
			
			public const int tvProceed = 2131232522;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Integer {
			
			public const int abc_config_activityDefaultDur = 2131296256;
			
			public const int abc_config_activityShortDur = 2131296257;
			
			public const int app_bar_elevation_anim_duration = 2131296258;
			
			public const int bottom_sheet_slide_duration = 2131296259;
			
			public const int cancel_button_image_alpha = 2131296260;
			
			public const int config_tooltipAnimTime = 2131296261;
			
			public const int design_snackbar_text_max_lines = 2131296262;
			
			public const int design_tab_indicator_anim_duration_ms = 2131296263;
			
			public const int google_play_services_version = 2131296264;
			
			public const int hide_password_duration = 2131296265;
			
			public const int mtrl_btn_anim_delay_ms = 2131296266;
			
			public const int mtrl_btn_anim_duration_ms = 2131296267;
			
			public const int mtrl_chip_anim_duration = 2131296268;
			
			public const int mtrl_tab_indicator_anim_duration_ms = 2131296269;
			
			public const int show_password_duration = 2131296270;
			
			public const int status_bar_notification_info_maxnum = 2131296271;
			
			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer()
			{
			}
		}
		
		public class Interpolator {
			
			public const int mtrl_fast_out_linear_in = 2131361792;
			
			public const int mtrl_fast_out_slow_in = 2131361793;
			
			public const int mtrl_linear = 2131361794;
			
			public const int mtrl_linear_out_slow_in = 2131361795;
			
			static Interpolator()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator()
			{
			}
		}
		
		public class Layout {
			
			public const int abc_action_bar_title_item = 2131427328;
			
			public const int abc_action_bar_up_container = 2131427329;
			
			public const int abc_action_menu_item_layout = 2131427330;
			
			public const int abc_action_menu_layout = 2131427331;
			
			public const int abc_action_mode_bar = 2131427332;
			
			public const int abc_action_mode_close_item_material = 2131427333;
			
			public const int abc_activity_chooser_view = 2131427334;
			
			public const int abc_activity_chooser_view_list_item = 2131427335;
			
			public const int abc_alert_dialog_button_bar_material = 2131427336;
			
			public const int abc_alert_dialog_material = 2131427337;
			
			public const int abc_alert_dialog_title_material = 2131427338;
			
			public const int abc_cascading_menu_item_layout = 2131427339;
			
			public const int abc_dialog_title_material = 2131427340;
			
			public const int abc_expanded_menu_layout = 2131427341;
			
			public const int abc_list_menu_item_checkbox = 2131427342;
			
			public const int abc_list_menu_item_icon = 2131427343;
			
			public const int abc_list_menu_item_layout = 2131427344;
			
			public const int abc_list_menu_item_radio = 2131427345;
			
			public const int abc_popup_menu_header_item_layout = 2131427346;
			
			public const int abc_popup_menu_item_layout = 2131427347;
			
			public const int abc_screen_content_include = 2131427348;
			
			public const int abc_screen_simple = 2131427349;
			
			public const int abc_screen_simple_overlay_action_mode = 2131427350;
			
			public const int abc_screen_toolbar = 2131427351;
			
			public const int abc_search_dropdown_item_icons_2line = 2131427352;
			
			public const int abc_search_view = 2131427353;
			
			public const int abc_select_dialog_material = 2131427354;
			
			public const int abc_tooltip = 2131427355;
			
			public const int activation_code_screen = 2131427356;
			
			public const int address_item_view = 2131427358;
			
			public const int add_schedule_view = 2131427357;
			
			public const int autocomplete_callout_services_screen = 2131427360;
			
			public const int autocomplete_callout_service_item = 2131427359;
			
			public const int autocomplete_discounts_screen = 2131427362;
			
			public const int autocomplete_discount_item = 2131427361;
			
			public const int autocomplete_doctors_patients_screen = 2131427364;
			
			public const int autocomplete_doctor_patient_item = 2131427363;
			
			public const int autocomplete_order_services_screen = 2131427366;
			
			public const int autocomplete_order_service_item = 2131427365;
			
			public const int bottom_bar_item = 2131427367;
			
			public const int calendar_day_view = 2131427368;
			
			public const int calendar_view = 2131427369;
			
			public const int call_screen = 2131427370;
			
			public const int callout_fragment_layout = 2131427371;
			
			public const int callout_list_item_layout = 2131427372;
			
			public const int callout_order_item_layout = 2131427373;
			
			public const int callout_service_item_layout = 2131427374;
			
			public const int design_bottom_navigation_item = 2131427375;
			
			public const int design_bottom_sheet_dialog = 2131427376;
			
			public const int design_layout_snackbar = 2131427377;
			
			public const int design_layout_snackbar_include = 2131427378;
			
			public const int design_layout_tab_icon = 2131427379;
			
			public const int design_layout_tab_text = 2131427380;
			
			public const int design_menu_item_action_area = 2131427381;
			
			public const int design_navigation_item = 2131427382;
			
			public const int design_navigation_item_header = 2131427383;
			
			public const int design_navigation_item_separator = 2131427384;
			
			public const int design_navigation_item_subheader = 2131427385;
			
			public const int design_navigation_menu = 2131427386;
			
			public const int design_navigation_menu_item = 2131427387;
			
			public const int design_text_input_password_icon = 2131427388;
			
			public const int filter_screen = 2131427389;
			
			public const int input_dialog = 2131427390;
			
			public const int login_screen = 2131427391;
			
			public const int map_fragment_layout = 2131427392;
			
			public const int mtrl_layout_snackbar = 2131427393;
			
			public const int mtrl_layout_snackbar_include = 2131427394;
			
			public const int notification_action = 2131427395;
			
			public const int notification_action_tombstone = 2131427396;
			
			public const int notification_media_action = 2131427397;
			
			public const int notification_media_cancel_action = 2131427398;
			
			public const int notification_template_big_media = 2131427399;
			
			public const int notification_template_big_media_custom = 2131427400;
			
			public const int notification_template_big_media_narrow = 2131427401;
			
			public const int notification_template_big_media_narrow_custom = 2131427402;
			
			public const int notification_template_custom_big = 2131427403;
			
			public const int notification_template_icon_group = 2131427404;
			
			public const int notification_template_lines_media = 2131427405;
			
			public const int notification_template_media = 2131427406;
			
			public const int notification_template_media_custom = 2131427407;
			
			public const int notification_template_part_chronometer = 2131427408;
			
			public const int notification_template_part_time = 2131427409;
			
			public const int order_info_layout = 2131427410;
			
			public const int order_preanalytics_info_item = 2131427411;
			
			public const int order_preanalytics_question_item = 2131427412;
			
			public const int order_service_item_layout = 2131427413;
			
			public const int order_tubes_from_preanalytics_item_screen = 2131427414;
			
			public const int order_tubes_item_screen = 2131427415;
			
			public const int patient_screen = 2131427416;
			
			public const int payment_method_screen = 2131427417;
			
			public const int payment_screen = 2131427418;
			
			public const int profile = 2131427419;
			
			public const int select_address_view = 2131427420;
			
			public const int select_dialog_item_material = 2131427421;
			
			public const int select_dialog_multichoice_material = 2131427422;
			
			public const int select_dialog_singlechoice_material = 2131427423;
			
			public const int selected_marker_layout = 2131427424;
			
			public const int support_simple_spinner_dropdown_item = 2131427425;
			
			public const int time_item = 2131427426;
			
			public const int timetable_item_screen = 2131427427;
			
			public const int timetable_screen = 2131427428;
			
			public const int weekdays_layout = 2131427429;
			
			// aapt resource value: 0x7f0b0066
			public const int activity_activation = 2131427430;
			
			// aapt resource value: 0x7f0b0067
			public const int activity_add_schedule = 2131427431;
			
			// aapt resource value: 0x7f0b0068
			public const int activity_authorization = 2131427432;
			
			// aapt resource value: 0x7f0b0069
			public const int activity_autocomplete_callout_services = 2131427433;
			
			// aapt resource value: 0x7f0b006a
			public const int activity_autocomplete_discount = 2131427434;
			
			// aapt resource value: 0x7f0b006b
			public const int activity_autocomplete_doctor_patient = 2131427435;
			
			// aapt resource value: 0x7f0b006c
			public const int activity_autocomplete_order_services = 2131427436;
			
			// aapt resource value: 0x7f0b006d
			public const int activity_edit_patient = 2131427437;
			
			// aapt resource value: 0x7f0b006e
			public const int activity_filter = 2131427438;
			
			// aapt resource value: 0x7f0b006f
			public const int activity_payment = 2131427439;
			
			// aapt resource value: 0x7f0b0070
			public const int activity_payments_method = 2131427440;
			
			// aapt resource value: 0x7f0b0071
			public const int activity_select_address = 2131427441;
			
			// aapt resource value: 0x7f0b0072
			public const int activity_working_days = 2131427442;
			
			// aapt resource value: 0x7f0b0073
			public const int fragment_callout_list = 2131427443;
			
			// aapt resource value: 0x7f0b0074
			public const int fragment_profile = 2131427444;
			public const int activity_calendar = 2131429120;
			
			public const int activity_callout_info = 2131429121;
			
			public const int activity_main = 2131429122;
			
			public const int activity_map = 2131429123;
			
			public const int activity_order_info = 2131429124;
			
			public const int item_calendar_day = 2131429125;
			
			public const int item_callout_order = 2131429126;
			
			public const int item_callout_service = 2131429127;
			
			public const int item_order_material = 2131429128;
			
			public const int item_order_service = 2131429129;
			
			public const int item_preanalytic_info = 2131429130;
			
			public const int item_preanalytic_question = 2131429131;
			
			public const int item_preanalytic_tube = 2131429132;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class Menu {
			
			// aapt resource value: 0x7f0c0000
			public const int done_menu = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int filter_menu = 2131492865;
			
			// aapt resource value: 0x7f0c0002
			public const int search_autocomplete = 2131492866;
			
			// aapt resource value: 0x7f0c0003
			public const int search_autocomplete_with_done_menu = 2131492867;
			
			// aapt resource value: 0x7f0c0004
			public const int SaveMenu = 2131492868;
			
			// aapt resource value: 0x7f0c0005
			public const int search__check_menu = 2131492869;
			
			// aapt resource value: 0x7f0c0006
			public const int search_plus_menu = 2131492870;
			// aapt resource value: 0x7f0c0700
			public const int main_menu = 2131494656;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		public class Attribute {
			
			// aapt resource value: 0x7f010000
			public const int allowed_chars = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int char_representation = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int denied_chars = 2130771970;
			
			// aapt resource value: 0x7f010003
			public const int keep_hint = 2130771971;
			
			// aapt resource value: 0x7f010004
			public const int mask = 2130771972;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Color {
			
			// aapt resource value: 0x7f040000
			public const int callout_green = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int callout_orange = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int colorActiveDay = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int colorActiveMonthDay = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int colorInactiveDay = 2130968580;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f060000
			public const int user_green = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int user_orange = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int user_red = 2131099650;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Styleable {
			
			public static int[] MaskedEditText = new int[] {
					2130771968,
					2130771969,
					2130771970,
					2130771971,
					2130771972};
			
			// aapt resource value: 0
			public const int MaskedEditText_allowed_chars = 0;
			
			// aapt resource value: 1
			public const int MaskedEditText_char_representation = 1;
			
			// aapt resource value: 2
			public const int MaskedEditText_denied_chars = 2;
			
			// aapt resource value: 3
			public const int MaskedEditText_keep_hint = 3;
			
			// aapt resource value: 4
			public const int MaskedEditText_mask = 4;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
		
	}
}
#pragma warning restore 1591
