/*
 * Describes the store catalogue for the Soomla store: three repeatable coin packs and three
 * one-time unlocks, each sold directly through the platform market. There is no virtual currency,
 * so every good is bought with real money, and the store reads the goods through GetGoods.
 */
using UnityEngine;

public class SoomlaAssets : Soomla.Store.IStoreAssets {

	/// <summary>
	/// Each of these ids serves twice: as the good's item id and as its market product id.
	/// </summary>
	public const string SMALL_IAPPACK_ID = "com.oblevik.madcardrive.smalliappack";
	public const string MEDIUM_IAPPACK_ID = "com.oblevik.madcardrive.mediumiappack";
	public const string BIG_IAPPACK_ID = "com.oblevik.madcardrive.bigiappack";
	public const string NO_ADS_ID = "com.oblevik.madcardrive.removeads";
	public const string ALL_CARS_ID = "com.oblevik.madcardrive.allcars";
	public const string ALL_TRACKS_ID = "com.oblevik.madcardrive.alltracks";

	/// <summary>
	/// A SingleUseVG can be bought again and again, which suits consumable coin packs; the price is
	/// given in the market's currency units.
	/// </summary>
	public static Soomla.Store.VirtualGood smallIAPPack = new Soomla.Store.SingleUseVG("Small", "Small IAP Pack",
	      SMALL_IAPPACK_ID, new Soomla.Store.PurchaseWithMarket(SMALL_IAPPACK_ID, 0.99));

	public static Soomla.Store.VirtualGood mediumIAPPack = new Soomla.Store.SingleUseVG("Medium", "Medium IAP Pack",
	      MEDIUM_IAPPACK_ID, new Soomla.Store.PurchaseWithMarket(MEDIUM_IAPPACK_ID, 2.99));

	public static Soomla.Store.VirtualGood bigIAPPack = new Soomla.Store.SingleUseVG("Big", "Big IAP Pack",
	      BIG_IAPPACK_ID, new Soomla.Store.PurchaseWithMarket(BIG_IAPPACK_ID, 4.99));

	/// <summary>
	/// A LifetimeVG is owned once and stays owned, which suits the remove-ads and unlock purchases.
	/// </summary>
	public static Soomla.Store.VirtualGood NO_ADS = new Soomla.Store.LifetimeVG("Remove Ads", "Remove Ads from the game.",
	      NO_ADS_ID, new Soomla.Store.PurchaseWithMarket(NO_ADS_ID, 1.99));

	public static Soomla.Store.VirtualGood ALL_CARS = new Soomla.Store.LifetimeVG("Unlock All Cars", "Unlock all cars from the game.",
		  ALL_CARS_ID, new Soomla.Store.PurchaseWithMarket(ALL_CARS_ID, 4.99));

	public static Soomla.Store.VirtualGood ALL_TRACKS = new Soomla.Store.LifetimeVG("Unlock All Tracks", "Unlock all tracks from the game.",
		  ALL_TRACKS_ID, new Soomla.Store.PurchaseWithMarket(ALL_TRACKS_ID, 4.99));

	public int GetVersion() {
		return 0;
	}

	public Soomla.Store.VirtualCurrency[] GetCurrencies() {
		return new Soomla.Store.VirtualCurrency[]{};
	}

	/// <summary>
	/// Returns all six goods; any new good must be added here, or the store will not know about it.
	/// </summary>
	public Soomla.Store.VirtualGood[] GetGoods() {
		return new Soomla.Store.VirtualGood[] { smallIAPPack, mediumIAPPack, bigIAPPack, NO_ADS, ALL_CARS, ALL_TRACKS};
	}

	public Soomla.Store.VirtualCurrencyPack[] GetCurrencyPacks() {
        return new Soomla.Store.VirtualCurrencyPack[]{};
	}

	public Soomla.Store.VirtualCategory[] GetCategories() {
        return new Soomla.Store.VirtualCategory[]{};
	}
}
