//=============

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;

using UnityEngine.Analytics;

//=============

public class StageController : MonoBehaviour
{
	//=====

	private const int DIRECTION_UP = -1;
	/// <summary>
	/// Move negates the direction it receives and stores it in vertical. DIRECTION_UP (-1)
	/// therefore becomes vertical +1, which leads to the next higher stage, and DIRECTION_DOWN (+1)
	/// becomes -1, which leads to the next lower one.
	/// </summary>
	private const int DIRECTION_DOWN = 1;

	//=====

	public Text idleInfo;
	/// <summary>
	/// The map scenery root. The star shop and the leaderboard hide it together with the player,
	/// and the paths that close them show both again.
	/// </summary>
	public GameObject allObjects;
	public GameObject costumeModel;

	/// <summary>
	/// One marker per stage, indexed by CurrentLevel - 1. Start and logoff place the player on a
	/// marker, and BeginLightFade reads the destination marker's position for a move.
	/// </summary>
	public GameObject[] levelMarker;
	/// <summary>
	/// Path pieces between neighbouring stages, four of them for five stages. UpdateStageAccess
	/// enables the first StagesUnlocked - 1 pieces and disables the rest.
	/// </summary>
	public GameObject[] levelPath;
	/// <summary>
	/// One content root per stage. Normally only the current stage is active. During a move the
	/// destination stage is also switched on, so it is visible while the player travels.
	/// </summary>
	public GameObject[] StageContent;
	
	public AudioSource StageSelectMusic;
	public SoundPlayer_StageMap soundPlayer;

	/// <summary>
	/// These names are used two ways. They are Animator bool parameters set by
	/// AttemptIdleAnimation, and they are substrings that GetAnimationLengths searches for in clip
	/// names. Their order is the order in which the idle animations rotate.
	/// </summary>
	private string[] animationNames = { "Wave", "Dance", "Stretch" };
	/// <summary>
	/// Written by InputUpdate from the raw axes or a finished touch swipe. Move overwrites vertical
	/// with the negated direction.
	/// </summary>
	private int horizontal;
	private int vertical;
	/// <summary>
	/// InputUpdate sets x to -1 once a swipe has been evaluated. A later Ended phase with no new
	/// Began is then ignored.
	/// </summary>
	private Vector2 touchOrigin;

	private GameObject player;
	private Animator playerAnim;
	private GameObject costumePlayer;
	private Animator costumeAnim;

	/// <summary>
	/// Static, so other components can read it. In this class it is cleared in Start and set true
	/// in Move. While it is true, Move and the map arrow animation in Update do nothing.
	/// </summary>
	public static bool isMoving;
	/// <summary>
	/// Holds DIRECTION_UP or DIRECTION_DOWN for the move that is under way. It is set in Move next
	/// to isMoving.
	/// </summary>
	public static int directionMoving;
	/// <summary>
	/// Time.time at which the current idle wait or idle animation began. StopIdling and
	/// AttemptIdleAnimation reset it.
	/// </summary>
	private float idleStartTime;
	/// <summary>
	/// False while counting toward the 15 second idle threshold. True while one of the idle bools
	/// is set on the Animator.
	/// </summary>
	private bool isIdle;
	/// <summary>
	/// Index into animationNames of the animation that is playing. The -1 start value is replaced
	/// before it is ever used as an index.
	/// </summary>
	private int curAnimation = -1;
	/// <summary>
	/// Clip lengths in seconds, stored at the same index as the matching name in animationNames. A
	/// name that matches no clip keeps length 0.
	/// </summary>
	private float[] animationLength;
	/// <summary>
	/// Index of the idle animation to play next. It wraps with modulo, so with three names it
	/// cycles 0, 1, 2, 0.
	/// </summary>
	private int nextAnimation;

	/// <summary>
	/// Both positions are set by BeginLightFade for whichever component performs the move: the
	/// player's position at the start and the destination marker.
	/// </summary>
	public static Vector3 startMovePos;
	public static Vector3 nextMovePos;

	/// <summary>
	/// Filled in Start with the child named "Light" of each of the five StageContent roots, in
	/// stage order.
	/// </summary>
	public static Light[] stageLights;
	public static Light startLight;
	public static Light nextLight;
	/// <summary>
	/// BeginLightFade starts both colours at the starting light's colour.
	/// </summary>
	public static Color sceneLightFadeColor;
	public static Color sceneLightStartColor;
	/// <summary>
	/// Reset to 0 by BeginLightFade at the start of each move.
	/// </summary>
	public static int moveLightFadePhase;

	//=====

	public Button DEBUG_BUTTON;
	public GameObject AntiCheat;
	public GameObject LoadingScreen;
	public Text LoadingTip;
	public GameObject StageReady;
	public Text levelText;
	public GameObject StarCounter_Main;
	public Text text_starCount_main;
	public Button playButton;
	public Button Move_UP;
	public Button Move_DOWN;
	/// <summary>
	/// Resting positions captured in Start. Update bobs the arrows around these points, so they
	/// must be read before the first Update moves the buttons.
	/// </summary>
	private Vector3 movUP_pos;
	private Vector3 movDOWN_pos;

	//=====

	private bool menuIsActive;
	/// <summary>
	/// True while Update is running the menu's slide-and-scale animation, in either direction.
	/// </summary>
	private bool menuIsScrolling;
	/// <summary>
	/// Set to Menu in Start. The animation in Update moves Menu directly.
	/// </summary>
	private GameObject Handler_menu_gameObject;
	/// <summary>
	/// The menu's laid-out position and scale, captured in Start. Each animation is computed as an
	/// offset from these, and the menu snaps back to the position when the animation ends.
	/// </summary>
	private Vector3 Handler_menu_startPosition;
	private Vector3 Handler_menu_startScale;
	private float Handler_menu_timeStart;
	/// <summary>
	/// Duration of the menu animation in seconds. It is used as a divisor in Update, so it must be
	/// greater than zero.
	/// </summary>
	public float Handler_menu_timeLength;

	public Button btn_Menu;
	public Button btn_Shortcut_Costumes;
	public Button btn_Shortcut_Gear;
	public GameObject Menu;
	public GameObject Menu_BlackFade;

	public Image GearEquippedIcon;
	/// <summary>
	/// The sprites are laid out in blocks of GearMaxLevel.Length, one block per upgrade level. The
	/// index is gear + (level - 1) * GearMaxLevel.Length.
	/// </summary>
	public Sprite[] GearEquippedSprites;
	/// <summary>
	/// One sprite per gear item and upgrade level, in the same layout as GearEquippedSprites.
	/// </summary>
	public RawImage[] GearUI_BTN_Icons;

	public GameObject Menu_MAIN;
	public Button btn_StarShop;
	public Button btn_Login;
	public Button btn_Logoff;
	public Button btn_Resume;
	public Button btn_Leaderboard;
	public Button btn_Stats;
	public Button btn_Options;
	public Button btn_Credits;
	public Button btn_mainBack;

	public GameObject Menu_STATS;
	public Text text_StatsLabel;
	public Text text_StarsEarned;
	public Text text_GreenieFound;
	public Text text_MysteryFound;
	public Text text_BlastsFound;
	public Text text_TrailsFound;
	public Text text_TrailsCompleted;
	public Text text_StagesUnlocked;
	public Text text_AttemptedRunsTotal;
	public Text text_DistanceRanTotal;
	public Text text_SubStagesRanTotal;
	public Text text_ObstaclesHitTotal;
	public Text text_TimeInGameTotal;
	public Text[] text_AttemptedRunsOnStage;
	public Text[] text_DistanceRanOnStage;
	public Text[] text_SubStagesFinishedOnStage;
	public Text[] text_ObstaclesHitOnStage;
	public Text[] text_TimeInStage;
	public Button btn_statsBack;

	public GameObject Menu_OPTIONS;
	public Button btn_OptGame;
	public Button btn_OptAudio;
	public Button btn_OptGraphics;
	public Button btn_OptBack;

	public GameObject Menu_OPTIONS_GAMEPLAY;
	public Button btn_gameVibrate;
	public Button btn_gameControl;
	public Slider slider_TouchSensitivity;
	public Button btn_gameBack;

	public GameObject Menu_OPTIONS_SOUND;
	public Button btn_soundMusic;
	public Button btn_soundSFX;
	public Button btn_soundBack;

	public GameObject Menu_OPTIONS_GRAPHICS;
	public Button btn_gfxFPSCounter;
	public Button btn_gfxSetFPS;
	public Button btn_gfxBack;

	public GameObject Menu_CREDITS;
	public Button btn_creditsMusicURL;
	public Button btn_creditsBack;

	public GameObject GenderBender;
	public Button btn_genderMale;
	public Button btn_genderFemale;

	//=====

	private int IntroGuide_state;
	/// <summary>
	/// The arrow's resting position for the current intro step. IntroGuideAnimate swings the arrow
	/// around it.
	/// </summary>
	private Vector3 IntroGuide_objPos;
	private float IntroGuide_sequenceStart;
	public GameObject IntroGuide;
	public GameObject IntroGuide_Fade;
	public GameObject IntroGuide_Window;
	public GameObject IntroGuide_01_Welcome;
	public GameObject IntroGuide_02_Collectables;
	public Button IntroGuide_btn_Next;
	public Button IntroGuide_btn_InvisibleNext;
	public GameObject IntroGuide_Menu_Icon;
	public GameObject IntroGuide_Menu_Arrow;
	public GameObject IntroGuide_Menu_Text;
	public GameObject IntroGuide_Gear_Icon;
	public GameObject IntroGuide_Gear_Arrow;
	public GameObject IntroGuide_Gear_Text;
	public GameObject IntroGuide_Costumes_Icon;
	public GameObject IntroGuide_Costumes_Arrow;
	public GameObject IntroGuide_Costumes_Text;
	public GameObject IntroGuide_Run_Icon;
	public GameObject IntroGuide_Run_Arrow;
	public GameObject IntroGuide_Run_Text;

	//=====

	public GameObject ZalverenAccountMain;
	public GameObject ZalverenAccountLoginSignupChoice;
	public Button ZalverenAccountChoice_Login;
	public Button ZalverenAccountChoice_Signup;
	public Button ZalverenAccountChoice_Cancel;

	public GameObject ZalverenAccountLogin;
	public Button ZalverenAccountLogin_btnCancel;
	public GameObject ZalverenAccountLogin_InputUsername;
	public GameObject ZalverenAccountLogin_InputPassword;
	public Text ZalverenAccountLogin_TextUsername;
	public Text ZalverenAccountLogin_TextPassword;
	public RectTransform ZalverenAccountLogin_rtUsername_Caret;
	public RectTransform ZalverenAccountLogin_rtPassword_Caret;
	public Button ZalverenAccountLogin_btnLogin;

	public GameObject ZalverenAccountSignup;
	public Button ZalverenAccountSignup_btnCancel;
	public GameObject ZalverenAccountSignup_InputUsername;
	public GameObject ZalverenAccountSignup_InputPassword;
	public GameObject ZalverenAccountSignup_InputEmail;
	public GameObject ZalverenAccountSignup_InputConfirmEmail;
	public Text ZalverenAccountSignup_textUsername;
	public Text ZalverenAccountSignup_textPassword;
	public Text ZalverenAccountSignup_textEmail;
	public Text ZalverenAccountSignup_textConfirmEmail;
	public RectTransform ZalverenAccountSignup_rtUsername_Caret;
	public RectTransform ZalverenAccountSignup_rtPassword_Caret;
	public RectTransform ZalverenAccountSignup_rtEmail_Caret;
	public RectTransform ZalverenAccountSignup_rtConfirmEmail_Caret;
	public Button ZalverenAccountSignup_btnTOS;
	public Button ZalverenAccountSignup_btnPrivacyPolicy;
	public Button ZalverenAccountSignup_btnCreate;

	//=====

	public GameObject Menu_StarShop;
	public Button btn_starshopBack;
	/// <summary>
	/// The shop's star layers. ScrollStars moves their uvRect every frame.
	/// </summary>
	public RawImage[] background_Stars;
	/// <summary>
	/// One UV rectangle per star image, created by GenerateStarBackground. ScrollStars depends on
	/// it having the same length as background_Stars.
	/// </summary>
	private Rect[] bg_Stars_Offset;

	public GameObject StarShop_InitialScreen;
	public Button StarShop_btn_Gear;
	public Button StarShop_btn_BuyMore;
	public Button StarShop_btn_Costumes;

	public GameObject StarShop_GearScreen;
	public GameObject StarShop_Gear_CURRENT;
	public Image StarShop_Gear_CURRENT_Border;
	public Image StarShop_Gear_CURRENT_Icon;
	public Button[] StarShop_Gear_BTN_GearItem;
	/// <summary>
	/// Filled in Start from child 1 of each gear button. Child 0 is the border.
	/// </summary>
	private RawImage[] StarShop_Gear_IMG_GearItemIcon;
	private RawImage[] StarShop_Gear_IMG_GearItemBorder;
	public Button StarShop_Gear_BTN_EquipGear;
	public Text StarShop_Gear_TXT_Name;
	public Text StarShop_Gear_TXT_Equip;
	public Text StarShop_Gear_TXT_Description;
	public Text StarShop_Gear_TXT_NothingEquipped;
	public GameObject StarShop_Gear_OBJ_BuyBackground;
	public Button StarShop_Gear_BTN_BuyGear;
	public Text StarShop_Gear_TXT_BuyCost;
	public Text StarShop_Gear_TXT_NoUpgrade;
	public Button StarShop_Gear_BTN_UpgradeGear;
	public Text StarShop_Gear_TXT_UpgradeCost;
	public Text StarShop_Gear_TXT_TotalStars;
	public Button StarShop_Gear_BTN_BuyMore;
	public Sprite[] StarShop_Gear_Sprites;
	/// <summary>
	/// Index of the gear shown in the shop's detail box. -1 means no gear is selected.
	/// </summary>
	private int GearSelected;

	public GameObject StarShop_CostumeScreen;
	public GameObject StarShop_CostumePlayer;
	public Text StarShop_Costume_Name;
	public Text StarShop_Costume_PlayerStarsTotal;
	public Button StarShop_Costume_BTN_RotateLeft;
	public Button StarShop_Costume_BTN_RotateRight;
	public Button[] StarShop_Costume_BTN_PlayerCostumeMale;
	public Button[] StarShop_Costume_BTN_PlayerCostumeFemale;
	public Button StarShop_Costume_BTN_BuyCostume;
	public Button StarShop_Costume_BTN_EquipCostume;
	public Button StarShop_Costume_BTN_GetMoreStars;

	/// <summary>
	/// Assigned by OpenStarShopBuyMore to the screen that was showing before the purchase window.
	/// CloseStarShopBuyMore expands that screen again.
	/// </summary>
	public GameObject StarShop_LastScreenBeforePurchase;
	public GameObject StarShop_StarPurchase;
	public Button StarShop_StarPurchase_BTN_RestorePurchases;
	public Button StarShop_StarPurchase_BTN_Close;
	public Button StarShop_StarPurchase_BTN_BuyUnlockAllStages;
	public Button StarShop_StarPurchase_BTN_BuyStars50;
	public Button StarShop_StarPurchase_BTN_BuyStars350;
	public Button StarShop_StarPurchase_BTN_BuyStars900;

	//=====

