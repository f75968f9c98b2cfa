/*
 * Shows the pause panel with an entry animation and offers three exits. Resume plays a closing
 * animation and then hands the HUD back its countdown. Restart and Home put GameManager back to
 * initialize and switch menus through MenuManager.
 */
using UnityEngine;

public class PauseMenuController : MonoBehaviour 
{
	private MenuManager menuManager;

	public GameObject PausePanel;

	private GameObject soundManager;

	// Use this for initialization
	void Start () 
	{
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");
	}
	
	void Awake () 
	{
		menuManager = GameObject.FindGameObjectWithTag ("MenuManager").GetComponent <MenuManager> ();
	}

	void OnEnable()
	{
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");

		// Adding animation to the Center Panel
		iTween.ScaleFrom (PausePanel, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.4f));
		// The From-tweens end at the panel's current transform, which ClosePauseMenu resets after
		// each resume.
		iTween.MoveFrom (PausePanel, iTween.Hash ("position", new Vector3 (0,-800,0) , "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.4f));
	}

	public void ButtonEventResume()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		// Adding animation to the Center Panel
		iTween.ScaleTo (PausePanel, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.2f));
		iTween.MoveTo (PausePanel, iTween.Hash ("position", new Vector3 (0,-500,0) , "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.2f));

		// The 0.3 s delay leaves room for the 0.2 s closing tweens.
		Invoke ("ClosePauseMenu", 0.3f);
	}

	public void ButtonEventRestart()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		// Reset level
		menuManager.hideHUDMenu ();
		menuManager.showBackground ();
		menuManager.showLoadingMenu();

		// The HUD countdown starts a fresh game from the initialize state.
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

	void ClosePauseMenu()
	{
		gameObject.SetActive (false);
		// Needs an object tagged "HUDMenu" with a HUDMenuController; its countdown sees the Pause
		// state and resumes the game.
		GameObject.FindGameObjectWithTag ("HUDMenu").GetComponent <HUDMenuController>().ResumeWithCountDown();
		// Resets the scale and position the closing tweens changed, so the next OnEnable animates
		// toward the resting values.
		PausePanel.transform.localScale = new Vector3 (1,1,1);
		PausePanel.transform.localPosition = new Vector3 (0,0,0);
	}


}
