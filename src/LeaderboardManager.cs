/*
 * Leaderboard calls only log here: showing the board or posting a score each writes one debug
 * line.
 */
using UnityEngine;

public class LeaderboardManager : Singelton<LeaderboardManager> {

	// Use this for initialization
	void Start () {
	}

	public void ShowLeaderboard(){
		Debug.Log ("show leaderboard");
	}

	public void PostLeaderBoardScore(int score, int type){
		Debug.Log ("Posting to Leaderboard: " + score);
	}
}
