/*
 * Applies the selected car's look at Start. It sets the body sprite from
 * CentralVariables.Instance.SelectedCar, sizes the box collider from that sprite, and picks a
 * matching shadow sprite through a fixed index table.
 */
using UnityEngine;


public class CarSkinScript : MonoBehaviour {

	public SpriteRenderer carSprite;
	public Sprite[] carsSpriteArray;
	public Sprite[] shadowSprite;
	public BoxCollider carBoxCollider;

	public SpriteRenderer shadow;

	void Start () {

		// SelectedCar must be a valid index into carsSpriteArray. The next line reads the bounds
		// of this new sprite.
		carSprite.sprite = carsSpriteArray[CentralVariables.Instance.SelectedCar];
		// The collider is 80% of the sprite width and 90% of its height: a 1 by 2 sprite gives 0.8
		// by 1.8.
		carBoxCollider.size = new Vector3 (carSprite.bounds.size.x * 0.8f, carSprite.bounds.size.y * 0.9f, 1f);

		Debug.Log("ID:\t"+CentralVariables.Instance.SelectedCar.ToString());

		// Indexes up to 30, plus 32, 38, 41 and 42, share shadow 0. Indexes not listed below, such
		// as 44, leave the shadow sprite unchanged.
		if(CentralVariables.Instance.SelectedCar <= 30 ||
			CentralVariables.Instance.SelectedCar == 32 ||
			CentralVariables.Instance.SelectedCar == 38 ||
			CentralVariables.Instance.SelectedCar == 41 ||
			CentralVariables.Instance.SelectedCar == 42)
		{
			shadow.sprite = shadowSprite[0];
		}
		else if(CentralVariables.Instance.SelectedCar == 31)
		{
			shadow.sprite = shadowSprite[1];
		}
		else if(CentralVariables.Instance.SelectedCar == 33)
		{
			shadow.sprite = shadowSprite[8];
		}
		else if(CentralVariables.Instance.SelectedCar == 34)
		{
			shadow.sprite = shadowSprite[4];
		}
		else if(CentralVariables.Instance.SelectedCar == 35)
		{
			shadow.sprite = shadowSprite[6];
		}
		else if(CentralVariables.Instance.SelectedCar == 36 ||
			CentralVariables.Instance.SelectedCar == 40)
		{
			shadow.sprite = shadowSprite[2];
		}
		else if(CentralVariables.Instance.SelectedCar == 37)
		{
			shadow.sprite = shadowSprite[5];
		}
		else if(CentralVariables.Instance.SelectedCar == 39)
		{
			shadow.sprite = shadowSprite[3];
		}
		else if(CentralVariables.Instance.SelectedCar == 43)
		{
			shadow.sprite = shadowSprite[7];
		}
	}

}
