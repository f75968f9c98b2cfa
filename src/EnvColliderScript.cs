/*
 * Each time a different RoadPatch object stays in this trigger, EnvController loops it once.
 */
using UnityEngine;

public class EnvColliderScript : MonoBehaviour {

	public EnvController envController;
	GameObject lastObject;

	void OnTriggerStay (Collider other) {
		
		if(other.gameObject.name == "RoadPatch") {
			if(other.gameObject != lastObject) {
				lastObject = other.gameObject;
				envController.loopRoadPatch ();
			}
		}
	}
}