	public GameObject Leaderboard_Main;
	public ScrollRect Leaderboard_scrollrect;
	public Button Leaderboard_btn_Close;
	public Text Leaderboard_stageText;
	public Button Leaderboard_btn_prevStage;
	public Button Leaderboard_btn_nextStage;
	public Button Leaderboard_btn_Daily;
	public Button Leaderboard_btn_Weekly;
	public Button Leaderboard_btn_Monthly;
	public GameObject Leaderboard_PlayerNames;
	public GameObject Leaderboard_Scores;
	public Text Leaderboard_List_Loader;
	public GameObject Leaderboard_Lists;
	/// <summary>
	/// Whatever is assigned in the Inspector is replaced in Start by the first 100 children of
	/// Leaderboard_PlayerNames and Leaderboard_Scores.
	/// </summary>
	public Text[] Leaderboard_list_PlayerName;
	public Text[] Leaderboard_list_Score;
	/// <summary>
	/// Holds one of the LEADERBOARD_DAILY, WEEKLY or MONTHLY constants.
	/// </summary>
	public int leaderboard_view_type;
	/// <summary>
	/// Kept between 1 and 4 by the previous and next buttons and the clamp in WipeLeaderboard. It
	/// is also the index into StageLabels.
	/// </summary>
	public int leaderboard_view_stage = 1;

	public Text fps_counter;
	/// <summary>
	/// Time.time of the last FPS text refresh.
	/// </summary>
	public float fps_update;
	
	//=====

	private void Start()
	{
		// A beta build may only have three stages unlocked. A higher saved value is forced back to
		// 3, saved, and the anti-cheat panel is shown.
		if (DataController.BETA && DataController.StagesUnlocked > 3)
		{
			DataController.StagesUnlocked = 3;
			DataController.SaveData();
			AntiCheat.SetActive(true);
			
			// Sends a custom analytics event with the fixed CheatType value to record that the
			// clamp happened.
			UnityEngine.Analytics.Analytics.CustomEvent("Cheater", new
					Dictionary<string, object>
					{
						{ "CheatType", 667 }
					});
		}
		
		// A GameObject named "Audio" carrying SoundPlayer_StageMap must exist in the scene.
		// Otherwise this line throws and Start stops.
		this.soundPlayer = GameObject.Find("Audio").GetComponent<SoundPlayer_StageMap>();

		this.player = GameObject.Find("Player");
		this.player.GetComponent<PlayerController>().RefreshScene();
		
		// Child 0 of the player is the male model and child 1 the female model. Only the one for
		// the current gender is enabled.
		this.player.transform.GetChild(0).gameObject.SetActive(DataController.Gender == DataController.Gender_MALE);
		this.player.transform.GetChild(1).gameObject.SetActive(DataController.Gender == DataController.Gender_FEMALE);
		
		// CurrentLevel is 1-based, and 0 is treated like the first stage. For example,
		// CurrentLevel 3 places the player on levelMarker[2].
		this.player.transform.position = this.levelMarker[DataController.CurrentLevel == 0 ? 0 : DataController.CurrentLevel - 1].transform.position;
		this.player.transform.rotation = Quaternion.Euler(-30, 180, 0);
		// The Gender value is used directly as the child index. This relies on the two gender
		// constants being 0 and 1, in the same order as the children.
		this.playerAnim = this.player.transform.GetChild(DataController.Gender).GetComponent<Animator>();
		
		this.costumePlayer = StarShop_CostumePlayer;
		this.costumePlayer.transform.GetChild(0).gameObject.SetActive(DataController.Gender == DataController.Gender_MALE);
		this.costumePlayer.transform.GetChild(1).gameObject.SetActive(DataController.Gender == DataController.Gender_FEMALE);
		// The shop's preview model has the same two-child layout as the map player.
		this.costumeAnim = this.costumePlayer.transform.GetChild(DataController.Gender).GetComponent<Animator>();

		isMoving = false;

		this.idleStartTime = Time.time;
		isIdle = false;

		// Must run after playerAnim is assigned, because it reads that Animator's controller
		// clips.
		GetAnimationLengths();

		this.btn_genderMale.gameObject.SetActive(DataController.Gender == DataController.Gender_MALE);
		this.btn_genderFemale.gameObject.SetActive(DataController.Gender == DataController.Gender_FEMALE);
		// First applies the costume found as equipped for the current gender. It then re-applies
		// both genders' stored costumes to both models, so switching gender later shows the right
		// outfit.
		RefreshPlayerCostume();
		ForceCostumeRefreshBothGenders();
		
		if (DataController.MusicOn)
			StageSelectMusic.Play();
		
		// Tells shared code that the stage map, not the run, is active.
		DataController.isMainGame = false;
		
		// StageContent is expected to hold five entries; a null slot is skipped here but would
		// throw in the light lookup below.
		for (int i = 0; i < 5; ++i)
		{
			if (StageContent[i] != null)
				StageContent[i].gameObject.SetActive(false);
		}

		// Each of the five stages carries a light. This array length bounds the fade targets used
		// by BeginLightFade.
		stageLights = new Light[5];
		for (int i = 0; i < 5; ++i)
		{
			// Each StageContent root must have a child named exactly "Light" with a Light
			// component.
			stageLights[i] = StageContent[i].transform.FindChild("Light").GetComponent<Light>();
		}
		
		// Sets paths and arrows from the saved unlock count before the current stage's content is
		// shown. It is called again at the end of Start.
		UpdateStageAccess();

		// Only the current stage's content is shown. The loop above hid all five.
		StageContent[DataController.CurrentLevel == 0 ? 0 : DataController.CurrentLevel - 1].gameObject.SetActive(true);
		UpdateStarCounters();

		this.menuIsScrolling = false;
		this.Handler_menu_gameObject = this.Menu;
		// The menu's position and scale are captured before any animation has moved it.
		this.Handler_menu_startPosition = this.Menu.transform.position;
		this.Handler_menu_startScale = this.Menu.transform.localScale;
		// The loading screen starts hidden. StartLevel shows it again just before loading the run
		// scene.
		LoadingScreen.SetActive(false);
		
		//===== CHANGE STAGE

		Move_UP.onClick.AddListener(delegate { Move(DIRECTION_UP); });
		// The base position is taken right after the listener is attached, before Update has
		// started bobbing the arrow.
		this.movUP_pos = this.Move_UP.gameObject.transform.position;
		Move_DOWN.onClick.AddListener(delegate { Move(DIRECTION_DOWN); });
		this.movDOWN_pos = this.Move_DOWN.gameObject.transform.position;

		//===== PLAY BUTTON

		playButton.onClick.AddListener(StartLevel);

		//===== EQUIPPED GEAR

		UpdateEquippedGearIcon();

		//===== SHORTCUT BUTTONS

		btn_Shortcut_Gear.onClick.AddListener(OpenShortcutGear);
		// These shortcuts jump straight to a shop sub-screen. ToggleMenu hides them while the menu
		// is open.
		btn_Shortcut_Costumes.onClick.AddListener(OpenShortcutCostumes);

		//===== MENU

		btn_Menu			.onClick.AddListener(ToggleMenu);
		// Resume and Back both call ToggleMenu, which closes the menu when it is open.
		btn_Resume			.onClick.AddListener(ToggleMenu);
		
		btn_StarShop		.onClick.AddListener(OpenMenuStarShop);
		btn_starshopBack	.onClick.AddListener(CloseMenuStarShop);

		btn_Login		.onClick.AddListener(OpenZalverenLogin);
		// Logoff first asks for confirmation. ZalverenAccountLogoff does the actual work.
		btn_Logoff		.onClick.AddListener(AttemptZalverenAccountLogoff);
		
		btn_Leaderboard.onClick.AddListener(OpenLeaderboard);
		
		btn_Stats		.onClick.AddListener(OpenMenuStats);
		btn_Credits		.onClick.AddListener(OpenCredits);
		btn_creditsBack	.onClick.AddListener(CloseCredits);
		btn_mainBack	.onClick.AddListener(ToggleMenu);
		btn_statsBack	.onClick.AddListener(CloseMenuStats);
		
		//===== OPTIONS

		btn_Options		.onClick.AddListener(OpenOptions);
		btn_OptBack		.onClick.AddListener(CloseOptions);

		btn_OptGame			.onClick.AddListener(OpenOptionsGameplay);
		btn_gameVibrate		.onClick.AddListener(ToggleOptionVibrate);
		btn_gameControl		.onClick.AddListener(ToggleOptionControl);
		btn_gameBack		.onClick.AddListener(CloseOptionsGameplay);

		btn_OptAudio		.onClick.AddListener(OpenOptionsSound);
		btn_soundMusic		.onClick.AddListener(ToggleOptionMusic);
		btn_soundSFX		.onClick.AddListener(ToggleOptionSFX);
		btn_soundBack		.onClick.AddListener(CloseOptionsSound);

		btn_OptGraphics		.onClick.AddListener(OpenOptionsGraphics);
		btn_gfxFPSCounter	.onClick.AddListener(ToggleOptionFPS);
		btn_gfxSetFPS		.onClick.AddListener(ToggleOptionFramerate);
		btn_gfxBack			.onClick.AddListener(CloseOptionsGraphics);

		btn_creditsMusicURL	.onClick.AddListener(OpenMusicURL);

		// Only the button for the current gender is visible, so either tap flips to the other
		// gender. The true argument re-applies that gender's stored costume.
		btn_genderMale		.onClick.AddListener(() => ChangeGender(true));
		// Same handler as the male button. ChangeGender toggles rather than setting a specific
		// gender.
		btn_genderFemale	.onClick.AddListener(() => ChangeGender(true));

		//===== ZALVEREN

		ZalverenAccountChoice_Login		.onClick.AddListener(OpenZalverenLogin);
		ZalverenAccountChoice_Signup		.onClick.AddListener(OpenZalverenSignup);
		ZalverenAccountChoice_Cancel		.onClick.AddListener(CloseZalverenLoginSignup);

		ZalverenAccountLogin_btnLogin		.onClick.AddListener(AttemptZalverenLogin);
		ZalverenAccountLogin_btnCancel	.onClick.AddListener(CloseZalverenLogin);

		ZalverenAccountSignup_btnTOS			.onClick.AddListener(OpenWWW_TOS);
		ZalverenAccountSignup_btnPrivacyPolicy.onClick.AddListener(OpenWWW_PP);
		ZalverenAccountSignup_btnCreate		.onClick.AddListener(AttemptZalverenSignup);
		ZalverenAccountSignup_btnCancel		.onClick.AddListener(CloseZalverenSignup);

		// Each input field's first child is taken as its caret's RectTransform.
		this.ZalverenAccountLogin_rtUsername_Caret =		this.ZalverenAccountLogin_InputUsername	.transform.GetChild(0).GetComponent<RectTransform>();
		this.ZalverenAccountLogin_rtPassword_Caret =		this.ZalverenAccountLogin_InputPassword	.transform.GetChild(0).GetComponent<RectTransform>();
		this.ZalverenAccountSignup_rtUsername_Caret =		this.ZalverenAccountSignup_InputUsername	.transform.GetChild(0).GetComponent<RectTransform>();
		this.ZalverenAccountSignup_rtPassword_Caret =		this.ZalverenAccountSignup_InputPassword	.transform.GetChild(0).GetComponent<RectTransform>();
		this.ZalverenAccountSignup_rtEmail_Caret =		this.ZalverenAccountSignup_InputEmail		.transform.GetChild(0).GetComponent<RectTransform>();
		this.ZalverenAccountSignup_rtConfirmEmail_Caret =	this.ZalverenAccountSignup_InputConfirmEmail.transform.GetChild(0).GetComponent<RectTransform>();

		//===== STAR SHOP

		GenerateStarBackground();
		
		StarShop_btn_BuyMore	.onClick.AddListener(OpenStarShopBuyMore);
		StarShop_btn_Costumes	.onClick.AddListener(OpenStarShopCostumes);
		StarShop_btn_Gear		.onClick.AddListener(OpenStarShopGear);

		//===== STAR SHOP GEAR

		int arrayLength = StarShop_Gear_BTN_GearItem.Length;
		// One border and one icon image per gear button, taken from children 0 and 1.
		StarShop_Gear_IMG_GearItemBorder = new RawImage[arrayLength];
		StarShop_Gear_IMG_GearItemIcon = new RawImage[arrayLength];
		for (int i = 0; i < arrayLength; i++)
		{
			StarShop_Gear_IMG_GearItemBorder[i] = StarShop_Gear_BTN_GearItem[i].gameObject.transform.GetChild(0).GetComponent<RawImage>();
			StarShop_Gear_IMG_GearItemIcon[i] = StarShop_Gear_BTN_GearItem[i].gameObject.transform.GetChild(1).GetComponent<RawImage>();
		}

		// Button positions 0 to 5 map to the six gear constants. StarShop_Gear_BTN_GearItem must
		// have at least six entries.
		StarShop_Gear_BTN_GearItem[0].onClick.AddListener(delegate { SelectGear(DataController.GEAR_JETSHOES); });
		StarShop_Gear_BTN_GearItem[1].onClick.AddListener(delegate { SelectGear(DataController.GEAR_PICKAXE); });
		StarShop_Gear_BTN_GearItem[2].onClick.AddListener(delegate { SelectGear(DataController.GEAR_BATTERY); });
		StarShop_Gear_BTN_GearItem[3].onClick.AddListener(delegate { SelectGear(DataController.GEAR_NOSTICK); });
		StarShop_Gear_BTN_GearItem[4].onClick.AddListener(delegate { SelectGear(DataController.GEAR_AXE); });
		StarShop_Gear_BTN_GearItem[5].onClick.AddListener(delegate { SelectGear(DataController.GEAR_MYSTERYMAC); });

		StarShop_Gear_BTN_EquipGear		.onClick.AddListener(EquipGear);
		StarShop_Gear_BTN_BuyGear		.onClick.AddListener(BuyGear);
		StarShop_Gear_BTN_UpgradeGear	.onClick.AddListener(UpgradeGear);
		StarShop_Gear_BTN_BuyMore		.onClick.AddListener(OpenStarShopBuyMore);

		//===== STAR SHOP COSTUMES

		StarShop_Costume_BTN_PlayerCostumeMale[0].onClick.AddListener(delegate { SelectCostume(DataController.Gender_MALE, 0); });
		// The costume buttons pass their own position as the costume index into CostumeMaleData.
		StarShop_Costume_BTN_PlayerCostumeMale[1].onClick.AddListener(delegate { SelectCostume(DataController.Gender_MALE, 1); });
		StarShop_Costume_BTN_PlayerCostumeMale[2].onClick.AddListener(delegate { SelectCostume(DataController.Gender_MALE, 2); });
		StarShop_Costume_BTN_PlayerCostumeMale[3].onClick.AddListener(delegate { SelectCostume(DataController.Gender_MALE, 3); });
		StarShop_Costume_BTN_PlayerCostumeMale[4].onClick.AddListener(delegate { SelectCostume(DataController.Gender_MALE, 4); });
		StarShop_Costume_BTN_PlayerCostumeMale[5].onClick.AddListener(delegate { SelectCostume(DataController.Gender_MALE, 5); });
		// The female list wires three buttons, indices 0 to 2, into CostumeFemaleData.
		StarShop_Costume_BTN_PlayerCostumeFemale[0].onClick.AddListener(delegate { SelectCostume(DataController.Gender_FEMALE, 0); });
		StarShop_Costume_BTN_PlayerCostumeFemale[1].onClick.AddListener(delegate { SelectCostume(DataController.Gender_FEMALE, 1); });
		StarShop_Costume_BTN_PlayerCostumeFemale[2].onClick.AddListener(delegate { SelectCostume(DataController.Gender_FEMALE, 2); });
		
		StarShop_Costume_BTN_BuyCostume		.onClick.AddListener(BuyCostume);
		StarShop_Costume_BTN_EquipCostume	.onClick.AddListener(EquipCostume);
		StarShop_Costume_BTN_GetMoreStars	.onClick.AddListener(OpenStarShopBuyMore);

		//===== STAR SHOP PURCHASE

		StarShop_StarPurchase_BTN_RestorePurchases			.onClick.AddListener(StarShop_RestorePurchases);
		// These buttons start store purchases through Soomla. Restore asks the store to refresh
		// the inventory.
		StarShop_StarPurchase_BTN_BuyUnlockAllStages		.onClick.AddListener(StarShop_Purchase_UnlockAllStages);
		StarShop_StarPurchase_BTN_BuyStars50				.onClick.AddListener(StarShop_Purchase_BuyStars50);
		StarShop_StarPurchase_BTN_BuyStars350				.onClick.AddListener(StarShop_Purchase_BuyStars350);
		StarShop_StarPurchase_BTN_BuyStars900				.onClick.AddListener(StarShop_Purchase_BuyStars900);
		StarShop_StarPurchase_BTN_Close						.onClick.AddListener(CloseStarShopBuyMore);

		//===== LEADERBOARD

		Leaderboard_stageText.text = DataController.StageLabels[1];

		// The rows are fixed at 100. Both parent objects need at least 100 children, each with a
		// Text component.
		Leaderboard_list_PlayerName = new Text[100];
		Leaderboard_list_Score = new Text[100];
		for (int i = 0; i < 100; ++i)
		{
			Leaderboard_list_PlayerName[i] = Leaderboard_PlayerNames.transform.GetChild(i).GetComponent<Text>();
			Leaderboard_list_Score[i] = Leaderboard_Scores.transform.GetChild(i).GetComponent<Text>();
			// Placeholder dashes until the first fetch. WipeLeaderboard clears them to empty
			// strings.
			Leaderboard_list_PlayerName[i].text = "----------------";
			Leaderboard_list_Score[i].text = "";
		}

		Leaderboard_btn_Close		.onClick.AddListener(CloseLeaderboard);
		Leaderboard_btn_prevStage	.onClick.AddListener(LeaderboardPreviousStage);
		Leaderboard_btn_nextStage	.onClick.AddListener(LeaderboardNextStage);
		Leaderboard_btn_Daily		.onClick.AddListener(LeaderboardDaily);
		Leaderboard_btn_Weekly		.onClick.AddListener(LeaderboardWeekly);
		Leaderboard_btn_Monthly		.onClick.AddListener(LeaderboardMonthly);

		InitOptionText();
		// The second call re-runs DetermineArrows after all the UI is wired up.
		UpdateStageAccess();

		Vector3 gravity = Physics.gravity;
		// Sets the global physics gravity to -20 on the y axis for the whole game. Other axes keep
		// their current values.
		gravity.y = -20.0f;
		Physics.gravity = gravity;

		// Registers this instance in DataController.stageControl, so code holding DataController
		// can reach the map controller.
		DataController.stageControl = this;
		
		if (!DataController.completedIntro)
		{
			// The tutorial starts at the welcome step. IntroGuideNext advances it one state per
			// tap.
			this.IntroGuide_state = DataController.STATE_INTROGUIDE_WELCOME;
			this.IntroGuide.SetActive(true);
			this.IntroGuide_Fade.SetActive(true);
			this.IntroGuide_Window.SetActive(true);
			this.IntroGuide_01_Welcome.SetActive(true);

			// Both the visible and the invisible Next buttons are wired only when the intro runs.
			// After it completes, these listeners are never added.
			this.IntroGuide_btn_Next.onClick.AddListener(IntroGuideNext);
			this.IntroGuide_btn_InvisibleNext.onClick.AddListener(IntroGuideNext);
		}
		else if (DataController.GetAccessToken() != null)
			DataController.getThis().StartCoroutine(DataController.GetProfile(DataController.LOGIN_AUTO));
	}

