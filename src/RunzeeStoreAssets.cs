/*
 * Declares the in-game store catalogue for the Soomla store library and reacts to real-money
 * purchases and restores. Constant string IDs link everything together: currencies, currency
 * packs, equippable goods, their upgrade chains and the categories all refer to one another by
 * these IDs, not by object references. The IStoreAssets methods hand the static definitions to the
 * store as arrays, so a new item needs both a field and an entry in the matching Get array. The
 * two static handlers react to a completed market purchase or a finished restore. They update
 * DataController state, the stage-currency balance and the shop UI.
 */
using System.Collections.Generic;
using Soomla.Store;
using Soomla;
 
/**
* Here you define all your StoreAssets.
*/
public class RunzeeStoreAssets: IStoreAssets {
 
	// Customize your Virtual Items below //

	public const string STOREKEY_GEAR = "store_key_gear";
	public const string STOREKEY_COSTUME_MALE = "store_key_costume_male";
	public const string STOREKEY_COSTUME_FEMALE = "store_key_costume_female";

	/* Virtual Items */
	public const string ID_CURRENCY_STAR = "id_currency_star";
	/// <summary>
	/// This currency is not spent. Its balance serves as a count of unlocked stages, which the
	/// purchase and restore handlers below raise to at least 4.
	/// </summary>
	public const string ID_CURRENCY_STAGE = "id_currency_stage";

	/// <summary>
	/// These are local item IDs used inside the store. The ID_MARKET_ values below are the separate
	/// product IDs sent to the app stores, and each PurchaseWithMarket pairs one of them with a
	/// price.
	/// </summary>
	public const string ID_APP_UNLOCK_STAGES = "id_app_unlock_stages";
	public const string ID_APP_STARS_50 = "id_app_stars_50";
	public const string ID_APP_STARS_350 = "id_app_stars_350";
	public const string ID_APP_STARS_900 = "id_app_stars_900";
	public const string ID_APP_STARS_6000 = "id_app_stars_6000";
	public const string ID_APP_STARS_15000 = "id_app_stars_15000";

	/* App Store Definitions (for purchases) */
	public const string ID_MARKET_UNLOCK_STAGES = "com.zalveren.runzee.unlock.allstages";
	/// <summary>
	/// Market product IDs have to match the products registered with the app stores exactly, so
	/// renaming one here breaks the link to the existing store product.
	/// </summary>
	public const string ID_MARKET_STARS_50 = "com.zalveren.runzee.currency.stars_pack_small";
	public const string ID_MARKET_STARS_350 = "com.zalveren.runzee.currency.stars_pack_medium";
	public const string ID_MARKET_STARS_900 = "com.zalveren.runzee.currency.stars_pack_large";
	public const string ID_MARKET_STARS_6000 = "com.zalveren.runzee.currency.stars_pack_epic";
	public const string ID_MARKET_STARS_15000 = "com.zalveren.runzee.currency.stars_pack_cosmos";

	/* Costumes */
	public const string ID_COSTUME_MALE_DEFAULT = "id_costume_male_default";
	/// <summary>
	/// Each costume ID is used three times: here, in its EquippableVG and in CATEGORY_COSTUMES. All
	/// three uses must agree.
	/// </summary>
	public const string ID_COSTUME_MALE_HALLOWEEN_PUMPKINHEAD = "id_costume_male_halloween_pumpkinhead";
	public const string ID_COSTUME_MALE_HALLOWEEN_SKELETON = "id_costume_male_halloween_skeleton";
	public const string ID_COSTUME_MALE_HALLOWEEN_KNIGHT = "id_costume_male_halloween_knight";
	public const string ID_COSTUME_MALE_HALLOWEEN_MUMMY = "id_costume_male_halloween_mummy";
	public const string ID_COSTUME_MALE_HALLOWEEN_NINJA = "id_costume_male_halloween_ninja";

	public const string ID_COSTUME_FEMALE_DEFAULT = "id_costume_female_default";
	public const string ID_COSTUME_FEMALE_HALLOWEEN_AMAZONIAN = "id_costume_female_halloween_amazonian";
	public const string ID_COSTUME_FEMALE_HALLOWEEN_WITCH = "id_costume_female_halloween_witch";

