/*
 * Acts as a global registry of shared behaviours, managers and menu screens, alongside fixed app
 * constants and small helpers for bundle identifiers, path file names, mouse world position,
 * yyyymmdd integer dates and URL scheme swapping. Every reference field is assigned by other code
 * except letterManager and savegame, which are created here. GetMousePosition reads adminBehavior,
 * so that field must be assigned before the helper is called.
 */
using Norvitia;
using UnityEngine;

public static class Globals
{
#region Static Fields
	public static AdminBehavior adminBehavior;
	public static MessageBoxBehaviour messageBoxBehavior;
	public static MenuAdminBehavior menuAdminBehavior;
	public static LoadAdminBehavior loadAdminBehavior;
	public static NorvitiaSaveManager saveManager;
	public static GoalBehavior goalBehavior;
	public static DailyManager dailyManager;
	public static GameBehavior gameBehavior;
	/// <summary>
	/// Only these two references exist from type initialization onward; every other manager and
	/// menu field stays null until some other code assigns it.
	/// </summary>
	public static LetterManager letterManager = new LetterManager();
	public static Savegame savegame = new Savegame();

	public static Vector3 POSITION_COMPLETELY_HIDDEN = new Vector3 (-5000, -5000, 0);
	public static int UNITY_LAYER_GUI = 8;

	// Common screen
	public static MenuMain menuMain;
	public static MenuUpgrade menuUpgrade;
	public static MenuGameplay menuGameplay;
	public static MenuPuzzles menuPuzzles;
	public static MenuCustom menuCustom;
	public static MenuCategory menuCategory;
	public static MenuGoals menuGoals;
	public static MenuOptions menuOptions;
	public static MenuCredits menuCredits;
	public static MenuHardPuzzles menuHardPuzzles;
	public static MenuHardCategory menuHardCategory;

	public static TextManager textManager;
	public static LanguageManager languageManager;
	public static NorvitiaPlatform norvitiaPlatform = null;
	public static bool gamePaused = false;
	public static bool HasRunInit = false;
	public static bool ScheduledCloudLoad = false;

	public static bool returnToGameplayOnClose = false;

	public static int LevelsPerPack = 100;
	#endregion

#region Constants
	public const int CategoryUpdateCounter = 9;
    public const int NumHardLevels = 700;

    public const int VERSIONCODE = 15;
    public const string VERSION = "1.0.9";
    public const string GAMEID = "wordsearchepic";
    public const string ANDROIDID = "com.norvitia.android.wordsearch";
    public const string IOSID = "com.norvitia.ios.wordsearchepic";
	public const string MACID = "com.norvitia.mac.wordsearchepic";
	public const string MACAPPSTORECATEGORY = "public.app-category.word-games";
	public const string MACAPPSTOREMINOSVERSION = "10.8";
	public const string OSXMINOSVERSION = "10.8";
    public const string GAMENAME = "Word Search Epic";
    public const string COMPANY = "Norvitia Games";
    public const string BUYLINK = "http://www.gamestudio.example/wordsearchepic/";
	public const string UPDATE_MESSAGE = "^cFF0FNew in this version:^cFFFF\n\n- 100 new free hard puzzles.\n- 2 new free categories.\n\nEnjoy!";
	public const string UPDATE_MESSAGE_FREE = "^cFF0FNew in this version:^cFFFF\n\n- 100 new free hard puzzles.\n- 2 new free categories.\n\nEnjoy!";
    public const string UPDATE_VERSION = "g";

	public const float StandardHeight = 960f; //literally, tk2dCamera.editorResolution
	public const float StandardWidth = 640f; //literally, tk2dCamera.editorResolution
	
	public const string TK2DSYSTEM_1X = "1x";
	public const string TK2DSYSTEM_2X = "2x";
	
	public const string SCENE_MAIN = "Scene Main";
	public const string SCENE_LOADER = "Scene Load";
#endregion

#region Properties

