using UnityEngine;

// Pattern source of the run track. FieldRenderer reads one row of curPattern per scrolled tile:
// Ground, Obstacles, Pins and Powerups are all [row, lane], lane 0..2 = left, center, right.
// Ground and the pattern's pits are never mirrored; obstacles, pins and powerups are, when
// canBeMirrored (a pattern whose pits are not left/right symmetric is never mirrored).
//
// Numbering (the host's GameMain scene follows it):
//  Ground: 0 = pit (runner falls, lane change into it refused); > 0 = atlas texture of the stage
//    material, the same per-lane textures FieldRenderer.Start lays: level 1 {1,1,1},
//    level 2 {8,3,9}, level 3 {3,3,3}, level 4 {1,1,1}.
//  Obstacles: 0 = none, else id = index+1 into ObstacleGenerator.LVL0n_obstacles (prefab slots):
//    level 1 (8 slots, patterns use 1..6): 1 rock, 2 bush, 3 log, 4 stump, 5 poo, 6 spring shroom,
//      7 left border fence, 8 right border fence (7 and 8 only in FieldRenderer.GenerateScenes).
//    level 2 (11 slots, patterns use 1..8): 1 rock, 2 corn plant, 3 fence, 4 hay bale, 5 poo,
//      6 spring, 7 crate; 8 (8..10 alike) = stampede row: nothing spawns in the lane, the side
//      scenery slot 2 (StampedeController) launches an animal from slots 8..11.
//    level 3 (6 slots, patterns use 1..6): 1 rock, 2 bush, 3 log, 4 poo,
//      5 Boulder_SMALL (boulderType 350), 6 Boulder_LARGE (351).
//    level 4 (7 slots, patterns use 1..7): 1 rock, 2 snow pile, 3 pine log, 4 spring,
//      5 small snowball (350), 6 large snowball (351) - FieldRenderer places each of them on its
//      own, in world space rather than on the row; some rows hold two - 7 ice block.
//  Pins: 0 = none; 1.x = greenie roll (greenie, sometimes mystery, multiplier, blast cap or trail
//    pin), 2.x = mystery pin. The fraction is height: y += x * 10 + 1 (1.0 low, 1.3 needs a jump).
//  Powerups: 0 = none, else id = index+1 into PowerupGenerator.powerupObject, same fraction height:
//    1 Battery_SMALL, 2 Battery_REG, 3 Battery_LARGE, 4 the star (layer 18, StarSmack).
//  Battery patterns: 0 random (small battery), 1 push (large battery), 2 regular regen (regular
//    battery). The outro (pattern 99 of a sub-level) holds the star; the intro is plain ground.
//
// Pattern text: rows separated by spaces, first row first; one char per lane:
//  '.' ground, '_' pit, '1'..'9' obstacle id, 'g' pin 1.0, 'G' pin 1.3, 'm' pin 2.0, 'M' pin 2.3,
//  'o' pit with pin 1.3 above, 's' powerup 1.0, 'r' 2.0, 'l' 3.0, '*' 4.0.
public class GroundGenerator
{
	public static LevelPattern[] CurrentLevelSet;
	public static LevelPattern curPattern;
	public static int patternRow = 0;

	private static LevelPattern introPattern;
	private static LevelPattern outroPattern;
	private static LevelPattern[] batteryPatterns;

	private static int[,] laneGround = new int[,] { {1, 1, 1}, {8, 3, 9}, {3, 3, 3}, {1, 1, 1} };

