/*
 * Runs one gameplay scene. Start wires the UI buttons, resets the static run counters, applies
 * per-level lighting and physics, and then either pauses for a control-scheme choice or lets the
 * run begin. Each frame, Update reads keyboard and touch input, drains the battery, scrolls the
 * field by speed, steers the lateral curve and drives the HUD fades and timers; while
 * DataController.isPaused is set it does only continue-offer and end-screen work instead.
 * TogglePause alone flips that flag, the time scale and the music, so menus, continue offers and
 * the end of a run all pass through it. Other classes reach this instance through
 * DataController.torvonoEngine and share state through the public statics.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

/// <summary>
/// Most run state is held in static fields, which outlive a scene load, so Start explicitly resets
/// the ones a fresh run depends on (score, collectibles, timers, continue cost, smack flags).
/// </summary>
public class TorvonoEngine : MonoBehaviour
{
    //CONSTANTS/STATIC VALUES     ___________________________________________________________________________________________________________                   
    public const float maxSpeed = -14f;
    /// <summary>
    /// Seconds of gameTime that each multiplier step lasts in Update; it is also the full value of
    /// MultiplierTimeBar.
    /// </summary>
    public const float delayTimePowerup = 15f;
    public const float delayTimeMultiplier = 5f;
    /// <summary>
    /// Extra seconds of battery per level of the battery gear: at level 2 the full charge is 60 +
    /// 10 × 2 = 80 seconds. Start, both continue paths and the gauge in Update all use this same
    /// formula.
    /// </summary>
    public const float delayTimeBattery = 10f;
    //CONSTANTS/STATIC VALUES     ___________________________________________________________________________________________________________                   
    public Camera camera;
    public Text fps_counter;
    public GameObject player;
    public Animator anim;
    /// <summary>
    /// Update adds speed.z × deltaTime to FieldRenderer.scroll and advances gameTime in proportion
    /// to it, so a zero z component freezes both the scroll and gameTime.
    /// </summary>
    public static Vector3 speed = new Vector3(0, 0, -10);
    /// <summary>
    /// A speed-weighted clock. It advances by deltaTime × speed.z / -14, so it gains exactly one
    /// unit per second at maxSpeed, half that at -7, and nothing while paused because deltaTime is
    /// zero when timeScale is 0.
    /// </summary>
    public static float gameTime = 0.0f;
    public static float unscaledGameTime = 0.0f;
    /// <summary>
    /// Unscaled seconds spent unpaused in the main game. EndTheStage adds it to the stage-time stat
    /// after truncating it to whole seconds.
    /// </summary>
    public static float playTime = 0.0f;
    public static float multiplierTime = 0.0f; //For displaying multiplier bar
    /// <summary>
    /// Lateral offsets at the start and end of the current curve segment. Update interpolates
    /// linearly between them to produce xOffset.
    /// </summary>
    public static float curveValStart = 0.0f;
    public static float curveValEnd = 0.0f;
    /// <summary>
    /// Start point and duration of the current curve segment, both measured in gameTime rather than
    /// real seconds.
    /// </summary>
    public static float curveStartTime = 0.0f;
    public static float curveLengthTime = 0.0f;
    /// <summary>
    /// Update adds scaled deltaTime to collectedTime and clears collectedCount once more than 0.6 s
    /// have accumulated.
    /// </summary>
    public static float collectedTime = 0.0f;
    public static float collectedCount = 0.0f;

    /// <summary>
    /// While playerAlive is false, Update waits until Time.time is at least 1.7 s past deathTime,
    /// then destroys the player and ends the run as a pitfall.
    /// </summary>
    public static bool playerAlive;
    public static float deathTime;

    /// <summary>
    /// Update clears pooDrag and stops the gas effect once Time.time is more than 5 s past
    /// pooSmackTime.
    /// </summary>
    public static bool pooDrag;
    public static float pooSmackTime;

    /// <summary>
    /// Working copy that is pushed into Physics.gravity. The jet shoes zero its y component;
    /// gravity_orig holds the value that a touch release restores.
    /// </summary>
    public static Vector3 gravity;
    public static Vector3 gravity_orig;

    /// <summary>
    /// Start resets these six counters to zero. The end screens read score and the three
    /// collectible counts.
    /// </summary>
    public static int score;
    public static int previousScore;
    public static int bestScore;
    public static int collectedGreenies;
    public static int collectedStars;
    public static int collectedMysteries;
    /// <summary>
    /// hasSmacked and smackTime drive the recovery sequence in Update: the animation resets after
    /// 0.5 s, movement returns at 1.5 s, speed ramps back until 5 s, then the flag clears.
    /// </summary>
    public static bool hasSmacked;
    public static bool canMove;
    public static float smackTime;
    public static float lastTime;
    public static float startTime;
    public static float timeGenPowerup; //delay between powerup generations
    public static float timeGenMultiplier;
    public static float timeGenBattery;

    /// <summary>
    /// Stars needed to buy a continue. It starts at 1, rises by one per star continue up to a cap
    /// of 5, and goes back to 1 after a watched ad.
    /// </summary>
    public static int Cost_ToContinue;
    public static bool TutorialMode = false;
    public static bool tutorialShowJump = false;
    public static float tutorialJumpTime = 0;

    //SWIPE/TOUCH CONTROLS OPTIONS    ___________________________________________________________________________________________________________                   
    public static bool swipeLockHorizontal = false;
    public static bool swipeLockVertical = false;
    //SWIPE/TOUCH CONTROLS OPTIONS    ___________________________________________________________________________________________________________                   
    public static PlayerController playerControl;
    public static PowerupGenerator powerupGenerator;
    static GameObject particleBlastOBJ;


    public RawImage[] background_Stars;
    /// <summary>
    /// One UV rect per entry of background_Stars, built by GenerateStarBackground and advanced each
    /// frame by ScrollStars. The two arrays must stay the same length.
    /// </summary>
    private Rect[] bg_Stars_Offset;


    public static int groundRows = 20;

    /// <summary>
    /// Raw axis values for the current frame. TorvonoInputUpdate overwrites both from the input
    /// axes each unpaused frame and sets horizontal back to 0 at the end of every call.
    /// </summary>
    public static int horizontal;
    public static int vertical;
    /// <summary>
    /// Makes keyboard lane changes edge-triggered: it is cleared after one change and set again
    /// only in a frame where the horizontal axis reads 0, so holding a key moves just one lane.
    /// </summary>
    public static bool buttonInputOK;

    //TOUCH CONTROLS //SWIPE
    public static float timeLastSwipe;
    public static Vector2[] touchInputTable;
    public static int ti_TableIndex;
    public static int ti_TableSpan;
    public static VelocityTracker velocTrack;

    /// <summary>
    /// Lateral offset of the track, interpolated in Update between values in the range -60 to 60.
    /// It stays 0 on level 0 and on the first sub-level.
    /// </summary>
    public static float xOffset = 0.0f;
    public static float xOffsetRange = 40.0f;
    public static float zShift = 0.0f;
    public static float zMaxDist = 60.0f;

    public static bool test = false;
    public static int testPattern = 6;

    public AudioSource[] Music;
    public ParticleSystem particles_Blizzard;


    public Camera cam_Main;
    public Light light_Main;
    public Light light_Obstacles;
    public Light light_Sceneblocks;

    public GameObject LoadingScreen;
    public Text LoadingTip;
    
    public GameObject TUTORIAL;
    public GameObject Gameplay;
    public GameObject PauseScreen;
    public GameObject Menu_MAIN;
    public Button btn_Menu;
    public Button btn_Resume;
    public Button btn_Options;
    public Button btn_ExitToMap;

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

    public Text ScoreText;
    public Text MultiplierText;
    public Image BatteryIcon;
    public Slider BatteryLevel;
    public Image BatteryFill;
    public Image BatteryFillGlow;
    public Slider SubStageProgress;
    public Slider MultiplierTimeBar;
    public Image ZalverenStarIcon;
    public RawImage Batteryflash;
    public Text StageLabel;
    public Text StageNumber;

    public GameObject ChooseControls;
    public Button ChooseControls_btn_Standard;
    public Button ChooseControls_btn_Expert;
    public Button ChooseControls_btn_Choose;
    public Text ChooseControls_txt_Description;

    public GameObject ContinueWithStar;
    public Button ContinueWithStar_btn_UseStar;
    public Text ContinueWithStar_txt_Cost;
    public Image ContinueWithStar_img_Clock;
    /// <summary>
    /// Taken from Time.unscaledTime because the game is paused (timeScale 0) while the offer shows.
    /// The offer's clock empties 5 seconds after this moment.
    /// </summary>
    public float ContinueWithStar_startTime;

    public GameObject ContinueWithAd;
    public Button ContinueWithAd_btn_WatchAd;


    public GameObject EndStage;
    /// <summary>
    /// Unscaled time at which EndTheStage ran. The paused branch of Update shows the Next button
    /// 2.5 s after it.
    /// </summary>
    static float timeEndedStage;
    public GameObject End_First_Stats;
    public Text EndText;
    public Text EndScore;

    public GameObject EndPreviousScoreObject;
    public Text EndPreviousScoreText;
    public GameObject EndBestScoreObject;
    public Text EndBestScoreText;

    public Button btn_EndFirstNext;

    public GameObject EndFinal;
    public Button EndRetry;
    public Button EndBackToMap;
    public Text EndFinal_txt_Greenies;
    public Text EndFinal_txt_Stars;
    public Text EndFinal_txt_Mysteries;

    //TIMED GEAR __________________________________
    public Image GearIcon;
    public Sprite[] GearSprites;
    //______________________________________________



    //TUTORIAL

    public GameObject TUT_Finger;
    public GameObject TUT_Base;
    public Button TUT_ButtonOKAY;
    public Text TUT_Button_text;

    public GameObject[] TUT_Text;

    public GameObject Tutorial_Arrow_Horizontal;
    public GameObject Tutorial_Arrow_Vertical;

    public GameObject ControlButtons;
    public Button btn_ControlLEFT;
    public Button btn_ControlRIGHT;
    public Button btn_ControlJUMP;

    public Text[] MysteryLaneText;
    public Text txt_touchOrigin;
    public Text txt_touchPosition;
    public GameObject TileLocText;


    GameObject[] list;

    /// <summary>
    /// A negative x means no touch is being tracked. A touch release only restores gravity and the
    /// jet state when x is 0 or greater, and then writes -1 back.
    /// </summary>
    private Vector2 touchOrigin = -Vector2.one;

    SoundPlayer soundplayer;



    /// <summary>
    /// Pauses the run when the application is suspended, unless it is already paused. Nothing here
    /// unpauses it on resume, so the player returns to the pause screen.
    /// </summary>
    void OnApplicationPause(bool isSuspended)
    {
        if (isSuspended == true)
        {
            if (!DataController.isPaused)
            {
                this.TogglePause();
            }
        }
    }
    /// <summary>
    /// Registers this instance so that other code, and the multiplier logic in Update, can reach it
    /// through DataController.torvonoEngine.
    /// </summary>
    void OnEnable()
    {
        DataController.torvonoEngine = this;
    }

    /////////////////////////////////////////// START /////////////////////////////////////////////

    void Start()
    {
            DataController.ScreenWidth = Screen.width;
        DataController.ScreenHeight = Screen.height;

        // Clocks are reset first, because the stage text, lastTime and the battery drain all
        // measure elapsed time against them.
        startTime = Time.time;
        gameTime = 0.0f;
        unscaledGameTime = 0.0f;
        playTime = 0.0f;

            // Finds these objects by name, so a scene without "Audio", "Generators" or
            // "ParticleBlast" fails here before any listener is wired.
            soundplayer = GameObject.Find("Audio").GetComponent<SoundPlayer>();
            powerupGenerator = GameObject.Find("Generators").GetComponent<PowerupGenerator>();
            particleBlastOBJ = GameObject.Find("ParticleBlast");

        LoadingScreen.SetActive(false);

        // Menu and Resume both call TogglePause, so the same button pair works whichever state the
        // game is in.
        btn_Menu.onClick.AddListener(TogglePause);
        btn_Resume.onClick.AddListener(TogglePause);
        btn_ExitToMap.onClick.AddListener(StopRunning);

        ContinueWithStar_btn_UseStar.onClick.AddListener(UseStarToContinue);
        ContinueWithAd_btn_WatchAd.onClick.AddListener(WatchAdToContinue);

        btn_EndFirstNext.onClick.AddListener(EndStage_NextScreen);
        EndRetry.onClick.AddListener(Restart);
        EndBackToMap.onClick.AddListener(ReturnToMap);

        MultiplierText.text = string.Empty;
        // The multiplier starts at 1, and Update only runs its countdown while it is above 1.
        DataController.Multiplier = 1;
        MultiplierTimeBar.gameObject.SetActive(false);
        MultiplierTimeBar.value = 0f;

        // Music holds one track per level index. The same index is used to pause, resume and stop
        // the track later.
        if (DataController.MusicOn)
        {
            Music[DataController.CurrentLevel].Play();
        }
        
        xOffset = 0.0f;
        // The run starts at full speed; a smack later drops speed and Update ramps it back.
        TorvonoEngine.speed.z = TorvonoEngine.maxSpeed;
        DataController.isMainGame = true;


        //INIT PLAYER BUT DON'T TURN ON YET
        //--------------------------------------------------------------
        player = GameObject.Find("Player");
        // Keeps the player reference found by name. The static playerControl is assigned further
        // down from the same object.
        player.GetComponent<PlayerController>().RefreshScene();
        //--------------------------------------------------------------


        BatteryLevel.value = 100.0f;
        // BatteryLevel shows a percentage, while BatteryCharge is seconds of play. The base charge
        // is 60 s, or 60 + 10 × gear level with the battery gear (level 3 gives 90).
        DataController.BatteryCharge = 60.0f;
        if (DataController.GearEquipped == DataController.GEAR_BATTERY) { DataController.BatteryCharge = 60.0f + (delayTimeBattery * DataController.GearUnlocked[DataController.GEAR_BATTERY]); }


        // The stage title fades first. After it finishes, Update shows the vertical tutorial arrow
        // and then the horizontal one, in that order.
        DataController.displayStageText = true;
        DataController.displayVerticalArrow = true;
        DataController.stageTextStart = Time.time;
        DataController.CurrentSubLevel = 1;

        // Pattern count and captured trails start from zero for the new run.
        DataController.PatternCount = 0;
        DataController.capturedTrails = 0;

        DataController.Server_Sync_Inventory();

        // Per-level look. Level 2 prefers scene set 1, level 4 switches on fog and the blizzard
        // particles and leaves sceneIndexPreferred untouched, and every other level uses scene set
        // 0.
        switch (DataController.CurrentLevel)
        {
            case 2:
                FieldRenderer.sceneIndexPreferred = 1;

                //Halloween Lighting!!!!!!!!!!!!!

                bool isHalloween = false;
                // Reads the local device clock, so the seasonal lighting follows the player's date
                // settings.
                if (DateTime.Now.Month == 10)
                {
                    isHalloween = true;
                }
                else if (DateTime.Now.Month == 11 && DateTime.Now.Day <= 15)
                {
                    isHalloween = true;
                }

                if (isHalloween)
                {
                    cam_Main.backgroundColor = DataController.HexToColor("381C4A05");
                    light_Main.color = DataController.HexToColor("0800FFFF");
                    light_Main.intensity = 1.45f;
                    light_Obstacles.color = DataController.HexToColor("3500DFFF");
                    light_Obstacles.intensity = 6.15f;
                    light_Sceneblocks.color = DataController.HexToColor("1300FFFF");
                    light_Sceneblocks.intensity = 6.56f;

                    // The costume light is switched on only for equipped costume ids containing
                    // "halloween". The switch below then colours it for the two known ids and
                    // hides it for any other id.
                    Light playerCostLight = player.GetComponent<PlayerController>().light_Costume;
                    string idCostumeEquipped = DataController.CostumeSelected.getVirtualGood().ItemId;
                    if (idCostumeEquipped.Contains("halloween"))
                    {
                        playerCostLight.gameObject.SetActive(true);
                    }
                    switch (idCostumeEquipped)
                    {
                        case "id_costume_male_halloween_pumpkinhead":
                        {
                            playerCostLight.color = DataController.HexToColor("FFA300FF");
                            break;
                        }
                        case "id_costume_female_halloween_witch":
                        {
                            playerCostLight.color = DataController.HexToColor("00D70AFF");
                            break;
                        }
                        default:
                            playerCostLight.gameObject.SetActive(false);
                            break;  
                    }
                }


                

                break;

            case 4:
                //SNOW/BLIZZARD LIGHTING!!!!!!!!!!!!!

                RenderSettings.ambientSkyColor = DataController.HexToColor("B1E8FBFF");
                RenderSettings.ambientEquatorColor = Color.white;
                RenderSettings.ambientGroundColor = Color.white;
                RenderSettings.ambientIntensity = 1.0f;

                RenderSettings.fog = true;
                RenderSettings.fogColor = DataController.HexToColor("B0EAF9FF");
                RenderSettings.fogMode = FogMode.Linear;
                RenderSettings.fogStartDistance = 4.5f;
                RenderSettings.fogEndDistance = 40f;

                particles_Blizzard.gameObject.SetActive(true);

                break;

            default:
                FieldRenderer.sceneIndexPreferred = 0;
                break;

        }



        // A pause can be left over from a previous scene. Toggling here leaves the run unpaused,
        // with timeScale 1 and the music resumed.
        if (DataController.isPaused == true)
        {
            this.TogglePause();
        }

        PauseScreen.SetActive(false);
        EndStage.SetActive(false);
        Gameplay.SetActive(true);
        // lastTime anchors the first battery-drain step in Update.
        lastTime = Time.time;

        TorvonoEngine.score = 0;
        TorvonoEngine.previousScore = 0;
        TorvonoEngine.bestScore = 0;
        TorvonoEngine.collectedGreenies = 0;
        TorvonoEngine.collectedStars = 0;
        TorvonoEngine.collectedMysteries = 0;



        //SET STATS
        StatTracker.setAttemptedRunsOnStage(DataController.CurrentLevel, StatTracker.getAttemptedRunsOnStage(DataController.CurrentLevel)+1);

        TorvonoEngine.Cost_ToContinue = 1;
        // Clears any smack left from a previous run so the player can steer at once.
        TorvonoEngine.hasSmacked = false;
        TorvonoEngine.canMove = true;
        TorvonoEngine.playerControl = player.GetComponent<PlayerController>();

        // Child 0 is the male model and child 1 the female. Gender is then used directly as a
        // child index to fetch the Animator, so its values must match that ordering.
        player.transform.GetChild(0).gameObject.SetActive(DataController.Gender == DataController.Gender_MALE);
        player.transform.GetChild(1).gameObject.SetActive(DataController.Gender == DataController.Gender_FEMALE);
        anim = player.transform.GetChild(DataController.Gender).GetComponent<Animator>();

        

        // The jump power and gravity set here are overwritten below: the code at the end of Start
        // settles gravity at -84 with a jump power of 4600, and that later value becomes
        // gravity_orig.
        playerControl.jumpPower = 1800.0f;
        gravity = new Vector3(0, -24, 0);
        Physics.gravity = gravity;
        Time.timeScale = 1.0f;
        gravity.y = -424.0f;
        Physics.gravity = gravity;
        playerControl.setJumpPower(4600);

        gravity_orig = gravity;

        // The curve and ground generator are reset before the first frame builds the field from
        // them.
        BezierCurve.Reset();
        GroundGenerator.Init();
        // The glow image is the fill's first child; Update colours it together with the fill.
        BatteryFillGlow = BatteryFill.transform.GetChild(0).GetComponent<Image>();

        Gameplay.SetActive(true);
        StageLabel.gameObject.SetActive(true);
        StageNumber.gameObject.SetActive(true);

        InitOptionText();

        //SYNC GEAR ICON
        if (DataController.GearEquipped >= 0)
        {
            int upLevel = DataController.GetUpgradeLevelOfItem(DataController.GearEquipped);
            GearIcon.sprite = GearSprites[DataController.GearEquipped + Mathf.Max(0, upLevel - 1) * DataController.GearMaxLevel.Length];
        }
        else
        {
            // With no gear equipped, the icon is hidden by making it transparent rather than
            // deactivating it.
            GearIcon.color = Color.clear;
        }



        btn_Options.onClick.AddListener(OpenOptions);
        btn_OptBack.onClick.AddListener(CloseOptions);

        btn_OptGame.onClick.AddListener(OpenOptionsGameplay);
        btn_gameVibrate.onClick.AddListener(ToggleOptionVibrate);
        btn_gameControl.onClick.AddListener(ToggleOptionControl);
        btn_gameBack.onClick.AddListener(CloseOptionsGameplay);

        btn_OptAudio.onClick.AddListener(OpenOptionsSound);
        btn_soundMusic.onClick.AddListener(ToggleOptionMusic);
        btn_soundSFX.onClick.AddListener(ToggleOptionSFX);
        btn_soundBack.onClick.AddListener(CloseOptionsSound);

        btn_OptGraphics.onClick.AddListener(OpenOptionsGraphics);
        btn_gfxFPSCounter.onClick.AddListener(ToggleOptionFPS);
        btn_gfxSetFPS.onClick.AddListener(ToggleOptionFramerate);
        btn_gfxBack.onClick.AddListener(CloseOptionsGraphics);



        // Must run before the first ScrollStars call in Update, which reads bg_Stars_Offset.
        GenerateStarBackground();

        // Sends a custom analytics event carrying the level index each time a run starts.
        Analytics.CustomEvent("gameOver", new Dictionary<string, object>
        {
            {"PlayLevel", DataController.CurrentLevel }
        });


        //TEST FOR MOBILE OR STANDARD CONTROL SCHEME. UPDATE PLAY FIELD TO MATCH ACTIVE SCHEME

        if (DataController.ControlType == 0)
        {
            TogglePause();
            ChooseControls.SetActive(true);
            ChooseControls_btn_Choose.gameObject.SetActive(false);
            ChooseControls_btn_Standard.interactable = true;
            ChooseControls_btn_Expert.interactable = true;
            ChooseControls_txt_Description.text = DataController.ControlDescription[0];
            ChooseControls_btn_Standard.onClick.AddListener(ChooseControlStandard);
            ChooseControls_btn_Expert.onClick.AddListener(ChooseControlExpert);
            ChooseControls_btn_Choose.onClick.AddListener(ChooseControl);
        }
        else
        {
            // ControlMoveGuide is indexed by type − 1, so type 1 reads entry 0 and type 2 reads
            // entry 1.
            Tutorial_Arrow_Horizontal.transform.GetChild(0).GetComponent<Text>().text = DataController.ControlMoveGuide[DataController.ControlType - 1];
        }


        // Final physics setup: gravity -84 and jump power 4600. gravity_orig is saved from this
        // value so that releasing a touch restores it.
        gravity.y = -84.0f;
        Physics.gravity = gravity;
        player.GetComponent<PlayerController>().setJumpPower(4600.0f);
        gravity_orig = gravity;


        // Reset again so the curve matches the final physics and offsets before the first Update.
        BezierCurve.Reset();
    }

    /// <summary>
    /// Sets the same static that keyboard input writes, but TorvonoInputUpdate overwrites
    /// horizontal from the input axis on every unpaused frame.
    /// </summary>
    void BTN_LEFT()
    {
        TorvonoEngine.horizontal = -1;
    }

    void BTN_RIGHT()
    {
        TorvonoEngine.horizontal = 1;
    }

    /// <summary>
    /// Asks the player controller to jump directly, passing its two flags as false and true.
    /// </summary>
    void BTN_JUMP()
    {
        TorvonoEngine.playerControl.Jump(false, true);
    }

    void Restart()
    {
        // Reloads the gameplay scene. Start then resets the static run state for the new attempt.
        Application.LoadLevel("GameMain");
    }

    void StopRunning()
    {
        // Only asks for confirmation; the notification handler decides what happens on yes.
        RZ_Notification.Add(DataController.NOTIFY_YESNO_STOPRUN, "Are you sure you want to stop your run?");
    }

    /// <summary>
    /// Reached from the end screen while the game is paused. timeScale is set to 1 first; the
    /// TogglePause that follows unpauses, which also restores timeScale 1 and resumes the music
    /// before the track is stopped. The battery is refilled to 60 for the next run.
    /// </summary>
    void ReturnToMap()
    {
        DataController.BatteryCharge = 60;
        Time.timeScale = 1;
        TogglePause();

        // Stops movement and destroys the player before the scene changes, so nothing scrolls or
        // steers during the load.
        StageController.isMoving = false;
        canMove = false;
        Destroy(player);
        Music[DataController.CurrentLevel].Stop();
        LoadingScreen.SetActive(true);

        // Random.value can return 1, so the index is held inside the tips array.
        LoadingTip.text = DataController.GameTips[Mathf.Min((int)(UnityEngine.Random.value * DataController.GameTips.Length), DataController.GameTips.Length - 1)];

        Application.LoadLevel("LevelSelect");
    }

    public void UpdateBestScore()
    {
        EndPreviousScoreText.text = previousScore.ToString();
        // A best score of 0 is shown as dashes rather than as the number.
        EndBestScoreText.text = (bestScore == 0) ? "-----" : bestScore.ToString();
    }

    /// <summary>
    /// Second end screen: the stats panel is replaced by the collectible totals for the run.
    /// </summary>
    public void EndStage_NextScreen()
    {
        End_First_Stats.SetActive(false);
        EndFinal_txt_Greenies.text = collectedGreenies.ToString();
        EndFinal_txt_Stars.text = collectedStars.ToString();
        EndFinal_txt_Mysteries.text = collectedMysteries.ToString();
        EndFinal.SetActive(true);
    }

    /// <summary>
    /// Called from Update when the battery runs out while the game is unpaused, so TogglePause here
    /// pauses it. Jet effects and sounds are stopped and the pause menu is hidden so that only the
    /// continue offer shows.
    /// </summary>
    public void ChanceToUseStar()
    {
        bool isRewardedVideoReady = Advertisement.IsReady("rewardedVideo"); //Check for ads - show decision screen or end the run
        
        TogglePause();
        playerControl.JetFumes.Stop();
        PlayerController.jetPackMode = false;
        soundplayer.sfx_JetBoot.Stop();
        PauseScreen.SetActive(false);

        ContinueWithStar_txt_Cost.text = Cost_ToContinue.ToString();
        ContinueWithStar.SetActive(true);
        ContinueWithStar_img_Clock.fillAmount = 1;
        // The ad panel appears only if a rewarded video is ready at this moment.
        ContinueWithAd.SetActive(isRewardedVideoReady);

        // The star button is usable only when the balance covers the current cost. With 2 stars
        // and a cost of 3, the offer shows but only the ad can be used.
        if (StoreInventory.GetItemBalance("id_currency_star") >= Cost_ToContinue)
        {
            ContinueWithStar_btn_UseStar.interactable = true;

        }
        else
        {
            ContinueWithStar_btn_UseStar.interactable = false;
        }
        
        // Starts the 5-second clock that the paused branch of Update counts down.
        ContinueWithStar_startTime = Time.unscaledTime;
    }

    /// <summary>
    /// Charges the current cost both on the server and in the local store inventory, then raises
    /// the cost for the next continue.
    /// </summary>
    public void UseStarToContinue()
    {
        DataController.Server_Stars_Subtract(Cost_ToContinue);
        StoreInventory.TakeItem("id_currency_star", Cost_ToContinue);
        // The cost grows 1, 2, 3, 4, 5 and then stays at 5.
        if (Cost_ToContinue < 5)
        {
            Cost_ToContinue++;
        }

        ContinueWithStar.SetActive(false);
        // Refills to the full charge for the equipped gear, the same value Start gives, so the
        // gauge reads 100%.
        DataController.BatteryCharge = (DataController.GearEquipped == DataController.GEAR_BATTERY) ?  60.0f + (delayTimeBattery * DataController.GearUnlocked[DataController.GEAR_BATTERY]) : 60.0f;
        soundplayer.sfx_BatteryCharge.Play();
        // Unpauses, then fires a blast from the player's position in its current lane.
        TogglePause();
        StartBlast(player.transform, PlayerController.location);
    }

    /// <summary>
    /// Hides the star offer while the video plays. Because the clock in Update only runs while that
    /// panel is active, the timeout cannot end the run mid-video.
    /// </summary>
    public void WatchAdToContinue()
    {
        ContinueWithStar.SetActive(false);
        Advertisement.Show("rewardedVideo", new ShowOptions
            {
                resultCallback = result =>
                {
                    // A skipped or failed video grants nothing: the offer comes back while its clock runs.
                    if (result != ShowResult.Finished)
                    {
                        ContinueWithStar.SetActive(true);
                        return;
                    }
                    // A finished video refills the battery and resets the star cost to 1, then
                    // unpauses and fires a blast at the player, the same way a star continue does.
                    DataController.BatteryCharge = (DataController.GearEquipped == DataController.GEAR_BATTERY) ? 60.0f + (delayTimeBattery * DataController.GearUnlocked[DataController.GEAR_BATTERY]) : 60.0f;
                    soundplayer.sfx_BatteryCharge.Play();
                    Cost_ToContinue = 1;
                    TogglePause();
                    StartBlast(player.transform, PlayerController.location);
                }
            });
    }


    /// <summary>
    /// Shows the end screens for any end reason. The game is left paused, gameplay UI is hidden,
    /// the score is posted when an access token exists, and stage stats are updated.
    /// </summary>
    public void EndTheStage(int endType)
    {
        // Pauses only if needed, because callers such as the continue timeout unpause first.
        // Toggling unconditionally could leave the end screen running unpaused.
        if (!DataController.isPaused)
        {
            TogglePause();
        }
        playerControl.JetFumes.Stop();
        soundplayer.sfx_JetBoot.Stop();
        Gameplay.SetActive(false);

        TUTORIAL.SetActive(false);
        PauseScreen.SetActive(false);
        ContinueWithStar.SetActive(false);

        EndStage.SetActive(true);

        EndScore.text = TorvonoEngine.score.ToString();

        // Previous and best score fields start as dashes; UpdateBestScore fills them in when it is
        // called.
        EndPreviousScoreText.text = "-----";
        EndBestScoreText.text = "-----";

        if (DataController.GetAccessToken() != null)
        {
            DataController.PostLeaderboard(DataController.CurrentLevel, score);
        }

        End_First_Stats.SetActive(true);
        btn_EndFirstNext.gameObject.SetActive(false);
        // Hides the Next button and records the time, so Update reveals the button 2.5 s later.
        timeEndedStage = Time.unscaledTime;

        // endType selects the message. Only a finish changes progress: it unlocks the next stage
        // when the level just beaten is at or beyond the current unlock count.
        switch (endType)
        {
            case DataController.END_CONDITION_BATTERY:
                EndText.text = "Your phone is out of power!";
                break;

            case DataController.END_CONDITION_FINISH:
                EndText.text = "You made it to the end! Great job!";
                DataController.StageJustBeat = DataController.CurrentLevel;

                if (DataController.StageJustBeat >= DataController.StagesUnlocked)
                {
                    DataController.StagesUnlocked++;
                    // In BETA builds the unlock count is capped at 3.
                    if (DataController.BETA == true && DataController.StagesUnlocked > 3)
                    {
                        DataController.StagesUnlocked = 3;
                    }

                    DataController.SaveData();
                }
                break;

            case DataController.END_CONDITION_STOPRUN:
                EndText.text = "You head back after an adventurous run.";
                break;

            case DataController.END_CONDITION_PITFALL:
                EndText.text = "You fell in a hole and had to call for help..";
                break;
        }
        // The same event name is sent for every end reason, including a finish; only ReasonID
        // tells them apart.
        Analytics.CustomEvent("StageFail", new Dictionary<string, object>
        {
            {"ReasonID", endType }
        });


        //SET STATS
        if (StatTracker.getSubStagesCompleted(DataController.CurrentLevel) < DataController.CurrentSubLevel-1)
        {
            StatTracker.setSubStagesCompleted(DataController.CurrentLevel, DataController.CurrentSubLevel-1);
        }
        // playTime is truncated to whole seconds before it is added, so 12.9 s counts as 12.
        StatTracker.setTimeInStage(DataController.CurrentLevel, StatTracker.getTimeInStage(DataController.CurrentLevel) + (long)playTime);
    }






    /////////////////////////////////////////// UPDATE /////////////////////////////////////////////

    // Update is called once per frame
    void Update()
    {
        //FPS DISPLAY
        if (DataController.FPS_Counter == true)
        {
            // Instant frame rate from the last unscaled frame: a 0.016 s frame shows 62.
            this.fps_counter.text = ("FPS: " + ((int)(1.0f / Time.unscaledDeltaTime)));
        }

        //DISPLAY MULTIPLIER STATUS
        if (DataController.Multiplier > 1)
        {
            // Seconds left on the current multiplier step. At x3, 15 s of gameTime drop it to x2
            // and restart the timer; another 15 s clear it.
            MultiplierTimeBar.value = delayTimePowerup - (gameTime - multiplierTime);

            if ((gameTime - multiplierTime) >= delayTimePowerup)
            {
                DataController.Multiplier -= 1;
                if (DataController.Multiplier > 1)
                {
                    // Goes through the static instance reference, which points at this same object
                    // once OnEnable has run.
                    DataController.torvonoEngine.MultiplierText.text = "x" + DataController.Multiplier;
                    multiplierTime = gameTime;
                    DataController.torvonoEngine.MultiplierTimeBar.gameObject.SetActive(true);
                    DataController.torvonoEngine.MultiplierTimeBar.value = delayTimePowerup;
                }
                else
                {
                    this.MultiplierText.text = string.Empty;
                    this.MultiplierTimeBar.gameObject.SetActive(false);
                }
                
            }
            
        }

        // Checked every frame, paused or not, against Time.time, which does not advance while
        // timeScale is 0.
        if(pooDrag)
        {
            if(Time.time - pooSmackTime > 5.0f)
            {
                pooDrag = false;
                playerControl.PooGas.Stop();
            }
        }


        //INPUT CONTROLS
        TorvonoInputUpdate();

        


        if (!DataController.isPaused)
        {
            if (DataController.isMainGame == true)
            {
                // Counted in unscaled time, but only in unpaused frames, so menu time is excluded.
                playTime += Time.unscaledDeltaTime;


                //TESTING FIRST STAGE POSSIBLE CHANGES BELOW

                if (DataController.displayStageText)
                {
                    // Alpha ramps in, holds, then ramps out. With a fade of 1 s and a delay of 2
                    // s: t = 0.5 gives 0.5, t = 2 gives 1, and t = 3.5 gives 1 − (3.5 − 3) = 0.5.
                    // After t = 4 the text is cleared.
                    float timeDiff = Time.time - DataController.stageTextStart;

                    if (timeDiff <= DataController.stageTextDelay + (DataController.stageTextFadeTime * 2))
                    {
                        StageLabel.text = DataController.StageLabels[DataController.CurrentLevel].ToString();
                        // Level 0 shows no stage number; otherwise the format is level-sublevel,
                        // for example "3-2".
                        StageNumber.text = (DataController.CurrentLevel == 0) ? string.Empty : (DataController.CurrentLevel.ToString() + "-" + DataController.CurrentSubLevel);

                        float newAlpa = 1.0f;
                        if (timeDiff < DataController.stageTextFadeTime)
                        {
                            newAlpa = 1.0f / DataController.stageTextFadeTime * timeDiff;
                        }
                        else if (timeDiff > DataController.stageTextDelay + DataController.stageTextFadeTime)
                        {
                            newAlpa = 1.0f - 1.0f / DataController.stageTextFadeTime * (timeDiff - (DataController.stageTextDelay + DataController.stageTextFadeTime));
                        }

                        Color newColor = StageLabel.color;
                        newColor.a = newAlpa;
                        StageLabel.color = newColor;

                        newColor = StageNumber.color;
                        newColor.a = newAlpa;
                        StageNumber.color = newColor;
                    }
                    else
                    {
                        DataController.displayStageText = false;
                        StageLabel.text = string.Empty;
                        StageNumber.text = string.Empty;
                    }
                }
                else if (DataController.displayVerticalArrow)
                {
                    float timeDiff = gameTime - DataController.tutVerticalStart;
                    
                    if (timeDiff <= DataController.tutVerticalDelay)
                    {
                        Tutorial_Arrow_Vertical.SetActive(true);
                    }
                    else
                    {
                        Tutorial_Arrow_Vertical.SetActive(false);
                        DataController.displayVerticalArrow = false;
                        Tutorial_Arrow_Horizontal.SetActive(true);
                        DataController.displayHorizontalArrow = true;
                        DataController.tutHorizontalStart = gameTime;
                    }
                }
                else if (DataController.displayHorizontalArrow)
                {
                    float timeDiff = gameTime - DataController.tutHorizontalStart;

                    if (timeDiff <= DataController.tutHorizontalDelay) 
                    {
                        Tutorial_Arrow_Horizontal.SetActive(true);
                    }
                    else
                    {
                        Tutorial_Arrow_Horizontal.SetActive(false);
                        DataController.displayHorizontalArrow = false;
                    }
                }
                //TESTING FIRST STAGE POSSIBLE CHANGES ABOVE

                float changeInTime = Time.time - lastTime;

                // Drain scales with the sub-level and is capped at real time. Level 1 at sub-level
                // 1 drains at 0.5× and other levels at 0.7×; level 1 reaches 1× at sub-level 6 and
                // the others at sub-level 4.
                if (DataController.CurrentLevel == 1)
                {
                    changeInTime *= Mathf.Min(0.4f + (DataController.CurrentSubLevel / 10.0f), 1.0f);
                }
                else
                {
                    changeInTime *= Mathf.Min(0.6f + (DataController.CurrentSubLevel / 10.0f), 1.0f);
                }

                DataController.BatteryCharge -= changeInTime;
                // Jet-pack mode drains a second equal amount, so flying uses the battery twice as
                // fast.
                if (PlayerController.jetPackMode == true)
                {
                    DataController.BatteryCharge -= changeInTime;
                }

                if (TorvonoEngine.speed.z != 0)
                {
                    // The factor is 1 divided by -14, so at maxSpeed gameTime gains one unit per
                    // second.
                    gameTime += Time.deltaTime * (-0.071428575f * TorvonoEngine.speed.z);
                    FieldRenderer.scroll += TorvonoEngine.speed.z * Time.deltaTime;
                }
                unscaledGameTime += Time.unscaledDeltaTime;

                float tempBat;
                // Converts seconds of charge into a percentage of the full charge for the equipped
                // gear. With battery gear level 2 (full 80 s), 40 s reads as 50%, which is yellow.
                if (DataController.GearEquipped == DataController.GEAR_BATTERY)
                {
                    tempBat = (100.0f / (60.0f + (delayTimeBattery * DataController.GearUnlocked[DataController.GEAR_BATTERY])) * DataController.BatteryCharge);
                }
                else
                {
                    tempBat = (100.0f / 60.0f) * DataController.BatteryCharge;
                }
                
                BatteryLevel.value = tempBat;
                if (tempBat >= 60.0f)
                {
                    BatteryFill.color = Color.green;
                    BatteryFillGlow.color = Color.green;
                }
                else if (tempBat > 25.0f)
                {
                    BatteryFill.color = Color.yellow;
                    BatteryFillGlow.color = Color.yellow;
                }
                else if (tempBat > 0.0f)
                {
                    BatteryFill.color = Color.red;
                    BatteryFillGlow.color = Color.red;
                }
                else
                {
                    // At zero charge, the continue offer is shown if the player can afford a star
                    // or a rewarded ad is ready; otherwise the run ends. ChanceToUseStar pauses,
                    // so this check does not repeat on later frames.
                    if (StoreInventory.GetItemBalance("id_currency_star") >= Cost_ToContinue || Advertisement.IsReady("rewardedVideo")) //Check for ads - show decision screen or end the run
                    {
                        ChanceToUseStar();
                    }
                    else
                    {
                        EndTheStage(DataController.END_CONDITION_BATTERY);
                    }
                }

                // The score label is rewritten only when other code clears scoreIsCurrent, not on
                // every frame.
                if (!DataController.scoreIsCurrent)
                {
                    ScoreText.text = TorvonoEngine.score.ToString();
                    DataController.scoreIsCurrent = true;
                }

                Color tempColor = Batteryflash.color;
                // Flash alpha is 1 only in the second half of each unscaled second and only while
                // the fill is not red. At t = 3.72, 372 % 100 = 72, which gives 1 unless the fill
                // is red.
                tempColor.a = ((int)(Time.unscaledTime * 100f) % 100) < 50 ? 0 : BatteryFill.color == Color.red ? 0.0f : 1.0f;
                Batteryflash.color = tempColor;


                //----PLAYER STATUS: HIT GROUND OR OBSTACLE
                if (TorvonoEngine.hasSmacked)
                {
                    float timeDiff = Time.time - TorvonoEngine.smackTime;
                    if (timeDiff > 0.5f)
                    {
                        anim.SetBool("SmackInto", false);
                        anim.speed = 1;
                    }
                    if (timeDiff >= 1.5f)
                    {
                        TorvonoEngine.canMove = true;
                        if (timeDiff <= 5.0f)
                        {
                            TorvonoEngine.speed.z = -4.0f * (timeDiff - 1.5f);
                            anim.speed = 1;

                        }
                        else
                        {
                            anim.SetBool("SmackInto", false);
                            TorvonoEngine.hasSmacked = false;
                            anim.speed = 1;
                        }
                    }
                }

                // The battery is set to 100 before the stage ends, so the gauge is well above
                // empty when the run ends as a pitfall.
                if (!playerAlive && Time.time - deathTime >= 1.7f)
                {
                    Destroy(player);
                    DataController.BatteryCharge = 100.0f;
                    EndTheStage(DataController.END_CONDITION_PITFALL);
                }


                float curveDiff = 0.0f;

                // Level 0 and every first sub-level keep the track straight, with xOffset 0.
                if (DataController.CurrentLevel != 0 && DataController.CurrentSubLevel != 1)
                {
                    // Starts a new segment when the current one has run out. Its length is 7 + 10
                    // × random − min(6, sub-level): at sub-level 2 with a random value of 0.5 that
                    // is 10 units of gameTime. The new end offset lies between -60 and 60, and the
                    // new start is the old end, so the curve stays continuous.
                    if (gameTime - curveStartTime > curveLengthTime)
                    {
                        curveStartTime = gameTime;
                        curveLengthTime = 7.0f + (UnityEngine.Random.value * TorvonoEngine.delayTimeBattery) - Mathf.Min(6, DataController.CurrentSubLevel);
                        curveValStart = curveValEnd;
                        curveValEnd = (UnityEngine.Random.value * 120) - 60;

                    }
                    // Linear blend from start to end. Halfway through a segment going from -20 to
                    // 40, the offset is -20 + 0.5 × 60 = 10.
                    float ratioTimeDiff = (1.0f / curveLengthTime) * (gameTime - curveStartTime);
                    float curveValRange = curveValEnd - curveValStart;
                    curveDiff = (curveValStart) + ratioTimeDiff * curveValRange;
                }

                xOffset = curveDiff;

                // From sub-level 2 on, the Bezier curve is reset on every frame.
                if (DataController.CurrentSubLevel > 1)
                {
                    BezierCurve.Reset();
                }

                collectedTime += Time.deltaTime;
                if (collectedTime > 0.6f)
                {
                    collectedCount = 0.0f;
                }

                lastTime = Time.time;
            }



        }
        else //paused
        {
            // While the continue offer is visible, its clock empties at 0.2 per unscaled second,
            // which is 5 seconds in all. On timeout the game is unpaused first, because
            // EndTheStage pauses again only when the game is unpaused.
            if (ContinueWithStar.activeInHierarchy)
            {
                ContinueWithStar_img_Clock.fillAmount = 1 - (0.2f * (Time.unscaledTime - ContinueWithStar_startTime));
                if (ContinueWithStar_img_Clock.fillAmount <= 0)
                {
                    this.TogglePause();
                    this.EndTheStage(DataController.END_CONDITION_BATTERY);
                }
            }

            //show the next button 2.5 seconds after the stage ended
            if (Time.unscaledTime - timeEndedStage > 2.5f)
            {
                btn_EndFirstNext.gameObject.SetActive(true);
            }
            else
            {
                btn_EndFirstNext.gameObject.SetActive(false);
            }


           
        }
        // Runs paused or not; the stars scroll on unscaled time.
        ScrollStars();
    }




    public void SetPatternCounter(int val)
    {
        // The sub-stage progress bar also sets the width of star layer 3 in ScrollStars.
        SubStageProgress.value = (float)val;
    }


    /// <summary>
    /// Editor debug drawing only: a white line along the centre curve in ten steps (only the first
    /// of the six outer passes draws), then cyan lines between tile centres, each with a red tick 3
    /// units along +x.
    /// </summary>
    private void RenderCurveLines()
    {
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                float t1 = 0.1f * j;
                float t2 = 0.1f * (j + 1);

                if (i == 0)
                    Debug.DrawLine(BezierCurve.GetPointCenter(t1), BezierCurve.GetPointCenter(t2), Color.white);
            }
        }

        // DRAW CURVE POINT'S TILE CENTERS AS LINES
        for (int i = 0; i < FieldRenderer.rows - 1; i++)
        {
            Debug.DrawLine(BezierCurve.LUT_TileCenter_Point[i], BezierCurve.LUT_TileCenter_Point[i + 1], Color.cyan);
            Debug.DrawLine(BezierCurve.LUT_TileCenter_Point[i], new Vector3((BezierCurve.LUT_TileCenter_Point[i].x - 0.0f) + 3.0f, 0.0f, BezierCurve.LUT_TileCenter_Point[i].z), Color.red);
        }
    }


    /// <summary>
    /// Handles keyboard, touch and jet-shoe input only while unpaused; the Escape check and the
    /// horizontal reset at the end run on every call.
    /// </summary>
    private void TorvonoInputUpdate()
    {
        if (!DataController.isPaused)
        {
            horizontal = (int)Input.GetAxisRaw("Horizontal");
            vertical = (int)Input.GetAxisRaw("Vertical");

            int lane;

            if (horizontal != 0)
            {
                if (buttonInputOK)
                {
                    // Moves one lane per key press, clamped to the outermost lanes, so pressing
                    // left while in the left lane requests the left lane again and
                    // AttemptLaneChange leaves the player in place.
                    lane = PlayerController.location + horizontal;

                    if (lane > PlayerController.RIGHT)
                    {
                        lane = PlayerController.RIGHT;
                    }
                    if (lane < PlayerController.LEFT)
                    {
                        lane = PlayerController.LEFT;
                    }
                    AttemptLaneChange(lane);
                    buttonInputOK = false;
                    horizontal = 0;
                }
            }
            else
            {
                buttonInputOK = true;
            }

            // Any upward axis value asks for a jump on every frame it is held; TryJump decides
            // whether a jump happens.
            if (vertical >= 1)
            {
                playerControl.TryJump();
            }


            // Standard scheme (type 1): lanes change by swiping one lane at a time and jumps come
            // from upward swipes. The screen-position lane computed below is not used by this
            // branch.
            if (DataController.ControlType == 1 && Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.touches[i];
                    Vector2 cur = touch.position;

                   
                    float curX = cur.x;

                    

                    // The side zones are each width / 2.8 wide. On a 1080-pixel screen, x below
                    // 385.7 is the left lane, x above 694.3 is the right lane, and anything
                    // between is the centre.
                    float screenThird = DataController.ScreenWidth / 2.8f;

                    if (curX < screenThird)
                    {
                        lane = PlayerController.LEFT;
                    }
                    else if (curX > (DataController.ScreenWidth - screenThird))
                    {
                        lane = PlayerController.RIGHT;
                    }
                    else
                    {
                        lane = PlayerController.CENTER;
                    }


                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            touchOrigin = cur;
                            swipeLockHorizontal = false;
                            swipeLockVertical = false;
                            break;
                        case TouchPhase.Moved:
                            Vector2 dPos = touch.deltaPosition;
                            // A move event with zero delta releases both locks and returns from
                            // the whole method, so this frame skips the jet-shoe check, the Escape
                            // key and the horizontal reset.
                            if (dPos == Vector2.zero)
                            {
                                // DOES NOT COUNT TOUCH AS SWIPE
                                swipeLockHorizontal = false;
                                swipeLockVertical = false;
                                return;
                            }

                            
                          
                            if (dPos.x == 0)
                            {
                                swipeLockHorizontal = false;
                            }

                            //SWIPE CONTROL
                            if (swipeLockVertical == false && ((dPos.y) / Screen.height * DataController.ScreenScalar) >= 0.008)
                            {
                                //Swipe UP
                                vertical = 1;
                                touchOrigin = cur;
                                timeLastSwipe = Time.unscaledTime;
                                swipeLockVertical = true;
                                playerControl.TryJump();



                            }

                            // Sideways movement must reach 0.006 of the screen width in one frame,
                            // about 6.5 pixels on a 1080-pixel screen with a scalar of 1. The
                            // direction picks one lane over, clamped at the edges.
                            if (swipeLockHorizontal == false && Mathf.Abs((dPos.x) / Screen.width * DataController.ScreenScalar) >= 0.006)
                            {
                                lane = PlayerController.location + ((dPos.x > 0) ? 1 : -1);

                                if (lane > PlayerController.RIGHT)
                                {
                                    lane = PlayerController.RIGHT;
                                }
                                if (lane < PlayerController.LEFT)
                                {
                                    lane = PlayerController.LEFT;
                                }

                                AttemptLaneChange(lane);
                                horizontal = 0;

                                // The lock is set only when the change was accepted, so a blocked
                                // lane can be retried within the same swipe.
                                if (PlayerController.laneChange)
                                {
                                    timeLastSwipe = Time.unscaledTime;
                                    swipeLockHorizontal = true;
                                }
                            }
                            
                            break;
                        case TouchPhase.Ended:
                            // Lifting a tracked touch while airborne sets jet-pack mode, then
                            // restores normal gravity and stops the jet effects and sound.
                            if (touchOrigin.x >= 0)
                            {
                                if (!PlayerController.onGround)
                                {
                                    //JET PACK SELECTED
                                    PlayerController.jetPackMode = true;
                                }

                                touchOrigin.x = -1;

                                //reset gravity to normal
                                gravity = gravity_orig;
                                Physics.gravity = gravity;
                                playerControl.JetFumes.Stop();
                                soundplayer.sfx_JetBoot.Stop();
                            }
                            timeLastSwipe = 0;
                            swipeLockHorizontal = false;
                            swipeLockVertical = false;
                            break;
                    }
                }
            }
            else if (DataController.ControlType == 2 && Input.touchCount > 0)
            {
                // Expert scheme (type 2): the lane follows the finger's screen zone directly, both
                // when it touches down and while it moves; an upward swipe jumps and is not
                // limited by the vertical lock.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.touches[i];
                    Vector2 cur = touch.position;

                   
                    float curX = cur.x;

                    
                    
                    float screenThird = DataController.ScreenWidth / 2.8f;

                    if (curX < screenThird)
                    {
                        lane = PlayerController.LEFT;
                    }
                    else if (curX > (DataController.ScreenWidth - screenThird))
                    {
                        lane = PlayerController.RIGHT;
                    }
                    else
                    {
                        lane = PlayerController.CENTER;
                    }


                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            touchOrigin = cur;
                            swipeLockVertical = false;
                            // The instant variant changes location immediately, so the player's
                            // lane tracks the finger zone without waiting for the slide.
                            AttemptLaneChangeInstant(lane);
                            break;
                        case TouchPhase.Moved:
                            AttemptLaneChangeInstant(lane);

                            Vector2 dPos = touch.deltaPosition;
                            if ((dPos.y) / Screen.height * DataController.ScreenScalar >= 0.008)
                            {
                                //Swipe UP
                                vertical = 1;
                                touchOrigin = cur;
                                timeLastSwipe = Time.unscaledTime;
                                swipeLockVertical = true;
                                playerControl.TryJump();
                            }

                            // Only clears the horizontal lock; this scheme never sets it, because
                            // lanes come from position rather than from swipes.
                            if (Mathf.Abs((dPos.x) / Screen.width) < 0.004)
                            {
                                swipeLockHorizontal = false;
                            }
                            break;
                        case TouchPhase.Ended:
                            if (touchOrigin.x >= 0)
                            {
                                if (!PlayerController.onGround)
                                {
                                    //JET PACK SELECTED
                                    PlayerController.jetPackMode = true;
                                }

                                touchOrigin.x = -1;

                                //reset gravity to normal
                                gravity = gravity_orig;
                                Physics.gravity = gravity;
                                playerControl.JetFumes.Stop();
                                soundplayer.sfx_JetBoot.Stop();
                            }
                            timeLastSwipe = 0;
                            swipeLockHorizontal = false;
                            swipeLockVertical = false;
                            break;
                    }
                }
            }


            //INFINITE JET PACK JUMP
            if (!PlayerController.onGround && !PlayerController.jetPackMode)
            {
                if (DataController.GearEquipped == DataController.GEAR_JETSHOES && gravity.y < 0.0f)
                {
                    if (playerControl.rb.velocity.y < 0.0f && !playerControl.jumpedBySpring && Time.time - playerControl.timeJumped > 0.3f)
                    {
                            PlayerController.jetPackMode = true;

                            gravity.y = 0.0f;
                            Physics.gravity = gravity;
                            Vector3 velocity = playerControl.rb.velocity;
                            velocity.y = 0.0f;
                            playerControl.rb.velocity = velocity;

                            playerControl.JetFumes.Play();
                            soundplayer.sfx_JetBoot.Play();
                    }
                }
            }
        }

        // Escape toggles pause except while the end screen or the continue offer is showing, so
        // those screens cannot be dismissed this way.
        if ((Input.GetKeyDown(KeyCode.Escape))  && !EndStage.activeInHierarchy && !ContinueWithStar.activeInHierarchy)
        {
            TogglePause();
        }

        // Cleared on every call, so a direct horizontal value lasts at most one frame.
        horizontal = 0;
    }





    /// <summary>
    /// The single pause switch. It flips the flag, saves data, shows the main pause menu with every
    /// options page closed, hides the stage text, sets timeScale to 0 or 1, and pauses or resumes
    /// the level track when music is on. Each call inverts the state, so callers must know which
    /// state they are in.
    /// </summary>
    private void TogglePause()
    {
        DataController.isPaused ^= true;

        DataController.SaveData();

        fps_counter.text = string.Empty;
        
        PauseScreen.SetActive(DataController.isPaused);
        Menu_MAIN.SetActive(DataController.isPaused);
        
        Menu_OPTIONS.SetActive(false);
        Menu_OPTIONS_GAMEPLAY.SetActive(false);
        Menu_OPTIONS_SOUND.SetActive(false);
        Menu_OPTIONS_GRAPHICS.SetActive(false);

        StageLabel.enabled = !DataController.isPaused;
        StageNumber.enabled = !DataController.isPaused;

        Time.timeScale = DataController.isPaused ? 0.0f : 1.0f;

        if (DataController.MusicOn)
        {
            if (DataController.isPaused)
            {
                Music[DataController.CurrentLevel].Pause();
            }
            else
            {
                Music[DataController.CurrentLevel].UnPause();
            }
        }
    }

    void OpenOptions()
    {
        Menu_MAIN.SetActive(false);
        Menu_OPTIONS.SetActive(true);
    }
    void CloseOptions()
    {
        Menu_MAIN.SetActive(true);
        Menu_OPTIONS.SetActive(false);
    }

    void OpenOptionsGameplay()
    {
        Menu_OPTIONS.SetActive(false);
        Menu_OPTIONS_GAMEPLAY.SetActive(true);
        // Derives the swipe flag from the control type so the button labels match the active
        // scheme.
        DataController.ControlSwipe = (DataController.ControlType == 1);
        btn_gameVibrate.GetComponentInChildren<Text>().text = "Vibrate: " + ((DataController.VibrateOn) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
        btn_gameControl.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Control: " + (DataController.ControlSwipe ? "<color=lightblue>STANDARD</color>" : "<color=#AA55AA>EXPERT</color>");
        btn_gameControl.gameObject.transform.GetChild(1).GetComponent<Text>().text = DataController.ControlDescription[DataController.ControlType];
    }
    void CloseOptionsGameplay()
    {
        Menu_OPTIONS.SetActive(true);
        Menu_OPTIONS_GAMEPLAY.SetActive(false);
        // Each options page saves when it is closed, so changes persist even if the run is
        // abandoned afterwards.
        DataController.SaveData();
    }

    void OpenOptionsSound()
    {
        Menu_OPTIONS.SetActive(false);
        Menu_OPTIONS_SOUND.SetActive(true);
    }
    void CloseOptionsSound()
    {
        Menu_OPTIONS.SetActive(true);
        Menu_OPTIONS_SOUND.SetActive(false);
        DataController.SaveData();
    }

    void OpenOptionsGraphics()
    {
        Menu_OPTIONS.SetActive(false);
        Menu_OPTIONS_GRAPHICS.SetActive(true);
    }
    void CloseOptionsGraphics()
    {
        Menu_OPTIONS.SetActive(true);
        Menu_OPTIONS_GRAPHICS.SetActive(false);
        DataController.SaveData();
    }

    void ToggleOptionVibrate()
    {
        DataController.VibrateOn ^= true;

        if (DataController.VibrateOn)
        {
            // Vibrates once when the option is turned on, as feedback.
            Handheld.Vibrate();
        }

        btn_gameVibrate.GetComponentInChildren<Text>().text = "Vibrate: " + ((DataController.VibrateOn) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
    }
    void ToggleOptionControl()
    {
        // Flipping the flag switches between type 1 (standard) and type 2 (expert). The
        // description is indexed by type and the move guide by type − 1.
        DataController.ControlSwipe ^= true;
        DataController.ControlType = DataController.ControlSwipe ? 1 : 2;

        btn_gameControl.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Control: " + (DataController.ControlSwipe ? "<color=lightblue>STANDARD</color>" : "<color=#AA55AA>EXPERT</color>");
        btn_gameControl.gameObject.transform.GetChild(1).GetComponent<Text>().text = DataController.ControlDescription[DataController.ControlType];
        Tutorial_Arrow_Horizontal.transform.GetChild(0).GetComponent<Text>().text = DataController.ControlMoveGuide[DataController.ControlType - 1];

        DataController.SaveData();
	}

    void ToggleOptionMusic()
    {
        DataController.MusicOn ^= true; 

        btn_soundMusic.GetComponentInChildren<Text>().text = "Music: " + ((DataController.MusicOn) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
    }
    void ToggleOptionSFX()
    {
        DataController.SFXOn ^= true;

        btn_soundSFX.GetComponentInChildren<Text>().text = "Effects: " + ((DataController.SFXOn) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
    }

    void ToggleOptionFPS()
    {
        DataController.FPS_Counter ^= true;

        if (!DataController.FPS_Counter)
        {
            fps_counter.text = string.Empty;
        }

        btn_gfxFPSCounter.GetComponentInChildren<Text>().text = "Show FPS: " + ((DataController.FPS_Counter) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
    }
    void ToggleOptionFramerate()
    {
        DataController.FPS_Fast ^= true;

        // Fast mode requests up to 1000 frames per second and battery saver requests 30.
        Application.targetFrameRate = (DataController.FPS_Fast) ? 1000 : 30;

        btn_gfxSetFPS.GetComponentInChildren<Text>().text = "Framerate: " + ((DataController.FPS_Fast) ? "<color=cyan>Fast</color>" : "<color=yellow>Battery Saver</color>");
    }

    /// <summary>
    /// Fills every option label from the saved settings so the pause menus show the current values
    /// before any toggle is pressed.
    /// </summary>
    private void InitOptionText()
    {
        btn_gameVibrate.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Vibrate: " + ((DataController.VibrateOn) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
        btn_gameControl.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Control: " + (DataController.ControlSwipe ? "<color=lightblue>STANDARD</color>" : "<color=#AA55AA>EXPERT</color>");
        btn_gameControl.gameObject.transform.GetChild(1).GetComponent<Text>().text = (DataController.ControlSwipe) ? DataController.ControlDescription[1] : DataController.ControlDescription[2];

        btn_soundMusic.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Music: " + ((DataController.MusicOn) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
        btn_soundSFX.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Effects: " + ((DataController.SFXOn) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");

        btn_gfxFPSCounter.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Show FPS: " + ((DataController.FPS_Counter) ? "<color=#00FF00>ON</color>" : "<color=red>OFF</color>");
        btn_gfxSetFPS.gameObject.transform.GetChild(0).GetComponent<Text>().text = "Framerate: " + ((DataController.FPS_Fast) ? "<color=cyan>Fast</color>" : "<color=yellow>Battery Saver</color>");
    }

    /// <summary>
    /// Only previews the choice: the type is stored and the Choose button appears, but nothing is
    /// saved or unpaused until ChooseControl runs.
    /// </summary>
    void ChooseControlStandard()
    {
        ChooseControls_btn_Standard.interactable = false;
        ChooseControls_btn_Expert.interactable = true;
        ChooseControls_btn_Choose.gameObject.SetActive(true);
        ChooseControls_txt_Description.text = DataController.ControlDescription[1];

        DataController.ControlType = 1;
    }

    void ChooseControlExpert()
    {
        ChooseControls_btn_Standard.interactable = true;
        ChooseControls_btn_Expert.interactable = false;
        ChooseControls_btn_Choose.gameObject.SetActive(true);
        ChooseControls_txt_Description.text = DataController.ControlDescription[2];

        DataController.ControlType = 2;
    }

    /// <summary>
    /// Confirms the pending choice. It updates the move guide, saves the settings, hides the
    /// chooser and unpauses the game paused in Start.
    /// </summary>
    void ChooseControl()
    {
        Tutorial_Arrow_Horizontal.transform.GetChild(0).GetComponent<Text>().text = DataController.ControlMoveGuide[DataController.ControlType - 1];
        DataController.SaveData();
        ChooseControls.gameObject.SetActive(false);
        this.TogglePause();
    }

    /// <summary>
    /// Takes a blast collider from the pool, places it at the given object and copies the side from
    /// its AutoDestroy component. Unlike the other overload it plays no sound or particles.
    /// </summary>
    public void StartBlast(PinSmack blaster)
    {
        GameObject blastCap = powerupGenerator.blastCapColliderPool.GetObject();
        blastCap.transform.position = blaster.gameObject.transform.position;
        blastCap.GetComponent<ScrollBlastAwayFromCamera>().side = blaster.gameObject.GetComponent<AutoDestroy>().side;
        blastCap.SetActive(true);
    }

    /// <summary>
    /// Plays the boom sound if effects are on, moves the shared particle blast one unit toward
    /// negative z from the given transform and plays it, then spawns a pooled blast collider there
    /// tagged with newSide.
    /// </summary>
    public void StartBlast(Transform blaster, int newSide)
    {
        if (DataController.SFXOn)
        {
            soundplayer.sfx_StarBoom.Play();
        }

        Vector3 particlePos = blaster.position;
        ParticleSystem ps = particleBlastOBJ.GetComponent<ParticleSystem>();

        particlePos.z--;
        particleBlastOBJ.transform.position = particlePos;
        ps.Play();

        GameObject blastCap = powerupGenerator.blastCapColliderPool.GetObject();
        blastCap.transform.position = blaster.position;
        blastCap.GetComponent<ScrollBlastAwayFromCamera>().side = newSide;
        blastCap.SetActive(true);
    }

    // Lane Scrolling
    private void AttemptLaneChange(int lane)
    {
        // Lane changes need movement allowed and the player either on the ground or jet-packing
        // with jet-shoe level above 1. The target tile is checked at column lane + 1, row 16: it
        // must be a tile greater than 0 with no object on it, otherwise nothing happens.
        if (canMove)
        {
            if (PlayerController.onGround || (PlayerController.jetPackMode && DataController.GearUnlocked[DataController.GEAR_JETSHOES] > 1))
            {
                // Asking for the current lane cancels any slide in progress.
                if (PlayerController.location == lane)
                {
                    PlayerController.laneChange = false;
                }
                else
                {
                    //CHECK IF BOUNDS IS OK: IF NOT, ABORT
                    if (FieldRenderer.GetMapTile(lane + 1, 16) > 0 && FieldRenderer.GetMapObject(lane + 1, 16) == false)
                    {
                        // Only sets up a slide from the old to the new lane, timed from
                        // unscaledGameTime; the location itself is not changed here.
                        PlayerController.laneOldLoc = PlayerController.location;
                        PlayerController.laneNewLoc = lane;
                        PlayerController.laneChange = true;
                        PlayerController.laneChangeTime = unscaledGameTime;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same checks as AttemptLaneChange, but the location is written at once and the slide start is
    /// 0.05 s ahead of unscaledGameTime.
    /// </summary>
    private void AttemptLaneChangeInstant(int lane)
    {
        if (canMove)
        {
            if (PlayerController.onGround || (PlayerController.jetPackMode && DataController.GearUnlocked[DataController.GEAR_JETSHOES] > 1))
            {
                if (PlayerController.location == lane)
                {
                    PlayerController.laneChange = false;
                }
                else
                {
                    //CHECK IF BOUNDS IS OK: IF NOT, ABORT
                    if (FieldRenderer.GetMapTile(lane + 1, 16) > 0 && FieldRenderer.GetMapObject(lane + 1, 16) == false)
                    {
                        PlayerController.laneOldLoc = PlayerController.location;
                        PlayerController.laneNewLoc = lane;
                        PlayerController.location = lane;
                        PlayerController.laneChange = true;
                        PlayerController.laneChangeTime = unscaledGameTime + 0.05f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Layer i starts at UV offset (0.07i, 0.03i) with size (0.5(i+1), i+1); layer 2, for example,
    /// is at (0.14, 0.06) with size 1.5 × 3. Index 3 is then written directly, so at least four
    /// layers are required.
    /// </summary>
    private void GenerateStarBackground()
    {
        if (background_Stars != null)
        {
            int rect_count = background_Stars.Length;
            bg_Stars_Offset = new Rect[rect_count];

            for (int i = 0; i < rect_count; i++)
            {
                bg_Stars_Offset[i] = new Rect(i * 0.07f, i * 0.03f, (i+1) * 0.5f, (i+1) * 1.0f);
            }
            bg_Stars_Offset[3].height = 0.5f;
        }
    }

    /// <summary>
    /// Each layer drifts at a speed scaled by 2i + 1, with x and y directions alternating between
    /// even and odd layers. Offsets wrap by one unit past ±1, so tiled textures keep scrolling
    /// seamlessly.
    /// </summary>
    private void ScrollStars()
    {
        if (background_Stars != null)
        {
            int rect_count = background_Stars.Length;

            for (int i = 0; i < rect_count; i++)
            {
                float newX = bg_Stars_Offset[i].x + (0.1f * Time.unscaledDeltaTime * ((i * 2) + 1) * ((i % 2 == 0) ? -1 : 1));
                float newY = bg_Stars_Offset[i].y + (0.07f * Time.unscaledDeltaTime * ((i * 2) + 1) * ((i % 2 == 1) ? -1 : 1));

                bg_Stars_Offset[i].x = ((newX > 1.0f) ? newX - 1f : ((newX < -1.0f) ? newX + 1f : newX));
                bg_Stars_Offset[i].y = ((newY > 1.0f) ? newY - 1f : ((newY < -1.0f) ? newY + 1f : newY));

                background_Stars[i].uvRect = bg_Stars_Offset[i];

            }
            // Layer 3's width follows sub-stage progress: a progress value of 5 gives 0.01 × 5 ×
            // 12 = 0.6.
            bg_Stars_Offset[3].width = 0.01f * SubStageProgress.value * 12;
        }
    }
}
