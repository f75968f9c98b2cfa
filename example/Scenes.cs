// The four scenes, built as Unity would load them: the objects that the scripts expect, with their
// components, tags and the fields that the Inspector would set. Sprites and clips are blank named
// placeholders; prefabs are assets outside the scene.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder creates its scene's objects from scratch and then fills the fields that the scripts
/// read, using the small helpers at the end to make, place, hide and size objects.
/// </summary>
static class Scenes {

	/// <summary>
	/// Program.Start calls this before Host.Load ("SplashScene"), and loading looks up the builder
	/// by the name registered here.
	/// </summary>
	public static void Register () {
		Host.Register ("SplashScene", SplashScene);
		Host.Register ("StartScene", StartScene);
		Host.Register ("MenuScene", MenuScene);
		Host.Register ("PlayScene", PlayScene);
	}

	static void SplashScene () {
		// The sound object is tagged SoundManager because scripts reach it by tag; GiftScript
		// sends PlayEffect through FindGameObjectWithTag ("SoundManager").
		GameObject sound = Tagged ("SoundManager", null);
		sound.AddComponent<AudioSource> ();
		SoundManager manager = sound.AddComponent<SoundManager> ();
		// Each public AudioClip field of SoundManager gets a clip named after the field, so a clip
		// field added to SoundManager is filled without changing this builder.
		foreach (FieldInfo clip in typeof (SoundManager).GetFields ().Where (f => f.FieldType == typeof (AudioClip)))
			clip.SetValue (manager, new AudioClip (clip.Name));

		GameObject canvas = Ui ("SplashCanvas", null);
		SplashControllerScript splash = canvas.AddComponent<SplashControllerScript> ();
		splash.splashScreen = Ui ("SplashScreen", canvas);
		splash.logoImage = Picture ("Logo", splash.splashScreen, "logo0");
		// Arts gives the eight frames logo0 to logo7, so the logo Image starts on the first frame.
		splash.logoFrames = Arts ("logo", 8, 100, 100);
		splash.soundManager = sound;
		splash.fadePanel = Picture ("FadePanel", canvas, null).gameObject;
		splash.fadePanel.GetComponent<Image> ().color = new Color (0, 0, 0, 1);
	}

	static void StartScene () {
		GameObject canvas = Ui ("StartCanvas", null);
		// The same loading picture is a child of the canvas and is the object that StartGameScript
		// gets as LoadingImage.
		canvas.AddComponent<StartGameScript> ().LoadingImage = Picture ("LoadingImage", canvas, "loading").gameObject;
	}

