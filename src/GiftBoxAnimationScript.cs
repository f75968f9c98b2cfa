/*
 * Runs a gift box that shakes until tapped. The tap grants a random number of coins, saves them,
 * reports them to the server, plays a sprite burst and then hides the parent panel. OnEnable
 * resets the tap guard, so each time the box is enabled it can pay out once more.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GiftBoxAnimationScript : MonoBehaviour {

	private bool clicked;
	public Sprite[] animFrames;
	public GameObject coinsText, coinsImage;
	public GameObject MainMenuController;
	private GameObject soundManager;

	void OnEnable(){
		clicked = false;
		soundManager=GameObject.FindGameObjectWithTag("SoundManager");
	}

	void Update () {
		// iTween is asked to shake the box again on every frame until the first tap sets clicked.
		if(!clicked){
			iTween.ShakePosition(this.gameObject,new Vector3(1.5f,1.5f,0),2f);
		}
	}

	public void GetReward(){

		if(!clicked){

			clicked=true;

			soundManager.SendMessage("PlayEffect",SoundManager.EffectSoundType.DAILY_REWARD_OPEN);

			int coins=0;
			// The integer Range excludes its top value, so this picks 0–3. Three times in four the
			// reward is 25–59 coins; otherwise it is 60–100.
			int randomValue=Random.Range(0,4);
			if(randomValue<=2){
				coins=Random.Range(25,60);
			}else{
				coins=Random.Range(60,101);
			}
			coinsText.GetComponent<Text>().text=coins.ToString();

			int userTotalCoins=CentralVariables.Instance.UserTotalCoins;
			userTotalCoins+=coins;
			CentralVariables.Instance.UserTotalCoins=userTotalCoins;
			CentralVariables.Instance.SaveToFile();

			MainMenuController.GetComponent<MainMenuController>().UpdateStatusOnServer ();

			StartCoroutine(ShowBlastAnimation());
		}
	}

	IEnumerator ShowBlastAnimation(){
		int count=0;
		while(count<animFrames.Length){
			// The wait comes before each frame is shown, so eight frames take about 0.6 s before
			// the coin text appears.
			yield return new WaitForSeconds(0.075f);
			this.GetComponent<Image>().sprite=animFrames[count];
			count++;
		}
		this.GetComponent<Image>().enabled=false;
		coinsText.SetActive(true);
		coinsImage.SetActive(true);
		yield return new WaitForSeconds(1);
		this.gameObject.transform.parent.gameObject.SetActive(false);
	}
}
