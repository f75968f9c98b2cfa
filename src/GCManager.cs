using UnityEngine;

public class GCManager : Singelton<GCManager> {

	// Use this for initialization
	void Start () {
	}

	public void ShowLeaderboards(){
		Debug.Log ("show leaderboard");
	}

	public void PostToLeaderboard(){
		int score=CentralVariables.Instance.userCurrentScore;
		Debug.Log ("Posting to Leaderboard: " + score);
	}
}
