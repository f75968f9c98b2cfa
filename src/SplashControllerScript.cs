/*
 * Runs the splash screen: music and an animated logo, then a fade sequence, while the start scene
 * loads in the background. The flags shouldFadeOut and shouldFadeIn drive the fade panel's alpha
 * in Update. Timeline: 1 s fade out, 2 s hold, 1 s fade in, then the splash is hidden and a last 1
 * s fade runs before the loaded scene is allowed to activate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SplashControllerScript : MonoBehaviour {

	public GameObject splashScreen;

	public Image logoImage;

	public Sprite[] logoFrames;
	float fps=15;

	private bool shouldFadeOut;
	private bool shouldFadeIn;

	public GameObject soundManager;
	public GameObject fadePanel;

	AsyncOperation async;

	void Awake(){
		ShowSplashScreen ();
	}

	void ShowSplashScreen(){
		shouldFadeOut = true;
		shouldFadeIn = false;
		soundManager.SendMessage ("PlayBackgroundMusic", SoundManager.BackgroundMusicType.SPLASH_SCREEN);
		StartCoroutine ("FadeOutSplashPanel");
	}

	IEnumerator FadeOutSplashPanel(){
		yield return new WaitForSeconds (1f);

		shouldFadeOut = false;

		yield return new WaitForSeconds (2f);

		shouldFadeIn = true;

		yield return new WaitForSeconds (1f);

		shouldFadeIn = false;

		StopCoroutine ("FadeOutSplashPanel");

		soundManager.SendMessage ("StopBackgroundMusic");

		splashScreen.SetActive (false);

		shouldFadeOut = true;

		StartCoroutine ("FadeOutMenuPanel");

		StartCoroutine ("load");
	}

	IEnumerator FadeOutMenuPanel(){

		yield return new WaitForSeconds (1f);

		shouldFadeOut = false;

		ActivateScene ();
	}
	
	void RunFadingAnimation(){
		if (shouldFadeOut) {
			// The alpha moves by deltaTime on each frame, so a full change from 1 to 0 takes about
			// one second.
			fadePanel.GetComponent<Image>().color = new Color (0, 0, 0, fadePanel.GetComponent<Image>().color.a - Time.deltaTime);
		} else if (shouldFadeIn) {
			fadePanel.GetComponent<Image>().color = new Color (0, 0, 0, fadePanel.GetComponent<Image>().color.a + Time.deltaTime);
		}
	}

	void RunLogoAnimation(){
		// For example, at Time.time 2.0 with 12 frames: 2.0 × 15 = 30, 30 % 12 = 6, so frame 6 is
		// shown.
		int index = (int)(Time.time * fps % logoFrames.Length);

		logoImage.sprite = logoFrames [index];
	}

	void Update(){
		RunFadingAnimation ();
		RunLogoAnimation ();
	}

	IEnumerator load(){
		// The coroutine runs up to its yield at once, so async is set before FadeOutMenuPanel
		// calls ActivateScene a second later.
		async = Application.LoadLevelAsync ("StartScene");
		async.allowSceneActivation = false;
		yield return async;
	}

	public void ActivateScene(){
		async.allowSceneActivation = true;
	}
}
