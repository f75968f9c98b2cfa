using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {

	[Header("UnityAdsSetting")]
	public bool unityAdsTestModeEnabled;
	public string unityAdsIDAndroid=string.Empty;
	public string unityAdsIDIOS=string.Empty;
	public string unityAdsZoneId="rewardedVideo";

	#if UNITY_IOS
	private string unityAdsID { get { return unityAdsIDIOS; } }
	#else
	private string unityAdsID { get { return unityAdsIDAndroid; } }
	#endif

	[Header("AdmobSettings")]
	public string bannerAndroidID=string.Empty;
	public string bannerIOSID=string.Empty;
	public string interstitialAndroidID=string.Empty;
	public string interstitialIOSID=string.Empty;

	private BannerView bannerAd;
	private InterstitialAd interstitialAd;

	private bool isBannerAdLoaded;
	private bool isInterstitialAdLoaded;

	private bool reviveCallThroughUnityAds;

	private GameObject menuManager;

	void Start () {
		DontDestroyOnLoad (this.gameObject);

		menuManager = GameObject.FindGameObjectWithTag ("MenuManager");

		InitAds();
	}
	
	void Update () {
	
	}

	void InitAds(){

		//initialize unity ads
		if (Advertisement.isSupported) {
			if (string.IsNullOrEmpty(unityAdsID)) {
				Debug.LogError("AdManager: Unity Ads ID Android is empty");
			} else{
				Debug.Log("AdManager: Unity Ads initialize Android");
				Advertisement.Initialize(unityAdsID,unityAdsTestModeEnabled);
			}
		}

		isBannerAdLoaded = false;
		isInterstitialAdLoaded = false;

		// Initialize admob banner ad
		bannerAd = RequestBanner();

		// Initialize Admob Interstitial Ad
		interstitialAd = RequestInterstitial();
		if(interstitialAd!=null){
			interstitialAd.OnAdLoaded += AdmobInterstitialAdLoaded;
			interstitialAd.OnAdFailedToLoad += AdmobInterstitialAdFailedToLoad;
		}
	}

	private BannerView RequestBanner(){

		if(string.IsNullOrEmpty(bannerAndroidID) || string.IsNullOrEmpty(bannerIOSID)){
			Debug.LogError("AdManager: Banner Ads IDs are empty");
			return null;
		}

		Debug.Log("AdManager: Banner Ads initialize");

		#if UNITY_ANDROID
		string adUnitId = bannerAndroidID;
		#elif UNITY_IOS
		string adUnitId = bannerIOSID;
		#elif UNITY_EDITOR
		string adUnitId = bannerAndroidID;
		#endif

		BannerView banner=new BannerView(adUnitId,AdSize.Banner,AdPosition.Bottom);
		banner.OnAdLoaded+=AdmobBannerAdLoaded;
		banner.OnAdFailedToLoad+=AdmobBannerAdFailedToLoad;

		AdRequest request=new AdRequest.Builder().Build();
		banner.LoadAd (request);
		banner.Hide ();

		return banner;
	}

	private InterstitialAd RequestInterstitial(){
		
		if(string.IsNullOrEmpty(interstitialAndroidID) || string.IsNullOrEmpty(interstitialIOSID)){
			Debug.LogError("AdManager: Interstitial Ads IDs are empty");
			return null;
		}
		
		Debug.Log("AdManager: Interstitial Ads initialize");
		
		#if UNITY_ANDROID
		string adUnitId = interstitialAndroidID;
		#elif UNITY_IOS
		string adUnitId = interstitialIOSID;
		#elif UNITY_EDITOR
		string adUnitId = interstitialAndroidID;
		#endif
		
		InterstitialAd interstitial=new InterstitialAd(adUnitId);
		
		AdRequest request=new AdRequest.Builder().Build();
		interstitial.LoadAd (request);

		return interstitial;
	}

	void AdmobBannerAdLoaded(object sender,EventArgs args){
		Debug.Log ("AdManager: Admob banner ad loaded");
		isBannerAdLoaded=true;
	}

	void AdmobInterstitialAdLoaded(object sender,EventArgs args){
		Debug.Log ("AdManager: Admob interstitial ad loaded");
		isInterstitialAdLoaded = true;
	}

	void AdmobBannerAdFailedToLoad(object sender,EventArgs args){
		Debug.Log ("AdManager: Admob banner ad failed to load");
		isBannerAdLoaded=false;
	}

	void AdmobInterstitialAdFailedToLoad(object sender,EventArgs args){
		Debug.Log ("AdManager: Admob interstitial ad failed to load");
		isInterstitialAdLoaded = false;
	}

	public bool ShowUnityAds(bool isRevivalCallThroughUnity){

		reviveCallThroughUnityAds = isRevivalCallThroughUnity;

		if (Advertisement.isInitialized) {
			if(Advertisement.IsReady(unityAdsZoneId) && !Advertisement.isShowing){
				Debug.Log ("AdManager: Unity Ads ready and showing");
				ShowOptions options=new ShowOptions();
				options.resultCallback=HandleUnityAdsShowResult;
				Advertisement.Show (unityAdsZoneId,options);
				return true;
			} else if(Advertisement.isShowing){
				Debug.Log("AdManager: Unity Ads already showing");
			} else {
				Debug.Log ("AdManager: Unity Ads not ready");
			}
		} else {
			Debug.Log("AdManager: Unity Ads not initialized. Retrying");
			Advertisement.Initialize(unityAdsID,unityAdsTestModeEnabled);
		}
		return false;
	}

	void HandleUnityAdsShowResult(ShowResult result){
		
		int coins=CentralVariables.Instance.freeVideoCoins;

		switch (result) {
		case ShowResult.Finished:
			Debug.Log("AdManager: Unity Video completed. User rewarded credits.");

			if(!reviveCallThroughUnityAds){	
				CentralVariables.Instance.UserTotalCoins+=coins;
				CentralVariables.Instance.SaveToFile();
				
				if(menuManager==null){
					menuManager = GameObject.FindGameObjectWithTag ("MenuManager");
				}
				menuManager.SendMessage("UpdateUserTotalCoins");
				menuManager.transform.FindChild("MainMenu").GetComponent<MainMenuController>().ShowRewardedCoinsText(coins);
			}else{
				GameObject controller=GameObject.FindGameObjectWithTag("GameOverController");
		        controller.SendMessage("UnityAdsCallback",true);
			}
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("AdManager: Unity Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogError("AdManager: Unity Video failed to show.");
			break;
		}
	}

	public bool IsUnityAdsReady(){

		if (Advertisement.isInitialized) {
			return Advertisement.IsReady(unityAdsZoneId);
		} else {
			return false;
		}
	}

	public bool ShowAdmobBanner(){
		if(bannerAd!=null){
			if(isBannerAdLoaded){
				bannerAd.Show();
				return true;
			}else{
				Debug.Log("AdManager: Admob banner ad not loaded");
				isBannerAdLoaded=false;
				bannerAd.Destroy();
				bannerAd=RequestBanner();
			}
		} else {
			Debug.Log("AdManager: Admob banner not initialized");
			bannerAd=RequestBanner();
		}
		return false;
	}

	public bool HideAdmobBannaer(){
		if(bannerAd!=null){
			bannerAd.Hide();
		}
		return true;
	}

	public bool DestroyAdmobBanner(){
		if(bannerAd!=null){
			bannerAd.Destroy();
			bannerAd=null;
		}
		return true;
	}

	public bool ShowAdmobInterstitial(){

		if(interstitialAd!=null){
			if(interstitialAd.IsLoaded()){
				interstitialAd.Show();
				return true;
			}else{
				Debug.Log("AdManager: Admob interstitial ad not loaded");
				interstitialAd.Destroy();
				interstitialAd=RequestInterstitial();
			}
		} else {
			Debug.Log("AdManager: Admob interstitial not initialized");
			interstitialAd=RequestInterstitial();
		}
		return false;
	}

	public bool ShowChartboostInterstitial(){

		if(Chartboost.hasInterstitial(CBLocation.Default)){

		  Chartboost.showInterstitial(CBLocation.Default);

		  return true;

		} else{
			Debug.Log("AdManager: Chartboost Ad Not Available");
		  	Chartboost.cacheInterstitial(CBLocation.Default);

			return false;
		}
	}

	public bool ShowAds(){

		Debug.Log ("ShowAdsCalled: " + PlayerPrefs.GetInt (CoreData.defaultAdNetwork, 0));

		if (PlayerPrefs.GetInt (CoreData.defaultAdNetwork, 0) == 0) {
			if (ShowAdmobInterstitial ()) {
			} else {
				Debug.Log ("AdMob not available, Trying Chartboost.");
				ShowChartboostInterstitial ();
			}
		} else if (PlayerPrefs.GetInt (CoreData.defaultAdNetwork, 0) == 1) {
			if (ShowChartboostInterstitial ()) {
			} else {
				Debug.Log ("Chartboost not available, Trying AdMob.");
				ShowAdmobInterstitial ();
			}
		}
		return true;
	}

	public bool ShowMoreGames(){

		Debug.Log ("ShowMoreGames: " + PlayerPrefs.GetInt (CoreData.defaultAdNetwork, 0));

		if (PlayerPrefs.GetInt (CoreData.defaultAdNetwork, 0) == 0) {

			if (ShowAdmobInterstitial ()) {
				return true;
			}else{
				if (Chartboost.hasMoreApps (CBLocation.Default)) {
					Chartboost.showMoreApps (CBLocation.Default);
					return true;
				} else {
					Chartboost.cacheMoreApps (CBLocation.Default);
				}
			}
			return false;

		} else {
			if(Chartboost.hasMoreApps(CBLocation.Default)){
				Chartboost.showMoreApps(CBLocation.Default);
				return true;
			}else{
			  Debug.Log("Chartboost MoreApps not available. Attempting Admob now.");
			  Chartboost.cacheMoreApps(CBLocation.Default);
			  ShowAdmobInterstitial();
			}
		}
		return false;
	}
}