	/* Gear */
	public const string ID_GEAR_JET_SHOES = "id_gear_jet_shoes";
	/// <summary>
	/// Level IDs are the base gear ID plus a _LEVEL_n suffix. They name UpgradeVG items, while the
	/// plain ID names the equippable good those upgrades belong to.
	/// </summary>
	public const string ID_GEAR_JET_SHOES_LVL1 = "id_gear_jet_shoes_LEVEL_1";
	public const string ID_GEAR_JET_SHOES_LVL2 = "id_gear_jet_shoes_LEVEL_2";
	public const string ID_GEAR_JET_SHOES_LVL3 = "id_gear_jet_shoes_LEVEL_3";

	public const string ID_GEAR_PICKAXE = "id_gear_pickaxe";
	public const string ID_GEAR_PICKAXE_LVL1 = "id_gear_pickaxe_LEVEL_1";
	public const string ID_GEAR_PICKAXE_LVL2 = "id_gear_pickaxe_LEVEL_2";
	public const string ID_GEAR_PICKAXE_LVL3 = "id_gear_pickaxe_LEVEL_3";

	public const string ID_GEAR_BATTERY_PACK = "id_gear_battery_pack";
	public const string ID_GEAR_BATTERY_PACK_LVL1 = "id_gear_battery_pack_LEVEL_1";
	public const string ID_GEAR_BATTERY_PACK_LVL2 = "id_gear_battery_pack_LEVEL_2";
	public const string ID_GEAR_BATTERY_PACK_LVL3 = "id_gear_battery_pack_LEVEL_3";

	public const string ID_GEAR_NONSTICK_SHOES = "id_gear_nonstick_shoes";
	public const string ID_GEAR_NONSTICK_SHOES_LVL1 = "id_gear_nonstick_shoes_LEVEL_1";
	public const string ID_GEAR_NONSTICK_SHOES_LVL2 = "id_gear_nonstick_shoes_LEVEL_2";
	public const string ID_GEAR_NONSTICK_SHOES_LVL3 = "id_gear_nonstick_shoes_LEVEL_3";

	public const string ID_GEAR_AXE = "id_gear_axe";
	public const string ID_GEAR_AXE_LVL1 = "id_gear_axe_LEVEL_1";
	public const string ID_GEAR_AXE_LVL2 = "id_gear_axe_LEVEL_2";
	public const string ID_GEAR_AXE_LVL3 = "id_gear_axe_LEVEL_3";

	public const string ID_GEAR_MYSTERY_MACHINE = "id_gear_mystery_machine";
	/// <summary>
	/// The mystery machine has a single level ID, so its upgrade chain has only one link.
	/// </summary>
	public const string ID_GEAR_MYSTERY_MACHINE_LVL1 = "id_gear_mystery_machine_LEVEL_1";


	/* Virtual Currencies */
	public static VirtualCurrency STAR_CURRENCY = new VirtualCurrency(
		"Star",
		"Zalveren Star",
		ID_CURRENCY_STAR
		);

	/// <summary>
	/// The description marks this as a stage counter, not real currency. It still has to be a
	/// VirtualCurrency so StoreInventory can read and give its balance.
	/// </summary>
	public static VirtualCurrency STAGE_CURRENCY = new VirtualCurrency(
		"Stage",
		"Stages unlocked - not real currency",
		ID_CURRENCY_STAGE
		);

	/* Currency Packs */
	public static VirtualCurrencyPack BUY_STAR_PACK_50 = new VirtualCurrencyPack(
		"50 Stars",
		"50 Zalveren Stars",
		ID_APP_STARS_50,
		50,
		ID_CURRENCY_STAR,
		new PurchaseWithMarket(ID_MARKET_STARS_50, 0.99)
		);
	
