/*
 * Drives the main, selection, store, settings, game-over and loading menus in fresh launches and
 * checks their texts, sprites, shown panels, CentralVariables and the saved JSON file. Click
 * commands give an object's path and then a method name; waits advance game time in seconds, so a
 * check placed between two waits catches an animation midway. Some tests set CentralVariables
 * fields such as coins or unlocked cars directly, to reach a case without playing for it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests {

	/// <summary>
	/// Command prefixes for the two most-clicked menus; the method name is appended to them.
	/// </summary>
	const string Main = "click MenuManager/MainMenu ", Select = "click MenuManager/SelectionMenu ";

	/// <summary>
	/// A path that finds no object gives null from Find, so the GetComponent call throws and the
	/// test fails.
	/// </summary>
	static string Text (string path) {
		return Launch.Get<Text> (path).text;
	}

	[Fact]
	public void MainMenuButtonsDoTheirWork () {
		Launch.Fresh (() => {
			// 6 s of game time carries the launch past the splash and start scenes, which end at
			// about 5.7 s, into the main menu.
			Launch.Run ("wait 6");
			Assert.Contains ("[ads] admob interstitial test-interstitial shown", Launch.Run (Main + "ButtonEventMoreGames"));
			Assert.Contains ("show leaderboard", Launch.Run (Main + "ButtonEventLeaderboard"));
			Assert.Contains ("[url] https://store.example/rate", Launch.Run (Main + "ButtonEventRateUs"));
			Assert.Contains ("[url] https://social.example/share", Launch.Run (Main + "ButtonEventFacebook"));
			Assert.Equal (1, Launch.Data.DidUserOpenRateUsMenu);
			Assert.Equal (1, Launch.Data.DidUserOpenFacebookShareMenu);
			Launch.Run (Main + "ButtonEventFreeCoins");
			Assert.Equal ("50 coins rewarded!", Text ("MenuManager/MainMenu/TopPanel/BoughtText"));
			Assert.Contains ("\"UserTotalCoins\":50", Launch.SavedFile);
			// The gifts panel toggles: the first click slides it to y 0 within 0.3 s, and the
			// second slides it back to -280.
			Launch.Run (Main + "ButtonEventFreeGifts", "wait 0.3");
			Assert.Equal (0, Launch.Find ("MenuManager/MainMenu/GiftsPanel").transform.localPosition.y);
			Launch.Run (Main + "ButtonEventFreeGifts", "wait 0.3");
			Assert.Equal (-280, Launch.Find ("MenuManager/MainMenu/GiftsPanel").transform.localPosition.y);
			Launch.Run (Main + "ButtonEventStore");
			Assert.True (Launch.Shown ("MenuManager/StoreMenu"));
			Launch.Run ("click MenuManager/StoreMenu ButtonEventClose", "wait 0.4", Main + "ButtonEventSettings");
			Assert.True (Launch.Shown ("MenuManager/SettingsMenu"));
			// The main menu stays up 0.4 s after Play and is gone 0.2 s later, with the selection
			// menu in its place.
			Launch.Run ("click MenuManager/SettingsMenu ButtonEventClose", "wait 0.4", Main + "ButtonEventPlay", "wait 0.4");
			Assert.True (Launch.Shown ("MenuManager/MainMenu"));
			Launch.Run ("wait 0.2");
			Assert.False (Launch.Shown ("MenuManager/MainMenu"));
			Assert.True (Launch.Shown ("MenuManager/SelectionMenu"));
		});
	}

	[Fact]
	public void FifthGameOverOpensTheRateOrSharePromptUntilBothWereOpened () {
		Launch.Fresh (() => {
			Launch.Run ("wait 6");
			// A counter of 4 makes the crash below the fifth game over, which must open exactly
			// one of the rate and share panels.
			Launch.Data.GameOverCounter = 4;
			Launch.Play ();
			Launch.Crash ();
			Launch.Run ("click MenuManager/GameOverMenu ButtonEventHome");
			Assert.True (Launch.Shown ("MenuManager/MainMenu/RateUsPanel") ^ Launch.Shown ("MenuManager/MainMenu/FacebookSharePanel"));
			Launch.Run (Main + "ButtonEventRateUsClose", Main + "ButtonEventFacebookShareClose", "wait 0.4");
			Assert.False (Launch.Shown ("MenuManager/MainMenu/RateUsPanel") || Launch.Shown ("MenuManager/MainMenu/FacebookSharePanel"));
			// Once both prompts have been opened, a trip to the selection menu and back must bring
			// up neither of them.
			Launch.Run (Main + "ButtonEventRateUs", Main + "ButtonEventFacebook", Main + "ButtonEventPlay", "wait 1", Select + "ButtonEventBack");
			Assert.True (Launch.Shown ("MenuManager/MainMenu"));
			Assert.False (Launch.Shown ("MenuManager/MainMenu/RateUsPanel") || Launch.Shown ("MenuManager/MainMenu/FacebookSharePanel"));
		});
	}

	[Fact]
	public void TrackSelectionWrapsBuysAndMovesOn () {
		Launch.Fresh (() => {
			// Left from the first track wraps to the last one, Forest, priced at 2000.
			Launch.Run ("wait 6", Main + "ButtonEventPlay", "wait 1", Select + "ButtonEventLeftSelection", "wait 0.5");
			Assert.Equal ("Forest", Text ("MenuManager/SelectionMenu/BottomPanel/SelectionTitle"));
			Assert.Equal ("Buy 2000", Text ("MenuManager/SelectionMenu/BottomPanel/SelectButton"));
			Assert.Equal ("forestRoad", Launch.Get<Image> ("MenuManager/SelectionMenu/RoadPatch01").sprite.name);
			Launch.Run (Select + "ButtonEventRightSelection", "wait 0.5", Select + "ButtonEventRightSelection", "wait 0.5");
			Assert.Equal ("Snow", Text ("MenuManager/SelectionMenu/BottomPanel/SelectionTitle"));
			// 1500 coins less Snow's price leave the 500 checked below, so Snow costs 1000.
			Launch.Data.UserTotalCoins = 1500;
			Launch.Run (Select + "ButtonEventSelect");
			// The bought text grows: font size 10 right at the purchase, between 11 and 99 after
			// 0.2 s, and 100 by 0.7 s.
			Assert.Equal (10, Launch.Get<Text> ("MenuManager/SelectionMenu/BoughtText").fontSize);
			Launch.Run ("wait 0.2");
			Assert.InRange (Launch.Get<Text> ("MenuManager/SelectionMenu/BoughtText").fontSize, 11, 99);
			Launch.Run ("wait 0.5");
			Assert.Equal (100, Launch.Get<Text> ("MenuManager/SelectionMenu/BoughtText").fontSize);
			Assert.Equal ("500", Text ("MenuManager/SelectionMenu/TopPanel/TotalCoins"));
			Assert.Equal ("Select", Text ("MenuManager/SelectionMenu/BottomPanel/SelectButton"));
			Assert.True (Launch.Data.UnlockedEnvironments [1]);
			Assert.Contains ("\"SelectedEnvironment\":1", Launch.SavedFile);
			Assert.Contains ("\"UnlockedEnvironments\":[true,true,false]", Launch.SavedFile);
			Launch.Run (Select + "ButtonEventSelect", "wait 0.5");
			Assert.Equal ("Select Car", Text ("MenuManager/SelectionMenu/TopPanel/MenuTitle"));
			Launch.Run (Select + "ButtonEventBack", "wait 0.5");
			Assert.Equal ("Select Track", Text ("MenuManager/SelectionMenu/TopPanel/MenuTitle"));
			Launch.Run (Select + "ButtonEventStore");
			Assert.True (Launch.Shown ("MenuManager/StoreMenu"));
			Launch.Run ("click MenuManager/StoreMenu ButtonEventClose", "wait 0.4", Select + "ButtonEventBack");
			Assert.True (Launch.Shown ("MenuManager/MainMenu"));
			Assert.False (Launch.Shown ("MenuManager/SelectionMenu"));
			// Back in the middle of a switch: on the way in again, the arrows still work.
			Launch.Run (Main + "ButtonEventPlay", "wait 1", Select + "ButtonEventRightSelection", Select + "ButtonEventBack", "wait 0.5",
				Main + "ButtonEventPlay", "wait 1", Select + "ButtonEventRightSelection", "wait 0.5");
			// Tracks run first, Snow, Forest and then wrap, so Forest here means one step right
			// from Snow, the track just bought and selected.
			Assert.Equal ("Forest", Text ("MenuManager/SelectionMenu/BottomPanel/SelectionTitle"));
		});
	}

	[Fact]
	public void TooFewCoinsOpenTheStoreInsteadOfBuying () {
		Launch.Fresh (() => {
			// One step right from the first track reaches Snow, which costs more than the 0 coins
			// of a fresh launch, so Select opens the store and changes nothing.
			Launch.Run ("wait 6", Main + "ButtonEventPlay", "wait 1", Select + "ButtonEventRightSelection", "wait 0.5", Select + "ButtonEventSelect");
			Assert.True (Launch.Shown ("MenuManager/StoreMenu"));
			Assert.False (Launch.Data.UnlockedEnvironments [1]);
			Assert.Equal (0, Launch.Data.UserTotalCoins);
		});
	}

	[Fact]
	public void CarSelectionWrapsWithShadowsAndSelectsAnUnlockedCar () {
		Launch.Fresh (() => {
			Launch.Run ("wait 6", Main + "ButtonEventPlay", "wait 1", Select + "ButtonEventSelect", "wait 0.5");
			// Select while the next car slides in buys nothing that is not shown yet.
			Launch.Data.UserTotalCoins = 5000;
			// Left from the first car wraps to the last of 44, index 43; Select pressed while it
			// slides in buys nothing, even though the 5000 coins match its price.
			Launch.Run (Select + "ButtonEventLeftSelection", Select + "ButtonEventSelect", "wait 1.1");
			Assert.False (Launch.Data.UnlockedCars [43]);
			Assert.Equal ("Car 44", Text ("MenuManager/SelectionMenu/BottomPanel/SelectionTitle"));
			Assert.Equal ("Buy 5000", Text ("MenuManager/SelectionMenu/BottomPanel/SelectButton"));
			Assert.Equal ("car43", Launch.Get<Image> ("MenuManager/SelectionMenu/Car").sprite.name);
			Assert.Equal ("shadow7", Launch.Get<Image> ("MenuManager/SelectionMenu/CarShadow").sprite.name);
			Launch.Run (Select + "ButtonEventRightSelection", "wait 1.1", Select + "ButtonEventRightSelection", "wait 1.1");
			Assert.Equal ("Car 2", Text ("MenuManager/SelectionMenu/BottomPanel/SelectionTitle"));
			// Unlocking index 1 by hand and then leaving and re-entering the car menu turns the
			// button from a price into Select.
			Launch.Data.UnlockedCars [1] = true;
			Launch.Run (Select + "ButtonEventBack", "wait 0.5", Select + "ButtonEventSelect", "wait 0.5");
			Assert.Equal ("Select", Text ("MenuManager/SelectionMenu/BottomPanel/SelectButton"));
			Launch.Run (Select + "ButtonEventSelect");
			Assert.Contains ("\"SelectedCar\":1", Launch.SavedFile);
			Assert.False (Launch.Shown ("MenuManager/SelectionMenu"));
			Assert.True (Launch.Shown ("MenuManager/LoadingMenu"));
		});
	}

	[Fact]
	public void Car33WearsTheSameShadowInPlayAsOnTheSelectionScreen () {
		Launch.Fresh (() => {
			Launch.Run ("wait 6");
			// Car index 33 is unlocked and selected by hand, so its shadow can be compared on the
			// selection screen and in play.
			Launch.Data.UnlockedCars [33] = true;
			Launch.Data.SelectedCar = 33;
			Launch.Run (Main + "ButtonEventPlay", "wait 1", Select + "ButtonEventSelect", "wait 0.5");
			Assert.Equal ("shadow8", Launch.Get<Image> ("MenuManager/SelectionMenu/CarShadow").sprite.name);
			Launch.Run (Select + "ButtonEventSelect", "wait 0.2");
			Assert.Equal ("car33", Launch.Get<SpriteRenderer> ("Car/Body").sprite.name);
			Assert.Equal ("shadow8", Launch.Get<SpriteRenderer> ("Car/Shadow").sprite.name);
		});
	}

	[Fact]
	public void LoadingScreenSpinsUntilTheGameInitializes () {
		Launch.Fresh (() => {
			// 0.1 s after the second Select, the play scene is already loaded but the loading menu
			// still shows with its sprite turned; 0.6 s later the HUD replaces it.
			Launch.Run ("wait 6", Main + "ButtonEventPlay", "wait 1", Select + "ButtonEventSelect", "wait 0.5", Select + "ButtonEventSelect", "wait 0.1");
			Assert.Equal ("PlayScene", Host.Scene);
			Assert.True (Launch.Shown ("MenuManager/LoadingMenu"));
			Assert.NotEqual (0, Launch.Find ("MenuManager/LoadingMenu/LoadingSprite").transform.localRotation.eulerAngles.z);
			Launch.Run ("wait 0.6");
			Assert.False (Launch.Shown ("MenuManager/LoadingMenu"));
			Assert.True (Launch.Shown ("MenuManager/HUDMenu"));
			Assert.False (Launch.Shown ("MenuManager/Background"));
		});
	}
}
