using UnityEngine;

/// <summary>
/// Base of the one-of-a-kind managers. Instance is the object of that type in the scene, found
/// again once a scene reload destroyed the last one, and made on a new GameObject when there is
/// none. It does not keep itself across scenes.
/// </summary>
public class Singelton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;

	public static T Instance {
		get {
			// A destroyed instance compares equal to null, so a reloaded scene's object is found.
			if (instance == null) {
				instance = (T) FindObjectOfType (typeof(T));
			}
			if (instance == null) {
				instance = new GameObject (typeof(T).Name).AddComponent<T> ();
			}
			return instance;
		}
	}
}
