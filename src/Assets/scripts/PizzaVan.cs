/*
 * Drives a delivery vehicle through a timed sequence of stops. setDestinations supplies stop
 * markers and time limits and must be called before this object's first Update, which reads those
 * arrays. Each frame, reaching the current marker starts a park sequence in three phases: waiting,
 * animating, then parking out. Car movement is suspended until the last phase ends. In parallel, a
 * timer fills the current stop's indicator and, once it passes that stop's limit, fails the pizza
 * star and removes all remaining stops. Reaching past the last stop reports completion to Victory
 * instead.
 */
using UnityEngine;

public class PizzaVan : MonoBehaviour {

    private GameObject[] pizzaDestinations;

    /// <summary>
    /// waitTimer, animationTimer and the three phase flags form the park sequence. At most one of
    /// waiting, isAnimating and parkingOut is true once a transition finishes.
    /// </summary>
    private float waitTimer;
    private bool waiting;
    private float animationTimer;
    private bool isAnimating;
    private bool parkingOut;
    private float cooldownTimer;

    /// <summary>
    /// Phase lengths in difficulty-scaled seconds. Timers advance by deltaTime times
    /// difficultyCoefficient, so with a coefficient of 2 each WAIT_TIME phase lasts 1 real second.
    /// </summary>
    private const float WAIT_TIME = 2f;
    private const float PARKING_TIME = 0.37f;

    private CarMovement carMovement;
    private ManageCarDistance manageCarDistance;
    private CarDetector carDetector;

    /// <summary>
    /// Index into pizzaDestinations and pizzaTimes. It reaches their length only when every stop is
    /// served.
    /// </summary>
    private int currentDestination;
    private bool deliveriesCompleted;

    /// <summary>
    /// Counts unscaled seconds since the current stop became active and resets on each delivery.
    /// </summary>
    private float pizzaTimer;
    private float[] pizzaTimes;
    private bool failed;
    private Victory victory;

    private bool crashed;

    private string park;

    private Animator animator;
    private Vector3 oldPosition;
    private Quaternion oldRotation;

    private PlaySounds soundPlayer;

    private float difficultyCoefficient;

    private GameObject indicatorBack;
    private GameObject indicatorMain;

    /// <summary>
    /// Set once a delayed blob activation has been scheduled, and cleared by parkTrigger so the
    /// blob reappears after the next park.
    /// </summary>
    private bool blobModified;
    private BlobRotateActivator blob;
    private float blobTimer;

    private MeshRenderer frontRenderer;

    void Start () {

        difficultyCoefficient = GameData.getDifficultyCoefficient();
        victory = GameObject.Find("Game Manager").GetComponent<Victory>();
        soundPlayer = GameObject.Find("Audio").GetComponent<PlaySounds>();
        carMovement = GetComponent<CarMovement>();
        manageCarDistance = GetComponent<ManageCarDistance>();
        carDetector = GetComponentInChildren<CarDetector>();
        animator = GetComponent<Animator>();

        // Scales animation speed the same way the phase timers are scaled.
        animator.speed = 1 * difficultyCoefficient;

        blob = transform.GetComponentInChildren<BlobRotateActivator>();
    }
	
	// Update is called once per frame
	void Update () {
        // isNearCurrentDestination advances currentDestination when it returns true, so the code
        // below sees the next stop's index.
        if (isNearCurrentDestination() && !deliveriesCompleted)
        {
            //Deliver pizza
            waiting = true;
            carMovement.enabled = false;
            carDetector.enabled = false;
            manageCarDistance.enabled = false;

            park = parkTrigger();
            animator.SetTrigger(park);
            animator.SetBool("Idle", false);

            // Turns off the child colliders named Back for the duration of the park and turns them
            // back on when the animation phase ends.
            BoxCollider[] boxColliders = GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i < boxColliders.Length; i++)
            {
                if (boxColliders[i].name == "Back")
                {
                    boxColliders[i].enabled = false;
                }
            }

            // Keeps a lifetime delivery count in PlayerPrefs and reports it against the 25, 50 and
            // 100 goals.
            int pizzasDelivered = PlayerPrefs.GetInt("totalPizzas") + 1;
            PlayerPrefs.SetInt("totalPizzas", pizzasDelivered);
            PlayerPrefs.Save();
            CompleteAchievements achivs = FindObjectOfType<CompleteAchievements>();
            achivs.reportAchievementProgress("PIZZAS_25", pizzasDelivered, 25);
            achivs.reportAchievementProgress("PIZZAS_50", pizzasDelivered, 50);
            achivs.reportAchievementProgress("PIZZAS_100", pizzasDelivered, 100);
        }
        if (waiting)
        {
            // When waiting ends, the detector and spacing components come back on, but movement
            // stays off until parking out finishes.
            waitTimer += Time.deltaTime * difficultyCoefficient;
            if (waitTimer > WAIT_TIME)
            {
                //Wait for animation
                waitTimer = 0f;
                waiting = false;
                animator.speed = 1 * difficultyCoefficient;
                isAnimating = true;
                carDetector.enabled = true;
                manageCarDistance.enabled = true;
            }
        }
        if (isAnimating)
        {
            animationTimer += Time.deltaTime * difficultyCoefficient;
            // animationTimer is shared with parkingOut. Resetting it here makes the parking-out
            // phase start from zero, and that phase already advances in this same frame.
            if (animationTimer > WAIT_TIME)
            {
                Animator animator = GetComponent<Animator>();
                animator.speed = 1 * difficultyCoefficient;
                animator.SetBool("Idle", true);
                isAnimating = false;
                animationTimer = 0f;
                parkingOut = true;

                BoxCollider[] boxColliders = GetComponentsInChildren<BoxCollider>();
                for (int i = 0; i < boxColliders.Length; i++)
                {
                    if (boxColliders[i].name == "Back")
                    {
                        boxColliders[i].enabled = true;
                    }
                }
            }
        }
        // The final phase lasts PARKING_TIME before movement resumes.
        if (parkingOut)
        {
            animationTimer += Time.deltaTime * difficultyCoefficient;
            if (animationTimer > PARKING_TIME)
            {
                parkingOut = false;
                animationTimer = 0f;
                carMovement.enabled = true;
            }
        }

