#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("VALLATIA.Droid.Resource", IsApplication=true)]

namespace VALLATIA.Droid
{
	public partial class Resource
	{
		public partial class Color
		{
			// aapt resource values: 0x7f050000 upward
			public const int MenuActiveBackground = 2131034112;
			public const int MenuActiveText = 2131034113;
			public const int MenuBackground = 2131034114;
			public const int MenuSelectedBackground = 2131034115;
			public const int MenuSelectedText = 2131034116;
			public const int MenuText = 2131034117;
			public const int WebViewBackgroundColor = 2131034118;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public partial class Dimension
		{
			// aapt resource values: 0x7f060000 upward
			public const int LogoCompanyDimens = 2131099648;
			
			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension()
			{
			}
		}
		
		public partial class Drawable
		{
			// aapt resource values: 0x7f070000 upward
			public const int BackgroundRed = 2131165184;
			public const int btn_check_leftpad = 2131165185;
			public const int diagnosys_normal = 2131165186;
			public const int Logo_JF = 2131165187;
			public const int spinner_red = 2131165188;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			// aapt resource values: 0x7f080000 upward
			public const int action_search = 2131230720;
			public const int ActionChoice_button_backup = 2131230721;
			public const int ActionChoice_button_diagnostic_device = 2131230722;
			public const int ActionChoice_button_precoding = 2131230723;
			public const int addBranolioButton = 2131230724;
			public const int addBranolioLabel = 2131230725;
			public const int addNonBranolioButton = 2131230726;
			public const int addNonBranolioLabel = 2131230727;
			public const int AltEditText = 2131230728;
			public const int AltTextView = 2131230729;
			public const int BlankPrecoding = 2131230730;
			public const int BlankPrecodingMavik = 2131230731;
			public const int BlankPrecodingTree = 2131230732;
			public const int branolioLabel1 = 2131230733;
			public const int branolioLabel2 = 2131230734;
			public const int branolioTable = 2131230735;
			public const int branolioview_AccesList = 2131230736;
			public const int branolioview_AccesSerial = 2131230737;
			public const int branolioview_cloning = 2131230738;
			public const int branolioview_hasAccessories_creation_row = 2131230739;
			public const int branolioview_hasAccessories_row = 2131230740;
			public const int branolioview_modelList = 2131230741;
			public const int branolioview_NoAccessories = 2131230742;
			public const int branolioview_PresenceButton = 2131230743;
			public const int branolioview_serialNumber = 2131230744;
			public const int branolioview_YesAccessories = 2131230745;
			public const int btnSignIn = 2131230746;
			public const int buy_license = 2131230747;
			public const int cancel = 2131230748;
			public const int cancel_changes = 2131230749;
			public const int cart = 2131230750;
			public const int cart_badge = 2131230751;
			public const int chkRememberMe = 2131230752;
			public const int cloningView_PresenceButton = 2131230753;
			public const int company = 2131230754;
			public const int companyLabel = 2131230755;
			public const int confirmPassword = 2131230756;
			public const int confirmPasswordLabel = 2131230757;
			public const int confirmRow = 2131230758;
			public const int describe_balance = 2131230759;
			public const int describe_selection = 2131230760;
			public const int device_background = 2131230761;
			public const int DeviceChoiceLabel = 2131230762;
			public const int deviceListButton = 2131230763;
			public const int DiagnosticsLabel = 2131230764;
			public const int edit = 2131230765;
			public const int email = 2131230766;
			public const int emailEditableLabel = 2131230767;
			public const int emailLabel = 2131230768;
			public const int fax = 2131230769;
			public const int faxLabel = 2131230770;
			public const int firstName = 2131230771;
			public const int firstNameLabel = 2131230772;
			public const int goto_wallet_image_my_data = 2131230773;
			public const int goto_wallet_image_my_products = 2131230774;
			public const int goto_wallet_layout_my_products = 2131230775;
			public const int goto_wallet_my_data = 2131230776;
			public const int Group9 = 2131230777;
			public const int hasBranolioTools = 2131230778;
			public const int hasNonBranolioTools = 2131230779;
			public const int hasntBranolioTools = 2131230780;
			public const int hasntNonBranolioTools = 2131230781;
			public const int help = 2131230782;
			public const int interest_Cloning_devices = 2131230783;
			public const int interest_Electronic_key_cutter = 2131230784;
			public const int interest_Expos_events = 2131230785;
			public const int interest_Keys = 2131230786;
			public const int interest_Mechanical_key_cutter = 2131230787;
			public const int interest_Other = 2131230788;
			public const int interest_Transponder = 2131230789;
			public const int interestedInLabel = 2131230790;
			public const int invite = 2131230791;
			public const int KeyNumberPicker1 = 2131230792;
			public const int KeyNumberPicker2 = 2131230793;
			public const int KeyNumberPicker3 = 2131230794;
			public const int KeyNumberPicker4 = 2131230795;
			public const int KeyNumberPicker5 = 2131230796;
			public const int KeyNumberPicker6 = 2131230797;
			public const int KeyPositionNumberPicker = 2131230798;
			public const int label1 = 2131230799;
			public const int lastName = 2131230800;
			public const int lastNameLabel = 2131230801;
			public const int layoutProgressIndicator = 2131230802;
			public const int lblAttuneWarn = 2131230803;
			public const int linear_label_layout_wallet = 2131230804;
			public const int logo = 2131230805;
			public const int LogoutLabel = 2131230806;
			public const int MainLabel = 2131230807;
			public const int menu_edit = 2131230808;
			public const int menumapcancel_item = 2131230809;
			public const int menumore_item = 2131230810;
			public const int menuproducts_item = 2131230811;
			public const int menurefresh_item = 2131230812;
			public const int menureset_item = 2131230813;
			public const int menusearch_item = 2131230814;
			public const int menuView_item = 2131230815;
			public const int MyMarketLabel = 2131230816;
			public const int MyProfileLabel = 2131230817;
			public const int MyWalletWebViewFragment_myWalletWebView = 2131230818;
			public const int nationsComboBox = 2131230819;
			public const int nationsLabel = 2131230820;
			public const int NewRadioButton = 2131230821;
			public const int newsletterCheckBox = 2131230822;
			public const int next = 2131230823;
			public const int nonBranolioLabel1 = 2131230824;
			public const int nonBranolioLabel2 = 2131230825;
			public const int nonBranolioTable = 2131230826;
			public const int nonbranolioview_typeList = 2131230827;
			public const int ObdLabel = 2131230828;
			public const int OkButton = 2131230829;
			public const int oldPassword = 2131230830;
			public const int oldPasswordLabel = 2131230831;
			public const int OldRadioButton = 2131230832;
			public const int oldRow = 2131230833;
			public const int pager = 2131230834;
			public const int password = 2131230835;
			public const int passwordLabel = 2131230836;
			public const int passwordRow = 2131230837;
			public const int phone = 2131230838;
			public const int phoneLabel = 2131230839;
			public const int precoding_manager = 2131230840;
			public const int precoding_mavicmini = 2131230841;
			public const int print = 2131230842;
			public const int privacy = 2131230843;
			public const int privacyCheckBox = 2131230844;
			public const int privacyLabel = 2131230845;
			public const int refresh = 2131230846;
			public const int registerUser = 2131230847;
			public const int save = 2131230848;
			public const int save_changes = 2131230849;
			public const int skip = 2131230850;
			public const int spinner = 2131230851;
			public const int submit = 2131230852;
			public const int submitRight = 2131230853;
			public const int tabs = 2131230854;
			public const int text = 2131230855;
			public const int transaction_amount = 2131230856;
			public const int transaction_date = 2131230857;
			public const int transaction_description = 2131230858;
			public const int transaction_list = 2131230859;
			public const int transaction_state = 2131230860;
			public const int txtEmail = 2131230861;
			public const int txtPassword = 2131230862;
			public const int updateProgress = 2131230863;
			public const int updateStatus = 2131230864;
			public const int vin_listView = 2131230865;
			public const int vin_txtBox = 2131230866;
			public const int vin_writeButton = 2131230867;
			public const int WebView = 2131230868;
			public const int whoamiComboBox = 2131230869;
			public const int whoamiLabel = 2131230870;
			public const int WriteLabel = 2131230871;
			public const int accept = 2131230872;
			public const int content_frame = 2131230873;
			public const int eeprom_initial = 2131230874;
			public const int login = 2131230875;
			public const int menu_frame = 2131230876;
			public const int register = 2131230877;
			public const int search = 2131230878;
			public const int send = 2131230879;
			public const int update = 2131230880;
			public const int upload = 2131230881;
			public const int settings = 2131230882;
			public const int bluetooth_message = 2131230883;
			public const int connecting = 2131230884;
			public const int device_list = 2131230885;
			public const int no_device = 2131230886;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			// aapt resource values: 0x7f0b0000 upward
			public const int ActionChoice = 2131427328;
			public const int branolio_row = 2131427329;
			public const int cart_action = 2131427330;
			public const int editable_label = 2131427331;
			public const int EditProfileWithWallet = 2131427332;
			public const int fragment_user = 2131427333;
			public const int FragmentCrossWebView = 2131427334;
			public const int FragmentMyWallet = 2131427335;
			public const int FragmentPreCodingChoice = 2131427336;
			public const int FragmentPreCodingVin = 2131427337;
			public const int holden_commodore_data = 2131427338;
			public const int menu = 2131427339;
			public const int MultiLineTextView = 2131427340;
			public const int my_data_fragment = 2131427341;
			public const int my_products = 2131427342;
			public const int MyWalletTransactionCell = 2131427343;
			public const int MyWalletWebViewFragment = 2131427344;
			public const int non_branolio_row = 2131427345;
			public const int pre_registration = 2131427346;
			public const int profile_dropdown = 2131427347;
			public const int settings = 2131427348;
			public const int spinnerlayout = 2131427349;
			public const int diagnostics = 2131427350;
			public const int eeprom = 2131427351;
			public const int login = 2131427352;
			public const int main = 2131427353;
			public const int device_choice = 2131427354;
			public const int device_row = 2131427355;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class Menu
		{
			// aapt resource values: 0x7f0c0000 upward
			public const int my_web_app = 2131492864;
			public const int profile = 2131492865;
			public const int main = 2131492866;
			
			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu()
			{
			}
		}
		