	static void MenuScene () {
		// Every object in the menu scene hangs under MenuManager except AdsManager,
		// NotificationManager and TestGUI, which are roots.
		GameObject manager = Ui ("MenuManager", null);
		MenuManager menus = manager.AddComponent<MenuManager> ();

		GameObject main = Ui ("MainMenu", manager);
		MainMenuController mainMenu = main.AddComponent<MainMenuController> ();
		mainMenu.TopPanel = Picture ("TopPanel", main, "topPanel").gameObject;
		Hidden (Label ("BoughtText", mainMenu.TopPanel, ""));
		mainMenu.MiddlePanel = Picture ("MiddlePanel", main, "title").gameObject;
		mainMenu.BottomPanel = Picture ("BottomPanel", main, "bottomPanel").gameObject;
		mainMenu.GiftsPanel = Picture ("GiftsPanel", main, "giftsPanel", 0, -280).gameObject;
		// Hidden returns the GameObject, so each panel is deactivated and stored in its field in
		// one expression.
		mainMenu.FacebookSharePanel = Hidden (Picture ("FacebookSharePanel", main, "sharePanel"));
		mainMenu.RateUsPanel = Hidden (Picture ("RateUsPanel", main, "ratePanel"));
		GameObject daily = mainMenu.DailyRewardPanel = Hidden (Picture ("DailyRewardPanel", main, "dailyRewardPanel"));
		// LightShine starts on shine0, the first of the four frames shine0 to shine3 that it is
		// given.
		Picture ("LightShine", daily, "shine0").gameObject.AddComponent<LightShineANimationScript> ().frames = Arts ("shine", 4, 300, 300);
		GiftBoxAnimationScript giftBox = Picture ("GiftBox", daily, "giftBox").gameObject.AddComponent<GiftBoxAnimationScript> ();
		giftBox.animFrames = Arts ("giftBoxOpen", 6, 150, 150);
		giftBox.coinsText = Hidden (Label ("CoinsText", daily, ""));
		giftBox.coinsImage = Hidden (Picture ("CoinsImage", daily, "coins"));
		// GiftBox gets the MainMenu GameObject itself, not its MainMenuController component.
		giftBox.MainMenuController = main;

		// Every menu under MenuManager except MainMenu starts inactive.
		GameObject selection = Hidden (Ui ("SelectionMenu", manager));
		SelectionController selector = selection.AddComponent<SelectionController> ();
		// The three road sprites follow the order of environmentToUse and ENVIRONMENT_NAMES:
		// Desert, Snow, Forest.
		selector.Environments = new[] { Art ("desertRoad", 480, 800), Art ("snowRoad", 480, 800), Art ("forestRoad", 480, 800) };
		// The 44 car sprites, car0 to car43, match the 44 entries of CARS_NAMES and CARS_PRICES;
		// Shadows has only nine frames.
		selector.Cars = Arts ("car", 44, 40, 80);
		selector.Shadows = Arts ("shadow", 9, 40, 80);
		selector.roadPatch01 = (RectTransform) Picture ("RoadPatch01", selection, "desertRoad").transform;
		// The second patch uses the same desertRoad sprite, shifted 800 units up from the first.
		selector.roadPatch02 = (RectTransform) Picture ("RoadPatch02", selection, "desertRoad", 0, 800).transform;
		selector.overlayImage = Picture ("Overlay", selection, null);
		selector.overlayImage.color = new Color (0, 0, 0, 0);
		// CarShadow is created before Car, so it is the earlier sibling and Unity UI draws it
		// behind the car, offset 5 right and 5 down.
		selector.carShadowImage = Picture ("CarShadow", selection, "shadow0", 5, -5).gameObject;
		selector.carImage = Picture ("Car", selection, "car0").gameObject;
		selector.boughtText = Label ("BoughtText", selection, "Bought!");
		selector.boughtText.fontSize = 0;
		selector.TopPanel = Ui ("TopPanel", selection);
		selector.TotalCoinsText = Label ("TotalCoins", selector.TopPanel, "0");
		selector.MenuTitleText = Label ("MenuTitle", selector.TopPanel, "Select Track");
		selector.BottomPanel = Ui ("BottomPanel", selection);
		selector.SelectionTitleText = Label ("SelectionTitle", selector.BottomPanel, "");
		selector.SelectionButtonText = Label ("SelectButton", selector.BottomPanel, "Select");
		selector.LeftPanel = Picture ("LeftPanel", selection, "leftButton").gameObject;
		selector.RightPanel = Picture ("RightPanel", selection, "rightButton").gameObject;

		GameObject hud = Hidden (Ui ("HUDMenu", manager));
		hud.tag = "HUDMenu";
		HUDMenuController hudMenu = hud.AddComponent<HUDMenuController> ();
		hudMenu.TopPanel = Ui ("TopPanel", hud);
		hudMenu.userCoins = Label ("Coins", hudMenu.TopPanel, "0");
		hudMenu.userScore = Label ("Time", hudMenu.TopPanel, "00:00");
		hudMenu.countDownObject = Hidden (Label ("CountDown", hud, ""));
		hudMenu.playDirection = Label ("PlayDirection", hud, "Tap to change direction").gameObject;
		hudMenu.playDirection.AddComponent<SpectateTextScript> ();
		// Hand is a child of PlayDirection, so deactivating the direction hint also hides the
		// hand.
		Picture ("Hand", hudMenu.playDirection, "hand");

		GameObject pause = Hidden (Ui ("PauseMenu", manager));
		pause.AddComponent<PauseMenuController> ().PausePanel = Picture ("PausePanel", pause, "pausePanel").gameObject;

		GameObject over = Hidden (Ui ("GameOverMenu", manager));
		over.tag = "GameOverController";
		GameOverMenuController gameOver = over.AddComponent<GameOverMenuController> ();
		gameOver.GameOverPanel = Picture ("GameOverPanel", over, "gameOverPanel").gameObject;
		// These Time and Coins labels sit under GameOverPanel, and the HUD has labels with the
		// same names under its TopPanel, so only the full path tells them apart.
		gameOver.TimeLabel = Label ("Time", gameOver.GameOverPanel, "");
		gameOver.CoinsLabel = Label ("Coins", gameOver.GameOverPanel, "");
		gameOver.reviveButton = Picture ("ReviveButton", gameOver.GameOverPanel, "reviveButton").gameObject;
		// No field gets this label; it exists only as the revive button's child named
		// ReviveCountDown-Text.
		Label ("ReviveCountDown-Text", gameOver.reviveButton, "");

		GameObject store = Hidden (Ui ("StoreMenu", manager));
		StoreMenuController storeMenu = store.AddComponent<StoreMenuController> ();
		storeMenu.StorePanel = Picture ("StorePanel", store, "storePanel").gameObject;
		storeMenu.TotalCoinsLabel = Label ("TotalCoins", storeMenu.StorePanel, "0");
		storeMenu.dialogPanel = (RectTransform) Picture ("Dialog", store, "dialog").transform;
		// The dialog's Image object is both dialogPanel and the parent of dialogText; Hidden
		// deactivates it after the field is read, so the dialog starts closed with its text
		// inside.
		storeMenu.dialogText = Label ("DialogText", Hidden (storeMenu.dialogPanel.GetComponent<Image> ()), "");

		GameObject settings = Hidden (Ui ("SettingsMenu", manager));
		SettingMenuController settingMenu = settings.AddComponent<SettingMenuController> ();
		settingMenu.SettingsPanel = Picture ("SettingsPanel", settings, "settingsPanel").gameObject;
		// The sound switch is a Toggle on a plain UI object; once SettingsMenu is active,
		// Program's toggle command reaches it as
		// MenuManager/SettingsMenu/SettingsPanel/SoundToggle.
		settingMenu.soundButtonToggle = Ui ("SoundToggle", settingMenu.SettingsPanel).AddComponent<Toggle> ();
		settingMenu.iCloudButton = Picture ("ICloudButton", settingMenu.SettingsPanel, "icloudButton").gameObject;
		settingMenu.tutorialPanel = (RectTransform) Picture ("TutorialPanel", settings, "tutorial").transform;
		settingMenu.creditsPanel = (RectTransform) Picture ("CreditsPanel", settings, "credits").transform;
		// The tutorial and credits panels are stored as RectTransforms first and then hidden
		// through their Image, which is on the same object.
		Hidden (settingMenu.tutorialPanel.GetComponent<Image> ());
		Hidden (settingMenu.creditsPanel.GetComponent<Image> ());

		// DialogMenu has no script, only its name under MenuManager, and the loop below can match
		// that name to a field.
		Hidden (Ui ("DialogMenu", manager));
		GameObject loading = Hidden (Ui ("LoadingMenu", manager));
		loading.AddComponent<LoadingMenuController> ().loadingSprite = Picture ("LoadingSprite", loading, "loading").gameObject;
		Picture ("Background", manager, "background");
		menus.NewCarsPanel = Hidden (Picture ("NewCarsPanel", manager, "newCars"));
		Picture ("Button", menus.NewCarsPanel, "newCarsButton").gameObject.AddComponent<NewCarsImageScript> ();
		// Each private [SerializeField] field of MenuManager gets the direct child of MenuManager
		// whose name equals the field name. This runs after every menu is built because FindChild
		// returns null for a missing name, and .gameObject then throws. A field whose type is not
		// GameObject makes SetValue throw.
		foreach (FieldInfo field in typeof (MenuManager).GetFields (BindingFlags.Instance | BindingFlags.NonPublic).Where (f => f.IsDefined (typeof (SerializeField))))
			field.SetValue (menus, manager.transform.FindChild (field.Name).gameObject);

		// These managers are tagged with their own names and parented under MenuManager, so they
		// exist only in the menu scene.
		Tagged ("RateUsManager", manager).AddComponent<RateUsManager> ().rateUsURL = "https://store.example/rate";
		Tagged ("FBManager", manager).AddComponent<FBManager> ().shareURL = "https://social.example/share";
		Tagged ("LeaderboardManager", manager).AddComponent<LeaderboardManager> ();
		Tagged ("IAPManager", manager).AddComponent<IAPManager> ();
		Tagged ("iCloudSync", manager).AddComponent<SynciCloudData> ();

		// AdsManager is a root, and each Android and iOS pair of ids gets one shared test value.
		AdsManager ads = Tagged ("AdsManager", null).AddComponent<AdsManager> ();
		ads.unityAdsIDAndroid = ads.unityAdsIDIOS = "test-game";
		ads.bannerAndroidID = ads.bannerIOSID = "test-banner";
		ads.interstitialAndroidID = ads.interstitialIOSID = "test-interstitial";
		Make ("NotificationManager", null, 0, 0).AddComponent<NotificationManager> ();
		Make ("TestGUI", null, 0, 0).AddComponent<TestGUI> ();
	}