	//=====

	public void UpdateStageAccess()
	{
		// StagesUnlocked must be at least 1, because the second loop starts at StagesUnlocked - 1.
		// For example, 3 unlocked enables paths 0 and 1 and disables paths 2 and 3.
		for (int i = 0; i < DataController.StagesUnlocked - 1; i++)
			this.levelPath[i].SetActive(true);
			
		for (int i = DataController.StagesUnlocked - 1; i < 4; i++)
			this.levelPath[i].SetActive(false);
			
		// Arrow visibility depends on both CurrentLevel and StagesUnlocked, so it is refreshed
		// here.
		DetermineArrows();
	}

	//=====

	private void StartLevel()
	{
		// The battery charge is reset to 60 before every run.
		DataController.BatteryCharge = 60f;

		// Only CurrentLevel 4 or below starts a run. On level 5 the play button does nothing here.
		if (DataController.CurrentLevel <= 4)
		{
			StageSelectMusic.Stop();
			LoadingScreen.SetActive(true);
			
			// Random.value can return 1.0, which would make this index equal to GameTips.Length, so
			// the index is kept below it.
			LoadingTip.text = DataController.GameTips[Mathf.Min((int)(Random.value * DataController.GameTips.Length), DataController.GameTips.Length - 1)];
			
			// The music stops and the loading screen with a random tip goes up before the scene
			// load is requested.
			Application.LoadLevel("GameMain");
			
			playButton.GetComponent<AudioSource>().Play();
		}
	}
	
	//=====
	
	public void IntroGuideNext()
	{
		// The state is advanced before the switch. The steps are only visited in order if the
		// intro state constants are consecutive: welcome, collect, menu, gear, costumes, run,
		// done.
		this.IntroGuide_state ++;
		switch (this.IntroGuide_state)
		{
			case DataController.STATE_INTROGUIDE_COLLECT:	//=== CLOSE INITIAL WINDOW
				this.IntroGuide_01_Welcome.SetActive(false);
				this.IntroGuide_02_Collectables.SetActive(true);
				
				// Disabling and re-enabling the button runs its disable and enable handlers. For a
				// Unity Selectable this clears the pressed or highlighted look before the next
				// page.
				this.IntroGuide_btn_Next.gameObject.SetActive(false);
				this.IntroGuide_btn_Next.gameObject.SetActive(true);
				break;
			case DataController.STATE_INTROGUIDE_MENU: //=== OPEN COLLECTABLES WINDOW
				this.IntroGuide_02_Collectables.SetActive(false);
				// From here on the intro uses no window. An invisible full-screen button advances
				// it, while a bouncing arrow points at the highlighted control.
				this.IntroGuide_Window.SetActive(false);
				
				this.IntroGuide_Menu_Icon.SetActive(true);
				this.IntroGuide_Menu_Arrow.SetActive(true);
				this.IntroGuide_Menu_Text.SetActive(true);
				this.IntroGuide_btn_InvisibleNext.gameObject.SetActive(true);
				
				// The arrow's current position becomes the centre of its swing in
				// IntroGuideAnimate.
				this.IntroGuide_objPos = this.IntroGuide_Menu_Arrow.transform.position;
				this.IntroGuide_sequenceStart = Time.time;
				
				break;
			case DataController.STATE_INTROGUIDE_GEAR:
				this.IntroGuide_Menu_Icon.SetActive(false);
				this.IntroGuide_Menu_Arrow.SetActive(false);
				this.IntroGuide_Menu_Text.SetActive(false);
				
				this.IntroGuide_Gear_Icon.SetActive(true);
				this.IntroGuide_Gear_Arrow.SetActive(true);
				this.IntroGuide_Gear_Text.SetActive(true);
				// Same disable and enable reset as above, applied to the invisible Next button for
				// each arrow step.
				this.IntroGuide_btn_InvisibleNext.gameObject.SetActive(false);
				this.IntroGuide_btn_InvisibleNext.gameObject.SetActive(true);
				
				this.IntroGuide_objPos = this.IntroGuide_Gear_Arrow.transform.position;
				this.IntroGuide_sequenceStart = Time.time;
				
				break;
			case DataController.STATE_INTROGUIDE_COSTUMES:
				this.IntroGuide_Gear_Icon.SetActive(false);
				this.IntroGuide_Gear_Arrow.SetActive(false);
				this.IntroGuide_Gear_Text.SetActive(false);
				
				this.IntroGuide_Costumes_Icon.SetActive(true);
				this.IntroGuide_Costumes_Arrow.SetActive(true);
				this.IntroGuide_Costumes_Text.SetActive(true);
				this.IntroGuide_btn_InvisibleNext.gameObject.SetActive(false);
				this.IntroGuide_btn_InvisibleNext.gameObject.SetActive(true);
				
				this.IntroGuide_objPos = this.IntroGuide_Costumes_Arrow.transform.position;
				this.IntroGuide_sequenceStart = Time.time;
				
				break;
			case DataController.STATE_INTROGUIDE_RUN:
				this.IntroGuide_Costumes_Icon.SetActive(false);
				this.IntroGuide_Costumes_Arrow.SetActive(false);
				this.IntroGuide_Costumes_Text.SetActive(false);
				
				this.IntroGuide_Run_Icon.SetActive(true);
				this.IntroGuide_Run_Arrow.SetActive(true);
				this.IntroGuide_Run_Text.SetActive(true);
				this.IntroGuide_btn_InvisibleNext.gameObject.SetActive(false);
				this.IntroGuide_btn_InvisibleNext.gameObject.SetActive(true);
				
				this.IntroGuide_objPos = this.IntroGuide_Run_Arrow.transform.position;
				this.IntroGuide_sequenceStart = Time.time;

				break;
			case DataController.STATE_INTROGUIDE_DONE: //=== COMPLETE 
				this.IntroGuide_Run_Icon.SetActive(false);
				this.IntroGuide_Run_Arrow.SetActive(false);
				this.IntroGuide_Run_Text.SetActive(false);
				
				this.IntroGuide_btn_InvisibleNext.gameObject.SetActive(false);
				this.IntroGuide_Fade.SetActive(false);
				this.IntroGuide.SetActive(false);
				
				// Saved so that the next Start skips the intro.
				DataController.completedIntro = true;
				DataController.SaveData();
				// With a stored token, the profile is fetched automatically. Without one, the
				// account login/signup window opens, tagged as coming from the intro.
				if (DataController.GetAccessToken() != null)
				{
					DataController.getThis().StartCoroutine(DataController.GetProfile(DataController.LOGIN_AUTO));
				}
				else
				{
					OpenZalverenLoginSignup(DataController.LOGIN_FROM_INTRO);
				}
				break;
		}
	}

	//=====

	public void IntroGuideAnimate()
	{
		// Time.time * 4 gives one swing roughly every 1.57 seconds.
		float sin = Mathf.Sin(Time.time * 4);
		
		switch (this.IntroGuide_state)
		{
			case DataController.STATE_INTROGUIDE_MENU: //=== MENU BUTTON
				Vector3 posMenu = this.IntroGuide_objPos;
				// The arrow swings 10 units either side of IntroGuide_objPos on the x axis.
				posMenu.x = this.IntroGuide_objPos.x - 10.0f * sin;
				this.IntroGuide_Menu_Arrow.transform.position = posMenu;
				
				Vector3 scaleMenu = this.IntroGuide_Menu_Arrow.transform.localScale;
				// The negative x scale mirrors the arrow horizontally. Its size pulses between 0.4
				// and 1.2 as sin goes from -1 to 1.
				scaleMenu.x = -(0.8f + 0.4f * sin);
				scaleMenu.y = (0.8f + 0.4f * sin);
				this.IntroGuide_Menu_Arrow.transform.localScale = scaleMenu;
				break;
			case DataController.STATE_INTROGUIDE_GEAR:
				Vector3 posGear = this.IntroGuide_objPos;
				posGear.x = this.IntroGuide_objPos.x - 10.0f * sin;
				this.IntroGuide_Gear_Arrow.transform.position = posGear;
				
				Vector3 scaleGear = this.IntroGuide_Gear_Arrow.transform.localScale;
				scaleGear.x = -(0.8f + 0.4f * sin);
				scaleGear.y = (0.8f + 0.4f * sin);
				this.IntroGuide_Gear_Arrow.transform.localScale = scaleGear;
				break;
			case DataController.STATE_INTROGUIDE_COSTUMES:
				Vector3 posCostumes = this.IntroGuide_objPos;
				posCostumes.x = this.IntroGuide_objPos.x - 10.0f * sin;
				this.IntroGuide_Costumes_Arrow.transform.position = posCostumes;
				
				Vector3 scaleCostumes = this.IntroGuide_Costumes_Arrow.transform.localScale;
				scaleCostumes.x = -(0.8f + 0.4f * sin);
				scaleCostumes.y = (0.8f + 0.4f * sin);
				this.IntroGuide_Costumes_Arrow.transform.localScale = scaleCostumes;
				break;
			case DataController.STATE_INTROGUIDE_RUN:
				Vector3 posRun = this.IntroGuide_objPos;
				// The run arrow swings vertically instead. It is not mirrored, and its scale
				// pulses between 0.5 and 1.5.
				posRun.y = this.IntroGuide_objPos.y - 10.0f * sin;
				this.IntroGuide_Run_Arrow.transform.position = posRun;
				
				Vector3 scaleRun = this.IntroGuide_Run_Arrow.transform.localScale;
				scaleRun.x = 1.0f + 0.5f*sin;
				scaleRun.y = 1.0f + 0.5f*sin;
				this.IntroGuide_Run_Arrow.transform.localScale = scaleRun;
				break;
		}
	}
	
	//=====

	public void UpdateStarCounters()
	{
		// The saved star total is converted once and shown on the map counter, the gear screen and
		// the costume screen.
		string starsTotal = DataController.GetSavedStars().ToString();
		this.text_starCount_main.text = starsTotal;
		this.StarShop_Gear_TXT_TotalStars.text = starsTotal;
		this.StarShop_Costume_PlayerStarsTotal.text = starsTotal;
	}

	//=====

	public void UpdateEquippedGearIcon()
	{
		// GearEquipped is -1 when nothing is equipped. The icon is then cleared and hidden.
		if (DataController.GearEquipped >= 0)
		{
			int upgradeLevel = DataController.GetUpgradeLevelOfItem(DataController.GearEquipped);
			// Levels 0 and 1 both use the first block. For example, with six gear types, gear 2 at
			// upgrade level 3 uses sprite 2 + 2 * 6 = 14.
			this.GearEquippedIcon.sprite = this.GearEquippedSprites[DataController.GearEquipped + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length];
			this.GearEquippedIcon.color = Color.white;
			this.GearEquippedIcon.gameObject.SetActive(true);
		}
		else
		{
			this.GearEquippedIcon.color = Color.clear;
			this.GearEquippedIcon.gameObject.SetActive(false);
		}
	}

	//=====

