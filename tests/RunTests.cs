using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

// The run: the host started as a player starts it, from the stage map's play button (GameMain scene),
// stepped by the host's own loop. With a fixed seed the runs repeat exactly.
public class RunTests
{
	// From the title through the stage map's play button into a run of stage 1.
	const string Play = "click title_btn_continue\nwait 1\nclick playButton\n";

	static string[] Screens(string output)
	{
		Assert.DoesNotContain("Exception", output);
		return output.Split("(end of screen)");
	}

	static string Repeat(string lines, int n)
	{
		return string.Concat(Enumerable.Repeat(lines, n));
	}

	static float Slider(string screen, string name)
	{
		string line = screen.Split('\n').First(l => l.StartsWith("slider " + name + ": "));
		return float.Parse(line.Substring(line.IndexOf(": ") + 2), CultureInfo.InvariantCulture);
	}

	[Fact]
	public void RunStartsWithControlChoiceStageLabelScoreAndBattery()
	{
		string[] s = Screens(HostRun.Run("wait 1\nclick title_btn_continue\nclick btn_Female\nwait 1\nclick playButton\nwait 1\nshow\n"
			+ "click ChooseControls_btn_Standard\nshow\nclick ChooseControls_btn_Choose\nwait 3\nshow"));
		Assert.Contains("text ChooseControls_txt_Description: Choose your preferred control type at the top.", s[0]);
		Assert.DoesNotContain("button ChooseControls_btn_Choose", s[0]);
		Assert.Contains("button ChooseControls_btn_Standard (not interactable)", s[1]);
		Assert.Contains("button ChooseControls_btn_Choose: Choose", s[1]);
		Assert.Contains("text StageLabel: Forest", s[2]);
		Assert.Contains("text StageNumber: 1-1", s[2]);
		Assert.Contains("text ScoreText: 0", s[2]);
		Assert.DoesNotContain("ChooseControls", s[2]);
		Assert.InRange(Slider(s[2], "BatteryLevel"), 95f, 100f);
	}

	[Fact]
	public void PinsScoreAndTheStarGivesAStarAndTheNextSubLevel()
	{
		// Holding jump, the runner hops over most obstacles and reaches the star at the end of sub-level 1.
		string[] s = Screens(HostRun.Run(Play + "axis Vertical 1\nwait 30\nshow\nwait 110\n" + Repeat("wait 3\nshow\n", 30), HostRun.Save()));
		Assert.NotEqual("0", s[0].Split('\n').First(l => l.StartsWith("text ScoreText: ")).Substring(16));
		string star = s.FirstOrDefault(x => x.Contains("text text: x 1"));
		Assert.NotNull(star);
		Assert.Contains("text StageNumber: 1-2", star);
		Assert.InRange(Slider(star, "BatteryLevel"), 90f, 100f);
	}

	[Fact]
	public void ObstaclesSmackTheRunnerAndAPitEndsTheRun()
	{
		string o = HostRun.Run(Play + "axis Vertical 1\nwait 300\nshow", HostRun.Save());
		string[] s = Screens(o);
		Assert.Contains("Analytics.CustomEvent: HitObstacle5Secs", o);
		Assert.Contains("Handheld.Vibrate", o);
		Assert.Contains("text EndText: You fell in a hole and had to call for help..", s[0]);
	}

	[Fact]
	public void EmptyBatteryOffersAContinueThatRunsOutAfterFiveSeconds()
	{
		// In the left lane the runner misses the batteries of the center lane; it drains in about 120 s. The screen is
		// listed every second from 110 s on; the offer stays 5 s.
		string[] s = Screens(HostRun.Run(Play + "wait 4\naxis Horizontal -1\naxis Horizontal 0\nwait 110\n" + Repeat("show\nwait 1\n", 40)
			+ "wait 6\nshow", HostRun.Save()));
		string offer = s.FirstOrDefault(x => x.Contains("text ContinueWithStar_txt_Cost: 1"));
		Assert.NotNull(offer);
		Assert.Contains("button ContinueWithStar_btn_UseStar (not interactable)", offer);
		Assert.Contains("button ContinueWithAd_btn_WatchAd: Watch Ad", offer);
		Assert.Contains("text EndText: Your phone is out of power!", s[s.Length - 2]);
	}

