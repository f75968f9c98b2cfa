// Stand-in for the Soomla store plug-in (billing). Buying an item that the store assets list asks
// the market, which answers unpaid: nothing is bought. A restore finds nothing bought. Only a
// test's own call, through the internal marketAnswersPaid, makes the market answer paid: then the
// purchase event fires with the item.
using System;
using System.Linq;
using UnityEngine;

namespace Soomla.Store {

	public interface IStoreAssets {
		VirtualGood[] GetGoods ();
	}

	public class PurchaseWithMarket {
		public readonly double Price;

		public PurchaseWithMarket (string productId, double price) {
			Price = price;
		}
	}

	public class VirtualGood {
		public readonly string ItemId;
		public readonly PurchaseWithMarket PurchaseType;

		protected VirtualGood (string name, string description, string itemId, PurchaseWithMarket purchaseType) {
			ItemId = itemId;
			PurchaseType = purchaseType;
		}
	}

	public class SingleUseVG : VirtualGood {
		public SingleUseVG (string name, string description, string itemId, PurchaseWithMarket purchaseType)
			: base (name, description, itemId, purchaseType) {
		}
	}

	public class LifetimeVG : VirtualGood {
		public LifetimeVG (string name, string description, string itemId, PurchaseWithMarket purchaseType)
			: base (name, description, itemId, purchaseType) {
		}
	}

	public class VirtualCurrency {
	}

	public class VirtualCurrencyPack {
	}

	public class VirtualCategory {
	}

	public static class SoomlaStore {
		internal static IStoreAssets assets;
		internal static bool marketAnswersPaid;

		public static void Initialize (IStoreAssets storeAssets) {
			assets = storeAssets;
		}

		public static void RestoreTransactions () {
			Console.WriteLine ("[billing] restore: nothing bought");
		}
	}

	public static class StoreInventory {
		public static void BuyItem (string itemId) {
			VirtualGood good = SoomlaStore.assets == null ? null : SoomlaStore.assets.GetGoods ().FirstOrDefault (g => g.ItemId == itemId);
			if (good == null) {
				Debug.LogError ("[billing] no such item: " + itemId);
			} else if (!SoomlaStore.marketAnswersPaid) {
				Console.WriteLine ("[billing] " + itemId + " for " + good.PurchaseType.Price + ": the market answered unpaid, nothing bought");
			} else {
				Console.WriteLine ("[billing] " + itemId + " for " + good.PurchaseType.Price + ": paid");
				StoreEvents.Purchased (good);
			}
		}
	}

	public static class StoreEvents {
		public static event Action<VirtualGood> OnMarketPurchase;

		internal static void Purchased (VirtualGood good) {
			if (OnMarketPurchase != null)
				OnMarketPurchase (good);
		}
	}
}