	/// <summary>
	/// The prefabs are built first and handed to Host.Asset, and the live objects that use them are
	/// wired to them afterwards.
	/// </summary>
	static void PlayScene () {
		Make ("GameManager", null, 0, 0).AddComponent<GameManager> ();

		GameObject explosion = Prefab (Sprited ("Explosion", null, "explosion", 1, 1, 0, 0));
		// Builds three traffic prefabs, TrafficCar1 to TrafficCar3, with sprites traffic1 to
		// traffic3. Each has a solid 0.3 by 0.6 box, smaller than its 0.35 by 0.7 sprite.
		GameObject[] traffic = Enumerable.Range (1, 3).Select (i => Prefab (Body (Sprited ("TrafficCar" + i, null, "traffic" + i, 0.35f, 0.7f, 0, 0), 0.3f, 0.6f, false))).ToArray ();
		foreach (GameObject car in traffic) {
			car.tag = "Traffic";
			car.AddComponent<TrafficCarScript> ();
		}
		// The gift's collider is a trigger with a Rigidbody, which Unity needs for GiftScript's
		// OnTriggerEnter to run when the player drives into it.
		GameObject gift = Prefab (Body (Sprited ("Gift", null, "gift", 0.3f, 0.3f, 0, 0), 0.3f, 0.3f, true));
		gift.AddComponent<GiftScript> ();
		// The gift also gets TrafficCarScript, with its speed set to -1.5.
		gift.AddComponent<TrafficCarScript> ().speed = -1.5f;

		GameObject player = Make ("Car", null, -0.85f, 0);
		player.tag = "Player";
		SpriteRenderer shadow = Sprited ("Shadow", player, "shadow0", 0.4f, 0.8f, 0.05f, -0.05f).GetComponent<SpriteRenderer> ();
		SpriteRenderer body = Sprited ("Body", player, "car0", 0.4f, 0.8f, 0, 0).GetComponent<SpriteRenderer> ();
		// The player's solid box matches its 0.4 by 0.8 sprites, and CarSkinScript gets the same
		// collider as carBoxCollider.
		BoxCollider collider = Box (player, 0.4f, 0.8f, false);
		player.AddComponent<Rigidbody> ();
		CarController controller = player.AddComponent<CarController> ();
		controller.ExplosionPrefab = explosion;
		controller.rotatingBody = body.transform;
		controller.shadow = shadow.transform;
		player.AddComponent<CarInputScript> ();
		CarSkinScript skin = player.AddComponent<CarSkinScript> ();
		skin.carSprite = body;
		// These arrays mirror SelectionController's Cars and Shadows, with 44 and 9 frames, sized
		// 0.4 by 0.8 world units instead of 40 by 80.
		skin.carsSpriteArray = Arts ("car", 44, 0.4f, 0.8f);
		skin.shadowSprite = Arts ("shadow", 9, 0.4f, 0.8f);
		skin.carBoxCollider = collider;
		skin.shadow = shadow;

		GameObject road = Make ("Road", null, 0, 0);
		EnvPropsController props = road.AddComponent<EnvPropsController> ();
		props.DesertBackground = Art ("desertRoad", 4, 10.24f);
		props.SnowBackground = Art ("snowRoad", 4, 10.24f);
		props.ForestBackground = Art ("forestRoad", 4, 10.24f);
		props.DesertPropsSetArray = PropSets ("desert");
		props.SnowPropsSetArray = PropSets ("snow");
		props.ForestPropsSetArray = PropSets ("forest");
		EnvController env = road.AddComponent<EnvController> ();
		// Builds three road patches at y 0, 10.24 and 20.48, one patch height apart. Each has a 3
		// by 0.5 trigger at its centre. Their sprite falls back to the name RoadPatch, and they
		// are scene objects rather than prefabs.
		env.roadPatches = Enumerable.Range (0, 3).Select (i => Box (Sprited ("RoadPatch", null, null, 4, 10.24f, 0, i * 10.24f), 3, 0.5f, true).gameObject).ToArray ();

		// Walls and triggers ride with the car: the road trigger meets a patch's middle once the car
		// has left that patch, and the exit trigger lies below the walls.
		GameObject follow = Make ("Follow", null, 0, 0);
		follow.AddComponent<FollowScript> ().toFollowPlayer = player.transform;
		// The walls stand at x -1.9 and 1.9 and are 0.6 wide, so their inner faces lie at -1.6 and
		// 1.6.
		Box (Make ("Left", follow, -1.9f, 0), 0.6f, 12, false);
		Box (Make ("Right", follow, 1.9f, 0), 0.6f, 12, false);
		TrafficManager trafficManager = Make ("TrafficManager", follow, 0, 8).AddComponent<TrafficManager> ();
		trafficManager.trafficCars = traffic;
		trafficManager.gift = new[] { gift };
		GameObject exit = Make ("TrafficExit", follow, 0, -10);
		// TrafficExit has no Rigidbody of its own; its trigger contacts rely on the Rigidbody that
		// each traffic car and gift carries.
		Box (exit, 4, 1, true);
		exit.AddComponent<TrafficExitScript> ().trafficManager = trafficManager;
		// RoadTrigger carries a Rigidbody because the road patches have none, and Unity reports a
		// trigger contact only when at least one side has a Rigidbody.
		GameObject roadTrigger = Body (Make ("RoadTrigger", follow, 0, -8.12f), 3, 0.5f, true);
		roadTrigger.AddComponent<EnvColliderScript> ().envController = env;

		GameObject particles = Make ("Particles", null, 0, 0);
		// The particle objects follow the track order Desert, Snow, Forest and all start inactive.
		// Hidden turns each ParticleSystem into its GameObject, so the array holds GameObjects.
		particles.AddComponent<ParticleController> ().EnvironmentParticles = new[] { "SandParticles", "SnowParticles", "LeafParticles" }
			.Select (name => Hidden (Make (name, particles, 0, 0).AddComponent<ParticleSystem> ())).ToArray ();
	}

