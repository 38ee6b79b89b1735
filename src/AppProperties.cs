/*
 * Holds app-wide settings in one static class: the app type, share and empty-state texts, backend
 * endpoint and campaign IDs, PlayerPrefs key names, map and radar limits, point awards, animation
 * durations, icon names, and UI layout sizes and colors. The const members are compiled into the
 * code that uses them, while the static fields can be changed at run time.
 */
using UnityEngine;

public static class AppProperties 
{
	public const AppType APP_TYPE = AppType.STW;
	
	public const string TWITTER_KEY = @"TWITTER_CONSUMER_KEY";
	public const string TWITTER_SECRET = @"TWITTER_CONSUMER_SECRET";
	
	public const string STL250PageURL = @"http://www.tidytown.example/";
	public const string STL250FBPageURL = @"https://www.facebook.com/tidytown";
	public const string STL250TWPageURL = @"https://twitter.com/tidytown";
	
	public const string EventsFeedURL = @"http://www.google.com/calendar/feeds/tidytown%40tidytown.example/public/basic";
	
	public const string PlayStoreURL = @"https://play.google.com/store/apps/details?id=com.example.stw";
    public const string AppleStoreURL = @"https://itunes.apple.com/us/app/tidy-town/idAPP_STORE_ID?mt=8";
	
	public const string ShareTitle = @"Tidy Town";
	public const string ShareCollectText = @"I left it better than I found it!";
	public const string ShareRedeemText = @"I received a reward for leaving it better and helping stop the wrath!";
	
	
	public const string EmptyVaultText = "Your Vault is currently empty, \n Go collect Water Bottles";
	public const string EmptyRedeemedText = "Make Tidy Town sparkle and collect trash throughout the city. Currently, you have collected none.";
	public const string EmptyMissingText = @"No missing items found";
	
	// SUPPORT
	private const string SupportEmail = @"support@appmaker.example";
	private const string SupportEmailSubject = @"Tidy%20Town%20App%20Support";
	private const string SupportEmailBody = @"Name:%0D%0AEmail:%0D%0AIssue:";
	/// <summary>
	/// Spells out the support address, subject and body in percent-encoded form (%20 for spaces,
	/// %0D%0A for line breaks) instead of joining the private constants above, so editing those
	/// leaves this link unchanged.
	/// </summary>
	public const string SupportMailComposeURL = @"mailto:support@appmaker.example?subject=Tidy%20Town%20App%20Support&body=Name:%0D%0AEmail:%0D%0AIssue:";
	
	
	
	// GOOGLE CLOUD API
	public const	string	serverURL = "https://backend.appmaker.example";
	
	public const	string	CampaignID = "CAMPAIGN_ID";
	public const	string	DebugCampaignID = "DEBUG_CAMPAIGN_ID";
	
	// GOOGLE CLOUD API
	public const	string	ApiVersion = "2";
	
	// PLAYER PREFS
	public const	string	kFirstLaunch = "FirstLaunch";
	/// <summary>
	/// These and kFirstLaunch are key names for values stored in PlayerPrefs; renaming one makes
	/// values saved under the old name unreachable.
	/// </summary>
	public const	string	kProvidedName = "ProvidedName";
	public const	string	kLoginMethod = "LoginMethod";
	public const	string	kAccessToken = "AccessToken";
	public const	string	kEmail = "Email";
	public const	string	kName = "Name";
	
	public const	int		LeaderboardPlayersLimit = 50;
	
	// MAP
	public const int		RadarDistance = 1000;
	public const int		RadarMaxItems = 15;
	public const int		MissingItemDistance = 15000;
	public const int		MaxMissingItems = 50;
	
	// EVENTS
	public const int		MaxEventsItems = 20;
	
	// POINTS BUNUS
	public const int		Points4EventCheckin = 10;
	public const int		Points4EventShare = 3;
	
	/// <summary>
	/// Collecting a vendor item earns fewer points than a regular one, 3 against 5.
	/// </summary>
	public const int		Points4ItemCollected = 5;
	public const int		Points4VendorItemCollected = 3;
	public const int		Points4ItemRedeemed = 3;
	
	public const int		Points4CollectedItemShare = 3;
	public const int		Points4RedeemedItemShare = 3;
	
