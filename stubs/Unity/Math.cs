// Stand-in for Unity's engine: the value types, Random, Time, Input and Screen. Time is game time,
// 60 frames a second. Random is seeded the same way on every run, so that a run repeats.
namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y) : this (x, y, 0) {
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2 (v.x, v.y);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 up {
			get { return new Vector2 (0, 1); }
		}

		public static implicit operator Vector3 (Vector2 v) {
			return new Vector3 (v.x, v.y, 0);
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion Euler (float x, float y, float z) {
			return Euler (new Vector3 (x, y, z));
		}

		internal static Quaternion Euler (Vector3 angles) {
			return new Quaternion { eulerAngles = angles };
		}

		// The game turns things about z alone, where turns add up.
		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return Euler (a.eulerAngles + b.eulerAngles);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains (Vector2 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Bounds {
		public Vector3 size;
	}

	public static class Random {
		static readonly System.Random generator = new System.Random (1);

		// The maximum is left out.
		public static int Range (int min, int max) {
			return min < max ? generator.Next (min, max) : min;
		}

		public static float Range (float min, float max) {
			return min + (float) generator.NextDouble () * (max - min);
		}
	}

	public static class Time {
		public static float deltaTime {
			get { return 1f / 60; }
		}

		public static float time {
			get { return Host.frame / 60f; }
		}
	}

	public static class Screen {
		public static int height {
			get { return 1920; }
		}
	}

	// A touch lasts the one frame of the host's tap.
	public static class Input {
		internal static Vector3? touch;

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && touch != null;
		}

		public static Vector3 mousePosition {
			get { return touch.GetValueOrDefault (); }
		}
	}

	// GUI positions count from the top of the screen.
	public static class GUI {
		public static bool Button (Rect position, string text) {
			return Input.touch != null && position.Contains (new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}
}
