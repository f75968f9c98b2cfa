// Stand-in for Unity's engine: Application, scenes loading, WWW, PlayerPrefs, Debug and the
// devices. PlayerPrefs and persistentDataPath share one data folder: the setting UNITY_DATA_PATH,
// else a default. WWW_ORIGIN, when set, replaces the scheme, host and port of every request.
// Devices only print what they are asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine {

	public static class Application {
		public static int targetFrameRate;

		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable ("UNITY_DATA_PATH");
				if (string.IsNullOrEmpty (path))
					path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "unity-data");
				Directory.CreateDirectory (path);
				return path;
			}
		}

		public static AsyncOperation LoadLevelAsync (string name) {
			return Host.LoadLater (name);
		}

		public static void OpenURL (string url) {
			Console.WriteLine ("[url] " + url);
		}
	}

	// Done on a later frame, once allowSceneActivation is true.
	public class AsyncOperation {
		public bool allowSceneActivation = true;
		internal string scene;
		internal int frame;

		public bool isDone { get; internal set; }
	}

	public class WaitForSeconds {
		internal readonly float until;

		public WaitForSeconds (float seconds) {
			until = Time.time + seconds;
		}
	}

	// A real HTTP request, complete when the constructor returns; a body makes it a POST.
	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (3) };
		public readonly string text = "";
		public readonly string error;

		public WWW (string url) : this (url, null, null) {
		}

		public WWW (string url, byte[] postData, Dictionary<string, string> headers) {
			string origin = Environment.GetEnvironmentVariable ("WWW_ORIGIN");
			if (!string.IsNullOrEmpty (origin))
				url = origin.TrimEnd ('/') + new Uri (url).PathAndQuery;
			HttpRequestMessage request = new HttpRequestMessage (postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) {
				request.Content = new ByteArrayContent (postData);
				foreach (KeyValuePair<string, string> header in headers)
					if (!request.Content.Headers.TryAddWithoutValidation (header.Key, header.Value))
						request.Headers.TryAddWithoutValidation (header.Key, header.Value);
			}
			try {
				HttpResponseMessage response = client.Send (request);
				text = new StreamReader (response.Content.ReadAsStream ()).ReadToEnd ();
				if (!response.IsSuccessStatusCode)
					error = (int) response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> values;

		static string file {
			get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, int> Values () {
			if (values == null)
				values = File.Exists (file) ? File.ReadAllLines (file).Select (line => line.Split ('\t')).ToDictionary (p => p [0], p => int.Parse (p [1])) : new Dictionary<string, int> ();
			return values;
		}

		public static int GetInt (string key, int defaultValue = 0) {
			int value;
			return Values ().TryGetValue (key, out value) ? value : defaultValue;
		}

		// Written through at once, so it survives the end of the run.
		public static void SetInt (string key, int value) {
			Values () [key] = value;
			File.WriteAllLines (file, values.Select (p => p.Key + "\t" + p.Value));
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}

		public static void LogWarning (object message) {
			Console.WriteLine ("warning: " + message);
		}

		public static void LogError (object message) {
			Console.WriteLine ("error: " + message);
		}
	}

	public class AndroidJavaObject {
		readonly string className;

		public AndroidJavaObject (string className, params object[] args) {
			this.className = className;
		}

		public void CallStatic (string methodName, params object[] args) {
			Console.WriteLine ("[android] " + className + "." + methodName + "(" + string.Join (", ", args) + ")");
		}

		// The stand-in holds no Java reference, so there is nothing to release.
		public void Dispose () {
		}
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) {
		}
	}

	public class SerializeField : Attribute {
	}
}

namespace UnityEngine.iOS {

	public class LocalNotification {
		public DateTime fireDate;
		public string alertBody;
	}

	public static class NotificationServices {
		public static void ScheduleLocalNotification (LocalNotification notification) {
			Console.WriteLine ("[ios] notification at " + notification.fireDate.ToString ("yyyy-MM-dd HH:mm") + ": " + notification.alertBody);
		}
	}
}
