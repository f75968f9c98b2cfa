/*
 * Runs the game-over screen. On each enable it animates the panel in, shows the run time and
 * current coins, and shows an interstitial on every third game over unless ads are removed. It
 * also offers a revive button for ten seconds when rewarded ads are ready. Restart and Home switch
 * menus through MenuManager and put GameManager back to its initialize step. Revive asks the ads
 * manager for a rewarded ad and resumes the game only when UnityAdsCallback receives true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameOverMenuController : MonoBehaviour {
	private MenuManager menuManager;

	public GameObject GameOverPanel;

	public Text TimeLabel;
	public Text CoinsLabel;

	public GameObject reviveButton;

	private GameObject soundManager;
	private GameObject adsManager;

	// Use this for initialization
	void Start () 
	{
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");

		adsManager = GameObject.FindGameObjectWithTag ("AdsManager");
	}
	
	void Awake () 
	{
		// Resolved in Awake so it exists before any button handler can run.
		menuManager = GameObject.FindGameObjectWithTag ("MenuManager").GetComponent <MenuManager> ();
	}

	void OnEnable()
	{

		// Fetched again here because OnEnable runs before Start on the first activation, so the
		// lookups in Start would come too late for the ad calls below.
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");
		adsManager = GameObject.FindGameObjectWithTag ("AdsManager");

		// Adding animation to the Center Panel
		iTween.ScaleFrom (GameOverPanel, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.4f));
		// Both tweens run from the offset values to the panel's current local scale and position,
		// so those must be at rest (scale 1, origin) when the menu is enabled; ReviveGame restores
		// them.
		iTween.MoveFrom (GameOverPanel, iTween.Hash ("position", new Vector3 (0,-800,0) , "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.4f));

		// Set the score label and Totalscore label

		setTimeLabel ();
		CoinsLabel.text = CentralVariables.Instance.userCurrentCoins.ToString ();
		Debug.Log ("Ad is calling from here");
		int gameOverCounter = CentralVariables.Instance.GameOverCounter;

		// A counter of 3, 6 or 9 shows an ad; 0 and 4 do not, and any RemoveAds value other than 0
		// skips it.
		if (CentralVariables.Instance.RemoveAds == 0 && gameOverCounter > 0 && gameOverCounter % 3 == 0) {
			adsManager.SendMessage ("ShowAds");
		}

		bool isUnityAdsReady = adsManager.GetComponent <AdsManager> ().IsUnityAdsReady ();

		if (isUnityAdsReady) 
		{
			reviveButton.SetActive (true);
		} 
		else 
		{
			reviveButton.SetActive (false);
		}

		StartCoroutine (ReviveCountDownStart ());
	}

	void setTimeLabel()
	{
		int playTime = CentralVariables.Instance.userCurrentScore;
		// Splits the value into zero-padded minutes and seconds: 125 gives 2 and 5, shown as
		// "02:05"; minutes of 100 or more print in full.
		int numMinutes = playTime / 60;
		string minuteText = numMinutes + "";
		if (numMinutes < 10) {
			minuteText = "0" + numMinutes;
		}

		int numSeconds = playTime % 60;
		string secondText = numSeconds + "";
		if (numSeconds < 10) {
			secondText = "0" + numSeconds;
		}

		TimeLabel.text = minuteText + ":" + secondText;
	}

	IEnumerator ReviveCountDownStart()
	{
		// Counts 10 down to 1 in one-second steps and then hides the button, so revive is offered
		// for about ten seconds.
		for (int i = 10; i > 0; i--) 
		{
			reviveButton.transform.FindChild ("ReviveCountDown-Text").GetComponent <Text>().text = i.ToString();
			yield return new WaitForSeconds (1.0f);
		}
		reviveButton.SetActive (false);
	}

	public void ButtonEventRestart()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		// Reset level
		menuManager.hideHUDMenu();
		menuManager.showBackground ();
		menuManager.showLoadingMenu();

		// Puts GameManager back into its initialize state; the HUD countdown starts a new game
		// from that state.
		Singelton<GameManager>.Instance.TriggerGameInitialize ();
		gameObject.SetActive (false);
	}

	public void ButtonEventHome()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		soundManager.SendMessage ("PlayBackgroundMusic", SoundManager.BackgroundMusicType.MAIN_MENU);

		menuManager.hideHUDMenu ();
		menuManager.showBackground ();
		menuManager.showMainMenu();

		Singelton<GameManager>.Instance.TriggerGameInitialize ();
		gameObject.SetActive (false);
	}

	public void ButtonEventRevive()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		bool showRewardedAds = true;

		// Only starts the rewarded ad; the revive itself waits for UnityAdsCallback.
		adsManager.SendMessage ("ShowUnityAds", showRewardedAds);
	}

	/// <summary>
	/// Receives the ad result; false leaves the game-over screen as it is.
	/// </summary>
	void UnityAdsCallback(bool didUserWatch)
	{
		if (didUserWatch) 
		{
			// Game Revive Animation and things

			// Adding animation to the Center Panel
			iTween.ScaleTo (GameOverPanel, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.2f));
			iTween.MoveTo (GameOverPanel, iTween.Hash ("position", new Vector3 (0,-500,0) , "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.2f));

			// The 0.3 s delay lets the 0.2 s closing tweens finish before the menu is deactivated.
			Invoke ("ReviveGame", 0.3f);
		}
	}

	void ReviveGame()
	{
		gameObject.SetActive (false);
		// Restores the resting transform so the From-tweens in the next OnEnable end in the right
		// place.
		GameOverPanel.transform.localScale = new Vector3 (1,1,1);
		GameOverPanel.transform.localPosition = new Vector3 (0,0,0);

		Singelton<GameManager>.Instance.TriggerGameRevive ();
	}

}
