using UnityEngine;

/// <summary>
/// Opens the game's rating page when MainMenuController sends OpenRateUS.
/// </summary>
public class RateUsManager : MonoBehaviour {

	public string rateUsURL = string.Empty;

	public void OpenRateUS () {
		Application.OpenURL (rateUsURL);
	}
}
