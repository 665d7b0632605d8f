using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Sits on a child of a car: the parent holds the CarMovement, Rigidbody and BoxCollider. Joins
/// convoys on rear contact and ends the game on front or tram contact.
/// </summary>
public class CarDetector : MonoBehaviour 
{
    private CarMovement myCar, otherCar;
    private bool attachedToACar;
    private ConvoyManager convoyManager;
    public GameObject explosion;
    private bool gameEnded;
    private PlaySounds soundPlayer;
    private Victory victory;

    private float crashTimer;
    private bool crashTimerActive;
    private bool canCrashAgainHeight;
    private const float CRASH_TIME_LIMIT = 0; //limit between random fall crashing sounds

    private Rigidbody carBody;
    private bool rigidbodyEnabled;

    
    /// <summary>
    /// Collisions stay off until the first FixedUpdate turns them back on once, so contacts present
    /// at spawn make no crash sound.
    /// </summary>
    private void Awake() 
    {
        //To stop collider behind making 'random' crash sounds in the Awake and first few seconds
        GetComponent<Rigidbody>().detectCollisions = false;

    }

	void Start () 
    {
        convoyManager = GameObject.Find("Game Manager").GetComponent<ConvoyManager>();
        myCar = transform.parent.GetComponent<CarMovement>();
        soundPlayer = GameObject.Find("Audio").GetComponent<PlaySounds>();
        // The car's own box collider stays off during play. Every crash branch below turns it on
        // for all cars.
        transform.parent.GetComponent<BoxCollider>().enabled = false;
        victory = FindObjectOfType<Victory>();

        carBody = transform.parent.GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision other)
    {
        // Skips contacts between colliders under the same parent, so a car never hits itself.
        if(other.collider.transform.parent != transform.parent) //this makes sure the object that is colliding is not the same
        {
            //Crash unfrozen if colliding with another car
            if(other.collider.CompareTag("Back"))
            {
                
                otherCar = other.collider.transform.parent.GetComponent<CarMovement>();

                //If on the same circular path and turning direction
                //If no car is next or in front of my car
                //and the cars speed is higher than the other car
                //and not on a collecting garbage path
                if (
                    otherCar.activeCircle == myCar.activeCircle &&
                    myCar.carTurnsClockwise == otherCar.carTurnsClockwise &&
                    myCar.getNextCar() == null &&
                    otherCar.getPreviousCar() == null &&
                    myCar.getSpeed() + myCar.getConvoyBreakSpeed() + myCar.getAdjustSpeed() >= otherCar.getSpeed() + otherCar.getConvoyBreakSpeed() + otherCar.getAdjustSpeed() &&
                    !myCar.isCollectingGarbage()
                   )
                {
                    // Both links are set in both directions before the convoy is started.
                    myCar.setNextCar(otherCar);
                    otherCar.setPreviousCar(myCar);
                    

                    //Start convoy
                    myCar.makeMemberOfConvoy(otherCar);
                }

            }
            //Game over if hit from the front
            else if (other.collider.CompareTag("Front"))
            {
                otherCar = other.collider.transform.parent.GetComponent<CarMovement>();
                // Front contact inside the same convoy is ignored.
                if (!convoyManager.isThisCarInMyConvoy(myCar, otherCar)) //make sure the issue isn't because you have hit one of your own convoy
                {
                    //Unfreezes otherCar rotation
                    otherCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    //Unfreezes base rotation
                    transform.parent.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    //Stop all cars from moving
                    CarMovement[] cars = FindObjectsOfType<CarMovement>();
                    // Runs on every front hit, even after the game has ended.
                    for (int i = 0; i < cars.Length; i++)
                    {
                        cars[i].GetComponent<BoxCollider>().enabled = true;
                    }
                    
                    //To make certain the explosion and game end only happen once
                    if (!gameEnded)
                    {
                        //To stop explosion appearing if the action plays out in real time too fast
                        if (!otherCar.transform.Find("Front").GetComponent<CarDetector>().hasExploded())
                        {
                            gameEnded = true;
                            otherCar.GetComponentInChildren<CarDetector>().setExploded();
                            // Explosion is raised 0.2 above the first contact point.
                            Instantiate(explosion, other.contacts[0].point + new Vector3(0, 0.2f, 0), new Quaternion());
                            FindObjectOfType<Objects>().deactivateAllFlickeringCollisionItems();
                            randomCrashSound();
                        }

                        //If a pizza van make it stop too
                        if (otherCar.carType == GameData.CarType.PIZZA)
                        {
                            otherCar.GetComponent<PizzaVan>().hasCrashed();
                        }
                        // loseGame runs once per detector even when the explosion was skipped.
                        GameObject.Find("Game Manager").GetComponent<Victory>().loseGame();
                        Debug.Log("destroy1");
                    }

                }
            }
            //Game over if hit by a tram
            else if (other.collider.CompareTag("Tram"))
            {
                // Here the whole tram branch runs at most once. The OnCollisionStay tram branch
                // unfreezes and enables colliders on every step.
                if (!gameEnded)
                {
                    //Unfreezes base rotation
                    transform.parent.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    //Stop all cars from moving
                    CarMovement[] cars = FindObjectsOfType<CarMovement>();
                    for (int i = 0; i < cars.Length; i++)
                    {
                        cars[i].GetComponent<BoxCollider>().enabled = true;

                    }
                    Instantiate(explosion, other.contacts[0].point + new Vector3(0, 0.2f, 0), new Quaternion());
                    gameEnded = true;
                    FindObjectOfType<Objects>().deactivateAllFlickeringCollisionItems();
                    GameObject.Find("Game Manager").GetComponent<Victory>().loseGame();
                    randomCrashSound();

                    // The achievement counts only if the colliding collider itself carries
                    // TramMove.
                    if (other.collider.GetComponent<TramMove>() != null)
                    {
                        CompleteAchievements achievementManager = FindObjectOfType<CompleteAchievements>();
                        achievementManager.reportAchievementProgress("TRAM_CRASH", 100, 100); //100% loading bar
                    }

                    Debug.Log("destroy1");
                }
            }
            else if (myCar != null && myCar.carType == GameData.CarType.SCHOOL_BUS) //If this item is the car detector in the bus
            {
                //If a STUDENT hits the Bus collider
                if (other.collider.CompareTag("Student"))
                {
                    // The student's parent object is passed, not the collider's own object.
                    myCar.GetComponent<Bus>().studentCollected(
                        other.collider.transform.parent.gameObject);
                }
            }
            //falling crash
            else if (canCrashAgainHeight && crashTimer > 0 && other.collider.CompareTag("Mesh") && myCar.transform.Find("Car").GetComponent<Renderer>().isVisible)
            {
                soundPlayer.playSound(GameData.SoundType.FALL_CRASH);
                canCrashAgainHeight = false;
                // Resetting the timer means it must grow again before another fall sound can play.
                crashTimer = 0;
            }
        }
    }


