// Stand-in for Unity's engine: the world that the host program drives. It keeps the scenes that
// the host registers, loads them, and runs frames in Unity's order: Start, physics, Update,
// coroutines and Invoke, LateUpdate, OnGUI, then the end of the frame (Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Host {
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		internal static readonly List<GameObject> roots = new List<GameObject> ();
		static readonly List<Object> destroying = new List<Object> ();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation> ();
		static readonly List<Invocation> invokes = new List<Invocation> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		internal static readonly List<Action> nextFrame = new List<Action> ();
		static bool building;
		internal static int frame;

		public static string Scene { get; private set; }

		public static GameObject[] Roots {
			get { return roots.ToArray (); }
		}

		// The host builds each scene in a function: its objects wake once it returns.
		public static void Register (string scene, Action build) {
			scenes [scene] = build;
		}

		// Loads the first scene at once.
		public static void Load (string scene) {
			Build (scene);
		}

		// A prefab: a template outside every scene that never runs.
		public static void Asset (GameObject prefab) {
			prefab.asset = true;
			roots.Remove (prefab);
		}

		// A touch at screen pixel x, y (origin bottom left) for one frame.
		public static void Tap (float x, float y) {
			Input.touch = new Vector3 (x, y, 0);
			Frame ();
			Input.touch = null;
		}

		public static void Frame () {
			foreach (Action action in Take (nextFrame))
				action ();
			foreach (MonoBehaviour b in Behaviours ())
				if (!b.started && Live (b)) {
					b.started = true;
					Call (b, "Start");
				}
			Physics.Step ();
			Each ("Update");
			foreach (MonoBehaviour b in Behaviours ())
				foreach (Coroutine c in b.coroutines.ToArray ())
					if (Live (b) && Ready (c))
						Step (c);
			foreach (Invocation i in invokes.Where (i => i.time <= Time.time + 0.0001f).OrderBy (i => i.time).ToList ()) {
				invokes.Remove (i);
				if (i.target)
					Call (i.target, i.method);
			}
			Each ("LateUpdate");
			// OnGUI runs once a frame here. Unity calls it once for each GUI event, so at least
			// twice a frame (layout and repaint).
			Each ("OnGUI");
			foreach (Object o in Take (destroying))
				Remove (o);
			AsyncOperation load = loads.FirstOrDefault ();
			if (load != null && load.allowSceneActivation && load.frame < frame) {
				loads.Remove (load);
				foreach (GameObject root in roots.ToArray ())
					if (!root.kept)
						Remove (root);
				Build (load.scene);
				load.isDone = true;
			}
			frame++;
		}

		static void Build (string scene) {
			List<GameObject> before = roots.ToList ();
			building = true;
			Scene = scene;
			scenes [scene] ();
			building = false;
			foreach (GameObject root in roots.Except (before).ToList ())
				Activate (root);
		}

		static List<T> Take<T> (List<T> list) {
			List<T> taken = list.ToList ();
			list.Clear ();
			return taken;
		}

		// Active objects, roots first, each followed by its children.
		internal static IEnumerable<GameObject> Objects () {
			return roots.ToArray ().SelectMany (Tree);
		}

		static IEnumerable<GameObject> Tree (GameObject go) {
			if (!go.active || go.destroyed)
				return Enumerable.Empty<GameObject> ();
			return new[] { go }.Concat (go.transform.children.ToArray ().SelectMany (t => Tree (t.gameObject)));
		}

		internal static IEnumerable<Component> Components () {
			return Objects ().SelectMany (go => go.components.ToArray ()).Where (c => !c.destroyed);
		}

		static List<MonoBehaviour> Behaviours () {
			return Components ().OfType<MonoBehaviour> ().ToList ();
		}

		static bool Live (MonoBehaviour b) {
			return !b.destroyed && b.gameObject.activeInHierarchy;
		}

		static void Each (string method) {
			foreach (MonoBehaviour b in Behaviours ())
				if (b.started && Live (b))
					Call (b, method);
		}

		// Awake once, when first active, then OnEnable; children follow their parent.
		static void Activate (GameObject go) {
			if (!go.activeInHierarchy)
				return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour> ().ToList ()) {
				if (!Live (b))
					return;
				if (!b.awoken) {
					b.awoken = true;
					Call (b, "Awake");
				}
				if (!b.enabledNow && Live (b)) {
					b.enabledNow = true;
					Call (b, "OnEnable");
				}
			}
			foreach (Transform child in go.transform.children.ToList ())
				if (child.gameObject.active)
					Activate (child.gameObject);
		}

		// OnDisable, and the object's coroutines stop.
		static void Deactivate (GameObject go) {
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour> ().ToList ())
				if (b.enabledNow) {
					b.enabledNow = false;
					b.coroutines.Clear ();
					Call (b, "OnDisable");
				}
			foreach (Transform child in go.transform.children.ToList ())
				if (child.gameObject.active)
					Deactivate (child.gameObject);
		}

		internal static void ActiveChanged (GameObject go, bool was) {
			if (building)
				return;
			if (!was && go.activeInHierarchy)
				Activate (go);
			else if (was && !go.activeInHierarchy)
				Deactivate (go);
		}

		internal static void Added (Component component) {
			if (!building && component is MonoBehaviour && component.gameObject.activeInHierarchy)
				Activate (component.gameObject);
		}

		internal static void Destroy (Object o) {
			if (o)
				destroying.Add (o);
		}

		/// <summary>
		/// Scripts get OnDisable here but never OnDestroy. Unity sends OnDestroy to each destroyed
		/// script that had woken.
		/// </summary>
		static void Remove (Object o) {
			if (!o)
				return;
			GameObject go = o as GameObject;
			if ((object) go == null) {
				Component component = (Component) o;
				MonoBehaviour b = component as MonoBehaviour;
				if ((object) b != null && b.enabledNow) {
					b.enabledNow = false;
					Call (b, "OnDisable");
				}
				component.destroyed = true;
				component.gameObject.components.Remove (component);
				return;
			}
			if (go.activeInHierarchy)
				Deactivate (go);
			Reparent (go.transform, null);
			roots.Remove (go);
			Kill (go);
		}

		static void Kill (GameObject go) {
			go.destroyed = true;
			foreach (Component c in go.components) {
				c.destroyed = true;
				if (c is MonoBehaviour)
					((MonoBehaviour) c).coroutines.Clear ();
			}
			foreach (Transform child in go.transform.children)
				Kill (child.gameObject);
		}

		internal static void Reparent (Transform t, Transform parent) {
			if ((object) t.parentTransform != null)
				t.parentTransform.children.Remove (t);
			else
				roots.Remove (t.gameObject);
			t.parentTransform = parent;
			if ((object) parent != null)
				parent.children.Add (t);
			else
				roots.Add (t.gameObject);
		}

		// The copy is named "X(Clone)" and keeps the components' fields.
		internal static GameObject Instantiate (GameObject original) {
			GameObject copy = Copy (original, original.name + "(Clone)");
			if (!building)
				Activate (copy);
			return copy;
		}

		static GameObject Copy (GameObject original, string name) {
			GameObject copy = new GameObject (name, original.transform is RectTransform ? new[] { typeof (RectTransform) } : new Type[0]);
			copy.tag = original.tag;
			copy.active = original.active;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components.Where (c => !(c is Transform))) {
				// MemberwiseClone copies every field, serialized or not. Reference fields such as
				// lists stay shared with the original, and references into the original's
				// hierarchy still point there. Unity gives the clone its own serialized copies and
				// remaps references inside the cloned hierarchy.
				Component component = (Component) c.Copy ();
				MonoBehaviour b = component as MonoBehaviour;
				if ((object) b != null) {
					b.awoken = b.started = b.enabledNow = false;
					b.coroutines = new List<Coroutine> ();
				}
				copy.Attach (component);
			}
			foreach (Transform child in original.transform.children)
				Reparent (Copy (child.gameObject, child.name).transform, copy.transform);
			return copy;
		}

		internal static AsyncOperation LoadLater (string scene) {
			AsyncOperation load = new AsyncOperation ();
			load.scene = scene;
			load.frame = frame;
			loads.Add (load);
			return load;
		}

		internal static void Invoke (MonoBehaviour target, string method, float time) {
			invokes.Add (new Invocation { target = target, method = method, time = Time.time + time });
		}

		internal static void CancelInvoke (MonoBehaviour target) {
			invokes.RemoveAll (i => (object) i.target == target);
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
			owner.coroutines.Add (c);
			Step (c);
			return c;
		}

		static bool Ready (Coroutine c) {
			if (c.stopped || c.frame == frame)
				return c.stopped;
			if (c.wait is WaitForSeconds)
				return Time.time + 0.0001f >= ((WaitForSeconds) c.wait).until;
			if (c.wait is AsyncOperation)
				return ((AsyncOperation) c.wait).isDone;
			// Any other yielded value, such as a nested Coroutine, resumes on the next frame here.
			// Unity waits for a yielded Coroutine to finish and resumes WaitForEndOfFrame within
			// the same frame.
			return true;
		}

		// Runs the coroutine to its next yield; one that ends, throws or was stopped is dropped.
		static void Step (Coroutine c) {
			try {
				if (!c.stopped && c.routine.MoveNext ()) {
					c.wait = c.routine.Current;
					c.frame = frame;
					return;
				}
			} catch (Exception e) {
				Report (e);
			}
			c.owner.coroutines.Remove (c);
		}

		internal static MethodInfo Method (Type type, string name, int parameters) {
			string key = type.FullName + "." + name + "/" + parameters;
			MethodInfo found;
			if (!methods.TryGetValue (key, out found)) {
				for (Type t = type; found == null && t != null; t = t.BaseType)
					found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == parameters);
				methods [key] = found;
			}
			return found;
		}

		// Calls the method if the script has it; an exception is printed and the frame goes on.
		internal static bool Call (object target, string method, params object[] args) {
			MethodInfo m = Method (target.GetType (), method, args.Length);
			if (m == null || (args.Length == 1 && !m.GetParameters () [0].ParameterType.IsInstanceOfType (args [0])))
				return false;
			try {
				m.Invoke (target, args);
			} catch (TargetInvocationException e) {
				Report (e.InnerException);
			}
			return true;
		}

		internal static void Report (Exception e) {
			// Only the first stack-trace line is printed; Unity logs the whole trace.
			Debug.LogError (e.GetType ().Name + ": " + e.Message + " " + e.StackTrace.Split ('\n') [0].Trim ());
		}

		// SendMessage: every MonoBehaviour on the object that has the method, public or not.
		internal static void Send (GameObject go, string method, object value, bool withValue) {
			bool received = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour> ().ToList ())
				received |= (withValue && Call (b, method, value)) || Call (b, method);
			if (!received)
				Debug.LogError ("SendMessage " + method + " has no receiver!");
		}

		// Physics messages reach every live script on the object.
		internal static void Tell (GameObject go, string method, object value) {
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour> ().ToList ())
				if (Live (b))
					Call (b, method, value);
		}

		class Invocation {
			public MonoBehaviour target;
			public string method;
			public float time;
		}
	}
}
