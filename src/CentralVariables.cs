using UnityEngine;
using System.IO;
using LitJson;

/// <summary>
/// The player's data, read and written by every screen. SaveToFile writes the saved values to one
/// JSON file in Application.persistentDataPath; the values that have a PlayerPrefs key live in
/// PlayerPrefs under it, so that readers of the key and of this class meet the same value.
/// </summary>
public class CentralVariables {

	public static CentralVariables Instance = new CentralVariables ();

	// The current run, zeroed by GameManager on each initialize.
	public int userCurrentScore;
	public int userCurrentCoins;
	public int giftsColletced;

	// Saved to the file. Only car 0 and track 0 are unlocked at first.
	public int UserTotalCoins;
	public int UserHighestScore;
	public int GameOverCounter;
	public int SelectedCar;
	public int SelectedEnvironment;
	public bool[] UnlockedCars = FirstUnlocked (CentralConstants.CARS_NAMES.Length);
	public bool[] UnlockedEnvironments = FirstUnlocked (CentralConstants.ENVIRONMENT_NAMES.Length);
	public int freeVideoCoins;
	public bool isDailyRewardActive;
	public bool showICloudSetupPopup;

	public int userID {
		get { return PlayerPrefs.GetInt (CoreData.userID, 0); }
		set { PlayerPrefs.SetInt (CoreData.userID, value); }
	}

	// 1 once the player bought the removal of ads.
	public int RemoveAds {
		get { return PlayerPrefs.GetInt (SharedPreferences.removeAds, 0); }
		set { PlayerPrefs.SetInt (SharedPreferences.removeAds, value); }
	}

	// RemoveAds seen as a bool.
	public bool AdsRemoved {
		get { return RemoveAds == 1; }
		set { RemoveAds = value ? 1 : 0; }
	}

	public int DidUserOpenRateUsMenu {
		get { return PlayerPrefs.GetInt (SharedPreferences.rateUs, 0); }
		set { PlayerPrefs.SetInt (SharedPreferences.rateUs, value); }
	}

	public int DidUserOpenFacebookShareMenu {
		get { return PlayerPrefs.GetInt (SharedPreferences.sharedOnFb, 0); }
		set { PlayerPrefs.SetInt (SharedPreferences.sharedOnFb, value); }
	}

	public bool IsSoundOn {
		get { return PlayerPrefs.GetInt (SharedPreferences.soundsActive, 1) == 1; }
		set { PlayerPrefs.SetInt (SharedPreferences.soundsActive, value ? 1 : 0); }
	}

	static bool[] FirstUnlocked (int count) {
		bool[] unlocked = new bool[count];
		unlocked [0] = true;
		return unlocked;
	}

	string filePath {
		get { return Path.Combine (Application.persistentDataPath, "CentralVariables.json"); }
	}

	public void SaveToFile () {
		JsonData data = new JsonData ();
		data ["UserTotalCoins"] = UserTotalCoins;
		data ["UserHighestScore"] = UserHighestScore;
		data ["GameOverCounter"] = GameOverCounter;
		data ["SelectedCar"] = SelectedCar;
		data ["SelectedEnvironment"] = SelectedEnvironment;
		data ["UnlockedCars"] = JsonMapper.ToObject (JsonMapper.ToJson (UnlockedCars));
		data ["UnlockedEnvironments"] = JsonMapper.ToObject (JsonMapper.ToJson (UnlockedEnvironments));
		data ["freeVideoCoins"] = freeVideoCoins;
		data ["isDailyRewardActive"] = isDailyRewardActive;
		data ["showICloudSetupPopup"] = showICloudSetupPopup;

		File.WriteAllText (filePath, data.ToJson ());
	}

	/// <summary>
	/// A missing file leaves the values as they are: the defaults at launch.
	/// </summary>
	public void LoadFromFile () {
		if (!File.Exists (filePath)) {
			return;
		}
		JsonData data = JsonMapper.ToObject (File.ReadAllText (filePath));
		UserTotalCoins = (int) data ["UserTotalCoins"];
		UserHighestScore = (int) data ["UserHighestScore"];
		GameOverCounter = (int) data ["GameOverCounter"];
		SelectedCar = (int) data ["SelectedCar"];
		SelectedEnvironment = (int) data ["SelectedEnvironment"];
		UnlockedCars = JsonMapper.ToObject<bool[]> (data ["UnlockedCars"].ToJson ());
		UnlockedEnvironments = JsonMapper.ToObject<bool[]> (data ["UnlockedEnvironments"].ToJson ());
		freeVideoCoins = (int) data ["freeVideoCoins"];
		isDailyRewardActive = (bool) data ["isDailyRewardActive"];
		showICloudSetupPopup = (bool) data ["showICloudSetupPopup"];
	}
}
