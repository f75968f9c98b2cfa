/*
 * Loops the Image through the frames at 0.15 s each and restarts the loop when it ends; each
 * enable starts a new run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LightShineANimationScript : MonoBehaviour {
 
	public Sprite[] frames;

	void OnEnable(){
		StartCoroutine(ShowAnim());
	}

	IEnumerator ShowAnim(){
		int count=0;
		while(count<frames.Length){
			this.GetComponent<Image>().sprite=frames[count];
			yield return new WaitForSeconds(0.15f);
			count++;
		}
		StopCoroutine(ShowAnim());
		StartCoroutine(ShowAnim());
	}	
}
