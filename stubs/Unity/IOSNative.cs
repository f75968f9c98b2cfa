// Stand-in for the iOS Native plug-in: iCloud keeps and prints what it is given; the native pop-up
// prints its title and message.
using System;
using System.Collections.Generic;

public class ISN_Singleton<T> where T : new () {
	static T instance;

	public static T Instance {
		get {
			if (instance == null)
				instance = new T ();
			return instance;
		}
	}
}

public class iCloudManager : ISN_Singleton<iCloudManager> {
	readonly Dictionary<string, string> values = new Dictionary<string, string> ();

	public void setString (string key, string value) {
		values [key] = value;
		Console.WriteLine ("[icloud] " + key + " = " + value);
	}
}

public class iCloudData {
	public string stringValue;
}

public static class IOSNativePopUpManager {
	public static void showMessage (string title, string message) {
		Console.WriteLine ("[ios] pop-up " + title + ": " + message);
	}
}
