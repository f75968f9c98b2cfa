using UnityEngine;

/// <summary>
/// Opens the share page when MainMenuController sends ShareFacebook.
/// </summary>
public class FBManager : MonoBehaviour {

	public string shareURL = string.Empty;

	public void ShareFacebook () {
		Application.OpenURL (shareURL);
		// Once set, MainMenuController never shows the share prompt by itself again.
		CentralVariables.Instance.DidUserOpenFacebookShareMenu = 1;
	}
}
