// Stand-in for Unity's engine: Transform and RectTransform. A world position is the parent's
// position plus the local one; rotations are Euler angles.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Transform parent {
			get { return parentTransform; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Vector3 position {
			// The world position here ignores the parent's rotation and scale, which Unity
			// applies.
			get { return (object) parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = (object) parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation {
			get { return (object) parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = (object) parentTransform == null ? value : Quaternion.Euler (value.eulerAngles - parentTransform.rotation.eulerAngles); }
		}

		internal Vector3 lossyScale {
			get {
				Vector3 scale = (object) parentTransform == null ? new Vector3 (1, 1, 1) : parentTransform.lossyScale;
				return new Vector3 (scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
			}
		}

		public void Translate (Vector3 translation) {
			localPosition += translation;
		}

		public void Rotate (Vector3 eulers) {
			localRotation = localRotation * Quaternion.Euler (eulers);
		}

		// Keeps the world position.
		public void SetParent (Transform parent) {
			// Only the world position is kept here, while Unity's SetParent also keeps world
			// rotation and scale.
			Vector3 world = position;
			Host.Reparent (this, parent);
			position = world;
		}

		public Transform GetChild (int index) {
			return children [index];
		}

		public Transform FindChild (string name) {
			return children.FirstOrDefault (child => child.name == name);
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}
	}
}