	/// <summary>
	/// A currency pack takes its item ID, the number of units it grants (350 here), the currency
	/// those units belong to and a market purchase at the given price.
	/// </summary>
	public static VirtualCurrencyPack BUY_STAR_PACK_350 = new VirtualCurrencyPack(
		"350 Stars",
		"350 Zalveren Stars",
		ID_APP_STARS_350,
		350,
		ID_CURRENCY_STAR,
		new PurchaseWithMarket(ID_MARKET_STARS_350, 4.99)
		);
	
	/// <summary>
	/// Only the 50, 350 and 900 packs are built as objects, and only these three are returned from
	/// GetCurrencyPacks.
	/// </summary>
	public static VirtualCurrencyPack BUY_STAR_PACK_900 = new VirtualCurrencyPack(
		"900 Stars",
		"900 Zalveren Stars",
		ID_APP_STARS_900,
		900,
		ID_CURRENCY_STAR,
		new PurchaseWithMarket(ID_MARKET_STARS_900, 9.99)
		);

	/* Virtual Goods */

	//unlocking all stages
	public static VirtualGood UNLOCK_ALL_STAGES = new LifetimeVG (
		"Unlock All Stages",								// Name
		"Unlocks every stage - including future updates!",	// Description
		ID_APP_UNLOCK_STAGES,								// Item ID
		new PurchaseWithMarket(ID_MARKET_UNLOCK_STAGES, 0.99));

