/*
 * Passes whatever enters this trigger to the TrafficManager for removal.
 */
using UnityEngine;

public class TrafficExitScript : MonoBehaviour {


	public TrafficManager trafficManager;

	void OnTriggerEnter(Collider car)
	{
		trafficManager.destroyCar (car.gameObject);

	}
}
