/*
 * Runs the settings panel. It animates in on enable, syncs the sound toggle with the saved sound
 * setting, and lets the player mute, start iCloud setup, and open tutorial or credits sub-panels
 * that grow from a small square. Close shrinks the panel and hides both sub-panels; after the
 * animation time it asks MenuManager to close the menu and restores the panel's resting transform.
 * iTween value tweens drive the sub-panel growth by calling the update methods by name. Each of
 * those methods writes both the width and height fields, so the other side keeps its value.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SettingMenuController : MonoBehaviour {
	// Animations Constants for Credits Panel
	private const float animationTime = 0.3f;
	/// <summary>
	/// Sub-panels start at 40x40 and grow to 300 wide, then to 400 tall.
	/// </summary>
	private const float initialWidth = 40.0f;
	private const float initialHeight = 40.0f;
	private const float finalWidth = 300.0f;
	private const float finalHeight = 400.0f;


	private MenuManager menuManager;
	private GameObject soundManager;

	public GameObject SettingsPanel;

	public Toggle soundButtonToggle;

	public RectTransform creditsPanel;
	public RectTransform tutorialPanel;
	public GameObject iCloudButton;

	private float creditsPanelWidth;
	private float creditsPanelHeight;

	private float tutorialPanelWidth;
	private float tutorialPanelHeight;

	// Use this for initialization
	void Start () 
	{
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");
	}
	
	void Awake () 
	{
		// Resolved in Awake so it exists before OnEnable and any button handler.
		menuManager = GameObject.FindGameObjectWithTag ("MenuManager").GetComponent <MenuManager> ();

	}

	void OnEnable()
	{
		// Fetched again because OnEnable runs before Start on the first activation.
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");
		// Set is Sound on panel
		if (!soundButtonToggle.isOn && !CentralVariables.Instance.IsSoundOn) 
		{
			soundButtonToggle.isOn = true;
		}

		iTween.ScaleFrom (SettingsPanel, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.4f));
		iTween.MoveFrom (SettingsPanel, iTween.Hash ("position", new Vector3 (0,-800,0) , "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.4f));
	}

	void OnDisable()
	{
	}

	void CloseSettingsMenu()
	{
		menuManager.closeSettingsMenu ();
		// Restores the transform the closing tweens shrank, so the next OnEnable's From-tweens end
		// at scale 1 and the origin.
		SettingsPanel.transform.localScale = new Vector3 (1,1,1);
		SettingsPanel.transform.localPosition = new Vector3 (0,0,0);
	}

	public void ButtonEventSound()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		// Toggle on stores sound off, and toggle off stores sound on; the setting is written to
		// file at once.
		CentralVariables.Instance.IsSoundOn = !soundButtonToggle.isOn;
		CentralVariables.Instance.SaveToFile ();
	}

	public void ButtonEventiCloud()
	{
		// Requires an object tagged "iCloudSync"; the popup flag is saved along with the other
		// settings.
		GameObject.FindGameObjectWithTag ("iCloudSync").SendMessage ("InitICloud");
		CentralVariables.Instance.showICloudSetupPopup = true;
		CentralVariables.Instance.SaveToFile();
	}

	public void ButtonEventTutorial()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		StartCoroutine (tutorialDialogOpenAnimation ());
	}

	public void ButtonEventCredits()
	{
				
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		StartCoroutine (creditsDialogOpenAnimation ());
	}

	public void ButtonEventClose()
	{

		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		iTween.ScaleTo (SettingsPanel, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.2f));
		iTween.MoveTo (SettingsPanel, iTween.Hash ("position", new Vector3 (0,-500,0) , "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.2f));

		creditsPanel.gameObject.SetActive (false);
		// Both sub-panels are hidden at once, so the next open starts again from 40x40.
		tutorialPanel.gameObject.SetActive (false);

		// Waits animationTime (0.3 s), which is longer than the 0.2 s closing tweens.
		Invoke ("CloseSettingsMenu", animationTime);
	}

	/**
	 * Coroutuines for animations 
	*/
	IEnumerator creditsDialogOpenAnimation()
	{
		// First make the credits panel bigger
		creditsPanelWidth = initialWidth;
		creditsPanelHeight = initialHeight;
		creditsPanel.gameObject.SetActive (true);
		// The Vector3 converts to the Vector2 sizeDelta, dropping z.
		creditsPanel.sizeDelta = new Vector3 (creditsPanelWidth, creditsPanelHeight);

		iTween.ValueTo (gameObject, iTween.Hash ("from", creditsPanelWidth, "to", finalWidth, "onupdatetarget", gameObject, "onupdate", "updateCreditsPanelWidth", "easetype", iTween.EaseType.easeInOutSine, "time", animationTime));

		// Height starts only after the 0.3 s width tween ends: 40x40 grows to 300x40, then to
		// 300x400 over 0.4 s.
		yield return new WaitForSeconds (animationTime);

		iTween.ValueTo (gameObject, iTween.Hash ("from", creditsPanelHeight, "to", finalHeight, "onupdatetarget", gameObject, "onupdate", "updateCreditsPanelHeight", "easetype", iTween.EaseType.easeInOutSine, "time", 0.4f));
	}

	// Called by tweens
	void updateCreditsPanelWidth(float newWidth)
	{
		creditsPanelWidth = newWidth;
		// Uses the stored height so the width tween does not reset it.
		creditsPanel.sizeDelta = new Vector3 (creditsPanelWidth, creditsPanelHeight);
	}

	// called by tweens
	void updateCreditsPanelHeight(float newHeight)
	{
		creditsPanelHeight = newHeight;
		// Uses the stored width, which the finished width tween left at 300.
		creditsPanel.sizeDelta = new Vector3 (creditsPanelWidth, creditsPanelHeight);
	}

	IEnumerator tutorialDialogOpenAnimation()
	{

		// First make the tutorial panel bigger
		tutorialPanelWidth = initialWidth;
		tutorialPanelHeight = initialHeight;
		tutorialPanel.gameObject.SetActive (true);
		tutorialPanel.sizeDelta = new Vector3 (tutorialPanelWidth, tutorialPanelHeight);

		// The same two-stage growth as the credits panel, but with linear easing.
		iTween.ValueTo (gameObject, iTween.Hash ("from", tutorialPanelWidth, "to", finalWidth, "onupdatetarget", gameObject, "onupdate", "updatetutorialPanelWidth", "easetype", iTween.EaseType.linear, "time", animationTime));

		yield return new WaitForSeconds (animationTime);

		iTween.ValueTo (gameObject, iTween.Hash ("from", tutorialPanelHeight, "to", finalHeight, "onupdatetarget", gameObject, "onupdate", "updatetutorialPanelHeight", "easetype", iTween.EaseType.linear, "time", 0.4f));
	}

	// Called by tweens
	void updatetutorialPanelWidth(float newWidth)
	{
		tutorialPanelWidth = newWidth;
		// Keeps the stored height while the width changes.
		tutorialPanel.sizeDelta = new Vector3 (tutorialPanelWidth, tutorialPanelHeight);
	}

	// Called by tweens
	void updatetutorialPanelHeight(float newHeight)
	{
		tutorialPanelHeight = newHeight;
		tutorialPanel.sizeDelta = new Vector3 (tutorialPanelWidth, tutorialPanelHeight);
	}
}
