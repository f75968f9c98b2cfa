using UnityEngine;

public class SpectateTextScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, so the punch is requested continuously rather than once.
		iTween.PunchScale(this.gameObject,new Vector3(0.25f,0.25f,0f),2f);
	}

}
