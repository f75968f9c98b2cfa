using UnityEngine;

public class LoadingMenuController : MonoBehaviour {
	//Variables.
	public GameObject loadingSprite;
	void OnEnable () {
 		//Cargando la escena de pelea sin que se muestre al usuario.
		Application.LoadLevelAsync ("PlayScene");
		//Suscribiendose al evento de inicialisar del gamemanager.
		GameManager.GameInitialize += new GameManager.GameEvent (GameInitialize);
	}
	void OnDisable() {
		//Desuscribiendo al evento de inicialisacion del game manager.
		GameManager.GameInitialize -= new GameManager.GameEvent (GameInitialize);
	}
	// El manejador del evento se ejecuta cuando dispara.
	private void GameInitialize(){
		//Como venimos de un evento de inicialisar que se dispara cuando los objetos de la Scene ya tienen
		//los frames completos y estan posisionados correctamente se ejecuta el resto de funcionalidades.
		base.Invoke("hideLoadingMenu",0.6f);
	}
	//El menu desaparece en el menu por invocacion.
	void hideLoadingMenu(){
		//Estamos innactivos.
		GameObject.FindGameObjectWithTag ("MenuManager").GetComponent<MenuManager> ().showHUDMenu ();
		GameObject.FindGameObjectWithTag ("MenuManager").GetComponent<MenuManager> ().hideBackground ();
		// Deactivating runs OnDisable, which removes the event handler.
		gameObject.SetActive (false);
	}
	/// <summary>
	/// The rotation is 12 degrees per frame, so its speed follows the frame rate: 60 fps gives 720
	/// degrees per second.
	/// </summary>
	void LateUpdate(){
		//Estamos cargando, al terminar de cargar la Scene se dispara el evento cuando todos los elmentos estan configurados.
		//Animando el simbolo de cargando.
		loadingSprite.transform.Rotate(new Vector3(0,0,12));
	}
}
