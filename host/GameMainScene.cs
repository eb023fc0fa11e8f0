// Scene "GameMain": the run. TorvonoEngine with its screens, the track (FieldRenderer "RunzeeMesh" and the side
// strips under one parent), "Generators" with every level's blank prefabs in GroundGenerator's numbering, the
// particles and sounds found by name, the notification windows and the ground the runner lands on. Blank
// placeholders stand for the art; colliders are sized so what reaches the runner's lane touches its box.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
	public static class GameMainScene
	{
		public static void Build()
		{
			// The runner comes from the stage map (kept across scenes); after a pit fall destroyed it, a retry
			// makes a new one here, whose own Start then takes a second pair of PooGas/JetFumes.
			GameObject player = GameObject.Find("Player");
			bool fresh = player == null;
			if (fresh)
				player = LevelSelectScene.Player();
			Runner(player);

			// Start runs in creation order: the engine (GroundGenerator.Init) and the generators (pools) before
			// the track, which spawns from both in its Start.
			TorvonoEngine te = Obj("TorvonoEngine", null, typeof(TorvonoEngine)).GetComponent<TorvonoEngine>();
			te.player = player;
			Generators();
			Audio();
			Particles(fresh);
			Notifications("Top_Notification", "Top_Stars", "Top_Trail");
			Track();
			Screens(te);
		}

		// The runner: layer 9, a rigidbody and a 1x2x1 box standing on its feet. The ground it lands on (layer 8,
		// solid) lies under the three lanes; a pit switches 8/9 collisions off. A start line scrolls away.
		static void Runner(GameObject player)
		{
			player.layer = 9;
			// With the run's gravity (-84) and jump force (4600 over one physics step) a mass of 4 gives a hop of
			// about 3 units, 0.55 s long: over the 2-unit obstacles and up to the high pins (y 4).
			Rigidbody rb = player.GetComponent<Rigidbody>() ?? player.AddComponent<Rigidbody>();
			rb.mass = 4f;
			BoxCollider box = player.GetComponent<BoxCollider>() ?? player.AddComponent<BoxCollider>();
			box.size = new Vector3(1f, 2f, 1f);
			box.center = new Vector3(0f, 1f, 0f);

			GameObject ground = Obj("RunGround", null, typeof(BoxCollider));
			ground.layer = 8;
			ground.transform.position = new Vector3(0f, -1f, 20f);
			ground.GetComponent<BoxCollider>().size = new Vector3(40f, 2f, 120f);

			GameObject start = Obj("StartLine", null, typeof(ScrollGroundToCamera), typeof(AutoDestroy));
			start.tag = "Ground";
			Obj("Stripe", start.transform, typeof(MeshRenderer));
		}

		// ---------------------------------------------------------------- track

		// "RunzeeMesh" and the left/right scenery strips share the parent they slide along z.
		static void Track()
		{
			Transform field = Obj("Field").transform;
			GameObject left = Obj("LeftScene", field, typeof(SceneBlockRenderer));
			left.GetComponent<SceneBlockRenderer>().side = -1;
			GameObject right = Obj("RightScene", field, typeof(SceneBlockRenderer));
			right.GetComponent<SceneBlockRenderer>().side = 1;
			GameObject mesh = Obj("RunzeeMesh", field, typeof(FieldRenderer));
			// Tile row r lies at z 49.5-3r .. 52.5-3r (row 16, the runner's, just ahead of z 0), lanes centred on x 0.
			mesh.transform.localPosition = new Vector3(-3f, 0f, -7.5f);
			FieldRenderer fr = mesh.GetComponent<FieldRenderer>();
			fr.LeftScene = left;
			fr.RightScene = right;
			fr.stageMaterial = new Material[6];
			for (int i = 0; i < fr.stageMaterial.Length; i++)
				fr.stageMaterial[i] = new Material { name = "Stage" + i };
			// A row stays where it spawns: what it holds scrolls itself (ScrollToCamera) at the run's speed, in step
			// with the tile map; a row that moved as well would carry its objects at twice that speed.
			GameObject row = Obj("Row", null, typeof(AutoDestroyRow));
			fr.rowObject = EngineHost.MakePrefab(row);
			fr.shadowObject = Shadow("Shadow");
		}

		// ---------------------------------------------------------------- generators and prefabs

		static void Generators()
		{
			GameObject g = Obj("Generators", null, typeof(ObstacleGenerator), typeof(PinGenerator), typeof(PowerupGenerator),
				typeof(SceneGenerator), typeof(GroundDetailGenerator));

			ObstacleGenerator og = g.GetComponent<ObstacleGenerator>();
			og.LVL01_obstacles = new[] { Block("Rock", 0), Block("Bush", 1), Block("Log", 2), Block("Stump", 2), Poo(), Spring("SpringShroom"),
				Block("Fence_Left", 2), Block("Fence_Right", 2) };
			og.LVL02_obstacles = new[] { Block("Rock", 0), Block("CornPlant", 1, 3), Block("Fence", 2), Block("HayBale", 3), Poo(), Spring("Spring"),
				Block("Crate", 2), Beast("Cow"), Beast("Pig"), Beast("Sheep"), Beast("Horse") };
			og.LVL03_obstacles = new[] { Block("Rock", 0), Block("Bush", 1), Block("Log", 2), Poo(), Boulder(DataController.TYPE_BOULDER_SMALL),
				Boulder(DataController.TYPE_BOULDER_LARGE) };
			og.LVL04_obstacles = new[] { Block("Rock", 0), Block("SnowPile", 5), Block("PineLog", 2, 5), Spring("Spring"),
				Snowball(DataController.TYPE_BOULDER_SMALL), Snowball(DataController.TYPE_BOULDER_LARGE), Block("IceBlock", 5) };
			og.LVL05_obstacles = new GameObject[0];

			// Pins in PinSmack order 201..207: greenie, mystery, x2, x3, x4, blast cap, trail.
			PinGenerator pg = g.GetComponent<PinGenerator>();
			string[] pins = { "Pin_Greenie", "Pin_Mystery", "Pin_Multiply2", "Pin_Multiply3", "Pin_Multiply4", "Pin_BlastCap", "Pin_Trail" };
			pg.pinObject = new GameObject[pins.Length];
			for (int i = 0; i < pins.Length; i++) {
				GameObject pin = Pickup(pins[i], "Pin", typeof(PinSmack), typeof(Hover));
				pin.GetComponent<PinSmack>().pinType = DataController.TYPE_PIN_GREENIE + i;
				pg.pinObject[i] = EngineHost.MakePrefab(pin);
			}
			pg.shadowObject = Shadow("PinShadow");

			// Powerups 1..4: the three batteries (PowerupSmack reads the size from the name) and the star.
			PowerupGenerator pu = g.GetComponent<PowerupGenerator>();
			GameObject star = Pickup("Star", "Star", typeof(StarSmack));
			star.layer = 18;
			pu.powerupObject = new[] { Battery("Battery_SMALL"), Battery("Battery_REG"), Battery("Battery_LARGE"), EngineHost.MakePrefab(star) };
			pu.shadowObject = Shadow("PowerupShadow");
			// The blast cap's sweep: runs up its lane ahead of the runner, taking what its box touches.
			// A kinematic body makes its box meet the pins' and obstacles' trigger boxes.
			GameObject blast = Obj("BlastCapCollider", null, typeof(ScrollBlastAwayFromCamera), typeof(Rigidbody), typeof(BoxCollider));
			blast.GetComponent<Rigidbody>().isKinematic = true;
			Box(blast, 1.8f, 8f, 3f, 0f);
			pu.blastCapCollider = EngineHost.MakePrefab(blast);

			SceneGenerator sg = g.GetComponent<SceneGenerator>();
			sg.sceneObject = new GameObject[0];
			sg.LVL_01_SceneLeft = Scenery(-1, "Forest_Trees", "Forest_Rabbit", "Forest_Butterflies");
			sg.LVL_01_SceneRight = Scenery(1, "Forest_Trees", "Forest_Rabbit", "Forest_Butterflies");
			sg.LVL_02_SceneLeft = Scenery(-1, "Farm_Field", "Farm_Barn", "Farm_Stampede", "Farm_Pumpkins", "Farm_Scarecrow");
			sg.LVL_02_SceneRight = Scenery(1, "Farm_Field", "Farm_Barn", "Farm_Stampede", "Farm_Pumpkins", "Farm_Scarecrow");
			sg.LVL_03_SceneLeft = Scenery(-1, "Mountain_Rocks", "Mountain_Pines", "Mountain_Cliff");
			sg.LVL_03_SceneRight = Scenery(1, "Mountain_Rocks", "Mountain_Pines", "Mountain_Cliff");
			sg.LVL_04_SceneLeft = Scenery(-1, "Snow_Pines", "Snow_Drifts", "Snow_Igloo", "Snow_Rocks");
			sg.LVL_04_SceneRight = Scenery(1, "Snow_Pines", "Snow_Drifts", "Snow_Igloo", "Snow_Rocks");
			sg.LVL_05_SceneLeft = sg.LVL_05_SceneRight = new GameObject[0];

			// Ground details: 0 grass (level 1, each row), 1 hay tuft (level 2), 2 pebbles (levels 2, 3), 3..7 the
			// mountain's stones and shrubs (level 3), 8 flowers (level 1 pool).
			GroundDetailGenerator dg = g.GetComponent<GroundDetailGenerator>();
			dg.detailObject = new[] { Grass(), Detail("HayTuft"), Detail("Pebbles"), Detail("Stone"), Detail("Shrub"), Detail("Pebbles_Big"),
				Detail("Twigs"), Detail("Moss"), Detail("Flowers") };
		}

		// A pooled object of the track: slides toward the camera along the curve and hides once behind it.
		static GameObject Scroller(string name, string tag, params Type[] extra)
		{
			GameObject go = Obj(name, null, typeof(ScrollToCamera), typeof(AutoDestroy));
			go.tag = tag;
			foreach (Type t in extra)
				Add(go, t);
			return go;
		}

		// A trigger box w x h x d whose bottom is at y0 above the object's origin.
		static BoxCollider Box(GameObject go, float w, float h, float d, float y0)
		{
			BoxCollider b = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
			b.isTrigger = true;
			b.size = new Vector3(w, h, d);
			b.center = new Vector3(0f, y0 + h / 2f, 0f);
			return b;
		}

		// An obstacle standing in a lane, 2 high: ObstacleSmack with its burst kinds (0 rock .. 5 snow).
		static GameObject Block(string name, params int[] bursts)
		{
			GameObject go = Scroller(name, "Obstacle", typeof(ObstacleSmack), typeof(MeshRenderer));
			go.GetComponent<ObstacleSmack>().ParticleBurstUse = bursts;
			Box(go, 1.4f, 2f, 1f, 0f);
			return EngineHost.MakePrefab(go);
		}

		// Fresh dung: slows the jump, with a swarm of flies circling over it.
		static GameObject Poo()
		{
			GameObject go = Scroller("Poo", "Poop", typeof(ObstacleSmack), typeof(MeshRenderer));
			go.GetComponent<ObstacleSmack>().ParticleBurstUse = new[] { ObstacleSmack.BURST_POOP };
			Box(go, 1.4f, 0.6f, 1f, 0f);
			GameObject flies = Obj("Flies", go.transform, typeof(SwarmCenter));
			flies.GetComponent<SwarmCenter>().speed = 180f;
			flies.transform.localPosition = new Vector3(0f, 1f, 0f);
			return EngineHost.MakePrefab(go);
		}

		static GameObject Spring(string name)
		{
			GameObject go = Scroller(name, "Spring", typeof(SpringSmack), typeof(MeshRenderer));
			Box(go, 1.4f, 0.6f, 1f, 0f);
			return EngineHost.MakePrefab(go);
		}

		// A stampede animal: launched by the farm's stampede scenery, it crosses the lanes (layer 19 keeps it
		// running after a hit, with its own cry); it jumps where it meets a JumpTrigger.
		static GameObject Beast(string name)
		{
			GameObject go = Scroller(name, "Stampede", typeof(ObstacleSmack), typeof(AudioSource), typeof(Animator), typeof(AnimTriggers), typeof(Rigidbody));
			go.GetComponent<ObstacleSmack>().ParticleBurstUse = new[] { ObstacleSmack.BURST_STRAW };
			go.GetComponent<Rigidbody>().isKinematic = true;
			Box(go, 1.6f, 2f, 1.6f, 0f);
			return EngineHost.MakePrefab(go);
		}

		// A falling boulder: the slot holds the assembly (child 0 its shadow), the boulder drops onto the lane.
		static GameObject Boulder(int type)
		{
			bool small = type == DataController.TYPE_BOULDER_SMALL;
			GameObject go = Scroller(small ? "Boulder_SMALL" : "Boulder_LARGE", "Boulder");
			Obj("BoulderShadow", go.transform, typeof(MeshRenderer));
			GameObject rock = Obj("Boulder", go.transform, typeof(AudioSource), typeof(BoulderController), typeof(BoulderSmack), typeof(ObstacleSmack));
			rock.layer = 21;
			rock.GetComponent<BoulderController>().boulderType = type;
			rock.GetComponent<ObstacleSmack>().ParticleBurstUse = new[] { ObstacleSmack.BURST_ROCK };
			Box(rock, small ? 1.4f : 2f, small ? 1.4f : 2.5f, small ? 1.4f : 2f, 0f);
			return EngineHost.MakePrefab(go);
		}

		// A rolling snowball, placed on its own: the rolling body (child 0) holds the shadow (child 0) and the ball.
		static GameObject Snowball(int type)
		{
			bool small = type == DataController.TYPE_BOULDER_SMALL;
			GameObject go = Scroller(small ? "Snowball_SMALL" : "Snowball_LARGE", "SnowBoulder");
			GameObject body = Obj("Roll", go.transform);
			Obj("SnowballShadow", body.transform, typeof(MeshRenderer));
			GameObject ball = Obj("Snowball", body.transform, typeof(AudioSource), typeof(SnowBoulderController), typeof(ObstacleSmack));
			ball.GetComponent<SnowBoulderController>().boulderType = type;
			ball.GetComponent<ObstacleSmack>().ParticleBurstUse = new[] { ObstacleSmack.BURST_SNOW };
			Box(ball, small ? 1.4f : 2f, small ? 1.4f : 2.5f, small ? 1.4f : 2f, 0f);
			return EngineHost.MakePrefab(go);
		}

		// A pin, battery or star: a unit box around the point it floats at.
		static GameObject Pickup(string name, string tag, params Type[] extra)
		{
			GameObject go = Scroller(name, tag, extra);
			Add(go, typeof(MeshRenderer));
			Box(go, 1f, 1f, 1f, -0.5f);
			return go;
		}

		static GameObject Battery(string name)
		{
			return EngineHost.MakePrefab(Pickup(name, "Powerup", typeof(PowerupSmack)));
		}

		static GameObject Shadow(string name)
		{
			return EngineHost.MakePrefab(Scroller(name, "Shadow", typeof(MeshRenderer)));
		}

		// One side's scenery blocks, in slot order; each holds the decorations whose scripts animate it.
		static GameObject[] Scenery(int side, params string[] names)
		{
			GameObject[] r = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++) {
				GameObject go = Scroller(names[i] + (side < 0 ? "_L" : "_R"), "SceneBlock", typeof(MeshRenderer));
				Transform t = go.transform;
				string n = names[i];
				if (n.EndsWith("Trees") || n.EndsWith("Pines")) {
					for (int k = 0; k < 3; k++)
						Obj("Tree_" + k, t, typeof(MeshRenderer), typeof(Sway)).transform.localPosition = new Vector3(k - 1f, 0f, k - 1f);
				} else if (n.EndsWith("Rabbit")) {
					Obj("Rabbit", t, typeof(Animator), typeof(BotControlScript_old));
				} else if (n.EndsWith("Butterflies")) {
					GameObject swarm = Obj("Swarm", t, typeof(SwarmCenter));
					swarm.GetComponent<SwarmCenter>().speed = 60f;
					for (int k = 0; k < 3; k++)
						Obj("Butterfly_" + k, swarm.transform, typeof(MeshRenderer), typeof(Hover)).transform.localPosition = new Vector3(k, 2f, 0f);
				} else if (n.EndsWith("Stampede")) {
					// Launches an animal across the road; the animal jumps where it meets the road's edge (JumpTrigger).
					Add(go, typeof(StampedeController));
					GameObject jump = Obj("JumpTrigger", t, typeof(BoxCollider));
					Box(jump, 1f, 1f, 3f, 0f);
					jump.transform.localPosition = new Vector3(-3f * side, 0f, 0f);
				} else if (n.EndsWith("Rocks") || n.EndsWith("Cliff")) {
					RandRotateScale rr = Obj("Boulders", t, typeof(MeshRenderer), typeof(RandRotateScale)).GetComponent<RandRotateScale>();
					rr.changeRotation = rr.changeScale = true;
				} else {
					Obj("Bushes", t, typeof(MeshRenderer), typeof(AnimateObject_Bubbley));
				}
				r[i] = EngineHost.MakePrefab(go);
			}
			return r;
		}

		// Grass tufts: quads whose atlas tile GrassAtlasAdjuster picks.
		static GameObject Grass()
		{
			GameObject go = Scroller("Grass", "Ground_Detail");
			Add(go, typeof(GrassAtlasAdjuster));
			for (int k = 0; k < 3; k++) {
				GameObject quad = Obj("GrassQuad_" + k, go.transform, typeof(MeshFilter), typeof(MeshRenderer));
				quad.GetComponent<MeshFilter>().mesh = new Mesh { name = "GrassQuad" };
			}
			return EngineHost.MakePrefab(go);
		}

		static GameObject Detail(string name)
		{
			GameObject go = Scroller(name, "Ground_Detail", typeof(MeshRenderer), typeof(RandRotateScale));
			go.GetComponent<RandRotateScale>().changeRotation = true;
			return EngineHost.MakePrefab(go);
		}

		// ---------------------------------------------------------------- sounds, particles, notices

		static void Audio()
		{
			GameObject audio = Obj("Audio", null, typeof(SoundPlayer));
			Fill(audio.GetComponent<SoundPlayer>(), audio.transform);
		}

		// Everything the scripts find by name: the runner's poo gas and jet fumes under "Particles", the bursts.
		static void Particles(bool fresh)
		{
			Transform p = Obj("Particles").transform;
			for (int i = fresh ? 2 : 1; i > 0; i--) {
				Obj("PooGas", p, typeof(ParticleSystem));
				Obj("JetFumes", p, typeof(ParticleSystem));
			}
			foreach (string n in new[] { "ParticleBlast", "ParticleGreenie", "ParticleMystery", "ParticleBattery", "ParticleStar",
				"ParticleBoulderCrash", "SmackRock", "SmackPlant", "SmackWood", "SmackStraw", "SmackPoop", "SmackSnow" })
				Obj(n, p, typeof(ParticleSystem));
		}

		// ---------------------------------------------------------------- the engine's screens

		static void Screens(TorvonoEngine te)
		{
			Transform canvas = Obj("Canvas").transform;
			// Objects the code reaches by child index, made before Fill so it keeps them.
			te.btn_gameControl = Obj("btn_gameControl", null, typeof(Button)).GetComponent<Button>();
			Obj("Description", te.btn_gameControl.transform, typeof(Text));
			te.BatteryFill = Obj("BatteryFill", null, typeof(Image)).GetComponent<Image>();
			te.BatteryFillGlow = Obj("BatteryFillGlow", te.BatteryFill.transform, typeof(Image)).GetComponent<Image>();
			te.Tutorial_Arrow_Horizontal = Obj("Tutorial_Arrow_Horizontal");
			Obj("Guide", te.Tutorial_Arrow_Horizontal.transform, typeof(Text));
			te.anim = te.player.transform.GetChild(0).GetComponent<Animator>();
			te.GearSprites = new Sprite[12];
			for (int i = 0; i < te.GearSprites.Length; i++)
				te.GearSprites[i] = new Sprite { name = "Gear_" + i };
			Fill(te, canvas, new Dictionary<string, int> { { "Music", 5 }, { "background_Stars", 4 }, { "TUT_Text", 3 }, { "MysteryLaneText", 3 } });
			foreach (Text t in te.MysteryLaneText)
				Add(t.gameObject, typeof(MysteryTextPopup));

			Put(te.Gameplay, te.ScoreText, te.MultiplierText, te.MultiplierTimeBar, te.BatteryIcon, te.BatteryLevel, te.BatteryFill, te.Batteryflash,
				te.SubStageProgress, te.ZalverenStarIcon, te.GearIcon, te.StageLabel, te.StageNumber, te.btn_Menu, te.fps_counter,
				te.Tutorial_Arrow_Horizontal, te.Tutorial_Arrow_Vertical, te.ControlButtons, te.txt_touchOrigin, te.txt_touchPosition, te.TileLocText);
			Put(te.Gameplay, te.MysteryLaneText);
			Put(te.ControlButtons, te.btn_ControlLEFT, te.btn_ControlRIGHT, te.btn_ControlJUMP);
			Put(te.PauseScreen, te.Menu_MAIN, te.Menu_OPTIONS, te.Menu_OPTIONS_GAMEPLAY, te.Menu_OPTIONS_SOUND, te.Menu_OPTIONS_GRAPHICS);
			Put(te.Menu_MAIN, te.btn_Resume, te.btn_Options, te.btn_ExitToMap);
			Put(te.Menu_OPTIONS, te.btn_OptGame, te.btn_OptAudio, te.btn_OptGraphics, te.btn_OptBack);
			Put(te.Menu_OPTIONS_GAMEPLAY, te.btn_gameVibrate, te.btn_gameControl, te.slider_TouchSensitivity, te.btn_gameBack);
			Put(te.Menu_OPTIONS_SOUND, te.btn_soundMusic, te.btn_soundSFX, te.btn_soundBack);
			Put(te.Menu_OPTIONS_GRAPHICS, te.btn_gfxFPSCounter, te.btn_gfxSetFPS, te.btn_gfxBack);
			// The ad offer sits inside the star offer, so closing that closes both.
			Put(te.ContinueWithStar, te.ContinueWithAd);
			Put(te.EndStage, te.End_First_Stats, te.EndFinal);
			Put(te.EndFinal, te.EndRetry, te.EndBackToMap);
			Put(te.End_First_Stats, te.EndText, te.EndScore, te.EndPreviousScoreObject, te.EndBestScoreObject, te.btn_EndFirstNext);
			Put(te.EndPreviousScoreObject, te.EndPreviousScoreText);
			Put(te.EndBestScoreObject, te.EndBestScoreText);
			Put(te.TUTORIAL, te.TUT_Finger, te.TUT_Base, te.TUT_ButtonOKAY, te.TUT_Button_text);
			Put(te.TUTORIAL, te.TUT_Text);
			Put(te.LoadingScreen, te.LoadingTip);
			foreach (GameObject panel in new[] { te.ChooseControls, te.ContinueWithStar, te.Menu_MAIN, te.End_First_Stats, te.EndFinal })
				Add(panel, typeof(AnimateUI_Expand));

			Label(te.btn_Menu, "Menu");
			Label(te.btn_Resume, "Resume");
			Label(te.btn_Options, "Options");
			Label(te.btn_ExitToMap, "Exit to Map");
			Label(te.btn_OptGame, "Gameplay");
			Label(te.btn_OptAudio, "Sound");
			Label(te.btn_OptGraphics, "Graphics");
			foreach (Button b in new[] { te.btn_OptBack, te.btn_gameBack, te.btn_soundBack, te.btn_gfxBack })
				Label(b, "Back");
			Label(te.ChooseControls_btn_Standard, "Standard");
			Label(te.ChooseControls_btn_Expert, "Expert");
			Label(te.ChooseControls_btn_Choose, "Choose");
			Label(te.ContinueWithStar_btn_UseStar, "Use Stars");
			Label(te.ContinueWithAd_btn_WatchAd, "Watch Ad");
			Label(te.btn_EndFirstNext, "Next");
			Label(te.EndRetry, "Retry");
			Label(te.EndBackToMap, "Back to Map");
			Label(te.TUT_ButtonOKAY, "Okay");
			te.fps_counter.text = string.Empty;
			te.ScoreText.text = "0";
			// Bar ranges: battery in percent, sub-stage progress in patterns, multiplier seconds.
			te.BatteryLevel.maxValue = 100f;
			te.SubStageProgress.maxValue = 100f;
			te.MultiplierTimeBar.maxValue = TorvonoEngine.delayTimePowerup;
			te.slider_TouchSensitivity.maxValue = 30f;

			Off(te.LoadingScreen, te.TUTORIAL, te.ChooseControls, te.ContinueWithStar, te.EndStage, te.EndFinal, te.ControlButtons,
				te.Tutorial_Arrow_Horizontal, te.Tutorial_Arrow_Vertical, te.txt_touchOrigin, te.txt_touchPosition, te.TileLocText,
				te.particles_Blizzard);
		}

		static void Label(object button, string text)
		{
			Go(button).GetComponentInChildren<Text>().text = text;
		}
	}
}