	private void ToggleMenu()
	{
		// Flips the open state. The branch below handles opening and the else branch closing; both
		// start the animation in Update.
		this.menuIsActive ^= true;

		if (this.menuIsActive)
		{
			this.soundPlayer.sfx_Menu_Open.Play();

			this.menuIsActive = true;
			this.menuIsScrolling = true;
			// The start time is used by Update to work out how far through the animation the menu
			// is.
			this.Handler_menu_timeStart = Time.time;
			
			this.Menu_BlackFade.SetActive(true);

			// The menu button and the shortcuts are hidden while the menu is open. Only the main
			// panel is shown; the other sub-panels are forced off.
			this.btn_Menu.gameObject.SetActive(false);
			this.Menu.SetActive(true);
			
			this.btn_Shortcut_Gear.gameObject.SetActive(false);
			this.btn_Shortcut_Costumes.gameObject.SetActive(false);

			this.Menu_MAIN.SetActive(true);
			this.Menu_STATS.SetActive(false);
			this.Menu_OPTIONS.SetActive(false);
			this.Menu_OPTIONS_GAMEPLAY.SetActive(false);
			this.Menu_OPTIONS_SOUND.SetActive(false);
			this.Menu_OPTIONS_GRAPHICS.SetActive(false);
			this.Menu_CREDITS.SetActive(false);

			this.playButton.gameObject.SetActive(false);
		}
		else
		{
			this.soundPlayer.sfx_Menu_Close.Play();

			// Closing the menu persists any settings that were changed inside it.
			DataController.SaveData();

			// menuIsActive is already false here, so map input and Update's map logic resume at
			// once, while Update plays the closing animation.
			this.menuIsScrolling = true;
			this.Handler_menu_timeStart = Time.time;

			this.Menu_MAIN.SetActive(false);
			this.btn_Shortcut_Gear.gameObject.SetActive(true);
			this.btn_Shortcut_Costumes.gameObject.SetActive(true);
			
			this.Menu_STATS.SetActive(false);
			this.Menu_OPTIONS.SetActive(false);
			this.Menu_OPTIONS_GAMEPLAY.SetActive(false);
			this.Menu_OPTIONS_SOUND.SetActive(false);
			this.Menu_OPTIONS_GRAPHICS.SetActive(false);
			this.Menu_CREDITS.SetActive(false);

			this.playButton.gameObject.SetActive(true);
			
			// The gender controls are hidden on close. Update shows them again only after the
			// opening animation has finished.
			this.GenderBender.SetActive(false);
			this.btn_genderMale.gameObject.SetActive(false);
			this.btn_genderFemale.gameObject.SetActive(false);
		}
	}

	//=====

	private void OpenMenuStats()
	{
		this.Menu_MAIN.SetActive(false);
		this.Menu_STATS.SetActive(true);

		UpdateStarCounters();

		// Puts the first Scrollbar found under the stats panel back at value 1, so every opening
		// starts from the same end of the list.
		Menu_STATS.GetComponentInChildren<Scrollbar>().value = 1.0f;
		// All figures are read from StatTracker each time the panel opens. Nothing is cached.
		this.text_StarsEarned.text = StatTracker.getStarsCaptured().ToString();
		this.text_GreenieFound.text = StatTracker.getGreeniesCaptured().ToString();
		this.text_MysteryFound.text = StatTracker.getMysteriesCaptured().ToString();
		this.text_BlastsFound.text = StatTracker.getBlastCapsCaptured().ToString();
		this.text_TrailsFound.text = StatTracker.getTrailsCaptured().ToString();
		this.text_TrailsCompleted.text = StatTracker.getCompletedTrails().ToString();
		this.text_StagesUnlocked.text = StatTracker.getStagesUnlocked().ToString();

		this.text_SubStagesRanTotal.text = StatTracker.getSubStagesRan().ToString();
		this.text_AttemptedRunsTotal.text = StatTracker.getAttemptedRuns().ToString();
		this.text_DistanceRanTotal.text = StatTracker.getFormattedDistanceRan();
		this.text_TimeInGameTotal.text = StatTracker.getFormattedTimeInGame();
		this.text_ObstaclesHitTotal.text = StatTracker.getObstaclesHit().ToString();

	}

	//=====

	private void CloseMenuStats()
	{
		this.Menu_MAIN.SetActive(true);
		this.Menu_STATS.SetActive(false);
	}

	//=====

	private void OpenCredits()
	{
		this.Menu_MAIN.SetActive(false);
		this.Menu_CREDITS.SetActive(true);
	}

	//=====

	private void OpenMusicURL()
	{
		// Opens the music credit link in the system browser.
		Application.OpenURL("http://composer.example/");
	}

	//=====

	private void CloseCredits()
	{
		this.Menu_MAIN.SetActive(true);
		this.Menu_CREDITS.SetActive(false);
	}

	//=====

	private void OpenOptions()
	{
		this.Menu_MAIN.SetActive(false);
		this.Menu_OPTIONS.SetActive(true);
	}

	//=====

	private void CloseOptions()
	{
		this.Menu_MAIN.SetActive(true);
		this.Menu_OPTIONS.SetActive(false);
	}

	//=====

