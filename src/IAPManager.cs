using System;
using Soomla;
using Soomla.Store;
using UnityEngine;


public class IAPManager : Singelton<IAPManager> {

	public enum IAPType { SMALL, MEDIUM, BIG, ALL_CARS, ALL_TRACKS, REMOVE_ADS };

	void Start () {
		// Each purchase that the market answers as paid comes back through purchaseCallBack.
		SoomlaStore.Initialize (new SoomlaAssets ());
		StoreEvents.OnMarketPurchase += onMarketPurchase;
	}

	public void BuyIAP (IAPType type) {
		switch (type) {
		case IAPType.SMALL:
			PurchasePackage (SoomlaAssets.SMALL_IAPPACK_ID);
			break;
		case IAPType.MEDIUM:
			PurchasePackage (SoomlaAssets.MEDIUM_IAPPACK_ID);
			break;
		case IAPType.BIG:
			PurchasePackage (SoomlaAssets.BIG_IAPPACK_ID);
			break;
		case IAPType.ALL_CARS:
			PurchasePackage (SoomlaAssets.ALL_CARS_ID);
			break;
		case IAPType.ALL_TRACKS:
			PurchasePackage (SoomlaAssets.ALL_TRACKS_ID);
			break;
		case IAPType.REMOVE_ADS:
			PurchasePackage (SoomlaAssets.NO_ADS_ID);
			break;
		}
	}

	public void RestoreIAP () {
		RestoreCompletedTransactions ();
	}

	public void PurchasePackage(string packageName){
		#if UNITY_EDITOR ||UNITY_STANDALONE_OSX || UNITY_STANDALONE_WIN
		purchaseCallBack(packageName);
		#else
		StoreInventory.BuyItem(packageName);
		#endif
	}

	public void RestoreCompletedTransactions(){
		#if UNITY_EDITOR ||UNITY_STANDALONE_OSX || UNITY_STANDALONE_WIN
		Debug.Log("StoreManager: RestoreCompletedTransactions do not work in editor");
		#else
		SoomlaStore.RestoreTransactions();
		#endif
	}

	void onMarketPurchase (VirtualGood good) {
		purchaseCallBack (good.ItemId);
	}

	void purchaseCallBack(string info){
		if (info.Equals (SoomlaAssets.SMALL_IAPPACK_ID)) {
			CentralVariables.Instance.UserTotalCoins += 1000;
		} else if (info.Equals (SoomlaAssets.MEDIUM_IAPPACK_ID)) {
			CentralVariables.Instance.UserTotalCoins += 5000;
		} else if (info.Equals (SoomlaAssets.BIG_IAPPACK_ID)) {
			CentralVariables.Instance.UserTotalCoins += 10000;
		} else if (info.Equals (SoomlaAssets.NO_ADS_ID)) {
			CentralVariables.Instance.AdsRemoved = true;
		} else if (info.Equals (SoomlaAssets.ALL_CARS_ID)) {
			FindObjectOfType<StoreMenuController> ().purchaseAllCarsCallback ();
		} else if (info.Equals (SoomlaAssets.ALL_TRACKS_ID)) {
			FindObjectOfType<StoreMenuController> ().purchaseAllTracksCallback ();
		} else {
		}

		CentralVariables.Instance.SaveToFile ();

		GameObject.FindGameObjectWithTag("MenuManager").GetComponent<MenuManager>().UpdateUserTotalCoins();
	}
}