	[Fact]
	public void WatchingTheAdRefillsTheBattery()
	{
		string o = HostRun.Run(Play + "wait 4\naxis Horizontal -1\naxis Horizontal 0\nwait 110\n" + Repeat("click ContinueWithAd_btn_WatchAd\n", 16)
			+ "show", HostRun.Save());
		string[] s = Screens(o);
		Assert.Contains("Advertisement.Show: rewardedVideo", o);
		Assert.InRange(Slider(s[0], "BatteryLevel"), 60f, 100f);
		Assert.DoesNotContain("EndText", s[0]);
	}

	[Fact]
	public void PauseMenuOptionsStopRunEndScreensRetryAndBackToMap()
	{
		string[] s = Screens(HostRun.Run(Play + "wait 2\nclick btn_Menu\nshow\nclick btn_Options\nclick btn_OptGame\nshow\nclick btn_gameVibrate\nshow\n"
			+ "click btn_gameBack\nclick btn_OptBack\nclick btn_Resume\nshow\nkey Escape\nshow\nclick btn_Resume\nsuspend\nshow\n"
			+ "click btn_ExitToMap\nshow\nclick Button_YES\nshow\nwait 3\nclick btn_EndFirstNext\nshow\nclick EndRetry\nwait 1\nshow\n"
			+ "click btn_Menu\nclick btn_ExitToMap\nwait 4\nclick Button_YES\nwait 3\nclick btn_EndFirstNext\nclick EndBackToMap\nwait 1\nshow", HostRun.Save()));
		Assert.Contains("button btn_Resume: Resume", s[0]);
		Assert.Contains("button btn_ExitToMap: Exit to Map", s[0]);
		Assert.Contains("button btn_gameVibrate: Vibrate: <color=#00FF00>ON</color>", s[1]);
		Assert.Contains("Control: <color=lightblue>STANDARD</color>", s[1]);
		Assert.Contains("button btn_gameVibrate: Vibrate: <color=red>OFF</color>", s[2]);
		Assert.DoesNotContain("btn_Resume", s[3]);
		Assert.Contains("button btn_Resume", s[4]);		// Escape pauses
		Assert.Contains("button btn_Resume", s[5]);		// so does the app going to the background
		Assert.Contains("text text: Are you sure you want to stop your run?", s[6]);
		Assert.Contains("button Button_YES: Yes", s[6]);
		Assert.Contains("text EndText: You head back after an adventurous run.", s[7]);
		Assert.DoesNotContain("btn_EndFirstNext", s[7]);	// shown 2.5 s after the end
		Assert.Contains("button EndRetry: Retry", s[8]);
		Assert.Contains("button EndBackToMap: Back to Map", s[8]);
		Assert.Contains("text EndFinal_txt_Greenies:", s[8]);
		Assert.Contains("text StageNumber: 1-1", s[9]);
		Assert.Contains("text ScoreText: 0", s[9]);
		Assert.Contains("text levelText: Forest", s[10]);
		Assert.Contains("button playButton", s[10]);
	}

	[Fact]
	public void RetryAfterAPitFallStartsANewRun()
	{
		string o = HostRun.Run(Play + "axis Vertical 1\nwait 300\naxis Vertical 0\nclick btn_EndFirstNext\nclick EndRetry\nwait 1\nshow\nwait 10\nshow", HostRun.Save());
		string[] s = Screens(o);
		Assert.Contains("StageFail {ReasonID=103}", o);
		Assert.Contains("text StageLabel: Forest", s[0]);
		Assert.Contains("text StageNumber: 1-1", s[0]);
		Assert.DoesNotContain("EndText", s[1]);
	}

	[Fact]
	public void LifetimeStatsAreKeptAndSaved()
	{
		string prefs = HostRun.Save();
		string o = HostRun.Run(Play + "wait 30\nclick btn_Menu\nclick btn_ExitToMap\nwait 4\nclick Button_YES\nwait 3\nclick btn_EndFirstNext\nclick EndBackToMap\n"
			+ "wait 1\nclick btn_Menu\nclick btn_Stats\nshow", prefs);
		string again = HostRun.Run("click title_btn_continue\nwait 1\nclick btn_Menu\nclick btn_Stats\nshow", prefs);
		string[] s = Screens(o + again);
		foreach (string screen in new[] { s[0], s[1] }) {
			Assert.Contains("text text_AttemptedRunsTotal: 1", screen);
			Assert.DoesNotContain("text text_ObstaclesHitTotal: 0", screen);
			Assert.DoesNotContain("text text_DistanceRanTotal: 0ft", screen);
			Assert.DoesNotContain("text text_TimeInGameTotal: 0d 0h 0m 0s", screen);
		}
		Assert.Contains("text text_ObstaclesHitTotal:", s[0]);
		Assert.Equal(s[0].Split('\n').Where(l => l.StartsWith("text text_")), s[1].Split('\n').Where(l => l.StartsWith("text text_")));
		Assert.Contains("\"Stats\"", File.ReadAllText(prefs));
	}