	private void OpenOptionsGameplay()
	{
		this.Menu_OPTIONS.SetActive(false);
		this.Menu_OPTIONS_GAMEPLAY.SetActive(true);

		// ControlType 1 means the swipe (standard) scheme, and any other value means expert. The
		// flag is re-derived here from the stored type.
		DataController.ControlSwipe = DataController.ControlType == 1;

		this.btn_gameVibrate.GetComponentInChildren<Text>().text = "Vibrate: " + (DataController.VibrateOn ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
		this.btn_gameControl.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Control: " + (DataController.ControlSwipe ? "<color=lightblue>STANDARD</color>" : "<color=#AA55AA>EXPERT</color>");
		// ControlDescription is indexed by ControlType, so it needs entries at 1 and 2.
		this.btn_gameControl.gameObject.transform.GetChild(1).GetComponent<Text>().text = DataController.ControlDescription[DataController.ControlType];
	}

	//=====

	private void CloseOptionsGameplay()
	{
		this.Menu_OPTIONS.SetActive(true);
		this.Menu_OPTIONS_GAMEPLAY.SetActive(false);


		// Options sub-panels save only when they are closed. The sound and graphics toggles change
		// values without saving.
		DataController.SaveData();
	}

	//=====

	private void OpenOptionsSound()
	{
		this.Menu_OPTIONS.SetActive(false);
		this.Menu_OPTIONS_SOUND.SetActive(true);
	}

	//=====
	
	private void CloseOptionsSound()
	{
		this.Menu_OPTIONS.SetActive(true);
		this.Menu_OPTIONS_SOUND.SetActive(false);


		DataController.SaveData();
	}

	//=====

	private void OpenOptionsGraphics()
	{
		this.Menu_OPTIONS.SetActive(false);
		this.Menu_OPTIONS_GRAPHICS.SetActive(true);
	}

	//=====

	private void CloseOptionsGraphics()
	{
		this.Menu_OPTIONS.SetActive(true);
		this.Menu_OPTIONS_GRAPHICS.SetActive(false);


		DataController.SaveData();
	}

	//=====

	private void ToggleOptionVibrate()
	{
		DataController.VibrateOn ^= true;

		// A single vibration is given as feedback when vibration is turned on.
		if (DataController.VibrateOn)
			Handheld.Vibrate();

		// Uses the first Text found under the button. InitOptionText addresses the same label as
		// child 0.
		this.btn_gameVibrate.GetComponentInChildren<Text>().text = "Vibrate: " + (DataController.VibrateOn ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
	}

	//=====

	private void ToggleOptionControl()
	{
		DataController.ControlSwipe ^= true;
		// The flag maps back to the stored type, 1 for standard and 2 for expert. This is the only
		// toggle here that saves immediately.
		DataController.ControlType = DataController.ControlSwipe ? 1 : 2;
		this.btn_gameControl.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Control: " + (DataController.ControlSwipe ? "<color=lightblue>STANDARD</color>" : "<color=#AA55AA>EXPERT</color>");
		this.btn_gameControl.gameObject.transform.GetChild(1).GetComponent<Text>().text = DataController.ControlDescription[DataController.ControlType];
		
		DataController.SaveData();
	}

	//=====

	private void ToggleOptionMusic()
	{
		DataController.MusicOn ^= true;

		this.btn_soundMusic.GetComponentInChildren<Text>().text = "Music: " + (DataController.MusicOn ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
		
		// The change is applied to the map music right away. It is persisted when the sound panel
		// closes.
		if (DataController.MusicOn)
			StageSelectMusic.Play();
		else
			StageSelectMusic.Stop();
	}

	//=====

	private void ToggleOptionSFX()
	{
		DataController.SFXOn ^= true;

		this.btn_soundSFX.GetComponentInChildren<Text>().text = "Effects: " + (DataController.SFXOn ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
	}

	//=====

	private void ToggleOptionFPS()
	{
		DataController.FPS_Counter ^= true;

		this.btn_gfxFPSCounter.GetComponentInChildren<Text>().text = "Show FPS: " + (DataController.FPS_Counter ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
		
		// Update stops writing the counter when the option is off, so the last value is cleared
		// here.
		if (!DataController.FPS_Counter)
			this.fps_counter.text = string.Empty;
	}

	//=====

	private void ToggleOptionFramerate()
	{
		DataController.FPS_Fast ^= true;

		// 1000 acts as no practical frame cap. 30 is the battery saver rate.
		Application.targetFrameRate = DataController.FPS_Fast ? 1000 : 30;

		this.btn_gfxSetFPS.GetComponentInChildren<Text>().text = "Framerate: " + (DataController.FPS_Fast ? "<color=cyan>Fast</color>" : "<color=yellow>Battery Saver</color>");
	}

	//=====

	private void InitOptionText()
	{
		// Fills every option label from the saved values at Start, so the panels are correct
		// before any toggle is pressed.
		this.btn_gameVibrate.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Vibrate: " + (DataController.VibrateOn ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
		this.btn_gameControl.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Control: " + (DataController.ControlSwipe ? "<color=lightblue>STANDARD</color>" : "<color=#AA55AA>EXPERT</color>");
		this.btn_gameControl.gameObject.transform.GetChild(1).GetComponent<Text>().text = DataController.ControlSwipe ? DataController.ControlDescription[1] : DataController.ControlDescription[2];
		this.btn_soundMusic.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Music: " + (DataController.MusicOn ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
		this.btn_soundSFX.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Effects: " + (DataController.SFXOn ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
		this.btn_gfxFPSCounter.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Show FPS: " + (DataController.FPS_Counter ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
		this.btn_gfxSetFPS.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Framerate: " + (DataController.FPS_Fast ? "<color=cyan>Fast</color>" : "<color=yellow>Battery Saver</color>");
	}

	//=====

	private void ChangeGender(bool forceRequip)
	{
		// XOR with 1 flips between the two gender values, which must be 0 and 1.
		DataController.Gender ^= 1;

		if (DataController.Gender == DataController.Gender_MALE)
		{
			this.btn_genderMale.gameObject.SetActive(true);
			this.btn_genderFemale.gameObject.SetActive(false);
		}
		else
		{
			this.btn_genderFemale.gameObject.SetActive(true);
			this.btn_genderMale.gameObject.SetActive(false);
		}
		
		this.player.transform.GetChild(0).gameObject.SetActive(DataController.Gender == DataController.Gender_MALE);
		this.player.transform.GetChild(1).gameObject.SetActive(DataController.Gender == DataController.Gender_FEMALE);
		this.playerAnim = this.player.transform.GetChild(DataController.Gender).GetComponent<Animator>();
		// PlayerController's Animator is swapped too, so it drives the model that is now visible.
		this.player.GetComponent<PlayerController>().anim = this.player.transform.GetChild(DataController.Gender).GetComponent<Animator>();
		
		this.costumePlayer.transform.GetChild(0).gameObject.SetActive(DataController.Gender == DataController.Gender_MALE);
		this.costumePlayer.transform.GetChild(1).gameObject.SetActive(DataController.Gender == DataController.Gender_FEMALE);
		this.costumeAnim.transform.GetChild(DataController.Gender).GetComponent<Animator>();
		
		DataController.SaveData();

		// EquipCostume calls this method with false when a costume's gender differs. Because of
		// that, it never triggers another re-equip. The true path looks up the stored costume
		// index for the new gender.
		if (forceRequip)
		{
			if (DataController.Gender == DataController.Gender_MALE)
				EquipCostume(DataController.CostumeMaleData[DataController.CostumeBoy]);
			else
				EquipCostume(DataController.CostumeFemaleData[DataController.CostumeGirl]);
		}
		
		// Starts a coroutine that only waits for the end of the current frame.
		StartCoroutine(WAIT_THIS_FRAME());
	}
	
	//=====

	IEnumerator WAIT_THIS_FRAME()
	{
		yield return new WaitForEndOfFrame();
	}

	//=====

	private void OpenShortcutGear()
	{
		this.Menu_MAIN.SetActive(false);
		this.Menu_StarShop.SetActive(true);
		this.StarShop_InitialScreen.SetActive(true);
		// The in-app billing service runs in the background while the shop is open.
		// CloseMenuStarShop stops it when the shop closes from its first screen.
		SoomlaStore.StartIabServiceInBg();
		
		// The shop panel is queued to expand. OpenStarShopGear then immediately queues the first
		// screen to shrink and the gear screen to expand.
		MenuController.Queue(this.Menu_StarShop, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.06f);
		OpenStarShopGear();
		
		// The map player and scenery are hidden behind the shop.
		player.SetActive(false);
		allObjects.SetActive(false);
	}

	//=====

	private void OpenShortcutCostumes()
	{
		this.Menu_MAIN.SetActive(false);
		this.Menu_StarShop.SetActive(true);
		this.StarShop_InitialScreen.SetActive(true);
		SoomlaStore.StartIabServiceInBg();
		
		MenuController.Queue(this.Menu_StarShop, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.06f);
		OpenStarShopCostumes();
		
		player.SetActive(false);
		allObjects.SetActive(false);

		// Enables the costume preview model. OpenStarShopCostumes also does this.
		this.costumeModel.SetActive(true);
	}

	//=====

	private void OpenMenuStarShop()
	{
		this.Menu_MAIN.SetActive(false);
		this.Menu_StarShop.SetActive(true);
		this.StarShop_InitialScreen.SetActive(true);
		SoomlaStore.StartIabServiceInBg();
		
		// The regular open uses a timing value of 0.3, against 0.06 for the shortcut paths.
		MenuController.Queue(this.Menu_StarShop, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.3f);
		
		player.SetActive(false);
		allObjects.SetActive(false);
	}

	//=====

	private void CloseMenuStarShop()
	{
		// The counters refresh and the inventory syncs with the server on every back press,
		// whichever branch follows.
		UpdateStarCounters();
		DataController.Server_Sync_Inventory();
		
		// Back from the first shop screen closes the whole shop, shows the map again and stops the
		// billing service. From any sub-screen it only returns to that screen's parent.
		if (StarShop_InitialScreen.activeInHierarchy)
		{
			player.SetActive(true);
			allObjects.SetActive(true);
			
			this.StarShop_InitialScreen.SetActive(false);
			this.StarShop_GearScreen.SetActive(false);
			
			this.Menu_MAIN.SetActive(true);
			// Stops the background billing service started when the shop opened.
			SoomlaStore.StopIabServiceInBg();
	
			MenuController.Queue(this.Menu_StarShop, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.3f);
		}
		else
		{
			// These checks are separate ifs, not else-ifs. Every sub-screen that reports active is
			// closed.
			if (StarShop_GearScreen.activeInHierarchy)
				CloseStarShopGear();
			
			if (StarShop_StarPurchase.activeInHierarchy)
				CloseStarShopBuyMore();
			
			if (StarShop_CostumeScreen.activeInHierarchy)
				CloseStarShopCostumes();
		}
	}

	//=====

	private void OpenStarShopGear()
	{
		// The screen opens on the equipped gear. With nothing equipped (-1), it shows the "nothing
		// equipped" text and no buy or upgrade buttons.
		this.GearSelected = DataController.GearEquipped;

		// The upgrade level is 0 when no gear is selected, so it is looked up only for a real
		// index.
		int upgradeLevel = (this.GearSelected >= 0) ? DataController.GetUpgradeLevelOfItem(GearSelected) : 0;

		UpdateStarCounters();

		MenuController.Queue(this.StarShop_InitialScreen, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.3f);
		MenuController.Queue(this.StarShop_GearScreen, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.3f);
		
		// Starts with buy controls hidden. The branch below shows the buy button only for gear
		// that is not owned.
		this.StarShop_Gear_OBJ_BuyBackground.SetActive(false);
		this.StarShop_Gear_BTN_BuyGear.gameObject.SetActive(false);

		//=====

		if (GearSelected == -1)
		{
			this.StarShop_Gear_CURRENT.SetActive(false);
			this.StarShop_Gear_TXT_Equip.text = "";
			
			this.StarShop_Gear_TXT_Description.gameObject.SetActive(false);
			this.StarShop_Gear_TXT_NothingEquipped.gameObject.SetActive(true);
			
			this.StarShop_Gear_TXT_NoUpgrade.gameObject.SetActive(false);
			this.StarShop_Gear_BTN_BuyGear.gameObject.SetActive(false);
			this.StarShop_Gear_BTN_UpgradeGear.gameObject.SetActive(false);
		}
		else
		{
			int tempIndex = GearSelected;
			
			this.StarShop_Gear_CURRENT.SetActive(true);
			
			// At level 0 the current icon is left as it was.
			if (upgradeLevel > 0)
				this.StarShop_Gear_CURRENT_Icon.sprite = this.GearEquippedSprites[tempIndex + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length];
			
			// Name and description use the same block layout as the sprites. The '|' characters in
			// descriptions become line breaks.
			this.StarShop_Gear_TXT_Name.text = DataController.GearName[tempIndex + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length];
			this.StarShop_Gear_TXT_Description.gameObject.SetActive(true);
			this.StarShop_Gear_TXT_Description.text = DataController.GearDescription[tempIndex + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length].Replace("|", "\n");
			this.StarShop_Gear_TXT_NothingEquipped.gameObject.SetActive(false);

			this.StarShop_Gear_TXT_BuyCost.text = DataController.GearCost[tempIndex].ToString();
			// A nonzero GearUnlocked entry counts as owned here.
			bool hasGear = (DataController.GearUnlocked[tempIndex] != 0);
			this.StarShop_Gear_BTN_BuyGear.gameObject.SetActive(!hasGear);
			this.StarShop_Gear_TXT_Equip.text = hasGear ? (DataController.GearEquipped == tempIndex ? "EQUIPPED" : "Tap to Equip") : string.Empty;
			// A green border marks the equipped gear and a white one any other gear.
			this.StarShop_Gear_CURRENT_Border.color = (DataController.GearEquipped == tempIndex) ? new Color(0.0f, 1.0f, 0.0f) : new Color(1.0f, 1.0f, 1.0f);

			// Upgrade options are only shown for owned gear.
			if (hasGear)
				RefreshGearOptions();
		}
	}

	//=====

	private void CloseStarShopGear()
	{
		MenuController.Queue(this.StarShop_GearScreen, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.2f);
		MenuController.Queue(this.StarShop_InitialScreen, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.2f);
	}

	//=====

	private void RefreshGearOptions()
	{
		// Expects GearSelected to be a valid index of owned gear. Callers only reach here after an
		// ownership check or a purchase.
		int tempIndex = GearSelected;
		int upgradeLevel = DataController.GetUpgradeLevelOfItem(tempIndex);
		
		this.StarShop_Gear_TXT_Name.text = DataController.GearName[tempIndex + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length];
		this.StarShop_Gear_TXT_Description.text = DataController.GearDescription[tempIndex + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length].Replace("|", "\n");
		
		//=====

		if (upgradeLevel < DataController.GearMaxLevel[tempIndex])
		{
			this.StarShop_Gear_TXT_NoUpgrade.gameObject.SetActive(false);
			this.StarShop_Gear_BTN_UpgradeGear.gameObject.SetActive(true);
			
			// Three cases are handled. If the store reports a current upgrade ID, the next
			// upgrade's cost is shown. If it returns null, the cost of the item from
			// GetUpgradeOfItem is shown. If it returns an empty string, the cost text is left as
			// it was.
			if (StoreInventory.GetGoodCurrentUpgrade(DataController.GearID[tempIndex, 0]) != null)
			{
				string currentUpgradeId = StoreInventory.GetGoodCurrentUpgrade(DataController.GearID[tempIndex, 0]);

				if (currentUpgradeId != string.Empty)
					this.StarShop_Gear_TXT_UpgradeCost.text = DataController.GetCostOfUpgrade(DataController.GearID[tempIndex, 0]).ToString();
			}
			else
				this.StarShop_Gear_TXT_UpgradeCost.text = DataController.GetCostOfItem(DataController.GetUpgradeOfItem(DataController.GearID[tempIndex, 0])).ToString();
		}
		else
		{
			this.StarShop_Gear_BTN_UpgradeGear.gameObject.SetActive(false);
			this.StarShop_Gear_TXT_NoUpgrade.gameObject.SetActive(true);
		}
	}

	//=====

	private void SelectGear(int index)
	{
		// Selecting only previews the item. Equipping happens through EquipGear, and buying
		// through BuyGear.
		this.GearSelected = index;
			
		//=== UPDATE CURRENT GEAR BOX

		int upgradeLevel = DataController.GetUpgradeLevelOfItem(this.GearSelected);
		
		this.StarShop_Gear_CURRENT.SetActive(true);
		// The icon uses the item's current upgrade level, so unowned gear shows its first-level
		// sprite.
		this.StarShop_Gear_CURRENT_Icon.sprite = this.GearEquippedSprites[ GearSelected + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length ];
	
		this.StarShop_Gear_TXT_Name.text = DataController.GearName[index + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length];
		this.StarShop_Gear_TXT_Description.gameObject.SetActive(true);
		this.StarShop_Gear_TXT_NothingEquipped.gameObject.SetActive(false);
		this.StarShop_Gear_TXT_Description.text = DataController.GearDescription[index + Mathf.Max(0, upgradeLevel - 1) * DataController.GearMaxLevel.Length].Replace("|", "\n");

		// Ownership here comes from DataController.HasGear, where OpenStarShopGear reads
		// GearUnlocked.
		bool hasGear = (DataController.HasGear(index) != 0);
		this.StarShop_Gear_BTN_BuyGear.gameObject.SetActive(!hasGear);
		
		this.StarShop_Gear_TXT_BuyCost.text = DataController.GearCost[index].ToString();
		// The buy background starts hidden, even for gear that is not owned.
		this.StarShop_Gear_OBJ_BuyBackground.SetActive(false);
		
		this.StarShop_Gear_TXT_Equip.text = hasGear ? ((DataController.GearEquipped == index) ? "EQUIPPED" : "Tap to Equip") : string.Empty;
		// The same green and white border rule as when the screen opens.
		this.StarShop_Gear_CURRENT_Border.color = (DataController.GearEquipped == index) ? Color.green : Color.white;

		//=====

		if (hasGear)
		{
			RefreshGearOptions();
		}
		else
		{	//=== DOES NOT OWN GEAR
			// Unowned gear shows neither an upgrade button nor the "no upgrade" text, only the buy
			// button.
			this.StarShop_Gear_BTN_UpgradeGear.gameObject.SetActive(false);
			this.StarShop_Gear_TXT_NoUpgrade.gameObject.SetActive(false);
		}
	}

	//=====

	private void BuyGear()
	{
		// The base cost is compared with the saved stars. If the player can't afford it, a centred
		// error notification appears and nothing changes.
		if (DataController.GearCost[this.GearSelected] <= DataController.GetSavedStars())
		{
			string gearID = DataController.GearID[this.GearSelected, 0];
			
			// Buys the item, raises the store good to its first upgrade and equips it. The local
			// unlock count and equipped index are then updated to match.
			DataController.BuyItem(gearID);
			StoreInventory.UpgradeGood(gearID);
			DataController.EquipItem(gearID);

			// GearUnlocked works as a local level counter: buying moves it from 0 to 1, and each
			// upgrade adds one.
			DataController.GearUnlocked[ this.GearSelected ] ++;
			DataController.GearEquipped = this.GearSelected;

			UpdateStarCounters();
			DataController.SaveData();

			// The map icon and the shop options are refreshed after saving, so they reflect the
			// new level.
			UpdateEquippedGearIcon();

			RefreshGearOptions();

			this.StarShop_Gear_BTN_BuyGear.gameObject.SetActive(false);
			this.StarShop_Gear_OBJ_BuyBackground.SetActive(false);
			this.StarShop_Gear_TXT_Equip.text = "EQUIPPED";
			this.StarShop_Gear_CURRENT_Border.color = new Color(0.0f, 1.0f, 0.0f);
			
			// Looks up the child named "Purchase_ching" under the "Audio" object on each purchase.
			GameObject.Find("Audio").transform.FindChild("Purchase_ching").GetComponent<AudioSource>().Play();
		}
		else
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "Sorry, you do not have enough Stars.");
		}
	}

	//=====

	private void EquipGear()
	{
		// Does nothing when no gear is selected or the selected gear is not owned.
		if (this.GearSelected >= 0)
		{
			bool hasGear = (DataController.HasGear(this.GearSelected) != 0);
			
			if (hasGear)
			{
				// Tapping the equipped gear unequips it (GearEquipped becomes -1). Tapping any
				// other owned gear equips it in place of the current one.
				if (DataController.GearEquipped == this.GearSelected)
				{
					DataController.GearEquipped = -1;
					DataController.UnequipGear( DataController.GearID[this.GearSelected, 0] );
					this.soundPlayer.sfx_StarShop_Unequip.Play();
				}
				else
				{
					DataController.GearEquipped = this.GearSelected;
					DataController.EquipItem( DataController.GearID[this.GearSelected, 0] );
					this.soundPlayer.sfx_StarShop_Equip.Play();
				}

				// The label and border are recomputed from the new equipped state, so they always
				// agree with GearEquipped.
				this.StarShop_Gear_TXT_Equip.text = ( DataController.GearEquipped == this.GearSelected ) ? "EQUIPPED" : "Tap to Equip";
				this.StarShop_Gear_CURRENT_Border.color = ( DataController.GearEquipped == this.GearSelected ) ? new Color(0.0f, 1.0f, 0.0f) : new Color(1.0f, 1.0f, 1.0f);

				UpdateEquippedGearIcon();
				
				DataController.SaveData();
			}
		}
	}

	//=====

	private void UpgradeGear()
	{
		// The upgrade cost is checked against saved stars. If it is too high, the same error
		// notification appears as for buying.
		if (DataController.GetCostOfUpgrade(this.GearSelected, 0) <= DataController.GetSavedStars())
		{
			string gearID = DataController.GearID[this.GearSelected, 0];

			// Upgrading also equips the item. The local level count then rises by one.
			DataController.UpgradeItem(gearID);
			DataController.EquipItem(gearID);
			DataController.GearUnlocked[ this.GearSelected ] ++;
			DataController.GearEquipped = this.GearSelected;

			UpdateStarCounters();
			DataController.SaveData();
			UpdateEquippedGearIcon();
			
			// The new level is posted to the server after the local save.
			DataController.PostGearUnlock(this.GearSelected, DataController.GearUnlocked[this.GearSelected]);
			
			RefreshGearOptions();
			
			this.StarShop_Gear_BTN_BuyGear.gameObject.SetActive(false);
			this.StarShop_Gear_OBJ_BuyBackground.SetActive(false);
			this.StarShop_Gear_TXT_Equip.text = "EQUIPPED";
			this.StarShop_Gear_CURRENT_Border.color = new Color(0.0f, 1.0f, 0.0f);
			
			GameObject.Find("Audio").transform.FindChild("Purchase_ching").GetComponent<AudioSource>().Play();
		}
		else
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "Sorry, you do not have enough Stars.");
		}
	}

	//=====

	private void OpenStarShopCostumes()
	{
		this.costumeModel.SetActive(true);

		// These calls give no timing value, unlike the gear screen's 0.3.
		MenuController.Queue(this.StarShop_InitialScreen, MenuController.WINDOW_TYPE_CENTER_SHRINK);
		MenuController.Queue(this.StarShop_CostumeScreen, MenuController.WINDOW_TYPE_CENTER_EXPAND);

		UpdateStarCounters();
	}

	//=====

	private void CloseStarShopCostumes()
	{
		// The preview model is hidden again when leaving the costume screen.
		this.costumeModel.SetActive(false);

		MenuController.Queue(this.StarShop_CostumeScreen, MenuController.WINDOW_TYPE_CENTER_SHRINK);
		MenuController.Queue(this.StarShop_InitialScreen, MenuController.WINDOW_TYPE_CENTER_EXPAND);
	}

	//=====

	private void SelectCostume(int gender, int costume)
	{
		// Updates only the shop preview and CostumeSelected. The map player is changed only by
		// EquipCostume.
		RunzeeCostume tempCostume = null;
		
		if (gender == DataController.Gender_MALE)
		{
			// The preview shows only the chosen gender's model.
			this.StarShop_CostumePlayer.transform.GetChild(0).gameObject.SetActive(true);
			this.StarShop_CostumePlayer.transform.GetChild(1).gameObject.SetActive(false);
			
			// The body mesh sits on the first child of the gender model.
			GameObject previewCostumePlayerBody = this.StarShop_CostumePlayer.transform.GetChild(0).transform.GetChild(0).gameObject;
			SkinnedMeshRenderer previewCostumePlayerMesh = previewCostumePlayerBody.GetComponent<SkinnedMeshRenderer>();
			
			tempCostume = DataController.CostumeMaleData[costume];
			this.StarShop_Costume_Name.text = tempCostume.getName();
			
			// Shared meshes come from DataController's CostumeMesh list by model ID, and unique
			// ones from Resources. For male costumes the path points at a SkinnedMeshRenderer. For
			// female costumes it points at a GameObject whose first child holds the renderer.
			if (!tempCostume.isModelUnique())
				previewCostumePlayerMesh.sharedMesh = DataController.getThis().CostumeMesh[tempCostume.getModelID()].sharedMesh;
			else
				previewCostumePlayerMesh.sharedMesh = Resources.Load <SkinnedMeshRenderer>(tempCostume.getModelPath()).sharedMesh;
			
			// This is the shared material, so setting its texture changes every renderer that uses
			// the same material.
			Material tempPreviewCostumePlayerMat = previewCostumePlayerMesh.sharedMaterial;
			Texture2D tempPreviewCostumePlayerTex = Resources.Load(tempCostume.getTexturePath(), typeof(Texture2D)) as Texture2D;
			// A missing texture is only logged. The mesh has already been swapped, and the old
			// texture stays.
			if (tempPreviewCostumePlayerTex == null)
			{
				Debug.Log("ERROR: Loaded costume texture is null!");
			}
			else
			{
				tempPreviewCostumePlayerMat.mainTexture = tempPreviewCostumePlayerTex;
				previewCostumePlayerMesh.sharedMaterial = tempPreviewCostumePlayerMat;
			}
		}
		else
		{
			this.StarShop_CostumePlayer.transform.GetChild(0).gameObject.SetActive(false);
			this.StarShop_CostumePlayer.transform.GetChild(1).gameObject.SetActive(true);
			
			GameObject previewCostumePlayerBody = this.StarShop_CostumePlayer.transform.GetChild(1).transform.GetChild(0).gameObject;
			SkinnedMeshRenderer previewCostumePlayerMesh = previewCostumePlayerBody.GetComponent<SkinnedMeshRenderer>();
			
			tempCostume = DataController.CostumeFemaleData[costume];
			
			if (!tempCostume.isModelUnique())
				previewCostumePlayerMesh.sharedMesh = DataController.getThis().CostumeMesh[tempCostume.getModelID()].sharedMesh;
			else
				previewCostumePlayerMesh.sharedMesh = ((GameObject) Resources.Load(tempCostume.getModelPath())).transform.GetChild(0).gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;
			
			Material tempPreviewCostumePlayerMat = previewCostumePlayerMesh.sharedMaterial;
			Texture2D tempPreviewCostumePlayerTex = Resources.Load(tempCostume.getTexturePath(), typeof(Texture2D)) as Texture2D;
			if (tempPreviewCostumePlayerTex == null)
			{
				Debug.Log("ERROR: Loaded costume texture is null!");
			}
			else
			{
				tempPreviewCostumePlayerMat.mainTexture = tempPreviewCostumePlayerTex;
				previewCostumePlayerMesh.sharedMaterial = tempPreviewCostumePlayerMat;
			}
		}
		
		// The name is written here for both genders, after the branch has chosen the costume.
		this.StarShop_Costume_Name.text = tempCostume.getName();
		// The buy button label shows the costume's star cost from DataController.
		this.StarShop_Costume_BTN_BuyCostume.transform.GetChild(0).GetComponent<Text>().text = DataController.GetCostOfItem(tempCostume.getVirtualGood().ItemId).ToString();
		
		DataController.CostumeSelected = tempCostume;
		
		// A positive store balance counts as owned. Owned costumes show the equip button instead
		// of buy; it is disabled and reads "[EQUIPPED]" when this costume is the equipped one.
		if (StoreInventory.GetItemBalance(DataController.CostumeSelected.getVirtualGood().ItemId) > 0)
		{
			this.StarShop_Costume_BTN_BuyCostume.gameObject.SetActive(false);
			
			if (DataController.EquippedSoomlaGood(RunzeeStoreAssets.CATEGORY_COSTUMES) == DataController.CostumeSelected.getVirtualGood())
			{
				this.StarShop_Costume_BTN_EquipCostume.gameObject.SetActive(true);
				
				this.StarShop_Costume_BTN_EquipCostume.transform.GetChild(0).gameObject.GetComponent<Text>().text = "[EQUIPPED]";
				this.StarShop_Costume_BTN_EquipCostume.interactable = false;
			}
			else
			{
				this.StarShop_Costume_BTN_EquipCostume.gameObject.SetActive(true);
				
				this.StarShop_Costume_BTN_EquipCostume.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Change Costume";
				this.StarShop_Costume_BTN_EquipCostume.interactable = true;
			}
		}
		else
		{
			this.StarShop_Costume_BTN_EquipCostume.gameObject.SetActive(false);
			
			this.StarShop_Costume_BTN_BuyCostume.gameObject.SetActive(true);
		}
	}

	//=====

	private void BuyCostume()
	{
		// Buying requires the saved stars to be at least the costume's cost. Otherwise a
		// notification explains the shortfall.
		if (DataController.GetSavedStars() >=  DataController.GetCostOfItem(DataController.CostumeSelected.getVirtualGood().ItemId))
		{
			// The store purchase, the store equip and the server unlock post happen first.
			// EquipCostume then applies the costume to the map player and saves.
			DataController.BuyItem(DataController.CostumeSelected.getVirtualGood().ItemId);
			DataController.EquipItem(DataController.CostumeSelected.getVirtualGood().ItemId);
			DataController.PostUnlockCostume(DataController.CostumeSelected.getServerID());
			
			this.StarShop_Costume_BTN_BuyCostume.gameObject.SetActive(false);
			
			UpdateStarCounters();
			
			EquipCostume();
			
			this.soundPlayer.sfx_Starshop_Buy.Play();
		}
		else
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "You do not have enough Stars to purchase this Costume.");
		}
	}
	
	//=====

	public void EquipCostume(RunzeeCostume newCostume)
	{
		// Public entry used by ChangeGender. It stores the costume as the selection and runs the
		// private equip.
		DataController.CostumeSelected = newCostume;
		EquipCostume();
	}

	//=====

	private void EquipCostume()
	{
		// Needs a non-null CostumeSelected. It records the equip in DataController and then
		// dresses the map player.
		DataController.EquipCostume(DataController.CostumeSelected);
		
		this.StarShop_Costume_BTN_BuyCostume.gameObject.SetActive(false);
		
		this.StarShop_Costume_BTN_EquipCostume.transform.GetChild(0).gameObject.GetComponent<Text>().text = "[EQUIPPED]";
		this.StarShop_Costume_BTN_EquipCostume.interactable = false;
		
		if (DataController.CostumeSelected.getGender () == DataController.Gender_MALE)
		{
			// Equipping a costume of the other gender switches the player to that gender first,
			// without re-equipping.
			if (DataController.Gender != DataController.Gender_MALE)
				ChangeGender (false);

			// The stored per-gender index is updated, so later gender switches restore this
			// costume.
			DataController.CostumeBoy = DataController.CostumeSelected.getIndex ();
					
			// The same mesh and texture loading as in SelectCostume, applied to the map player's
			// model instead of the preview.
			GameObject playerBody = this.player.transform.GetChild (0).transform.GetChild (0).gameObject;
			SkinnedMeshRenderer playerMesh = playerBody.GetComponent <SkinnedMeshRenderer> ();
					
			if (!DataController.CostumeSelected.isModelUnique ())
				playerMesh.sharedMesh = DataController.getThis ().CostumeMesh [DataController.CostumeSelected.getModelID ()].sharedMesh;
			else
				playerMesh.sharedMesh = Resources.Load <SkinnedMeshRenderer> (DataController.CostumeSelected.getModelPath ()).sharedMesh;
					
			Material tempPlayerMat = playerMesh.sharedMaterial;
			Texture2D tempPlayerTex = Resources.Load (DataController.CostumeSelected.getTexturePath (), typeof(Texture2D)) as Texture2D;
					
			if (tempPlayerTex == null)
			{
				Debug.Log ("ERROR: Loaded costume texture is null!");
			}
			else
			{
				tempPlayerMat.mainTexture = tempPlayerTex;
				playerMesh.sharedMaterial = tempPlayerMat;
			}
		}
		else
		{
			if (DataController.Gender != DataController.Gender_FEMALE)
				ChangeGender (false);

			DataController.CostumeGirl = DataController.CostumeSelected.getIndex ();
					
			GameObject playerBody = this.player.transform.GetChild(1).transform.GetChild(0).gameObject;
			SkinnedMeshRenderer playerMesh = playerBody.GetComponent<SkinnedMeshRenderer>();
					
			if (!DataController.CostumeSelected.isModelUnique())
				playerMesh.sharedMesh = DataController.getThis().CostumeMesh[DataController.CostumeSelected.getModelID()].sharedMesh;
			else
				playerMesh.sharedMesh = ((GameObject) Resources.Load(DataController.CostumeSelected.getModelPath())).transform.GetChild(0).gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;

			Material tempPlayerMat = playerMesh.sharedMaterial;
			Texture2D tempPlayerTex = Resources.Load(DataController.CostumeSelected.getTexturePath(), typeof(Texture2D)) as Texture2D;

			if (tempPlayerTex == null)
			{
					Debug.Log ("Loaded texture is null");
			}
			else
			{
				tempPlayerMat.mainTexture = tempPlayerTex;
				playerMesh.sharedMaterial = tempPlayerMat;
			}
		}

		// All costume and gender changes are saved together after the model is updated.
		DataController.SaveData();
	}

	//=====
	
	public void RefreshPlayerCostume()
	{
		// Finds which entry of the current gender's list matches the costume equipped in the
		// store, then selects and equips it.
		int costumeCount = 0;
		
		VirtualGood equippedGood = DataController.EquippedSoomlaGood(RunzeeStoreAssets.CATEGORY_COSTUMES);
		int equippedGender = DataController.Gender;
		
		if (DataController.Gender == DataController.Gender_MALE)
		{
			costumeCount = DataController.CostumeMaleData.Length;
			
			for (int i = 0; i < costumeCount; ++i)
			{
				// Setting i to costumeCount ends the loop at the first match. For example, a match
				// at index 2 stores CostumeBoy = 2.
				if (DataController.CostumeMaleData[i].getVirtualGood() == equippedGood)
				{
					this.SelectCostume(DataController.Gender_MALE, i);
					DataController.CostumeBoy = i;
					
					i = costumeCount;
				}
			}
		}
		else
		{
			costumeCount = DataController.CostumeFemaleData.Length;
			
			for (int i = 0; i < costumeCount; ++i)
			{
				if (DataController.CostumeFemaleData[i].getVirtualGood() == equippedGood)
				{
					this.SelectCostume(DataController.Gender_FEMALE, i);
					DataController.CostumeGirl = i;
					
					i = costumeCount;
				}
			}
		}
		
		// If the store has no equipped costume, or nothing has been selected yet, the stored index
		// for the current gender is used instead.
		if (equippedGood == null)
			SelectCostume(DataController.Gender, DataController.Gender == DataController.Gender_MALE ? DataController.CostumeBoy : DataController.CostumeGirl);
		else if (DataController.CostumeSelected == null)
			SelectCostume(DataController.Gender, DataController.Gender == DataController.Gender_MALE ? DataController.CostumeBoy : DataController.CostumeGirl);
		
		// Whatever is selected by now is applied to the map player.
		EquipCostume();
	}

	//=====

	private void ForceCostumeRefreshBothGenders()
	{
		// The current selection and gender are saved, so the refresh can return to them.
		RunzeeCostume oldCostume = DataController.CostumeSelected;
		int oldGender = DataController.Gender;

		//=== REFRESH MALE

		DataController.Gender = DataController.Gender_MALE;
		SelectCostume(DataController.Gender_MALE, DataController.CostumeBoy);
		EquipCostume();

		//=== REFRESH FEMALE

		DataController.Gender = DataController.Gender_FEMALE;
		SelectCostume(DataController.Gender_FEMALE, DataController.CostumeGirl);
		EquipCostume();

		//=== RESTORE PREVIOUS SELECTION

		DataController.Gender = oldGender;
		DataController.CostumeSelected = oldCostume;
		// Ends by selecting and equipping the current gender's stored costume again, so the active
		// model and CostumeSelected match what the player had before.
		SelectCostume(DataController.Gender, DataController.Gender == DataController.Gender_MALE ? DataController.CostumeBoy : DataController.CostumeGirl);
		EquipCostume();
	}

	//=====

	//=====

	private void OpenStarShopBuyMore()
	{
		// Real-money purchases are blocked in beta builds with a notification.
		if (!DataController.BETA)
		{
			// Once the unlock-all item has a balance, its button reads "Purchased" and can't be
			// pressed.
			if (StoreInventory.GetItemBalance(RunzeeStoreAssets.UNLOCK_ALL_STAGES.ItemId) > 0)
			{
				this.StarShop_StarPurchase_BTN_BuyUnlockAllStages.transform.GetChild(0).GetComponent<Text>().text = "Purchased";
				this.StarShop_StarPurchase_BTN_BuyUnlockAllStages.interactable = false;
			}
			else
			{
				this.StarShop_StarPurchase_BTN_BuyUnlockAllStages.transform.GetChild(0).GetComponent<Text>().text = "$0.99 USD";
				this.StarShop_StarPurchase_BTN_BuyUnlockAllStages.interactable = true;
			}

			// Records which shop screen was showing, so closing the purchase window returns there.
			// The three checks are separate ifs.
			if (StarShop_InitialScreen.activeInHierarchy)
			{
				StarShop_LastScreenBeforePurchase = StarShop_InitialScreen;
				MenuController.Queue(this.StarShop_InitialScreen, MenuController.WINDOW_TYPE_CENTER_SHRINK);
				MenuController.Queue(this.StarShop_StarPurchase, MenuController.WINDOW_TYPE_CENTER_EXPAND);
			}
			
			if (StarShop_GearScreen.activeInHierarchy)
			{
				StarShop_LastScreenBeforePurchase = StarShop_GearScreen;
				MenuController.Queue(this.StarShop_GearScreen, MenuController.WINDOW_TYPE_CENTER_SHRINK);
				MenuController.Queue(this.StarShop_StarPurchase, MenuController.WINDOW_TYPE_CENTER_EXPAND);
			}
			
			if (StarShop_CostumeScreen.activeInHierarchy)
			{
				StarShop_LastScreenBeforePurchase = StarShop_CostumeScreen;
				MenuController.Queue(this.StarShop_CostumeScreen, MenuController.WINDOW_TYPE_CENTER_SHRINK);
				MenuController.Queue(this.StarShop_StarPurchase, MenuController.WINDOW_TYPE_CENTER_EXPAND);
			}
		}
		else
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "In-App Purchases cannot be done in a Beta version of Runzee.");
		}
	}

	//=====

	private void CloseStarShopBuyMore()
	{
		// Expands StarShop_LastScreenBeforePurchase, which starts as the Inspector value and is
		// set by each OpenStarShopBuyMore.
		MenuController.Queue(this.StarShop_StarPurchase, MenuController.WINDOW_TYPE_CENTER_SHRINK);
		MenuController.Queue(this.StarShop_LastScreenBeforePurchase, MenuController.WINDOW_TYPE_CENTER_EXPAND);		// OPENS LAST SCREEN (OR SOME SUB-TYPE OF THE SCREEN)
	}

	//=====

	private void StarShop_RestorePurchases()
	{
		// Asks the Soomla store to refresh the inventory from the billing service.
		SoomlaStore.RefreshInventory();
	}

	//=====

	private void StarShop_Purchase_UnlockAllStages()
	{
		// Only starts the store purchase. This method does not update counters or buttons itself.
		StoreInventory.BuyItem(RunzeeStoreAssets.UNLOCK_ALL_STAGES.ItemId);
	}

	//=====

	private void StarShop_Purchase_BuyStars50()
	{
		StoreInventory.BuyItem(RunzeeStoreAssets.BUY_STAR_PACK_50.ItemId);
	}

	//=====

	private void StarShop_Purchase_BuyStars350()
	{
		StoreInventory.BuyItem(RunzeeStoreAssets.BUY_STAR_PACK_350.ItemId);
	}

	//=====

	private void StarShop_Purchase_BuyStars900()
	{
		StoreInventory.BuyItem(RunzeeStoreAssets.BUY_STAR_PACK_900.ItemId);
	}
	
	//=====

	private void WipeLeaderboard()
	{
		// Keeps the stage at 1 or above before anything reads it.
		if (this.leaderboard_view_stage < 1)
			this.leaderboard_view_stage = 1;

		// Clears all 100 rows. The list is hidden behind the "Refreshing" text until new data is
		// filled in.
		for (int i = 0; i < 100; ++i)
		{
			this.Leaderboard_list_Score[i].text = "";
			this.Leaderboard_list_PlayerName[i].text = "";
		}
		
		this.Leaderboard_Lists.SetActive(false);
		this.Leaderboard_List_Loader.text = "Refreshing ...";
		this.Leaderboard_List_Loader.gameObject.SetActive(true);
	}
	
	//=====

	private void OpenLeaderboard()
	{
		this.WipeLeaderboard();
		
		// Logged-out players get the account login/signup window, tagged as coming from the
		// leaderboard.
		if (DataController.IsLoggedIn())
		{
			player.SetActive(false);
			allObjects.SetActive(false);

			MenuController.Queue(this.Leaderboard_Main, MenuController.WINDOW_TYPE_CENTER_EXPAND);

			// Every opening resets the view to stage 1 with the daily list. The previous arrow is
			// hidden because stage 1 is the lowest.
			this.leaderboard_view_stage = 1;
			this.Leaderboard_stageText.text = DataController.StageLabels[this.leaderboard_view_stage];
			this.Leaderboard_btn_prevStage.gameObject.SetActive(false);
			this.Leaderboard_btn_nextStage.gameObject.SetActive(true);
			this.leaderboard_view_type = DataController.LEADERBOARD_DAILY;
			DataController.GetLeaderboard(leaderboard_view_stage, leaderboard_view_type);

			// The button for the active period is made non-interactable, so it works as the
			// selected tab.
			this.Leaderboard_btn_Daily.interactable = false;
			this.Leaderboard_btn_Weekly.interactable = true;
			this.Leaderboard_btn_Monthly.interactable = true;
		}
		else
		{
			OpenZalverenLoginSignup(DataController.LOGIN_TO_LEADERBOARD);
		}
	}
	
	//=====
	
	private void CloseLeaderboard()
	{
		player.SetActive(true);
		allObjects.SetActive(true);
		
		MenuController.Queue(this.Leaderboard_Main, MenuController.WINDOW_TYPE_CENTER_SHRINK);
	}

	//=====
	
	private void LeaderboardPreviousStage()
	{
		// Moves down one stage, never below 1. The previous arrow disappears on reaching 1, and
		// the next arrow is shown again.
		if (this.leaderboard_view_stage > 1)
		{
			this.WipeLeaderboard();
			
			this.leaderboard_view_stage --;
			
			if (this.leaderboard_view_stage == 1)
				this.Leaderboard_btn_prevStage.gameObject.SetActive(false);
			
			this.Leaderboard_btn_nextStage.gameObject.SetActive(true);
			
			this.Leaderboard_stageText.text = DataController.StageLabels[this.leaderboard_view_stage];
			
			DataController.GetLeaderboard(this.leaderboard_view_stage, this.leaderboard_view_type);
			
			// verticalNormalizedPosition 1 scrolls the list back to the top for the new data.
			this.Leaderboard_scrollrect.verticalNormalizedPosition = 1.0f;
		}
	}

	//=====
	
	private void LeaderboardNextStage()
	{
		// Moves up one stage, never above 4. The next arrow disappears on reaching 4.
		if (this.leaderboard_view_stage < 4)
		{
			this.WipeLeaderboard();
			
			this.leaderboard_view_stage ++;
			
			if (this.leaderboard_view_stage == 4)
				this.Leaderboard_btn_nextStage.gameObject.SetActive(false);
			
			this.Leaderboard_btn_prevStage.gameObject.SetActive(true);
			
			this.Leaderboard_stageText.text = DataController.StageLabels[this.leaderboard_view_stage];
			
			DataController.GetLeaderboard(this.leaderboard_view_stage, this.leaderboard_view_type);
			
			this.Leaderboard_scrollrect.verticalNormalizedPosition = 1.0f;
		}
	}

	//=====
	
	private void LeaderboardDaily()
	{
		// Re-fetches only when the period actually changes. Pressing the active period does
		// nothing.
		if (this.leaderboard_view_type != DataController.LEADERBOARD_DAILY)
		{
			this.WipeLeaderboard();
			
			this.leaderboard_view_type = DataController.LEADERBOARD_DAILY;
			
			this.Leaderboard_btn_Daily.interactable = false;
			this.Leaderboard_btn_Weekly.interactable = true;
			this.Leaderboard_btn_Monthly.interactable = true;
			
			DataController.GetLeaderboard(this.leaderboard_view_stage, this.leaderboard_view_type);
			
			this.Leaderboard_scrollrect.verticalNormalizedPosition = 1.0f;
		}
	}
	
	//=====
	
	private void LeaderboardWeekly()
	{
		if (this.leaderboard_view_type != DataController.LEADERBOARD_WEEKLY)
		{
			this.WipeLeaderboard();
			
			this.leaderboard_view_type = DataController.LEADERBOARD_WEEKLY;
			
			this.Leaderboard_btn_Daily.interactable = true;
			this.Leaderboard_btn_Weekly.interactable = false;
			this.Leaderboard_btn_Monthly.interactable = true;
			
			DataController.GetLeaderboard(this.leaderboard_view_stage, this.leaderboard_view_type);
			
			this.Leaderboard_scrollrect.verticalNormalizedPosition = 1.0f;
		}
	}
	
	//=====
	
	private void LeaderboardMonthly()
	{
		if (this.leaderboard_view_type != DataController.LEADERBOARD_MONTHLY)
		{
			this.WipeLeaderboard();
			
			this.leaderboard_view_type = DataController.LEADERBOARD_MONTHLY;
			
			this.Leaderboard_btn_Daily.interactable = true;
			this.Leaderboard_btn_Weekly.interactable = true;
			this.Leaderboard_btn_Monthly.interactable = false;
			
			DataController.GetLeaderboard(this.leaderboard_view_stage, this.leaderboard_view_type);
			
			this.Leaderboard_scrollrect.verticalNormalizedPosition = 1.0f;
		}
	}

	//=====
	
	private void OpenZalverenLoginSignup(int loginType)
	{
		// Records where the login request came from, such as the intro or the leaderboard, in
		// DataController.accountLoginType. The choice screen then opens with the login and signup
		// forms hidden.
		DataController.accountLoginType = loginType;
		this.ZalverenAccountMain.SetActive(true);
		this.ZalverenAccountLoginSignupChoice.SetActive(true);

		MenuController.Queue(this.ZalverenAccountMain, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.4f);

		this.ZalverenAccountLogin.SetActive(false);
		this.ZalverenAccountSignup.SetActive(false);
	}

	//=====
	
	private void CloseZalverenLoginSignup()
	{
		// Cancelling resets the request origin to 0 before closing every account panel.
		DataController.accountLoginType = 0;
		this.ZalverenAccountLoginSignupChoice.SetActive(false);
		this.ZalverenAccountLogin.SetActive(false);
		this.ZalverenAccountSignup.SetActive(false);

		MenuController.Queue(this.ZalverenAccountMain, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.2f);
	}

	//=====

	private void OpenZalverenLogin()
	{
		// The main menu's Login button reaches this directly, so the outer account container is
		// activated first.
		this.ZalverenAccountMain.SetActive(true);
		
		MenuController.Queue(this.ZalverenAccountLoginSignupChoice, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.2f);
		MenuController.Queue(this.ZalverenAccountLogin, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.2f);
	}

	//=====

	private void CloseZalverenLogin()
	{
		MenuController.Queue(this.ZalverenAccountLogin, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.2f);
		MenuController.Queue(this.ZalverenAccountLoginSignupChoice, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.2f);
	}

	//=====

	private void OpenZalverenSignup()
	{
		// Calls DataController.ZalverenTokenObtainer before the signup form is shown.
		DataController.ZalverenTokenObtainer();
		
		MenuController.Queue(this.ZalverenAccountLoginSignupChoice, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.2f);
		MenuController.Queue(this.ZalverenAccountSignup, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.2f);
	}

	//=====

	private void CloseZalverenSignup()
	{
		MenuController.Queue(this.ZalverenAccountSignup, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.2f);
		MenuController.Queue(this.ZalverenAccountLoginSignupChoice, MenuController.WINDOW_TYPE_CENTER_EXPAND, 0.2f);
	}

	//=====
	
	private void AttemptZalverenLogin()
	{
		// The username comes from the display Text. The password comes from the parent
		// InputField's text, because a password field's display Text holds masked characters.
		DataController.ZalverenLogin(this.ZalverenAccountLogin_TextUsername.text, this.ZalverenAccountLogin_TextPassword.transform.parent.GetComponent<InputField>().text);
	}

	//=====

	private void AttemptZalverenSignup()
	{
		// The checks run in order: username, password, email, confirmation, then matching emails.
		// The first failure shows a notification and stops.
		if (this.ZalverenAccountSignup_textUsername.text == string.Empty)
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "Please type in a Username.");
			return;
		}
		
		if (this.ZalverenAccountSignup_textPassword.text == string.Empty)
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "Please type in a Password.");
			return;
		}
		
		if (this.ZalverenAccountSignup_textEmail.text == string.Empty)
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "Please type in an Email address.");
			return;
		}
		
		if (this.ZalverenAccountSignup_textConfirmEmail.text == string.Empty)
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "Please confirm your Email address.");
			return;
		}
		
		// The emails are compared exactly, so differing letter case counts as a mismatch.
		if (!this.ZalverenAccountSignup_textEmail.text.Equals(this.ZalverenAccountSignup_textConfirmEmail.text))
		{
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "The email addresses do not match.");
			return;
		}
		
		// As with login, the password is read from the InputField rather than its masked display
		// text.
		DataController.SignupForZalveren(this.ZalverenAccountSignup_textUsername.text, this.ZalverenAccountSignup_textPassword.transform.parent.GetComponent<InputField>().text, this.ZalverenAccountSignup_textEmail.text);
	}

	//=====

	private void OpenWWW_TOS()
	{
		// Opens the terms page in the system browser.
		Application.OpenURL("https://www.zalveren.example/terms/");
	}

	//=====

	private void OpenWWW_PP()
	{
		// Opens the privacy policy page in the system browser.
		Application.OpenURL("https://www.zalveren.example/privacy/");
	}
	
	//=====

	private void AttemptZalverenAccountLogoff()
	{
		// The code 1002 asks the player to confirm. The actual logoff happens in
		// ZalverenAccountLogoff.
		RZ_Notification.Add(DataController.NOTIFY_YESNO_LOGOUT, "Local data will be removed and restored next time you login. Are you sure you want to log out? ");
	}

	//=====
	
	public void ZalverenAccountLogoff()
	{
		// The access token and local save data are removed first. The UI then returns to a
		// logged-out state.
		DataController.DeleteAccessToken();
		DataController.DeleteLocalData();
		
		this.btn_Login.gameObject.SetActive(true);
		this.btn_Logoff.gameObject.SetActive(false);

		// No gear is selected or equipped after logoff, and the icon and star counters are
		// redrawn.
		this.GearSelected = -1;
		DataController.GearEquipped = -1;
		UpdateEquippedGearIcon();
		UpdateStarCounters();
		
		DataController.StagesUnlocked = 1;
		// The old stage's content is hidden before CurrentLevel is reset to 1. After the reset,
		// this index would point at stage 1 instead.
		StageContent[DataController.CurrentLevel == 0 ? 0 : DataController.CurrentLevel - 1].SetActive(false);
		DataController.CurrentLevel = 1;
		DataController.SaveData();
		
		// The player goes back to the first marker, facing the camera as in Start.
		this.player.transform.position = this.levelMarker[DataController.CurrentLevel == 0 ? 0 : DataController.CurrentLevel - 1].transform.position;
		this.player.transform.rotation = Quaternion.Euler(-30, 180, 0);
		
		UpdateStageAccess();
		// Stage 1's content and light are switched on directly.
		StageContent[0].SetActive(true);
		stageLights[0].gameObject.SetActive(true);

		// Removes the stored gear entry from Soomla's key-value storage.
		KeyValueStorage.DeleteKeyValue("store_key_gear");

		// A top-of-screen notification confirms the logout.
		RZ_Notification.Add(DataController.NOTIFY_TEXT_TOP, "You have logged out of your account");
	}
	
	//=====

	private void Move(int direction)
	{
		// Requests are ignored while a move is already under way.
		if (!isMoving)
		{
			StopIdling();
			
			// For example, the UP arrow passes -1, so vertical becomes 1. On level 2 that goes up
			// to stage index 2 and starts BeginLightFade(1, 2).
			this.vertical = -direction;
			
			// CurrentLevel is 1-based, and each move targets levelMarker, StageContent and
			// stageLights at index CurrentLevel-1 plus or minus one.
			switch (DataController.CurrentLevel)
			{
				case 1:
					// Level 1 can only go up. Level 5, handled below, can only go down. Move
					// itself doesn't check StagesUnlocked; it relies on DetermineArrows hiding the
					// arrows for locked stages.
					if (this.vertical > 0)
					{
						isMoving = true;
						directionMoving = DIRECTION_UP;
						// The player turns to face up the map when moving up, and back toward the
						// camera when moving down.
						player.transform.rotation = Quaternion.Euler(20, 0, 0);
						this.playButton.gameObject.SetActive(false);
						
						// The destination stage's content is switched on before the move, so it is
						// visible during travel.
						StageContent[1].gameObject.SetActive(true);
						BeginLightFade(0, 1);
					}
					break;
				case 2:
					if (this.vertical < 0)
					{
						isMoving = true;
						directionMoving = DIRECTION_DOWN;
						player.transform.rotation = Quaternion.Euler(-30, 180, 0);
						this.playButton.gameObject.SetActive(false);
						
						StageContent[0].gameObject.SetActive(true);
						BeginLightFade(1, 0);
					}
					else
					{
						isMoving = true;
						directionMoving = DIRECTION_UP;
						player.transform.rotation = Quaternion.Euler(20, 0, 0);
						this.playButton.gameObject.SetActive(false);
						
						StageContent[2].gameObject.SetActive(true);
						BeginLightFade(1, 2);
					}
					break;
				case 3:
					if (this.vertical < 0)
					{
						isMoving = true;
						directionMoving = DIRECTION_DOWN;
						player.transform.rotation = Quaternion.Euler(-30, 180, 0);
						this.playButton.gameObject.SetActive(false);
						
						StageContent[1].gameObject.SetActive(true);
						BeginLightFade(2, 1);
					}
					else
					{
						isMoving = true;
						directionMoving = DIRECTION_UP;
						player.transform.rotation = Quaternion.Euler(20, 0, 0);
						this.playButton.gameObject.SetActive(false);
						
						StageContent[3].gameObject.SetActive(true);
						BeginLightFade(2, 3);
					}
					break;
				case 4:
					if (this.vertical < 0)
					{
						isMoving = true;
						directionMoving = DIRECTION_DOWN;
						player.transform.rotation = Quaternion.Euler(-30, 180, 0);
						this.playButton.gameObject.SetActive(false);
						
						StageContent[2].gameObject.SetActive(true);
						BeginLightFade(3, 2);
					}
					else
					{
						isMoving = true;
						directionMoving = DIRECTION_UP;
						player.transform.rotation = Quaternion.Euler(20, 0, 0);
						this.playButton.gameObject.SetActive(false);
						
						StageContent[4].gameObject.SetActive(true);
						BeginLightFade(3, 4);
					}
					break;
				case 5:
					if (this.vertical < 0)
					{
						isMoving = true;
						directionMoving = DIRECTION_DOWN;
						player.transform.rotation = Quaternion.Euler(-30, 180, 0);
						this.playButton.gameObject.SetActive(false);
						
						StageContent[3].gameObject.SetActive(true);
						BeginLightFade(4, 3);
					}
					break;
			}
			
			// The stage-ready indicator is hidden once a move has started.
			if (isMoving)
				this.StageReady.gameObject.SetActive(false);
		}
	}
	
	//=====
	
	private void BeginLightFade(int stageStart, int stageNext)
	{
		// Sets the shared statics for the move and light fade. Both arguments are 0-based stage
		// indices into levelMarker and stageLights.
		moveLightFadePhase = 0;
		
		startMovePos = this.player.transform.position;
		nextMovePos = levelMarker[stageNext].transform.position;

		startLight = stageLights[stageStart];
		nextLight = stageLights[stageNext];

		sceneLightStartColor = startLight.color;
		// The fade colour starts equal to the starting light's colour.
		sceneLightFadeColor = startLight.color;

		// The starting light is on and the destination light off at the start of the move.
		startLight.gameObject.SetActive(true);
		nextLight.gameObject.SetActive(false);
	}

	//=====

	public void DetermineArrows()
	{
		// On level n, the up arrow shows only if StagesUnlocked > n. There is no down arrow on
		// level 1 and no up arrow on level 5. For any other CurrentLevel the arrows are left as
		// they were.
		switch (DataController.CurrentLevel)
		{
			case 1:
				this.Move_UP.gameObject.SetActive(DataController.StagesUnlocked > 1);
				this.Move_DOWN.gameObject.SetActive(false);
				break;
			case 2:
				this.Move_UP.gameObject.SetActive(DataController.StagesUnlocked > 2);
				this.Move_DOWN.gameObject.SetActive(true);
				break;
			case 3:
				this.Move_UP.gameObject.SetActive(DataController.StagesUnlocked > 3);
				this.Move_DOWN.gameObject.SetActive(true);
				break;
			case 4:
				this.Move_UP.gameObject.SetActive(DataController.StagesUnlocked > 4);
				this.Move_DOWN.gameObject.SetActive(true);
				break;
			case 5:
				this.Move_UP.gameObject.SetActive(false);
				this.Move_DOWN.gameObject.SetActive(true);
				break;
		}
	}
	
	//=====

	private void Update()
	{
		// The back key is handled every frame, whether or not the menu is open.
		CheckBackKeyInput();

		if (this.IntroGuide.activeInHierarchy)
			IntroGuideAnimate();
		
		// Map input, the FPS counter, arrow animation and idle animations are paused while the
		// menu is open.
		if (!menuIsActive)
		{
			InputUpdate();
			
			if (DataController.FPS_Counter)
			{
				// The FPS text updates at most every 0.7 seconds. It shows 1 / deltaTime of that
				// one frame, not an average.
				if (Time.time - this.fps_update > 0.7f)
				{
					this.fps_counter.text = "FPS: " + ((int)(1.0f / Time.deltaTime)).ToString();
					this.fps_update = Time.time;
				}
			}
			
			if (!isMoving)
			{
				AttemptSwipeStage();
				
				// StageLabels is indexed by CurrentLevel itself, which is 1-based, while markers
				// use CurrentLevel - 1. Level 0 uses entry 0.
				this.levelText.text = DataController.StageLabels[DataController.CurrentLevel == 0 ? 0 : DataController.CurrentLevel];

				float sin = Mathf.Sin(Time.time * 3);
				
				Vector3 posArrowUP = this.movUP_pos;
				// The up and down arrows bob 20 units in opposite directions.
				posArrowUP.y += sin * 20.0f;
				this.Move_UP.gameObject.transform.position = posArrowUP;
				
				Vector3 posArrowDOWN = this.movDOWN_pos;
				posArrowDOWN.y -= sin * 20.0f;
				this.Move_DOWN.gameObject.transform.position = posArrowDOWN;
				
				Vector3 arrowScale = this.Move_UP.gameObject.transform.localScale;
				// The scale follows sin + 0.8, clamped to the range 0.7 to 1.0. For example, sin
				// 0.5 gives 1.3, clamped to 1.0, and sin -0.5 gives 0.3, clamped to 0.7.
				sin += 0.8f;
				if (sin < 0.7f)
					sin = 0.7f;
				if (sin > 1.0f)
					sin = 1.0f;
				arrowScale.x = sin;
				arrowScale.y = sin;
				this.Move_UP.gameObject.transform.localScale = arrowScale;
				this.Move_DOWN.gameObject.transform.localScale = arrowScale;
				
				// The play button is re-shown every frame while not moving. Move hides it, and it
				// reappears once isMoving is false again.
				this.playButton.gameObject.SetActive(true);
			}
			else
			{
				this.levelText.text = string.Empty;
			}
			
			AttemptIdleAnimation ();
		}
		
		// The star background scrolls every frame, even with the menu open.
		ScrollStars ();
		
		if (menuIsScrolling)
		{
			if (menuIsActive)
			{
				if (Time.time - this.Handler_menu_timeStart < this.Handler_menu_timeLength)
				{
					Vector3 posMenu = this.Handler_menu_startPosition;
					
					// Opening: the offset shrinks linearly from (ScreenWidth / 1.5, ScreenHeight)
					// to zero while the scale grows from 0 to 1. For example, with width 1080 and
					// timeLength 0.5, at 0.25 seconds the x offset is 720 - 1440 * 0.25 = 360.
					posMenu.x -= DataController.ScreenWidth / 1.5f - (DataController.ScreenWidth / 1.5f) / this.Handler_menu_timeLength * (Time.time - this.Handler_menu_timeStart);
					posMenu.y += DataController.ScreenHeight - DataController.ScreenHeight / this.Handler_menu_timeLength * (Time.time - this.Handler_menu_timeStart);
					
					Vector3 scaleMenu = this.Handler_menu_startScale;
					float newScale = (1.0f / this.Handler_menu_timeLength) * (Time.time - this.Handler_menu_timeStart);
					scaleMenu.x = newScale;
					scaleMenu.y = newScale;
					
					this.Menu.transform.position = posMenu;
					this.Menu.transform.localScale = scaleMenu;
				}
				else
				{
					menuIsScrolling = false;
					
					// At the end of the opening, the menu snaps to its laid-out position and the
					// gender controls appear.
					this.Menu.transform.position = this.Handler_menu_startPosition;
	
					this.GenderBender.SetActive(true);
					this.btn_genderMale.gameObject.SetActive(DataController.Gender == DataController.Gender_MALE);
					this.btn_genderFemale.gameObject.SetActive(DataController.Gender == DataController.Gender_FEMALE);
				}
			}
			else
			{
				if (Time.time - this.Handler_menu_timeStart < this.Handler_menu_timeLength)
				{
					Vector3 posMenu = this.Handler_menu_startPosition;
					
					// Closing: the offset grows from zero to (ScreenWidth / 1.5, ScreenHeight)
					// while the scale shrinks from 1 to 0.
					posMenu.x -= DataController.ScreenWidth / 1.5f / this.Handler_menu_timeLength * (Time.time - this.Handler_menu_timeStart);
					posMenu.y += DataController.ScreenHeight / this.Handler_menu_timeLength * (Time.time - this.Handler_menu_timeStart);
					
					Vector3 scaleMenu = this.Handler_menu_startScale;
					float newScale = 1.0f - (1.0f / this.Handler_menu_timeLength) * (Time.time - this.Handler_menu_timeStart);
					scaleMenu.x = newScale;
					scaleMenu.y = newScale;
					
					this.Menu.transform.position = posMenu;
					this.Menu.transform.localScale = scaleMenu;
				}
				else
				{
					menuIsScrolling = false;
					
					this.Menu.transform.position = this.Handler_menu_startPosition;
					// The menu object is hidden and the menu button returns only after the closing
					// animation has run its full length.
					this.Menu.SetActive(false);
					this.btn_Menu.gameObject.SetActive(true);
					this.menuIsActive = false;

					this.Menu_BlackFade.SetActive(false);
				}
			}
		}
	}

	//=====

	private void AttemptSwipeStage()
	{
		// Any touch that moves at least 17 pixels vertically in one frame counts as a swipe.
		// Swipes are ignored while the intro is showing.
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.touches[i];
			Vector2 pos = touch.position;
			if (touch.phase == TouchPhase.Moved)
			{
				float deltaY = touch.deltaPosition.y;
				if (Mathf.Abs(deltaY) >= 17.0f && !this.IntroGuide.activeInHierarchy)
				{
					// A downward finger movement goes to the lower stage and an upward one to the
					// higher stage. Each works only if the matching arrow is active, so locked
					// stages can't be reached by swiping.
					if (deltaY < 0.0f)
					{
						if (this.Move_DOWN.IsActive())
							Move(DIRECTION_DOWN);
					}
					else if (deltaY > 0.0f)
					{
						if (this.Move_UP.IsActive())
							Move(DIRECTION_UP);
					}
				}
			}
		}
	}

	//=====

	private void GenerateStarBackground()
	{
		// Gives each star image one of three layers by i % 3. Layer 0 starts at Rect(0, 0, 0.5,
		// 1), layer 1 at (0.07, 0.03, 1, 2) and layer 2 at (0.14, 0.06, 1.5, 3). Larger layers
		// show more of the texture.
		if (this.background_Stars != null)
		{
			int arrayLength = this.background_Stars.Length;
			this.bg_Stars_Offset = new Rect[arrayLength];
			
			for (int i = 0; i < arrayLength; ++i)
			{
				int starType = (i % 3);
				this.bg_Stars_Offset[i] = new Rect( 0.07f * starType, 0.03f * starType, (float) (starType + 1) * 0.5f, (float) (starType + 1) * 1.0f );
			}
		}
	}

	//=====

	private void ScrollStars()
	{
		// Relies on bg_Stars_Offset having been built by GenerateStarBackground in Start, with the
		// same length.
		if (this.background_Stars != null)
		{
			int arrayLength = this.background_Stars.Length;
			
			for (int i = 0; i < arrayLength; ++i)
			{
				int starType = (i % 3);
				
				// The x speed is 0.1 * (2 * layer + 1) per second and the y speed uses 0.07.
				// Layers 0 and 2 move toward -x and +y, and layer 1 toward +x and -y. For example,
				// layer 1 moves at +0.3 per second on x and -0.21 on y.
				float newX = this.bg_Stars_Offset[i].x + (0.1f * Time.deltaTime * (starType * 2 + 1) * ((starType % 2 == 0) ? -1 : 1));
				float newY = this.bg_Stars_Offset[i].y + (0.07f * Time.deltaTime * (starType * 2 + 1) * ((starType % 2 == 1) ? -1 : 1));

				// Offsets past 1 or -1 are wrapped back by 1, keeping them within -1 to 1, so the
				// scroll repeats.
				this.bg_Stars_Offset[i].x = (newX > 1.0f) ? newX - 1.0f : (newX < -1.0f ) ? newX + 1.0f : newX;
				this.bg_Stars_Offset[i].y = (newY > 1.0f) ? newY - 1.0f : (newY < -1.0f ) ? newY + 1.0f : newY;
				
				// The updated rectangle is written back to the image, which scrolls its texture.
				this.background_Stars[i].uvRect = this.bg_Stars_Offset[i];
			}
		}
	}

	//=====

	private void InputUpdate()
	{
		this.horizontal = 0;
		this.vertical = 0;

		// Starts from the raw keyboard or controller axes. A finished touch swipe then overrides
		// one axis.
		this.horizontal = (int) Input.GetAxisRaw("Horizontal");
		this.vertical = (int) Input.GetAxisRaw("Vertical");

		// Touch Input
		if (Input.touchCount > 0)
		{
			Touch myTouch = Input.touches[0];
			
			// Only the first touch is tracked. Its start point is recorded when it begins and
			// compared when it ends.
			if (myTouch.phase == TouchPhase.Began)
				this.touchOrigin = myTouch.position;
			else if (myTouch.phase == TouchPhase.Ended && this.touchOrigin.x >= 0)
			{
				Vector2 touchEnd = myTouch.position;
				
				float x = touchEnd.x - this.touchOrigin.x;
				float y = touchEnd.y - this.touchOrigin.y;
				// Marks the swipe as used, so a stray Ended phase without a new Began adds
				// nothing.
				this.touchOrigin.x = -1;
				
				// The longer axis of the swipe decides. For example, a drag of (30, -80) sets
				// vertical to -1.
				if (Mathf.Abs(x) > Mathf.Abs(y))
					this.horizontal = x > 0 ? 1 : -1;
				else
					this.vertical = y > 0 ? 1 : -1;  
			}
		}
    }

	//=====

	private void CheckBackKeyInput()
	{
		// Escape is the Android back button. It is ignored while a notification is showing.
		if (Input.GetKeyDown (KeyCode.Escape) && !RZ_Notification.isDisplayingMessage())
		{
			// Checks run from the innermost panels outward, so one press closes only the top
			// layer.
			if (this.Menu_OPTIONS_GAMEPLAY.activeInHierarchy)
				CloseOptionsGameplay();
			
			else if (this.Menu_OPTIONS_GRAPHICS.activeInHierarchy)
				CloseOptionsGraphics();
			
			else if (this.Menu_OPTIONS_SOUND.activeInHierarchy)
				CloseOptionsSound();
			
			else if (this.Menu_OPTIONS.activeInHierarchy)
				CloseOptions();
			
			else if (this.Menu_CREDITS.activeInHierarchy)
				CloseCredits();
			
			else if (this.Menu_STATS.activeInHierarchy)
				CloseMenuStats();

			else if (this.StarShop_GearScreen.activeInHierarchy)
				CloseStarShopGear();
			
			else if (this.StarShop_CostumeScreen.activeInHierarchy)
				CloseStarShopCostumes();
			
			else if (this.StarShop_StarPurchase.activeInHierarchy)
				CloseStarShopBuyMore();
			
			else if (this.StarShop_InitialScreen.activeInHierarchy)
				CloseMenuStarShop();

			else if (this.Leaderboard_Main.activeInHierarchy)
				CloseLeaderboard();
			
			else if (this.ZalverenAccountSignup.activeInHierarchy)
				CloseZalverenSignup();
			
			else if (this.ZalverenAccountLogin.activeInHierarchy)
				CloseZalverenLogin();
			
			else if (this.ZalverenAccountLoginSignupChoice.activeInHierarchy)
				CloseZalverenLoginSignup();
			
			else if (this.Menu_MAIN.activeInHierarchy)
				ToggleMenu();
			
			else
			{
				// During the intro, back with nothing else open does nothing. Otherwise it asks
				// whether to exit the game.
				if (this.IntroGuide.activeInHierarchy)
					return;

				RZ_Notification.Add(DataController.NOTIFY_YESNO_EXITAPP, "Are you sure you want to exit Runzee?");
			}
		}
	}

	//=====

	private void AttemptIdleAnimation()
	{
		// After 15 seconds without moving, the next idle animation starts. Once it has run its
		// clip length, StopIdling clears it and the 15 second wait begins again.
		float idleTime = Time.time - this.idleStartTime;
		float idleTimeMax = 15.0f;
		
		if (!this.isIdle)
		{
			if (idleTime > idleTimeMax)
			{
				curAnimation = this.nextAnimation;
				
				// Sets the Animator bool named after the animation. The index advances for next
				// time, so the three play in turn.
				this.playerAnim.SetBool(this.animationNames[curAnimation], true);
				
				this.isIdle = true;
				this.idleStartTime = Time.time;
				
				this.nextAnimation = (this.nextAnimation + 1) % this.animationNames.Length;
			}
		}
		else
		{
			// A clip length of 0 from a missing match ends the animation on the next frame.
			if (idleTime >= this.animationLength[curAnimation])
			{
				StopIdling();
			}
		}
	}

	//=====

	private void StopIdling()
	{
		// Clears every idle bool, not only the current one, and restarts the idle timer. Move
		// calls this, so any move cancels an idle animation.
		for (int i = 0; i < this.animationNames.Length; ++i)
		{
			this.playerAnim.SetBool(this.animationNames[i], false);
		}
		
		this.isIdle = false;
		this.idleStartTime = Time.time;
	}

	//=====

	private void GetAnimationLengths()
	{
		// Reads all clips from the player Animator's runtime controller.
		AnimationClip[] allClips = this.playerAnim.GetComponent<Animator>().runtimeAnimatorController.animationClips;
		
		// Sized by the number of clips, but only the first animationNames.Length slots are filled.
		// The controller needs at least three clips.
		this.animationLength = new float[allClips.Length];
		
		for (int i = 0; i < this.animationNames.Length; ++i)
		{
			for (int j = 0; j < allClips.Length; ++j)
			{
				// The first clip whose name contains the animation name wins. For example, a clip
				// named "Idle_Wave" would supply the length for "Wave".
				if (allClips[j].name.Contains(this.animationNames[i]))
				{
					this.animationLength[i] = allClips[j].length;
					// Setting j to the clip count ends the inner search after the first match.
					j = allClips.Length;
				}
			}
		}
	}
}
