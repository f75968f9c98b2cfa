// Stand-in for the iTween plug-in: tweens that run over game time on a component added to their
// object, with the easings that the game names. While a tween of a kind runs on an object, a new one
// of that kind with the same settings is dropped and the running one goes on; one with other
// settings replaces it from where it stands, and a punch or shake keeps the rest that it had.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeInBack, easeOutBack, easeOutCirc }

	/// <summary>
	/// Shakes use a fixed seed, so they come out alike in every run; iTween draws from Unity's
	/// Random.
	/// </summary>
	static readonly System.Random shake = new System.Random (2);

	string kind;
	Hashtable args;
	float time, elapsed;
	EaseType ease;
	Vector3 start, end;

	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash [args [i]] = args [i + 1];
		return hash;
	}

	public static void MoveTo (GameObject target, Hashtable args) {
		Launch (target, "move", args, false);
	}

	// Jumps to the given position, then moves back to where the object was.
	public static void MoveFrom (GameObject target, Hashtable args) {
		Launch (target, "move", args, true);
	}

	public static void ScaleTo (GameObject target, Hashtable args) {
		Launch (target, "scale", args, false);
	}

	public static void ScaleFrom (GameObject target, Hashtable args) {
		Launch (target, "scale", args, true);
	}

	// Sends "onupdate" to "onupdatetarget" with each value, in the type that the method takes.
	public static void ValueTo (GameObject target, Hashtable args) {
		Launch (target, "value " + args ["onupdate"], args, false);
	}

	public static void PunchScale (GameObject target, Vector3 amount, float time) {
		Launch (target, "punch", Hash ("amount", amount, "time", time), false);
	}

	public static void ShakePosition (GameObject target, Vector3 amount, float time) {
		Launch (target, "shake", Hash ("amount", amount, "time", time), false);
	}

	public static void ShakeRotation (GameObject target, Vector3 amount, float time) {
		Launch (target, "turn", Hash ("amount", amount, "time", time), false);
	}

	static void Launch (GameObject target, string kind, Hashtable args, bool backwards) {
		iTween tween = target.components.OfType<iTween> ().FirstOrDefault (t => !t.destroyed && t.kind == kind);
		if (tween != null && tween.args.Count == args.Count && args.Keys.Cast<object> ().All (k => object.Equals (tween.args [k], args [k])))
			return;
		bool rested = tween != null;
		if (!rested)
			tween = target.AddComponent<iTween> ();
		tween.kind = kind;
		tween.args = args;
		tween.elapsed = 0;
		// With no "time" key this gives 0 and the tween ends on its first frame; iTween falls back
		// to its default of one second.
		tween.time = Convert.ToSingle (args ["time"]);
		// iTween's default easing is easeOutExpo; this stub falls back to linear.
		tween.ease = args.ContainsKey ("easetype") ? (EaseType) args ["easetype"] : EaseType.linear;
		if (kind == "move" || kind == "scale") {
			Vector3 given = (Vector3) args [kind == "move" ? "position" : "scale"];
			tween.start = backwards ? given : tween.Current ();
			tween.end = backwards ? tween.Current () : given;
			tween.Apply (tween.start);
		} else if (args.ContainsKey ("from")) {
			tween.Send (Convert.ToSingle (args ["from"]));
		} else {
			if (!rested)
				tween.start = tween.Current ();
			tween.end = (Vector3) args ["amount"];
		}
	}

	bool local {
		get { return args ["islocal"] is bool && (bool) args ["islocal"]; }
	}

	Vector3 Current () {
		if (kind == "move")
			return local ? transform.localPosition : transform.position;
		if (kind == "shake")
			return transform.localPosition;
		if (kind == "turn")
			return transform.localRotation.eulerAngles;
		return transform.localScale;
	}

	void Apply (Vector3 value) {
		if (kind == "move" && !local)
			transform.position = value;
		else if (kind == "move" || kind == "shake")
			transform.localPosition = value;
		else if (kind == "turn")
			transform.localRotation = Quaternion.Euler (value.x, value.y, value.z);
		else
			transform.localScale = value;
	}

	void Update () {
		if (kind == null)
			return;
		// Only the keys read in this class take effect; iTween also honours keys such as delay and
		// oncomplete.
		elapsed += Time.deltaTime;
		float t = time > 0 ? Math.Min (1, elapsed / time) : 1;
		float e = Ease (ease, t);
		if (kind == "move" || kind == "scale") {
			Apply (start + (end - start) * e);
		} else if (kind.StartsWith ("value")) {
			float from = Convert.ToSingle (args ["from"]), to = Convert.ToSingle (args ["to"]);
			Send (from + (to - from) * e);
		} else if (kind == "punch") {
			Apply (start + end * (float) (Math.Sin (t * Math.PI * 4) * (1 - t)));
		} else {
			Apply (start + new Vector3 (end.x * Jitter (), end.y * Jitter (), end.z * Jitter ()) * (1 - t));
		}
		if (t >= 1) {
			if (args.ContainsKey ("amount"))
				Apply (start);
			kind = null;
			Destroy (this);
		}
	}

	static float Jitter () {
		return (float) shake.NextDouble () * 2 - 1;
	}

	void Send (float value) {
		GameObject target = (GameObject) args ["onupdatetarget"];
		string method = (string) args ["onupdate"];
		foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour> ().ToList ()) {
			MethodInfo m = Host.Method (b.GetType (), method, 1);
			if (m != null)
				Host.Call (b, method, Convert.ChangeType (value, m.GetParameters () [0].ParameterType));
		}
	}

	static float Ease (EaseType ease, float t) {
		const float back = 1.70158f;
		switch (ease) {
		case EaseType.easeInSine:
			return 1 - (float) Math.Cos (t * Math.PI / 2);
		case EaseType.easeOutSine:
			return (float) Math.Sin (t * Math.PI / 2);
		case EaseType.easeInOutSine:
			return (1 - (float) Math.Cos (t * Math.PI)) / 2;
		case EaseType.easeInBack:
			return t * t * ((back + 1) * t - back);
		case EaseType.easeOutBack:
			return 1 + (t - 1) * (t - 1) * ((back + 1) * (t - 1) + back);
		case EaseType.easeOutCirc:
			return (float) Math.Sqrt (1 - (t - 1) * (t - 1));
		default:
			return t;
		}
	}
}
