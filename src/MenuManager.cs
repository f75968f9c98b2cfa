/*
 * Keeps one menu controller alive across scene loads and tracks which menu is showing. Its show
 * methods switch on one panel and record a MenuState. Store and settings save the previous state
 * so their close methods can restore it. Three static events let other code request coin and score
 * refreshes through the Update methods.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour {

	/// <summary>
	/// Signature for the three refresh events: no arguments, no return value.
	/// </summary>
	public delegate void MenuEvent ();

	public static event MenuEvent updateUserTotalCoinsEvent;
	public static event MenuEvent updateUserCurrentCoinsEvent;
	public static event MenuEvent updateUserCurrentScoreEvent;

    public GameObject NewCarsPanel;

	//SFX
	private GameObject soundManager;

	public enum MenuState {
		MainMenu,
		EnvironmentSelectionMenu,
		VehicleSelectionMenu,
		HUDMenu,
		PauseMenu,
		GameOverMenu,
		StoreMenu,
		SettingsMenu,
		DialogMenu,
		LoadingMenu
	};

	/// <summary>
	/// Read-only from outside; only the show and close methods change it.
	/// </summary>
	private MenuState _currentMenuState;
	public MenuState CurrentMenuState {
		get {
			return _currentMenuState;
		}
	}

	/// <summary>
	/// Holds a single saved state: opening settings while the store is open overwrites the state
	/// saved by the store.
	/// </summary>
	private MenuState _previousMenuState;
	
	[SerializeField] private GameObject Background;
	[SerializeField] private GameObject MainMenu;
	[SerializeField] private GameObject SelectionMenu;
	[SerializeField] private GameObject HUDMenu;
	[SerializeField] private GameObject PauseMenu;
	[SerializeField] private GameObject GameOverMenu;
	[SerializeField] private GameObject StoreMenu;
	[SerializeField] private GameObject SettingsMenu;
	[SerializeField] private GameObject DialogMenu;
	[SerializeField] private GameObject LoadingMenu;


	void Awake()
	{
			gameObject.tag = "MenuManager";
			// Runs in Awake, before any Start, so the tag and persistence are in place early.
			DontDestroyOnLoad (this);
	}

	void OnEnable()
	{
		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");

		// The key defaults to 0, so the panel appears on every enable until something stores a
		// non-zero value. This class never writes it.
		if (PlayerPrefs.GetInt ("NewCarsImageShown", 0) == 0) 
		{
			NewCarsPanel.SetActive(true);
		}

	}

	void OnDisable()
	{
		

	}

	// Use this for initialization
	void Start () {

		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");

	}

	public void UpdateUserTotalCoins()
	{
		// Raising an event that has no subscribers would throw, so each raise is guarded.
		if (updateUserTotalCoinsEvent != null) 
		{
			updateUserTotalCoinsEvent ();
		}
	}


	public void UpdateUserCurrentCoins()
	{
		if (updateUserCurrentCoinsEvent != null) 
		{
			updateUserCurrentCoinsEvent ();
		}
	}


	public void UpdateUserCurrentScore()
	{
		if (updateUserCurrentScoreEvent != null) 
		{
			updateUserCurrentScoreEvent ();
		}
	}
	
	public void showMainMenu() {
		_currentMenuState = MenuState.MainMenu;
		MainMenu.SetActive (true);
	}

	
	public void showEnvironmentSelectionMenu() {
		_currentMenuState = MenuState.EnvironmentSelectionMenu;
		// Environment and vehicle selection share the SelectionMenu panel and differ only in the
		// recorded state.
		SelectionMenu.SetActive (true);
	}

	
	public void showVehicleSelectionMenu() {
		_currentMenuState = MenuState.VehicleSelectionMenu;
		SelectionMenu.SetActive (true);
	}

	
	public void showHUDMenu() {
		_currentMenuState = MenuState.HUDMenu;
		HUDMenu.SetActive (true);
	}

	/// <summary>
	/// Hiding the HUD leaves the current state unchanged.
	/// </summary>
	public void hideHUDMenu() {
		HUDMenu.SetActive (false);
	}

	/// <summary>
	/// Pausing does not change the menu state.
	/// </summary>
	public void showPauseMenu() {
		PauseMenu.SetActive (true);
	}

	
	public void showGameOverMenu() {
		_currentMenuState = MenuState.GameOverMenu;
		GameOverMenu.SetActive (true);
	}

	
	public void showStoreMenu() {
		_previousMenuState = _currentMenuState;

		_currentMenuState = MenuState.StoreMenu;
		
		StoreMenu.SetActive (true);
	}
	
	public void closeStoreMenu() {

		_currentMenuState = _previousMenuState;
		

		//closing method for the store menu 
		StoreMenu.SetActive (false);
	}

	
	public void showSettingsMenu() {
		_previousMenuState = _currentMenuState;
		_currentMenuState = MenuState.SettingsMenu;
		SettingsMenu.SetActive (true);
	}

	
	public void closeSettingsMenu() {
		_currentMenuState = _previousMenuState;
		SettingsMenu.SetActive (false);
	}
	
	
	public void showDialogMenu() {
		_currentMenuState = MenuState.DialogMenu;
		DialogMenu.SetActive (true);
	}
	
	
	public void showLoadingMenu() {
		_currentMenuState = MenuState.LoadingMenu;
		LoadingMenu.SetActive (true);
	}
	
	
	public void showBackground() {
		Background.SetActive (true);
	}

	public void hideBackground() {
		Background.SetActive (false);
	}

}