	static GameObject Make (string name, GameObject parent, float x, float y) {
		return Place (new GameObject (name), parent, x, y);
	}

	/// <summary>
	/// Same as Make, but the object gets a RectTransform so that it can sit in a canvas.
	/// </summary>
	static GameObject Ui (string name, GameObject parent, float x = 0, float y = 0) {
		return Place (new GameObject (name, typeof (RectTransform)), parent, x, y);
	}

	/// <summary>
	/// The position is set after parenting, so x and y are offsets from the parent, or world
	/// coordinates when there is no parent.
	/// </summary>
	static GameObject Place (GameObject go, GameObject parent, float x, float y) {
		if (parent != null)
			go.transform.SetParent (parent.transform);
		go.transform.localPosition = new Vector3 (x, y, 0);
		return go;
	}

	/// <summary>
	/// The name and the tag are the same string, so a tag lookup and a name path both use it.
	/// </summary>
	static GameObject Tagged (string name, GameObject parent) {
		GameObject go = Make (name, parent, 0, 0);
		go.tag = name;
		return go;
	}

	/// <summary>
	/// This overload deactivates the component's whole GameObject, not just the component, and
	/// returns that object so the call can be nested.
	/// </summary>
	static GameObject Hidden (Component component) {
		component.gameObject.SetActive (false);
		return component.gameObject;
	}

