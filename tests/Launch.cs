using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Runs each test as a launch of the example: the test's body runs in a fresh load of the game,
/// the stand-ins and the example, so that no static state carries over from another launch. The
/// game's server stand-in listens at ServerPort; NullPort answers every request with "null".
/// </summary>
public static class Launch {

	public const int ServerPort = 5181, NullPort = 5182, NoServerPort = 5183;
	static readonly string folder = Path.GetDirectoryName (typeof (Launch).Assembly.Location);
	static bool serving;
	static StringWriter output;

	public static string NewDataFolder () {
		return Directory.CreateTempSubdirectory ("game-test").FullName;
	}

	// The test must not capture variables: it runs as its own copy in the fresh load.
	public static void Fresh (Action test, string dataFolder = null) {
		Serve ();
		string data = dataFolder ?? NewDataFolder ();
		Environment.SetEnvironmentVariable ("UNITY_DATA_PATH", data);
		Environment.SetEnvironmentVariable ("WWW_ORIGIN", "http://127.0.0.1:" + ServerPort);
		MethodBase body = new FreshLoad ().LoadFromAssemblyPath (typeof (Launch).Assembly.Location).ManifestModule.ResolveMethod (test.Method.MetadataToken);
		TextWriter console = Console.Out;
		try {
			body.Invoke (body.IsStatic ? null : Activator.CreateInstance (body.DeclaringType, true), null);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
		} finally {
			Console.SetOut (console);
			if (dataFolder == null)
				Directory.Delete (data, true);
		}
	}

	class FreshLoad : AssemblyLoadContext {
		protected override Assembly Load (AssemblyName name) {
			return new[] { "UnityEngine", "Game", "Example", "Tests" }.Contains (name.Name) ? LoadFromAssemblyPath (Path.Combine (folder, name.Name + ".dll")) : null;
		}
	}

	static void Serve () {
		if (serving)
			return;
		serving = true;
		new Thread (() => GameServer.Main (new[] { ServerPort.ToString () })) { IsBackground = true }.Start ();
		HttpListener nulls = new HttpListener ();
		nulls.Prefixes.Add ("http://127.0.0.1:" + NullPort + "/");
		nulls.Start ();
		new Thread (() => {
			while (true) {
				HttpListenerContext context = nulls.GetContext ();
				byte[] reply = Encoding.UTF8.GetBytes ("{\"user\":null}");
				context.Response.OutputStream.Write (reply, 0, reply.Length);
				context.Response.Close ();
			}
		}) { IsBackground = true }.Start ();
		SpinWait.SpinUntil (() => {
			try {
				new TcpClient ("127.0.0.1", ServerPort).Dispose ();
				return true;
			} catch (SocketException) {
				return false;
			}
		}, 10000);
	}

	// Inside a launch: starts the example on the first call, then runs the commands; returns what
	// they printed.
	public static string Run (params string[] commands) {
		int from = output == null ? 0 : output.GetStringBuilder ().Length;
		if (output == null) {
			Console.SetOut (output = new StringWriter ());
			Program.Start ();
		}
		foreach (string command in commands)
			Program.Command (command);
		return output.ToString ().Substring (from);
	}

	public static string Printed {
		get { return output.ToString (); }
	}

	// Runs frames until the condition holds, for at most the given seconds of game time.
	public static void Until (Func<bool> condition, float seconds = 30) {
		Run ();
		for (int frames = 0; !condition (); frames++) {
			Assert.True (frames < seconds * 60, "timed out");
			Host.Frame ();
		}
	}

	public static GameObject Find (string path) {
		string[] names = path.Split ('/');
		Transform found = Host.Roots.Where (root => root.name == names [0]).Select (root => root.transform).LastOrDefault ();
		for (int i = 1; found != null && i < names.Length; i++)
			found = found.FindChild (names [i]);
		return found != null ? found.gameObject : null;
	}

	public static T Get<T> (string path) where T : class {
		return Find (path).GetComponent<T> ();
	}

	public static bool Shown (string path) {
		GameObject found = Find (path);
		return found != null && found.activeInHierarchy;
	}

	public static GameManager.GameState State {
		get { return UnityEngine.Object.FindObjectOfType<GameManager> ().CurrentGameState; }
	}

	public static CentralVariables Data {
		get { return CentralVariables.Instance; }
	}

	public static string SavedFile {
		get { return File.ReadAllText (Path.Combine (Application.persistentDataPath, "CentralVariables.json")); }
	}

	// From the main menu: Play, the selected track and car, the loading screen, the countdown.
	public static void Play () {
		Until (() => Host.Scene == "MenuScene");
		Run ("wait 0.5", "click MenuManager/MainMenu ButtonEventPlay", "wait 1", "click MenuManager/SelectionMenu ButtonEventSelect", "wait 0.5", "click MenuManager/SelectionMenu ButtonEventSelect");
		Until (() => Host.Scene == "PlayScene" && State == GameManager.GameState.Play);
	}

	// Steers by taps, as a player would, so that the car heads for target x (by default between
	// the two left lanes, where no traffic passes), until the condition holds or time runs out.
	public static void Drive (float seconds, Func<float> target = null, Func<bool> done = null) {
		Transform car = Find ("Car").transform;
		float before = car.GetComponent<Rigidbody> ().velocity.x;
		Host.Frame ();
		bool right = car.GetComponent<Rigidbody> ().velocity.x >= before;
		for (int frames = 0; frames < seconds * 60 && !(done != null && done ()); frames++) {
			float v = car.GetComponent<Rigidbody> ().velocity.x;
			float miss = car.position.x - (target != null ? target () : -0.8f) + v * Math.Abs (v) / 6;
			if (State == GameManager.GameState.Play && (right ? miss > 0 : miss < 0)) {
				right = !right;
				Host.Tap (540, 500);
			} else {
				Host.Frame ();
			}
		}
	}

	// No more taps: the car drifts into the right wall; then the game-over menu opens.
	public static void Crash () {
		Until (() => State == GameManager.GameState.Over);
		Run ("wait 0.7");
	}
}
