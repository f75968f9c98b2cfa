using UnityEngine;

/// <summary>
/// Recycles a fixed ring of road patches. The array must be ordered by position, 10.24 apart, with
/// the last element furthest along.
/// </summary>
public class EnvController : MonoBehaviour {

	// each roadpatch is of 10.24 height, so after displacing entire road by 10.24, it seems same
	// that is the point to switch gameobjects from top to bottom
	const float roadPatchLength = 10.24f;
	float lastPatchPositionY;
	int currentPatch;

	EnvPropsController propController;

	public GameObject[] roadPatches;

	void Awake () {
		propController = GetComponent<EnvPropsController> ();
	}

	void OnEnable () {
		GameManager.GameInitialize += GameInitialize;
		GameManager.GameStart += OnStart;
		GameManager.GamePause += OnPause;
		GameManager.GameResume += OnResume;
		GameManager.GameOver += OnGameOver;
	}

	void OnDisable () {
		GameManager.GameInitialize -= GameInitialize;
		GameManager.GameStart -= OnStart;
		GameManager.GamePause -= OnPause;
		GameManager.GameResume -= OnResume;
		GameManager.GameOver -= OnGameOver;
	}

	void GameInitialize () {
		// set the roadpatch at bottom as last patch
		currentPatch = 0;
		// This is always the last index. An empty array throws here.
		lastPatchPositionY = roadPatches [roadPatches.Length + currentPatch - 1].transform.localPosition.y;

		propController.InitializeEnvironment (roadPatches);
	}

	void OnStart () {
	}

	void OnPause () {
	}

	void OnResume () {
	}

	void OnGameOver () {
	}


	public void loopRoadPatch () {
		// With patches at y 0, 10.24 and 20.48, patch 0 moves to 30.72, then patch 1 to 40.96.
		lastPatchPositionY = lastPatchPositionY + roadPatchLength;
		roadPatches [currentPatch].transform.localPosition = new Vector3 (0, lastPatchPositionY, 0);

		// Every patch must already hold a prop set as child 0, or GetChild throws.
		Destroy (roadPatches [currentPatch].transform.GetChild (0).gameObject);

		propController.setPropSetOnRoad (roadPatches [currentPatch].transform);

		// set next road to loop up
		currentPatch++;
		// Wraps to index 0, so patches are reused in array order.
		currentPatch = currentPatch % roadPatches.Length;
	}
}
