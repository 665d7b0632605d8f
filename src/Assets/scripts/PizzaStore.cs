/*
 * Runs a countdown, shortened by the game's difficulty coefficient, before sending the store's van
 * out onto its circle. Start hides each destination marker, scales the spawn and destination times
 * and creates a countdown text that follows this store. On the first Update the store snaps to its
 * angle on the circle, and from then on the timer runs unless paused. When the timer passes
 * spawnTime, CarMovement and PizzaVan are enabled and given the circle, angle, direction and
 * destinations, and the car is registered with the Game Manager; this happens once.
 */
using UnityEngine;

public class PizzaStore : MonoBehaviour {

    public float spawnTime;
    public GameObject[] destinations;
    public float[] destinationTimes;
    public GameObject circle;
    public bool turnClockwise;

    private float anglePosition;
    private float timer;
    private bool pizzaSpawned;
    private bool paused;
    private float difficultyCoefficient;
    private GameObject countdownText;

    private bool firstFrame = true;
    private void Awake()
    {
    }
    // Use this for initialization
    void Start () {
        difficultyCoefficient = GameData.getDifficultyCoefficient();
        // Divides the wait by the coefficient; for example, 10 seconds at a coefficient of 2
        // becomes 5.
        spawnTime *= 1/difficultyCoefficient;
        
        for (int i = 0; i < destinations.Length; i++)
        {
            GameObject top = destinations[i].transform.Find("Indicator").gameObject;
            top.transform.LookAt(Camera.main.transform);
            // Each entry is replaced by its "Destination" child, so the van receives that child,
            // and its parent serves as the marker root.
            destinations[i] = destinations[i].transform.Find("Destination").gameObject;
            Destroy(destinations[i].GetComponent<MeshRenderer>());
            Destroy(destinations[i].GetComponent<MeshFilter>());
            // Keeps every marker hidden until the van spawns, when only the first one is shown
            // again.
            destinations[i].transform.parent.gameObject.SetActive(false);
        }

        for (int i = 0; i < destinationTimes.Length; i++)
        {
            // Scales each time by 1/coefficient + 0.2; at a coefficient of 2 the factor is 0.7, so
            // 10 becomes 7.
            destinationTimes[i] *= (1 / difficultyCoefficient) + 0.2f ;
        }
        transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);

        countdownText = Instantiate<GameObject>(Resources.Load<GameObject>("CountdownText"));
        countdownText.GetComponent<CountdownText>().initialize(CountdownText.CountdownType.PIZZA_STORE, this.gameObject);

        transform.Find("Egzoz").GetComponent<ParticleSystem>().enableEmission = false;
    }

    private void Update()
    {
        //For some reason the Find method use in the Start is executed before the circles are spawned, but if the
        //assignment is done here, still doesn't work. Use a firstFrame flag to guarantee that the assignment is done
        //on the first frame.
        if (firstFrame)
        {
            firstFrame = false;
            // The store reads its angle from the circle only once, and the same angle is then
            // handed to CarMovement at spawn.
            anglePosition = circle.GetComponent<Circle>().getAngleOfObject(gameObject);
            transform.position = circle.GetComponent<Circle>().getPositionFromAngle(anglePosition);
            transform.localRotation = Quaternion.Euler(0, anglePosition, 0);
        }
        if (!pizzaSpawned)
        {
            if (!paused)
            {
                // While paused the timer holds its value, so getRemainingTime holds steady as
                // well.
                timer += Time.deltaTime;
            }
            if (timer > spawnTime)
            {
                CarMovement carMovement = GetComponent<CarMovement>();
                carMovement.enabled = true;
                GetComponent<PizzaVan>().enabled = true;
                carMovement.setActiveCircle(circle);
                carMovement.setAnglePosition(anglePosition);
                carMovement.GetComponent<PizzaVan>().setDestinations(destinations, destinationTimes);
                destinations[0].transform.parent.gameObject.SetActive(true);
                carMovement.changeClockwise(turnClockwise);

                GameObject gameManager = GameObject.Find("Game Manager");
                gameManager.GetComponent<Objects>().addCar(carMovement);
                gameManager.GetComponent<ConvoyManager>().attachCarID(carMovement);
                // Setting this flag stops the timer, so the spawn never repeats.
                pizzaSpawned = true;
                Destroy(countdownText);
            }   
        }
    }

    public void pause(bool enabled)
    {
        paused = enabled;
    }

    public float getRemainingTime()
    {
        // Once the van has spawned this is slightly negative, because the timer stops just after
        // passing spawnTime.
        return spawnTime - timer;
    }
}
