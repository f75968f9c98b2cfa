/*
 * Drives the main menu screen: each time it is enabled it animates three panels in, looks up
 * helper objects by tag and, on every fifth game over, may show a rate or share prompt. Start asks
 * a web API for a game config, copies user and config fields into CentralVariables, saves them,
 * and shows the daily reward panel when the server flags it. Button handlers play a press sound,
 * then forward to tagged helpers through SendMessage or to MenuManager. Play runs the exit tween
 * and, after animationTime, hides this menu, resets the panel transforms and opens environment
 * selection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using SimpleJSON;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour {

	/// <summary>
	/// Used by the enter and exit tweens and by the Invoke delays, so Play's delayed menu switch
	/// waits exactly as long as the exit tween; the prompt close buttons wait 0.2 s less.
	/// </summary>
	private const float animationTime = 0.5f;

	public GameObject TopPanel;
	public GameObject MiddlePanel;
	public GameObject BottomPanel;

	public GameObject GiftsPanel;
	public GameObject FacebookSharePanel;
	public GameObject RateUsPanel;
	public GameObject DailyRewardPanel;

	/// <summary>
	/// True while GiftsPanel sits at local y 0 and false while it sits at y -280;
	/// ButtonEventFreeGifts toggles it and menuExitAnimation forces it false.
	/// </summary>
	private bool isGiftPanelOpen;

	/// <summary>
	/// These are found by tag in both Start and OnEnable; the SendMessage calls made on them need
	/// the tagged objects to exist in the scene.
	/// </summary>
	private GameObject soundManager;
	private GameObject rateUsManager;
	private GameObject adsManager;
	private GameObject fbManager;
	private GameObject leaderboardManager;

	// Use this for initialization
	void Start () {
		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");
		rateUsManager = GameObject.FindGameObjectWithTag ("RateUsManager");
		adsManager = GameObject.FindGameObjectWithTag ("AdsManager");
		fbManager = GameObject.FindGameObjectWithTag ("FBManager");
		leaderboardManager = GameObject.FindGameObjectWithTag ("LeaderboardManager");

		soundManager.SendMessage ("CheckUserMusicSettings");

		// Play theme song
		soundManager.SendMessage ("PlayBackgroundMusic", SoundManager.BackgroundMusicType.MAIN_MENU);

		// Make get request here
		StartCoroutine (GetGameConfig ());
	}

	/// <summary>
	/// Runs once, from Start; a WWW built from a URL alone sends a GET, and the coroutine resumes
	/// when the response arrives.
	/// </summary>
	IEnumerator GetGameConfig () {
		string gameConfigURL = "https://games-api.example/api/games/mad_car_config?id=" + CentralVariables.Instance.userID;
		WWW gameConfigRequest = new WWW (gameConfigURL);
		yield return gameConfigRequest;

		// A null error means the request completed; on failure it only logs, and CentralVariables
		// stays unchanged.
		if (gameConfigRequest.error == null) {
			string requestData = gameConfigRequest.text;
			Debug.Log(" GameConfigRequest Data: " + requestData);

			// If the substring "null" appears anywhere in the body, in any field, parsing is
			// skipped entirely, so nothing is stored and no reward panel shows.
			if (!requestData.Contains("null")) {
				// Parse JSON
				JSONNode gameConfigData = JSON.Parse(requestData);

				// All four values are parsed before any is stored; if any field's text does not
				// parse, Parse throws and the coroutine ends with nothing written.
				int currentUserId = System.Int32.Parse(gameConfigData["user"]["id"].Value);
				bool isDailyBonusActive = System.Boolean.Parse(gameConfigData["user"]["is_daily_bonus_active"].Value);
				int freeCoins = System.Int32.Parse(gameConfigData["game_config"]["free_coins"].Value);
				int defaultNetworkId = System.Int32.Parse(gameConfigData["game_config"]["defaultAdNetwork"].Value);

				// The id returned by the server replaces the local one, so later calls such as
				// UpdateStatusOnServer post that id.
				CentralVariables.Instance.userID = currentUserId;
				CentralVariables.Instance.isDailyRewardActive = isDailyBonusActive;
				CentralVariables.Instance.freeVideoCoins = freeCoins;
				PlayerPrefs.SetInt(CoreData.defaultAdNetwork, defaultNetworkId);

				Debug.Log("---> DefaultAdNetwork: " + defaultNetworkId);

				// Saves the three CentralVariables fields just set; the ad network id was written
				// to PlayerPrefs instead, under the CoreData key.
				CentralVariables.Instance.SaveToFile();

				if (isDailyBonusActive) {
					soundManager.SendMessage("PlayEffect", SoundManager.EffectSoundType.DAILY_REWARD_SHOW);
					DailyRewardPanel.SetActive(true);
				}
			}
		} else {
			Debug.Log(" GameConfig Not Fetched ");
		}
	}

	/// <summary>
	/// Reports the daily bonus as no longer active for the current user; the POST runs in a
	/// coroutine, so this method returns at once.
	/// </summary>
	public void UpdateStatusOnServer() {
		// Post Data
		string postData = composeGotRewardPostData (CentralVariables.Instance.userID, false);
		Debug.Log ("--> PostData:\t" + postData);

		StartCoroutine (UpdateDailyRewardStatus (postData));
	}

	/// <summary>
	/// Builds the JSON by string concatenation. Example: id 42 and false give
	/// {"id":42,"is_daily_bonus_active":false}, because ToLower turns the bool's "False" into the
	/// JSON literal false.
	/// </summary>
	string composeGotRewardPostData (int id, bool gotDailyReward) {
		string tempID = "\"id\":" + id;
		string tempGotReward = "\"is_daily_bonus_active\":" + gotDailyReward.ToString().ToLower();

		return "{" + tempID + "," + tempGotReward + "}";
	}

	// Update Daily Reward Status
	IEnumerator UpdateDailyRewardStatus(string postData) {
		string url = "https://games-api.example/api/games/update_mad_car_user_daily_bonus_status";

		var header = new Dictionary<string, string> ();
		header ["Content-Type"] = "application/json";

		// HTTP Request
		var encoding = new UTF8Encoding ();
		// Passing a body makes WWW send a POST; the header marks the UTF-8 bytes as JSON.
		WWW www = new WWW (url, encoding.GetBytes (postData), header);
		yield return www;

		// Error code = 200
		if (www.error == null) {
			Debug.Log (www.text);
			// On success the response is only logged, here and again in CallbackRewardGet.
			CallbackRewardGet(www.text);
		} else {
			// Check http 404/502/304/403/500, etc. errors
			Debug.Log (www.error);
		}
	}

	public void CallbackRewardGet(string response) {
		Debug.Log ("-> Update Bet Status: " + response);
	}

	/// <summary>
	/// Unity calls OnEnable before Start on first activation, and again every time the menu is
	/// shown, so the enter tween replays on each return to this menu.
	/// </summary>
	void OnEnable () {
		menuEnterAnimation ();

		// The lookups are repeated here because OnEnable runs before Start, and the button
		// handlers rely on these fields.
		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");
		rateUsManager = GameObject.FindGameObjectWithTag ("RateUsManager");
		adsManager = GameObject.FindGameObjectWithTag ("AdsManager");
		fbManager = GameObject.FindGameObjectWithTag ("FBManager");
		leaderboardManager = GameObject.FindGameObjectWithTag ("LeaderboardManager");

		// Prompts only on positive multiples of five, e.g. 5, 10 or 15; a count of 0 or 7 shows
		// nothing.
		if (CentralVariables.Instance.GameOverCounter > 0 && CentralVariables.Instance.GameOverCounter % 5 == 0) {
			// The integer overload of Range excludes its upper bound, so the result is 0, 1 or 2.
			int randomNum = UnityEngine.Random.Range(0, 3);

			// Rate Us wins when it has not been opened and the roll is 0 or 1, two chances in
			// three; otherwise Facebook Share shows if it has not been opened. Once both flags are
			// set, neither panel appears.
			if (CentralVariables.Instance.DidUserOpenRateUsMenu == 0 && randomNum <= 1) {
				// Show Rate Us Panel
				RateUsPanel.SetActive(true);
			} else if (CentralVariables.Instance.DidUserOpenFacebookShareMenu == 0) {
				// Show Facebook Share Panel
				FacebookSharePanel.SetActive(true);
			}
		}
	}

	void OnDisable () {
	}

	/// <summary>
	/// MoveFrom and ScaleFrom jump to the given values and tween back to the current transform: the
	/// top slides down from y 120, the bottom up from -120, and the middle grows from zero scale,
	/// each with a back overshoot.
	/// </summary>
	private void menuEnterAnimation () {
		iTween.MoveFrom(TopPanel, iTween.Hash("position", new Vector3(0f, 120f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", animationTime));
		iTween.ScaleFrom(MiddlePanel, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", animationTime));
		iTween.MoveFrom(BottomPanel, iTween.Hash("position", new Vector3(0f, -120f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", animationTime));
	}

	/// <summary>
	/// Tweens toward the same offsets the enter animation starts from; the gift panel snaps shut
	/// without a tween so it is closed when the menu returns.
	/// </summary>
	private void menuExitAnimation () {
		// Close Free Gifts Panel
		isGiftPanelOpen = false;
		GiftsPanel.transform.localPosition = new Vector3(0f, -280f, 0f);

		iTween.MoveTo(TopPanel, iTween.Hash("position", new Vector3(0f, 120f, 0f), "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", animationTime));
		iTween.ScaleTo(MiddlePanel, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", animationTime));
		iTween.MoveTo(BottomPanel, iTween.Hash("position", new Vector3(0f, -120f, 0f), "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", animationTime));
	}

	/// <summary>
	/// Called through Invoke by its name after the exit tween, so renaming it breaks the Play
	/// button.
	/// </summary>
	private void showSelectionMenu () {
		gameObject.SetActive (false);

		// Reset Main Menu Panel Position
		TopPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
		BottomPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
		MiddlePanel.transform.localScale = new Vector3(1f, 1f, 1f);

		GameObject.FindGameObjectWithTag ("MenuManager").GetComponent<MenuManager> ().showEnvironmentSelectionMenu ();
	}

	public void ShowRewardedCoinsText (int rewardCoins) {
		StartCoroutine (RunRewardedTextAnim (rewardCoins));
	}

	/// <summary>
	/// Finds the child named BoughtText under TopPanel on each access, shows the message for 2
	/// seconds, then hides it. Example: 50 gives "50 coins rewarded!".
	/// </summary>
	IEnumerator RunRewardedTextAnim (int rewardCoins) {
		TopPanel.transform.FindChild ("BoughtText").GetComponent<Text> ().text = 
			rewardCoins.ToString () + " coins rewarded!";
		TopPanel.transform.FindChild ("BoughtText").gameObject.SetActive (true);

		yield return new WaitForSeconds (2f);
		TopPanel.transform.FindChild ("BoughtText").gameObject.SetActive (false);
	}

	/// <summary>
	/// Runs through Invoke. Resetting scale and position after hiding the panel gives it its
	/// default layout the next time OnEnable shows it.
	/// </summary>
	private void CloseFacebookShareMenu () {
		FacebookSharePanel.SetActive (false);
		FacebookSharePanel.transform.localScale = new Vector3 (1f, 1f, 1f);
		FacebookSharePanel.transform.localPosition = new Vector3 (0f, 0f, 0f);
	}

	private void CloseRateUsMenu () {
		RateUsPanel.SetActive (false);
		RateUsPanel.transform.localScale = new Vector3 (1f, 1f, 1f);
		RateUsPanel.transform.localPosition = new Vector3 (0f, 0f, 0f);
	}

	#region Main Menu Events

	public void ButtonEventPlay () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		menuExitAnimation ();
		// The delay equals the exit tween's length, so the menu is hidden only after the panels
		// have left.
		Invoke ("showSelectionMenu", animationTime);
	}

	public void ButtonEventStore () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		GameObject.FindGameObjectWithTag ("MenuManager").GetComponent<MenuManager> ().showStoreMenu ();
	}

	public void ButtonEventMoreGames () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		adsManager.SendMessage("ShowMoreGames");
	}

	public void ButtonEventSettings () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		GameObject.FindGameObjectWithTag ("MenuManager").GetComponent<MenuManager> ().showSettingsMenu ();
	}

	public void ButtonEventFreeGifts () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		if (isGiftPanelOpen) {
			// Open is local y 0 and closed is -280, each reached over 0.2 s; the flag flips after
			// the tween starts, so it records the target state.
			iTween.MoveTo(GiftsPanel, iTween.Hash("position", new Vector3(0f, -280f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", 0.2f));
		} else {
			iTween.MoveTo(GiftsPanel, iTween.Hash("position", new Vector3(0f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", 0.2f));
		}
		isGiftPanelOpen = !isGiftPanelOpen;
	}

	public void ButtonEventLeaderboard () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		leaderboardManager.SendMessage("ShowLeaderboard");
	}

	public void ButtonEventRateUs () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		rateUsManager.SendMessage("OpenRateUS");
		// Setting this flag stops OnEnable from choosing RateUsPanel again.
		CentralVariables.Instance.DidUserOpenRateUsMenu = 1;
	}

	public void ButtonEventFacebook () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		fbManager.SendMessage("ShareFacebook");
	}

	public void ButtonEventFreeCoins () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		bool isDailyRewardAd = false;
		// The single SendMessage argument is the isDailyRewardAd flag, set to false here.
		adsManager.SendMessage("ShowUnityAds", isDailyRewardAd);
	}

	public void ButtonEventFacebookShareClose () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		// The delay is animationTime minus 0.2, which is 0.3 s.
		Invoke ("CloseFacebookShareMenu", animationTime - 0.2f);
	}

	public void ButtonEventRateUsClose () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		Invoke ("CloseRateUsMenu", animationTime - 0.2f);
	}

	#endregion
}