	// Animation
	public const float		SHORT_ANIMATION_DURATION = 0.2f;
	public const float		SCREEN_TRANSITION_DURATION = 0.4f;
	
	public const string		OfferIconName = @"3d-trash-bottle";
	public const string		GiveawayIconName = @"GiveawayBox@2x";
	/// <summary>
	/// CakeIconName and OfferIconName name the same asset, as do their _small forms, so both item
	/// kinds show the same icon.
	/// </summary>
	public const string		CakeIconName = @"3d-trash-bottle";
	public const string		OfferIconName_small = @"3d-trash-bottle_small";
	public const string		CakeIconName_small = @"3d-trash-bottle_small";

	// TABBAR
	public static int 		TABBAR_HEIGHT = 100;
	public static int		TABBAR_STL_BUTTON_HEIGHT = 160;
	
	
	public static int		DISTANCE_INDICATOR_WIDTH = 120;
	
	// NAVBAR
	public static int 		DEVICE_STATUSBAR_HEIGHT = 0;
	/// <summary>
	/// Computed once when the class initializes, from DEVICE_STATUSBAR_HEIGHT declared just above
	/// (0 + 165 = 165). Assigning DEVICE_STATUSBAR_HEIGHT later does not update it.
	/// </summary>
	public static int		NAVBAR_HEIGHT = AppProperties.DEVICE_STATUSBAR_HEIGHT + 165;
	public static int		NAVBAR_ITEM_HEIGHT = 90;
	public static int		NAVBAR_ITEM_WIDTH = 160;
	public static Vector2	NAVBAR_STL_BUTTON_SIZE = new Vector2(160, 160);

	
	// SEGMENTS
	public static int		VAULT_ITEM_WIDTH = 400;
	public static int		VAULT_ITEM_HEIGHT = 320;
	
	public static int		MISSING_ITEM_WIDTH = 400;
	public static int		MISSING_ITEM_HEIGHT = 180;
	
	public static int		REDEEMED_ITEM_WIDTH = 400;
	public static int		REDEEMED_ITEM_HEIGHT = 320;
	
	public static int		LEADERBOARD_ITEM_WIDTH = 400;
	public static int		LEADERBOARD_ITEM_HEIGHT = 140;
	
	
	// DIRECTION
	public static int		DIRECTION_STEP_HEIGHT = 100;
	
	// EVENTS
	public static int		EVENT_ITEM_HEIGHT = 180;
	
	// Points
	public static Vector2	POINTS_CIRCLE_SIZE = new Vector2(140, 140);
	
	// DIALOGS
	public static Vector2	DEFAULT_BUTTON_SIZE = new Vector2(240, 60);
	public static Vector2	SHORT_BUTTON_SIZE = new Vector2(240, 60);
	
	// POPUP MENUS
	public static Vector2	SEGMENT_MENU_SIZE = new Vector2(516, 516);
	public static Vector2	SEGMENT_MENU_CENTER_SIZE = new Vector2(120, 120);
	
	public static int		SOCIAL_BUTTON_SIZE = 80;
	
	public static int		SCREEN_BORDER = 10;
	
	public static int		RADAR_HEIGHT = 120;
	public static int		RADAR_DOT_SIZE = 7;
	
	
	public static int		FONT_SIZE_NORMAL = 40;
	public static int		FONT_SIZE_SMALL = 30;
	public static int		FONT_SIZE_LARGE = 48;
	
	
	/// <summary>
	/// Channels are written as 0–255 values divided by 255f, for example 253/255f ≈ 0.992. Dividing
	/// by the float also keeps 35/255f from integer division.
	/// </summary>
	public static Color		BLUE_COLOR = new Color(35/255f, 54f/255f, 87f/255f, 1f);
	public static Color		LIGHT_BLUE_COLOR = new Color(85f/255f, 172f/255f, 239f/255f, 1f);
	public static Color		YELLOW_COLOR = new Color(253f/255f, 196f/255f, 56f/255f, 1f);
	public static Color		ORANGE_COLOR = new Color(248f/255f, 157f/255f, 50f/255f, 1f);
	
	/// <summary>
	/// Black with zero alpha, so anything tinted with it is invisible.
	/// </summary>
	public static Color		CLEAR_COLOR = new Color(0,0,0,0);
	public static Color		WHITE_COLOR = Color.white;
}
