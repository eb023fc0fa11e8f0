/*
 * Drives the title, stage map, menus, star shop, account screens and back key through HostRun.Run.
 * Run starts the host as its own process, feeds it the newline-separated commands and returns
 * everything it printed. Each "show" lists the current screen ending with "(end of screen)", so
 * splitting the output on that marker gives one string per show, in order. Tests that check
 * persistence pass the same prefs path to two runs and then read the JSON file. CostumeRotateTests
 * and MapAnimationTests instead run the host in this process through HostRun.OnMap so they can
 * read object transforms directly.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The title, stage map, menus, star shop, back key and the no-server account and leaderboard paths, run
// through the host: the Title and LevelSelect scenes stepped frame by frame by the host's own loop, as a
// player starts the game.
public class TitleAndMapTests
{
	// From the title to the stage map with a save of a returning player.
	const string ToMap = "click title_btn_continue\nwait 1\n";

	/// <summary>
	/// Fails the test if the output mentions an exception anywhere. This also covers commands whose
	/// screens are never asserted on.
	/// </summary>
	static void Clean(string output)
	{
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TitleLoadsAndTapToPlayContinues()
	{
		// No prefs path is given, so the run starts from an empty save and tapping to play leads
		// to the gender choice.
		string o = HostRun.Run("wait 1\nshow\nclick title_btn_continue\nshow");
		Clean(o);
		Assert.Contains("text title_texTapToPlay", o);
		Assert.Contains("button title_btn_continue", o);
		Assert.Contains("button btn_Male", o);
		Assert.Contains("button btn_Female", o);
	}

	[Fact]
	public void GenderChoiceIsRemembered()
	{
		// The path is only named here. The first run creates the file, and because the path is
		// passed in, Run does not delete it, so the second run sees the first run's save.
		string prefs = HostRun.TempPrefs();
		string first = HostRun.Run("wait 1\nclick title_btn_continue\nclick btn_Female\nwait 1\nshow", prefs);
		string second = HostRun.Run("wait 1\nclick title_btn_continue\nwait 1\nshow", prefs);
		Clean(first + second);
		Assert.Contains("text levelText: Forest", first);
		// The second run skips the gender choice and goes straight to the map.
		Assert.DoesNotContain("button btn_Male", second);
		Assert.Contains("text levelText: Forest", second);
		Assert.Contains("\"Gender\": 1", File.ReadAllText(prefs));
	}

	[Fact]
	public void IntroGuideSixStepsThenAccountPrompt()
	{
		string prefs = HostRun.TempPrefs();
		// Six steps in all: two Next clicks and four InvisibleNext clicks. The shows fall after
		// the first, second, fifth and sixth steps.
		string o = HostRun.Run("click title_btn_continue\nclick btn_Male\nwait 1\nshow\nclick IntroGuide_btn_Next\nshow\nclick IntroGuide_btn_Next\n"
			+ "click IntroGuide_btn_InvisibleNext\nclick IntroGuide_btn_InvisibleNext\nclick IntroGuide_btn_InvisibleNext\nshow\n"
			+ "click IntroGuide_btn_InvisibleNext\nshow", prefs);
		Clean(o);
		string[] screens = o.Split("(end of screen)");
		Assert.Contains("text IntroGuide_01_Welcome", screens[0]);
		Assert.Contains("text IntroGuide_02_Collectables", screens[1]);
		Assert.Contains("text IntroGuide_Run_Text", screens[2]);
		// After the sixth step the guide is gone and the account choice takes its place.
		Assert.Contains("button ZalverenAccountChoice_Signup", screens[3]);
		Assert.DoesNotContain("IntroGuide", screens[3]);
		// The same prefs file now records the finished intro, so a new run reaches the map without
		// the guide.
		string again = HostRun.Run(ToMap + "show", prefs);
		Assert.DoesNotContain("IntroGuide", again);
	}

	[Fact]
	public void MapMovesBetweenUnlockedStagesOnly()
	{
		// With only stage 1 unlocked, Move_UP is inactive, and the host reports that the click
		// target is missing instead of clicking it.
		string locked = HostRun.Run(ToMap + "click Move_UP\nshow", HostRun.Save(stages: 1));
		Assert.Contains("no active object named Move_UP", locked);
		// A drag with a positive vertical delta moves up one stage like Move_UP, and a negative
		// one moves back down. 6 s of frames follow each move.
		string o = HostRun.Run(ToMap + "click Move_UP\nwait 6\nshow\ntouch Moved 500 500 0 40\nwait 6\nshow\ntouch Moved 500 500 0 -40\nwait 6\nshow", HostRun.Save(stages: 3));
		Clean(locked + o);
		string[] screens = o.Split("(end of screen)");
		Assert.Contains("text levelText: Farm", screens[0]);
		Assert.Contains("button Move_DOWN", screens[0]);
		Assert.Contains("text levelText: Mountain Trail", screens[1]);
		// Stage 3 is the highest one unlocked here, so no up button is listed there.
		Assert.DoesNotContain("button Move_UP", screens[1]);
		Assert.Contains("text levelText: Farm", screens[2]);
	}

	[Fact]
	public void MapMovesToAndFromTheFifthStage()
	{
		// Four ups from stage 1 reach stage 5, and one down returns to stage 4.
		string o = HostRun.Run(ToMap + "click Move_UP\nwait 6\nclick Move_UP\nwait 6\nclick Move_UP\nwait 6\nclick Move_UP\nwait 6\nshow\n"
			+ "click Move_DOWN\nwait 6\nshow", HostRun.Save(stages: 5));
		Clean(o);
		string[] screens = o.Split("(end of screen)");
		Assert.Contains("text levelText: City", screens[0]);
		Assert.Contains("text levelText: Snowy Tops", screens[1]);
	}

	[Fact]
	public void ShopWorksAfterARunStartedWhileItsScreenAnimated()
	{
		// Escape is pressed 2 s into opening the costume shop, before a run is started. After the
		// run, the gear shop is opened and backed out of twice.
		string o = HostRun.Run(ToMap + "click btn_Shortcut_Costumes\nwait 2\nkey Escape\nclick playButton\nwait 3\nclick btn_Menu\nclick btn_ExitToMap\n"
			+ "click Button_YES\nwait 2\nclick btn_EndFirstNext\nclick EndBackToMap\nwait 2\nclick btn_Shortcut_Gear\nwait 2\nclick btn_starshopBack\n"
			+ "wait 2\nclick btn_starshopBack\nwait 2\nshow", HostRun.Save());
		Clean(o);
		Assert.Contains("button btn_Shortcut_Gear", o);
		// Looks only at the text after the last map listing, where the shop must already be
		// closed.
		Assert.DoesNotContain("btn_starshopBack", o.Substring(o.LastIndexOf("text levelText")));
	}

	[Fact]
	public void MenuStatsCreditsAndOptionsKept()
	{
		string prefs = HostRun.Save();
		// The first run flips vibrate and music off; the second run, on the same file, must show
		// both still off.
		string o = HostRun.Run(ToMap + "click btn_Menu\nclick btn_Stats\nshow\nclick btn_statsBack\nclick btn_Credits\nclick btn_creditsMusicURL\n"
			+ "click btn_creditsBack\nclick btn_Options\nclick btn_OptGame\nclick btn_gameVibrate\nclick btn_gameBack\nclick btn_OptAudio\n"
			+ "click btn_soundMusic\nclick btn_soundBack\nclick btn_OptBack\nclick btn_mainBack\nwait 1\nclick btn_Menu\nclick btn_Resume\nwait 1\nshow", prefs);
		string again = HostRun.Run(ToMap + "click btn_Menu\nclick btn_Options\nclick btn_OptGame\nshow\nclick btn_gameBack\nclick btn_OptAudio\nshow", prefs);
		Clean(o + again);
		Assert.Contains("text text_StarsEarned: 0", o);
		Assert.Contains("text text_DistanceRanTotal: 0ft", o);
		Assert.Contains("text text_TimeInGameTotal: 0d 0h 0m 0s", o);
		Assert.Contains("http://composer.example/", o);
		Assert.Contains("Vibrate: <color=red>OFF</color>", again);
		Assert.Contains("Music: <color=red>OFF</color>", again);
		// Taken from the second show, after the menu was closed with Resume.
		string closed = o.Split("(end of screen)")[1];
		Assert.Contains("button btn_Menu", closed);
		Assert.DoesNotContain("button btn_Resume", closed);
	}

	[Fact]
	public void GenderSwitchInMenu()
	{
		string prefs = HostRun.Save();
		// The menu lists the button for the saved gender 0. Clicking it stores 1 and swaps the
		// listed button, as the assertions below check.
		string o = HostRun.Run(ToMap + "click btn_Menu\nshow\nclick btn_genderMale\nshow", prefs);
		Clean(o);
		string[] screens = o.Split("(end of screen)");
		Assert.Contains("button btn_genderMale", screens[0]);
		Assert.Contains("button btn_genderFemale", screens[1]);
		Assert.Contains("\"Gender\": 1", File.ReadAllText(prefs));
	}

	[Fact]
	public void GearNeedsStarsThenBuysEquipsUpgrades()
	{
		// With 0 stars the purchase is refused with a notice.
		string poor = HostRun.Run(ToMap + "click btn_Shortcut_Gear\nclick StarShop_Gear_BTN_GearItem_1\nclick StarShop_Gear_BTN_BuyGear\nshow", HostRun.Save(stars: 0));
		Assert.Contains("text text: Sorry, you do not have enough Stars.", poor);
		string prefs = HostRun.Save(stars: 200);
		string o = HostRun.Run(ToMap + "click btn_Shortcut_Gear\nclick StarShop_Gear_BTN_GearItem_1\nclick StarShop_Gear_BTN_BuyGear\nshow\n"
			+ "click StarShop_Gear_BTN_EquipGear\nshow\nclick StarShop_Gear_BTN_EquipGear\nclick StarShop_Gear_BTN_UpgradeGear\nshow", prefs);
		Clean(poor + o);
		string[] screens = o.Split("(end of screen)");
		// Worked stars: 200 minus 25 for the purchase is 175. The gear is shown equipped right
		// after buying, and the next equip click unequips it.
		Assert.Contains("text StarShop_Gear_TXT_TotalStars: 175", screens[0]);
		Assert.Contains("text StarShop_Gear_TXT_Equip: EQUIPPED", screens[0]);
		Assert.Contains("text StarShop_Gear_TXT_Equip: Tap to Equip", screens[1]);
		Assert.Contains("text StarShop_Gear_TXT_Name: Pickaxe LVL2", screens[2]);
		// After equipping again and upgrading, 175 minus 100 leaves 75. The maximum-level text
		// replaces the upgrade offer.
		Assert.Contains("text StarShop_Gear_TXT_TotalStars: 75", screens[2]);
		Assert.Contains("text StarShop_Gear_TXT_NoUpgrade", screens[2]);
	}

	[Fact]
	public void CostumePreviewBuyAndEquipSwitchesGender()
	{
		string poor = HostRun.Run(ToMap + "click btn_Shortcut_Costumes\nclick StarShop_Costume_BTN_PlayerCostumeMale_1\nclick StarShop_Costume_BTN_BuyCostume\nshow", HostRun.Save(stars: 0));
		Assert.Contains("text text: You do not have enough Stars to purchase this Costume.", poor);
		string prefs = HostRun.Save(stars: 200);
		// Picking a female costume shows its preview with a buy button. After buying, picking it
		// again shows it equipped.
		string o = HostRun.Run(ToMap + "click btn_Shortcut_Costumes\nclick StarShop_Costume_BTN_PlayerCostumeFemale_1\nshow\n"
			+ "click StarShop_Costume_BTN_BuyCostume\nclick StarShop_Costume_BTN_PlayerCostumeFemale_1\nshow", prefs);
		Clean(poor + o);
		string[] screens = o.Split("(end of screen)");
		Assert.Contains("text StarShop_Costume_Name: Amazonian", screens[0]);
		Assert.Contains("button StarShop_Costume_BTN_BuyCostume", screens[0]);
		Assert.Contains("button StarShop_Costume_BTN_EquipCostume (not interactable): [EQUIPPED]", screens[1]);
		// The save started with Gender 0, so equipping the female costume also switches the saved
		// gender.
		Assert.Contains("\"Gender\": 1", File.ReadAllText(prefs));
	}

	[Fact]
	public void RealMoneyItemsGrantNothingAndRestoreReports()
	{
		string prefs = HostRun.Save(stars: 5);
		// Both real-money buttons are clicked. Their "not paid" result must leave the file's 5
		// stars and single unlocked stage as they were.
		string o = HostRun.Run(ToMap + "click btn_Menu\nclick btn_StarShop\nclick StarShop_btn_BuyMore\nclick StarShop_StarPurchase_BTN_BuyStars50\n"
			+ "click StarShop_StarPurchase_BTN_BuyUnlockAllStages\nshow\nclick StarShop_StarPurchase_BTN_RestorePurchases\nshow\n"
			+ "click StarShop_StarPurchase_BTN_Close\nwait 1\nshow", prefs);
		Clean(o);
		string[] screens = o.Split("(end of screen)");
		Assert.Contains("not paid", o);
		Assert.Contains("button StarShop_StarPurchase_BTN_BuyUnlockAllStages: $0.99 USD", screens[0]);
		Assert.Contains("text text: Successfully synchronized past lifetime purchases.", screens[1]);
		Assert.Contains("button StarShop_btn_BuyMore", screens[2]);
		Assert.DoesNotContain("StarShop_StarPurchase_BTN_Close", screens[2]);
		Assert.Contains("\"soomla.balance.id_currency_star\": \"5\"", File.ReadAllText(prefs));
		Assert.Contains("\"soomla.kv.e_StagesUnlocked\": \"1\"", File.ReadAllText(prefs));
	}

	[Fact]
	public void LoginWithoutServerFailsAndSignupChecksFields()
	{
		// The account address points at a local port where the test expects no server, so the
		// login fails. Each "click Button" dismisses the notice before the next step.
		string o = HostRun.Run(ToMap + "click btn_Menu\nclick btn_Login\ntype ZalverenAccountLogin_InputUsername runner\n"
			+ "type ZalverenAccountLogin_InputPassword secret\nclick ZalverenAccountLogin_btnLogin\nwait 1\nshow\nclick Button\n"
			+ "click ZalverenAccountLogin_btnCancel\nclick ZalverenAccountChoice_Signup\nwait 1\nclick Button\nclick ZalverenAccountSignup_btnCreate\nshow\nclick Button\n"
			+ "type ZalverenAccountSignup_InputUsername runner\ntype ZalverenAccountSignup_InputPassword secret\n"
			+ "type ZalverenAccountSignup_InputEmail a@b.example\ntype ZalverenAccountSignup_InputConfirmEmail c@d.example\n"
			+ "click ZalverenAccountSignup_btnCreate\nshow", HostRun.Save(), apiBase: "http://127.0.0.1:9");
		Clean(o);
		string[] screens = o.Split("(end of screen)");
		Assert.Contains("text text: Failed to login", screens[0]);
		Assert.Contains("text text: Please type in a Username.", screens[1]);
		// The signup is checked twice: once with every field empty, then with all fields filled
		// but differing emails.
		Assert.Contains("text text: The email addresses do not match.", screens[2]);
	}

	[Fact]
	public void LeaderboardWithoutLoginOpensAccountPrompt()
	{
		// Without a login, the leaderboard button opens the account choice instead of the board.
		string o = HostRun.Run(ToMap + "click btn_Menu\nclick btn_Leaderboard\nshow", HostRun.Save());
		Clean(o);
		Assert.Contains("button ZalverenAccountChoice_Login", o);
		Assert.DoesNotContain("Leaderboard_btn_Close", o);
	}

	[Fact]
	public void BackKeyClosesPanelsThenAsksToExit()
	{
		// The first Escape closes Options back to the menu, the second closes the menu, and the
		// third asks to exit.
		string o = HostRun.Run(ToMap + "click btn_Menu\nclick btn_Options\nkey Escape\nshow\nkey Escape\nwait 1\nkey Escape\nshow\nclick Button_YES\nshow", HostRun.Save());
		Clean(o);
		string[] screens = o.Split("(end of screen)");
		Assert.Contains("button btn_Options", screens[0]);
		Assert.DoesNotContain("btn_OptGame", screens[0]);
		Assert.Contains("text text: Are you sure you want to exit Runzee?", screens[1]);
		Assert.Equal(3, screens.Length);	// Yes quit the game before the last show
	}
}

// The costume preview turns while a rotate button is held: the host's scenes and loop run in this process so the
// test can read the model's rotation.
[Collection("Statics")]
public class CostumeRotateTests
{
	[Fact]
	public void RotateButtonTurnsPreviewWhileHeld()
	{
		// This save has no control type, stars or stage keys, unlike HostRun.Save.
		string prefs = HostRun.TempPrefs();
		File.WriteAllText(prefs, "{ \"HasData\": 1, \"Gender\": 0, \"CompletedIntro\": 1 }");
		HostRun.OnMap(prefs, () => {
			Assert.True(Host.Program.Command("click btn_Shortcut_Costumes"));
			Transform preview = GameObject.Find("StarShop_CostumePlayer").transform;
			float before = preview.rotation.eulerAngles.y;
			Host.Program.Command("press StarShop_Costume_BTN_RotateLeft");
			Host.Program.Command("wait 1");
			Host.Program.Command("release StarShop_Costume_BTN_RotateLeft");
			float turned = preview.rotation.eulerAngles.y;
			Host.Program.Command("wait 1");
			float after = preview.rotation.eulerAngles.y;
			// Adding 360 before the modulo keeps the turn positive when the angle wraps past 0°.
			// One held second must turn the preview between 80° and 140°.
			Assert.InRange((turned - before + 360f) % 360f, 80f, 140f);
			// After release, a further second of frames must leave the rotation where it stopped.
			Assert.Equal(turned, after, 2);
		});
	}
}

// Menus queued with the slide-out or with animated children, the map's sway and notices the map has no window for:
// the host's scenes and loop run in this process, so a test can queue them as the game's scripts do and read the objects.
[Collection("Statics")]
public class MapAnimationTests
{
	// Opens the map from a returning player's save and runs the check there.
	static void OnMap(System.Action check)
	{
		// Each call writes a new save file, so no test reads another's prefs.
		HostRun.OnMap(HostRun.Save(), check);
	}

	[Fact]
	public void SlideTopOutMovesTheMenuUpThenHidesIt()
	{
		OnMap(() => {
			GameObject menu = DataController.stageControl.StarShop_InitialScreen;
			menu.SetActive(true);
			Vector3 start = menu.transform.position;
			MenuController.Queue(menu, MenuController.WINDOW_TYPE_SLIDE_TOP_OUT);
			Host.Program.Command("wait 0.4");
			// 0.4 s after queuing, the menu must already be more than 100 units above its start.
			Assert.True(menu.transform.position.y > start.y + 100f);
			Host.Program.Command("wait 1");
			Assert.False(menu.activeSelf);
			// Once hidden, the menu is back at its starting height, so the next opening starts in
			// place.
			Assert.Equal(start.y, menu.transform.position.y, 2);
		});
	}

	[Fact]
	public void CenterShrinkWithChildrenGivesThemBackTheirScales()
	{
		OnMap(() => {
			Transform menu = DataController.stageControl.StarShop_InitialScreen.transform;
			menu.gameObject.SetActive(true);
			menu.GetChild(0).localScale = new Vector3(0.8f, 0.6f, 1f);
			// Gives the child an uneven scale first, so the check can tell that the shrink put
			// back this exact scale rather than a default one.
			MenuController.Queue(menu.gameObject, MenuController.WINDOW_TYPE_CENTER_SHRINK, 0.3f, true);
			Host.Program.Command("wait 1");
			Assert.False(menu.gameObject.activeSelf);
			Assert.Equal(new Vector3(0.8f, 0.6f, 1f), menu.GetChild(0).localScale);
		});
	}

	[Fact]
	public void SwayKeepsTheHeadingOfTheMapsScenery()
	{
		OnMap(() => {
			Transform tree = GameObject.Find("Tree_0").transform;
			tree.localRotation = Quaternion.Euler(0f, 30f, 0f);
			for (int i = 0; i < 10; i++) {
				// Steps one frame at a time for ten frames of 1/30 s. The tree's set heading of
				// 30° must hold at each frame, not just at the end.
				EngineHost.Step(1f / 30f);
				Assert.InRange(tree.localEulerAngles.y, 29.9f, 30.1f);
			}
		});
	}

	[Fact]
	public void StarsNoticeOnTheMapIsDroppedAndTheNextShows()
	{
		OnMap(() => {
			// The stars counter notice is queued first. The map has no window for it, so it must
			// be dropped, and the top text notice must show within 1 s.
			RZ_Notification.Add(DataController.NOTIFY_COUNTER_STARS, "x 1");
			RZ_Notification.Add(DataController.NOTIFY_TEXT_TOP, "next notice");
			Host.Program.Command("wait 1");
			GameObject top = GameObject.Find("Top_Notification");
			Assert.NotNull(top);
			Assert.Equal("next notice", top.transform.FindChild("text").GetComponent<UnityEngine.UI.Text>().text);
		});
	}
}