		public partial class Raw
		{
			// aapt resource values: 0x7f0e0000 upward
			public const int apn = 2131623936;
			
			static Raw()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw()
			{
			}
		}
		
		public partial class String
		{
			// aapt resource values: 0x7f0f0000 upward
			public const int attune_connection = 2131689472;
			public const int contact_us = 2131689473;
			public const int not_a_MyTORLAVAN_member_yet_please_register_here = 2131689474;
			public const int not_a_MyTORLAVAN_member_yet_please_register_here_HINT = 2131689475;
			public const int register_here = 2131689476;
			public const int abort = 2131689477;
			public const int cancel = 2131689478;
			public const int no = 2131689479;
			public const int ok = 2131689480;
			public const int retry = 2131689481;
			public const int title_diagnostics = 2131689482;
			public const int title_eeprom = 2131689483;
			public const int title_main = 2131689484;
			public const int title_write = 2131689485;
			public const int yes = 2131689486;
			public const int title_device_choice = 2131689487;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public partial class Styleable
		{
			public static int[] ActionBar;
			public static int[] ActionBarLayout;
			public static int[] ActionMenuItemView;
			public static int[] ActionMenuView;
			public static int[] ActionMode;
			public static int[] ActivityChooserView;
			public static int[] AlertDialog;
			public static int[] AltTextView;
			public static int[] AnimatedStateListDrawableCompat;
			public static int[] AnimatedStateListDrawableItem;
			public static int[] AnimatedStateListDrawableTransition;
			public static int[] AppBarLayout;
			public static int[] AppBarLayoutStates;
			public static int[] AppBarLayout_Layout;
			public static int[] AppCompatImageView;
			public static int[] AppCompatSeekBar;
			public static int[] AppCompatTextHelper;
			public static int[] AppCompatTextView;
			public static int[] AppCompatTheme;
			public static int[] BottomAppBar;
			public static int[] BottomNavigationView;
			public static int[] BottomSheetBehavior_Layout;
			public static int[] ButtonBarLayout;
			public static int[] CardView;
			public static int[] Chip;
			public static int[] ChipGroup;
			public static int[] CollapsingToolbarLayout;
			public static int[] CollapsingToolbarLayout_Layout;
			public static int[] ColorStateListItem;
			public static int[] CompoundButton;
			public static int[] CoordinatorLayout;
			public static int[] CoordinatorLayout_Layout;
			public static int[] DesignTheme;
			public static int[] DrawerArrowToggle;
			public static int[] EditableLabel;
			public static int[] FloatingActionButton;
			public static int[] FloatingActionButton_Behavior_Layout;
			public static int[] FlowLayout;
			public static int[] FontFamily;
			public static int[] FontFamilyFont;
			public static int[] ForegroundLinearLayout;
			public static int[] Fragment;
			public static int[] FragmentContainerView;
			public static int[] GradientColor;
			public static int[] GradientColorItem;
			public static int[] LinearLayoutCompat;
			public static int[] LinearLayoutCompat_Layout;
			public static int[] ListPopupWindow;
			public static int[] MaterialButton;
			public static int[] MaterialCardView;
			public static int[] MaterialComponentsTheme;
			public static int[] MenuGroup;
			public static int[] MenuItem;
			public static int[] MenuView;
			public static int[] NavigationView;
			public static int[] PopupWindow;
			public static int[] PopupWindowBackgroundState;
			public static int[] RecycleListView;
			public static int[] RecyclerView;
			public static int[] ScrimInsetsFrameLayout;
			public static int[] ScrollingViewBehavior_Layout;
			public static int[] SearchView;
			public static int[] Snackbar;
			public static int[] SnackbarLayout;
			public static int[] Spinner;
			public static int[] StateListDrawable;
			public static int[] StateListDrawableItem;
			public static int[] SwitchCompat;
			public static int[] TabItem;
			public static int[] TabLayout;
			public static int[] TextAppearance;
			public static int[] TextInputLayout;
			public static int[] ThemeEnforcement;
			public static int[] Toolbar;
			public static int[] View;
			public static int[] ViewBackgroundHelper;
			public static int[] ViewStubCompat;
			
			// Indexes into Styleable.EditableLabel (its attrs sorted by id: text, type)
			public const int EditableLabel_text = 0;
			public const int EditableLabel_type = 1;
			
			static Styleable()
			{
				ActionBar = new int[] { 2130903090, 2130903091, 2130903092, 2130903187, 2130903188, 2130903189, 2130903190, 2130903191, 2130903192, 2130903206, 2130903211, 2130903212, 2130903231, 2130903273, 2130903278, 2130903283, 2130903284, 2130903286, 2130903296, 2130903306, 2130903345, 2130903357, 2130903374, 2130903378, 2130903379, 2130903426, 2130903429, 2130903500, 2130903510 };
				ActionBarLayout = new int[] { 16842931 };
				ActionMenuItemView = new int[] { 16843071 };
				ActionMenuView = new int[] { -1 };
				ActionMode = new int[] { 2130903090, 2130903091, 2130903168, 2130903273, 2130903429, 2130903510 };
				ActivityChooserView = new int[] { 2130903236, 2130903297 };
				AlertDialog = new int[] { 16842994, 2130903124, 2130903125, 2130903334, 2130903335, 2130903354, 2130903402, 2130903403 };
				AltTextView = new int[] { 2130903081 };
				AnimatedStateListDrawableCompat = new int[] { 16843036, 16843156, 16843157, 16843158, 16843532, 16843533 };
				AnimatedStateListDrawableItem = new int[] { 16842960, 16843161 };
				AnimatedStateListDrawableTransition = new int[] { 16843161, 16843849, 16843850, 16843851 };
				AppBarLayout = new int[] { 16842964, 16843919, 16844096, 2130903231, 2130903237, 2130903327 };
				AppBarLayoutStates = new int[] { 2130903416, 2130903417, 2130903418, 2130903419 };
				AppBarLayout_Layout = new int[] { 2130903325, 2130903326 };
				AppCompatImageView = new int[] { 16843033, 2130903413, 2130903498, 2130903499 };
				AppCompatSeekBar = new int[] { 16843074, 2130903495, 2130903496, 2130903497 };
				AppCompatTextHelper = new int[] { 16842804, 16843117, 16843118, 16843119, 16843120, 16843666, 16843667 };
				AppCompatTextView = new int[] { 16842804, 2130903085, 2130903086, 2130903087, 2130903088, 2130903089, 2130903216, 2130903217, 2130903218, 2130903219, 2130903221, 2130903222, 2130903223, 2130903224, 2130903256, 2130903259, 2130903267, 2130903314, 2130903328, 2130903462, 2130903488 };
				AppCompatTheme = new int[] { 16842839, 16842926, 2130903040, 2130903041, 2130903042, 2130903043, 2130903044, 2130903045, 2130903046, 2130903047, 2130903048, 2130903049, 2130903050, 2130903051, 2130903052, 2130903054, 2130903055, 2130903056, 2130903057, 2130903058, 2130903059, 2130903060, 2130903061, 2130903062, 2130903063, 2130903064, 2130903065, 2130903066, 2130903067, 2130903068, 2130903069, 2130903070, 2130903073, 2130903074, 2130903075, 2130903076, 2130903077, 2130903084, 2130903103, 2130903117, 2130903118, 2130903119, 2130903120, 2130903121, 2130903126, 2130903127, 2130903137, 2130903142, 2130903174, 2130903175, 2130903176, 2130903177, 2130903178, 2130903179, 2130903180, 2130903181, 2130903182, 2130903184, 2130903199, 2130903208, 2130903209, 2130903210, 2130903213, 2130903215, 2130903226, 2130903227, 2130903228, 2130903229, 2130903230, 2130903283, 2130903295, 2130903330, 2130903331, 2130903332, 2130903333, 2130903336, 2130903337, 2130903338, 2130903339, 2130903340, 2130903341, 2130903342, 2130903343, 2130903344, 2130903365, 2130903366, 2130903367, 2130903373, 2130903375, 2130903382, 2130903383, 2130903384, 2130903385, 2130903394, 2130903395, 2130903396, 2130903397, 2130903410, 2130903411, 2130903433, 2130903473, 2130903474, 2130903475, 2130903476, 2130903478, 2130903479, 2130903480, 2130903481, 2130903484, 2130903485, 2130903512, 2130903513, 2130903514, 2130903515, 2130903523, 2130903525, 2130903526, 2130903527, 2130903528, 2130903529, 2130903530, 2130903531, 2130903532, 2130903533, 2130903534 };
				BottomAppBar = new int[] { 2130903093, 2130903245, 2130903246, 2130903247, 2130903248, 2130903279 };
				BottomNavigationView = new int[] { 2130903231, 2130903300, 2130903302, 2130903304, 2130903305, 2130903309, 2130903310, 2130903311, 2130903313, 2130903353 };
				BottomSheetBehavior_Layout = new int[] { 2130903097, 2130903098, 2130903100, 2130903101 };
				ButtonBarLayout = new int[] { 2130903078 };
				CardView = new int[] { 16843071, 16843072, 2130903130, 2130903131, 2130903132, 2130903133, 2130903134, 2130903135, 2130903193, 2130903194, 2130903195, 2130903196, 2130903197 };
				Chip = new int[] { 16842804, 16842923, 16843039, 16843087, 16843237, 2130903139, 2130903140, 2130903141, 2130903143, 2130903144, 2130903145, 2130903147, 2130903148, 2130903149, 2130903150, 2130903151, 2130903152, 2130903157, 2130903158, 2130903159, 2130903161, 2130903162, 2130903163, 2130903164, 2130903165, 2130903166, 2130903167, 2130903277, 2130903287, 2130903291, 2130903388, 2130903400, 2130903486, 2130903489 };
				ChipGroup = new int[] { 2130903138, 2130903153, 2130903154, 2130903155, 2130903404, 2130903405 };
				CollapsingToolbarLayout = new int[] { 2130903171, 2130903172, 2130903198, 2130903238, 2130903239, 2130903240, 2130903241, 2130903242, 2130903243, 2130903244, 2130903389, 2130903391, 2130903421, 2130903500, 2130903501, 2130903511 };
				CollapsingToolbarLayout_Layout = new int[] { 2130903320, 2130903321 };
				ColorStateListItem = new int[] { 16843173, 16843551, 2130903079 };
				CompoundButton = new int[] { 16843015, 2130903122, 2130903128, 2130903129 };
				CoordinatorLayout = new int[] { 2130903312, 2130903420 };
				CoordinatorLayout_Layout = new int[] { 16842931, 2130903317, 2130903318, 2130903319, 2130903322, 2130903323, 2130903324 };
				DesignTheme = new int[] { 2130903106, 2130903107 };
				DrawerArrowToggle = new int[] { 2130903082, 2130903083, 2130903095, 2130903173, 2130903220, 2130903270, 2130903409, 2130903491 };
				EditableLabel = new int[] { 2130903461, 2130903521 };
				FloatingActionButton = new int[] { 2130903093, 2130903094, 2130903102, 2130903231, 2130903249, 2130903250, 2130903277, 2130903285, 2130903351, 2130903377, 2130903388, 2130903400, 2130903522 };
				FloatingActionButton_Behavior_Layout = new int[] { 2130903096 };
				FlowLayout = new int[] { 2130903307, 2130903329 };
				FontFamily = new int[] { 2130903260, 2130903261, 2130903262, 2130903263, 2130903264, 2130903265 };
				FontFamilyFont = new int[] { 16844082, 16844083, 16844095, 16844143, 16844144, 2130903258, 2130903266, 2130903267, 2130903268, 2130903520 };
				ForegroundLinearLayout = new int[] { 16843017, 16843264, 2130903269 };
				Fragment = new int[] { 16842755, 16842960, 16842961 };
				FragmentContainerView = new int[] { 16842755, 16842961 };
				GradientColor = new int[] { 16843165, 16843166, 16843169, 16843170, 16843171, 16843172, 16843265, 16843275, 16844048, 16844049, 16844050, 16844051 };
				GradientColorItem = new int[] { 16843173, 16844052 };
				LinearLayoutCompat = new int[] { 16842927, 16842948, 16843046, 16843047, 16843048, 2130903212, 2130903214, 2130903352, 2130903399 };
				LinearLayoutCompat_Layout = new int[] { 16842931, 16842996, 16842997, 16843137 };
				ListPopupWindow = new int[] { 16843436, 16843437 };
				MaterialButton = new int[] { 16843191, 16843192, 16843193, 16843194, 2130903093, 2130903094, 2130903201, 2130903286, 2130903288, 2130903289, 2130903290, 2130903292, 2130903293, 2130903388, 2130903422, 2130903423 };
				MaterialCardView = new int[] { 2130903422, 2130903423 };
				MaterialComponentsTheme = new int[] { 2130903106, 2130903107, 2130903146, 2130903156, 2130903160, 2130903174, 2130903175, 2130903181, 2130903182, 2130903183, 2130903230, 2130903257, 2130903347, 2130903348, 2130903358, 2130903390, 2130903406, 2130903457, 2130903463, 2130903464, 2130903465, 2130903466, 2130903467, 2130903468, 2130903469, 2130903470, 2130903471, 2130903472, 2130903477, 2130903482, 2130903483, 2130903487 };
				MenuGroup = new int[] { 16842766, 16842960, 16843156, 16843230, 16843231, 16843232 };
				MenuItem = new int[] { 16842754, 16842766, 16842960, 16843014, 16843156, 16843230, 16843231, 16843233, 16843234, 16843235, 16843236, 16843237, 16843375, 2130903053, 2130903071, 2130903072, 2130903080, 2130903186, 2130903292, 2130903293, 2130903359, 2130903398, 2130903516 };
				MenuView = new int[] { 16842926, 16843052, 16843053, 16843054, 16843055, 16843056, 16843057, 2130903376, 2130903424 };
				NavigationView = new int[] { 16842964, 16842973, 16843039, 2130903231, 2130903272, 2130903300, 2130903301, 2130903303, 2130903305, 2130903308, 2130903311, 2130903353 };
				PopupWindow = new int[] { 16843126, 16843465, 2130903360 };
				PopupWindowBackgroundState = new int[] { 2130903415 };
				RecycleListView = new int[] { 2130903361, 2130903364 };
				RecyclerView = new int[] { 16842948, 16842987, 16842993, 2130903251, 2130903252, 2130903253, 2130903254, 2130903255, 2130903316, 2130903387, 2130903408, 2130903414 };
				ScrimInsetsFrameLayout = new int[] { 2130903298 };
				ScrollingViewBehavior_Layout = new int[] { 2130903099 };
				SearchView = new int[] { 16842970, 16843039, 16843296, 16843364, 2130903161, 2130903185, 2130903207, 2130903271, 2130903294, 2130903315, 2130903380, 2130903381, 2130903392, 2130903393, 2130903425, 2130903430, 2130903524 };
				Snackbar = new int[] { 2130903406, 2130903407 };
				SnackbarLayout = new int[] { 16843039, 2130903231, 2130903349 };
				Spinner = new int[] { 16842930, 16843126, 16843131, 16843362, 2130903374 };
				StateListDrawable = new int[] { 16843036, 16843156, 16843157, 16843158, 16843532, 16843533 };
				StateListDrawableItem = new int[] { 16843161 };
				SwitchCompat = new int[] { 16843044, 16843045, 16843074, 2130903401, 2130903412, 2130903431, 2130903432, 2130903434, 2130903492, 2130903493, 2130903494, 2130903517, 2130903518, 2130903519 };
				TabItem = new int[] { 16842754, 16842994, 16843087 };
				TabLayout = new int[] { 2130903435, 2130903436, 2130903437, 2130903438, 2130903439, 2130903440, 2130903441, 2130903442, 2130903443, 2130903444, 2130903445, 2130903446, 2130903447, 2130903448, 2130903449, 2130903450, 2130903451, 2130903452, 2130903453, 2130903454, 2130903455, 2130903456, 2130903458, 2130903459, 2130903460 };
				TextAppearance = new int[] { 16842901, 16842902, 16842903, 16842904, 16842906, 16842907, 16843105, 16843106, 16843107, 16843108, 16843692, 16844165, 2130903259, 2130903267, 2130903462, 2130903488 };
				TextInputLayout = new int[] { 16842906, 16843088, 2130903108, 2130903109, 2130903110, 2130903111, 2130903112, 2130903113, 2130903114, 2130903115, 2130903116, 2130903202, 2130903203, 2130903204, 2130903205, 2130903234, 2130903235, 2130903274, 2130903275, 2130903276, 2130903280, 2130903281, 2130903282, 2130903368, 2130903369, 2130903370, 2130903371, 2130903372 };
				ThemeEnforcement = new int[] { 16842804, 2130903232, 2130903233 };
				Toolbar = new int[] { 16842927, 16843072, 2130903123, 2130903169, 2130903170, 2130903187, 2130903188, 2130903189, 2130903190, 2130903191, 2130903192, 2130903345, 2130903346, 2130903350, 2130903353, 2130903355, 2130903356, 2130903374, 2130903426, 2130903427, 2130903428, 2130903500, 2130903502, 2130903503, 2130903504, 2130903505, 2130903506, 2130903507, 2130903508, 2130903509 };
				View = new int[] { 16842752, 16842970, 2130903362, 2130903363, 2130903490 };
				ViewBackgroundHelper = new int[] { 16842964, 2130903093, 2130903094 };
				ViewStubCompat = new int[] { 16842960, 16842994, 16842995 };
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
		
		public class Xml
		{
			// aapt resource value: 0x7f110000
			public const int device_filter =2131820544;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
	}
}
#pragma warning restore 1591