	[Fact]
	public void DebugAdButtonShowsTheVideoAndLogsTheResult()
	{
		string o = HostRun.Run("wait 1\ngui Show Ad\nwait 1");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("Advertisement.Show: rewardedVideo", o);
		Assert.Contains("Finished", o.Substring(o.IndexOf("Advertisement.Show")));
	}
}

// The rules the run rests on, and the run's controls: the host's scenes and loop run in this process, so the tests
// can read and set the scripts' state. Each test starts a run the way Retry does.
[Collection("Statics")]
public class RunRuleTests
{
	static bool booted;

	static void Cmd(params string[] lines)
	{
		foreach (string line in lines)
			Host.Program.Command(line);
	}

	// A new run on the stage (1 unless given) with the runner kept from the map (the first time: title, map, one runner).
	static TorvonoEngine NewRun(int level = 1)
	{
		if (!booted) {
			booted = true;
			EngineHost.UsePrefsFile(HostRun.Save());
			Host.Program.Start();
			Cmd("click title_btn_continue", "wait 1");
			// A host started earlier in this process may have left its runner: keep one.
			PlayerController[] runners = UnityEngine.Object.FindObjectsOfType<PlayerController>();
			for (int i = 1; i < runners.Length; i++)
				UnityEngine.Object.Destroy(runners[i].gameObject);
		}
		EngineHost.SetAxis("Horizontal", 0f);
		EngineHost.SetAxis("Vertical", 0f);
		DataController.CurrentLevel = level;
		DataController.ControlType = 1;
		DataController.GearEquipped = -1;
		TorvonoEngine.pooDrag = false;
		TorvonoEngine.test = false;
		EngineHost.LoadScene("GameMain");
		Cmd("wait 0.1");
		return DataController.torvonoEngine;
	}

