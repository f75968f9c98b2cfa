/*
 * Tests for the game config fetched at startup and for the daily reward it enables. Each test
 * waits 6 s for the menu scene, then checks Launch.Data, PlayerPrefs, the saved JSON file and the
 * reward panel. A null reply and an unreachable server must both leave every value as on a fresh
 * install.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests {

	[Fact]
	public void ConfigFromTheServerIsStoredAndOpensTheDailyReward () {
		Launch.Fresh (() => {
			string menu = Launch.Run ("wait 6");
			Assert.Contains ("[server] new user " + Launch.Data.userID, menu);
			Assert.True (Launch.Data.isDailyRewardActive);
			Assert.Equal (50, Launch.Data.freeVideoCoins);
			// The -1 default means a 0 here can only come from a stored value.
			Assert.Equal (0, PlayerPrefs.GetInt (CoreData.defaultAdNetwork, -1));
			Assert.Contains ("\"freeVideoCoins\":50", Launch.SavedFile);
			Assert.True (Launch.Shown ("MenuManager/MainMenu/DailyRewardPanel"));
			Assert.Contains ("[audio] play once dailyRewardShow", menu);
		});
	}

	[Fact]
	public void NullReplyOrNoServerChangesNothing () {
		Launch.Fresh (() => {
			// WWW_ORIGIN is set inside each Fresh body so the config request goes to that local
			// port.
			Environment.SetEnvironmentVariable ("WWW_ORIGIN", "http://127.0.0.1:" + Launch.NullPort);
			Assert.Contains ("GameConfigRequest Data: {\"user\":null}", Launch.Run ("wait 6"));
			Unchanged ();
		});
		Launch.Fresh (() => {
			Environment.SetEnvironmentVariable ("WWW_ORIGIN", "http://127.0.0.1:" + Launch.NoServerPort);
			Assert.Contains ("GameConfig Not Fetched", Launch.Run ("wait 6"));
			Unchanged ();
		});
	}

	/// <summary>
	/// A fresh install has user ID 0, no daily reward, no saved CentralVariables.json and no reward
	/// panel.
	/// </summary>
	static void Unchanged () {
		Assert.Equal (0, Launch.Data.userID);
		Assert.False (Launch.Data.isDailyRewardActive);
		Assert.False (File.Exists (Path.Combine (Application.persistentDataPath, "CentralVariables.json")));
		Assert.False (Launch.Shown ("MenuManager/MainMenu/DailyRewardPanel"));
	}

	[Fact]
	public void GiftBoxGivesCoinsOnceAndTellsTheServer () {
		// Both launches share one data folder, so the second sees what the first saved.
		string dataFolder = Launch.NewDataFolder ();
		Launch.Fresh (() => {
			Launch.Run ("wait 6");
			string box = "MenuManager/MainMenu/DailyRewardPanel/GiftBox", shine = Launch.Get<Image> ("MenuManager/MainMenu/DailyRewardPanel/LightShine").sprite.name;
			Vector3 rest = Launch.Find (box).transform.localPosition;
			Launch.Run ("wait 0.15");
			Assert.NotEqual (rest, Launch.Find (box).transform.localPosition);
			Assert.NotEqual (shine, Launch.Get<Image> ("MenuManager/MainMenu/DailyRewardPanel/LightShine").sprite.name);
			// Two taps on the box must open it once, granting 25 to 100 coins, telling the server
			// and saving the total.
			string taps = Launch.Run ("click " + box + " GetReward", "click " + box + " GetReward");
			int coins = Launch.Data.UserTotalCoins;
			Assert.InRange (coins, 25, 100);
			Assert.Single (taps.Split ('\n'), line => line.Contains ("dailyRewardOpen"));
			Assert.Contains ("[server] user " + Launch.Data.userID + " daily bonus taken", taps);
			Assert.Contains ("\"UserTotalCoins\":" + coins, Launch.SavedFile);
			Launch.Run ("wait 0.6");
			Assert.Equal ("giftBoxOpen5", Launch.Get<Image> (box).sprite.name);
			Assert.Equal (coins.ToString (), Launch.Get<Text> ("MenuManager/MainMenu/DailyRewardPanel/CoinsText").text);
			Assert.True (Launch.Shown ("MenuManager/MainMenu/DailyRewardPanel/CoinsImage"));
			Launch.Run ("wait 1");
			Assert.False (Launch.Shown ("MenuManager/MainMenu/DailyRewardPanel"));
		}, dataFolder);
		// With the bonus taken and saved, the next launch does not show the reward panel.
		Launch.Fresh (() => {
			Launch.Run ("wait 6");
			Assert.False (Launch.Shown ("MenuManager/MainMenu/DailyRewardPanel"));
		}, dataFolder);
	}
}
