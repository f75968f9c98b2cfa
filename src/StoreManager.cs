using System;
using Soomla;
using Soomla.Store;
using UnityEngine;


public class StoreManager : Singelton<StoreManager> {

	public void PurchasePackage(string packageName){
		#if UNITY_EDITOR ||UNITY_STANDALONE_OSX || UNITY_STANDALONE_WIN
		purchaseCallBack(packageName);
		#endif
	}

	public void RestoreCompletedTransactions(){
		#if UNITY_EDITOR ||UNITY_STANDALONE_OSX || UNITY_STANDALONE_WIN
		Debug.Log("StoreManager: RestoreCompletedTransactions do not work in editor");
		#else
		SoomlaStore.RestoreTransactions();
		#endif
	}

	void purchaseCallBack(string info){
		if (info.Equals ("PACKAGE_01")) {
			CentralVariables.Instance.UserTotalCoins += 1000;
		} else if (info.Equals ("PACKAGE_02")) {
			CentralVariables.Instance.UserTotalCoins += 5000;
		} else if (info.Equals ("PACKAGE_03")) {
			CentralVariables.Instance.UserTotalCoins += 10000;
		} else if (info.Equals ("PACKAGE_ADS")) {
			CentralVariables.Instance.AdsRemoved = true;
		} else {
		}

		CentralVariables.Instance.SaveToFile ();

		GameObject.FindGameObjectWithTag("MenuManager").GetComponent<MenuManager>().UpdateUserTotalCoins();
	}
}