        // True on the first frame as well, so the blob first appears about one second after start.
        if (!parkingOut && !waiting && !isAnimating && !blobModified)
        {
            blobModified = true;
            Invoke("ActivateBlob", 1f);
        }

        if (!failed && !deliveriesCompleted)
        {
            pizzaTimer += Time.deltaTime;

            // While time remains, the cutoff is the elapsed fraction. For example, 3 s of a 12 s
            // limit gives 0.25.
            if (currentDestination < pizzaTimes.Length && pizzaTimer < pizzaTimes[currentDestination] && indicatorMain != null)
            {
                //Update pizza UI percentage
                frontRenderer.material.SetFloat("_Cutoff", pizzaTimer / pizzaTimes[currentDestination]);
                // Keeps the back indicator aligned with the main one, offset 0.05 along its own
                // negative z axis.
                indicatorBack.transform.localPosition = indicatorMain.transform.localPosition;
                indicatorBack.transform.localScale = indicatorMain.transform.localScale;
                indicatorBack.transform.localRotation = indicatorMain.transform.localRotation;
                indicatorBack.transform.Translate(0, 0, -0.05f, Space.Self);
            }
            else if (currentDestination < pizzaTimes.Length)
            {
                // Entered once the limit is reached, or when indicatorMain is null while stops
                // remain. Setting failed stops this block from running again.
                failed = true;
                victory.winStar(Victory.VictoryConditions.PIZZA, false);
                
                // Destroyed markers then compare equal to null, so isNearCurrentDestination can no
                // longer advance.
                for (int i = 0; i < pizzaDestinations.Length; i++)
                {
                    if (pizzaDestinations[i] != null)
                    {
                        Destroy(pizzaDestinations[i].transform.parent.gameObject);
                    }
                }
            }
        }

