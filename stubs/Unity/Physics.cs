// Stand-in for Unity's engine: physics in x and y. A Rigidbody's velocity moves its object; box
// colliders meet where their boxes, centred on their objects, overlap. As in Unity, a pair counts
// only when one of the two has a Rigidbody on its object or above it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class Collider : Component {
		public bool isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3 (1, 1, 1);

		internal bool Holds (Vector3 point, int axis) {
			float centre = axis == 0 ? transform.position.x : transform.position.y;
			float half = Math.Abs (axis == 0 ? size.x : size.y) / 2;
			float p = axis == 0 ? point.x : point.y;
			return p > centre - half && p < centre + half;
		}
	}

	public class Collision {
		public readonly GameObject gameObject;

		internal Collision (GameObject other) {
			gameObject = other;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		static HashSet<long> contacts = new HashSet<long> ();

		// The nearest collider on the ray, leaving out any that holds the origin.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit ();
			float best = maxDistance;
			foreach (BoxCollider box in Boxes ()) {
				if (box.Holds (origin, 0) && box.Holds (origin, 1))
					continue;
				float near = 0, far = best;
				for (int axis = 0; axis < 2; axis++) {
					float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
					float centre = axis == 0 ? box.transform.position.x : box.transform.position.y;
					float half = Math.Abs (axis == 0 ? box.size.x : box.size.y) / 2;
					if (Math.Abs (d) < 1e-6f) {
						if (!box.Holds (origin, axis))
							far = -1;
						continue;
					}
					float t1 = (centre - half - o) / d, t2 = (centre + half - o) / d;
					near = Math.Max (near, Math.Min (t1, t2));
					far = Math.Min (far, Math.Max (t1, t2));
				}
				if (near <= far) {
					best = near;
					hit.collider = box;
				}
			}
			return (object) hit.collider != null;
		}

		static List<BoxCollider> Boxes () {
			return Host.Components ().OfType<BoxCollider> ().ToList ();
		}

		static bool HasBody (Component c) {
			for (Transform t = c.transform; (object) t != null; t = t.parent)
				if (t.GetComponent<Rigidbody> () != null)
					return true;
			return false;
		}

		static bool Overlap (BoxCollider a, BoxCollider b) {
			Vector3 pa = a.transform.position, pb = b.transform.position;
			return Math.Abs (pa.x - pb.x) < (Math.Abs (a.size.x) + Math.Abs (b.size.x)) / 2
				&& Math.Abs (pa.y - pb.y) < (Math.Abs (a.size.y) + Math.Abs (b.size.y)) / 2;
		}

		// One step a frame: bodies move, then each overlapping pair gets its messages on both objects.
		internal static void Step () {
			foreach (Rigidbody body in Host.Components ().OfType<Rigidbody> ().ToList ())
				body.transform.position += body.velocity * Time.deltaTime;
			List<BoxCollider> boxes = Boxes ();
			HashSet<long> now = new HashSet<long> ();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider a = boxes [i], b = boxes [j];
					if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
						continue;
					if ((!HasBody (a) && !HasBody (b)) || !Overlap (a, b))
						continue;
					long key = (long) Math.Min (a.id, b.id) << 32 | (uint) Math.Max (a.id, b.id);
					now.Add (key);
					bool enter = !contacts.Contains (key);
					if (a.isTrigger || b.isTrigger) {
						if (enter) {
							Host.Tell (a.gameObject, "OnTriggerEnter", b);
							Host.Tell (b.gameObject, "OnTriggerEnter", a);
						}
						Host.Tell (a.gameObject, "OnTriggerStay", b);
						Host.Tell (b.gameObject, "OnTriggerStay", a);
					} else if (enter) {
						Host.Tell (a.gameObject, "OnCollisionEnter", new Collision (b.gameObject));
						Host.Tell (b.gameObject, "OnCollisionEnter", new Collision (a.gameObject));
					}
				}
			contacts = now;
		}
	}
}