	static int _uniqueGameObjectID = 0;
	/// <summary>
	/// Each read returns the current counter in brackets with a leading space and then increments
	/// it, so successive reads give " (0)", " (1)", " (2)", which makes repeated names distinct.
	/// </summary>
	public static string uniqueGameObjectID {
		get { 
			return " ("+_uniqueGameObjectID++ +")"; 
		}
	}
#endregion

#region Public Methods
	/// <summary>
	/// Both Android store types share ANDROIDID. PC, WindowsUniversal and Web append a suffix to
	/// the shared prefix, and any unlisted platform type falls back to the PC identifier.
	/// </summary>
	public static string GetBundleIdentifier() {
		string identifier = "com.norvitia.";
		switch (NorvitiaPlatform.platformType) {
			case NorvitiaPlatform.PlatformType.iOS:
			identifier = IOSID;
			break;
			
			case NorvitiaPlatform.PlatformType.GooglePlay:
			case NorvitiaPlatform.PlatformType.Amazon:
			identifier = ANDROIDID;
			break;
			
			case NorvitiaPlatform.PlatformType.MacAppStore:
			identifier = MACID;
			break;
			
			case NorvitiaPlatform.PlatformType.PC:
			identifier += "pc.wordsearchepic";
			break;
			
			case NorvitiaPlatform.PlatformType.WindowsUniversal:
			identifier += "windowsuniversal.wordsearchepic";
			break;

			case NorvitiaPlatform.PlatformType.Web:
			identifier += "web.wordsearchepic";
			break;

			default:
			identifier += "pc.wordsearchepic";	
			break;
		}
		
		return identifier;
	}
	
	public static string ExtractWwwFilename(string www) {
        // Splitting on both slash kinds and dropping empty entries makes "a\b/c.png" give "c.png"
        // and a trailing slash as in "a/b/" give "b"; an empty string yields string.Empty.
        string[] tokens = www.Split(new[] { "\\", "/" }, System.StringSplitOptions.RemoveEmptyEntries);
        return (tokens == null || tokens.Length == 0) ? string.Empty : tokens[tokens.GetUpperBound(0)];
	}
	
	/// <summary>
	/// customZ becomes the z of the screen point handed to ScreenToWorldPoint, acting as the
	/// distance in front of the camera at which the mouse position is placed.
	/// </summary>
	public static Vector3 GetMousePosition(float customZ) { return Globals.adminBehavior.tkCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, customZ)); }
    public static System.DateTime GetIntDateAsDateTime(int date)
    {
        // Only eight-digit values pass as yyyymmdd; any other value returns the current time.
        if(date < 10000000 || date > 99999999) {
            return System.DateTime.Now;
        }

        System.DateTime dtDate = System.DateTime.Now;
        try {
            // Division and modulo pull the year from the top four digits, the month from the
            // middle two and the day from the last two. An impossible month or day makes the
            // constructor throw, and the catch then leaves the current time.
            dtDate = new System.DateTime(date / 10000, date / 100 % 100, date % 100);
        }
        catch(System.Exception) {} // Do nothing, current date will be returned
        return dtDate;
    }
    public static int GetTodaysDateAsInt() { return GetDateAsInt(System.DateTime.Now); }
    public static int GetDateAsInt(System.DateTime dt)
    {
        // Multiplying month by 100 and year by 10000 packs the date as yyyymmdd, the same layout
        // GetIntDateAsDateTime decodes, since day and month are both below 100.
        return(dt.Year * 10000) + (dt.Month * 100) + dt.Day;
    }
	public static float GetDateTimeNowAsMinutes() {
        // Returns the minutes elapsed since a fixed starting point, narrowed from double to float.
        return (float)((System.DateTime.Now - new System.DateTime(2014, 1, 1)).TotalMinutes);
	}

	/// <summary>
	/// HTTPS/SSL URL format mismatches are considered errors in Apple's sandbox. Swap your url before transacting.
	/// </summary>
    public static string GetHttpsUrl(string url)
    {
        string returnString = url;
        if (string.IsNullOrEmpty(url))
            return url;

		// On the MacAppStore platform type https is downgraded to http, and on every other type
		// http is upgraded to https; Replace changes every occurrence in the string, not only the
		// scheme.
		if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore) {
			if (returnString.Contains("https://"))
				returnString = returnString.Replace("https://", "http://");
		} else if (returnString.Contains("http://"))
        	returnString = returnString.Replace("http://", "https://");

        return returnString;
    }
#endregion
}
