/*
 * Loads the saved data, caps the frame rate at 60 and, after half a second, starts loading the
 * menu scene.
 */
using UnityEngine;

public class StartGameScript : MonoBehaviour {

	public GameObject LoadingImage;
	
	void Start () {
		CentralVariables.Instance.LoadFromFile ();

		Application.targetFrameRate = 60;

		Invoke ("StartGame", 0.5f);
	}

	void StartGame(){
		Application.LoadLevelAsync ("MenuScene");
	}

	void LateUpdate () {
	
	}
}
