/*
 * Central store of shared UI values for the game: pixel sizes, colour strings, display text, style
 * and scene names, resource paths for textures and sounds, and layout rectangles that depend on
 * the screen. Layout works in a virtual canvas 1280 units wide and 720 high. CalcGuiMatrix derives
 * a uniform scale from the real screen, widens or heightens that canvas to match the screen's
 * aspect ratio, and exposes the results through GUI_MATRIX, GUI_MATRIX_INV, SCREEN_WIDTH and
 * SCREEN_HEIGHT. Most rectangle properties read those sizes on first access and keep the result in
 * a private static field, where a zero width or x means not yet computed. Texture, sound and skin
 * getters load from Resources by path, and UNLOCK_ALL_LONG reads the stored installation date
 * through DB.
 */
using System.Globalization;
using UnityEngine;

public static class MyConst {

	public const int MAX_NAME_LENGTH = 22;
	// controls
	public const int LEVEL_MENU_BOX_WIDTH = 107;
	public const int OVERLAY_IMG_BORDER = 8;
	public const int PADDING = 10;
	public const int PADDING_SMALL = 5;
	public const int PLATFORM_ICON_OFFSET = 8;
	public const int PLATFORM_ICON_HEIGHT = 20;
	public const int CONTROLS_IMG_SIZE = 400;
	public const int BOX_HEADING_SIZE = 69;
	public const int BOX_HEADING_OFFSET = 39;
	public const int BOX_HEADING_MIN_WIDTH_SMALL = 250;
	public const int BOX_HEADING_SIZE_SMALL = 59;
	public const int BOX_HEADING_OFFSET_SMALL = 39;
	public const int ITEM_BOOST_LABEL_WIDTH = 140;
	public const int ITEM_BOOST_LABEL_HEIGHT = 50;
	public const int ITEM_ICON_BOX_SIZE = 70;
	public const int ITEM_ICON_SIZE = 64;
	public const int ITEM_ICON_BOX_PADDING = 3;
	public const int BTN_WIDTH = 190;
	public const int BTN_WIDTH_POPUP = 135;
	public const int BTN_HEIGHT = 60;
	public const int BTN_SIZE_CIRCLE = 95;
	public const int ICON_SIZE_CIRCLE = 55;
	public const int STAR_GOLD_SIZE_LEVEL_PREVIEW = 65;
	public const int MISSION_DESCR_WIDTH = 320;
	public const int ANIM_ICON_OFFSET = 10;
	public const int CHECK_SIZE = 48;
	public const int CLOSE_BTN_SIZE = 29;
	public const int SLIDER_SIZE = 64;
	public const int POPUP_HUGE_WIDTH = 960;
	public const int POPUP_HUGE_HEIGHT = 460;
	public const int POPUP_BIG_WIDTH = 480;
	public const int POPUP_BIG_HEIGHT = 320;
	public const int POPUP_LOADING_WIDTH = 236;
	public const int POPUP_LOADING_HEIGHT = 160;
	public const int POPUP_FACEBOOK_SHARE_HEIGHT = 384;
	public const int POPUP_SMALL_HEIGHT = 128;
	public const int SKILL_LABEL_WIDTH = 136;
	public const int LOADING_MSG_WIDTH = 208;
	public const int LOADING_MSG_HEIGHT = 80;

	public const float LEVEL_DOWNLOAD_LISTING_HEIGHT = 116.0f;
	
	/// <summary>
	/// Sum of two widths, 319.2 virtual units; LEVEL_BOX_RECT and CHARACTER_BOX_RECT both build on
	/// it, so changing it moves both boxes.
	/// </summary>
	public const float CHARACTER_BOX_WIDTH = 221.0f + 98.2f;
	public const float CHARACTER_BOX_HEIGHT = 531.99994f;
	
	// color needed by muliple scripts
	public const string BUTTON_COLOR_STRING = "#cf3c00ff";
	/// <summary>
	/// Hex strings in #RRGGBBAA form; each ends in ff, so all four colours are fully opaque.
	/// </summary>
	public const string XP_COLOR_STRING = "#294766ff";
    public const string RED_COLOR_STRING = "#d03c01ff";
    public const string FAIL_COLOR_STRING = "#f9e484ff";
	
	/// <summary>
	/// Global mutable flag that starts false; any script can set it, and every reader sees the same
	/// value.
	/// </summary>
	private static bool s_isAds = false;
	public static bool IsAds {
		get {return s_isAds;}
		set {s_isAds = value;}
	}
	
	/// <summary>
	/// Lazily loaded skin: while the cache is null, each access calls Resources.Load("FBGUISkin")
	/// and keeps the result. If the asset is not found the cache stays null, so the next access
	/// tries the load again.
	/// </summary>
	private static GUISkin s_fbGUISkin;
	public static GUISkin FBGUISkin {
		get {
			// initialise
			if(s_fbGUISkin == null) {
				s_fbGUISkin = (GUISkin) Resources.Load("FBGUISkin");
			}
			return s_fbGUISkin;
		}
	}
	
	/// <summary>
	/// Static readonly fields are filled when the class is first touched, so the named layers must
	/// exist in the project's layer settings by then; LayerMask.NameToLayer gives -1 for an unknown
	/// name.
	/// </summary>
	public static class Layers {
		public static readonly int TERRAIN = LayerMask.NameToLayer("Terrain");
		public static readonly int IGNORE_RAYCAST = LayerMask.NameToLayer("Ignore Raycast");
	}
	/// <summary>
	/// Bit masks rather than indices: a layer at index 8 gives 8 in Layers but 1 &lt;&lt; 8 = 256
	/// here, and the two must not be swapped in raycast calls.
	/// </summary>
	public static class LayerMasks {
		public static readonly int TERRAIN_MASK = LayerMask.GetMask("Terrain");
		public static readonly int IGNORE_RAYCAST_MASK = LayerMask.GetMask("Ignore Raycast");
	}

