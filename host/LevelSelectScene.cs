// Scene "LevelSelect": the stage map (five stage markers along z, paths, stage content with its light, swaying
// scenery), the player kept across scenes, the map menu, star shop, account and leaderboard panels, the
// notification windows and the menu animator. Blank placeholders stand for the art and layout.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
	/// <summary>
	/// Build creates everything in a fixed order. GameMainScene.Build also calls Player here to
	/// make a new runner when no object named "Player" exists.
	/// </summary>
	public static class LevelSelectScene
	{
		/// <summary>
		/// Marker i sits at z = i * 160, so the five markers are at 0, 160, 320, 480 and 640, and
		/// neighbouring markers are about 5.3 s apart at 30 a second.
		/// </summary>
		public const float MarkerSpacing = 160f;	// distance between stage markers along z (the player walks 30 a second)

		public static void Build()
		{
			Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
			// Audio is built before the StageController because sc is handed both its
			// SoundPlayer_StageMap and its StageSelectMusic child a few lines below.
			GameObject audio = Audio();
			Notifications("Top_Notification");
			Obj("MenuController", null, typeof(MenuController));
			// The returned object is not kept. GameMainScene later looks it up by the name
			// "Player", so that name must not change.
			Player();

			StageController sc = Obj("StageController", null, typeof(StageController)).GetComponent<StageController>();
			sc.Handler_menu_timeLength = 0.3f;
			sc.soundPlayer = audio.GetComponent<SoundPlayer_StageMap>();
			// Transform.Find returns null if Audio stops creating a child with exactly this name,
			// and GetComponent on that null would then throw.
			sc.StageSelectMusic = audio.transform.Find("StageSelectMusic").GetComponent<AudioSource>();
			Map(sc);
			Transform canvas = Obj("Canvas").transform;
			Prebuilt(sc);
			// Each entry pairs an array field name with an element count. GameMainScene loops over
			// one such array (MysteryLaneText) after its own Fill, so these counts are the lengths
			// the code works with. StarShop_Gear_BTN_GearItem is missing here because Prebuilt
			// already made its six buttons.
			Fill(sc, canvas, new Dictionary<string, int> {
				{ "GearEquippedSprites", 12 }, { "GearUI_BTN_Icons", 6 }, { "StarShop_Gear_Sprites", 12 }, { "background_Stars", 3 },
				{ "StarShop_Costume_BTN_PlayerCostumeMale", 6 }, { "StarShop_Costume_BTN_PlayerCostumeFemale", 3 } });
			// Layout runs last. Its Put and Off calls read StageController fields that the earlier
			// steps in Build do not set themselves.
			Layout(sc, canvas);
		}

		// "Audio": the map's sounds, with the purchase sound found by name.
		static GameObject Audio()
		{
			GameObject audio = Obj("Audio", null, typeof(SoundPlayer_StageMap));
			Fill(audio.GetComponent<SoundPlayer_StageMap>(), audio.transform);
			Obj("Purchase_ching", audio.transform, typeof(AudioSource));
			Obj("StageSelectMusic", audio.transform, typeof(AudioSource));
			return audio;
		}

		// "Player", kept across scenes: child 0 the male model, child 1 the female model (each an Animator with the
		// body mesh as its child 0), child 2 the costume light. Layer 9, a rigidbody and a collider to walk into the
		// stage markers and land on the ground.
		public static GameObject Player()
		{
			GameObject p = Obj("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(PlayerController));
			// Layer 9 matches the runner in GameMainScene, and the map's ground uses layer 8 as
			// the run's ground does.
			p.layer = 9;
			p.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
			// A size of 2 with a centre at y 1 puts the box's bottom at 1 - 2/2 = 0, the object's
			// origin, so the feet rest on the ground's top at y 0.
			p.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
			PlayerController pc = p.GetComponent<PlayerController>();
			pc.rb = p.GetComponent<Rigidbody>();
			pc.jumpPower = 1800f;
			pc.moveDelayLimit = 0.1f;
			// Creation order sets the child indices: Male is child 0, Female child 1,
			// light_Costume child 2. GameMainScene.Screens takes its Animator from GetChild(0), so
			// that is the male model.
			GameObject male = Model("Male", p.transform);
			Model("Female", p.transform);
			// Only the male model's Animator is handed to the controller here. The female Animator
			// is not referenced in this method.
			pc.anim = male.GetComponent<Animator>();
			pc.light_Costume = Obj("light_Costume", p.transform, typeof(Light)).GetComponent<Light>();
			return p;
		}

		// A character model: an Animator whose controller holds the idle clips the map plays, the skinned body (child 0)
		// and its bones (child 1).
		static GameObject Model(string name, Transform parent)
		{
			GameObject m = Obj(name, parent, typeof(Animator), typeof(BotControlScript_old));
			List<AnimationClip> clips = new List<AnimationClip>();
			foreach (string clip in new[] { "Idle", "Wave", "Dance", "Stretch", "Run", "Jump" })
				clips.Add(new AnimationClip { name = clip, length = clip == "Idle" || clip == "Run" ? 1f : 3f });
			m.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = name, animationClips = clips.ToArray() };
			// Body is created first so it becomes child 0, and the Armature made after it becomes
			// child 1.
			SkinnedMeshRenderer body = Obj("Body", m.transform, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
			body.sharedMesh = new Mesh { name = name };
			body.sharedMaterial = new Material { name = name };
			Obj("Armature", m.transform);
			return m;
		}

		// The map: markers LVL_Marker_01..05 (triggers) along z, the paths between them, each stage's content with
		// its "Light" and swaying scenery, and the ground the player stands on; all under allObjects.
		static void Map(StageController sc)
		{
			GameObject all = Obj("allObjects");
			sc.allObjects = all;
			GameObject ground = Obj("Ground", all.transform, typeof(BoxCollider));
			ground.layer = 8;
			// The ground is centred on the middle marker (2 * 160 = 320) and is 960 long. It spans
			// z -160 to 800, which leaves 160 beyond the first and last markers. With a height of
			// 2 around y -1, its top is at y 0.
			ground.transform.position = new Vector3(0f, -1f, 2 * MarkerSpacing);
			ground.GetComponent<BoxCollider>().size = new Vector3(40f, 2f, 6 * MarkerSpacing);
			sc.levelMarker = new GameObject[5];
			// There are four paths for five markers, one between each neighbouring pair.
			sc.levelPath = new GameObject[4];
			sc.StageContent = new GameObject[5];
			for (int i = 0; i < 5; i++) {
				// The name gets a zero before i + 1, giving 01..05. This two-digit pattern holds
				// only while there are fewer than ten markers.
				GameObject m = Obj("LVL_Marker_0" + (i + 1), all.transform, typeof(BoxCollider));
				m.transform.position = new Vector3(0f, 0f, i * MarkerSpacing);
				m.GetComponent<BoxCollider>().isTrigger = true;
				// Each marker is a 6 x 6 x 4 trigger, so the player passes through it rather than
				// being stopped.
				m.GetComponent<BoxCollider>().size = new Vector3(6f, 6f, 4f);
				sc.levelMarker[i] = m;
				if (i < 4) {
					sc.levelPath[i] = Obj("levelPath_" + i, all.transform);
					// Path i sits halfway between markers i and i + 1. Path 0, for example, is at
					// z 0.5 * 160 = 80.
					sc.levelPath[i].transform.position = new Vector3(0f, 0f, (i + 0.5f) * MarkerSpacing);
				}
				GameObject content = Obj("StageContent_" + i, all.transform);
				content.transform.position = m.transform.position;
				Obj("Light", content.transform, typeof(Light));
				for (int t = 0; t < 3; t++)
					Obj("Tree_" + t, content.transform, typeof(Sway_StageMap)).transform.localPosition = new Vector3(8f * (t - 1), 0f, 10f);
				sc.StageContent[i] = content;
			}
		}

		// Objects the code reaches by child index or by type below them, made before Fill so it keeps them.
		static void Prebuilt(StageController sc)
		{
			sc.StarShop_Gear_BTN_GearItem = new Button[6];
			// Each gear button carries an Image, with Border created before Icon, so Border is
			// child 0 and Icon child 1.
			for (int i = 0; i < 6; i++) {
				GameObject b = Obj("StarShop_Gear_BTN_GearItem_" + i, null, typeof(Image));
				b.AddComponent<Button>();
				Obj("Border", b.transform, typeof(RawImage));
				Obj("Icon", b.transform, typeof(RawImage));
				sc.StarShop_Gear_BTN_GearItem[i] = b.GetComponent<Button>();
			}
			sc.btn_gameControl = Obj("btn_gameControl", null, typeof(Button)).GetComponent<Button>();
			Obj("Description", sc.btn_gameControl.transform, typeof(Text));

			// The out arguments write the Text and caret straight into the StageController fields,
			// so one call sets three fields.
			sc.ZalverenAccountLogin_InputUsername = Input("ZalverenAccountLogin_InputUsername", false, out sc.ZalverenAccountLogin_TextUsername, out sc.ZalverenAccountLogin_rtUsername_Caret);
			sc.ZalverenAccountLogin_InputPassword = Input("ZalverenAccountLogin_InputPassword", true, out sc.ZalverenAccountLogin_TextPassword, out sc.ZalverenAccountLogin_rtPassword_Caret);
			sc.ZalverenAccountSignup_InputUsername = Input("ZalverenAccountSignup_InputUsername", false, out sc.ZalverenAccountSignup_textUsername, out sc.ZalverenAccountSignup_rtUsername_Caret);
			sc.ZalverenAccountSignup_InputPassword = Input("ZalverenAccountSignup_InputPassword", true, out sc.ZalverenAccountSignup_textPassword, out sc.ZalverenAccountSignup_rtPassword_Caret);
			sc.ZalverenAccountSignup_InputEmail = Input("ZalverenAccountSignup_InputEmail", false, out sc.ZalverenAccountSignup_textEmail, out sc.ZalverenAccountSignup_rtEmail_Caret);
			sc.ZalverenAccountSignup_InputConfirmEmail = Input("ZalverenAccountSignup_InputConfirmEmail", false, out sc.ZalverenAccountSignup_textConfirmEmail, out sc.ZalverenAccountSignup_rtConfirmEmail_Caret);

			// 100 rows each for the leaderboard's names and scores.
			sc.Leaderboard_PlayerNames = Obj("Leaderboard_PlayerNames");
			sc.Leaderboard_Scores = Obj("Leaderboard_Scores");
			// Name_i and Score_i are created in the same pass, so row i of one list lines up with
			// row i of the other by index.
			for (int i = 0; i < 100; i++) {
				Obj("Name_" + i, sc.Leaderboard_PlayerNames.transform, typeof(Text));
				Obj("Score_" + i, sc.Leaderboard_Scores.transform, typeof(Text));
			}

			sc.costumeModel = Obj("costumeModel");
			// The shop's preview has its own Male and Female models, separate from the Player
			// object kept across scenes.
			sc.StarShop_CostumePlayer = Obj("StarShop_CostumePlayer", sc.costumeModel.transform);
			Model("Male", sc.StarShop_CostumePlayer.transform);
			Model("Female", sc.StarShop_CostumePlayer.transform);
			// The loop runs true then false, making the left button first. Both buttons turn the
			// same StarShop_CostumePlayer and differ only in rotateLeft.
			foreach (bool left in new[] { true, false }) {
				RotateChar r = Obj(left ? "StarShop_Costume_BTN_RotateLeft" : "StarShop_Costume_BTN_RotateRight", null, typeof(Button), typeof(RotateChar)).GetComponent<RotateChar>();
				r.objToRotate = sc.StarShop_CostumePlayer;
				r.rotateLeft = left;
				if (left)
					sc.StarShop_Costume_BTN_RotateLeft = r.GetComponent<Button>();
				else
					sc.StarShop_Costume_BTN_RotateRight = r.GetComponent<Button>();
			}
			// The guide's windows and captions carry text, so the screen listing shows which step is open.
			sc.IntroGuide_01_Welcome = Obj("IntroGuide_01_Welcome", null, typeof(Text));
			sc.IntroGuide_02_Collectables = Obj("IntroGuide_02_Collectables", null, typeof(Text));
			sc.IntroGuide_Menu_Text = Obj("IntroGuide_Menu_Text", null, typeof(Text));
			sc.IntroGuide_Gear_Text = Obj("IntroGuide_Gear_Text", null, typeof(Text));
			sc.IntroGuide_Costumes_Text = Obj("IntroGuide_Costumes_Text", null, typeof(Text));
			sc.IntroGuide_Run_Text = Obj("IntroGuide_Run_Text", null, typeof(Text));
			sc.Menu_STATS = Obj("Menu_STATS");
			Obj("Scrollbar", sc.Menu_STATS.transform, typeof(Scrollbar));
			sc.playButton = Obj("playButton", null, typeof(Button), typeof(AudioSource)).GetComponent<Button>();
			// These two fields are set to empty arrays rather than left null, so any loop over
			// them sees zero entries.
			sc.Leaderboard_list_PlayerName = new Text[0];
			sc.Leaderboard_list_Score = new Text[0];
		}

		// An input field: child 0 its caret (found by name by FixInputFieldPivot), then the Text that shows what is typed.
		static GameObject Input(string name, bool password, out Text shown, out RectTransform caret)
		{
			GameObject go = Obj(name, null, typeof(InputField), typeof(FixInputFieldPivot));
			// The caret object is made with a RectTransform component, so its transform is a
			// RectTransform and this cast succeeds.
			caret = (RectTransform)Obj(name + " Input Caret", go.transform, typeof(RectTransform)).transform;
			// The text child's name comes from swapping "_Input" for "_text". For example,
			// "ZalverenAccountLogin_InputUsername" becomes "ZalverenAccountLogin_textUsername". A
			// name without "_Input" gives the child its parent's name.
			shown = Obj(name.Replace("_Input", "_text"), go.transform, typeof(Text)).GetComponent<Text>();
			InputField f = go.GetComponent<InputField>();
			// The field shows and edits typed text through the Text made just above it.
			f.textComponent = shown;
			// Password fields get the Password content type, which masks the typed characters, and
			// every other field stays Standard.
			f.contentType = password ? InputField.ContentType.Password : InputField.ContentType.Standard;
			return go;
		}

		// Parents the placeholders where the screens hold them and starts the closed panels inactive.
		static void Layout(StageController sc, Transform canvas)
		{
			Put(sc.StarCounter_Main, sc.text_starCount_main);
			// playButton, Menu_BlackFade and Menu_StarShop hang directly off the canvas instead of
			// sitting under a menu panel.
			Put(canvas, sc.playButton, sc.Menu_BlackFade, sc.Menu_StarShop);
			Put(sc.LoadingScreen, sc.LoadingTip);
			Put(sc.Menu, sc.Menu_OPTIONS_GAMEPLAY, sc.Menu_OPTIONS_SOUND, sc.Menu_OPTIONS_GRAPHICS, sc.Menu_STATS);
			Put(sc.Menu_MAIN, sc.GenderBender);
			Put(sc.Menu_MAIN, sc.btn_StarShop, sc.btn_Login, sc.btn_Logoff, sc.btn_Resume, sc.btn_Leaderboard, sc.btn_Stats, sc.btn_Options, sc.btn_Credits, sc.btn_mainBack);
			Put(sc.Menu_STATS, sc.text_StatsLabel, sc.text_StarsEarned, sc.text_GreenieFound, sc.text_MysteryFound, sc.text_BlastsFound, sc.text_TrailsFound,
				sc.text_TrailsCompleted, sc.text_StagesUnlocked, sc.text_AttemptedRunsTotal, sc.text_DistanceRanTotal, sc.text_SubStagesRanTotal,
				sc.text_ObstaclesHitTotal, sc.text_TimeInGameTotal, sc.btn_statsBack);
			Put(sc.Menu_OPTIONS, sc.btn_OptGame, sc.btn_OptAudio, sc.btn_OptGraphics, sc.btn_OptBack);
			Put(sc.Menu_OPTIONS_GAMEPLAY, sc.btn_gameVibrate, sc.btn_gameControl, sc.slider_TouchSensitivity, sc.btn_gameBack);
			Put(sc.Menu_OPTIONS_SOUND, sc.btn_soundMusic, sc.btn_soundSFX, sc.btn_soundBack);
			Put(sc.Menu_OPTIONS_GRAPHICS, sc.btn_gfxFPSCounter, sc.btn_gfxSetFPS, sc.btn_gfxBack);
			Put(sc.Menu_CREDITS, sc.btn_creditsMusicURL, sc.btn_creditsBack);
			Put(sc.GenderBender, sc.btn_genderMale, sc.btn_genderFemale);

			Put(sc.IntroGuide_Window, sc.IntroGuide_01_Welcome, sc.IntroGuide_02_Collectables, sc.IntroGuide_btn_Next);
			Put(sc.IntroGuide, sc.IntroGuide_btn_InvisibleNext, sc.IntroGuide_Menu_Icon, sc.IntroGuide_Menu_Arrow, sc.IntroGuide_Menu_Text,
				sc.IntroGuide_Gear_Icon, sc.IntroGuide_Gear_Arrow, sc.IntroGuide_Gear_Text, sc.IntroGuide_Costumes_Icon, sc.IntroGuide_Costumes_Arrow,
				sc.IntroGuide_Costumes_Text, sc.IntroGuide_Run_Icon, sc.IntroGuide_Run_Arrow, sc.IntroGuide_Run_Text);
			Add(sc.IntroGuide_Window, typeof(AnimateUI_Expand));
			// IntroGuide_btn_Next is a Button, so the animation goes on its gameObject;
			// IntroGuide_Window is passed as it stands.
			Add(sc.IntroGuide_btn_Next.gameObject, typeof(AnimateUI_Expand));

			Put(sc.ZalverenAccountMain, sc.ZalverenAccountLoginSignupChoice, sc.ZalverenAccountLogin, sc.ZalverenAccountSignup);
			Put(sc.ZalverenAccountLoginSignupChoice, sc.ZalverenAccountChoice_Login, sc.ZalverenAccountChoice_Signup, sc.ZalverenAccountChoice_Cancel);
			Put(sc.ZalverenAccountLogin, sc.ZalverenAccountLogin_InputUsername, sc.ZalverenAccountLogin_InputPassword);
			Put(sc.ZalverenAccountSignup, sc.ZalverenAccountSignup_InputUsername, sc.ZalverenAccountSignup_InputPassword,
				sc.ZalverenAccountSignup_InputEmail, sc.ZalverenAccountSignup_InputConfirmEmail);

			Put(sc.Menu_StarShop, sc.btn_starshopBack, sc.StarShop_InitialScreen, sc.StarShop_GearScreen, sc.StarShop_CostumeScreen, sc.StarShop_StarPurchase);
			Put(sc.Menu_StarShop, sc.background_Stars);
			Put(sc.StarShop_InitialScreen, sc.StarShop_btn_Gear, sc.StarShop_btn_BuyMore, sc.StarShop_btn_Costumes);
			Put(sc.StarShop_GearScreen, sc.StarShop_Gear_CURRENT, sc.StarShop_Gear_BTN_EquipGear, sc.StarShop_Gear_TXT_Name, sc.StarShop_Gear_TXT_Equip,
				sc.StarShop_Gear_TXT_Description, sc.StarShop_Gear_TXT_NothingEquipped, sc.StarShop_Gear_OBJ_BuyBackground, sc.StarShop_Gear_BTN_BuyGear,
				sc.StarShop_Gear_TXT_BuyCost, sc.StarShop_Gear_TXT_NoUpgrade, sc.StarShop_Gear_BTN_UpgradeGear, sc.StarShop_Gear_TXT_UpgradeCost,
				sc.StarShop_Gear_TXT_TotalStars, sc.StarShop_Gear_BTN_BuyMore);
			// The six gear buttons from Prebuilt are passed as a whole array, in a separate call
			// from the single objects above.
			Put(sc.StarShop_GearScreen, sc.StarShop_Gear_BTN_GearItem);
			Put(sc.StarShop_CostumeScreen, sc.StarShop_Costume_Name, sc.StarShop_Costume_PlayerStarsTotal, sc.StarShop_Costume_BTN_RotateLeft,
				sc.StarShop_Costume_BTN_RotateRight, sc.StarShop_Costume_BTN_BuyCostume, sc.StarShop_Costume_BTN_EquipCostume, sc.StarShop_Costume_BTN_GetMoreStars);
			Put(sc.StarShop_CostumeScreen, sc.StarShop_Costume_BTN_PlayerCostumeMale);
			Put(sc.StarShop_CostumeScreen, sc.StarShop_Costume_BTN_PlayerCostumeFemale);
			// The field starts out pointing at the shop's initial screen, so it holds a screen
			// before any other value is assigned.
			sc.StarShop_LastScreenBeforePurchase = sc.StarShop_InitialScreen;

			Put(sc.Leaderboard_Main, sc.Leaderboard_scrollrect, sc.Leaderboard_btn_Close, sc.Leaderboard_stageText, sc.Leaderboard_btn_prevStage,
				sc.Leaderboard_btn_nextStage, sc.Leaderboard_btn_Daily, sc.Leaderboard_btn_Weekly, sc.Leaderboard_btn_Monthly, sc.Leaderboard_List_Loader,
				sc.Leaderboard_Lists);
			Put(sc.Leaderboard_Lists, sc.Leaderboard_PlayerNames, sc.Leaderboard_Scores);

			// Everything listed starts inactive. btn_Login stays active while btn_Logoff is off,
			// and Leaderboard_btn_nextStage stays active while prevStage is off.
			Off(sc.AntiCheat, sc.LoadingScreen, sc.Menu, sc.Menu_BlackFade, sc.btn_Logoff, sc.Menu_MAIN, sc.Menu_STATS, sc.Menu_OPTIONS,
				sc.Menu_OPTIONS_GAMEPLAY, sc.Menu_OPTIONS_SOUND, sc.Menu_OPTIONS_GRAPHICS, sc.Menu_CREDITS, sc.GenderBender, sc.IntroGuide,
				sc.IntroGuide_Fade, sc.IntroGuide_Window, sc.IntroGuide_01_Welcome, sc.IntroGuide_02_Collectables, sc.IntroGuide_btn_InvisibleNext,
				sc.IntroGuide_Menu_Icon, sc.IntroGuide_Menu_Arrow, sc.IntroGuide_Menu_Text, sc.IntroGuide_Gear_Icon, sc.IntroGuide_Gear_Arrow,
				sc.IntroGuide_Gear_Text, sc.IntroGuide_Costumes_Icon, sc.IntroGuide_Costumes_Arrow, sc.IntroGuide_Costumes_Text, sc.IntroGuide_Run_Icon,
				sc.IntroGuide_Run_Arrow, sc.IntroGuide_Run_Text, sc.ZalverenAccountMain, sc.ZalverenAccountLoginSignupChoice, sc.ZalverenAccountLogin,
				sc.ZalverenAccountSignup, sc.Menu_StarShop, sc.StarShop_InitialScreen, sc.StarShop_GearScreen, sc.StarShop_CostumeScreen,
				sc.StarShop_StarPurchase, sc.costumeModel, sc.Leaderboard_Main, sc.Leaderboard_Lists, sc.Leaderboard_btn_prevStage, sc.DEBUG_BUTTON);
			sc.StarShop_Gear_TXT_NothingEquipped.text = "Nothing equipped";
			// GetComponentInChildren returns null if btn_Menu has no Text below it, and setting
			// text would then throw.
			sc.btn_Menu.GetComponentInChildren<Text>().text = "Menu";
		}
	}
}
