/*
 * Store, settings and ad network tests that drive the store and settings menus through clicks and
 * toggles and read results from the printed log, Launch.Data, PlayerPrefs and the saved file.
 * SoomlaStore.marketAnswersPaid decides whether billing requests succeed, so one test checks that
 * unpaid answers grant nothing and another that paid ones grant every pack. The ad tests change
 * the stored default network or clear the ad IDs and check which network is tried, what is
 * reported, and that revival is not offered without ads.
 */
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests {

	/// <summary>
	/// Prefix for clicks on the store menu; the method name and any argument are appended.
	/// </summary>
	const string Store = "click MenuManager/StoreMenu ";

	[Fact]
	public void StoreAsksTheMarketWhichAnswersUnpaid () {
		Launch.Fresh (() => {
			Launch.Run ("wait 6", "click MenuManager/MainMenu ButtonEventStore", "wait 0.5");
			// Six purchase buttons and restore are clicked in one run so their output can be
			// counted together.
			string asked = Launch.Run (Store + "ButtonEventPurchaseCoins 1", Store + "ButtonEventPurchaseCoins 2", Store + "ButtonEventPurchaseCoins 3",
				Store + "purchaseAllCars", Store + "purchaseAllTracks", Store + "ButtonEventRemoveAds", Store + "ButtonEventsRestorePurchases");
			foreach (string id in new[] { SoomlaAssets.SMALL_IAPPACK_ID, SoomlaAssets.MEDIUM_IAPPACK_ID, SoomlaAssets.BIG_IAPPACK_ID, SoomlaAssets.ALL_CARS_ID, SoomlaAssets.ALL_TRACKS_ID, SoomlaAssets.NO_ADS_ID })
				Assert.Contains ("[billing] " + id + " for ", asked);
			// Each of the six purchases must print one unpaid line, and nothing may change: no
			// coins, ads on, one car and one track unlocked.
			Assert.Equal (6, asked.Split ('\n').Count (line => line.EndsWith ("the market answered unpaid, nothing bought")));
			Assert.Contains ("[billing] restore: nothing bought", asked);
			Assert.Equal (0, Launch.Data.UserTotalCoins);
			Assert.Equal (0, Launch.Data.RemoveAds);
			Assert.Equal (1, Launch.Data.UnlockedCars.Count (unlocked => unlocked));
			Assert.Equal (1, Launch.Data.UnlockedEnvironments.Count (unlocked => unlocked));
			// With every car unlocked by hand, buying all cars must raise an alert instead of a
			// request.
			for (int car = 0; car < Launch.Data.UnlockedCars.Length; car++)
				Launch.Data.UnlockedCars [car] = true;
			Assert.Contains ("[ios] pop-up Alert: All cars already purchased.", Launch.Run (Store + "purchaseAllCars"));
			Launch.Run (Store + "ButtonEventClose", "wait 0.4");
			Assert.False (Launch.Shown ("MenuManager/StoreMenu"));
		});
	}

	[Fact]
	public void PaidPurchasesGrantEachPackAndAreSaved () {
		Launch.Fresh (() => {
			// Set before the menu opens so every purchase in this run is answered paid.
			SoomlaStore.marketAnswersPaid = true;
			Launch.Run ("wait 6", "click MenuManager/MainMenu ButtonEventStore", "wait 0.5",
				Store + "ButtonEventPurchaseCoins 1", Store + "ButtonEventPurchaseCoins 2", Store + "ButtonEventPurchaseCoins 3", Store + "ButtonEventRemoveAds");
			// The three coin packs together must total 16000.
			Assert.Equal ("16000", Launch.Get<Text> ("MenuManager/StoreMenu/StorePanel/TotalCoins").text);
			Assert.True (Launch.Data.AdsRemoved);
			Assert.Equal (1, PlayerPrefs.GetInt (SharedPreferences.removeAds));
			Launch.Run (Store + "purchaseAllCars", "wait 0.4");
			Assert.Equal ("You have unlocked all Cars", Launch.Get<Text> ("MenuManager/StoreMenu/Dialog/DialogText").text);
			Assert.Equal (new Vector2 (300, 400), Launch.Get<RectTransform> ("MenuManager/StoreMenu/Dialog").sizeDelta);
			Launch.Run (Store + "purchaseAllTracks");
			Assert.Equal ("You have unlocked all Tracks", Launch.Get<Text> ("MenuManager/StoreMenu/Dialog/DialogText").text);
			// A new CentralVariables loaded from disk checks that the purchases were saved, not
			// only held in memory.
			CentralVariables saved = new CentralVariables ();
			saved.LoadFromFile ();
			Assert.Equal (16000, saved.UserTotalCoins);
			Assert.DoesNotContain (false, saved.UnlockedCars);
			Assert.DoesNotContain (false, saved.UnlockedEnvironments);
		});
	}

	[Fact]
	public void SettingsMuteAndUnmuteSyncToICloudAndOpenPanels () {
		Launch.Fresh (() => {
			const string settings = "click MenuManager/SettingsMenu ";
			// The toggle flips the value that ButtonEventSound then applies, so muting takes both
			// steps.
			Launch.Run ("wait 6", "click MenuManager/MainMenu ButtonEventSettings", "wait 0.5",
				"toggle MenuManager/SettingsMenu/SettingsPanel/SoundToggle", settings + "ButtonEventSound", "wait 0.1");
			Assert.False (Launch.Data.IsSoundOn);
			Assert.Equal (0, Launch.Get<AudioSource> ("SoundManager").volume);
			// Button sounds still play when muted, at volume 0.
			Assert.Contains ("[audio] play once buttonPress at volume 0", Launch.Run (settings + "ButtonEventTutorial"));
			Launch.Run ("toggle MenuManager/SettingsMenu/SettingsPanel/SoundToggle", settings + "ButtonEventSound", "wait 0.1");
			Assert.True (Launch.Data.IsSoundOn);
			Assert.Equal (1, Launch.Get<AudioSource> ("SoundManager").volume);
			// The iCloud button prints the user data and saves showICloudSetupPopup as true.
			Assert.Contains ("[icloud] UserData = " + Launch.Data.userID + ",", Launch.Run (settings + "ButtonEventiCloud"));
			Assert.Contains ("\"showICloudSetupPopup\":true", Launch.SavedFile);
			Launch.Run (settings + "ButtonEventCredits", "wait 0.8");
			Assert.Equal (new Vector2 (300, 400), Launch.Get<RectTransform> ("MenuManager/SettingsMenu/TutorialPanel").sizeDelta);
			Assert.Equal (new Vector2 (300, 400), Launch.Get<RectTransform> ("MenuManager/SettingsMenu/CreditsPanel").sizeDelta);
			Launch.Run (settings + "ButtonEventClose", "wait 0.4");
			Assert.False (Launch.Shown ("MenuManager/SettingsMenu"));
			Assert.False (Launch.Find ("MenuManager/SettingsMenu/TutorialPanel").activeSelf || Launch.Find ("MenuManager/SettingsMenu/CreditsPanel").activeSelf);
		});
	}

	[Fact]
	public void InterstitialFallsBackBetweenAdMobAndChartboostByTheStoredNetwork () {
		Launch.Fresh (() => {
			string started = Launch.Run ("wait 6");
			Assert.Contains ("AdManager: Unity Ads initialize Android", started);
			Assert.Contains ("AdManager: Admob interstitial ad loaded", started);
			// Stored network 1 tries Chartboost first; when it is not available the call falls
			// back to AdMob.
			PlayerPrefs.SetInt (CoreData.defaultAdNetwork, 1);
			string first = Launch.Run ("click AdsManager ShowAds");
			Assert.Contains ("Chartboost not available, Trying AdMob.", first);
			Assert.Contains ("[ads] admob interstitial test-interstitial shown", first);
			// The next call shows Chartboost itself.
			Assert.Contains ("[ads] chartboost interstitial shown", Launch.Run ("click AdsManager ShowAds"));
			PlayerPrefs.SetInt (CoreData.defaultAdNetwork, 0);
			// With network 0 AdMob is tried first, and right after an AdMob interstitial it falls
			// back to Chartboost; 0.1 s later AdMob shows again.
			Assert.Contains ("AdMob not available, Trying Chartboost.", Launch.Run ("click AdsManager ShowAds"));
			Assert.Contains ("[ads] admob interstitial test-interstitial shown", Launch.Run ("wait 0.1", "click AdsManager ShowAds"));
		});
	}

	[Fact]
	public void EmptyAdIdsAreReportedAndRevivalIsNotOffered () {
		Launch.Fresh (() => {
			Launch.Until (() => Host.Scene == "MenuScene");
			AdsManager ads = Launch.Get<AdsManager> ("AdsManager");
			// IDs are cleared after the menu scene loads and before the half second in which the
			// ad manager reports them empty.
			ads.unityAdsIDAndroid = ads.bannerAndroidID = ads.interstitialAndroidID = "";
			string started = Launch.Run ("wait 0.5");
			Assert.Contains ("error: AdManager: Unity Ads ID Android is empty", started);
			Assert.Contains ("error: AdManager: Banner Ads IDs are empty", started);
			Assert.Contains ("error: AdManager: Interstitial Ads IDs are empty", started);
			Launch.Play ();
			Launch.Crash ();
			Assert.True (Launch.Shown ("MenuManager/GameOverMenu"));
			// Without ads the game over menu still opens, the revive button stays hidden and no
			// exception is printed.
			Assert.False (Launch.Shown ("MenuManager/GameOverMenu/GameOverPanel/ReviveButton"));
			Assert.DoesNotContain ("Exception", Launch.Printed);
		});
	}
}