	/// <summary>
	/// Button captions; values containing \n are drawn over two lines, and REPLAY_CONTINUE has the
	/// same text as PLAY.
	/// </summary>
	public static class ButtonNames {
		public const string REMOVE_ADS = "Remove Ads";
		public const string SHOW_MORE_LEVELS = "more levels";
		public const string RELOAD = "Reload";
		public const string DELETE = "Delete";
		public const string DOWNLOAD = "Download";
		public const string UPLOAD = "Upload";
		public const string ADD = "Add";
		public const string BACK = "Back";
		public const string PLAYER_ACCOUNT = "Player Account";
		public const string PLAY = "Play";
		public const string SETTINGS = "Settings";
		public const string HOW_TO = "How To";
		public const string CREDITS = "Credits";
		public const string MORE_GAMES = "More Games";
		public const string BUY_FULL_GAME = "BUY\nmake me happy ;)";
		public const string SHOP = "Shop";
		public const string CONTINUE = "Continue";
		public const string WATCH_REPLAY = "Watch Replay";
		public const string BACK_TO_MAIN_MENU = "Back to Main Menu";
		public const string BACK_TO_MENU = "Back to Menu";
		public const string BACK_TO_EDITOR = "Back to Editor";
		public const string RESTART_LEVEL = "Restart Level";
		public const string REPLAY_PAUSE = "Pause";
		public const string REPLAY_CONTINUE = "Play";
		public const string REPLAY_STOP = "Exit Replay";
		public const string RATE = "Rate :)";
		public const string REMIND_ME_LATER = "Remind me later";
		public const string NO_THANKS = "No, thanks!";
		public const string OK = "OK";
		public const string YES = "Yes";
		public const string NO = "No";
		public const string CONNECT = "Connect";
		public const string FACEBOOK_SHARE_AMAZON = "Share\nAmazon version";
		public const string FACEBOOK_SHARE_ANDROID = "Share\nAndroid version";
		public const string FACEBOOK_SHARE_IOS = "Share\niOS version";
		public const string FACEBOOK_SHARE_PAGE = "Share page\nFreebord-Game";
		
		/// <summary>
		/// Builds the offer text again on each access. With no stored installation date, the
		/// deadline reads "in two weeks". Otherwise the stored value is parsed in round-trip format
		/// "o", 14 days are added, and the result is written as day, full month name and year.
		/// ParseExact throws if the stored string is not in round-trip form.
		/// </summary>
		public static string UNLOCK_ALL_LONG {
			get {
				string deadline = "in two weeks";
				string installationDate = DB.GetString(DBVars.InstallationDate);
				if(!string.IsNullOrEmpty(installationDate)) {
					System.DateTime dt = System.DateTime.ParseExact(installationDate, "o", System.Globalization.CultureInfo.InvariantCulture);
					dt = dt.AddDays(14);
					// No culture is passed here, so the month name follows the current thread
					// culture, while the parse above uses the invariant culture.
					deadline = dt.ToString("d MMMM yyyy");
				}
				return "unlock all levels - SAVE UP TO 35%\noffer expires " + deadline;
			}
		}
	}

	/// <summary>
	/// Each getter calls Resources.Load with its path on every access and keeps nothing in a field.
	/// A missing path yields null, and an asset of another type makes the explicit cast throw.
	/// </summary>
	public static class Textures {
		public static Texture2D GOLEM { get { return (Texture2D) Resources.Load("TV/1"); } }
		public static Texture2D SCHOOL_GIRL { get { return (Texture2D) Resources.Load("TV/2"); } }
		
		public static Texture2D U_CHAR { get { return (Texture2D) Resources.Load("TV/3"); } }
		
		public static Texture2D SMART_TV_CURSOR { get { return (Texture2D) Resources.Load("Textures/GUIv3/SmartTVCursor"); } }
		public static Texture2D HIDDEN_CURSOR { get { return (Texture2D) Resources.Load("Textures/GUIv3/CursorHidden"); } }
		public static Texture2D LOADING { get { return (Texture2D) Resources.Load("Textures/GUIv3/Loading"); } }
		
		public static Texture2D ENTER_VR_MODE { get { return (Texture2D) Resources.Load("Textures/GUIvr/HowTo_EnterVRMode"); } }
		public static Texture2D INJURY_WAIVER_VR { get { return (Texture2D) Resources.Load("Textures/GUIvr/InjuryWaiver"); } }
		
		public static Texture2D BUY_BTN { get { return (Texture2D) Resources.Load("Textures/GUIv3/ButtonBuy"); } }
		public static Texture2D CLOCK_GOLD { get { return (Texture2D) Resources.Load("Textures/GUIv3/ClockGold"); } }
		public static Texture2D CLOCK_GREY { get { return (Texture2D) Resources.Load("Textures/GUIv3/ClockGrey"); } }
		public static Texture2D STAR_GOLD { get { return (Texture2D) Resources.Load("Textures/GUIv3/StarGold"); } }
		public static Texture2D STAR_GREY { get { return (Texture2D) Resources.Load("Textures/GUIv3/StarGrey"); } }
		
		public static Texture2D TEXT_LOGO { get { return (Texture2D) Resources.Load("Textures/mad_snowboarding_logo_angled"); } }
		
		public static Texture2D MF_ICON_CHECK { get { return (Texture2D) Resources.Load("Textures/IconCheck"); } }
		public static Texture2D MF_ICON_LOCK { get { return (Texture2D) Resources.Load("Textures/IconLock"); } }
		public static Texture2D MF_ICON_STAR { get { return (Texture2D) Resources.Load("Textures/IconStar"); } }
		
		public static Texture2D ICON_PC { get { return (Texture2D) Resources.Load("Textures/Adds/PCSmall"); } }
		public static Texture2D ICON_ANDROID { get { return (Texture2D) Resources.Load("Textures/Adds/AndroidSmall"); } }
		public static Texture2D ICON_IPHONE { get { return (Texture2D) Resources.Load("Textures/Adds/AppleSmall"); } }
		public static Texture2D ICON_WINDOWS_PHONE { get { return (Texture2D) Resources.Load("Textures/Adds/WinPhoneSmall"); } }
		public static Texture2D ICON_WINDOWS_TABLET { get { return (Texture2D) Resources.Load("Textures/Adds/WinTabletSmall"); } }
	}

	/// <summary>
	/// Maps a platform to its small icon; PC, and any value outside the named cases, falls through
	/// to the PC icon.
	/// </summary>
	public static Texture2D GetPlatformIcon(Platform pPlatform) {
		switch(pPlatform) {
			case Platform.ANDROID:
				return Textures.ICON_ANDROID;
			case Platform.IOS:
				return Textures.ICON_IPHONE;
			case Platform.WINDOWS_PHONE:
				return Textures.ICON_WINDOWS_PHONE;
			case Platform.WINDOWS_TABLET:
				return Textures.ICON_WINDOWS_TABLET;
			default:
				return Textures.ICON_PC;
		}
	}
	
