/*
 * Hides the students and holds a bus at the school until a countdown runs out, then releases it
 * onto its circle. Start scales the delay by the difficulty coefficient and creates the countdown
 * label. FixedUpdate first snaps the school onto the circle and counts time. At spawnTime it turns
 * on the car and bus logic, registers the car with the Game Manager and reveals the students.
 * Later it stops the bus once it returns near its starting point.
 */
using UnityEngine;

public class School : MonoBehaviour {

    public float spawnTime;
    public int maxNumberOfStudents;

    GameObject[] destinations;

    public GameObject circle;
    public bool turnClockwise;
    private float anglePosition;

    float timer;
    bool busSpawned;
    float difficultyCoefficient;
    bool firstFrame = true;

    GameObject countdownText;

    Vector3 initialPosition;
    CarMovement car;

    float oneRoundTimer;

	// Use this for initialization
	void Start () {
        car = GetComponent<CarMovement>();
        difficultyCoefficient = GameData.getDifficultyCoefficient();
        // Scales the delay inversely with difficulty: a spawnTime of 10 with a coefficient of 2
        // becomes 5 seconds.
        spawnTime *= 1.0f / difficultyCoefficient;

        anglePosition = circle.GetComponent<Circle>().getAngleOfObject(gameObject);
        // Every object tagged Student is a bus destination; their parent objects stay hidden until
        // the bus spawns.
        destinations = GameObject.FindGameObjectsWithTag("Student");
        countdownText = Instantiate(Resources.Load<GameObject>("CountdownText"));
        countdownText.GetComponent<CountdownText>().initialize(CountdownText.CountdownType.SCHOOL, gameObject);

        for (int i = 0; i < destinations.Length; i++) {
            destinations[i].transform.parent.gameObject.SetActive(false);

            Transform student = destinations[i].transform.parent.Find("Student");
            student.position = new Vector3(student.position.x, 0.15f, student.position.z);
        }

        transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
        // Captured at the lowered height, before the first FixedUpdate snaps the school onto the
        // circle; the stop check below measures distance to this point.
        initialPosition = transform.position;

        transform.Find("Egzoz").GetComponent<ParticleSystem>().enableEmission = false;
    }

    private void FixedUpdate()
    {
        //if bus is not spawned yet
        if (!busSpawned)
        {
            //set angle position on the first frame
            if (firstFrame)
            {
                firstFrame = false;

                // Read again on the first physics step so the snapped position and rotation use
                // the circle's current angle for this object.
                anglePosition = circle.GetComponent<Circle>().getAngleOfObject(gameObject);
                transform.position = circle.GetComponent<Circle>().getPositionFromAngle(anglePosition);
                transform.localRotation = Quaternion.Euler(0, anglePosition, 0);
            }

            timer += Time.deltaTime;
            if (timer > spawnTime)
            {
                // Spawning happens once: busSpawned flips below, so later steps take the else
                // branch.
                car.enabled = true;
                GetComponent<Bus>().enabled = true;

                car.setActiveCircle(circle);
                car.setAnglePosition(anglePosition);
                car.changeClockwise(turnClockwise);
                car.GetComponent<Bus>().setDestinations(destinations, maxNumberOfStudents);

                GameObject gameManager = GameObject.Find("Game Manager");
                gameManager.GetComponent<Objects>().addCar(car);
                gameManager.GetComponent<ConvoyManager>().attachCarID(car);
                busSpawned = true;

                for (int i = 0; i < destinations.Length; i++) {
                    destinations[i].transform.parent.gameObject.SetActive(true);
                }                

                Destroy(countdownText);
            }
        }
        //else if bus is spawned
        else {
            // Scaled by difficulty, so at coefficient 2 the 2.0 threshold below passes after one
            // second of play; it is never reset, so once passed the check runs on every step while
            // the car is on this circle.
            oneRoundTimer += Time.deltaTime * difficultyCoefficient;

            //if bus has just completed a round
            if (car.getActiveCircle() == circle && oneRoundTimer > 2.0f)
            {
                car.deactivateReverseMarkMesh();

                // Within 0.25 units of the starting point the car stops moving.
                if(Vector3.Distance(car.transform.position, initialPosition) < 0.25f)
                {
                    car.enabled = false;
                }
            }
        }
	}

    /// <summary>
    /// Stays at its last small negative value once the bus spawns, because timer stops advancing
    /// after that.
    /// </summary>
    public float getRemainingTime()
    {
        return spawnTime - timer;
    }
}
