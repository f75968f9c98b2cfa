/// <summary>
/// Holds the string key names for the ad removal, ad counter, rating, sharing and sound flags.
/// </summary>
public class SharedPreferences {

	public static string removeAds = "removeAds";
	public static string adsCounter = "adsCounter";
	public static string rateUs = "rateUs";
	public static string sharedOnFb = "sharedOnFb";
	public static string soundsActive = "soundsActive";
}
