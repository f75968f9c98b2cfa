// Stand-in for Unity's engine: sprites, sounds and particles, and the UI components. Sprites and
// clips are named blank placeholders; an AudioSource prints what it plays and at what volume.
using System;

namespace UnityEngine {

	public class Sprite : Object {
		public readonly Vector2 size;

		public Sprite (string name, float width, float height) {
			this.name = name;
			size = new Vector2 (width, height);
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = new Color (1, 1, 1, 1);

		public Bounds bounds {
			get {
				Vector3 scale = transform.lossyScale;
				// Only a size is given: the sprite's size times lossyScale, with rotation ignored.
				// Unity's bounds is the world-space box around the rotated sprite, with a centre.
				Vector2 size = sprite != null ? sprite.size : new Vector2 ();
				return new Bounds { size = new Vector3 (size.x * scale.x, size.y * scale.y, 0) };
			}
		}
	}

	public class AudioClip : Object {
		public AudioClip (string name) {
			this.name = name;
		}
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;

		public void Play () {
			Console.WriteLine ("[audio] play " + Name (clip) + (loop ? " looping" : "") + " at volume " + volume);
		}

		public void Stop () {
			Console.WriteLine ("[audio] stop " + Name (clip));
		}

		public void PlayOneShot (AudioClip clip, float volumeScale = 1) {
			Console.WriteLine ("[audio] play once " + Name (clip) + " at volume " + volume * volumeScale);
		}

		static string Name (AudioClip clip) {
			return clip != null ? clip.name : "nothing";
		}
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Component {
		public Sprite sprite;
		public Color color = new Color (1, 1, 1, 1);
		public bool enabled = true;

		public void SetNativeSize () {
			RectTransform rect = transform as RectTransform;
			if (sprite != null && (object) rect != null)
				rect.sizeDelta = sprite.size;
		}
	}

	public class Toggle : Component {
		public bool isOn;
	}
}
