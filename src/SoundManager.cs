using UnityEngine;

/// <summary>
/// Plays background music and sound effects through a single AudioSource that lasts for the whole
/// app. Mute is applied by setting that source's volume to 0 or 1. Music and effects are private
/// and are reached through SendMessage by name.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioClip buttonPress,gamePlay,mainMenu,carExplosion,timer,splashScreen,dailyRewardShow,dailyRewardOpen,giftCollected;
	private bool sound;

	private static SoundManager instance;
	private bool checkForMute;

	public enum BackgroundMusicType{
		MAIN_MENU,
		GAMEPLAY,
		SPLASH_SCREEN,	
	}

	public enum EffectSoundType{
		CAR_EXPLOSION,
		BUTTON_PRESS,
		TIMER,
		DAILY_REWARD_SHOW,
		DAILY_REWARD_OPEN,
		GIFT,
	}

	void Awake(){
		// When a second copy appears after a scene reload, that copy destroys itself, so the first
		// instance and its playing music carry on.
		if(instance){
			Destroy(this.gameObject);
		}else{
			instance=this;
			DontDestroyOnLoad(this.gameObject);
		}
	}

	void Start(){
		sound=true;
		checkForMute=false;
		this.GetComponent<AudioSource> ().volume = 1f;

	}

	void Update(){
		if(checkForMute){
			CheckUserMusicSettings();
		}
	}

	/// <summary>
	/// This also turns on polling, so after the first call Update reapplies the stored setting on
	/// every frame.
	/// </summary>
	public void CheckUserMusicSettings(){
		sound=CentralVariables.Instance.IsSoundOn;
		if(sound){
			this.GetComponent<AudioSource>().volume=1f;
		}else{
			this.GetComponent<AudioSource>().volume=0f;
		}
		checkForMute=true;
	}

	void PlayBackgroundMusic(BackgroundMusicType type){
		// The source is stopped first, so the new clip replaces the old one instead of playing
		// over it.
		StopBackgroundMusic();
		switch(type){
		case BackgroundMusicType.MAIN_MENU:
			this.GetComponent<AudioSource> ().clip = mainMenu;
			break;
		case BackgroundMusicType.GAMEPLAY:
			this.GetComponent<AudioSource> ().clip = gamePlay;
			break;	
		case BackgroundMusicType.SPLASH_SCREEN:
			this.GetComponent<AudioSource> ().clip = splashScreen;
			break;	
		}
		this.GetComponent<AudioSource> ().loop = true;
		this.GetComponent<AudioSource> ().Play ();
	}

	void StopBackgroundMusic(){
		this.GetComponent<AudioSource>().Stop();
	}

	void PlayEffect(EffectSoundType type){
		switch(type){
		case EffectSoundType.BUTTON_PRESS:
			// PlayOneShot scales by the source volume, so effects are silent while the volume is
			// 0; button presses also play at half level.
			this.GetComponent<AudioSource> ().PlayOneShot (buttonPress,0.5f);
			break;
		case EffectSoundType.CAR_EXPLOSION:
			this.GetComponent<AudioSource> ().PlayOneShot (carExplosion);
			break;
		case EffectSoundType.GIFT:
			this.GetComponent<AudioSource> ().PlayOneShot (giftCollected);
			break;	
		case EffectSoundType.TIMER:
			this.GetComponent<AudioSource> ().PlayOneShot (timer);
			break;	
		case EffectSoundType.DAILY_REWARD_SHOW:
			this.GetComponent<AudioSource> ().PlayOneShot (dailyRewardShow);
			break;	
		case EffectSoundType.DAILY_REWARD_OPEN:
			this.GetComponent<AudioSource> ().PlayOneShot (dailyRewardOpen);
			break;	
		}
	}

	/// <summary>
	/// This toggles between 0 and 1; any value other than exactly 1 goes to 1. While polling is on,
	/// Update sets the volume from the stored setting again on the next frame.
	/// </summary>
	public void MuteSound(){
		if (this.GetComponent<AudioSource> ().volume == 1f) {
			this.GetComponent<AudioSource> ().volume = 0f;
		} else {
			this.GetComponent<AudioSource> ().volume = 1f;
		}
	}

}
