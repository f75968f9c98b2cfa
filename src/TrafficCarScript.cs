/*
 * Moves a traffic object along its local Y axis at speed while the game is in Play. It also casts
 * a ray upward to copy the speed of any traffic car just ahead.
 */
using UnityEngine;

public class TrafficCarScript : MonoBehaviour {
	
	public float speed;
	RaycastHit hit;

	float distance;

	void Start(){
		// The look-ahead distance is fixed per car, between 1.5 and 2 units.
		distance = Random.Range (1.5f, 2f);
	}

	// Update is called once per frame
	void LateUpdate () 
	{
		if (Singelton<GameManager>.Instance.CurrentGameState == GameManager.GameState.Play) 
		{
			transform.Translate (new Vector3 (0, speed * Time.deltaTime, 0));
		}


			if (Physics.Raycast (transform.position, Vector2.up, out hit, distance)) {

				if (hit.collider.name.Contains ("Traffic")) {
					if(hit.collider.gameObject.GetComponent<TrafficCarScript>().speed != speed){
						speed = hit.collider.gameObject.GetComponent<TrafficCarScript>().speed;
					}
				}
			}

	}
}
