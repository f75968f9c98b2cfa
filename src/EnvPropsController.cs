/*
 * Picks the background sprite and prop prefabs that match CentralVariables' selected environment.
 * It then gives every road patch that sprite and one randomly chosen prop set. EnvController calls
 * setPropSetOnRoad again whenever it moves a patch.
 */
using UnityEngine;

public class EnvPropsController : MonoBehaviour {

	public Sprite DesertBackground;
	public GameObject[] DesertPropsSetArray;

	public Sprite SnowBackground;
	public GameObject[] SnowPropsSetArray;

	public Sprite ForestBackground;
	public GameObject[] ForestPropsSetArray;

	Sprite toUseSprite;
	GameObject[] toUseArray;

	/// <summary>
	/// If SelectedEnvironment matches none of the three tracks, the sprite and array keep whatever
	/// they held before.
	/// </summary>
	public void InitializeEnvironment (GameObject[] patchesArray) {
		if(CentralVariables.Instance.SelectedEnvironment == (int)environmentToUse.DesertTrack) {
			toUseSprite = DesertBackground;
			toUseArray = DesertPropsSetArray;
		}
		else if(CentralVariables.Instance.SelectedEnvironment == (int)environmentToUse.SnowTrack) {
			toUseSprite = SnowBackground;
			toUseArray = SnowPropsSetArray;
		}
		else if(CentralVariables.Instance.SelectedEnvironment == (int)environmentToUse.ForestTrack) {
			toUseSprite = ForestBackground;
			toUseArray = ForestPropsSetArray;
		}

		foreach (GameObject patch in patchesArray) {
			patch.GetComponent<SpriteRenderer> ().sprite = toUseSprite;
			setPropSetOnRoad (patch.transform);
		}
	}

	public void setPropSetOnRoad (Transform roadPatch) {
		// The integer Range excludes its maximum, so three sets give index 0, 1 or 2.
		int arrayToUse = Random.Range (0, toUseArray.Length);
		GameObject toPlacedObject = Instantiate (toUseArray [arrayToUse]) as GameObject;

		toPlacedObject.transform.SetParent (roadPatch);
		// A zero local position puts the set at the patch origin.
		toPlacedObject.transform.localPosition = new Vector3 (0, 0, 0);
	}


}
