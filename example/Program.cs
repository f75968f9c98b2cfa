// The start. It does the host's part for the game in src/: registers the four scenes (Scenes.cs),
// loads SplashScene and runs frames, driven by commands read from standard input, one a line:
//   wait S                 run S seconds of frames
//   tap X Y                a touch at screen pixel X, Y (origin bottom left) for one frame
//   click PATH METHOD [N]  what a UI button wired to METHOD does: SendMessage to the active object
//                          at PATH (names from its root, joined by /), with the int N if given
//   toggle PATH            flips the Toggle at PATH, as tapping it does
//   show                   the scene, then each active object with a Text, Image or SpriteRenderer
// Blank lines and lines starting with # are skipped.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	public static void Main () {
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null)
			Command (line);
	}

	public static void Start () {
		Scenes.Register ();
		Host.Load ("SplashScene");
	}

	public static void Command (string line) {
		line = line.Trim ();
		if (line.Length == 0 || line.StartsWith ("#"))
			return;
		Console.WriteLine ("> " + line);
		string[] words = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject target = words.Length > 1 ? Find (words [1]) : null;
		if ((words [0] == "click" || words [0] == "toggle") && target == null) {
			Debug.LogError ("no active object at " + words [1]);
		} else if (words [0] == "wait") {
			for (int frames = (int) Math.Round (Number (words [1]) * 60); frames > 0; frames--)
				Host.Frame ();
		} else if (words [0] == "tap") {
			Host.Tap (Number (words [1]), Number (words [2]));
		} else if (words [0] == "click" && words.Length > 3) {
			target.SendMessage (words [2], int.Parse (words [3]));
		} else if (words [0] == "click") {
			target.SendMessage (words [2]);
		} else if (words [0] == "toggle") {
			Toggle toggle = target.GetComponent<Toggle> ();
			toggle.isOn = !toggle.isOn;
		} else if (words [0] == "show") {
			Console.WriteLine ("scene " + Host.Scene);
			foreach (GameObject root in Host.Roots)
				Show (root, root.name);
		} else {
			Debug.LogError ("unknown command: " + line);
		}
	}

	static float Number (string text) {
		return float.Parse (text, CultureInfo.InvariantCulture);
	}

	static GameObject Find (string path) {
		string[] names = path.Split ('/');
		foreach (GameObject root in Host.Roots) {
			Transform found = root.name == names [0] ? root.transform : null;
			for (int i = 1; found != null && i < names.Length; i++)
				found = found.FindChild (names [i]);
			if (found != null && found.gameObject.activeInHierarchy)
				return found.gameObject;
		}
		return null;
	}

	static void Show (GameObject go, string path) {
		if (!go.activeSelf)
			return;
		Text text = go.GetComponent<Text> ();
		Image image = go.GetComponent<Image> ();
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer> ();
		if (text != null || image != null || sprite != null)
			Console.WriteLine (path
				+ (text != null ? " \"" + text.text + "\"" : "")
				+ (image != null ? " [" + Name (image.sprite) + "]" : "")
				+ (sprite != null ? " [" + Name (sprite.sprite) + "] at (" + Round (sprite.transform.position.x) + ", " + Round (sprite.transform.position.y) + ")" : ""));
		for (int i = 0; i < go.transform.childCount; i++) {
			Transform child = go.transform.GetChild (i);
			Show (child.gameObject, path + "/" + child.name);
		}
	}

	static string Name (Sprite sprite) {
		return sprite != null ? sprite.name : "";
	}

	static string Round (float value) {
		return value.ToString ("0.00", CultureInfo.InvariantCulture);
	}
}
