/*
 * Runs the in-app store. It animates the panel in and keeps the total-coins label current through
 * MenuManager's event. It forwards coin, all-cars, all-tracks and remove-ads purchases, plus
 * restore requests, to the object tagged "IAPManager". The all-cars and all-tracks buttons buy
 * only while something is still locked. Their callbacks unlock every entry, refresh the first
 * SelectionController found, save, and open a confirmation dialog that grows from a small square.
 * Close shrinks the panel, hides the dialog, and after 0.3 s hands closing to MenuManager and
 * restores the resting transform.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StoreMenuController : MonoBehaviour 
{
	// Animations Constants for Credits Panel
	private const float animationTime = 0.1f;
	private const float initialWidth = 40.0f;
	private const float initialHeight = 40.0f;
	private const float finalWidth = 300.0f;
	private const float finalHeight = 400.0f;


	private MenuManager menuManager;

	public GameObject StorePanel;

	public Text TotalCoinsLabel;
	public RectTransform dialogPanel;
	public Text dialogText;

	private GameObject soundManager;
	private GameObject iapManager;

	private float creditsPanelWidth;
	private float creditsPanelHeight;

	// Use this for initialization
	void Start () 
	{
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");

		iapManager = GameObject.FindGameObjectWithTag ("IAPManager");

	}
	
	void Awake () 
	{
		menuManager = GameObject.FindGameObjectWithTag ("MenuManager").GetComponent <MenuManager> ();
	}

	void OnEnable()
	{
		// Fetched again because OnEnable runs before Start on the first activation.
		soundManager  = GameObject.FindGameObjectWithTag ("SoundManager");

		iapManager = GameObject.FindGameObjectWithTag ("IAPManager");

		// Adding animation to the Center Panel
		iTween.ScaleFrom (StorePanel, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.4f));
		iTween.MoveFrom (StorePanel, iTween.Hash ("position", new Vector3 (0,-800,0) , "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.4f));


		UpdateTotalCoins ();

		// Paired with the -= in OnDisable, so the label handler is registered once per enable.
		MenuManager.updateUserTotalCoinsEvent += UpdateTotalCoins;
	}

	void OnDisable()
	{

		MenuManager.updateUserTotalCoinsEvent -= UpdateTotalCoins;
	}

	void UpdateTotalCoins()
	{
		TotalCoinsLabel.text = CentralVariables.Instance.UserTotalCoins.ToString ();
	}

	void CloseStoreMenu()
	{
		menuManager.closeStoreMenu ();
		// Restores the transform the closing tweens shrank, so the next OnEnable's From-tweens end
		// at the resting values.
		StorePanel.transform.localScale = new Vector3 (1,1,1);
		StorePanel.transform.localPosition = new Vector3 (0,0,0);
	}

	public void ButtonEventPurchaseCoins(int purchaseID)
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		// Looked up again on each purchase rather than relying on the cached field.
		iapManager = GameObject.FindGameObjectWithTag ("IAPManager");
		// IDs 1, 2 and 3 map to SMALL, MEDIUM and BIG; any other ID does nothing.
		switch (purchaseID) {
		case 1:
			iapManager.SendMessage ("BuyIAP", IAPManager.IAPType.SMALL);
			break;
		case 2:
			iapManager.SendMessage ("BuyIAP", IAPManager.IAPType.MEDIUM);
			break;
		case 3:
			iapManager.SendMessage ("BuyIAP", IAPManager.IAPType.BIG);
			break;
		}
	}

	public void purchaseAllCars()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		// Becomes true once any car is still locked, and the loop stops at the first one; with no
		// entries, or with all of them unlocked, it stays false and a popup shows instead.
		bool hasUnLocked = false;
		for (int i = 0; i < CentralVariables.Instance.UnlockedCars.Length; i++) 
		{
			if (CentralVariables.Instance.UnlockedCars [i] == false) 
			{
				hasUnLocked = true;
				break;
			}
		}
		if (hasUnLocked) 
		{
			iapManager.SendMessage("BuyIAP", IAPManager.IAPType.ALL_CARS);
		}
		else
		{
			IOSNativePopUpManager.showMessage ("Alert", "All cars already purchased.");
		}
	}

	public void purchaseAllCarsCallback()
	{
		for (int i = 0; i < CentralVariables.Instance.UnlockedCars.Length; i++) 
		{
			// Marks every entry unlocked; this is the state saved below.
			CentralVariables.Instance.UnlockedCars [i] = true;
		}
		UnityEngine.Object [] foundArray = FindObjectsOfType (typeof(SelectionController));

		// Only the first SelectionController returned is refreshed; with none in the scene the
		// step is skipped.
		if (foundArray.Length > 0 && foundArray[0] != null)
		{
			((SelectionController)foundArray [0]).SetCar ();
		}

		dialogText.text = "You have unlocked all Cars";
		CentralVariables.Instance.SaveToFile();
		// The dialog text is set before the animation shows the panel.
		StartCoroutine (creditsDialogOpenAnimation ());
	}

	public void purchaseAllTracks()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		bool hasUnLocked = false;
		// Same check as for cars: the first locked track allows the purchase.
		for (int i = 0; i < CentralVariables.Instance.UnlockedEnvironments.Length; i++) 
		{
			if (CentralVariables.Instance.UnlockedEnvironments [i] == false) 
			{
				hasUnLocked = true;
				break;
			}
		}
		if (hasUnLocked) 
		{
			iapManager.SendMessage("BuyIAP", IAPManager.IAPType.ALL_TRACKS);
		}
		else
		{
			IOSNativePopUpManager.showMessage ("Alert", "All tracks already purchased.");
		}
	}

	public void purchaseAllTracksCallback()
	{
		for (int i = 0; i < CentralVariables.Instance.UnlockedEnvironments.Length; i++) 
		{
			CentralVariables.Instance.UnlockedEnvironments [i] = true;
		}
		// Refreshes the shown environment on the first SelectionController, if one exists.
		UnityEngine.Object [] foundArray = FindObjectsOfType (typeof(SelectionController));

		if (foundArray.Length > 0 && foundArray[0] != null)
		{
			((SelectionController)foundArray [0]).SetEnvironment ();
		}

		dialogText.text = "You have unlocked all Tracks";
		CentralVariables.Instance.SaveToFile();
		StartCoroutine (creditsDialogOpenAnimation ());
	}

	public void ButtonEventRemoveAds()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		iapManager.SendMessage ("BuyIAP", IAPManager.IAPType.REMOVE_ADS);
	}

	public void ButtonEventsRestorePurchases()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		// Restore IAP
		iapManager.SendMessage("RestoreIAP");
	}

	public void ButtonEventClose()
	{
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);

		iTween.ScaleTo (StorePanel, iTween.Hash ("scale", new Vector3 (0,0,0), "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.2f));
		iTween.MoveTo (StorePanel, iTween.Hash ("position", new Vector3 (0,-500,0) , "islocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.2f));

		// Hides the dialog at once, not after the animation.
		dialogPanel.gameObject.SetActive (false);

		Invoke ("CloseStoreMenu", 0.3f);
	}

	/**
	 * Coroutines for animations 
	*/
	IEnumerator creditsDialogOpenAnimation()
	{
		creditsPanelWidth = initialWidth;
		creditsPanelHeight = initialHeight;
		dialogPanel.gameObject.SetActive (true);
		dialogPanel.sizeDelta = new Vector3 (creditsPanelWidth, creditsPanelHeight);

		// The width grows from 40 to 300 over 0.15 s. The height tween starts after 0.1 s, so the
		// two overlap for about 0.05 s, and the height grows from 40 to 400 over 0.2 s.
		iTween.ValueTo (gameObject, iTween.Hash ("from", creditsPanelWidth, "to", finalWidth, "onupdatetarget", gameObject, "onupdate", "updateCreditsPanelWidth", "easetype", iTween.EaseType.easeInOutSine, "time", 0.15f));

		yield return new WaitForSeconds (animationTime);

		iTween.ValueTo (gameObject, iTween.Hash ("from", creditsPanelHeight, "to", finalHeight, "onupdatetarget", gameObject, "onupdate", "updateCreditsPanelHeight", "easetype", iTween.EaseType.easeInOutSine, "time", animationTime * 2));
	}

	// Called by tweens
	void updateCreditsPanelWidth(float newWidth)
	{
		// Keeps the stored height so the width update does not undo the height tween running
		// alongside it.
		creditsPanelWidth = newWidth;
		dialogPanel.sizeDelta = new Vector3 (creditsPanelWidth, creditsPanelHeight);
	}

	// called by tweens
	void updateCreditsPanelHeight(float newHeight)
	{
		creditsPanelHeight = newHeight;
		// Keeps the stored width so the two overlapping tweens do not overwrite each other.
		dialogPanel.sizeDelta = new Vector3 (creditsPanelWidth, creditsPanelHeight);
	}
}
