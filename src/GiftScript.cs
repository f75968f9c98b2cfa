using UnityEngine;

/// <summary>
/// A gift on the road. The player car collects it by driving through its trigger; GameManager adds
/// 25 for each gift collected at game over.
/// </summary>
public class GiftScript : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag.Equals ("Player")) {
			CentralVariables.Instance.giftsColletced++;
			CentralVariables.Instance.userCurrentCoins += 25;

			GameObject.FindGameObjectWithTag ("MenuManager").GetComponent<MenuManager> ().UpdateUserCurrentCoins ();
			GameObject.FindGameObjectWithTag ("SoundManager").SendMessage ("PlayEffect", SoundManager.EffectSoundType.GIFT);

			Destroy (gameObject);
		}
	}
}
