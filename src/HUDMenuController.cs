/*
 * Drives the in-game HUD. On each enable it resets the shown time, subscribes to coin, score,
 * game-over and revive events, and plays a 3-2-1-GO countdown. That countdown starts or resumes
 * the game depending on GameManager's state. The score label refreshes every LateUpdate as well as
 * on events, shows time as mm:ss, and now and then flashes a random encouraging line. Game over
 * hides the banner ad and opens the game-over menu after a short delay; the pause button opens the
 * pause menu only while playing.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class HUDMenuController : MonoBehaviour {

	private MenuManager menuManager;

	/// <summary>
	/// Last score shown; it is reset to 0 on enable so that a new run's lower score is accepted.
	/// </summary>
	private int playTime;

	public GameObject TopPanel;

	public GameObject countDownObject;

	public Text userCoins;
	public Text userScore;

	public GameObject playDirection;

	private GameObject soundManager;
	private GameObject adsManager;

	/// <summary>
	/// showEncouragingText is true while a line is on screen and blocks another; hasRaceStarted is
	/// set 1.5 s after the countdown ends, so no line shows at 00:00.
	/// </summary>
	private bool showEncouragingText;
	private bool hasRaceStarted;

	// Use this for initialization
	void Start () 
	{
		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");

		adsManager = GameObject.FindGameObjectWithTag ("AdsManager");
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		updateUserScore ();
	}

	void OnEnable()
	{
		playTime = 0;

		menuManager = GameObject.FindGameObjectWithTag ("MenuManager").GetComponent <MenuManager> ();

		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");

		adsManager = GameObject.FindGameObjectWithTag ("AdsManager");

		soundManager.SendMessage ("StopBackgroundMusic");

		showEncouragingText = false;
		hasRaceStarted = false;

		updateUserCoins ();

		updateUserScore ();

		// Each += here is paired with a -= in OnDisable, so re-enabling the HUD never leaves
		// duplicate handlers that would fire twice.
		MenuManager.updateUserCurrentCoinsEvent += updateUserCoins;

		MenuManager.updateUserCurrentScoreEvent += updateUserScore;

		GameManager.GameOver += showGameOver;

		GameManager.GameRevive += reviveGame;

		StartCoroutine (StartCountDown ());
	}

	void OnDisable()
	{
		MenuManager.updateUserCurrentCoinsEvent -= updateUserCoins;

		MenuManager.updateUserCurrentScoreEvent -= updateUserScore;

		GameManager.GameOver -= showGameOver;

		GameManager.GameRevive -= reviveGame;
	}
	// end: OnDisable

	void updateUserCoins()
	{
		userCoins.text = CentralVariables.Instance.userCurrentCoins.ToString();
	}

	void updateUserScore()
	{
		// Skips any score lower than the last one shown; an equal score still redraws the label.
		if (playTime <= CentralVariables.Instance.userCurrentScore) 
		{
			// To add encouraging texts
			playTime = CentralVariables.Instance.userCurrentScore;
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

			userScore.text = minuteText + ":" + secondText;
			// Fires when the seconds part is 0, 15, 30 or 45, as at 01:15. This runs every frame,
			// so the flag limits it to one line until HideEncouragingText clears it 1.5 s later.
			if (hasRaceStarted && numSeconds % 15 == 0 && !showEncouragingText) {
				showEncouragingText = true;
				playDirection.GetComponent<Text> ().text = CentralConstants.ENCOURAGING_TEXTS[UnityEngine.Random.Range (0, CentralConstants.ENCOURAGING_TEXTS.Length)];
				playDirection.SetActive (true);
				StartCoroutine (HideEncouragingText ());
			}
		} 
	}

	IEnumerator HideEncouragingText()
	{
		yield return new WaitForSeconds (1.5f);
		playDirection.SetActive (false);
		showEncouragingText = false;
	}

	public void buttonEventPause()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		// Ignored outside the Play state, so pressing pause during the countdown or after game
		// over does nothing.
		if (Singelton<GameManager>.Instance.CurrentGameState == GameManager.GameState.Play) 
		{
			menuManager.showPauseMenu ();
			Singelton<GameManager>.Instance.TriggerGamePause ();
		}
	}

	public void ResumeWithCountDown()
	{
		// Called from the pause menu; the state is Pause then, so the countdown ends by resuming.
		StartCoroutine (StartCountDown ());
	}

	IEnumerator StartCountDown()
	{
		// Each of the four steps waits animTime, so the countdown takes about 2 s before the state
		// check.
		float animTime = 0.5f;
		countDownObject.SetActive (true);
		Text countDownText = countDownObject.GetComponent <Text>();

		// Fetched again because this coroutine is started from OnEnable, before Start has run.
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");

		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.TIMER);
		countDownText.text = "3";
		iTween.ScaleFrom (countDownObject, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", animTime));

		yield return new WaitForSeconds (animTime);

		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.TIMER);
		countDownText.text = "2";
		iTween.ScaleFrom (countDownObject, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", animTime));

		yield return new WaitForSeconds (animTime);

		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.TIMER);
		countDownText.text = "1";
		iTween.ScaleFrom (countDownObject, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", animTime));

		yield return new WaitForSeconds (animTime);

		// Hides the play hint and its first child just before GO.
		playDirection.transform.GetChild(0).transform.gameObject.SetActive (false);

		playDirection.SetActive (false);

		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.TIMER);
		countDownText.text = "GO !";
		iTween.ScaleFrom (countDownObject, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", animTime));

		yield return new WaitForSeconds (animTime);

		countDownObject.SetActive (false);

		// The state decides the outcome: Pause resumes, Initialize begins a new game and gameplay
		// music; other states only hide the counter.
		if (Singelton<GameManager>.Instance.CurrentGameState == GameManager.GameState.Pause) 
		{
			Singelton<GameManager>.Instance.TriggerGameResume ();
		} 
		else if (Singelton<GameManager>.Instance.CurrentGameState == GameManager.GameState.Initialize) 
		{
			Singelton<GameManager>.Instance.TriggerGameStart ();
			soundManager.SendMessage ("PlayBackgroundMusic", SoundManager.BackgroundMusicType.GAMEPLAY);
		}

		// Runs after every countdown, both on start and on each resume.
		if (CentralVariables.Instance.RemoveAds == 0) 
		{
			adsManager.SendMessage ("ShowAdmobBanner");
		}
		StartCoroutine (EnableEncouragingTexts ());
	}

	IEnumerator EnableEncouragingTexts()
	{
		yield return new WaitForSeconds (1.5f);
		hasRaceStarted = true;
	}

	public void showGameOver()
	{
		// The menu opens 0.6 s later, through Invoke by method name.
		Invoke ("showGameOverMenu", 0.6f);

		if (CentralVariables.Instance.RemoveAds == 0) 
		{
			adsManager.SendMessage ("HideAdmobBannaer");
		}
	}

	void showGameOverMenu()
	{
		menuManager.showGameOverMenu ();
	}

	public void reviveGame()
	{
	}
}