	private static string[][] levelPatterns = new string[][] {
		new string[] {
			"... .g. .g. .g. .g. .g. ...",
			"... g.. g.. g.. ..2 ..2 ...",
			"... .1. ... ..g ..g ..g ...",
			"... 2.. .g. .g. .g. ..2 ...",
			"... .m. ... 1.3 ... .g. ...",
			"... .5. ... g.g g.g ... ...",
			"... 2.2 .g. .g. 3.. ... ...",
			"... .6. .G. .G. ... 1.. ...",
			"... ._. ... g.g ._. ... ...",
			"... 4.. 4g. .g. .g4 ..4 ...",
			"... .o. ... 3.. 3.. .m. ...",
			"... _.. _g. .g. .g_ .._ ...",
			"... 1.2 .g. .g. 2.1 ... .m. ...",
			"... .5. 5.. .g. ..5 ... ...",
			"... 6.. G.. G.. .3. ..g ...",
			"... 1.1 .g. ._. g.g 2.2 .g. ...",
			"... _._ .g. .g. .2. g.g ...",
			"... 3.3 .M. ... 4.4 .g. ..."
		},
		new string[] {
			"... .g. .g. .g. .g. ...",
			"... 4.. 4.. .g. .g. ..4 ...",
			"... .1. ... g.. g.. g.. ...",
			"... 3.3 .g. .g. .m. ...",
			"... .5. ... ..2 ..2 g.. ...",
			"... 4.4 .g. ... 1.. ...",
			"... 8.. .g. .g. ... ...",
			"... .6. .G. .G. .G. ...",
			"... ._. g.g ... .7. ...",
			"... 2.. 2.. .m. ..2 ..2 ...",
			"... .o. ... 4.4 .g. ...",
			"... ..8 g.. g.. ... .3. ...",
			"... _.. _.. .g. .g. ..7 ...",
			"... 1.1 .g. ._. g.g ...",
			"... .5. g.g ... 5.5 .m. ...",
			"... 6.. G.. G.. ..6 ..G ..G ...",
			"... 7.7 .g. .o. .g. 3.. ...",
			"... _._ .g. .M. .4. g.g ..."
		},
		new string[] {
			"... .g. .g. .g. .g. ...",
			"... 1.. .g. .g. ..1 ...",
			"... .3. ... g.g g.g ...",
			"... .5. ... .g. .g. ...",
			"... 2.. 2.. .m. ..2 ...",
			"... ..6 .g. .g. 6.. ...",
			"... ._. g.g g.g ... ...",
			"... .4. ... 4.. ..g ...",
			"... 3.3 .g. .g. ... .5. ...",
			"... .o. ... 1.1 .m. ...",
			"... _.. _g. .g. ..5 ...",
			"... 6.. ... ..6 .g. ...",
			"... 2.2 .g. ._. g.g ... ...",
			"... .5. 5.. .g. ..5 ...",
			"... _._ .g. .o. .g. 3.. ...",
			"... 1.1 .M. ... 6.6 .g. ...",
			"... ..3 g.. ..3 ._. g.g ...",
			"... 4.4 .g. ... .6. g.g ..."
		},
		new string[] {
			"... .g. .g. .g. .g. ...",
			"... 1.. .g. .g. ..2 ...",
			"... .5. ... g.g g.g ...",
			"... 3.3 .g. .g. .m. ...",
			"... .4. .G. .G. ... ...",
			"... ._. g.g ... .7. ...",
			"... 6.. ... ..5 .g. ...",
			"... 2.2 .g. .o. .g. ...",
			"... _.. _g. .g. ..7 ...",
			"... 5.5 .g. .g. 1.. ...",
			"... .3. ... g.g .M. ...",
			"... .6. ... 4.. G.. ...",
			"... _._ .g. .g. 2.. ...",
			"... 7.. 7.. .m. ..1 ...",
			"... .o. ... 5.. ..6 ...",
			"... 3.. .g. ._. g.g ...",
			"... 1.1 .g. ... 6.6 .g. ...",
			"... ..2 .g. 7.. ..4 ..G ..."
		}
	};

	public static void Init()
	{
		int level = Mathf.Max(1, Mathf.Min(4, DataController.CurrentLevel));

		CurrentLevelSet = new LevelPattern[DataController.TotalPatterns[level - 1]];
		for (int i = 0; i < CurrentLevelSet.Length; i++) {
			CurrentLevelSet[i] = Build(levelPatterns[level - 1][i], level);
		}

		introPattern = Build("... ... ... ... ...", level);
		outroPattern = Build("... .g. .g. .*. ... ...", level);
		batteryPatterns = new LevelPattern[] {
			Build("... ... s.. ... ...", level),
			Build("... .g. .l. ... ...", level),
			Build("... ... .r. ... ...", level)
		};

		curPattern = introPattern;
		patternRow = 0;
	}

	public static LevelPattern GetIntroPattern()
	{
		return introPattern;
	}

	public static LevelPattern GetOutroPattern()
	{
		return outroPattern;
	}

	public static LevelPattern GetBatteryPattern(int type)
	{
		return batteryPatterns[type];
	}

	private static LevelPattern Build(string text, int level)
	{
		string[] r = text.Split(' ');
		LevelPattern p = new LevelPattern(r.Length);
		int[,] ground = new int[r.Length, 3];
		int[,] obstacles = new int[r.Length, 3];
		p.Pins = new float[r.Length, 3];
		p.Powerups = new float[r.Length, 3];

		for (int i = 0; i < r.Length; i++) {
			for (int j = 0; j < 3; j++) {
				char c = r[i][j];
				ground[i, j] = (c == '_' || c == 'o') ? 0 : laneGround[level - 1, j];
				obstacles[i, j] = (c >= '1' && c <= '9') ? c - '0' : 0;
				int k = "gGmMo".IndexOf(c);
				p.Pins[i, j] = k < 0 ? 0f : new float[] {1f, 1.3f, 2f, 2.3f, 1.3f}[k];
				k = "srl*".IndexOf(c);
				p.Powerups[i, j] = k + 1;
			}
			if ((ground[i, 0] == 0) != (ground[i, 2] == 0)) {
				p.canBeMirrored = false;
			}
		}
		p.SetGround(ground);
		p.SetObstacles(obstacles);
		return p;
	}
}