        // Pins the object to the position captured in hasCrashed on every frame after a crash.
        if (crashed)
        {
            animator.applyRootMotion = true;
            transform.position = oldPosition;
        }
    }

    /// <summary>
    /// Keeps references to the caller's arrays. pizzaTimes is indexed in step with
    /// pizzaDestinations, and both must have at least currentDestination + 1 entries here.
    /// </summary>
    public void setDestinations(GameObject[] destinations, float[] destinationTimes)
    {
        pizzaDestinations = destinations;
        pizzaTimes = destinationTimes;

        indicatorBack = pizzaDestinations[currentDestination].transform.parent.Find("IndicatorBack").gameObject;
        indicatorMain = pizzaDestinations[currentDestination].transform.parent.Find("Indicator").gameObject;

        exchangeFrontBackMaterials();

    }

    /// <summary>
    /// Chooses which indicator renderer receives the cutoff. It compares each indicator's distance
    /// to the main camera and, when the main indicator is at least as close, swaps their first
    /// materials.
    /// </summary>
    private void exchangeFrontBackMaterials()
    {
        Vector3 indicatorBackPosition = indicatorBack.transform.position;
        Vector3 indicatorMainPosition = indicatorMain.transform.position;
        float distanceCamToback = Vector3.Distance(Camera.main.transform.position, indicatorBackPosition);
        float distanceCamToMain = Vector3.Distance(Camera.main.transform.position, indicatorMainPosition);

        if (distanceCamToback < distanceCamToMain)
        {
            frontRenderer = indicatorMain.GetComponent<MeshRenderer>();
        }
        else
        {
            Debug.Log("MAIN CLOSER");
            Material[] backMaterials = indicatorBack.GetComponent<MeshRenderer>().materials;
            Material[] mainMaterials = indicatorMain.GetComponent<MeshRenderer>().materials;
            // Each renderer ends up with a single-element material array holding the other's first
            // material, and any further materials are dropped.
            Material[] newMainMaterials = new Material[1];
            Material[] newBackMaterials = new Material[1];
            newMainMaterials[0] = backMaterials[0];
            newBackMaterials[0] = mainMaterials[0];
            //Swap indicator front back materials so front is always closer to camera
            indicatorBack.GetComponent<MeshRenderer>().materials = newBackMaterials;
            indicatorMain.GetComponent<MeshRenderer>().materials = newMainMaterials;

            frontRenderer = indicatorBack.GetComponent<MeshRenderer>();
        }
    }

    /// <summary>
    /// Returns true only on the frame a stop is reached. Running past the last stop marks
    /// completion, notifies Victory once and returns false.
    /// </summary>
    private bool isNearCurrentDestination()
    {
        if (!deliveriesCompleted)
        {
            if (currentDestination >= pizzaDestinations.Length)
            {
                deliveriesCompleted = true;
                victory.changeStarText(Victory.VictoryConditions.PIZZA, string.Empty);
                victory.pizzasDelivered();
            }
            else if (pizzaDestinations[currentDestination] != null &&
                Vector3.Distance(transform.position, pizzaDestinations[currentDestination].transform.position) < 1f)
            {
                // Removes the whole marker group, including its indicators, then makes the next
                // stop current.
                Destroy(pizzaDestinations[currentDestination].transform.parent.gameObject);
                currentDestination++;

                if (currentDestination < pizzaDestinations.Length)
                {
            
                    indicatorBack = pizzaDestinations[currentDestination].transform.parent.Find("IndicatorBack").gameObject;
                    indicatorMain = pizzaDestinations[currentDestination].transform.parent.Find("Indicator").gameObject;
                    exchangeFrontBackMaterials();
                }
                
                // Shows the next stop's marker group, which may start inactive.
                if (currentDestination < pizzaDestinations.Length)
                {
                    pizzaDestinations[currentDestination].transform.parent.gameObject.SetActive(true);

                }
                // Gives each stop its own full time limit.
                pizzaTimer = 0f;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs after the delivery index has advanced, so currentDestination - 1 is the stop just
    /// reached. Before choosing the park direction, it detaches this car from its convoy neighbours
    /// in both directions.
    /// </summary>
    private string parkTrigger()
    {
        CarMovement carMovement = GetComponent<CarMovement>();
        soundPlayer.playSound(GameData.SoundType.PIZZA);
        bool onInnerCircle = pizzaDestinations[currentDestination - 1].GetComponent<PizzaDestination>().onInnerCircle;
        CarMovement carMov = GetComponent<CarMovement>();
        if (carMov.getNextCar() != null)
        {
            carMov.getNextCar().setPreviousCar(null);
            carMov.setNextCar(null);
        }
        if (carMov.getPreviousCar() != null)
        {
            carMov.getPreviousCar().setNextCar(null);
            carMov.getPreviousCar().cancelMemberOfConvoy();
            carMov.setPreviousCar(null);
        }
        carMov.cancelMemberOfConvoy();
        blobModified = false;
        blob.gameObject.SetActive(false);

        // Clockwise travel with an inner-circle stop parks right, and an outer-circle stop parks
        // left. Counterclockwise travel swaps the two.
        if (carMovement.isTurningClockwise())
        {
            if (onInnerCircle)
                return "ParkRight";
            else
                return "ParkLeft";
        }
        else
        {
            if (onInnerCircle)
                return "ParkLeft";
            else
                return "ParkRight";
        }
    }

    /// <summary>
    /// Only the first call records the Model child's world position, so later crashes keep the
    /// original pin point.
    /// </summary>
    public void hasCrashed()
    {
        if (!crashed)
        {
            Transform model = transform.Find("Model");
            oldPosition = new Vector3(model.position.x, model.position.y, model.position.z);
            crashed = true;
        }
    }

    /// <summary>
    /// Goes negative once the limit passes. It must not be called after the last delivery, because
    /// the index would then be past the end of pizzaTimes.
    /// </summary>
    public float getRemainingTime()
    {
        return pizzaTimes[currentDestination] - pizzaTimer;
    }

    /// <summary>
    /// Called through Invoke by name from Update, one second after scheduling.
    /// </summary>
    private void ActivateBlob()
    {
        blob.gameObject.SetActive(true);
    }
}