    /// <summary>
    /// Runs every physics step while touching. A car that touches a Back while slower still joins
    /// once its combined speed matches, and a crash missed on entry still ends the game.
    /// </summary>
    void OnCollisionStay(Collision other)
    {
        if (other.collider.transform.parent != transform.parent) //this makes sure the object that is colliding is not the same
        {
            //Crash unfrozen if colliding with another car
            if (other.collider.CompareTag("Back"))
            {

                otherCar = other.collider.transform.parent.GetComponent<CarMovement>();
                
                //If on the same circular path and turning direction
                //If no car is next or in front of my car
                //and the cars speed is higher than the other car
                if (
                    otherCar.activeCircle == myCar.activeCircle &&
                    myCar.carTurnsClockwise == otherCar.carTurnsClockwise &&
                    myCar.getNextCar() == null &&
                    otherCar.getPreviousCar() == null &&
                    myCar.getSpeed() + myCar.getConvoyBreakSpeed() + myCar.getAdjustSpeed() >= otherCar.getSpeed() + otherCar.getConvoyBreakSpeed() + otherCar.getAdjustSpeed() &&
                    !myCar.isCollectingGarbage()
                    )
                {
                    myCar.setNextCar(otherCar);
                    otherCar.setPreviousCar(myCar);
                    

                    
                    myCar.makeMemberOfConvoy(otherCar);
                }

            }
            //Game over if hit from the front
            else if (other.collider.CompareTag("Front"))
            {
                otherCar = other.collider.transform.parent.GetComponent<CarMovement>();
                if (!convoyManager.isThisCarInMyConvoy(myCar, otherCar)) //make sure the issue isn't because you have hit one of your own convoy
                {
                   
                    //Unfreezes otherCar rotation
                    otherCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                   
                    //Unfreezes base rotation
                    transform.parent.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    //Stop all cars from moving
                    CarMovement[] cars = FindObjectsOfType<CarMovement>();
                    for (int i = 0; i < cars.Length; i++)
                    {
                        cars[i].GetComponent<BoxCollider>().enabled = true;

                    }
                    //To make certain the explosion and game end only happen once
                    if (!gameEnded)
                    {
                        //To stop explosion appearing if the action plays out in real time too fast
                        if (!otherCar.transform.Find("Front").GetComponent<CarDetector>().hasExploded())
                        {
                            // Unlike OnCollisionEnter, this path plays no crash sound.
                            Instantiate(explosion, other.contacts[0].point + new Vector3(0, 0.2f, 0), new Quaternion());
                        }

                        //If a pizza van make it stop too
                        if (otherCar.carType == GameData.CarType.PIZZA)
                        {
                            otherCar.GetComponent<PizzaVan>().hasCrashed();
                        }
                        // gameEnded is set here even when the explosion was skipped because the
                        // other car had already exploded.
                        gameEnded = true;
                        FindObjectOfType<Objects>().deactivateAllFlickeringCollisionItems();
                        otherCar.GetComponentInChildren<CarDetector>().setExploded();
                       
                        GameObject.Find("Game Manager").GetComponent<Victory>().loseGame();
                        
                        Debug.Log("destroy1");
                    }

                }
            }
            //Game over if hit by a tram
            else if (other.collider.CompareTag("Tram"))
            {
            
                //Unfreezes base rotation
                transform.parent.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                //Stop all cars from moving
                CarMovement[] cars = FindObjectsOfType<CarMovement>();
                for (int i = 0; i < cars.Length; i++)
                {
                    // Frees every car's rotation and position, not only this car's.
                    cars[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    cars[i].GetComponent<BoxCollider>().enabled = true;

                }
                //To make certain the explosion and game end only happen once
                if (!gameEnded)
                {
                    Instantiate(explosion, other.contacts[0].point + new Vector3(0, 0.2f, 0), new Quaternion());
                    gameEnded = true;
                    FindObjectOfType<Objects>().deactivateAllFlickeringCollisionItems();
                    
                    GameObject.Find("Game Manager").GetComponent<Victory>().loseGame();
                   
                    if (other.collider.GetComponent<TramMove>() != null)
                    {
                        CompleteAchievements achievementManager = FindObjectOfType<CompleteAchievements>();
                        achievementManager.reportAchievementProgress("TRAM_CRASH", 100, 100); //100% loading bar
                    }

                    Debug.Log("destroy1");
                }
                
            }
        }
    }

    private void FixedUpdate()
    {
        // crashTimer grows only while hasGameFinished is true. The falling-crash sound needs
        // crashTimer above zero, so it never plays before that.
        crashTimerActive = victory.hasGameFinished();
        if (crashTimerActive)
        {
            // In FixedUpdate, deltaTime returns the fixed step, so this adds one physics step per
            // call.
            crashTimer += Time.deltaTime;
        }

        //Allows for another height crash sound if car falls and then raised for a certain height
        if (carBody.velocity.magnitude > 5)
        {
            canCrashAgainHeight = true;
        }

        // The flag makes this run once. Removing it would re-enable collisions every physics step.
        if (!rigidbodyEnabled)
        {
            rigidbodyEnabled = true;
            GetComponent<Rigidbody>().detectCollisions = true;
        }
    }


    /// <summary>
    /// Reuses gameEnded, so marking a detector as exploded also blocks its own later game-over
    /// handling.
    /// </summary>
    public void setExploded()
    {
        gameEnded = true;
    }

    public bool hasExploded()
    {
        return gameEnded;
    }

    private void randomCrashSound()
    { 
        // The integer overload excludes the upper bound, so rand is 0 to 8. That gives nine
        // equally likely sounds, with 8 falling to the else branch.
        int rand = Random.Range(0,9);

        if (rand == 0)
        {
            soundPlayer.playSound(GameData.SoundType.CRASH1);
        }
        else if (rand == 1)
        {
            soundPlayer.playSound(GameData.SoundType.CRASH2);
        }
        else if (rand == 2)
        {
            soundPlayer.playSound(GameData.SoundType.CRASH3);
        }
        else if (rand == 3)
        {
            soundPlayer.playSound(GameData.SoundType.CRASH4);
        }
        else if (rand == 4)
        {
            soundPlayer.playSound(GameData.SoundType.CRASH5);
        }
        else if (rand == 5)
        {
            soundPlayer.playSound(GameData.SoundType.CRASH6);
        }
        else if (rand == 6)
        {
            soundPlayer.playSound(GameData.SoundType.CRASH7);
        }
        else if (rand == 7)
        {
            soundPlayer.playSound(GameData.SoundType.CRASH8);
        }
        else
        {
            soundPlayer.playSound(GameData.SoundType.CRASH9);
        }

    }

}
