/*
 * Acts as a single game-state machine. Each Trigger method sets the current GameState and then
 * raises a matching static event, which components such as EnvController and ParticleController
 * subscribe to in OnEnable. Start looks up the tagged leaderboard and ads managers and begins with
 * initialize, which resets the per-round values. Game over first folds the round's score into
 * totals and the high score, saves them and posts the high score, then raises GameOver.
 */
using UnityEngine;

public class GameManager : Singelton<GameManager> {

	public enum GameState {Initialize, Play, Revive, Pause, Over};
	private GameState _currentGameState;

	/// <summary>
	/// The events are static, so handlers added by any component stay attached until that component
	/// removes them.
	/// </summary>
	public delegate void GameEvent ();
	public static event GameEvent GameInitialize;
	public static event GameEvent GameStart;
	public static event GameEvent GamePause;
	public static event GameEvent GameResume;
	public static event GameEvent GameRevive;
	public static event GameEvent GameOver;

	GameObject leaderboardManager;
	GameObject adsManager;

	#region Unity Event Functions
	void Start () {
		gameObject.tag = "GameManager";

		leaderboardManager = GameObject.FindGameObjectWithTag ("LeaderboardManager");
		adsManager = GameObject.FindGameObjectWithTag ("AdsManager");

		// Initialize runs from Start, after the components' OnEnable calls have subscribed.
		TriggerGameInitialize ();
    }
	#endregion

	#region Game State Handling
	public GameState CurrentGameState {
		get { return _currentGameState; }
	}
		
    public void TriggerGameInitialize() {
        _currentGameState = GameState.Initialize;
        // Values are reset before the event fires, so handlers see a fresh round.
        InitializeInGameData ();
        // The null check avoids a NullReferenceException when nothing is subscribed.
        if (GameManager.GameInitialize != null)
            GameManager.GameInitialize ();
    }

	public void TriggerGameStart () {
		_currentGameState = GameState.Play;
		if (GameManager.GameStart != null)
			GameManager.GameStart ();
	}

	public void TriggerGamePause () {
		_currentGameState = GameState.Pause;
		if (GameManager.GamePause != null)
			GameManager.GamePause ();
	}

	public void TriggerGameResume () {
		_currentGameState = GameState.Play;
		if (GameManager.GameResume != null)
			GameManager.GameResume ();
	}

	public void TriggerGameRevive () {
		_currentGameState = GameState.Revive;
		if (GameManager.GameRevive != null)
			GameManager.GameRevive ();
	}

	public void TriggerGameOver () {
		_currentGameState = GameState.Over;
		// Totals are computed before GameOver fires, so handlers read the final numbers.
		CalculateGameData ();
		if (GameManager.GameOver != null)
			GameManager.GameOver ();
	}
	#endregion

	#region In-Game Calculations
	void InitializeInGameData () {
		CentralVariables.Instance.userCurrentScore = 0;
		CentralVariables.Instance.userCurrentCoins = 0;
		CentralVariables.Instance.giftsColletced = 0;
	}

	void CalculateGameData () {
		Debug.Log ("-> Old Total: " + CentralVariables.Instance.UserTotalCoins);
		Debug.Log ("-> Current: " + CentralVariables.Instance.userCurrentScore);
		Debug.Log ("-> Gifts: " + CentralVariables.Instance.giftsColletced);

		// The managers are looked up again here rather than reused from Start.
		leaderboardManager = GameObject.FindGameObjectWithTag ("LeaderboardManager");
		adsManager = GameObject.FindGameObjectWithTag ("AdsManager");

		CentralVariables.Instance.GameOverCounter++;

		// Each gift adds 25: a score of 300 with 4 gifts becomes 400.
		CentralVariables.Instance.userCurrentScore += CentralVariables.Instance.giftsColletced * 25;

		// The boosted score, not only distance, is added to total coins.
		CentralVariables.Instance.UserTotalCoins += CentralVariables.Instance.userCurrentScore;

		if(CentralVariables.Instance.userCurrentScore > CentralVariables.Instance.UserHighestScore)
			CentralVariables.Instance.UserHighestScore = CentralVariables.Instance.userCurrentScore;

		CentralVariables.Instance.SaveToFile();

		// Posting is skipped when no object tagged LeaderboardManager exists.
		if(leaderboardManager != null)
			leaderboardManager.GetComponent<LeaderboardManager>().PostLeaderBoardScore (CentralVariables.Instance.UserHighestScore, (int)scoreType.Distance);

		Debug.Log ("-> New Total: " + CentralVariables.Instance.UserTotalCoins);
	}
	#endregion
}
