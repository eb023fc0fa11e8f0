/*
 * Checks each level's obstacle patterns as GroundGenerator loads them: DataController.CurrentLevel
 * is set, Init builds CurrentLevelSet, and every pattern's [row, lane] grids are tested for shape,
 * value ranges and pits. A bitmask walk checks row by row that some lane stays free, so every
 * pattern can be crossed without jumping. The intro, outro and battery patterns are checked for
 * the powerups they hold. The class is in the Statics collection because CurrentLevel and
 * GroundGenerator's state are static and each test rewrites them.
 */
using Xunit;

// Rules of the pattern data that FieldRenderer reads ([row, lane] grids; numbering in GroundGenerator's header).
[Collection("Statics")]
public class GroundGeneratorTests
{
	// Highest obstacle id the patterns of each level may use (level 2: 8..10 are the stampede row).
	static readonly int[] MaxObstacle = { 6, 10, 6, 7 };

	/// <summary>
	/// A cell is free when it has ground (value above 0) and no obstacle.
	/// </summary>
	static bool Free(LevelPattern p, int r, int l)
	{
		return p.Ground[r, l] > 0 && p.Obstacles[r, l] == 0;
	}

	// Lanes reachable within row r from the lanes in mask s, moving only through free lanes.
	static int Spread(LevelPattern p, int r, int s)
	{
		// Two passes are needed because lanes are scanned left to right. From s = 4 (lane 2 only),
		// with lanes 0 and 1 free, pass one sets lane 1 while at l = 2, and only pass two, at l =
		// 1, reaches lane 0.
		for (int n = 0; n < 2; n++)
			for (int l = 0; l < 3; l++)
				if ((s >> l & 1) != 0) {
					if (l > 0 && Free(p, r, l - 1)) s |= 1 << (l - 1);
					if (l < 2 && Free(p, r, l + 1)) s |= 1 << (l + 1);
				}
		return s;
	}

	/// <summary>
	/// Every grid must have p.rows rows and exactly 3 lanes.
	/// </summary>
	static void CheckShape(LevelPattern p)
	{
		Assert.Equal(p.rows, p.Ground.GetLength(0));
		foreach (System.Array a in new System.Array[] { p.Ground, p.Obstacles, p.Pins, p.Powerups }) {
			Assert.Equal(p.rows, a.GetLength(0));
			Assert.Equal(3, a.GetLength(1));
		}
	}

	[Fact]
	public void EachLevelHoldsItsPatternCountWithinItsPrefabLists()
	{
		for (int level = 1; level <= 4; level++) {
			DataController.CurrentLevel = level;
			GroundGenerator.Init();
			// Each of the four levels holds 18 patterns, and the loaded set must match that count.
			Assert.Equal(18, DataController.TotalPatterns[level - 1]);
			Assert.Equal(DataController.TotalPatterns[level - 1], GroundGenerator.CurrentLevelSet.Length);
			// After Init, the intro pattern is current and reading starts at its row 0.
			Assert.Same(GroundGenerator.GetIntroPattern(), GroundGenerator.curPattern);
			Assert.Equal(0, GroundGenerator.patternRow);
			bool pit = false;
			foreach (LevelPattern p in GroundGenerator.CurrentLevelSet) {
				CheckShape(p);
				for (int r = 0; r < p.rows; r++)
					for (int l = 0; l < 3; l++) {
						Assert.InRange(p.Obstacles[r, l], 0, MaxObstacle[level - 1]);
						float pin = p.Pins[r, l];
						// A pin is 0 or has integer part 1 or 2, so values such as 1.5 also pass.
						Assert.True(pin == 0 || (int)pin == 1 || (int)pin == 2);
						// Regular patterns keep powerups below 4; the outro's value 4 is checked
						// separately.
						Assert.InRange(p.Powerups[r, l], 0f, 3.9f);
						pit |= p.Ground[r, l] == 0;
					}
			}
			// Each level has at least one pit (ground 0) somewhere in its set.
			Assert.True(pit);
		}
	}

	[Fact]
	public void EveryPatternCanBeRunWithoutJumping()
	{
		for (int level = 1; level <= 4; level++) {
			DataController.CurrentLevel = level;
			GroundGenerator.Init();
			foreach (LevelPattern p in GroundGenerator.CurrentLevelSet) {
				for (int l = 0; l < 3; l++) {
					// With all lanes free in the first and last rows, any pattern can follow any
					// other.
					Assert.True(Free(p, 0, l) && Free(p, p.rows - 1, l));
				}
				// Mask 7 (lanes 0, 1 and 2) means every lane is reachable on entering row 0.
				int s = 7;
				for (int r = 1; r < p.rows; r++) {
					int open = 0;
					for (int l = 0; l < 3; l++)
						if (Free(p, r, l)) open |= 1 << l;
					// From row r-1's reachable lanes, spread sideways in that row, step forward
					// into the free lanes of row r, then spread there. For example, {0} with lane
					// 1 free becomes {0,1}; row r open at {1,2} leaves {1}, which spreads to
					// {1,2}.
					s = Spread(p, r, Spread(p, r - 1, s) & open);
					Assert.NotEqual(0, s);
				}
				// Pits are never mirrored, so only patterns with left/right symmetric pits may be.
				for (int r = 0; r < p.rows; r++)
					if ((p.Ground[r, 0] == 0) != (p.Ground[r, 2] == 0))
						Assert.False(p.canBeMirrored);
			}
		}
	}

	[Fact]
	public void IntroOutroAndBatteryPatterns()
	{
		DataController.CurrentLevel = 2;
		GroundGenerator.Init();
		LevelPattern intro = GroundGenerator.GetIntroPattern();
		CheckShape(intro);
		for (int r = 0; r < intro.rows; r++)
			for (int l = 0; l < 3; l++)
				Assert.True(Free(intro, r, l) && intro.Pins[r, l] == 0 && intro.Powerups[r, l] == 0);

		// The outro holds exactly one powerup of value 4.
		Assert.Equal(1, Count(GroundGenerator.GetOutroPattern(), 4f));
		// Battery pattern i holds one powerup of value battery[i]: pattern 0 gives 1, pattern 1
		// gives 3 and pattern 2 gives 2.
		float[] battery = { 1f, 3f, 2f };
		for (int i = 0; i < 3; i++) {
			// Repeated calls return the same cached instance.
			Assert.Same(GroundGenerator.GetBatteryPattern(i), GroundGenerator.GetBatteryPattern(i));
			Assert.Equal(1, Count(GroundGenerator.GetBatteryPattern(i), battery[i]));
		}
	}

	static int Count(LevelPattern p, float powerup)
	{
		CheckShape(p);
		int n = 0;
		// foreach over a 2D array visits every cell, row by row.
		foreach (float f in p.Powerups)
			if (f == powerup) n++;
		return n;
	}
}
