// Stand-in for Unity's engine: Object, GameObject, Component and MonoBehaviour, with the members
// that the game calls. The world that runs them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		static int count;
		internal int id = ++count;
		internal bool destroyed;
		string objectName;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object compares equal to null and is false as a bool.
		public static bool operator == (Object a, Object b) {
			bool aGone = (object) a == null || a.destroyed;
			bool bGone = (object) b == null || b.destroyed;
			return aGone || bGone ? aGone && bGone : (object) a == (object) b;
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool (Object o) {
			return o != null;
		}

		public static void Destroy (Object o) {
			Host.Destroy (o);
		}

		public static Object Instantiate (Object original) {
			// Only a GameObject can be cloned here, and a Component throws on this cast. Unity
			// clones the component's object and returns the copy's component.
			return Host.Instantiate ((GameObject) original);
		}

		public static void DontDestroyOnLoad (Object o) {
			GameObject go = o as GameObject;
			((object) go == null ? ((Component) o).gameObject : go).kept = true;
		}

		public static Object FindObjectOfType (Type type) {
			return FindObjectsOfType (type).FirstOrDefault ();
		}

		public static T FindObjectOfType<T> () where T : Object {
			return (T) FindObjectOfType (typeof (T));
		}

		public static Object[] FindObjectsOfType (Type type) {
			// Only components are searched, so asking for GameObject finds nothing, unlike Unity.
			return Host.Components ().Where (type.IsInstanceOfType).ToArray ();
		}

		internal Object Copy () {
			Object copy = (Object) MemberwiseClone ();
			copy.id = ++count;
			return copy;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		internal bool active = true, kept, asset;

		// The host makes UI objects with typeof (RectTransform).
		public GameObject (string name, params Type[] types) {
			this.name = name;
			// Of the given types, only RectTransform is used, to pick the transform. Unity adds a
			// component of each listed type.
			transform = types.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
			Attach (transform);
			Host.roots.Add (this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && !destroyed && ((object) transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !asset); }
		}

		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			active = value;
			Host.ActiveChanged (this, was);
		}

		public T GetComponent<T> () where T : class {
			return components.FirstOrDefault (c => c is T && !c.destroyed) as T;
		}

		public T AddComponent<T> () where T : Component {
			T component = (T) Activator.CreateInstance (typeof (T));
			Attach (component);
			Host.Added (component);
			return component;
		}

		internal void Attach (Component component) {
			component.gameObject = this;
			components.Add (component);
		}

		public void SendMessage (string methodName) {
			Host.Send (this, methodName, null, false);
		}

		public void SendMessage (string methodName, object value) {
			Host.Send (this, methodName, value, true);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			// An undefined tag gives null here, where Unity throws.
			return Host.Objects ().FirstOrDefault (go => go.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () where T : class {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started, enabledNow;
		internal List<Coroutine> coroutines = new List<Coroutine> ();

		public Coroutine StartCoroutine (IEnumerator routine) {
			return Host.StartCoroutine (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName) {
			return Host.StartCoroutine (this, (IEnumerator) Host.Method (GetType (), methodName, 0).Invoke (this, null), methodName);
		}

		public void StopCoroutine (string methodName) {
			foreach (Coroutine c in coroutines)
				c.stopped |= c.name == methodName;
		}

		public void StopCoroutine (IEnumerator routine) {
			foreach (Coroutine c in coroutines)
				c.stopped |= c.routine == routine;
		}

		public void Invoke (string methodName, float time) {
			Host.Invoke (this, methodName, time);
		}

		public void CancelInvoke () {
			Host.CancelInvoke (this);
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal object wait;
		internal int frame;
		internal bool stopped;
	}
}
