// Stand-in for the store SDK's catalogue types (Soomla.Store, not rebuilt): items, purchase types, categories and
// IStoreAssets, as src/RunzeeStoreAssets.cs builds its catalogue. Balances live in StoreInventory.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class PurchaseType { }

	// Bought with a balance of another item (a currency), Amount units of it.
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;
		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
	}

	// Bought with real money through the app store (the billing stand-in).
	public class PurchaseWithMarket : PurchaseType
	{
		public string ProductId;
		public double Price;
		public PurchaseWithMarket(string productId, double price) { ProductId = productId; Price = price; }
	}

	public abstract class VirtualItem
	{
		public string ItemId;
		protected VirtualItem(string name, string description, string itemId) { ItemId = itemId; }
		public int GetBalance() { return StoreInventory.GetItemBalance(ItemId); }
		public void Give(int amount) { StoreInventory.GiveItem(ItemId, amount); }
		public void Take(int amount) { StoreInventory.TakeItem(ItemId, amount); }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	// Buying (or giving) a pack adds CurrencyAmount of the currency; the pack itself has no balance.
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	// Owned once and for good: balance 0 or 1, and an owned one is not bought again.
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class EquippableVG : LifetimeVG
	{
		// LOCAL: equipping touches no other good; CATEGORY: one equipped per category; GLOBAL: one equipped in the store.
		public enum EquippingModel { LOCAL, CATEGORY, GLOBAL }
		public EquippingModel Equipping;
		public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { Equipping = equippingModel; }
	}

	// One rung of a good's upgrade chain (null Prev: first rung, null Next: top).
	public class UpgradeVG : LifetimeVG
	{
		public string GoodItemId;
		public string NextItemId;
		public string PrevItemId;
		public UpgradeVG(string goodItemId, string nextItemId, string prevItemId, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { GoodItemId = goodItemId; NextItemId = nextItemId; PrevItemId = prevItemId; }
	}

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;
		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
	}

	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string itemId) : base("No store item with id '" + itemId + "'") { }
	}

	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId) : base("Not enough '" + itemId + "' to pay") { }
	}

	public class NotEnoughGoodsException : Exception
	{
		public NotEnoughGoodsException(string itemId) : base("'" + itemId + "' is not owned") { }
	}
}
