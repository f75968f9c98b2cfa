/*
 * Shakes this object's rotation about the z axis every frame; on button click, it saves a shown
 * flag and hides the parent.
 */
using UnityEngine;

public class NewCarsImageScript : MonoBehaviour
{
    public NewCarsImageScript()
    {
    }

    public void ButtonClick()
    {
        PlayerPrefs.SetInt("NewCarsImageShown", 1);
        // Deactivating the parent hides the whole panel and its children, not just this object.
        gameObject.transform.parent.gameObject.SetActive(false);
    }

    private void Update()
    {
        iTween.ShakeRotation(gameObject, new Vector3(0f, 0f, 1f), 2f);
    }

}
