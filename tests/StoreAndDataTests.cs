/*
 * Checks settings persistence, lifetime stats, star purchases and the table-based trigonometry in
 * this process, without starting the host. Each test except the trigonometry one first calls
 * Fresh, which points PlayerPrefs at a new temp file and reloads the store and stats from it. Only
 * after that do the DataController, StoreInventory and StatTracker calls run. Because these
 * classes keep static state, the "Statics" collection stops xUnit from running these tests
 * alongside the other in-process ones.
 */
using System;
using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

// DataController, the store, StatTracker and MathController, in-process on a fresh PlayerPrefs file.
[Collection("Statics")]
public class StoreAndDataTests
{
	// A new empty prefs file, the store loaded from it, and DataController's gear block forced to run again.
	static string Fresh()
	{
		string path = Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid().ToString("N") + ".json");
		EngineHost.UsePrefsFile(path);
		// The store must be initialized after the prefs file is switched, so that its balances are
		// read from the new empty file rather than from the previous test's file.
		SoomlaStore.Initialize(new RunzeeStoreAssets());
		StatTracker.Init();
		DataController.GearUnlocked = null;
		return path;
	}

	[Fact]
	public void GetSavedDataTakesGearCostFromStore()
	{
		Fresh();
		DataController.GetSavedData();
		Assert.Equal(new[] { 15, 25, 50, 60, 40, 150 }, DataController.GearCost);
	}

	[Fact]
	public void SavedSettingsComeBackAfterReload()
	{
		string path = Fresh();
		DataController.GetSavedData();
		DataController.VibrateOn = false;
		DataController.MusicOn = false;
		DataController.ControlType = 2;
		DataController.touchSensitivity = 21.5f;
		DataController.Gender = DataController.Gender_FEMALE;
		DataController.StagesUnlocked = 3;
		// The values are saved, then overwritten in memory. The assertions can only pass if
		// GetSavedData really reads them back from the file.
		DataController.SaveData();

		DataController.VibrateOn = true;
		DataController.MusicOn = true;
		DataController.ControlType = 0;
		DataController.touchSensitivity = 17f;
		DataController.Gender = -1;
		DataController.StagesUnlocked = 1;
		// Repeats Fresh's steps on the same path, so the reload goes through the same start-up
		// path as a new launch.
		EngineHost.UsePrefsFile(path);
		SoomlaStore.Initialize(new RunzeeStoreAssets());
		DataController.GearUnlocked = null;
		DataController.GetSavedData();

		Assert.False(DataController.VibrateOn);
		Assert.False(DataController.MusicOn);
		Assert.Equal(2, DataController.ControlType);
		Assert.Equal(21.5f, DataController.touchSensitivity);
		Assert.Equal(DataController.Gender_FEMALE, DataController.Gender);
		Assert.Equal(3, DataController.StagesUnlocked);
	}

	[Fact]
	public void StatsSumSaveAndFormat()
	{
		Fresh();
		StatTracker.setDistanceRanOnStage(1, 1500);
		StatTracker.setDistanceRanOnStage(3, 500);
		StatTracker.setAttemptedRunsOnStage(2, 4);
		StatTracker.setAttemptedRunsOnStage(4, 3);
		StatTracker.setTimeInStage(2, 90000);
		StatTracker.setTimeInStage(4, 61);
		// Worked sums: distance 1500 + 500 = 2000, runs 4 + 3 = 7, time 90000 + 61 = 90061 s,
		// which is 86400 + 3600 + 60 + 1, so "1d 1h 1m 1s".
		Assert.Equal(2000, StatTracker.getDistanceRan());
		Assert.Equal(7, StatTracker.getAttemptedRuns());
		// The expectation implies stored distance counts 3 ft per unit: 2000 units give 6000 ft,
		// shown as miles over 5280 ft, rounded to two places.
		Assert.Equal(Math.Round(6000 / 5280.0, 2).ToString() + "mi", StatTracker.getFormattedDistanceRan());
		Assert.Equal("1d 1h 1m 1s", StatTracker.getFormattedTimeInGame());
		Assert.Equal("0d 0h 1m 1s", StatTracker.getFormattedTimeInStage(4));

		// Saves the stats under the "Stats" key before changing them. Init must then replace the
		// changed in-memory values with the saved ones.
		PlayerPrefs.SetString("Stats", StatTracker.ToJSON().toString());
		StatTracker.setDistanceRanOnStage(1, 0);
		StatTracker.setDistanceRanOnStage(3, 10);
		// 0 + 10 units is 30 ft, which is under a mile, so the distance is shown in feet.
		Assert.Equal("30ft", StatTracker.getFormattedDistanceRan());
		StatTracker.Init();
		Assert.Equal(2000, StatTracker.getDistanceRan());
		Assert.Equal(500, StatTracker.getDistanceRanOnStage(3));
		Assert.Equal(4, StatTracker.getAttemptedRunsOnStage(2));
		Assert.Equal(90061, StatTracker.getTimeInGame());
	}

	[Fact]
	public void GearBoughtWithStarsThenUpgraded()
	{
		Fresh();
		DataController.GetSavedData();
		StoreInventory.GiveItem(RunzeeStoreAssets.ID_CURRENCY_STAR, 100);
		DataController.BuyItem(RunzeeStoreAssets.ID_GEAR_PICKAXE);
		StoreInventory.UpgradeGood(RunzeeStoreAssets.ID_GEAR_PICKAXE);
		// Buying and upgrading together leave 75 of the 100 stars given, and the next upgrade is
		// expected to cost 100.
		Assert.Equal(75, StoreInventory.GetItemBalance(RunzeeStoreAssets.ID_CURRENCY_STAR));
		Assert.Equal(1, DataController.GetUpgradeLevelOfItem(RunzeeStoreAssets.ID_GEAR_PICKAXE));
		Assert.Equal(100, DataController.GetCostOfUpgrade(RunzeeStoreAssets.ID_GEAR_PICKAXE));
	}

	[Fact]
	public void EquippingCostumeUnequipsTheOther()
	{
		Fresh();
		DataController.GetSavedData();
		StoreInventory.GiveItem(RunzeeStoreAssets.ID_CURRENCY_STAR, 300);
		DataController.BuyItem(RunzeeStoreAssets.ID_COSTUME_MALE_HALLOWEEN_KNIGHT);
		DataController.BuyItem(RunzeeStoreAssets.ID_COSTUME_MALE_HALLOWEEN_NINJA);
		DataController.EquipItem(RunzeeStoreAssets.ID_COSTUME_MALE_HALLOWEEN_KNIGHT);
		Assert.Equal(RunzeeStoreAssets.ID_COSTUME_MALE_HALLOWEEN_KNIGHT, DataController.EquippedSoomlaGood(RunzeeStoreAssets.CATEGORY_COSTUMES).ItemId);
		DataController.EquipItem(RunzeeStoreAssets.ID_COSTUME_MALE_HALLOWEEN_NINJA);
		Assert.Equal(RunzeeStoreAssets.ID_COSTUME_MALE_HALLOWEEN_NINJA, DataController.EquippedSoomlaGood(RunzeeStoreAssets.CATEGORY_COSTUMES).ItemId);
		// Equipping the second costume moves the equipped slot, but the first stays owned with a
		// balance of 1.
		Assert.Equal(1, StoreInventory.GetItemBalance(RunzeeStoreAssets.ID_COSTUME_MALE_HALLOWEEN_KNIGHT));
	}

	[Fact]
	public void TableTrigAgreesWithSystemMath()
	{
		// The tables must be built before Sin, Cos or Atan2 are called. The range spans two full
		// turns each way, and the 3.7° step lands on fractional degrees.
		MathController.Init();
		for (float a = -725f; a <= 725f; a += 3.7f) {
			double r = a * Math.PI / 180.0;
			Assert.InRange(MathController.Sin(a) - Math.Sin(r), -0.0025, 0.0025);
			Assert.InRange(MathController.Cos(a) - Math.Cos(r), -0.0025, 0.0025);
		}
		float[] v = { -5f, -1f, -0.3f, 0f, 0.3f, 1f, 5f };
		foreach (float y in v) {
			foreach (float x in v) {
				// The origin is left out, since it has no direction to compare.
				if (x == 0f && y == 0f) continue;
				Assert.InRange(MathController.Atan2(y, x) - Math.Atan2(y, x) * 180.0 / Math.PI, -0.3, 0.3);
			}
		}
	}
}
