using UnityEngine;

public class CarInputScript : MonoBehaviour {


    CarController carController;

    void Start()
    {
        carController = GetComponent<CarController>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Change direction when user taps the screen
        if (Input.GetMouseButtonDown(0))
        {
            // Only taps in the lower three quarters steer, keeping the top strip for buttons; 1920
            // px height gives a cutoff of 1440.
            if (Input.mousePosition.y < ((Screen.height)*3/4))
            {
                carController.changeDirection();
            }
        }
    }
}