	static GameObject Hidden (GameObject go) {
		go.SetActive (false);
		return go;
	}

	static Text Label (string name, GameObject parent, string text) {
		Text label = Ui (name, parent).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A null sprite leaves the Image without one, as FadePanel and Overlay use. Any named sprite
	/// is made 100 by 100, and SetNativeSize sizes the rect from it.
	/// </summary>
	static Image Picture (string name, GameObject parent, string sprite, float x = 0, float y = 0) {
		Image image = Ui (name, parent, x, y).AddComponent<Image> ();
		image.sprite = sprite == null ? null : Art (sprite, 100, 100);
		image.SetNativeSize ();
		return image;
	}

	/// <summary>
	/// With a null sprite name the sprite takes the object's name, for example RoadPatch or
	/// desertProps1.
	/// </summary>
	static GameObject Sprited (string name, GameObject parent, string sprite, float width, float height, float x, float y) {
		GameObject go = Make (name, parent, x, y);
		go.AddComponent<SpriteRenderer> ().sprite = Art (sprite ?? name, width, height);
		return go;
	}

	static BoxCollider Box (GameObject go, float width, float height, bool trigger) {
		BoxCollider box = go.AddComponent<BoxCollider> ();
		box.size = new Vector3 (width, height, 1);
		box.isTrigger = trigger;
		return box;
	}

	// A collider with a Rigidbody that the scripts move themselves.
	static GameObject Body (GameObject go, float width, float height, bool trigger) {
		Box (go, width, height, trigger);
		go.AddComponent<Rigidbody> ();
		return go;
	}

	/// <summary>
	/// Returns the object it was given, so prefab creation can wrap the builder calls inline.
	/// </summary>
	static GameObject Prefab (GameObject go) {
		Host.Asset (go);
		return go;
	}

	/// <summary>
	/// Builds three prop prefabs for each track, for example snowProps1 to snowProps3, each a 4 by
	/// 10.24 sprite like the backgrounds.
	/// </summary>
	static GameObject[] PropSets (string track) {
		return Enumerable.Range (1, 3).Select (i => Prefab (Sprited (track + "Props" + i, null, null, 4, 10.24f, 0, 0))).ToArray ();
	}

	static Sprite Art (string name, float width, float height) {
		return new Sprite (name, width, height);
	}

	/// <summary>
	/// Names run from name0 to name(count-1): Arts ("shine", 4, ...) gives shine0 to shine3, and a
	/// count of 0 gives an empty array.
	/// </summary>
	static Sprite[] Arts (string name, int count, float width, float height) {
		return Enumerable.Range (0, count).Select (i => Art (name + i, width, height)).ToArray ();
	}
}