	/// <summary>
	/// With EquippingModel.CATEGORY, only one good per category can be equipped at a time. Since
	/// every costume shares CATEGORY_COSTUMES, equipping one unequips whichever costume was worn
	/// before.
	/// </summary>
	public static VirtualGood COSTUME_MALE_DEFAULT = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Zalveren Man",
		"A role model that will run across any part of the world.",
		ID_COSTUME_MALE_DEFAULT,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 0)
		);

	public static VirtualGood COSTUME_MALE_PUMPKINFACE = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Pumpkin Face",
		"A Halloween experiment that went wrong.",
		ID_COSTUME_MALE_HALLOWEEN_PUMPKINHEAD,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 350)
		);
	
	public static VirtualGood COSTUME_MALE_SKULLY = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Skully",
		"Risen from the trials of another Runner.",
		ID_COSTUME_MALE_HALLOWEEN_SKELETON,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 250)
		);

	public static VirtualGood COSTUME_MALE_BRAVEHERO = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Brave Hero",
		"A Hero every good kingdom needs.",
		ID_COSTUME_MALE_HALLOWEEN_KNIGHT,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 100)
		);

	public static VirtualGood COSTUME_MALE_TUTANZE = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Tutanze",
		"An ancient roaming the world in search of peace.",
		ID_COSTUME_MALE_HALLOWEEN_MUMMY,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 150)
		);

	public static VirtualGood COSTUME_MALE_WHISPER = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Whisper",
		"Hired to find hidden artifacts, night or day.",
		ID_COSTUME_MALE_HALLOWEEN_NINJA,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 100)
		);

	/// <summary>
	/// Both default costumes cost 0 stars, so they can be obtained with an empty star balance. The
	/// male and female costumes share one category, so only one of the nine is equipped at once.
	/// </summary>
	public static VirtualGood COSTUME_FEMALE_DEFAULT = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Pinky Pam",
		"A curious girl looking for new adventures.",
		ID_COSTUME_FEMALE_DEFAULT,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 0)
		);
	
	public static VirtualGood COSTUME_FEMALE_AMAZONIAN = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Amazonian",
		"A fierce woman that has been on many journeys",
		ID_COSTUME_FEMALE_HALLOWEEN_AMAZONIAN,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 80)
		);

	public static VirtualGood COSTUME_FEMALE_GRUNZILDA = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Grunzilda",
		"Full of spells and mystery, Grunzilda is known to few.",
		ID_COSTUME_FEMALE_HALLOWEEN_WITCH,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 150)
		);

	/// <summary>
	/// Gear also uses the CATEGORY model and all six base gear goods share CATEGORY_GEAR. Equipping
	/// one gear item therefore unequips the previously equipped one.
	/// </summary>
	public static VirtualGood GEAR_JET_SHOES = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Jet Shoes",
		"Jump in the air and hold to float above short obstacles.",
		ID_GEAR_JET_SHOES,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 15)
		);

	/// <summary>
	/// UpgradeVG arguments are, in order: the upgraded good's ID, the next level's ID, the previous
	/// level's ID, the name, the description, its own ID and the price. Level 1 has a null previous
	/// ID and costs 0 stars.
	/// </summary>
	public static VirtualGood GEAR_JET_SHOES_LEVEL_1 = new UpgradeVG (
		ID_GEAR_JET_SHOES,
		ID_GEAR_JET_SHOES_LVL2,
		null,
		"Jet Shoes LVL1",
		"Jump in the air and hold to float above short obstacles. CANNOT move left and right while airborne.",
		ID_GEAR_JET_SHOES_LVL1,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 0));

	public static VirtualGood GEAR_JET_SHOES_LEVEL_2 = new UpgradeVG (
		ID_GEAR_JET_SHOES,
		ID_GEAR_JET_SHOES_LVL3,
		ID_GEAR_JET_SHOES_LVL1,
		"Jet Shoes LVL2",
		"Jump in the air and hold to float above short obstacles. Can move left and right while airborne.",
		ID_GEAR_JET_SHOES_LVL2,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 200));

	/// <summary>
	/// Level 3 ends the chain with a null next ID. The links run LVL1 next LVL2, LVL2 previous LVL1
	/// next LVL3, LVL3 previous LVL2. Each link names another level's ID, so renaming a level ID
	/// means updating its neighbours too.
	/// </summary>
	public static VirtualGood GEAR_JET_SHOES_LEVEL_3 = new UpgradeVG (
		ID_GEAR_JET_SHOES,
		null,
		ID_GEAR_JET_SHOES_LVL2,
		"Jet Shoes LVL3",
		"Jump in the air and hold to float above short obstacles. Can move left and right while airborne and uses less battery.",
		ID_GEAR_JET_SHOES_LVL3,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 1000));


	public static VirtualGood GEAR_PICKAXE = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Pickaxe",
		"Let no Rocks slow your run - pick your way straight through them!",
		ID_GEAR_PICKAXE,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 25)
		);

	public static VirtualGood GEAR_PICKAXE_LEVEL_1 = new UpgradeVG (
		ID_GEAR_PICKAXE,
		ID_GEAR_PICKAXE_LVL2,
		null,
		"Pickaxe LVL1",
		"Let no Rocks slow your run - pick your way straight through them!",
		ID_GEAR_PICKAXE_LVL1,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 0));

	public static VirtualGood GEAR_PICKAXE_LEVEL_2 = new UpgradeVG (
		ID_GEAR_PICKAXE,
		ID_GEAR_PICKAXE_LVL3,
		ID_GEAR_PICKAXE_LVL1,
		"Pickaxe LVL2",
		"Let no Rocks slow your run - pick your way straight through them! (Uses less battery)",
		ID_GEAR_PICKAXE_LVL2,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 100));
	
	/// <summary>
	/// The pickaxe chain follows the same three-level pattern as the jet shoes, priced at 0, 100
	/// and 400 stars.
	/// </summary>
	public static VirtualGood GEAR_PICKAXE_LEVEL_3 = new UpgradeVG (
		ID_GEAR_PICKAXE,
		null,
		ID_GEAR_PICKAXE_LVL2,
		"Pickaxe LVL3",
		"Let no Rocks slow your run - pick your way straight through them! (Uses NO battery!)",
		ID_GEAR_PICKAXE_LVL3,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 400));


	public static VirtualGood GEAR_BATTERY_PACK = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Battery Pack (small)",
		"Keep running longer with this battery pack! (Increases max battery life by 10 seconds)",
		ID_GEAR_BATTERY_PACK,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 50)
		);

	/// <summary>
	/// The battery pack levels reuse the base good's name and description at level 1. Levels 2 and
	/// 3 change the size label and the number of seconds shown to the player.
	/// </summary>
	public static VirtualGood GEAR_BATTERY_PACK_LEVEL_1 = new UpgradeVG (
		ID_GEAR_BATTERY_PACK,
		ID_GEAR_BATTERY_PACK_LVL2,
		null,
		"Battery Pack (small)",
		"Keep running longer with this battery pack! (Increases max battery life by 10 seconds)",
		ID_GEAR_BATTERY_PACK_LVL1,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 0));

	public static VirtualGood GEAR_BATTERY_PACK_LEVEL_2 = new UpgradeVG (
		ID_GEAR_BATTERY_PACK,
		ID_GEAR_BATTERY_PACK_LVL3,
		ID_GEAR_BATTERY_PACK_LVL1,
		"Battery Pack (medium)",
		"Keep running longer with this battery pack! (Increases max battery life by 20 seconds)",
		ID_GEAR_BATTERY_PACK_LVL2,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 650));
	
	public static VirtualGood GEAR_BATTERY_PACK_LEVEL_3 = new UpgradeVG (
		ID_GEAR_BATTERY_PACK,
		null,
		ID_GEAR_BATTERY_PACK_LVL2,
		"Battery Pack (large)",
		"Keep running longer with this battery pack! (Increases max battery life by 30 seconds)",
		ID_GEAR_BATTERY_PACK_LVL3,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 1500));


	public static VirtualGood GEAR_NONSTICK_SHOES = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Non-Stick Shoes",
		"Keep running without slipping on unknown substances found on the ground!",
		ID_GEAR_NONSTICK_SHOES,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 60)
		);

	/// <summary>
	/// The non-stick shoes define two upgrade goods, LEVEL_1 and LEVEL_2, and both are listed in
	/// GetGoods.
	/// </summary>
	public static VirtualGood GEAR_NONSTICK_SHOES_LEVEL_1 = new UpgradeVG (
		ID_GEAR_NONSTICK_SHOES,
		ID_GEAR_NONSTICK_SHOES_LVL2,
		null,
		"Non-Stick Shoes",
		"Keep running without slipping on unknown substances found on the ground!",
		ID_GEAR_NONSTICK_SHOES_LVL1,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 0));

	public static VirtualGood GEAR_NONSTICK_SHOES_LEVEL_2 = new UpgradeVG (
		ID_GEAR_NONSTICK_SHOES,
		ID_GEAR_NONSTICK_SHOES_LVL3,
		ID_GEAR_NONSTICK_SHOES_LVL1,
		"Non-Stick Shoes (Springy)",
		"Keep running without slipping on unknown substances found on the ground! Also puts a spring in your step after hitting an obstacle.",
		ID_GEAR_NONSTICK_SHOES_LVL2,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 300));


	public static VirtualGood GEAR_AXE = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Axe",
		"Hack your way through trees and logs with the Axe! Just don't take out entire forests..",
		ID_GEAR_AXE,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 40)
		);

	/// <summary>
	/// The axe chain uses the same three-level layout, at 0, 250 and 800 stars.
	/// </summary>
	public static VirtualGood GEAR_AXE_LEVEL_1 = new UpgradeVG (
		ID_GEAR_AXE,
		ID_GEAR_AXE_LVL2,
		null,
		"Axe LVL1",
		"Hack your way through trees and logs with the Axe! Just don't take out entire forests..",
		ID_GEAR_AXE_LVL1,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 0));

	public static VirtualGood GEAR_AXE_LEVEL_2 = new UpgradeVG (
		ID_GEAR_AXE,
		ID_GEAR_AXE_LVL3,
		ID_GEAR_AXE_LVL1,
		"Axe LVL2",
		"Hack your way through trees and logs with the Axe! Just don't take out entire forests.. (Uses less battery)",
		ID_GEAR_AXE_LVL2,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 250));

	public static VirtualGood GEAR_AXE_LEVEL_3 = new UpgradeVG (
		ID_GEAR_AXE,
		null,
		ID_GEAR_AXE_LVL2,
		"Axe LVL3",
		"Hack your way through trees and logs with the Axe! Just don't take out entire forests.. (Uses NO battery!)",
		ID_GEAR_AXE_LVL3,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 800));


	public static VirtualGood GEAR_MYSTERY_MACHINE = new EquippableVG (
		EquippableVG.EquippingModel.CATEGORY, 
		"Mystery Machine",
		"The Mystery Machine increases odds of finding more Mystery pins, but rumored to have other powers.",
		ID_GEAR_MYSTERY_MACHINE,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 150)
		);

	/// <summary>
	/// Both the next and previous IDs are null, so this one upgrade is the first and the last level
	/// of its chain.
	/// </summary>
	public static VirtualGood GEAR_MYSTERY_MACHINE_LEVEL_1 = new UpgradeVG (
		ID_GEAR_MYSTERY_MACHINE,
		null,
		null,
		"Mystery Machine",
		"The Mystery Machine increases odds of finding more Mystery pins, but rumored to have other powers.",
		ID_GEAR_MYSTERY_MACHINE_LVL1,
		new PurchaseWithVirtualItem(ID_CURRENCY_STAR, 0));



	/* Virtual Categories */
	public static VirtualCategory CATEGORY_GEAR = new VirtualCategory("Gear"
		, new List<string>(new string[]{
			ID_GEAR_JET_SHOES,
			ID_GEAR_PICKAXE,
			ID_GEAR_BATTERY_PACK,
			ID_GEAR_NONSTICK_SHOES,
			ID_GEAR_AXE,
			ID_GEAR_MYSTERY_MACHINE
			}) //goods list
		);

	/// <summary>
	/// CATEGORY_GEAR above lists only the six base gear IDs and none of the _LEVEL_n upgrade IDs.
	/// This costume list, by contrast, holds all nine costume goods.
	/// </summary>
	public static VirtualCategory CATEGORY_COSTUMES = new VirtualCategory("Costumes"
		, new List<string>(new string[]{
			ID_COSTUME_MALE_DEFAULT,
			ID_COSTUME_MALE_HALLOWEEN_PUMPKINHEAD,
			ID_COSTUME_MALE_HALLOWEEN_SKELETON,
			ID_COSTUME_MALE_HALLOWEEN_KNIGHT,
			ID_COSTUME_MALE_HALLOWEEN_MUMMY,
			ID_COSTUME_MALE_HALLOWEEN_NINJA,
			ID_COSTUME_FEMALE_DEFAULT,
			ID_COSTUME_FEMALE_HALLOWEEN_AMAZONIAN,
			ID_COSTUME_FEMALE_HALLOWEEN_WITCH
			}) //goods list
		);

	/// <summary>
	/// This category holds the single lifetime unlock good. That good is not equippable, so the
	/// category only groups it for display.
	/// </summary>
	public static VirtualCategory CATEGORY_UNLOCKS = new VirtualCategory("Unlocks"
		, new List<string>(new string[]{
			ID_APP_UNLOCK_STAGES,
			}) //goods list
		);

	// Asset version! This number will increase with our new versions
	public int GetVersion() {
		// The number of the asset definitions handed to the store. Raise it when the catalogue
		// changes so the store treats the definitions as new.
		return 16;
	}
 
	/** Retrieves the array of virtual currencies defined in the assets **/
	public VirtualCurrency[] GetCurrencies() {
		// STAGE_CURRENCY has to be registered here as well, because both handlers read and give
		// its balance through StoreInventory by ID_CURRENCY_STAGE.
		return new VirtualCurrency[]{STAR_CURRENCY, STAGE_CURRENCY};
	}
 
	/** Retrieves the array of virtual goods defined in the assets **/
	public VirtualGood[] GetGoods() {
		// Every good referred to by ID elsewhere, in categories or upgrade chains, should appear
		// in this array. Upgrade levels are registered as goods of their own next to the base
		// items they belong to.
		return new VirtualGood[]{
			UNLOCK_ALL_STAGES,
			GEAR_JET_SHOES,
			GEAR_PICKAXE,
			GEAR_BATTERY_PACK,
			GEAR_NONSTICK_SHOES,
			GEAR_AXE,
			GEAR_MYSTERY_MACHINE,

			GEAR_JET_SHOES_LEVEL_1,
			GEAR_JET_SHOES_LEVEL_2,
			GEAR_JET_SHOES_LEVEL_3,

			GEAR_PICKAXE_LEVEL_1,
			GEAR_PICKAXE_LEVEL_2,
			GEAR_PICKAXE_LEVEL_3,

			GEAR_BATTERY_PACK_LEVEL_1,
			GEAR_BATTERY_PACK_LEVEL_2,
			GEAR_BATTERY_PACK_LEVEL_3,

			GEAR_NONSTICK_SHOES_LEVEL_1,
			GEAR_NONSTICK_SHOES_LEVEL_2,

			GEAR_AXE_LEVEL_1,
			GEAR_AXE_LEVEL_2,
			GEAR_AXE_LEVEL_3,

			GEAR_MYSTERY_MACHINE_LEVEL_1,

			COSTUME_MALE_DEFAULT,
			COSTUME_MALE_PUMPKINFACE,
			COSTUME_MALE_BRAVEHERO,
			COSTUME_MALE_SKULLY,
			COSTUME_MALE_TUTANZE,
			COSTUME_MALE_WHISPER,
			COSTUME_FEMALE_DEFAULT,
			COSTUME_FEMALE_AMAZONIAN,
			COSTUME_FEMALE_GRUNZILDA
			};
	}
 
	/** Retrieves the array of virtual currency packs defined in the assets **/
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		// Returns the same three pack instances that onMarketPurchase compares against.
		return new VirtualCurrencyPack[]{BUY_STAR_PACK_50, BUY_STAR_PACK_350, BUY_STAR_PACK_900};
	}

	/** Retrieves the array of virtual categories defined in the assets **/
	public VirtualCategory[] GetCategories() {
		// Returns the three category objects defined above; their order here sets the order of the
		// returned array.
		return new VirtualCategory[]{
			CATEGORY_UNLOCKS,
			CATEGORY_COSTUMES,
			CATEGORY_GEAR
			};
	}

	/// <summary>
	/// Takes the purchased item, a payload string and a dictionary of extra values. Each branch
	/// compares pvi with one of the static definitions above. Several separate if statements are
	/// used rather than else-if, but the four compared fields are distinct items.
	/// </summary>
	public static void onMarketPurchase (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		// The success sound plays for every market purchase, before the item is identified, so it
		// also plays for items none of the branches match.
		DataController.stageControl.soundPlayer.sfx_StarShop_IAP_Sucess.Play (); //play buy sfx

		// The lifetime unlock branch relabels the shop button, disables it, announces the unlock,
		// raises both stage counters to 4 and refreshes stage access.
		if (pvi == UNLOCK_ALL_STAGES) {
			DataController.stageControl.StarShop_StarPurchase_BTN_BuyUnlockAllStages.transform.GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = "Purchased";

			// Disabling the button keeps the player from buying the unlock again.
			// onRestoreTransactionsFinished also uses this flag to tell whether the unlock has
			// already been applied.
			DataController.stageControl.StarShop_StarPurchase_BTN_BuyUnlockAllStages.interactable = false;

			RZ_Notification.Add (DataController.NOTIFY_ERROR_CENTER, "All stages will now be permanently unlocked in Runzee!");

			//unlock all stages now
			for (int i=DataController.StagesUnlocked+1; i<=4; i++) {
				// The loop runs once for each stage not yet unlocked. With StagesUnlocked = 2 it
				// announces stages 3 and 4; with 4 it runs zero times. StageLabels is indexed by
				// stage number, so it needs entries up to index 4.
				RZ_Notification.Add (DataController.NOTIFY_TEXT_TOP, "Stage " + i + " - " + DataController.StageLabels [i] + " is now unlocked!");
			}
			// This is set after the loop because the loop's start depends on the old value.
			DataController.StagesUnlocked = 4;
			// Raises the stage-currency balance to 4 without ever lowering it. A balance of 1
			// gives delta 3 and ends at 4; a balance of 4 or more gives nothing.
			int stageBalance = StoreInventory.GetItemBalance(RunzeeStoreAssets.ID_CURRENCY_STAGE);
			if (stageBalance < 4) {
				int delta = 4-stageBalance;
				StoreInventory.GiveItem(RunzeeStoreAssets.ID_CURRENCY_STAGE, delta);
			}
			// Called last so the stage UI sees both the new StagesUnlocked value and the raised
			// stage balance.
			DataController.stageControl.UpdateStageAccess ();
		}

		// The star-pack branches differ only in the amount and the message. Each calls
		// UpdateStarCounters right after Server_Stars_Add, so the refresh comes after the add.
		if (pvi == BUY_STAR_PACK_50) {
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "You just purchased 50 Stars!");
			DataController.Server_Stars_Add (50);
			DataController.stageControl.UpdateStarCounters ();
		}

		if (pvi == BUY_STAR_PACK_350) {
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "You just purchased 350 Stars!");
			DataController.Server_Stars_Add (350);
			DataController.stageControl.UpdateStarCounters ();
		}

		if (pvi == BUY_STAR_PACK_900) {
			RZ_Notification.Add(DataController.NOTIFY_ERROR_CENTER, "You just purchased 900 Stars!");
			DataController.Server_Stars_Add (900);
			DataController.stageControl.UpdateStarCounters ();
		}
	}

	/// <summary>
	/// Runs when restoring past transactions finishes. On success it reapplies the lifetime stage
	/// unlock if the store reports it owned. On failure it only shows an error notification.
	/// </summary>
	public static void onRestoreTransactionsFinished (bool success) {
		if (success) {
			// This notification is shown on every successful restore, whether or not the unlock
			// was owned.
			RZ_Notification.Add (DataController.NOTIFY_TEXT_TOP, "Successfully synchronized past lifetime purchases.");
			//then check if the player has purchased the all unlock
			if (DataController.stageControl.StarShop_StarPurchase_BTN_BuyUnlockAllStages.interactable && StoreInventory.GetItemBalance (RunzeeStoreAssets.ID_APP_UNLOCK_STAGES) > 0) {
				// This block is reached only when the button is still interactable and the store
				// reports a balance above 0 for the lifetime unlock. Checking the button first
				// means an unlock that was already applied does not repeat its notifications and
				// grants.
				DataController.stageControl.StarShop_StarPurchase_BTN_BuyUnlockAllStages.transform.GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = "Purchased";

				DataController.stageControl.StarShop_StarPurchase_BTN_BuyUnlockAllStages.interactable = false;

				RZ_Notification.Add (DataController.NOTIFY_ERROR_CENTER, "All stages will now be permanently unlocked in Runzee!");

				//unlock all stages now
				for (int i=DataController.StagesUnlocked+1; i<=4; i++) {
					RZ_Notification.Add (DataController.NOTIFY_TEXT_TOP, "Stage " + i + " - " + DataController.StageLabels [i] + " is now unlocked!");
				}
				// These are the same steps as the unlock branch in onMarketPurchase. Keep the two
				// blocks in step when changing either one: the loop, the assignment to 4 and the
				// balance top-up.
				DataController.StagesUnlocked = 4;
				int stageBalance = StoreInventory.GetItemBalance(RunzeeStoreAssets.ID_CURRENCY_STAGE);
				// The same top-up as in the purchase branch. A stage balance of 2 gives delta 2,
				// ending at 4.
				if (stageBalance < 4) {
					int delta = 4-stageBalance;
					StoreInventory.GiveItem(RunzeeStoreAssets.ID_CURRENCY_STAGE, delta);
				}
				DataController.stageControl.UpdateStageAccess ();
			}
		} else {
			// On a failed restore nothing about stages or the button changes, so the player can
			// retry without any partial state left behind.
			RZ_Notification.Add (DataController.NOTIFY_ERROR_CENTER, "Failed to synchronize lifetime purchases. Please try again.");
		}
	}
}
