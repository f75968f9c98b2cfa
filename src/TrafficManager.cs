/*
 * Spawns traffic cars and gifts into four lanes on a timer that speeds up. It tracks every spawned
 * object in a list so game over can clear them all. GameInitialize resets the difficulty, and
 * GameOver clears the road but keeps the current pace.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficManager : MonoBehaviour {
	
	
	public GameObject[] trafficCars;
	public GameObject[] gift;


	List<GameObject> trafficPool;

	/// <summary>
	/// Four lane offsets, used as the local X position of spawned objects.
	/// </summary>
	float[] positionYArray = new float[4]{-1.2f, -0.4f, 0.4f, 1.2f};
	

	float spawnTime;
	float delayTime = 3.0f;

	/// <summary>
	/// Number of spawn ticks between double spawns; it falls from 8 toward 4.
	/// </summary>
	int randomFactorX = 8;
	
	int delayCount;
	int lastSpawnLane = -1;

	int doubleSpawnCount;

	void OnEnable()
	{
		// A fresh list is created on each enable.
		trafficPool = new List<GameObject>();

		GameManager.GameInitialize += initializeGame;
		GameManager.GameOver += onGameOver;
	}

	void OnDisable()
	{
		GameManager.GameInitialize -= initializeGame;
		GameManager.GameOver -= onGameOver;
	}

	void initializeGame()
	{
		delayTime = 3.0f;
		// Starting one second short of the delay makes the first spawn come after one second.
		spawnTime = delayTime - 1;

		delayCount = 0;
		doubleSpawnCount = 0;

		randomFactorX = 8;
		
		lastSpawnLane = -1;

	}


	void LateUpdate () 
	{
		if (Singelton<GameManager>.Instance.CurrentGameState == GameManager.GameState.Play) 
		{
			
			// For Spawing using Time.timeScale
			spawnTime += Time.deltaTime;
			
			if(spawnTime >= delayTime){
				spawnTime = 0;
				delayCount++;
				// After 4 to 7 spawns the interval drops by 0.1 second. It stops shrinking once it
				// is no longer above 0.8 second.
				if(delayCount > Random.Range(4, 8) && delayTime > 0.8f)
				{
					delayTime -= 0.1f; delayCount = 0;
				}
				SpawnTrafficCar();
				
				doubleSpawnCount ++;
				// Range with int bounds excludes the maximum: at 8, the extra car comes on the 9th
				// or 10th tick.
				if(doubleSpawnCount > Random.Range(randomFactorX, randomFactorX + 2))
				{
					doubleSpawnCount = 0;
					// lastSpawnLane makes the second car use a different lane from the first.
					SpawnTrafficCar();
					if(randomFactorX > 4)
					{
						randomFactorX --;
					}
				}
			} 
		}
	}
	
	public void SpawnTrafficCar()
	{
		// Values 0 to 5, so five in six spawns are traffic and one is a gift.
		int traffix_or_gift = Random.Range (0, 6);
		
		if (traffix_or_gift < 5) 
		{
		
			int trafficCarIndex = Random.Range(0, trafficCars.Length);
			int laneSelection = Random.Range(0, 4);
			
			// lastSpawnLane starts at -1, so the first spawn may use any lane. Later spawns never
			// repeat the previous lane.
			while (laneSelection == lastSpawnLane) {
				laneSelection = Random.Range(0, 4);
			}
			lastSpawnLane = laneSelection;
		
			GameObject carUI = Instantiate (trafficCars [trafficCarIndex]) as GameObject;
			carUI.transform.SetParent (gameObject.transform);
		
			carUI.transform.localPosition = new Vector3 (positionYArray [laneSelection], 0f, 0f);
			// A negative speed of 1 to 2 units per second moves traffic toward the bottom in local
			// space.
			carUI.GetComponent<TrafficCarScript>().speed = Random.Range(-1f,-2f);
			
			trafficPool.Add(carUI);

		} 
		else 
		{

			int laneSelection = Random.Range(0, 4);
			
			while (laneSelection == lastSpawnLane) {
				laneSelection = Random.Range(0, 4);
			}
			lastSpawnLane = laneSelection;
			
			GameObject giftUI = Instantiate (gift [0]) as GameObject;
			giftUI.transform.SetParent (gameObject.transform);
			
			giftUI.transform.localPosition = new Vector3 (positionYArray [laneSelection], 0f, 0f);

			trafficPool.Add(giftUI);

		}
		
	}
	
	void destroyAllCars()
	{
			
		foreach (GameObject c in trafficPool) {
			Destroy(c);		
		}
			
		trafficPool.Clear ();
			
	}
	
	public void destroyCar(GameObject toDestroyCar)
	{
		// Destroy still runs if the object was not in the list.
		trafficPool.Remove (toDestroyCar);
		Destroy (toDestroyCar);
	}
	
	void onGameOver()
	{
		destroyAllCars ();
		
		// delayTime and randomFactorX are kept here; only initializeGame restores them.
		spawnTime = delayTime - 1;
		delayCount = 0;
		doubleSpawnCount = 0;
		
	}
	
}