	// Runs frames until the condition holds (at most the given seconds).
	static void Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 1f / 30f)
			Cmd("wait 0.03");
		Assert.True(done());
	}

	// A one-row pattern: ground, obstacle, pin and powerup per lane.
	static LevelPattern Row(int[] ground, int[] obstacles, float[] pins, float[] powerups)
	{
		LevelPattern p = new LevelPattern(1);
		p.SetGround(new int[1, 3] { { ground[0], ground[1], ground[2] } });
		p.SetObstacles(new int[1, 3] { { obstacles[0], obstacles[1], obstacles[2] } });
		p.Pins = new float[1, 3] { { pins[0], pins[1], pins[2] } };
		p.Powerups = new float[1, 3] { { powerups[0], powerups[1], powerups[2] } };
		return p;
	}

	// Feeds the pattern as the next row; returns the objects that row brought onto the track, and the row's tiles
	// as FieldRenderer laid them (ground texture, and whether an obstacle closes the lane).
	static List<GameObject> Spawn(LevelPattern p, bool mirrored, out int[] tiles, out bool[] closed)
	{
		HashSet<GameObject> before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<GameObject>());
		GroundGenerator.curPattern = p;
		GroundGenerator.patternRow = 0;
		DataController.MirroredPattern = mirrored;
		Until(() => GroundGenerator.curPattern != p, 1f);
		tiles = new int[3];
		closed = new bool[3];
		for (int i = 0; i < 3; i++) {
			tiles[i] = FieldRenderer.GetMapTile(i, 0);
			closed[i] = FieldRenderer.GetMapObject(i, 0);
		}
		Cmd("wait 0.03");
		return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => !before.Contains(g)).ToList();
	}

	static List<GameObject> Spawn(LevelPattern p)
	{
		int[] tiles;
		bool[] closed;
		return Spawn(p, false, out tiles, out closed);
	}

	// From now on the track holds only plain ground (FieldRenderer's test pattern), so nothing slows the runner.
	static void EmptyTrack()
	{
		TorvonoEngine.test = true;
		TorvonoEngine.testPattern = 0;
		GroundGenerator.CurrentLevelSet = new[] { GroundGenerator.GetIntroPattern() };
	}

	static float X(List<GameObject> made, string name)
	{
		GameObject go = made.Single(g => g.name == name);
		Assert.InRange(go.transform.position.z, 40f, 53f);
		return go.transform.position.x;
	}

	[Fact]
	public void PatternRowSpawnsWhatThePatternHolds()
	{
		NewRun();
		int[] tiles;
		bool[] closed;
		List<GameObject> made = Spawn(Row(new[] { 1, 1, 1 }, new[] { 1, 0, 0 }, new[] { 0f, 2f, 0f }, new[] { 0f, 0f, 2f }), false, out tiles, out closed);
		Assert.Equal(-2f, X(made, "Rock(Clone)"), 1);
		Assert.Equal(0f, X(made, "Pin_Mystery(Clone)"), 1);
		Assert.Equal(2f, X(made, "Battery_REG(Clone)"), 1);
		Assert.Equal(1f, made.Single(g => g.name == "Pin_Mystery(Clone)").transform.position.y, 1);
		// The row's tiles: the obstacle's lane is closed to lane changes.
		Assert.Equal(new[] { true, false, false }, closed);
		Assert.Equal(new[] { 1, 1, 1 }, tiles);
	}

	[Fact]
	public void MirroredPatternSwapsObjectsButNotPits()
	{
		NewRun();
		int[] tiles;
		bool[] closed;
		List<GameObject> made = Spawn(Row(new[] { 1, 1, 0 }, new[] { 1, 0, 0 }, new[] { 0f, 0f, 2f }, new[] { 0f, 2f, 0f }), true, out tiles, out closed);
		Assert.Equal(2f, X(made, "Rock(Clone)"), 1);
		Assert.Equal(-2f, X(made, "Pin_Mystery(Clone)"), 1);
		Assert.Equal(0f, X(made, "Battery_REG(Clone)"), 1);
		Assert.Equal(new[] { false, false, true }, closed);
		Assert.Equal(new[] { 1, 1, 0 }, tiles);		// the pit stays where the pattern has it
	}

	[Fact]
	public void RunnerFallsIntoAPitUnderItsLaneAndTheRunEnds()
	{
		TorvonoEngine te = NewRun();
		EmptyTrack();
		Cmd("wait 1");
		Spawn(Row(new[] { 1, 0, 1 }, new[] { 0, 0, 0 }, new[] { 0f, 0f, 0f }, new[] { 0f, 0f, 0f }));
		Cmd("wait 3");
		Assert.True(TorvonoEngine.playerAlive);
		Until(() => !TorvonoEngine.playerAlive, 2f);
		Assert.Equal(0, FieldRenderer.GetMapTile(1, 16));
		Assert.True(PlayerController.forceFalling);
		Assert.Equal(0f, TorvonoEngine.speed.z);
		Cmd("wait 1");
		Assert.True(GameObject.Find("Player").transform.position.y < -1f);	// through the ground
		Cmd("wait 1");
		Assert.Null(GameObject.Find("Player"));
		Assert.Equal("You fell in a hole and had to call for help..", te.EndText.text);
	}

	[Fact]
	public void MultiplierDropsOneStepEveryFifteenSeconds()
	{
		TorvonoEngine te = NewRun();
		EmptyTrack();	// nothing slows the runner or hands out another multiplier
		DataController.Multiplier = 3;
		TorvonoEngine.multiplierTime = TorvonoEngine.gameTime;
		float start = TorvonoEngine.gameTime;
		Until(() => DataController.Multiplier == 2, 20f);
		Assert.InRange(TorvonoEngine.gameTime - start, 15f, 15.1f);
		Assert.Equal("x2", te.MultiplierText.text);
		Assert.True(te.MultiplierTimeBar.gameObject.activeInHierarchy);
		start = TorvonoEngine.gameTime;
		Until(() => DataController.Multiplier == 1, 20f);
		Assert.InRange(TorvonoEngine.gameTime - start, 15f, 15.1f);
		Assert.Equal("", te.MultiplierText.text);
		Assert.False(te.MultiplierTimeBar.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ContinueCostRisesByOneUpToFiveAndTheAdResetsIt()
	{
		TorvonoEngine te = NewRun();
		EmptyTrack();
		StoreInventory.GiveItem("id_currency_star", 25);
		foreach (int cost in new[] { 1, 2, 3, 4, 5, 5 }) {
			int stars = StoreInventory.GetItemBalance("id_currency_star");
			DataController.BatteryCharge = 0.01f;
			Cmd("wait 0.1");
			Assert.True(te.ContinueWithStar.activeInHierarchy);
			Assert.True(DataController.isPaused);
			Assert.Equal(cost.ToString(), te.ContinueWithStar_txt_Cost.text);
			Cmd("click ContinueWithStar_btn_UseStar");
			Assert.False(DataController.isPaused);
			Assert.Equal(stars - cost, StoreInventory.GetItemBalance("id_currency_star"));
			Assert.InRange(DataController.BatteryCharge, 59f, 60f);
		}
		DataController.BatteryCharge = 0.01f;
		Cmd("wait 0.1", "click ContinueWithAd_btn_WatchAd");
		Assert.Equal(1, TorvonoEngine.Cost_ToContinue);
		Assert.False(DataController.isPaused);
	}

	[Fact]
	public void OnlyTheStarOfTheFifthSubLevelUnlocksTheNextStage()
	{
		TorvonoEngine te = NewRun();
		EmptyTrack();
		DataController.StagesUnlocked = 1;
		int stars = StoreInventory.GetItemBalance("id_currency_star");
		foreach (int sub in new[] { 4, 5 }) {
			DataController.CurrentSubLevel = sub;
			DataController.PatternCount = 99;	// the next pattern is the outro with the star
			Until(() => DataController.CurrentSubLevel == sub + 1, 15f);
			Assert.Equal(sub == 4 ? 1 : 2, DataController.StagesUnlocked);
		}
		Assert.Equal(stars + 2, StoreInventory.GetItemBalance("id_currency_star"));
		Cmd("wait 0.1");
		Assert.Equal("1-6", te.StageNumber.text);
		Until(() => GameObject.Find("Top_Notification") != null, 10f);
		Assert.EndsWith("is now unlocked!", GameObject.Find("Top_Notification").transform.FindChild("text").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void TrackCurvesOnlyFromSubLevelTwo()
	{
		NewRun();
		EmptyTrack();
		Cmd("wait 5");
		Assert.Equal(0f, TorvonoEngine.xOffset);
		DataController.CurrentSubLevel = 2;
		Cmd("wait 5");
		Assert.NotEqual(0f, TorvonoEngine.xOffset);
	}

	[Fact]
	public void GearBreaksItsObstacleWithoutStoppingTheRunner()
	{
		NewRun();
		EmptyTrack();
		Cmd("wait 1");
		LevelPattern rock = Row(new[] { 1, 1, 1 }, new[] { 0, 1, 0 }, new[] { 0f, 0f, 0f }, new[] { 0f, 0f, 0f });
		DataController.GearEquipped = DataController.GEAR_PICKAXE;
		int level = DataController.GearUnlocked[DataController.GEAR_PICKAXE];
		DataController.GearUnlocked[DataController.GEAR_PICKAXE] = 1;
		Spawn(rock);
		float charge = DataController.BatteryCharge;
		Cmd("wait 4");
		Assert.False(TorvonoEngine.hasSmacked);
		Assert.Equal(TorvonoEngine.maxSpeed, TorvonoEngine.speed.z);
		Assert.InRange(charge - DataController.BatteryCharge, 1.2f + 1.5f, 1.2f + 2.5f);	// 4 s at half drain, plus the pick
		DataController.GearEquipped = -1;
		DataController.GearUnlocked[DataController.GEAR_PICKAXE] = level;
		// A log this time: the pooled rock keeps its broken-by-pickaxe flag when it comes back.
		Spawn(Row(new[] { 1, 1, 1 }, new[] { 0, 3, 0 }, new[] { 0f, 0f, 0f }, new[] { 0f, 0f, 0f }));
		Until(() => TorvonoEngine.hasSmacked, 5f);
		Assert.Equal(0f, TorvonoEngine.speed.z);
		Assert.False(TorvonoEngine.canMove);
	}

	[Fact]
	public void SmackBurstAndOuchStillPlayAfterTheSceneIsLoadedAgain()
	{
		NewRun();
		NewRun();	// the first run's emitters and sound player are gone with its scene
		EmptyTrack();
		DataController.SFXOn = true;
		Cmd("wait 1");
		Spawn(Row(new[] { 1, 1, 1 }, new[] { 0, 1, 0 }, new[] { 0f, 0f, 0f }, new[] { 0f, 0f, 0f }));
		Until(() => TorvonoEngine.hasSmacked, 5f);
		Assert.True(GameObject.Find("SmackRock").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(GameObject.Find("Audio").GetComponent<SoundPlayer>().sfx_Player_Ouch_Male.isPlaying);
	}

	[Fact]
	public void PauseHoldsABoulderThatFallsAfterASmack()
	{
		NewRun(3);
		EmptyTrack();
		Cmd("wait 1");
		Spawn(Row(new[] { 1, 1, 1 }, new[] { 0, 1, 0 }, new[] { 0f, 0f, 0f }, new[] { 0f, 0f, 0f }));
		Cmd("wait 2.5");
		Transform boulder = Spawn(Row(new[] { 1, 1, 1 }, new[] { 5, 0, 0 }, new[] { 0f, 0f, 0f }, new[] { 0f, 0f, 0f }))
			.Single(g => g.name == "Boulder_SMALL(Clone)").transform.GetChild(1);
		Until(() => TorvonoEngine.hasSmacked, 5f);
		Cmd("wait 0.5");
		float falling = boulder.localPosition.y;
		Assert.True(falling > 0f);
		Cmd("click btn_Menu");
		float paused = boulder.localPosition.y;
		Assert.True(paused <= falling);
		Cmd("wait 1");
		Assert.Equal(paused, boulder.localPosition.y);
		Cmd("click btn_Resume");
		Assert.True(boulder.localPosition.y < paused);
	}

	[Fact]
	public void KeysSwipesTapsJumpAndGlide()
	{
		NewRun();
		EmptyTrack();
		Cmd("wait 4");	// the start's border fences have passed the runner's row
		Cmd("axis Horizontal -1", "axis Horizontal 0");
		Assert.Equal(-1, PlayerController.location);
		Assert.Equal(-2f, GameObject.Find("Player").transform.position.x, 2);
		// Blocked: an obstacle in the lane beside the runner.
		FieldRenderer.SetTileCollision(1, 16, true);
		Cmd("axis Horizontal 1", "axis Horizontal 0");
		Assert.Equal(-1, PlayerController.location);
		// Standard control: a swipe right moves one lane; a swipe up jumps.
		Cmd("touch Began 640 360", "touch Moved 700 360 60 0", "touch Ended 700 360");
		Assert.Equal(0, PlayerController.location);
		float jumped = TorvonoEngine.playerControl.timeJumped;
		Cmd("touch Began 640 300", "touch Moved 640 340 0 40");
		Assert.NotEqual(jumped, TorvonoEngine.playerControl.timeJumped);
		Cmd("touch Ended 640 340", "wait 1");
		Assert.True(PlayerController.onGround);
		// Expert control: a tap in a lane's third of the screen moves there at once.
		DataController.ControlType = 2;
		Cmd("touch Began 1200 360", "touch Ended 1200 360");
		Assert.Equal(1, PlayerController.location);
		DataController.ControlType = 1;
		// Keyboard jump.
		jumped = TorvonoEngine.playerControl.timeJumped;
		Cmd("axis Vertical 1");
		Assert.NotEqual(jumped, TorvonoEngine.playerControl.timeJumped);
		Cmd("axis Vertical 0", "wait 1");
		Assert.True(PlayerController.onGround);
		// Jet shoes: falling after a jump turns into a glide with gravity off; releasing the touch ends it.
		DataController.GearEquipped = DataController.GEAR_JETSHOES;
		Cmd("axis Vertical 1", "axis Vertical 0");
		Assert.True(PlayerController.jetPackMode);
		Assert.Equal(0f, Physics.gravity.y);
		Assert.True(GameObject.Find("Player").transform.position.y > 0.5f);
		Cmd("touch Began 640 360", "touch Ended 640 360", "wait 1");
		Assert.Equal(-84f, Physics.gravity.y);
		Assert.True(PlayerController.onGround);
		DataController.GearEquipped = -1;
	}
}
