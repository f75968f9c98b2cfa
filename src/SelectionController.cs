/*
 * Runs a two-stage selection screen, track first and then car, and changes its behavior on
 * MenuManager.CurrentMenuState. OnEnable restores the saved indices, shows the current entry and
 * slides the four side panels in, while Update scrolls two road images to form an endless strip.
 * Left and Right wrap the index and start a fade or slide coroutine, guarded by a busy flag.
 * Select saves an unlocked entry and moves on, buys a locked one if coins allow, or opens the
 * store. Back and track selection set the menu state on MenuManager first; SwitchMenu then tweens
 * the panels out, reads that state to refill the titles, and tweens them back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using SimpleJSON;
using UnityEngine.UI;

public class SelectionController : MonoBehaviour {

	/// <summary>
	/// Sets the length of the panel tweens and of SwitchMenu's wait before the titles change.
	/// </summary>
	private const float animationTime = 0.2f;
	/// <summary>
	/// Serves as both the length of each car slide tween and each of the coroutine's waits, so a
	/// car switch takes 1 s in all.
	/// </summary>
	private const float carSwitchTime = 0.5f;
	/// <summary>
	/// Each half of an environment switch waits this long, which matches the 0.2 s fade in
	/// playAlphaAnimation.
	/// </summary>
	private const float envSwitchTime = 0.2f;
	/// <summary>
	/// Local units moved per frame by Update.
	/// </summary>
	private const float roadSpeed = 2f;

	private MenuManager menuManager;

	public Sprite[] Environments;
	/// <summary>
	/// Indexes Environments as well as ENVIRONMENT_NAMES, ENVIRONMENT_PRICES and
	/// UnlockedEnvironments, so all of them must have the same length.
	/// </summary>
	private int EnvironmentsIndex;
	/// <summary>
	/// Set by a button before the switch coroutine starts and cleared at its end; while true, Left,
	/// Right and Select presses on this stage are ignored.
	/// </summary>
	private bool isSwitchingEnvironment;

	public Sprite[] Cars;
	public Sprite[] Shadows;
	/// <summary>
	/// Indexes Cars, the CARS_ arrays and UnlockedCars, and also chooses the shadow through
	/// SetCarShadowImage.
	/// </summary>
	private int CarIndex;
	private bool isSwitchingCar;

	public RectTransform roadPatch01;
	public RectTransform roadPatch02;

	public GameObject carImage;	// Sprite
	public GameObject carShadowImage; // Sprite

	public Image overlayImage;
	public Text boughtText;
	public Text TotalCoinsText;
	public Text MenuTitleText;
	public Text SelectionTitleText;
	public Text SelectionButtonText;

	public GameObject TopPanel;
	public GameObject BottomPanel;
	public GameObject LeftPanel;
	public GameObject RightPanel;

	private GameObject soundManager;

	/// <summary>
	/// Current overlay alpha, kept so that each fade tween starts from where the last one left off.
	/// </summary>
	private float alphaValue;
	private int boughtFontSize;

	// Use this for initialization
	void Start () {
		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");
	}

	void OnEnable () {
		menuManager = GameObject.FindGameObjectWithTag ("MenuManager").GetComponent<MenuManager> ();
		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");

		// Subscribed here and removed in OnDisable, so a hidden menu does not update its text; the
		// call after it fills the text at once.
		MenuManager.updateUserTotalCoinsEvent += UpdateTotalCoinsText;
		UpdateTotalCoinsText ();

		// Set Environment and Car
		EnvironmentsIndex = CentralVariables.Instance.SelectedEnvironment;
		CarIndex = CentralVariables.Instance.SelectedCar;
		// A switch cut short when the menu was hidden never cleared its flag.
		isSwitchingEnvironment = false;
		isSwitchingCar = false;

		// Shows the saved car without animation; SetNativeSize resizes the image to match the
		// sprite's pixel size.
		carImage.GetComponent<Image> ().sprite = Cars[CarIndex];
		carImage.GetComponent<Image> ().SetNativeSize ();
		SetCarShadowImage (CarIndex);
		// Fills the title, button and road sprites for the track stage; the car title is filled
		// later by SwitchMenu.
		SetEnvironment ();

		// The panels tween in from their offsets to the positions they hold now, so they must
		// already rest at the origin.
		convergeFromAnimation ();
	}

	void OnDisable () {
		MenuManager.updateUserTotalCoinsEvent -= UpdateTotalCoinsText;
	}

	void UpdateTotalCoinsText () {
		TotalCoinsText.text = CentralVariables.Instance.UserTotalCoins.ToString ();
	}

	/// <summary>
	/// Both patches move down roadSpeed each frame; when one falls below -800 it is placed 800
	/// above the other, so two 800-tall patches tile endlessly. Example: patch01 at -802 with
	/// patch02 at -2 moves patch01 to 798.
	/// </summary>
	void Update () {
		roadPatch01.Translate (new Vector3(0, -roadSpeed, 0));
		roadPatch02.Translate (new Vector3(0, -roadSpeed, 0));

		if (roadPatch01.anchoredPosition.y < -800) {
			roadPatch01.anchoredPosition = new Vector3(0, roadPatch02.anchoredPosition.y + 800, 0);
		}

		if (roadPatch02.anchoredPosition.y < -800) {
			roadPatch02.anchoredPosition = new Vector3(0, roadPatch01.anchoredPosition.y + 800, 0);
		}
	}

	#region Selection Logicy

	public void ButtonEventLeftSelection () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		// The stage is read from MenuManager; a press during a switch on the current stage still
		// plays the sound but does nothing else.
		if (menuManager.CurrentMenuState == MenuManager.MenuState.EnvironmentSelectionMenu && !isSwitchingEnvironment) {
			isSwitchingEnvironment = true;

			// The index changes before the coroutine starts, so the SetEnvironment call in the
			// middle of the fade shows the new entry.
			EnvironmentsIndex -= 1;
			// Wraps below zero to the last entry, so 0 becomes Length - 1.
			if (EnvironmentsIndex < 0) {
				EnvironmentsIndex = Environments.Length - 1;
			}

			StartCoroutine (SwitchEnvironment ());
		} else if (menuManager.CurrentMenuState == MenuManager.MenuState.VehicleSelectionMenu && !isSwitchingCar) {
			isSwitchingCar = true;

			CarIndex -= 1;
			if (CarIndex < 0) {
				CarIndex = Cars.Length - 1;
			}
			
			StartCoroutine (SwitchCar ());
		}
	}

	public void ButtonEventRightSelection () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		if (menuManager.CurrentMenuState == MenuManager.MenuState.EnvironmentSelectionMenu && !isSwitchingEnvironment) {
			isSwitchingEnvironment = true;

			EnvironmentsIndex += 1;
			// The modulo wraps past the end; with 4 entries, index 3 becomes 0.
			EnvironmentsIndex %= Environments.Length;

			StartCoroutine (SwitchEnvironment ());
		} else if (menuManager.CurrentMenuState == MenuManager.MenuState.VehicleSelectionMenu && !isSwitchingCar) {
			isSwitchingCar = true;

			CarIndex += 1;
			CarIndex %= Cars.Length;
			
			StartCoroutine (SwitchCar ());
		}
	}

	public void ButtonEventSelect () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		// During a switch the index already names the next entry, which is not shown yet.
		if (menuManager.CurrentMenuState == MenuManager.MenuState.EnvironmentSelectionMenu && !isSwitchingEnvironment) {
			SelectEnvironment ();
		} else if (menuManager.CurrentMenuState == MenuManager.MenuState.VehicleSelectionMenu && !isSwitchingCar) {
			SelectCar ();
		}
	}

	public void ButtonEventStore () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		menuManager.showStoreMenu ();
	}

	public void ButtonEventBack () {
		soundManager.SendMessage ("PlayEffect", SoundManager.EffectSoundType.BUTTON_PRESS);
		// From the track stage the menu closes. From the car stage the state is changed first,
		// because SwitchMenu reads it after its wait to choose the titles.
		if (menuManager.CurrentMenuState == MenuManager.MenuState.EnvironmentSelectionMenu) {
			// Go back to the Main Menu
			gameObject.SetActive (false);
			menuManager.showMainMenu ();
		} else if (menuManager.CurrentMenuState == MenuManager.MenuState.VehicleSelectionMenu) {
			// Go back to the Environment Selection
			menuManager.showEnvironmentSelectionMenu ();
			StartCoroutine (SwitchMenu ());
		}
	}

	#endregion

	#region Environment

	/// <summary>
	/// Fades the overlay to 0.6 alpha, swaps the content while the screen is dimmed, fades back to
	/// clear, and frees the flag after about 0.4 s.
	/// </summary>
	IEnumerator SwitchEnvironment () {
		playAlphaAnimation (0.6f);

		yield return new WaitForSeconds (envSwitchTime);
		SetEnvironment ();

		playAlphaAnimation (0f);
		yield return new WaitForSeconds (envSwitchTime);

		isSwitchingEnvironment = false;
	}

	/// <summary>
	/// Also called from OnEnable and SwitchMenu. The button reads Select for an unlocked track;
	/// otherwise it reads Buy followed by the price, e.g. Buy 300.
	/// </summary>
	public void SetEnvironment () {
		SelectionTitleText.text = CentralConstants.ENVIRONMENT_NAMES[EnvironmentsIndex];

		if (CentralVariables.Instance.UnlockedEnvironments[EnvironmentsIndex]) {
			SelectionButtonText.text = "Select";
		} else {
			SelectionButtonText.text = "Buy " + CentralConstants.ENVIRONMENT_PRICES[EnvironmentsIndex];
		}

		roadPatch01.gameObject.GetComponent<Image> ().sprite = Environments[EnvironmentsIndex];
		roadPatch02.gameObject.GetComponent<Image> ().sprite = Environments[EnvironmentsIndex];
	}

	/// <summary>
	/// Has three outcomes: an unlocked track is saved and the car stage opens; a locked but
	/// affordable track is bought and selected, staying on this stage; otherwise the store opens.
	/// Example: 500 coins and a price of 300 leave 200 and unlock the track.
	/// </summary>
	void SelectEnvironment () {
		if (CentralVariables.Instance.UnlockedEnvironments[EnvironmentsIndex]) {
			// Save Game Data
			CentralVariables.Instance.SelectedEnvironment = EnvironmentsIndex;
			CentralVariables.Instance.SaveToFile ();

			// Go to Vehicle Selection
			menuManager.showVehicleSelectionMenu();

			StartCoroutine (SwitchMenu ());
		} else if (CentralVariables.Instance.UserTotalCoins >= CentralConstants.ENVIRONMENT_PRICES[EnvironmentsIndex]) {
			CentralVariables.Instance.UserTotalCoins -= CentralConstants.ENVIRONMENT_PRICES[EnvironmentsIndex];
			CentralVariables.Instance.UnlockedEnvironments[EnvironmentsIndex] = true;
			CentralVariables.Instance.SelectedEnvironment = EnvironmentsIndex;

			// Save Game Data
			CentralVariables.Instance.SaveToFile ();
			// Called after SaveToFile, so MenuManager sees the coin total that was saved.
			menuManager.UpdateUserTotalCoins ();

			boughtFontSizeAnimation();
			// A purchase keeps the player on this stage; pressing Select again now takes the
			// unlocked branch.
			SelectionButtonText.text = "Select";
		} else {
			menuManager.showStoreMenu();
		}
	}

	/// <summary>
	/// ValueTo on this object calls tweenOnUpdateCallBack by name every frame, passing the current
	/// tweened value.
	/// </summary>
	private void playAlphaAnimation (float value) {
		iTween.ValueTo(this.gameObject, iTween.Hash("from", alphaValue, "to", value,
		                                            "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "tweenOnUpdateCallBack", "easetype", iTween.EaseType.easeInOutSine));
	}

	/// <summary>
	/// The overlay stays black and only its alpha changes, from 0 (clear) to 0.6 (dimmed).
	/// </summary>
	private void tweenOnUpdateCallBack(float newValue) {
		alphaValue = newValue;
		overlayImage.color = new Color (0f, 0f, 0f, alphaValue);
	}

	#endregion

	#region Cars

	/// <summary>
	/// Slides the car and shadow up to y 400, jumps them to -400 below the view, swaps the sprites,
	/// then slides them back up to rest; the flag clears after 1 s.
	/// </summary>
	IEnumerator SwitchCar () {
		playCarMoveOutAnimation ();
		yield return new WaitForSeconds (carSwitchTime);

		carImage.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -400f);
		carShadowImage.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -400f);

		SetCar ();
		playCarMoveInAnimation ();
		yield return new WaitForSeconds (carSwitchTime);

		isSwitchingCar = false;
	}

	/// <summary>
	/// Works like SetEnvironment for cars, and also resizes the car and shadow images to their new
	/// sprites.
	/// </summary>
	public void SetCar() {
		SelectionTitleText.text = CentralConstants.CARS_NAMES[CarIndex];
		if (CentralVariables.Instance.UnlockedCars[CarIndex]) {
			SelectionButtonText.text = "Select";
		} else {
			SelectionButtonText.text = "Buy " + CentralConstants.CARS_PRICES[CarIndex];
		}

		carImage.GetComponent<Image> ().sprite = Cars[CarIndex];
		carImage.GetComponent<Image> ().SetNativeSize ();
		SetCarShadowImage (CarIndex);
	}

	/// <summary>
	/// Has the same three outcomes as SelectEnvironment, except that selecting an unlocked car
	/// hides this menu and opens the loading menu instead of another stage.
	/// </summary>
	private void SelectCar () {
		if (CentralVariables.Instance.UnlockedCars[CarIndex]) {
			// Save Game Data
			CentralVariables.Instance.SelectedCar = CarIndex;
			CentralVariables.Instance.SaveToFile ();

			gameObject.SetActive (false);
			menuManager.showLoadingMenu ();
		} else if (CentralVariables.Instance.UserTotalCoins >= CentralConstants.CARS_PRICES[CarIndex]) {
			CentralVariables.Instance.UserTotalCoins -= CentralConstants.CARS_PRICES[CarIndex];
			CentralVariables.Instance.UnlockedCars[CarIndex] = true;
			CentralVariables.Instance.SelectedCar = CarIndex;

			// Save Game Data
			CentralVariables.Instance.SaveToFile ();
			menuManager.UpdateUserTotalCoins ();

			boughtFontSizeAnimation ();
			SelectionButtonText.text = "Select";
		} else {
			menuManager.showStoreMenu();
		}
	}

	private void playCarMoveInAnimation () {
		iTween.MoveTo(carImage, iTween.Hash("position", new Vector3(0, 0, 0), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", carSwitchTime));
		// The shadow rests at offset (5, -5) from the car; the move-out target keeps the same
		// offset, 395 against 400.
		iTween.MoveTo(carShadowImage, iTween.Hash("position", new Vector3(5, -5, 0), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", carSwitchTime));
	}

	private void playCarMoveOutAnimation () {
		iTween.MoveTo(carImage, iTween.Hash("position", new Vector3(0, 400, 0), "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", carSwitchTime));
		iTween.MoveTo(carShadowImage, iTween.Hash("position", new Vector3(5, 395, 0), "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", carSwitchTime));
	}

	#endregion

	#region Menu Exit Animations

	/// <summary>
	/// Used for stage changes in both directions. The caller must set CurrentMenuState before
	/// starting it, because the state is read after the 0.2 s outward tween.
	/// </summary>
	IEnumerator SwitchMenu () {
		divergeAnimation();

		yield return new WaitForSeconds (animationTime);
		if (menuManager.CurrentMenuState == MenuManager.MenuState.EnvironmentSelectionMenu) {
			MenuTitleText.text = "Select Track";
			SetEnvironment ();
		} else if (menuManager.CurrentMenuState == MenuManager.MenuState.VehicleSelectionMenu) {
			MenuTitleText.text = "Select Car";
			SetCar ();
		}

		convergeToAnimation();
	}


	/// <summary>
	/// These offsets match the start points in convergeFromAnimation, so the panels leave and enter
	/// through the same off-screen spots.
	/// </summary>
	private void divergeAnimation () {
		// Top
		iTween.MoveTo(TopPanel, iTween.Hash("position", new Vector3(0f, 100f, 0f), "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", animationTime));
		// Bottom
		iTween.MoveTo(BottomPanel, iTween.Hash("position", new Vector3(0f, -120f, 0f), "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", animationTime));
		// Left
		iTween.MoveTo(LeftPanel, iTween.Hash("position", new Vector3(-80f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", animationTime));
		// Right
		iTween.MoveTo(RightPanel, iTween.Hash("position", new Vector3(80f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", animationTime));
	}

	private void convergeToAnimation () {
		// Top
		iTween.MoveTo(TopPanel, iTween.Hash("position", new Vector3(0f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", animationTime));
		// Bottom
		iTween.MoveTo(BottomPanel, iTween.Hash("position", new Vector3(0f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", animationTime));
		// Left
		iTween.MoveTo(LeftPanel, iTween.Hash("position", new Vector3(0f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", animationTime));
		// Right
		iTween.MoveTo(RightPanel, iTween.Hash("position", new Vector3(0f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", animationTime));
	}

	private void convergeFromAnimation () {
		// Top
		iTween.MoveFrom(TopPanel, iTween.Hash("position", new Vector3(0f, 100f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", animationTime));
		// Bottom
		iTween.MoveFrom(BottomPanel, iTween.Hash("position", new Vector3(0f, -120f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", animationTime));
		// Left
		iTween.MoveFrom(LeftPanel, iTween.Hash("position", new Vector3(-80f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", animationTime));
		// Right
		iTween.MoveFrom(RightPanel, iTween.Hash("position", new Vector3(80f, 0f, 0f), "islocal", true, "easetype", iTween.EaseType.easeOutSine, "time", animationTime));
	}

	#endregion

	#region Animations

	/// <summary>
	/// The text starts at size 10 and grows to 100 over 0.6 s.
	/// </summary>
	private void boughtFontSizeAnimation () {
		boughtText.fontSize = boughtFontSize = 10;
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", (float)boughtFontSize, "to", 100f,
			"time", 0.6f, "onupdatetarget", this.gameObject, "onupdate", "boughtFontSizeAnimationCallback", "easetype", iTween.EaseType.easeOutCirc));
	}

	/// <summary>
	/// The cast to int truncates, so 55.7 becomes 55.
	/// </summary>
	private void boughtFontSizeAnimationCallback(float newValue) {
		boughtFontSize = (int)newValue;
		boughtText.fontSize = boughtFontSize;
	}

	#endregion

	#region Set Assets

	/// <summary>
	/// Maps a car index to a shadow sprite: indices up to 30, plus 32, 38, 41 and 42, use
	/// Shadows[0], and the other listed indices use their own entries. An index that matches no
	/// branch keeps the previous shadow sprite.
	/// </summary>
	private void SetCarShadowImage (int id) {
		if (id <= 30 || id == 32 || id == 38 || id == 41 || id == 42) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [0];
		} else if (id == 31) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [1];
		} else if (id == 33) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [8];
		} else if (id == 34) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [4];
		} else if (id == 35) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [6];
		} else if (id == 36 || id == 40) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [2];
		} else if (id == 37) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [5];
		} else if (id == 39) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [3];
		} else if (id == 43) {
			carShadowImage.GetComponent<Image> ().sprite = Shadows [7];
		}

		// Runs even when no branch matched, resizing the image to whichever sprite is set.
		carShadowImage.GetComponent<Image> ().SetNativeSize ();
	}

	#endregion

}
