/*
 * Drives the player's car. While the game state is Play, each frame it pushes the sideways speed
 * further toward the current steering side, sends that speed and a fixed upward speed to the
 * Rigidbody, tilts the body and shadow to match, and records whole seconds played as the score.
 * changeDirection flips the steering. Touching an object named Left or Right, or one tagged
 * Traffic, spawns an explosion, greys the car and triggers game over. The GameRevive event resets
 * the car, blinks it, then clears the collision memory and resumes the game.
 */
using UnityEngine;
using System.Collections;

public class CarController : MonoBehaviour
{

    //Explosion prefab
    public GameObject ExplosionPrefab;
    private GameObject Explosion;

    public Transform rotatingBody;
    public Transform shadow;

    // Move car to left or right
    bool is_moving_right;

    // Velocity of car(X-Axis)
    float velocity_x;

    //Velocity of car(Y-Axis)
    float velocity_y;

    // Increase or Decrese velocity_x will change the drift rate
    float change_factor;

    // Calculates the time until car is destroyed
    float playTime;

    // This prevents car from multiple collision with multiple objects
    GameObject lastCollidedObject;

    // Sound manager
    private GameObject soundManager;


    /// <summary>
    /// Called by name through Invoke in Start, half a second after startup, so renaming it silently
    /// stops game initialization.
    /// </summary>
    private void delayedStart(){
        Singelton<GameManager>.Instance.TriggerGameInitialize();
    }

    // Changes direction of the car
    public void changeDirection()
    {
        // Taps outside Play are ignored, so steering cannot change during revive or after a crash.
        if (Singelton<GameManager>.Instance.CurrentGameState == GameManager.GameState.Play)
        {
            is_moving_right = !is_moving_right;
        }
    }

    // Use this for initialization
    void Start()
    {
        is_moving_right = true;
        velocity_x = 0f;
        // Upward speed stays 6 units per second; only ReviveCar sets it again.
        velocity_y = 6f;
        // Sideways acceleration in units per second per second.
        change_factor = 3f;
        Invoke("delayedStart",0.5f);
        playTime = 0;

        soundManager = GameObject.FindGameObjectWithTag("SoundManager");

    }

    void OnEnable()
    {
        // The event is static, so the handler stays attached until OnDisable removes it.
        GameManager.GameRevive += ReviveCar;

        soundManager = GameObject.FindGameObjectWithTag("SoundManager");
    }

    void OnDisable()
    {
        GameManager.GameRevive -= ReviveCar;

    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (Singelton<GameManager>.Instance.CurrentGameState == GameManager.GameState.Play)
        {
            //Drift in either direction
            if (is_moving_right)
            {
                // There is no cap, and steering the other way must first bring the speed back
                // through zero: at +3, turning left takes one second to reach 0.
                velocity_x += change_factor * Time.deltaTime; ;
            }
            else
            {
                velocity_x -= change_factor * Time.deltaTime;
            }

            gameObject.GetComponent<Rigidbody>().velocity = new Vector3(velocity_x, velocity_y, 0);

            // Tilt is 10 degrees per unit of sideways speed, negated: velocity_x 1.5 after half a
            // second gives -15 degrees.
            rotatingBody.localRotation = Quaternion.Euler(0, 0, -velocity_x * 10f);
            shadow.localRotation = Quaternion.Euler (0, 0, -velocity_x * 10f);


            playTime += Time.deltaTime;
            // Truncated to whole seconds: 12.9 seconds played scores 12.
            CentralVariables.Instance.userCurrentScore = (int) playTime;
        }
        else if (Singelton<GameManager>.Instance.CurrentGameState == GameManager.GameState.Revive)
        {
            // During Revive the car keeps the reset velocity (0, 6), but drift and score stay
            // frozen.
            gameObject.GetComponent<Rigidbody>().velocity = new Vector3(velocity_x, velocity_y, 0);
        }
        else
        {
            gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);

        }
    }

    // Collision with walls and obstacles
    void OnCollisionEnter(Collision other)
    {
        // Repeated contacts with the same object are ignored until the revive animation sets
        // lastCollidedObject back to null.
        if (lastCollidedObject != other.gameObject)
        {
            lastCollidedObject = other.gameObject;

            if (other.gameObject.name.Equals("Left"))
            {
                DestroyCar();
            }
            else if (other.gameObject.name.Equals("Right"))
            {
                DestroyCar();
            }
            else if (other.gameObject.tag.Equals("Traffic"))
            {
                DestroyCar();
            }

        }
    }

    // Destroying Car
    void DestroyCar()
    {
        // The explosion is parented to the car so it moves with it; local z of -0.2 places it in
        // front.
        Explosion = Instantiate(ExplosionPrefab) as GameObject;
        Explosion.transform.SetParent(transform);
        Explosion.transform.localPosition = new Vector3(0, 0, -0.2f);

        rotatingBody.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.6f, 1f);

        soundManager.SendMessage("PlayEffect", SoundManager.EffectSoundType.CAR_EXPLOSION);

        Singelton<GameManager>.Instance.TriggerGameOver();

        Invoke("deleteExplosion", 1f);
    }

    void deleteExplosion(){
        Destroy(Explosion);
    }

    // Reviving Car
    void ReviveCar()
    {
        // Only x is reset; y is kept, so the car continues from where it crashed.
        gameObject.transform.position = new Vector3(-0.85f, gameObject.transform.position.y, 0);

        rotatingBody.transform.rotation = Quaternion.Euler(0, 0, 0);
        shadow.transform.rotation = Quaternion.Euler(0, 0, 0);

        rotatingBody.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        is_moving_right = true;
        velocity_x = 0f;
        velocity_y = 6f;
        change_factor = 3f;

        StartCoroutine(CarReviveAnimation());
    }

    /// <summary>
    /// Three off/on blinks of 0.2 seconds each take 1.2 seconds before play resumes.
    /// </summary>
    IEnumerator CarReviveAnimation()
    {
        float animTime = 0.2f;

        for (int i = 0; i < 3; i++)
        {
            rotatingBody.gameObject.SetActive(false);
            shadow.gameObject.SetActive(false);
            yield return new WaitForSeconds(animTime);

            rotatingBody.gameObject.SetActive(true);
            shadow.gameObject.SetActive(true);
            yield return new WaitForSeconds(animTime);
        }

        lastCollidedObject = null;
        Singelton<GameManager>.Instance.TriggerGameResume();
    }
}
