/*
 * Keeps the game's shared state in static fields and moves it between local storage, the Soomla
 * store inventory and an account server. Awake keeps one persistent instance, and that instance
 * runs every server coroutine, so Awake must finish before any static server method is called.
 * GetSavedData builds the gear tables, then loads saved settings, moving older PlayerPrefs keys
 * into Soomla key-value storage. SaveData writes them back. Logging in fetches a token and then
 * the profile, and SynchronizeAccountData merges gear, costumes, inventory and stars, posting
 * local values upward. Failed star subtractions are counted in SpentStarsOffline and settled on
 * the next sync.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine.UI;
using Soomla.Store;

/// <summary>
/// Holds one instance field and otherwise only static members. Awake decides which GameObject keeps
/// the component and acts as the coroutine host.
/// </summary>
public class DataController : MonoBehaviour
{
	/// <summary>
	/// The first two values go into every login form. The third is the HMAC key used by
	/// HashPassword, so changing it changes every password hash sent to the server.
	/// </summary>
	protected const string CONSUMER_KEY = "YOUR_CLIENT_ID";
	protected const string CONSUMER_SECRET = "YOUR_CLIENT_SECRET";
	protected const string PASSWORD_HASH = "YOUR_PASSWORD_HMAC_KEY";
	
	/// <summary>
	/// The login endpoint serves both the client-credentials grant and the password grant. The
	/// leaderboard URL gets a period and stage path appended for reads and is posted to as-is for
	/// score submission.
	/// </summary>
	public const string URL_ZALVEREN_LOGIN = "https://api.gameservice.example/oauth/login";
	public const string URL_ZALVEREN_SIGNUP = "https://api.gameservice.example/signup";
	public const string URL_RUNZEE_MAIN = "https://api.gameservice.example/runzee";
	public const string URL_RUNZEE_PROFILE = "https://api.gameservice.example/runzee/user";
	public const string URL_RUNZEE_LEADERBOARD = "https://api.gameservice.example/runzee/leaderboard";
	public const string URL_RUNZEE_UNLOCK_GEAR = "https://api.gameservice.example/runzee/unlock/gear";
	public const string URL_RUNZEE_UNLOCK_COSTUME = "https://api.gameservice.example/runzee/unlock/costume";
	public const string URL_RUNZEE_STARS_ADD = "https://api.gameservice.example/runzee/stars/add";
	public const string URL_RUNZEE_STARS_SUBTRACT = "https://api.gameservice.example/runzee/stars/subtract";
	public const string URL_RUNZEE_STARS_SET = "https://api.gameservice.example/runzee/stars/set";
	public const string URL_RUNZEE_INVENTORY = "https://api.gameservice.example/runzee/inventory";
	
	/// <summary>
	/// The GameObject that survived the first Awake. Later copies compare against it and destroy
	/// themselves.
	/// </summary>
	private static GameObject REALDATA;
	/// <summary>
	/// Set in Awake. Every static wrapper calls StartCoroutine on it, so those wrappers need Awake
	/// to have run first.
	/// </summary>
	private static DataController thisData;
	/// <summary>
	/// These must point at live instances before eGetLeaderboard, ePostLeaderboard, GetProfile,
	/// SynchronizeAccountData or DeleteLocalData run, because those methods drive their UI
	/// directly.
	/// </summary>
	public static TorvonoEngine torvonoEngine;
	public static StageController stageControl;
	
	/// <summary>
	/// The client-credentials token that ZalverenSignup sends as its Authorization header.
	/// GetZalverenAccessToken has to complete before a signup request can carry it.
	/// </summary>
	private static string temporaryToken;
	/// <summary>
	/// The logged-in user's token. Null means logged out. GetSavedData drops any stored value
	/// shorter than five characters, and SaveData mirrors it into key-value storage or deletes it
	/// there.
	/// </summary>
	private static string accessToken;
	/// <summary>
	/// Filled from the profile response and compared with leaderboard rows to highlight the
	/// player's own entry.
	/// </summary>
	private static string username;
	/// <summary>
	/// Set when a saved token is loaded or a login succeeds. GetProfile passes it to
	/// SynchronizeAccountData as the fresh-login flag, shows the login notice, and then clears it.
	/// </summary>
	public static bool justLoggedOn;
	/// <summary>
	/// Captured once in Awake. Later resolution changes are not reflected here.
	/// </summary>
	public static int ScreenWidth;
	public static int ScreenHeight;
	public static float PhysicalScreenSize;
	public static float ScreenScalar;
	public static bool BETA = false;
	public static bool BetaTermAccepted = false;
	public const int betaStageLimit = 3;
	
	public static bool completedIntro = false;
	/// <summary>
	/// Intro guide steps, numbered in the order they run from 0 to 6.
	/// </summary>
	public const int STATE_INTROGUIDE_WELCOME = 0;
	public const int STATE_INTROGUIDE_COLLECT = 1;
	public const int STATE_INTROGUIDE_MENU = 2;
	public const int STATE_INTROGUIDE_GEAR = 3;
	public const int STATE_INTROGUIDE_COSTUMES = 4;
	public const int STATE_INTROGUIDE_RUN = 5;
	public const int STATE_INTROGUIDE_DONE = 6;

	/// <summary>
	/// Each group of codes below uses its own range of numbers (100s, 200s, 250s, 300s, 750s, 900s,
	/// 1000s), so a bare code never collides with one from another group.
	/// </summary>
	public const int END_CONDITION_BATTERY = 100;
	public const int END_CONDITION_FINISH = 101;
	public const int END_CONDITION_STOPRUN = 102;
	public const int END_CONDITION_PITFALL = 103;
	
	public const int TYPE_PIN = 200;
	public const int TYPE_PIN_GREENIE = 201;
	public const int TYPE_PIN_MYSTERY = 202;
	public const int TYPE_PIN_MULTIPLY_2 = 203;
	public const int TYPE_PIN_MULTIPLY_3 = 204;
	public const int TYPE_PIN_MULTIPLY_4 = 205;
	public const int TYPE_PIN_BLAST = 206;
	public const int TYPE_PIN_TRAIL = 207;
	public const int TYPE_OBSTACLE = 250;
	public const int TYPE_OBSTACLE_ROCK = 251;
	public const int TYPE_OBSTACLE_PLANT = 252;
	public const int TYPE_OBSTACLE_WOOD = 253;
	public const int TYPE_OBSTACLE_STRAW = 254;
	public const int TYPE_OBSTACLE_POOP = 255;
	public const int TYPE_OBSTACLE_SNOW = 256;
	public const int TYPE_OBSTACLE_SPECIAL = 300;
	public const int TYPE_OBSTACLE_SPECIAL_STAMPEDE = 301;
	public const int TYPE_OBSTACLE_SPECIAL_BOULDER = 302;
	public const int TYPE_OBSTACLE_SPECIAL_SNOWBALL = 303;
	public const int TYPE_BOULDER_SMALL = 350;
	public const int TYPE_BOULDER_LARGE = 351;
	public const int TYPE_CHEATER = 666;
	public const int TYPE_CHEATER_BETASTAGEHACK = 667;
	
	/// <summary>
	/// eGetLeaderboard turns these into URL path segments. Any value other than daily or weekly is
	/// sent as monthly.
	/// </summary>
	public const int LEADERBOARD_DAILY = 750;
	public const int LEADERBOARD_WEEKLY = 751;
	public const int LEADERBOARD_MONTHLY = 752;

	/// <summary>
	/// GetProfile uses these to choose which account panels to close. LOGIN_TO_STARSHOP has no case
	/// of its own and takes the default branch.
	/// </summary>
	public const int LOGIN_AUTO = 900;
	public const int LOGIN_TO_LEADERBOARD = 901;
	public const int LOGIN_FROM_SIGNUP = 902;
	public const int LOGIN_TO_STARSHOP = 903;
	public const int LOGIN_FROM_INTRO = 904;
	
	public const int NOTIFY_TEXT_TOP = 1000;
	public const int NOTIFY_ERROR_CENTER = 1001;
	public const int NOTIFY_YESNO_LOGOUT = 1002;
	public const int NOTIFY_YESNO_EXITAPP = 1003;
	public const int NOTIFY_YESNO_STOPRUN = 1004;
	public const int NOTIFY_SUCCESS_LOGIN = 1005;
	public const int NOTIFY_PLAYER_INFO_BASIC = 1006;
	public const int NOTIFY_COUNTER_STARS = 1007;
	public const int NOTIFY_COUNTER_TRAILS = 1008;
	
	/// <summary>
	/// The TOTAL_ counts size the progress arrays in GetSavedData and SaveData. The GEAR_ indices
	/// select rows of GearID and entries of GearServerID, GearCost, GearMaxLevel and GearUnlocked,
	/// so all of these must keep the same order.
	/// </summary>
	public const int TOTAL_STAGES = 4;
	public const int TOTAL_PINS = 7;
	public const int TOTAL_POWERUPS = 5;
	public const int TOTAL_GEAR = 6;
	public const int GEAR_JETSHOES = 0;
	public const int GEAR_PICKAXE = 1;
	public const int GEAR_BATTERY = 2;
	public const int GEAR_NOSTICK = 3;
	public const int GEAR_AXE = 4;
	public const int GEAR_MYSTERYMAC = 5;
	public const int Gender_MALE = 0;
	public const int Gender_FEMALE = 1;
	
	/// <summary>
	/// Assigned by SynchronizeAccountData from the restored costume indices and the current Gender.
	/// </summary>
	public static RunzeeCostume CostumeSelected;
	
	/// <summary>
	/// Null until the first GetSavedData call allocates them. SaveData and DeleteLocalData index
	/// them without null checks, so GetSavedData has to run first.
	/// </summary>
	public static int[] GearUnlocked;
	public static int[] StagePoints;
	public static int[] PinsCollected;
	public static int[] PowerupsCollected;
	/// <summary>
	/// Passed to GetProfile after a password login. ZalverenSignup sets it to LOGIN_FROM_SIGNUP
	/// just before its automatic login.
	/// </summary>
	public static int accountLoginType = 0;
	
	public static bool VibrateOn = true;
	public static bool ControlSwipe = true;
	public static int  ControlType = 0;
	public static bool MusicOn = true;
	public static bool SFXOn = true;
	public static bool FPS_Counter = false;
	public static bool FPS_Fast = true;
	/// <summary>
	/// A first run saves 17. An existing save without the key loads 15 instead.
	/// </summary>
	public static float touchSensitivity = 17.0f;
	/// <summary>
	/// One entry per row of PatternLimits. That table has five rows of five columns, and the values
	/// in each row never decrease from left to right, for example 6, 9, 12, 15, 17 in the first
	/// row.
	/// </summary>
	public static int[] SubStagePatternLimit = new int[] { 5, 5, 5, 5, 5};
	public static int[] TotalPatterns = new int[] { 18, 18, 18, 18, 0};
	public static int[,] PatternLimits = new int[,]
	{
		{ 6, 9, 12, 15, 17}, 
		{ 6, 8, 11, 14, 17}, 
		{ 6, 9, 12, 14, 15}, 
		{ 4, 6, 8, 10, 10}, 
		{ 1, 1, 1, 1, 1}
	};
	public static int PatternCount = 0;
	public static bool MirroredPattern = false;
	/// <summary>
	/// -1 means no choice saved yet. The costume code treats any value other than Gender_MALE as
	/// female, including -1.
	/// </summary>
	public static int Gender = -1;
	/// <summary>
	/// Indices into CostumeMaleData and CostumeFemaleData. Index 0 is each list's default costume.
	/// </summary>
	public static int CostumeBoy = 0;
	public static int CostumeGirl = 0;
	/// <summary>
	/// Only used to carry an old PlayerPrefs star count into the store currency during migration.
	/// </summary>
	public static int EarnedStars = 0;
	/// <summary>
	/// Stars spent while a subtract request failed, persisted in key-value storage.
	/// SynchronizeAccountData deducts them from the server count, and a successful set resets the
	/// counter to 0.
	/// </summary>
	public static int SpentStarsOffline = 0;
	public static int TotalPoints = 0;
	public static int StagesUnlocked = 1;
	
	private static int starsBanked;
	private static int starsDailyRemaining;

	public static int StageJustBeat = -1;
	public static float BatteryCharge = 60.0f;
	public static int Multiplier = 1;
	public static int capturedTrails = 0;
	public static int GearEquipped = -1;
	public static bool isPaused = false;
	public static bool isMainGame = false;
	public static bool displayStageText = true;
	public static bool displayVerticalArrow = false;
	public static bool displayHorizontalArrow = false;
	public static float stageTextStart = 0.0f;
	public static float stageTextDelay = 2.0f;
	public static float stageTextFadeTime = 1.0f;
	public static float tutVerticalStart = 6.0f;
	public static float tutVerticalDelay = 1.0f;
	public static float tutHorizontalStart = 12.0f;
	public static float tutHorizontalDelay = 4.0f;
	public static int CurrentLevel = 1;
	public static int CurrentSubLevel = 1;
	public static bool scoreIsCurrent = false;
	
	/// <summary>
	/// Index 0 is the tutorial entry, so numbered stages start at index 1.
	/// </summary>
	public static string[] StageLabels = new string[]
	{
		"How to Play",
		"Forest",
		"Farm",
		"Mountain Trail",
		"Snowy Tops",
		"City"
	};

	/// <summary>
	/// The strings carry Unity rich-text color tags, so they need a text component with rich text
	/// enabled. Entry 0 is a general prompt, followed by the swipe and slide descriptions.
	/// </summary>
	public static string[] ControlDescription = new string[]
    {
		"Choose your preferred control type at the top.",
		//Swipe
		"<color=yellow>Swipe anywhere</color> on the screen to jump or move between lanes.",
		//Slide
		"<color=yellow>Tap or slide on the lane</color> you want to move to. <color=yellow>Swipe up in the lane</color> you want to jump in."
     
	};	
	/// <summary>
	/// Entry 0 is the swipe guide and entry 1 is the slide guide.
	/// </summary>
	public static string[] ControlMoveGuide = new string[]
	{
		"<color=yellow>Swipe</color> LEFT or RIGHT to move",
		//Slide
		"<color=yellow>Slide to</color>, <color=white>not swipe</color>, or <color=yellow>tap on</color> exactly where you want to move"
		
	};	
	
	public static string[] GameTips = new string[]
	{
		"A green Zalveren pin is worth 5 points.",
		"A blue Mystery Zalveren pin is worth 5 to 50 points.", 
		"Collect Zalveren Stars to buy new costumes, equipment, and more!",
		"Practice makes perfect! Just keep running, just keep running.. running...",
		"Keep your battery charged or you won't make it to the Star in time!",
		"Obstacles slow you down. Don't run into them!",
		"There are 3 different battery sizes. Don't miss them!",
		"Spring Shrooms are less bouncy when you jump on them.",
		"No animals were harmed in the making of this game. Moo.",
		"Zalveren Stars are so powerful that they fully recharge your battery!",
		"You can spare your real phone's battery by trying Battery Saver mode under Graphics in the Options menu.",
		"Remember to swipe up to jump.",
		"Collecting a screen full of pins is as easy as sliding your finger left and right.",
		"Be sure to capture multipliers to get the highest score!",
		"Fresh dung is gross and sticks to your shoes, making it hard to jump.",
		"Until fully upgraded most gear will drain your battery when used.",
		"Rocks can be smashed through with the Pickaxe gear.",
		"Trees and other obstacles made of wood can be cut through with the Axe.",
		"The Mystery Machine helps find more Mystery pins and other elusive hidden items.",
		"Running out of battery all the time? Obtain the Battery Pack to run toward Stars longer!",
		"Non-stick shoes stop you from falling down when running over slick ground.",
		"Each piece of gear has a different use in different stages. Experiment to find the best time to use them!",
		"Logging into a Zalveren account will help store your progress across multiple devices.",
		"Login to a Zalveren account so you can post to the Leaderboards and compete against other players for the best scores!",
		"Blast Cap pins capture pins all around you and destroy obstacles. However, they also destroy batteries along the way!",
		"Collect a set of 5 Trail pins to earn extra Stars!",
		"If you recharge battery after it is fully depleted, it releases a Blast to help clear your way!"
	};
	
	/// <summary>
	/// Indexed by the GEAR_ constants.
	/// </summary>
	public static int[] GearMaxLevel = new int[]
	{
		2,
		2,
		2,
		1,
		2,
		1
	};
	/// <summary>
	/// The first six names are level 1 and the next six are level 2, both in GEAR_ order. Gear g at
	/// level L is GearName[g + 6*(L-1)], so Pickaxe level 2 is index 1 + 6 = 7.
	/// </summary>
	public static string[] GearName = new string[]
	{
		"Jet Shoes LVL1",
		"Pickaxe LVL1",
		"Battery Pack (small)",
		"Non-Stick Shoes",
		"Axe LVL1",
		"Mystery Machine",
		"Jet Shoes LVL2",
		"Pickaxe LVL2",
		"Battery Pack (medium)",
		"Non-Stick Shoes",
		"Axe LVL2",
		"Mystery Machine"
	};
	/// <summary>
	/// Key names for gear in the server's unlocked data, also posted by ePostGearUnlock. Their
	/// order must match the GEAR_ indices.
	/// </summary>
	public static string[] GearServerID = new string[]
	{
		"jet_shoes",
		"pickaxe",
		"extended_battery",
		"nonstick_shoes",
		"axe",
		"mystery_machine"
	};
    /// <summary>
    /// Starting prices only. The first GetSavedData replaces each entry with the base item's price
    /// from the store.
    /// </summary>
    public static int[] GearCost = new int[]
	{
		15,
		25,
		50,
		20,
		35,
		120
	};
	/// <summary>
	/// Uses the same level-1-then-level-2 layout as GearName. The "||" marks separate parts of each
	/// description.
	/// </summary>
	public static string[] GearDescription = new string[]
	{
		"Jump in the air and hold to float above short obstacles. ||<color=yellow>Thrusters drain battery while active.</color>",
		"Let no Rocks slow your run - pick your way straight through them! ||<color=yellow>Battery drains from each use.</color>",
		"Keep running longer with this battery pack! ||<color=#00ff00ff>Increases max battery life by</color> <color=white>10</color> <color=#00ff00ff>seconds</color>",
		"Keep running without slipping on unknown substances found on the ground!",
		"Hack your way through trees and logs with the Axe! Just don't take out entire forests.||<color=yellow>Battery drains from each use.</color>",
		"The Mystery Machine increases odds of finding more Mystery pins, but rumored to have other powers.",
		"Jump in the air and hold to float above short obstacles. ||<color=yellow>Thrusters drain battery while active.</color> ||<color=lightblue>You can move while hovering.</color>",
		"Let no Rocks slow your run - pick your way straight through them! ||<color=yellow>Battery drains less from each use.</color>",
		"Keep running longer with this battery pack! ||<color=#00ff00ff>Increases max battery life by</color> <color=white>20</color> <color=#00ff00ff>seconds</color>",
		"Keep running without slipping on unknown substances found on the ground!",
		"Hack your way through trees and logs with the Axe! Just don't take out entire forests.||<color=yellow>Battery drains less from each use.</color>",
		"The Mystery Machine increases odds of finding more Mystery pins, but rumored to have other powers."
	};
	
    /// <summary>
    /// Returns the kept instance, or null before any Awake has run.
    /// </summary>
    public static DataController getThis() {
        return thisData;
    }

	/// <summary>
	/// The first Awake makes its GameObject survive scene loads, initialises MathController and
	/// StatTracker once, records screen size and registers itself. Any other GameObject carrying
	/// this component destroys itself.
	/// </summary>
	void Awake()
	{
		// Because REALDATA is static, this check holds across scene loads. A scene that contains
		// its own copy still ends up with just the original.
		if (REALDATA == null)
		{
			DontDestroyOnLoad(gameObject);
			REALDATA = gameObject;
			MathController.Init();
			StatTracker.Init();
			
			ScreenWidth = Screen.width;
			ScreenHeight = Screen.height;
			
			thisData = this;
		}
		else if (gameObject != REALDATA)
		{
			// Only other GameObjects are destroyed. A second Awake on the kept object itself does
			// nothing.
			Destroy (gameObject);
		}
	}
	
	/// <summary>
	/// Builds both costume lists. Index 0 of each list is the default and has no server ID, which
	/// is why DeleteLocalData and SynchronizeAccountData start their costume loops at 1. The male
	/// list is filled before resetIndex and the female list after it, and that order should be kept
	/// when adding entries.
	/// </summary>
	public static void InitCostumes()
	{
		CostumeMaleData = new RunzeeCostume[6];
		CostumeMaleData[0] = new RunzeeCostume(Gender_MALE, false, 0, null, 
			"Textures/Costumes/Male/ZalverenMan", "Zalveren Man", 
			RunzeeStoreAssets.COSTUME_MALE_DEFAULT, null
		);
		CostumeMaleData[1] = new RunzeeCostume(Gender_MALE, false, 3, null, 
			"Textures/Costumes/Male/PumpkinFace", "Pumpkin Face", 
			RunzeeStoreAssets.COSTUME_MALE_PUMPKINFACE, "male_halloween_pumpkinhead"
		);
		CostumeMaleData[2] = new RunzeeCostume(Gender_MALE, false, 0, null, 
			"Textures/Costumes/Male/Skully", "Skully", 
			RunzeeStoreAssets.COSTUME_MALE_SKULLY, "male_halloween_skeleton"
		);
		CostumeMaleData[3] = new RunzeeCostume(Gender_MALE, false, 0, null, 
			"Textures/Costumes/Male/Knight", "Brave Hero", 
			RunzeeStoreAssets.COSTUME_MALE_BRAVEHERO, "male_halloween_knight"
		);
		CostumeMaleData[4] = new RunzeeCostume(Gender_MALE, false, 0, null, 
			"Textures/Costumes/Male/Mummy", "Tutanze", 
			RunzeeStoreAssets.COSTUME_MALE_TUTANZE, "male_halloween_mummy"
		);
		CostumeMaleData[5] = new RunzeeCostume(Gender_MALE, false, 0, null, 
			"Textures/Costumes/Male/Ninja", "Whisper", 
			RunzeeStoreAssets.COSTUME_MALE_WHISPER, "male_halloween_ninja"
		);
		
		RunzeeCostume.resetIndex();
		
		CostumeFemaleData = new RunzeeCostume[3];
		CostumeFemaleData[0] = new RunzeeCostume(Gender_FEMALE, false, 4, null, 
			"Textures/Costumes/Female/PinkyPam", "Pinky Pam", 
			RunzeeStoreAssets.COSTUME_FEMALE_DEFAULT, null
		);
		CostumeFemaleData[1] = new RunzeeCostume(Gender_FEMALE, false, 1, null, 
			"Textures/Costumes/Female/Amazon", "Amazonian", 
			RunzeeStoreAssets.COSTUME_FEMALE_AMAZONIAN, "female_halloween_amazonian"
		);
		CostumeFemaleData[2] = new RunzeeCostume(Gender_FEMALE, true, -1, "Models/Witch",
			"Textures/Costumes/Female/Witch", "Grunzilda",
			RunzeeStoreAssets.COSTUME_FEMALE_GRUNZILDA, "female_halloween_witch"
		);
	}
	
	/// <summary>
	/// Allocates the progress arrays and gear tables on the first call. If a save exists it loads
	/// it, moving legacy PlayerPrefs keys into Soomla storage and deleting them. Otherwise it
	/// writes the defaults through SaveData. The store must already be initialised, because the
	/// gear setup reads prices and upgrade levels from it.
	/// </summary>
	public static void GetSavedData()
	{
		int i = 0;

		if (StagePoints == null)
		{
			StagePoints = new int[TOTAL_STAGES];
            for (i = 0;i < TOTAL_STAGES; i++)
				StagePoints[i] = 0;
		}
		
		if (PinsCollected == null)
		{
			PinsCollected = new int[TOTAL_PINS];
            for (i = 0; i < TOTAL_PINS; i++)
				PinsCollected[i] = 0;
		}
		
		if (PowerupsCollected == null)
		{
			PowerupsCollected = new int[TOTAL_POWERUPS];
            for (i = 0; i < TOTAL_POWERUPS; i++)
				PowerupsCollected[i] = 0;
		}
		
		// GearID has one row per gear. Column 0 is the base good and columns 1 to 3 are the
		// upgrade items for levels 1 to 3. The Mystery Machine row fills only columns 0 and 1.
		// This whole block runs once, since it only runs while GearUnlocked is null.
		if (GearUnlocked == null)
		{
			GearUnlocked = new int[TOTAL_GEAR];
			GearID = new string[TOTAL_GEAR,4];
			GearID[GEAR_JETSHOES,0] = "id_gear_jet_shoes";
			GearID[GEAR_JETSHOES,1] = "id_gear_jet_shoes_LEVEL_1";
			GearID[GEAR_JETSHOES,2] = "id_gear_jet_shoes_LEVEL_2";
			GearID[GEAR_JETSHOES,3] = "id_gear_jet_shoes_LEVEL_3";
			GearID[GEAR_PICKAXE,0] = "id_gear_pickaxe";
			GearID[GEAR_PICKAXE,1] = "id_gear_pickaxe_LEVEL_1";
			GearID[GEAR_PICKAXE,2] = "id_gear_pickaxe_LEVEL_2";
			GearID[GEAR_PICKAXE,3] = "id_gear_pickaxe_LEVEL_3";
			GearID[GEAR_BATTERY,0] = "id_gear_battery_pack";
			GearID[GEAR_BATTERY,1] = "id_gear_battery_pack_LEVEL_1";
			GearID[GEAR_BATTERY,2] = "id_gear_battery_pack_LEVEL_2";
			GearID[GEAR_BATTERY,3] = "id_gear_battery_pack_LEVEL_3";
			GearID[GEAR_NOSTICK,0] = "id_gear_nonstick_shoes";
			GearID[GEAR_NOSTICK,1] = "id_gear_nonstick_shoes_LEVEL_1";
			GearID[GEAR_NOSTICK,2] = "id_gear_nonstick_shoes_LEVEL_2";
			GearID[GEAR_NOSTICK,3] = "id_gear_nonstick_shoes_LEVEL_3";
			GearID[GEAR_AXE,0] = "id_gear_axe";
			GearID[GEAR_AXE,1] = "id_gear_axe_LEVEL_1";
			GearID[GEAR_AXE,2] = "id_gear_axe_LEVEL_2";
			GearID[GEAR_AXE,3] = "id_gear_axe_LEVEL_3";
			GearID[GEAR_MYSTERYMAC,0] = "id_gear_mystery_machine";
			GearID[GEAR_MYSTERYMAC,1] = "id_gear_mystery_machine_LEVEL_1";
			
			for (i = 0; i < TOTAL_GEAR; i++)
			{
				// Replaces the hard-coded price with the store price and takes the unlock level
				// from the store's upgrade level.
				GearCost[i] = GetCostOfItem(GearID[i, 0]);
				GearUnlocked[i] = GetUpgradeLevelOfItem(i);
			}
		}
		
		// HasData is written by every SaveData call, so its absence marks a first run.
		if (PlayerPrefs.HasKey("HasData"))
		{
			if (PlayerPrefs.HasKey("CompletedIntro"))
				completedIntro = (PlayerPrefs.GetInt("CompletedIntro") == 1) ? true : false;
			else
				completedIntro = false;
			
			// Migrates the token: a legacy PlayerPrefs copy is read, deleted and written to
			// key-value storage. A value under five characters is treated as no token, so a stored
			// "abc" becomes null.
			if (PlayerPrefs.HasKey("ZalverenToken"))
			{
				//Load from PlayerPrefs, but then erase since we are storing in Soomla
				accessToken = PlayerPrefs.GetString("ZalverenToken");
				PlayerPrefs.DeleteKey("ZalverenToken");
				
				if (accessToken.Length < 5) accessToken = null;
				Soomla.KeyValueStorage.SetValue("ZalverenToken", accessToken);
            }
			else if (Soomla.KeyValueStorage.GetValue("ZalverenToken") != null)
			{
				//Grabbing from Soomla
				accessToken = Soomla.KeyValueStorage.GetValue("ZalverenToken");
				if (accessToken.Length < 5) accessToken = null;
			}
			else
			{
				accessToken = null;
			}
			
			// A restored token counts as a login, so the first profile fetch after launch runs the
			// full fresh-login merge.
			if (accessToken != null)
				justLoggedOn = true;
			
			if (PlayerPrefs.HasKey("Gender"))
				Gender = PlayerPrefs.GetInt("Gender");
			
			// This migration pattern is used for several values. If the legacy key exists, it is
			// copied to an "e_" key and deleted. Otherwise the "e_" value is parsed, and a missing
			// or non-numeric value falls back to the default because int.TryParse fails on it.
			if (PlayerPrefs.HasKey("CostumeBoy"))
			{
				CostumeBoy = PlayerPrefs.GetInt("CostumeBoy");
				PlayerPrefs.DeleteKey("CostumeBoy");
				Soomla.KeyValueStorage.SetValue("e_CostumeBoy", CostumeBoy.ToString());
			}
			else if (!int.TryParse(Soomla.KeyValueStorage.GetValue("e_CostumeBoy"), out CostumeBoy))
				CostumeBoy = 0;
			
			if (PlayerPrefs.HasKey("CostumeGirl"))
			{
				CostumeGirl = PlayerPrefs.GetInt("CostumeGirl");
				PlayerPrefs.DeleteKey("CostumeGirl");
				Soomla.KeyValueStorage.SetValue("e_CostumeGirl", CostumeGirl.ToString());
			}
			else if (!int.TryParse(Soomla.KeyValueStorage.GetValue("e_CostumeGirl"), out CostumeGirl))
				CostumeGirl = 0;
			
			//convert data over to Soomla
			if (PlayerPrefs.HasKey("EarnedStars"))
			{
				// The legacy star count is added to the currency balance and its key is deleted,
				// so this transfer happens only once.
				EarnedStars = PlayerPrefs.GetInt("EarnedStars");
				PlayerPrefs.DeleteKey("EarnedStars");
				Soomla.Store.StoreInventory.GiveItem(RunzeeStoreAssets.STAR_CURRENCY.ItemId, EarnedStars);
			}
			
			if (Soomla.KeyValueStorage.GetValue("SpentStarsOffline") != null)
			{
				if (!int.TryParse(Soomla.KeyValueStorage.GetValue("SpentStarsOffline"), out SpentStarsOffline))
					SpentStarsOffline = 0;
			}
			else
				SpentStarsOffline = 0;
			
			// PlayerPrefs.GetInt returns 0 for a missing key, so an absent total loads as 0. The
			// per-index loops below behave the same way.
			TotalPoints = PlayerPrefs.GetInt("TotalPoints");
			
			if (PlayerPrefs.HasKey("StagesUnlocked"))
			{
				StagesUnlocked = PlayerPrefs.GetInt("StagesUnlocked");
				PlayerPrefs.DeleteKey("StagesUnlocked");
				Soomla.KeyValueStorage.SetValue("e_StagesUnlocked", StagesUnlocked.ToString());
			}
			else if (!int.TryParse(Soomla.KeyValueStorage.GetValue("e_StagesUnlocked"), out StagesUnlocked))
				StagesUnlocked = 1;
			
			if (PlayerPrefs.HasKey("Vibrate"))
				VibrateOn = (PlayerPrefs.GetInt("Vibrate") == 1) ? true : false;
			else
				VibrateOn = true;
			
			// Forced on at every load, whatever was saved.
			ControlSwipe = true;
			
			if (PlayerPrefs.HasKey("ControlType"))
				ControlType = PlayerPrefs.GetInt("ControlType");
			
			if (PlayerPrefs.HasKey("TouchSensitivity"))
				touchSensitivity = PlayerPrefs.GetFloat("TouchSensitivity");
			else
				touchSensitivity = 15.0f;
			
			if (PlayerPrefs.HasKey("Music"))
				MusicOn = (PlayerPrefs.GetInt("Music") == 1) ? true : false;
			else
				MusicOn = true;
			
			if (PlayerPrefs.HasKey("SFX"))
				SFXOn = (PlayerPrefs.GetInt("SFX") == 1) ? true : false;
			else
				SFXOn = true;
			
			if (PlayerPrefs.HasKey("FPS_Count"))
				FPS_Counter = (PlayerPrefs.GetInt("FPS_Count") == 1) ? true : false;
			else
				FPS_Counter = false;
			
			if (PlayerPrefs.HasKey("FPS_Fast"))
				FPS_Fast = (PlayerPrefs.GetInt("FPS_Fast") == 1) ? true : false;
			else
				FPS_Fast = true;
			
			for (i = 0;i < TOTAL_STAGES; i++)
			{
				StagePoints[i] = PlayerPrefs.GetInt("StagePoints"+i.ToString());
			}
			
			for (i = 0; i < TOTAL_PINS; i++)
			{
				PinsCollected[i] = PlayerPrefs.GetInt("PinCollect"+i.ToString());
			}
			
			for (i = 0; i < TOTAL_POWERUPS; i++)
			{
				PowerupsCollected[i] = PlayerPrefs.GetInt("PowerupCollect"+i.ToString());
			}
			
			// Legacy "GearUnlockN" keys are converted by copying the level, granting one base good
			// and deleting the key. Then any gear whose local level is above 0 but whose store
			// upgrade level is below 1 gets one store upgrade, so the store shows at least level
			// 1.
			for (i = 0; i < TOTAL_GEAR; i++)
			{
				//convert from prefs to Soomla
				if (PlayerPrefs.HasKey("GearUnlock"+i.ToString()))
				{
					GearUnlocked[i] = PlayerPrefs.GetInt("GearUnlock"+i.ToString());
					Soomla.Store.StoreInventory.GiveItem(GearID[i, 0], 1);
					PlayerPrefs.DeleteKey("GearUnlock"+i.ToString());
				}
				
				if (GearUnlocked[i] > 0)
				{
					if (GetUpgradeLevelOfItem(i) < 1)
					{
						Soomla.Store.StoreInventory.UpgradeGood(GearID[i, 0]);
					}
				}
			}
			
			// The equipped gear is stored as its base item ID and mapped back to a row with
			// GetGearID. An unknown ID gives -1, which means nothing is equipped.
			string gearCheck = Soomla.KeyValueStorage.GetValue("store_key_gear");
			if (gearCheck != null)
			{
				GearEquipped = GetGearID(gearCheck);
			}
			
			if (PlayerPrefs.HasKey("BetaTermAccepted"))
				BetaTermAccepted = (PlayerPrefs.GetInt("BetaTermAccepted") == 1) ? true : false;
			else
				BetaTermAccepted = false;
			
			// Flushes the values read above and also the legacy keys deleted during migration.
			PlayerPrefs.Save();
		}
		else
		{
			// The arrays are already allocated above, so SaveData can write the defaults, and
			// HasData makes the next launch take the load branch.
			SaveData ();
		}
		
	}
	
	/// <summary>
	/// Writes settings and progress to PlayerPrefs, and costume indices, unlocked stages and the
	/// token to Soomla key-value storage. The progress arrays must exist, so GetSavedData has to
	/// have run at least once.
	/// </summary>
	public static void SaveData()
	{
		PlayerPrefs.SetInt("HasData", 1);
		PlayerPrefs.SetInt("BetaTermAccepted", (BetaTermAccepted) ? 1 : 0);
		PlayerPrefs.SetInt("CompletedIntro", (completedIntro) ? 1 : 0);
		
		PlayerPrefs.SetString("Stats", StatTracker.ToJSON().toString());
		
		// Keeps key-value storage matching accessToken: the token is stored when set and removed
		// when null, so a logout persists across launches.
		if (accessToken != null)
		{
			Soomla.KeyValueStorage.SetValue("ZalverenToken", accessToken);
		}
		else if (Soomla.KeyValueStorage.GetValue("ZalverenToken") != null)
		{
			Soomla.KeyValueStorage.DeleteKeyValue("ZalverenToken");
		}
		
		
		PlayerPrefs.SetInt("Gender", Gender);
		Soomla.KeyValueStorage.SetValue("e_CostumeBoy", CostumeBoy.ToString());
		Soomla.KeyValueStorage.SetValue("e_CostumeGirl", CostumeGirl.ToString());
		
		PlayerPrefs.SetInt("TotalPoints", TotalPoints);
		Soomla.KeyValueStorage.SetValue("e_StagesUnlocked", StagesUnlocked.ToString());
		
		
		PlayerPrefs.SetInt("Vibrate", (VibrateOn) ? 1 : 0);
		
		PlayerPrefs.SetInt("ControlType", ControlType);
		PlayerPrefs.SetFloat("TouchSensitivity", touchSensitivity);
		
		PlayerPrefs.SetInt("Music", (MusicOn) ? 1 : 0);
		PlayerPrefs.SetInt("SFX", (SFXOn) ? 1 : 0);
		
		PlayerPrefs.SetInt("FPS_Count", (FPS_Counter) ? 1 : 0);
		PlayerPrefs.SetInt("FPS_Fast", (FPS_Fast) ? 1 : 0);

		int i = 0;
		for (i = 0;i < TOTAL_STAGES; i++)
		{
			PlayerPrefs.SetInt("StagePoints"+i.ToString(), StagePoints[i]);
		}
		
		for (i = 0; i < TOTAL_PINS; i++)
		{
			PlayerPrefs.SetInt("PinCollect"+i.ToString(), PinsCollected[i]);
		}
		
		for (i = 0; i < TOTAL_POWERUPS; i++)
		{
			PlayerPrefs.SetInt("PowerupCollect"+i.ToString(), PowerupsCollected[i]);
		}
		
		PlayerPrefs.Save();
		
		// Only a real index is written. Clearing the stored gear is left to UnequipGear, which
		// deletes the key.
		if (GearEquipped > -1)
		{
			Soomla.KeyValueStorage.SetValue("store_key_gear", GearID[GearEquipped, 0]);
		}
	}
	
	/// <summary>
	/// Resets purchases on this device. It unequips gear, strips upgrades and one unit from every
	/// gear, removes the non-default costumes, equips the default costume for the current gender,
	/// and empties the star balance and the offline-spent counter. Neither PlayerPrefs nor the
	/// token is touched.
	/// </summary>
	public static void DeleteLocalData()
	{
		EquippableVG equipped = Soomla.Store.StoreInventory.GetEquippedVirtualGood(RunzeeStoreAssets.CATEGORY_GEAR);
		if (equipped != null)
		{
			Soomla.Store.StoreInventory.UnEquipVirtualGood(equipped.ItemId);
		}
		for (int i = 0; i < GearID.GetLength(0); i++)
		{
			Soomla.Store.StoreInventory.RemoveGoodUpgrades(GearID[i,0]);
			Soomla.Store.StoreInventory.TakeItem(GearID[i,0], 1);
			GearUnlocked[i] = 0;
		}
		
		// Starts at 1 so the default costumes remain owned.
		for (int i = 1; i < CostumeMaleData.Length; i++)
		{
			Soomla.Store.StoreInventory.TakeItem(CostumeMaleData[i].getVirtualGood().ItemId, 1);
		}
		for (int i = 1; i < CostumeFemaleData.Length; i++)
		{
			Soomla.Store.StoreInventory.TakeItem(CostumeFemaleData[i].getVirtualGood().ItemId, 1);
		}
		
		//reset costumes to default
		CostumeBoy = 0;
		CostumeGirl = 0;
		// Any Gender other than male, including the unset -1, gets the female default.
		EquipCostume((Gender == Gender_MALE) ? CostumeMaleData[0] : CostumeFemaleData[0]);
		// Only the level-select scene has a costume preview to refresh through stageControl.
		if (Application.loadedLevelName == "LevelSelect")
			stageControl.RefreshPlayerCostume();
		
		// Takes the whole current balance, which leaves it at 0.
		Soomla.Store.StoreInventory.TakeItem("id_currency_star", RunzeeStoreAssets.STAR_CURRENCY.GetBalance());
		SpentStarsOffline = 0;
		Soomla.KeyValueStorage.SetValue("SpentStarsOffline", SpentStarsOffline.ToString());
	}
	
	////////////////////// Server Communications \\\\\\\\\\\\\\\\\\\\\\\\\
	
	private static IEnumerator GetZalverenAccessToken()
	{
		// Client-credentials request. On success the token is read from data.token.access_token.
		// On failure an error notice is shown and temporaryToken keeps its old value.
		WWWForm form = new WWWForm();
		form.AddField("client_id", CONSUMER_KEY);
		form.AddField("client_secret", CONSUMER_SECRET);
		form.AddField("grant_type", "client_credentials");
		
		WWW serverCom = new WWW(URL_ZALVEREN_LOGIN, form);
		yield return serverCom;
		
		if( !string.IsNullOrEmpty(serverCom.error) )
        {
			RZ_Notification.Add(NOTIFY_ERROR_CENTER, "Failed to contact the server: "+serverCom.error);
        }
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
			temporaryToken = response.getJSONObject("data").getJSONObject("token").getString("access_token");
		}
	}
	
	/// <summary>
	/// Both null and empty mean logged out. The Server_ wrappers check for null only.
	/// </summary>
	public static bool IsLoggedIn()
	{
		return !(accessToken == null || accessToken == string.Empty);
	}
	
	/// <summary>
	/// Stars live in the store currency balance rather than in PlayerPrefs.
	/// </summary>
	public static int GetSavedStars()
	{
		return RunzeeStoreAssets.STAR_CURRENCY.GetBalance();
	}
	
	/// <summary>
	/// Password login. On success it stores the token, persists it with SaveData, marks the fresh
	/// login and starts GetProfile with accountLoginType. A response whose user success flag is not
	/// 1 shows the server's error with its first letter capitalised, so "wrong password" becomes
	/// "Wrong password".
	/// </summary>
	private static IEnumerator LoginToZalveren(string username, string password)
	{
		WWWForm form = new WWWForm();
		form.AddField("client_id", CONSUMER_KEY);
		form.AddField("client_secret", CONSUMER_SECRET);
		form.AddField("grant_type", "password");
		form.AddField("username", username);
		// The plain password is never sent; only its HMAC-SHA1 hex digest is.
		form.AddField("password", HashPassword(password));
		
		WWW serverCom = new WWW(URL_ZALVEREN_LOGIN, form);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
			RZ_Notification.Add(NOTIFY_ERROR_CENTER, "Failed to login: "+serverCom.error);
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
			if (response.getJSONObject("data").getJSONObject("user").getInt("success") == 1)
			{
				accessToken = response.getJSONObject("data").getJSONObject("token").getString("access_token");
				SaveData();
				
				justLoggedOn = true;
				// GetProfile reads accessToken, so the token has to be assigned before this
				// coroutine starts.
				thisData.StartCoroutine( GetProfile(DataController.accountLoginType) );
			}
			else
			{
				string error = response.getJSONObject("data").getJSONObject("user").getString("error");
				RZ_Notification.Add(NOTIFY_ERROR_CENTER, char.ToUpper(error.First())+error.Substring(1));
			}
		}
	}
	
	/// <summary>
	/// Registers an account, sending the JSON payload as one "data" form field with the client
	/// token as Authorization. The server's result text is always shown when the status contains
	/// "OK". When data.created is 1, the same credentials are logged in automatically.
	/// </summary>
	private static IEnumerator ZalverenSignup(string username, string password, string email)
	{
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", temporaryToken);
		
		WWWForm form = new WWWForm();
		JSONObject inner = new JSONObject();
		inner.put("username", username);
		inner.put("password", HashPassword(password));
		inner.put("signup_via", 4);
		inner.put("email", email);
		
		// The server expects the fields wrapped in a single JSON string, not as separate form
		// fields.
		form.AddField("data", inner.toString());
		
		WWW serverCom = new WWW(URL_ZALVEREN_SIGNUP, form.data, header);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
			RZ_Notification.Add(NOTIFY_ERROR_CENTER, "There was an error contacting the server.");
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
			if (response.getString("status_text").Contains("OK"))
			{
				string result = response.getJSONObject("data").getString("result");
				RZ_Notification.Add(NOTIFY_ERROR_CENTER, char.ToUpper(result.First())+result.Substring(1));
				
				if (response.getJSONObject("data").getInt("created") == 1)
				{
					accountLoginType = LOGIN_FROM_SIGNUP;
					// Passes the plain password because LoginToZalveren hashes it itself. Passing
					// the hash here would hash it twice.
					DataController.ZalverenLogin(username, password);
				}
				
			}
			else
			{
				string error = response.getJSONObject("data").getString("result");
				RZ_Notification.Add(NOTIFY_ERROR_CENTER,  char.ToUpper(error.First())+error.Substring(1));
			}
		}
	}
	
	public static IEnumerator eGetLeaderboard(int stage, int type)
	{
		
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		// Builds the path from the period and stage. For example, stage 2 with LEADERBOARD_WEEKLY
		// requests the leaderboard URL followed by "/weekly/2". A null body with headers makes WWW
		// send a GET.
		WWW serverCom = new WWW(URL_RUNZEE_LEADERBOARD+"/"+((type == LEADERBOARD_DAILY) ? "daily" : ((type == LEADERBOARD_WEEKLY) ? "weekly" : "monthly"))+"/"+stage.ToString(), null, header);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
			stageControl.Leaderboard_List_Loader.text = "There was an error contacting the server.";
		}
		else
		{
			JSONArray list = new JSONObject(serverCom.text).getJSONArray("data");
			// Row i of the response fills UI row i. The list is shown and the loader hidden only
			// when at least one score came back. An empty list leaves the loader visible with a
			// message.
			if (list.length() > 0)
			{
				for (int i = 0; i < list.length(); i++)
				{
					stageControl.Leaderboard_list_Score[i].text = list.getJSONObject(i).getInt("score").ToString();
					stageControl.Leaderboard_list_PlayerName[i].text = list.getJSONObject(i).getString("username");
					// Only the entry whose name matches the logged-in username turns yellow. Every
					// other row is reset to white, because the rows are reused between requests.
					if (stageControl.Leaderboard_list_PlayerName[i].text == username)
						stageControl.Leaderboard_list_PlayerName[i].color = Color.yellow;
					else
						stageControl.Leaderboard_list_PlayerName[i].color = Color.white;
				}
				stageControl.Leaderboard_Lists.SetActive(true);
				stageControl.Leaderboard_List_Loader.gameObject.SetActive(false);
			}
			else
			{
				stageControl.Leaderboard_List_Loader.text = "No scores found for this category. Be the first to get a score!";
			}
		}
	}
	
	/// <summary>
	/// Submits a score for a stage. The reply's old and best scores go into TorvonoEngine's static
	/// fields before UpdateBestScore is called, since that method runs after them. Request errors
	/// are ignored.
	/// </summary>
	public static IEnumerator ePostLeaderboard(int stage, int score)
	{
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		WWWForm form = new WWWForm();
		JSONObject data = new JSONObject();
		data.put("score", score);
		data.put("level", stage);
		form.AddField("data", data.ToString());
		
		WWW serverCom = new WWW(URL_RUNZEE_LEADERBOARD, form.data, header);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
			
			TorvonoEngine.previousScore = response.getJSONObject("data").getInt("old_score");
			TorvonoEngine.bestScore = response.getJSONObject("data").getInt("max_score");
			
			torvonoEngine.UpdateBestScore();
		}
	}
	
	/// <summary>
	/// Fetches the profile with the user token, picks a username (a fixed default when the field is
	/// missing), closes panels according to obtainType, merges account data, and then switches the
	/// login button to logoff.
	/// </summary>
	public static IEnumerator GetProfile(int obtainType)
	{
		WWWForm form = new WWWForm();

		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		WWW serverCom = new WWW(URL_RUNZEE_PROFILE, null, header);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
			Debug.Log("Failed to retrieve profile: "+serverCom.error);
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
			JSONObject data = response.getJSONObject("data");

			username = data.optString("username", "RunzeePlayer");
			
			switch (obtainType)
			{
			case LOGIN_TO_LEADERBOARD:
				stageControl.ZalverenAccountLogin.SetActive(false);
				stageControl.ZalverenAccountMain.SetActive(false);
				stageControl.Leaderboard_Main.SetActive(true);
				break;
			case LOGIN_FROM_SIGNUP:
			case LOGIN_FROM_INTRO:
				stageControl.ZalverenAccountSignup.SetActive(false);
				stageControl.ZalverenAccountMain.SetActive(false);
				break;
			case LOGIN_AUTO:
				break;
			default:
				stageControl.ZalverenAccountLogin.SetActive(false);
				stageControl.ZalverenAccountMain.SetActive(false);
				break;
			}
			
			// Receives justLoggedOn before the flag is cleared below, so only the first profile
			// fetch after a login or launch applies server inventory over local values.
			SynchronizeAccountData(data, justLoggedOn);

			if (justLoggedOn)
			{
				RZ_Notification.Add(NOTIFY_TEXT_TOP, "Successfully logged into Zalveren as "+username);
				justLoggedOn = false;
			}
			
			stageControl.btn_Login.gameObject.SetActive(false);
			stageControl.btn_Logoff.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Sets the server star count to an absolute value. A successful reply clears
	/// SpentStarsOffline, because the value sent already accounts for it. A failure keeps the
	/// counter, so the next sync deducts it again.
	/// </summary>
	public static IEnumerator ePostStars_Set(int value)
	{
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		WWWForm form = new WWWForm();
		JSONObject data = new JSONObject();
		data.put("number", value);
		form.AddField("data", data.ToString());
		
		WWW serverCom = new WWW(URL_RUNZEE_STARS_SET, form.data, header);
		yield return serverCom;
		
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
			
			SpentStarsOffline = 0;
			Soomla.KeyValueStorage.SetValue("SpentStarsOffline", SpentStarsOffline.ToString());
			
		}
	}
	
	/// <summary>
	/// The reply is parsed but not used, and errors are ignored.
	/// </summary>
	public static IEnumerator ePostStars_Add(int value)
	{
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		WWWForm form = new WWWForm();
		JSONObject data = new JSONObject();
		data.put("number", value);
		form.AddField("data", data.ToString());
		
		WWW serverCom = new WWW(URL_RUNZEE_STARS_ADD, form.data, header);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
		}
	}
	
	/// <summary>
	/// If this request fails, the amount is added to SpentStarsOffline and persisted. For example,
	/// a failed subtract of 15 followed by a sync that sees 100 on the server posts a set of 85.
	/// </summary>
	public static IEnumerator ePostStars_Subtract(int value)
	{
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		WWWForm form = new WWWForm();
		JSONObject data = new JSONObject();
		data.put("number", value);
		form.AddField("data", data.ToString());
		
		WWW serverCom = new WWW(URL_RUNZEE_STARS_SUBTRACT, form.data, header);
		yield return serverCom;
		if (!string.IsNullOrEmpty(serverCom.error))
		{
			SpentStarsOffline += value;
			Soomla.KeyValueStorage.SetValue("SpentStarsOffline", SpentStarsOffline.ToString());
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
		}
	}
	
	/// <summary>
	/// Sends a gear server ID with its level. The reply and any error are ignored.
	/// </summary>
	public static IEnumerator ePostGearUnlock(string name, int upgradeLevel)
	{
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		WWWForm form = new WWWForm();
		JSONObject data = new JSONObject();
		data.put("gear", name);
		data.put("level", upgradeLevel);
		form.AddField("data", data.ToString());
		
		WWW serverCom = new WWW(URL_RUNZEE_UNLOCK_GEAR, form.data, header);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
		}
	}
	
	/// <summary>
	/// Sends a costume server ID. The reply and any error are ignored.
	/// </summary>
	public static IEnumerator ePostCostumeUnlock(string name)
	{
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		WWWForm form = new WWWForm();
		JSONObject data = new JSONObject();
		data.put("costume", name);
		form.AddField("data", data.ToString());
		
		WWW serverCom = new WWW(URL_RUNZEE_UNLOCK_COSTUME, form.data, header);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
		}
	}
	
	/// <summary>
	/// The inventory is serialised to a string and nested as one value inside "data", so the server
	/// holds it as text. SynchronizeAccountData checks that text for emptiness.
	/// </summary>
	public static IEnumerator ePostInventory(JSONObject newInventory)
    {
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", accessToken);
		
		WWWForm form = new WWWForm();
		JSONObject data = new JSONObject();
		data.put("inventory", newInventory.toString());
		form.AddField("data", data.ToString());
		
		WWW serverCom = new WWW(URL_RUNZEE_INVENTORY, form.data, header);
		yield return serverCom;
		
		if (!string.IsNullOrEmpty(serverCom.error))
		{
		}
		else
		{
			JSONObject response = new JSONObject(serverCom.text);
		}
	}
	
	/// <summary>
	/// Merges a profile reply into local state and posts local values the server lacks. Gear and
	/// costumes move toward whichever side owns more. The inventory block goes up when the server
	/// has none, and comes down only on a fresh login. Stars are reconciled according to which
	/// device last synced, and a final inventory post records this device as the latest.
	/// </summary>
	private static void SynchronizeAccountData(JSONObject data, bool freshLogin)
	{	
		bool receivedNewData = false;
		
		// Both gear and costume data come from the server's "unlocked" object.
		JSONObject jsUnlocks = data.getJSONObject("unlocked").getJSONObject("gear");
		
		bool[] unlockedFromServer = new bool[GearServerID.Length];
		if (jsUnlocks != null)
		{
			for (int i = 0; i < GearServerID.Length; i++)
			{
				if (jsUnlocks.has(GearServerID[i]))
				{
					int upgLevel = jsUnlocks.getInt(GearServerID[i]);
					
					// The local level becomes the highest of server, local array and store values,
					// so no side can lower it.
					GearUnlocked[i] = Mathf.Max(new int[] {upgLevel, GearUnlocked[i], GetUpgradeLevelOfItem(i)});
			
					// When the merged level is above the server's, the server is updated to the
					// merged level.
					if (upgLevel < GearUnlocked[i])
					{
						thisData.StartCoroutine(ePostGearUnlock(GearServerID[i], GearUnlocked[i]));
						receivedNewData = true;
					}

					int currentUpgradeLevel = GetUpgradeLevelOfItem(i);
					// Raises the store to the server level. For example, server 2 and store 0:
					// grant the base good and upgrade it to level 1, which reduces the difference
					// to 1, and then the loop grants GearID column 2, the level 2 item.
					if (currentUpgradeLevel < upgLevel)
					{
						int difference = upgLevel - currentUpgradeLevel;
						
						if (currentUpgradeLevel == 0)
						{
							Soomla.Store.StoreInventory.GiveItem(GearID[i,0], 1);
							Soomla.Store.StoreInventory.UpgradeGood(GearID[i,0]);
							difference--;
						}
						
						for (int j = 0; j < difference; j++)
						{
							Soomla.Store.StoreInventory.GiveItem(GearID[i,(j+2)], 1);
							Soomla.Store.StoreInfo.Save();
						}
						
					}
				}
				else
				{
					//The server didn't have the gear listed, so perhaps data got corrupted or something else bad happened
					if (GearUnlocked[i] > 0)
					{
						//Post local to server
						thisData.StartCoroutine(ePostGearUnlock(GearServerID[i], GearUnlocked[i]));
						receivedNewData = true;
					}
				}
			}
		}
		else
		{
			// Without any gear data from the server, every locally unlocked gear is posted.
			for (int i = 0; i < GearUnlocked.Length; i++)
			{
				if (GearUnlocked[i] > 0)
				{
					//Post local to server
					thisData.StartCoroutine(ePostGearUnlock(GearServerID[i], GearUnlocked[i]));
					receivedNewData = true;
				}
			}
		}
		
		// Both costume loops start at 1, so default costumes never take part in syncing.
		JSONObject jsCostumes = data.getJSONObject("unlocked").getJSONObject("costumes");

		if (jsCostumes != null)
		{
			
			for (int i = 1; i < CostumeMaleData.Length; i++)
			{
				string id = CostumeMaleData[i].getServerID();
				if (jsCostumes.has(id))
				{
					int units = jsCostumes.getInt(id);
					// The server reporting 0 units of a costume owned locally triggers an upload
					// of that unlock.
					if (units == 0 && CostumeMaleData[i].getVirtualGood().GetBalance() > 0)
					{
						thisData.StartCoroutine(ePostCostumeUnlock(id));
						receivedNewData = true;
					}
					
					 int oldUnits = Soomla.Store.StoreInventory.GetItemBalance(CostumeMaleData[i].getVirtualGood().ItemId);
					// A single unit is granted when the server shows more units than the local
					// balance.
					if (oldUnits < units)
					{
						Soomla.Store.StoreInventory.GiveItem(CostumeMaleData[i].getVirtualGood().ItemId, 1);
					}
				}
			}
			for (int i = 1; i < CostumeFemaleData.Length; i++)
			{
				string id = CostumeFemaleData[i].getServerID();
				if (jsCostumes.has(id))
				{
					int units = jsCostumes.getInt(id);
					if (units == 0 && CostumeFemaleData[i].getVirtualGood().GetBalance() > 0)
					{
						thisData.StartCoroutine(ePostCostumeUnlock(id));
						receivedNewData = true;
					}
					
					int oldUnits = Soomla.Store.StoreInventory.GetItemBalance(CostumeFemaleData[i].getVirtualGood().ItemId);
					if (oldUnits < units)
					{
						Soomla.Store.StoreInventory.GiveItem(CostumeFemaleData[i].getVirtualGood().ItemId, 1);
					}
				}
			}
		}
		else
		{
			for (int i = 1; i < CostumeMaleData.Length; i++)
			{
				if (CostumeMaleData[i].getVirtualGood().GetBalance() > 0)
				{
					thisData.StartCoroutine(ePostCostumeUnlock(CostumeMaleData[i].getServerID()));
					receivedNewData = true;
				}
			}
			for (int i = 1; i < CostumeFemaleData.Length; i++)
			{
				if (CostumeFemaleData[i].getVirtualGood().GetBalance() > 0)
				{
					thisData.StartCoroutine(ePostCostumeUnlock(CostumeFemaleData[i].getServerID()));
					receivedNewData = true;
				}
			}
		}
		
		// Refreshes the counters after the gear and costume grants. They are refreshed again once
		// the star balance changes below.
		stageControl.UpdateStarCounters();
		
		// Starts as this device's ID. A fresh login replaces it with the ID stored in the server
		// inventory, and that choice decides the star reconciliation branch below.
		string deviceUniqueID = SystemInfo.deviceUniqueIdentifier;
		
		JSONObject inventory = data.getJSONObject("inventory");
		// An empty inventory string means the server has no record yet, so the local state is
		// posted as the first one. The keys must match those written by Server_Sync_Inventory and
		// read back in the fresh-login branch.
		if (data.getString("inventory") == string.Empty)
		{
			//No record on server, use local if any, otherwise new player
			inventory.put("stagesUnlocked", StagesUnlocked);
			inventory.put("equippedGear", GearEquipped);
			inventory.put("costume_male", CostumeBoy);
			inventory.put("costume_female", CostumeGirl);
			inventory.put("deviceSyncID", SystemInfo.deviceUniqueIdentifier);
			inventory.put("Stats", StatTracker.ToJSON().toString());
			//Send inventory
			Server_Sync_Inventory(inventory);
		}
		else if (freshLogin)
		{
			// Unlocked stages take the larger of the two values. Equipped gear, costumes and stats
			// come from the server as they are.
			StagesUnlocked = Mathf.Max(inventory.getInt("stagesUnlocked"), StagesUnlocked);
			stageControl.UpdateStageAccess();
			GearEquipped = inventory.getInt("equippedGear");
			CostumeBoy = inventory.getInt("costume_male");
			CostumeGirl = inventory.getInt("costume_female");
			
			// Stats are stored as a nested JSON string. Missing fields read through the opt
			// getters, and stage stats are keyed 1 to TOTAL_STAGES, for example
			// "distanceRanOnStage_4".
			if (inventory.has("Stats"))
			{
				JSONObject statTemp = new JSONObject(inventory.getString("Stats"));
				
				StatTracker.setStarsCaptured(statTemp.optLong("starsCaptured"));
				StatTracker.setGreeniesCaptured(statTemp.optLong("pinGreeniesCaptured"));
				StatTracker.setMysteriesCaptured(statTemp.optLong("pinMysteriesCaptured"));
				StatTracker.setBlastCapsCaptured(statTemp.optLong("pinBlastCapsCaptured"));
				StatTracker.setTrailsCaptured(statTemp.optLong("pinTrailsCaptured"));
				StatTracker.setCompletedTrails(statTemp.optLong("completedTrails"));
				StatTracker.setAttemptedRuns(statTemp.optLong("attemptedRuns"));
				StatTracker.setDistanceRan(statTemp.optLong("distanceRan"));
				StatTracker.setTimeInGame(statTemp.optLong("timeInGame"));
				for (int i = 1; i <= TOTAL_STAGES; i++)
				{
					StatTracker.setAttemptedRunsOnStage(i, statTemp.optLong("attemptedRunsOnStage_"+i.ToString()));
					StatTracker.setDistanceRanOnStage(i, statTemp.optLong("distanceRanOnStage_"+i.ToString()));
					StatTracker.setSubStagesCompleted(i, statTemp.optInt("subStagesCompleted_"+i.ToString()));
					StatTracker.setObstaclesHitOnStage(i, statTemp.optLong("obstaclesHit_"+i.ToString()));
					StatTracker.setTimeInStage(i, statTemp.optLong("timeInStage_"+i.ToString()));
				}
				
			}
			
			// Uses the server's costume indices. Any gender other than male selects from the
			// female list.
			CostumeSelected = (Gender == Gender_MALE) ? CostumeMaleData[CostumeBoy] : CostumeFemaleData[CostumeGirl];
			
			deviceUniqueID = inventory.getString("deviceSyncID");
			
			// Persists the restored values before the UI is refreshed from them.
			SaveData();
			stageControl.UpdateEquippedGearIcon();
			stageControl.EquipCostume(CostumeSelected);
		}
		
		// maxStars is never below serverStars, so the branch below that checks it always posts the
		// higher count.
		int serverStars = data.getInt("stars");
		int localStars = RunzeeStoreAssets.STAR_CURRENCY.GetBalance();
		
		int maxStars = Mathf.Max(serverStars, localStars);
		
		// The same device ID means this device synced last, so local spending and earnings are
		// trusted. A different ID means another device synced more recently, so the local balance
		// is forced to the server value.
		if (deviceUniqueID == SystemInfo.deviceUniqueIdentifier)
		{
			// Pending offline spending is deducted from the server count. For example, server 40
			// with 10 spent offline posts 30. The local balance is not changed in this branch.
			if (SpentStarsOffline > 0)
			{
				thisData.StartCoroutine(ePostStars_Set(serverStars - SpentStarsOffline));
			}
			else
			{
				if (maxStars >= serverStars)
					thisData.StartCoroutine(ePostStars_Set(maxStars));
				
				// For example, server 40 and local 25: the server is set to 40 and 15 stars are
				// given locally, so both sides end at 40.
				if (serverStars > localStars)
				{
					int newStars = serverStars - localStars;
					RunzeeStoreAssets.STAR_CURRENCY.Give(newStars);
				}
			}
		}
		else
		{
			
			// For example, server 30 and local 50 takes 20, and server 60 and local 50 gives 10,
			// so the local balance ends equal to the server's.
			int newStars = serverStars - localStars;
			if (newStars < 0)
			{
				RunzeeStoreAssets.STAR_CURRENCY.Take(-newStars);
			}
			
			if (newStars > 0)
			{
				RunzeeStoreAssets.STAR_CURRENCY.Give(newStars);
			}
		}
		
		stageControl.UpdateStarCounters();
		
		
		// Posts the state after the merge with this device's ID, so the next sync from this device
		// takes the same-device branch.
		Server_Sync_Inventory();
	}	

	/// <summary>
	/// Spins on the calling thread until the store balance reaches starsNeeded. It returns at once
	/// if the balance is already enough.
	/// </summary>
	private static void WaitUntilSoomlaUpdatesForStars(int starsNeeded)
	{
		while(starsNeeded > GetSavedStars())
			;
	}
	
	/// <summary>
	/// Waits one second and then ends, so a coroutine that yields on it pauses for that time.
	/// </summary>
	public static IEnumerator DelayForGearUpgrade()
	{
		yield return new WaitForSeconds(1.0f);
	}
	
	public static void PostUnlockCostume(string id)
	{
		thisData.StartCoroutine( ePostCostumeUnlock(id));
	}
	
	/// <summary>
	/// Maps a GEAR_ index to its server ID. Unlike the star wrappers below, this does not check the
	/// token.
	/// </summary>
	public static void PostGearUnlock(int id, int level)
	{
		thisData.StartCoroutine( ePostGearUnlock(GearServerID[id], level) );
	}
	
	/// <summary>
	/// Each star wrapper does nothing when accessToken is null. An empty token still sends a
	/// request.
	/// </summary>
	public static void Server_Stars_Set(int amount)
	{
		if (accessToken == null)
		{
			return;
		}
		thisData.StartCoroutine( ePostStars_Set(amount) );
	}
	
	public static void Server_Stars_Add(int amount)
	{
		if (accessToken == null)
			return;
		thisData.StartCoroutine( ePostStars_Add(amount) );
	}
	
	public static void Server_Stars_Subtract(int amount)
	{
		if (accessToken == null)
			return;
		
		thisData.StartCoroutine( ePostStars_Subtract(amount) );
	}
	
	public static void Server_Sync_Inventory(JSONObject newInventory)
	{
		if (accessToken == null)
			return;
		thisData.StartCoroutine( ePostInventory(newInventory) );
	}
	
	/// <summary>
	/// Builds the inventory snapshot from current local values. The token check comes after
	/// building, so the snapshot is discarded when logged out.
	/// </summary>
	public static void Server_Sync_Inventory()
	{
		JSONObject newInventory = 
		new JSONObject();
		newInventory.put("stagesUnlocked", StagesUnlocked);
		newInventory.put("equippedGear", GearEquipped);
		newInventory.put("costume_male", CostumeBoy);
		newInventory.put("costume_female", CostumeGirl);
		newInventory.put("deviceSyncID", SystemInfo.deviceUniqueIdentifier);
		newInventory.put("Stats", StatTracker.ToJSON().toString());
		
		if (accessToken == null)
			return;
		thisData.StartCoroutine( ePostInventory(newInventory) );
	}
	
	public static void ZalverenTokenObtainer()
	{
		thisData.StartCoroutine(GetZalverenAccessToken());
	}
	
	public static void ZalverenLogin(string user, string pass)
	{
		thisData.StartCoroutine( LoginToZalveren(user, pass) );
	}
	
	public static void SignupForZalveren(string user, string pass, string email)
	{
		thisData.StartCoroutine( ZalverenSignup(user, pass, email) );
	}
	
	public static void GetLeaderboard(int stage, int type)
	{
		thisData.StartCoroutine( eGetLeaderboard(stage, type));
	}
	
	public static void PostLeaderboard(int stage, int score)
	{
		thisData.StartCoroutine( ePostLeaderboard(stage, score));
	}
	
	/// <summary>
	/// Reads the item's price in virtual currency. The casts throw InvalidCastException when the
	/// item is not purchasable or is bought with something other than a virtual item.
	/// </summary>
	public static int GetCostOfItem(string itemID)
	{
		return ((Soomla.Store.PurchaseWithVirtualItem)((Soomla.Store.PurchasableVirtualItem)Soomla.Store.StoreInfo.GetItemByItemId(itemID)).PurchaseType).Amount;
	}
	
	public static int GetCostOfUpgrade(int index, int upgradeIndex)
	{
		return GetCostOfUpgrade(GearID[index, upgradeIndex]);
	}
	
	/// <summary>
	/// With no upgrade applied, returns the base item's price. Otherwise returns the price of the
	/// next upgrade item. For example, Pickaxe at level 1 has the level 1 upgrade as current, so
	/// the level 2 item's price is returned.
	/// </summary>
	public static int GetCostOfUpgrade(string itemID)
	{
		Debug.Log("getting cost of upgrade for itemID: "+itemID);
		VirtualGood itemVirt = (VirtualGood)Soomla.Store.StoreInfo.GetItemByItemId(itemID);
		
		UpgradeVG currentVG = VirtualGoodsStorage.GetCurrentUpgrade(itemVirt);
		UpgradeVG nextVG = null;
		if (currentVG == null)
		{
			Debug.Log(itemID+"'s currentVG is NULL");
			Debug.Log(
				itemID +" cost === "+
				((Soomla.Store.PurchaseWithVirtualItem)((Soomla.Store.PurchasableVirtualItem)Soomla.Store.StoreInfo.GetItemByItemId(itemVirt.ItemId)).PurchaseType).Amount.ToString()
			);
			return ((Soomla.Store.PurchaseWithVirtualItem)((Soomla.Store.PurchasableVirtualItem)Soomla.Store.StoreInfo.GetItemByItemId(itemVirt.ItemId)).PurchaseType).Amount;
		}

		nextVG = (UpgradeVG)StoreInfo.GetItemByItemId(currentVG.NextItemId);
		PurchasableVirtualItem nvgPVI = (PurchasableVirtualItem)nextVG;
	
		PurchaseType pt = nvgPVI.PurchaseType;

		return ((Soomla.Store.PurchaseWithVirtualItem)pt).Amount;
	}
	
	/// <summary>
	/// Returns the ID of the next upgrade after the current one, or an empty string when the good
	/// has no upgrade yet.
	/// </summary>
	public static string GetUpgradeOfItem(string itemID)
	{
		Debug.Log("Checking upgrade of itemID: "+itemID);
		VirtualGood itemVirt = (VirtualGood)Soomla.Store.StoreInfo.GetItemByItemId(itemID);
		
		UpgradeVG currentVG = VirtualGoodsStorage.GetCurrentUpgrade(itemVirt);

		if (currentVG == null)
		{
			return string.Empty;
		}

		return currentVG.NextItemId;
	}
	
	/// <summary>
	/// Looks up the store upgrade level through the gear's base item ID in GearID column 0.
	/// </summary>
	public static int GetUpgradeLevelOfItem(int index)
	{
		return StoreInventory.GetGoodUpgradeLevel(GearID[index, 0]);
	}
	
	public static int GetUpgradeLevelOfItem(string itemID)
	{
		return Soomla.Store.StoreInventory.GetGoodUpgradeLevel(itemID);
	}
	
	/// <summary>
	/// The local purchase runs first and the server subtraction is sent without waiting for it.
	/// When logged out, only the local purchase happens.
	/// </summary>
	public static void BuyItem(string itemID)
	{
		Soomla.Store.StoreInventory.BuyItem((itemID));
		Server_Stars_Subtract( GetCostOfItem(itemID) );
	}
	
	public static void EquipItem(string itemID)
	{
		Soomla.Store.StoreInventory.EquipVirtualGood(itemID);
	}
	
	/// <summary>
	/// The price is read before upgrading, because after UpgradeGood the same lookup would return
	/// the following level's price.
	/// </summary>
	public static void UpgradeItem(string itemID)
	{
		Server_Stars_Subtract( GetCostOfUpgrade(itemID) );
		Soomla.Store.StoreInventory.UpgradeGood(itemID);
	}
	
	public static void EquipCostume(RunzeeCostume costume)
	{
		if (costume != null)
			Soomla.Store.StoreInventory.EquipVirtualGood( costume.getVirtualGood().ItemId );
		else
			Debug.Log("ERROR: Trying to equip null costume!");
	}
	
	/// <summary>
	/// Removing the stored key is what stops GetSavedData from restoring this gear, since SaveData
	/// only writes the key when GearEquipped is 0 or more.
	/// </summary>
	public static void UnequipGear(string itemID)
	{
		Soomla.Store.StoreInventory.UnEquipVirtualGood(itemID);
		Soomla.KeyValueStorage.DeleteKeyValue("store_key_gear");
	}
	
	/// <summary>
	/// Linear search over the base item IDs. Returns the row index, or -1 when no row matches.
	/// </summary>
	public static int GetGearID(string gearName)
	{
		for (int i = 0; i < GearID.GetLength(0); i++)
		{
			if (GearID[i, 0].Equals(gearName))
				return i;
		}
		
		return -1;
	}
	
	/// <summary>
	/// Returns the owned unit count rather than a bool, so callers test for a value greater than 0.
	/// </summary>
	public static int HasGear(int id)
	{
		return Soomla.Store.StoreInventory.GetItemBalance(GearID[id, 0]);
	}
	
	/// <summary>
	/// Finds the store's category with the same name and asks for its equipped good. When no name
	/// matches, null is passed on.
	/// </summary>
	public static VirtualGood EquippedSoomlaGood(Soomla.Store.VirtualCategory checkCategory)
	{
		VirtualCategory matched = null;
		foreach(VirtualCategory cat in StoreInfo.Categories)
			if (cat.Name == checkCategory.Name)
			{
				matched = cat;
				break;
			}
		
		return StoreInventory.GetEquippedVirtualGood(matched);
	}
	
	public static bool HasCostume(RunzeeCostume costume)
	{
		return Soomla.Store.StoreInventory.GetItemBalance(costume.getVirtualGood().ItemId) > 0;
	}
	
	public static bool BoughtAllStages()
	{
		return Soomla.Store.StoreInventory.GetItemBalance(RunzeeStoreAssets.UNLOCK_ALL_STAGES.ItemId) > 0;
	}
	
	public static string GetAccessToken()
	{
		return accessToken;
	}
	
	public static void DeleteAccessToken()
	{
		accessToken = null;
		SaveData();
	}
	
	/// <summary>
	/// Encodes the password as ASCII, so each non-ASCII character becomes '?'. Returns the
	/// HMAC-SHA1 digest as 40 lowercase hex characters, two per byte of the 20-byte hash.
	/// </summary>
	private static string HashPassword(string password)
	{
		
		byte[] key = Encoding.ASCII.GetBytes(PASSWORD_HASH);
		HMACSHA1 myhmacsha1 = new HMACSHA1(key);
		
		byte[] byteArray = Encoding.ASCII.GetBytes(password);
		MemoryStream stream = new MemoryStream(byteArray);
		
		return myhmacsha1.ComputeHash(stream).Aggregate("", (s, e) => s + String.Format("{0:x2}", e), s => s);
	}
	
	/// <summary>
	/// Reads the first six characters as RRGGBB with full alpha, so "ff8000" gives (255, 128, 0,
	/// 255). A leading '#' fails to parse, and fewer than six characters throws from Substring.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		
		return new Color32(r,g,b,255);
	}
		
	/// <summary>
	/// The only instance field, so values set on a duplicate component are lost when Awake destroys
	/// it.
	/// </summary>
	public SkinnedMeshRenderer[] CostumeMesh;
	/// <summary>
	/// Null until InitCostumes runs. DeleteLocalData and SynchronizeAccountData index these lists
	/// directly.
	/// </summary>
	public static RunzeeCostume[] CostumeMaleData;
	public static RunzeeCostume[] CostumeFemaleData;
	
	/// <summary>
	/// Built by the first GetSavedData call. Column 0 holds the base item ID used throughout this
	/// class.
	/// </summary>
	public static string[,] GearID;
}
