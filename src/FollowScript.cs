/*
 * Each LateUpdate, pins this object at x and z zero, at the player's y minus relativeDifferenceY.
 */
using UnityEngine;

public class FollowScript : MonoBehaviour {

	public Transform toFollowPlayer;
	public float relativeDifferenceY = -2.0f;

	void OnEnable () {
	}

	void OnDisable () {
	}

	void LateUpdate () {
		gameObject.transform.position = new Vector3 (0, toFollowPlayer.position.y - relativeDifferenceY, 0);
	}
}
