// Stand-in for the store SDK's virtual economy (Soomla.Store: SoomlaStore, StoreInfo, StoreInventory,
// VirtualGoodsStorage, StoreEvents; not rebuilt). Items come from IStoreAssets; balances, equipped goods and
// upgrade rungs are kept through StoredData (PlayerPrefs, prefix "soomla."). Real-money purchases go to Billing.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
	}

	public static class SoomlaStore
	{
		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.Load(storeAssets);
		}

		// The billing stand-in keeps no connection, so there is no service to start or stop.
		public static void StartIabServiceInBg() { }
		public static void StopIabServiceInBg() { }

		// Restores lifetime market purchases: the billing stand-in finds none, so nothing is given; the restore succeeds.
		public static void RefreshInventory()
		{
			UnityEngine.Debug.Log("Billing: restore found no past purchases");
			StoreEvents.OnRestoreTransactionsFinished(true);
		}
	}

	public static class StoreInfo
	{
		public static List<VirtualCategory> Categories = new List<VirtualCategory>();
		internal static Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();

		internal static void Load(IStoreAssets assets)
		{
			Items.Clear();
			Categories = new List<VirtualCategory>(assets.GetCategories());
			foreach (VirtualItem item in assets.GetCurrencies()) Items[item.ItemId] = item;
			foreach (VirtualItem item in assets.GetCurrencyPacks()) Items[item.ItemId] = item;
			foreach (VirtualItem item in assets.GetGoods()) Items[item.ItemId] = item;
		}

		public static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem item;
			if (itemId == null || !Items.TryGetValue(itemId, out item))
				throw new VirtualItemNotFoundException(itemId);
			return item;
		}

		// Store data is written as it changes; this flushes PlayerPrefs to its file.
		public static void Save() { UnityEngine.PlayerPrefs.Save(); }
	}

	public static class VirtualGoodsStorage
	{
		public static UpgradeVG GetCurrentUpgrade(VirtualGood good)
		{
			string id = StoredData.Get("upgrade." + good.ItemId);
			return id == null ? null : (UpgradeVG)StoreInfo.GetItemByItemId(id);
		}
	}

	public static class StoreInventory
	{
		public static int GetItemBalance(string itemId)
		{
			StoreInfo.GetItemByItemId(itemId);
			string balance = StoredData.Get("balance." + itemId);
			return balance == null ? 0 : int.Parse(balance);
		}

		public static void GiveItem(string itemId, int amount)
		{
			VirtualItem item = StoreInfo.GetItemByItemId(itemId);
			if (item is VirtualCurrencyPack pack)
				GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
			else if (item is UpgradeVG upgrade)
				StoredData.Set("upgrade." + upgrade.GoodItemId, upgrade.ItemId);
			else
				SetBalance(item, item is LifetimeVG ? Math.Min(1, GetItemBalance(itemId) + amount) : GetItemBalance(itemId) + amount);
		}

		public static void TakeItem(string itemId, int amount)
		{
			VirtualItem item = StoreInfo.GetItemByItemId(itemId);
			if (item is VirtualCurrencyPack pack)
				TakeItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
			else if (item is UpgradeVG upgrade)
			{
				// Taking the current rung steps the good down to the previous one.
				if (StoredData.Get("upgrade." + upgrade.GoodItemId) == itemId)
					StoredData.Set("upgrade." + upgrade.GoodItemId, upgrade.PrevItemId);
			}
			else
				SetBalance(item, Math.Max(0, GetItemBalance(itemId) - amount));
		}

		static void SetBalance(VirtualItem item, int balance)
		{
			StoredData.Set("balance." + item.ItemId, balance.ToString());
			// A good that is no longer owned cannot stay equipped.
			if (balance == 0 && item is EquippableVG)
				UnEquipVirtualGood(item.ItemId);
		}

		// A virtual price is taken from its currency (too little: InsufficientFundsException); a market price asks
		// Billing, and only a paid answer gives the item and raises OnMarketPurchase. An owned lifetime good is not bought again.
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
			if (item is LifetimeVG && !(item is UpgradeVG) && GetItemBalance(itemId) > 0)
				return;
			if (item.PurchaseType is PurchaseWithVirtualItem price)
			{
				if (GetItemBalance(price.TargetItemId) < price.Amount)
					throw new InsufficientFundsException(price.TargetItemId);
				TakeItem(price.TargetItemId, price.Amount);
				GiveItem(itemId, 1);
				return;
			}
			PurchaseWithMarket market = (PurchaseWithMarket)item.PurchaseType;
			if (!Billing.Purchase(market.ProductId, market.Price))
				return;
			GiveItem(itemId, 1);
			StoreEvents.OnMarketPurchase(item, "", new Dictionary<string, string>());
		}

		public static void EquipVirtualGood(string goodItemId)
		{
			EquippableVG good = (EquippableVG)StoreInfo.GetItemByItemId(goodItemId);
			if (GetItemBalance(goodItemId) < 1)
				throw new NotEnoughGoodsException(goodItemId);
			IEnumerable<string> others = new string[0];
			if (good.Equipping == EquippableVG.EquippingModel.GLOBAL)
				others = StoreInfo.Items.Keys;
			else if (good.Equipping == EquippableVG.EquippingModel.CATEGORY)
				foreach (VirtualCategory category in StoreInfo.Categories)
					if (category.GoodItemIds.Contains(goodItemId))
						others = category.GoodItemIds;
			foreach (string other in new List<string>(others))
				if (other != goodItemId && StoreInfo.Items[other] is EquippableVG)
					UnEquipVirtualGood(other);
			StoredData.Set("equipped." + goodItemId, "1");
		}

		public static void UnEquipVirtualGood(string goodItemId)
		{
			StoreInfo.GetItemByItemId(goodItemId);
			StoredData.Set("equipped." + goodItemId, null);
		}

		public static EquippableVG GetEquippedVirtualGood(VirtualCategory category)
		{
			foreach (string id in category.GoodItemIds)
				if (StoredData.Get("equipped." + id) != null)
					return (EquippableVG)StoreInfo.GetItemByItemId(id);
			return null;
		}

		// Buys the good's next rung (the first one when it has none) at that rung's price.
		public static void UpgradeGood(string goodItemId)
		{
			VirtualGood good = (VirtualGood)StoreInfo.GetItemByItemId(goodItemId);
			UpgradeVG current = VirtualGoodsStorage.GetCurrentUpgrade(good);
			string next = current != null ? current.NextItemId : null;
			if (current == null)
				foreach (VirtualItem item in StoreInfo.Items.Values)
					if (item is UpgradeVG upgrade && upgrade.GoodItemId == goodItemId && upgrade.PrevItemId == null)
						next = upgrade.ItemId;
			BuyItem(next);
		}

		// The current rung's id, "" when the good has none.
		public static string GetGoodCurrentUpgrade(string goodItemId)
		{
			UpgradeVG current = VirtualGoodsStorage.GetCurrentUpgrade((VirtualGood)StoreInfo.GetItemByItemId(goodItemId));
			return current == null ? "" : current.ItemId;
		}

		// 0 without an upgrade, else the current rung's place in the chain counted from 1.
		public static int GetGoodUpgradeLevel(string goodItemId)
		{
			int level = 0;
			for (UpgradeVG rung = VirtualGoodsStorage.GetCurrentUpgrade((VirtualGood)StoreInfo.GetItemByItemId(goodItemId)); rung != null;
				rung = rung.PrevItemId == null ? null : (UpgradeVG)StoreInfo.GetItemByItemId(rung.PrevItemId))
				level++;
			return level;
		}

		public static void RemoveGoodUpgrades(string goodItemId)
		{
			StoreInfo.GetItemByItemId(goodItemId);
			StoredData.Set("upgrade." + goodItemId, null);
		}
	}
}
