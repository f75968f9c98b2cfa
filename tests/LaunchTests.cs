/*
 * Each test starts the example in a fresh load through Launch.Fresh and checks a launch from the
 * outside: the splash-to-menu sequence, the first-launch defaults and a save round trip, what one
 * launch hands to the next through a shared data folder, and the printed notifications. Bodies
 * advance game time with wait commands, then read back the printed log, the scene name, the shown
 * objects and CentralVariables.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests {

	[Fact]
	public void LaunchGoesFromTheSplashToTheMainMenuWithItsMusic () {
		Launch.Fresh (() => {
			// At 3.9 s of game time the splash still shows, its logo no longer logo0 and its fade
			// panel not yet opaque.
			string splash = Launch.Run ("wait 3.9");
			Assert.Equal ("SplashScene", Host.Scene);
			Assert.Contains ("[audio] play splashScreen looping at volume 1", splash);
			Assert.NotEqual ("logo0", Launch.Get<Image> ("SplashCanvas/SplashScreen/Logo").sprite.name);
			Assert.True (Launch.Get<Image> ("SplashCanvas/FadePanel").color.a < 1);
			// 1.2 s more, 5.1 s in all, reaches StartScene; 0.6 s after that, 5.7 s, gives the
			// menu scene and its music.
			Launch.Run ("wait 1.2");
			Assert.Equal ("StartScene", Host.Scene);
			string menu = Launch.Run ("wait 0.6");
			Assert.Equal ("MenuScene", Host.Scene);
			Assert.True (Launch.Shown ("MenuManager/MainMenu") && Launch.Shown ("MenuManager/Background"));
			Assert.Contains ("[audio] play mainMenu looping at volume 1", menu);
		});
	}

	[Fact]
	public void FirstLaunchHasTheDefaultsAndASaveReadsThemBack () {
		Launch.Fresh (() => {
			// Set before the first Run starts the program, this replaces the server address that
			// Fresh set with a port where nothing listens.
			Environment.SetEnvironmentVariable ("WWW_ORIGIN", "http://127.0.0.1:" + Launch.NoServerPort);
			Launch.Run ("wait 6");
			CentralVariables data = Launch.Data;
			Assert.Equal (new[] { 0 }, Enumerable.Range (0, 44).Where (car => data.UnlockedCars [car]));
			Assert.Equal (new[] { true, false, false }, data.UnlockedEnvironments);
			Assert.True (data.SelectedCar == 0 && data.SelectedEnvironment == 0 && data.UserTotalCoins == 0 && data.IsSoundOn);
			data.UnlockedCars [7] = true;
			data.UserHighestScore = 12;
			data.SaveToFile ();
			CentralVariables loaded = new CentralVariables ();
			loaded.LoadFromFile ();
			Assert.Equal (data.UnlockedCars, loaded.UnlockedCars);
			Assert.Equal (12, loaded.UserHighestScore);
		});
	}

	[Fact]
	public void SecondLaunchShowsWhatTheFirstSaved () {
		// A body may not capture variables, so the folder goes to Fresh as an argument; Fresh
		// keeps a folder it was given, so the second launch reads what the first saved.
		string dataFolder = Launch.NewDataFolder ();
		Launch.Fresh (() => {
			Launch.Run ("wait 6", "click MenuManager/MainMenu ButtonEventFreeCoins", "click MenuManager/MainMenu ButtonEventRateUs",
				"click MenuManager/MainMenu ButtonEventSettings", "wait 0.5",
				"toggle MenuManager/SettingsMenu/SettingsPanel/SoundToggle", "click MenuManager/SettingsMenu ButtonEventSound");
			// Static state starts anew in each load, so the first launch's userID reaches the
			// second through a file in the shared folder.
			File.WriteAllText (Path.Combine (Application.persistentDataPath, "user"), Launch.Data.userID.ToString ());
		}, dataFolder);
		Launch.Fresh (() => {
			Launch.Run ("wait 6", "click MenuManager/MainMenu ButtonEventStore", "wait 0.5");
			// 50 is the free-coins reward claimed in the first launch.
			Assert.Equal ("50", Launch.Get<Text> ("MenuManager/StoreMenu/StorePanel/TotalCoins").text);
			Assert.False (Launch.Data.IsSoundOn);
			Assert.Equal (1, Launch.Data.DidUserOpenRateUsMenu);
			Assert.Equal (File.ReadAllText (Path.Combine (Application.persistentDataPath, "user")), Launch.Data.userID.ToString ());
		}, dataFolder);
	}

	[Fact]
	public void NewCarsNoticeGoesForGood () {
		string dataFolder = Launch.NewDataFolder ();
		Launch.Fresh (() => {
			Launch.Run ("wait 6");
			Assert.True (Launch.Shown ("MenuManager/NewCarsPanel"));
			Launch.Run ("click MenuManager/NewCarsPanel/Button ButtonClick");
			Assert.False (Launch.Shown ("MenuManager/NewCarsPanel"));
		}, dataFolder);
		Launch.Fresh (() => {
			Launch.Run ("wait 6");
			Assert.False (Launch.Shown ("MenuManager/NewCarsPanel"));
		}, dataFolder);
	}

	[Fact]
	public void NotificationsAreScheduled () {
		Launch.Fresh (() => {
			Assert.Contains ("[android] com.zeljkosassets.notifications.Notifier.sendNotification(Mad Car Drive, Mad Car Drive, ", Launch.Run ("wait 6"));
			Assert.Contains ("[ios] notification at " + DateTime.Now.AddDays (1).ToString ("yyyy-MM-dd"), Launch.Run ("click NotificationManager SendNotification"));
			// A tap at 100,1850 sends the test notification; one at 100,1700 prints nothing with
			// its name.
			Assert.Contains ("sendNotification(Test Name, Test Title, Test Label, 5)", Launch.Run ("tap 100 1850"));
			Assert.DoesNotContain ("Test Name", Launch.Run ("tap 100 1700"));
		});
	}
}
