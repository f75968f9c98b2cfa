/*
 * On game initialize, activates the particle object for the selected environment and starts an
 * endless Invoke chain. The chain switches its emission off, then on and off again, waiting a
 * random 5 to 19 seconds between switches.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {

	public GameObject[] EnvironmentParticles;
	int selectedParticles;

	void OnEnable () {
		GameManager.GameInitialize += initializeParticles;
		GameManager.GameResume += GameResume;
		GameManager.GamePause += GamePause;
	}

	void OnDisable () {
		GameManager.GameInitialize -= initializeParticles;
		GameManager.GameResume -= GameResume;
		GameManager.GamePause -= GamePause;
	}

	void initializeParticles () {
		// A new initialize starts a fresh on/off cycle in place of the one still scheduled.
		CancelInvoke ();
		selectedParticles = CentralVariables.Instance.SelectedEnvironment;

		// SelectedEnvironment is used directly as the index, so the array order must match the
		// environment numbers.
		EnvironmentParticles [selectedParticles].SetActive (true);

		EnvironmentParticles [selectedParticles].GetComponent<ParticleSystem> ().enableEmission = false;
		// The integer Range excludes 20, so a wait is a whole 5 to 19 seconds.
		Invoke ("turnOnEmission", (float)Random.Range (5, 20));
	}

	void turnOnEmission () {
		EnvironmentParticles [selectedParticles].GetComponent<ParticleSystem> ().enableEmission = true;
		Invoke ("turnOffEmission", (float)Random.Range (5, 20));
	}

	void turnOffEmission () {
		EnvironmentParticles [selectedParticles].GetComponent<ParticleSystem> ().enableEmission = false;
		Invoke ("turnOnEmission", (float)Random.Range (5, 20));
	}

	void GameResume () {
		
	}

	void GamePause () {
		
	}

}
