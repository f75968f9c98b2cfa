/// <summary>
/// PlayerPrefs keys of the game's own data.
/// </summary>
public class CoreData {

	public static string userID = "userID";
	public static string defaultAdNetwork = "defaultAdNetwork";
}

/// <summary>
/// The tracks, numbered as SelectedEnvironment and the track arrays are.
/// </summary>
public enum environmentToUse {
	DesertTrack,
	SnowTrack,
	ForestTrack
}

/// <summary>
/// The kinds of score posted to the leaderboard.
/// </summary>
public enum scoreType {
	Distance
}