	public enum Platform {PC, ANDROID, IOS, WINDOWS_PHONE, WINDOWS_TABLET}
	public static Platform GetPlatform()
	{
		return Platform.ANDROID;
	}
	
	/// <summary>
	/// Both matrix getters, SCREEN_WIDTH and SCREEN_HEIGHT all call CalcGuiMatrix first, so reading
	/// any of them after a resolution change refreshes all four values together.
	/// </summary>
	public static Matrix4x4 GUI_MATRIX {
		get {
			CalcGuiMatrix();
			return s_guiMatrix;
		}
	}
	public static Matrix4x4 GUI_MATRIX_INV {
		get {
			CalcGuiMatrix();
			return s_guiMatrixInv;
		}
	}

	public static int SCREEN_WIDTH {
		get {
			CalcGuiMatrix();
			return s_screen_width;
		}
	}

	public static int SCREEN_HEIGHT {
		get {
			CalcGuiMatrix();
			return s_screen_height;
		}
	}
	
	/// <summary>
	/// A quarter of the virtual height: 180 at the base height of 720, or 240 on a 4:3 screen,
	/// where the virtual height becomes 960.
	/// </summary>
	public static int AD_CLEARANCE_TOP {
		get {
			return Mathf.RoundToInt(SCREEN_HEIGHT * 0.25f);
		}
	}
	
	/// <summary>
	/// The screen size the cached values were built for. Starting at -1 forces the first
	/// CalcGuiMatrix call to compute, since no real screen reports -1.
	/// </summary>
	private static int s_guiMatrixScreenWidth = -1;
	private static int s_guiMatrixScreenHeight = -1;
	
	/// <summary>
	/// Virtual canvas size, not pixels: at least 1280 by 720, with one side grown to match the
	/// screen's aspect ratio.
	/// </summary>
	private static int s_screen_width;
	private static int s_screen_height;
	private static Matrix4x4 s_guiMatrix;
	private static Matrix4x4 s_guiMatrixInv;
	
	/// <summary>
	/// Recomputes only when Screen.width or Screen.height differs from the cached pair, so calling
	/// it every frame costs a single comparison.
	/// </summary>
	private static void CalcGuiMatrix() {
		if(MyConst.s_guiMatrixScreenWidth == Screen.width && MyConst.s_guiMatrixScreenHeight == Screen.height) {
			return;
		}
		// landscape resolutions
		// standard 4:3 =              1.3333333 / Generic, XBox
		// all iPhone and iPod Touch = 1.5
		// IPad                      = 1.5
		// Blackberry =                1.6666666
		// 16:9 =                      1.7777778 / HTC EVO, Samsung Galaxy S II
		// 16:10=                      1.6       / Miscellanous
		
		Vector2 clampDist = new Vector2((float)Screen.width/1280, (float)Screen.height/720);
		// The smaller of the two per-axis ratios is the uniform scale, so the 1280x720 design fits
		// in both directions; the spare room on the other axis goes into the virtual width or
		// height below.
		float minClampDist = Mathf.Min(clampDist.x, clampDist.y);
		// A scale at or below 0.01 (a screen narrower than 12.8 or shorter than 7.2 pixels) would
		// make the inverse huge, so the else branch uses identity matrices and the plain 1280x720
		// size.
		if(minClampDist > 0.01f) {
			s_guiMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(minClampDist, minClampDist, 1.0f));
			// Inverse of the same uniform scale, mapping screen pixels back to virtual units; it
			// is also passed to GUIMySound below.
			s_guiMatrixInv = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1.0f / minClampDist, 1.0f / minClampDist, 1.0f));
			
			float screen_width = 1280f;
			float screen_height = 720f;
			
			// Equal ratios mean the screen is exactly 16:9, and the virtual size stays 1280x720;
			// the tolerance keeps float rounding from counting as a different aspect.
			float dx = Mathf.Abs(clampDist.x - clampDist.y);
			if(dx > 0.0001f) {
				if(clampDist.x > clampDist.y) {
					// Wider than 16:9, so the width grows by the aspect ratio over 16:9. For
					// 2400x1080 the ratios are 1.875 and 1.5 and the scale is 1.5; d = 2.2222 /
					// 1.7778 = 1.25 gives a virtual width of 1600, and 1600 * 1.5 = 2400 pixels.
					float d = (float)Screen.width/(float)Screen.height/1.7777778f;
					screen_width *= d;
				} else {
					// Taller than 16:9, so the height grows instead. For 2048x1536 the ratios are
					// 1.6 and 2.1333 and the scale is 1.6; d = 1.7778 / 1.3333 = 1.3333 gives a
					// virtual height of 960, and 960 * 1.6 = 1536 pixels.
					float d = 1.7777778f/((float)Screen.width/(float)Screen.height);
					screen_height *= d;
				}
			}
			s_screen_width = Mathf.RoundToInt(screen_width);
			s_screen_height = Mathf.RoundToInt(screen_height);
		} else {
			s_guiMatrix = Matrix4x4.identity;
			s_guiMatrixInv = Matrix4x4.identity;
			s_screen_width = Mathf.RoundToInt(1280f);
			s_screen_height = Mathf.RoundToInt(720f);
		}
		
		// Pushes the new inverse into GUIMySound's static field, so that class gets a matrix for
		// the current screen only once something reads one of the properties here.
		GUIMySound.GUIMatrixInv = s_guiMatrixInv;
		
		// Recorded last, after every value above is set, so the early return at the top skips only
		// when the cached results are complete.
		MyConst.s_guiMatrixScreenWidth = Screen.width;
		MyConst.s_guiMatrixScreenHeight = Screen.height;
	}
	
	public static float NOT_SELECTED_TAB_COLOR_FACTOR {
		get {return 0.7f;}
	}
	
	/// <summary>
	/// Builds a new Color on each access; since Color is a struct, every caller gets its own copy.
	/// </summary>
	public static Color DISABLED_COLOR {
		get {
			return new Color(0.5f, 0.5f, 0.5f, 2.0f);
		}
	}
	
	/// <summary>
	/// Screen.dpi reports 0 when Unity cannot determine the density, and 160 is used instead; the
	/// banner sizes below then come out at their base of 320x50.
	/// </summary>
	public static float DPI {
		get {
			float imperfectConst = 1.0f;
			float result = Screen.dpi * imperfectConst;
			if(result == 0) {// way to avoid bad error handling (Mobile consists ofa lot of different platforms)
				result = 160;// baseline DPI
			}
			return result;
		}
	}
	
	/// <summary>
	/// Banner size in physical pixels, scaled from a 320x50 base at 160 dpi: at 320 dpi it is 640
	/// wide and 100 high. These are real pixels, not virtual canvas units.
	/// </summary>
	public static float ADS_BANNER_PIXEL_WIDTH {
		get {
			// width (320*(dpi/160))
			return 320f * (MyConst.DPI / 160f);
		}
	}
	public static float ADS_BANNER_PIXEL_HEIGHT {
		get {
			// height (50*(dpi/160))
			return 50f * (MyConst.DPI / 160f);
		}
	}
	
	private static Vector2 s_facebookInfoTLBottomLeft;
	/// <summary>
	/// Computed from SCREEN_HEIGHT on first access. Because x is 10, the zero check triggers only
	/// that first time; at height 720 the point is (10, 630).
	/// </summary>
	public static Vector2 FACEBOOK_INFO_TL_BOTTOM_LEFT {
		get {
			if(s_facebookInfoTLBottomLeft.x == 0) {
				s_facebookInfoTLBottomLeft = new Vector2(10, SCREEN_HEIGHT - 90);
			}
			return s_facebookInfoTLBottomLeft;
		}
	}
	
	private static Vector2 s_facebookInfoTLTopRight;
	/// <summary>
	/// Right-aligned 10 units from the edge, leaving room for a popup-width button: at width 1280,
	/// x = 1280 - 10 - 135 = 1135.
	/// </summary>
	public static Vector2 FACEBOOK_INFO_TL_TOP_RIGHT {
		get {
			if(s_facebookInfoTLTopRight.x == 0) {
				s_facebookInfoTLTopRight = new Vector2(SCREEN_WIDTH - 10 - BTN_WIDTH_POPUP, 10);
			}
			return s_facebookInfoTLTopRight;
		}
	}
	
	private static Rect s_mfPopupFullscreenRect;
	/// <summary>
	/// Cached on first access while the width is zero; it has a 20-unit margin on every side,
	/// giving 1240x680 on the base canvas.
	/// </summary>
	public static Rect MF_POPUP_FULLSCREEN_RECT {
		get {
			if(s_mfPopupFullscreenRect.width == 0) {
				s_mfPopupFullscreenRect = new Rect(20, 20, SCREEN_WIDTH - 40, SCREEN_HEIGHT - 40);
			}
			return s_mfPopupFullscreenRect;
		}
	}
	
	private static Rect s_mfPopupHugeRect;
	/// <summary>
	/// Centred horizontally and lifted 57.5 units (47.5 plus 10) above the bottom. At 1280x720, x =
	/// 0.5 * (1280 - 960) = 160 and y = 720 - 460 - 57.5 = 202.5.
	/// </summary>
	public static Rect MF_POPUP_HUGE_RECT {
		get {
			if(s_mfPopupHugeRect.width == 0) {
				s_mfPopupHugeRect = new Rect(0.5f * (SCREEN_WIDTH - POPUP_HUGE_WIDTH), SCREEN_HEIGHT - POPUP_HUGE_HEIGHT - 47.5f - 10, POPUP_HUGE_WIDTH, POPUP_HUGE_HEIGHT);
			}
			return s_mfPopupHugeRect;
		}
	}
	private static Rect s_mfPopupWideRect;
	/// <summary>
	/// The big popup widened by one button width to 670 and centred: at 1280x720, x = 305 and y =
	/// 720 - 320 - 67.5 = 332.5.
	/// </summary>
	public static Rect MF_POPUP_WIDE_RECT {
		get {
			if(s_mfPopupWideRect.width == 0) {
				s_mfPopupWideRect = new Rect(0.5f * (SCREEN_WIDTH - POPUP_BIG_WIDTH - BTN_WIDTH), SCREEN_HEIGHT - POPUP_BIG_HEIGHT - 47.5f - 20, POPUP_BIG_WIDTH + BTN_WIDTH, POPUP_BIG_HEIGHT);
			}
			return s_mfPopupWideRect;
		}
	}
	private static Rect s_mfPopupWideSmallRect;
	/// <summary>
	/// Same width as the wide rect, centred vertically, with 10 extra units of height: at 1280x720
	/// it is 305, 291, 670, 138.
	/// </summary>
	public static Rect MF_POPUP_WIDE_SMALL_RECT {
		get {
			if(s_mfPopupWideSmallRect.width == 0) {
				s_mfPopupWideSmallRect = new Rect(0.5f * (SCREEN_WIDTH - POPUP_BIG_WIDTH - BTN_WIDTH), 0.5f * (SCREEN_HEIGHT - POPUP_SMALL_HEIGHT - 10), POPUP_BIG_WIDTH + BTN_WIDTH, POPUP_SMALL_HEIGHT + 10);
			}
			return s_mfPopupWideSmallRect;
		}
	}
	private static Rect s_mfPopupBigRect;
	/// <summary>
	/// The big popup on its own, with the same bottom clearance as the wide one: x = 0.5 * (1280 -
	/// 480) = 400 at the base width.
	/// </summary>
	public static Rect MF_POPUP_BIG_RECT {
		get {
			if(s_mfPopupBigRect.width == 0) {
				s_mfPopupBigRect = new Rect(0.5f * (SCREEN_WIDTH - POPUP_BIG_WIDTH), SCREEN_HEIGHT - POPUP_BIG_HEIGHT - 47.5f - 20, POPUP_BIG_WIDTH, POPUP_BIG_HEIGHT);
			}
			return s_mfPopupBigRect;
		}
	}
	private static Rect s_mfPopupSmallRect;
	/// <summary>
	/// Centred on both axes: at 1280x720 it is 400, 296, 480, 128.
	/// </summary>
	public static Rect MF_POPUP_SMALL_RECT {
		get {
			if(s_mfPopupSmallRect.width == 0) {
				s_mfPopupSmallRect = new Rect(0.5f * (SCREEN_WIDTH - POPUP_BIG_WIDTH), 0.5f * (SCREEN_HEIGHT - POPUP_SMALL_HEIGHT), POPUP_BIG_WIDTH, POPUP_SMALL_HEIGHT);
			}
			return s_mfPopupSmallRect;
		}
	}
	
	/// <summary>
	/// Rectangles in virtual canvas units. All except TIMER are computed on first access from
	/// SCREEN_WIDTH and SCREEN_HEIGHT and then returned from their field, where a non-zero width
	/// means already computed.
	/// </summary>
	public static class Rects {
		public const int COIN_INDICATOR_SIZE = 40;
		private static Rect s_listPopupRect;
		public static Rect LIST_POPUP_RECT {
			get
			{
				if(s_listPopupRect.width != 0) {
					return s_listPopupRect;
				}
				// A fixed left column 500 wide, starting 90 down; the height subtracts the 47.5
				// bottom margin, the 90 top offset and 10 more, giving 572.5 at height 720.
				s_listPopupRect = new Rect(10, 90, 500, MyConst.SCREEN_HEIGHT - 47.5f - 100);
				return s_listPopupRect;
			}
		}
		private static Rect s_levelEnd;
		public static Rect LEVEL_END {
			get {
				if(s_levelEnd.width != 0) {
					return s_levelEnd;
				}
				// The bottom edge sits 67.5 units above the screen bottom; at height 720 the top
				// is at 720 - 552 - 67.5 = 100.5.
				s_levelEnd = new Rect(20, SCREEN_HEIGHT - 552 - 20 - 47.5f, 415, 552);
				return s_levelEnd;
			}
		}
		private static Rect s_fullScreenOversized;
		public static Rect FULL_SCREEN_OVERSIZED {
			get
			{
				if(s_fullScreenOversized.width != 0) {
					return s_fullScreenOversized;
				}
				// Extends 2 units past each side and 14 past the top and bottom, so the drawn area
				// covers the whole canvas with some overlap.
				s_fullScreenOversized = new Rect(-2, -14, MyConst.SCREEN_WIDTH + 4, MyConst.SCREEN_HEIGHT + 28);
				return s_fullScreenOversized;
			}
		}
		private static Rect s_fullScreen;
		public static Rect FULL_SCREEN {
			get
			{
				if(s_fullScreen.width != 0) {
					return s_fullScreen;
				}
				s_fullScreen = new Rect(0, 0, MyConst.SCREEN_WIDTH, MyConst.SCREEN_HEIGHT);
				return s_fullScreen;
			}
		}
		private static Rect s_gameTip;
		public static Rect GAME_TIP {
			get
			{
				if(s_gameTip.width != 0) {
					return s_gameTip;
				}
				// Bottom-right region that starts 45% across and 80% down and reaches both edges
				// exactly: 576, 576, 704, 144 at 1280x720.
				s_gameTip = new Rect(MyConst.SCREEN_WIDTH * 0.45f, MyConst.SCREEN_HEIGHT * 0.8f, MyConst.SCREEN_WIDTH * 0.55f, MyConst.SCREEN_HEIGHT * 0.2f);
				return s_gameTip;
			}
		}
		
		
		// HUD related
		public static Rect TIMER {
			get
			{
				// Not cached, because it does not depend on screen size: the height is 96.6 and
				// the width is 2.6357 times that, about 254.6.
				float height = 96.6f; // 50%
				return new Rect(5, 5, height * 2.6357f, height);
			}
		}
		private static Rect s_score;
		public static Rect SCORE {
			get
			{
				if(s_score.width != 0) {
					return s_score;
				}
				
				// A full-width strip 40 high whose top sits LOADING_MSG_HEIGHT (80) above the
				// bottom; at height 720 it spans 640 to 680, directly above TRICK_NAME's strip at
				// 680 to 720.
				s_score = new Rect(0, MyConst.SCREEN_HEIGHT - MyConst.LOADING_MSG_HEIGHT, MyConst.SCREEN_WIDTH, 40);
				return s_score;
			}
		}
		private static Rect s_trickName;
		public static Rect TRICK_NAME {
			get
			{
				if(s_trickName.width != 0) {
					return s_trickName;
				}
				s_trickName = new Rect(0, MyConst.SCREEN_HEIGHT - 40, MyConst.SCREEN_WIDTH, 40);
				return s_trickName;
			}
		}
		
		private static Rect s_levelBoxRect;
		public static Rect LEVEL_BOX_RECT {
			get 
			{
				if(s_levelBoxRect.width != 0) {
					return s_levelBoxRect;
				}

				// The space left after the ad clearance (a quarter of the height), 40 units and
				// the 47.5 bottom margin, and after the character box, its 5-unit gap and 20 more.
				// At 1280x720 the height is 720 - 180 - 40 - 47.5 = 452.5 and the width is 1280 -
				// 319.2 - 25 = 935.8.
				float levelBoxTempHeight = MyConst.SCREEN_HEIGHT - MyConst.AD_CLEARANCE_TOP - 40 - 47.5f;
				float levelBoxTempWidth = MyConst.SCREEN_WIDTH - CHARACTER_BOX_WIDTH - 5 - 20;

				float levelBoxHeight;
				float levelBoxWidth;
				//Height and width of the box dpending on screen resolution
				if(levelBoxTempWidth / levelBoxTempHeight > 1.687f)
				{
					// The box keeps a 1.687 width-to-height ratio and fills whichever dimension
					// runs out first. At 1280x720 the space ratio is 935.8 / 452.5, about 2.07, so
					// the height stays 452.5 and the width becomes about 763.4.
					levelBoxHeight = levelBoxTempHeight;
					levelBoxWidth = levelBoxHeight * 1.687f;
				}
				else
				{
					// The space is narrower than 1.687, so the width is kept and the height
					// shrinks to width / 1.687.
					levelBoxWidth = levelBoxTempWidth;
					levelBoxHeight = levelBoxWidth / 1.687f;
					
				}

                // Centres the character box, the 5-unit gap and this box as one group: x = (1280 -
                // 763.4 + 324.2) / 2, about 420.4, which leaves about 96.2 on each outer side. The
                // bottom sits 57.5 above the screen bottom, so y = 720 - 452.5 - 57.5 = 210.
                s_levelBoxRect = new Rect((MyConst.SCREEN_WIDTH - levelBoxWidth + 5 + CHARACTER_BOX_WIDTH) * 0.5f,
                                          MyConst.SCREEN_HEIGHT - levelBoxHeight - 10 - 47.5f,
                                          levelBoxWidth,
                                          levelBoxHeight);
				return s_levelBoxRect;
			}
		}
		

		private static Rect s_characterBoxRect;
		public static Rect CHARACTER_BOX_RECT
		{
			get
			{
				if(s_characterBoxRect.width != 0) 
				{
					return s_characterBoxRect;
				}
				// Reads LEVEL_BOX_RECT, computing it first if needed, and ends 5 units left of it:
				// about x = 96.2 at 1280x720. It has the same 57.5 bottom clearance, so y = 720 -
				// 57.5 - 532, about 130.5.
				s_characterBoxRect = new Rect(LEVEL_BOX_RECT.xMin - 5 - CHARACTER_BOX_WIDTH, 
				                              MyConst.SCREEN_HEIGHT - 10 - 47.5f - CHARACTER_BOX_HEIGHT,
				                              CHARACTER_BOX_WIDTH,
				                              CHARACTER_BOX_HEIGHT);
				return s_characterBoxRect;
			}
		}

		private static Rect s_characterImageRect;
		public static Rect CHARACTER_IMAGE_RECT
		{
			get
			{
				if(s_characterImageRect.width != 0)
				{
					return s_characterImageRect;
				}

				// Inset inside the character box by 47.5 on each side, by BOX_HEADING_OFFSET + 5
				// (44) below its top to clear the heading, and by 95 above its bottom; with the
				// box size above that gives 224.2 by about 393.
				s_characterImageRect = new Rect(CHARACTER_BOX_RECT.xMin + 47.5f, 
				                                CHARACTER_BOX_RECT.yMin + BOX_HEADING_OFFSET + 5,
				                                CHARACTER_BOX_RECT.width - 95,
				                                CHARACTER_BOX_RECT.height - BOX_HEADING_OFFSET - 5 - 95);

				return s_characterImageRect;
					
			}
		}
		

		private static Rect s_backButton;
		public static Rect BACK_BUTTON {
			get {
				if(s_backButton.width != 0) {
					return s_backButton;
				}
				
				// The right margin is PLATFORM_ICON_HEIGHT (20) and the bottom margin is 10: at
				// 1280x720 the button is 1070, 650, 190, 60.
				s_backButton = new Rect(
					MyConst.SCREEN_WIDTH - MyConst.PLATFORM_ICON_HEIGHT - MyConst.BTN_WIDTH,
					MyConst.SCREEN_HEIGHT - 10 - MyConst.BTN_HEIGHT,
					MyConst.BTN_WIDTH,
					MyConst.BTN_HEIGHT);
				
				return s_backButton;
			}
		}
		private static Rect s_popupFacebookShareRect;
		public static Rect POPUP_FACEBOOK_SHARE_RECT {
			get {
				if(s_popupFacebookShareRect.width != 0) {
					return s_popupFacebookShareRect;
				}
				// Same width as the wide popups, 670, centred horizontally; it is centred
				// vertically and then raised 13 units, so y = 0.5 * (720 - 384) - 13 = 155 at
				// height 720.
				s_popupFacebookShareRect = new Rect(
					0.5f * (MyConst.SCREEN_WIDTH - POPUP_BIG_WIDTH - BTN_WIDTH),
					0.5f * (MyConst.SCREEN_HEIGHT - POPUP_FACEBOOK_SHARE_HEIGHT) - 10 - 3,
					POPUP_BIG_WIDTH + BTN_WIDTH,
					POPUP_FACEBOOK_SHARE_HEIGHT);
				return s_popupFacebookShareRect;
			}
		}
		
		private static Rect s_retryWWWInfoBoxRect;
		public static Rect RETRY_WWW_INFO_BOX {
			get {
				if(s_retryWWWInfoBoxRect.width != 0) {
					return s_retryWWWInfoBoxRect;
				}
				// A small box flush with the right edge. Its top sits at 80% of
				// ADS_BANNER_PIXEL_HEIGHT, a value that scales with Screen.dpi rather than with
				// the virtual canvas: 40 at 160 dpi.
				s_retryWWWInfoBoxRect = new Rect(
					MyConst.SCREEN_WIDTH - ICON_SIZE_CIRCLE,
					MyConst.ADS_BANNER_PIXEL_HEIGHT * 0.8f,
					55,
					38);
				return s_retryWWWInfoBoxRect;
			}
		}
		private static Rect s_retryWWWInfoExpandBtnOpened;
		public static Rect RETRY_WWW_INFO_EXPAND_BTN_OPENED {
			get {
				if(s_retryWWWInfoExpandBtnOpened.width != 0) {
					return s_retryWWWInfoExpandBtnOpened;
				}
				// The expand buttons sit left of the info box and overlap it by one unit (27
				// offset, 28 wide). The opened one aligns to the box's bottom and the closed one
				// to its top; both read RETRY_WWW_INFO_BOX, so they follow its cached position.
				s_retryWWWInfoExpandBtnOpened = new Rect(
					RETRY_WWW_INFO_BOX.xMin - 27,
					RETRY_WWW_INFO_BOX.yMax - 28,
					28,
					28);
				return s_retryWWWInfoExpandBtnOpened;
			}
		}
		private static Rect s_retryWWWInfoExpandBtnClosed;
		public static Rect RETRY_WWW_INFO_EXPAND_BTN_CLOSED {
			get {
				if(s_retryWWWInfoExpandBtnClosed.width != 0) {
					return s_retryWWWInfoExpandBtnClosed;
				}
				s_retryWWWInfoExpandBtnClosed = new Rect(
					RETRY_WWW_INFO_BOX.xMin - 27,
					RETRY_WWW_INFO_BOX.yMin,
					28,
					28);
				return s_retryWWWInfoExpandBtnClosed;
			}
		}
		private static Rect s_retryWWWInfoBoxExpandedRect;
		public static Rect RETRY_WWW_INFO_BOX_EXPANDED {
			get {
				if(s_retryWWWInfoBoxExpandedRect.width != 0) {
					return s_retryWWWInfoBoxExpandedRect;
				}
				// A button-wide panel flush with the right edge, starting where the info box ends
				// vertically.
				s_retryWWWInfoBoxExpandedRect = new Rect(MyConst.SCREEN_WIDTH - MyConst.BTN_WIDTH, RETRY_WWW_INFO_BOX.yMax, MyConst.BTN_WIDTH, 52);
				return s_retryWWWInfoBoxExpandedRect;
			}
		}
		private static Rect s_serverMessageBeforeLoginRect;
		public static Rect SERVER_MESSAGE_BEFORE_LOGIN {
			get {
				if(s_serverMessageBeforeLoginRect.width != 0) {
					return s_serverMessageBeforeLoginRect;
				}
				// Starts 10 past the left edge of a centred button-width slot and runs to 10 short
				// of the right edge: at width 1280, x = 555 and the width is 1280 - 545 - 20 =
				// 715, ending at 1270.
				s_serverMessageBeforeLoginRect = new Rect((MyConst.SCREEN_WIDTH - MyConst.BTN_WIDTH) * 0.5f + 10, 10, MyConst.SCREEN_WIDTH - (MyConst.SCREEN_WIDTH - MyConst.BTN_WIDTH) * 0.5f - 20, 100);
				return s_serverMessageBeforeLoginRect;
			}
		}
		
		
		// window popups
		private static Rect s_popupLoadingRect;
		public static Rect POPUP_LOADING_RECT {
			get {
				if(s_popupLoadingRect.width != 0) {
					return s_popupLoadingRect;
				}
				// Centred on both axes: 522, 280, 236, 160 at 1280x720.
				s_popupLoadingRect = new Rect(0.5f * (MyConst.SCREEN_WIDTH - POPUP_LOADING_WIDTH), 0.5f * (MyConst.SCREEN_HEIGHT - POPUP_LOADING_HEIGHT), POPUP_LOADING_WIDTH, POPUP_LOADING_HEIGHT);
				return s_popupLoadingRect;
			}
		}
		private static Rect s_webRequestRetryHandlerErrorButtonRect;
		public static Rect WEB_REQUEST_RETRY_HANDLER_ERROR_BUTTON {
			get {
				if(s_webRequestRetryHandlerErrorButtonRect.width != 0) {
					return s_webRequestRetryHandlerErrorButtonRect;
				}
				// A 66.5-unit square in the top-right corner whose bottom edge sits on
				// AD_CLEARANCE_TOP: at height 720, y = 180 - 66.5 = 113.5.
				s_webRequestRetryHandlerErrorButtonRect = new Rect(MyConst.SCREEN_WIDTH - 66.5f, MyConst.AD_CLEARANCE_TOP - 66.5f, 66.5f, 66.5f);
				return s_webRequestRetryHandlerErrorButtonRect;
			}
		}
	}
	
	// scenes, prefabs
	public static class Scenes {
		/// <summary>
		/// C# const strings are copied into the calling code at compile time, so a changed value
		/// takes effect only once the callers are rebuilt.
		/// </summary>
		public const string _LOADING_SCENE = "_LoadingScene";
		public const string _START = "_Start";
		public const string MENU = "Menu";
		public const string GAME = "Game";
		public const string LEVEL_EDITOR = "LevelEditor";
	}
	
	/// <summary>
	/// Holds only string names; nothing in this class checks that a style with that name exists.
	/// </summary>
	public static class Styles {
		public const string LOADING_BAR_BG = "v3_loading_bar_bg";
		public const string LOADING_BAR_FILL = "v3_loading_bar_fill";
		
		public const string SHADOW_LIGHT = "v3_shadow_light";
		public const string SHADOW_STRONG = "v3_shadow_strong";
		
		public const string RANKING_BTN = "v3_btn_ranking";
		public const string MEDAL_XP = "v3_medal_xp";
		
		// buttons
		public const string BUTTON_HIGHLIGHTED = "v3_btn_highlighted";
		public const string BUTTON_HIGHLIGHTED_SMALL_TEXT = "v3_btn_highlighted_small_text";
		public const string BUTTON_BIG_TEXT = "v3_btn_big_text";
		public const string BUTTON_HOME = "v3_btn_home";
		public const string BUTTON_MULTIPLAYER = "v3_btn_multiplayer";
		
		public const string BUTTON_RESTART = "v3_btn_restart";
		public const string BUTTON_PLAY = "v3_btn_play";
		public const string BUTTON_SETTINGS = "v3_btn_settings";
		public const string BUTTON_HELP = "v3_btn_help";
		public const string BUTTON_HELP_RED = "v3_btn_help_red";
		public const string BUTTON_BUY = "v3_btn_buy";
		public const string BUTTON_ACCOUNT = "v3_btn_account";
		public const string BUTTON_ACCOUNT_RED = "v3_btn_account_red";
		public const string BUTTON_COMMUNITY = "v3_btn_community";
		public const string BUTTON_ACCEPT = "v3_btn_accept";
		public const string BUTTON_CLOSE = "v3_btn_close";
		public const string BUTTON_PAUSE = "v3_btn_pause";
		public const string BUTTON_TOGGLE_EMPTY = "v3_btn_toggle_empty";
		public const string BUTTON_TOGGLE_CHECKED = "v3_btn_toggle_checked";
		public const string BUTTON_PLUS = "v3_btn_plus";
		public const string BUTTON_DOWNLOAD = "v3_btn_download";
		public const string BUTTON_DELETE = "v3_btn_delete";
		public const string BUTTON_REPLAY = "v3_btn_replay";
		public const string BUTTON_STAR = "v3_btn_star";
		public const string BUTTON_CLOCK = "v3_btn_clock";
		public const string BUTTON_XP = "v3_btn_xp";
		public const string GHOST_TEXT = "v3_ghost_text";

		// labels
		public const string LABEL_DEFAULT = "label";
		public const string LABEL_MIDDLE_RIGHT = "v3_label_middle_right";
		public const string LABEL_MIDDLE_LEFT = "v3_label_middle_left";
		public const string BUTTON_LIKE_BOX = "v3_btn_box";
		public const string DEBUG = "v3_score_right";

		public const string CREDITS_SMALL = "v3_credits_small";
		
		public const string TRICK_NAME = "v3_trick_name";
		public const string TRICK_COMMENT = "v3_trick_comment";
		public const string TRICK_SCORE_32_GREEN = "v3_trick_score";
		public const string TRICK_SCORE_32_YELLOW = "v3_trick_score_highlighted";
		
		public const string SCORE_LEVEL_END_BOX = "v3_score_level_end_box";
		public const string SCORE_LEVEL_END_BOX_BLUE = "v3_score_level_end_box_blue";
		public const string TIMER_RED = "v3_timer_red";
		public const string TIMER_YELLOW = "v3_timer_yellow";
		public const string TIMER_FINISHED = "v3_timer_finished";
		public const string TIMER_TIME_OUT = "v3_timer_timeout";
		public const string TIMER_TIME = "v3_timer";
		public const string SCORE_LEFT = "v3_score_left";
		public const string SCORE_RIGHT = "v3_score_right";

		public const string INPUT_BOX_LABEL = "v3_input_box_label";
		
		// controls
		public const string CONTROLS_KEY_DOWN_LABEL = "v3_ctrls_key_down_label";
		public const string CONTROLS_KEY_LABEL = "v3_ctrls_key_label";
		public const string LEFT_BTN = "v3_btn_left";
		public const string RIGHT_BTN = "v3_btn_right";
		public const string CONTROLS_NAME_LABEL = "v3_controls_name_label";
		public const string IMAGE_OVERLAY = "v3_image_overlay";
		public const string CONTROLS_IMG_OVERLAY_GREY = "v3_image_overlay_grey";
		public const string INVISIBLE = "v3_invisible";

		public const string BUTTON_CTRL_MODE = "v3_button_ctrl_mode";
		public const string JOYSTICK_CTRL_MODE = "v3_touch_ctrl_mode";
		public const string TILT_CTRL_MODE = "v3_tilt_ctrl_mode";
		public const string KEYBOARD_CTRL_MODE = "v3_keyboard_ctrl_mode";

		// decoration
		public const string BLACK_SCREEN = "v3_black_screen";
		public const string WHITE_SCREEN = "v3_white_screen";
		
		
		public const string XP_LEVEL_END_BOX = "v3_level_and_xp";
		
		// frames
		public const string BOX_HEAD = "v3_box_head";
		public const string BOX_HEAD_SMALL = "v3_box_head_small";
		public const string BOX_INNER = "v3_box_inner";
		public const string BOX_OUTTER = "v3_box_outter";
		public const string ERROR_MESSAGE_BOX = "v3_error_message_box";
		
		public const string POPUP_TEXT_BIG = "v3_popup_text_big";
		public const string POPUP_TEXT_BIG_FAIL = "v3_popup_text_big_fail";
		
		public const string SCROLL_DOWN_BUTTON = "verticalscrollbardownbutton";
		public const string SCROLL_UP_BUTTON = "verticalscrollbarupbutton";
	}
	
	public static class Messages {
		public const string ERROR = "Error";
		public const string SELECT = "Select";
		public const string SELECTED = "Selected";
		public const string DOWNLOADING = "Downloading";
		public const string ON_INVALID_EMAIL = "Please enter\na valid e-mail address!";
		public const string FAIL_GRABED_LANDING = "Release the grab before landing!";
		/// <summary>
		/// Rich-text markup with a colour tag and a size tag; the colour equals FAIL_COLOR_STRING
		/// but is written out literally, so changing one does not change the other.
		/// </summary>
		public const string INVALID_LEVEL_HASH_LONG = "<color=#f9e484ff><size=19>No score submitted\nno XP received.\nTo view and submit highscores\nupload your new level or\nredownload modified level.</size></color>";
		public const string CHECK_INTERNET_MULTILINE = "Please check\nyour internet connection!";
		public const string CHECK_INTERNET = "Please check your internet connection!";
		public const string RESTART_GAME_TO_APPLY_CHANGES = "Please restart game\nto apply all changes!";
		
		// loading 
		public const string UNLOADING_LEVEL = "\n\nLOADING...\nclearing memory\n";
		public const string LOADING_ON_RESTART = "\nLOADING...";
		public const string LOADING_SCENE = "\n\nLOADING...\n0%\n";
		public const string LOADING_SCREEN_FX = "\n\nLOADING...\n15%\n";
		public const string LOADING_QUALITY = "\n\nLOADING...\n35%\n";
		public const string LOADING_OBJECTS = "\n\nLOADING...\n50%\n";
		public const string LOADING_SHADERS = "\n\nLOADING...\n65%\n";
		
		public const string SHOP_OFFER_MESSAGE = "New stuff available! Wanna buy?";
		public const string FACEBOOK_SHARE_DIALOG_NAME_AMAZON = "Mad Snowboarding on Amazon for FREE!";
		public const string FACEBOOK_SHARE_DIALOG_LINK_AMAZON = "http://www.amazon.com/gp/mas/dl/android?p=YOUR_APP_PACKAGE_ID";
		public const string FACEBOOK_SHARE_DIALOG_NAME_ANDROID = "Mad Snowboarding on Android for FREE!";
		public const string FACEBOOK_SHARE_DIALOG_LINK_ANDROID = "https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID";
		public const string FACEBOOK_SHARE_DIALOG_NAME_IOS = "Mad Snowboarding on iOS for FREE!";
		public const string FACEBOOK_SHARE_DIALOG_LINK_IOS = "https://itunes.apple.com/app/mad-freebording-snowboarding/idYOUR_APP_STORE_ID?mt=8";
		public const string FACEBOOK_SHARE_DIALOG_NAME_PAGE = "Mad Freebording Android,iOS,Web for FREE!";
		public const string FACEBOOK_SHARE_DIALOG_LINK_PAGE = "http://www.snowgame.example/";
		public const string FACEBOOK_SHARE_DESCRIPTION = "Snowboard the streets! Over 30 missions on 18 realistic levels, large variety of clothes and items. Ride, level up, improve your skills and customize your clothes!";
		public const string FACEBOOK_SHARE_IMAGE_LINK = "http://www.snowgame.example/images/img-genesis/content/MF_Main_300w.png";
		
		public const string FACEBOOK_INVITE_TITLE = "Come play Mad Snowboarding!";
		public const string FACEBOOK_INVITE_TEXT = "We can compete for highscores in Mad Snowboarding!";
		
		public const string FACEBOOK_LOGIN_FAILED = "Sorry,\nfacebook login failed,\nplease try again!";
	}

	
	/// <summary>
	/// Each clip is loaded through Resources.Load on every access; SCORE returns BTN_OVER, so both
	/// play the same clip.
	/// </summary>
	public static class Sounds {

		public static AudioClip BTN_CLICK { get { return (AudioClip) Resources.Load("Sound/GUI/8000__sfxauthor1__FX_bloibb"); } }
		public static AudioClip BTN_OVER { get { return (AudioClip) Resources.Load("Sound/GUI/26777__sfxauthor2__btn402"); } }
		public static AudioClip SCORE { get { return BTN_OVER; } }
		public static AudioClip SCORE_HARD { get { return (AudioClip) Resources.Load("Sound/Misc/35748__sfxauthor3__CROWD_NOISE_IN_SMALL_VENUE_001"); } }
		
		public static AudioClip MEDAL_FALL { get { return (AudioClip) Resources.Load("Sound/GUI/MedalFall"); } }
		public static AudioClip TADA { get { return (AudioClip) Resources.Load("Sound/GUI/TaDa"); } }
		
		
	}
}
