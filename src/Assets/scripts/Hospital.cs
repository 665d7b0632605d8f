/*
 * Runs a countdown on a building that sits on a circle, then releases an ambulance from it. Start
 * scales the spawn and finish times by difficulty, hides the red cross above the building and
 * creates a countdown label. FixedUpdate snaps the building onto the circle on its first step and
 * advances a pausable timer. In the last second before spawning, it flies the cross to its place.
 * At spawnTime it enables the Ambulance and CarMovement components, registers the car with the
 * Game Manager and removes the label.
 */
using UnityEngine;

public class Hospital : MonoBehaviour {

    public float spawnTime;
    public float finishTime;
    public GameObject circle;
    public bool turnClockwise;

    private float pauseCoefficient = 1;

    private float anglePosition;
    private float timer;
    private bool ambulanceSpawned = false;
    private bool firstFrame = true;

    private float difficultyCoefficient;

    private GameObject redCross;
    private Vector3 redCrossDestination;
    private GameObject countdownText;

    private Vector3 crossScaleInit;
    private Vector3 crossScaleFinal;
    private float crossScaleRatio;
    
	void Start () {

        difficultyCoefficient = GameData.getDifficultyCoefficient();
        // Times are divided by the difficulty coefficient, so a coefficient of 2 turns a spawnTime
        // of 10 into 5.
        finishTime = finishTime * (1 / difficultyCoefficient);
        spawnTime = spawnTime * (1 / difficultyCoefficient);

        anglePosition = circle.GetComponent<Circle>().getAngleOfObject(this.gameObject);

        redCross = GameObject.FindGameObjectWithTag("Cross");
        redCross.GetComponent<MeshRenderer>().enabled = false;
        redCrossDestination = redCross.transform.position;

        // The cross starts at three quarters of its scene scale and 1.25 units above the building,
        // and later returns to its scene position and full scale.
        crossScaleInit = redCross.transform.localScale * (3f / 4f);
        crossScaleFinal = redCross.transform.localScale;

        redCross.transform.localScale = crossScaleInit;
        redCross.transform.position = (this.transform.position + new Vector3(0, 1.25f, 0));

        this.transform.position = new Vector3(this.transform.position.x, .05f, this.transform.position.z);

        countdownText = Instantiate((GameObject)Resources.Load("CountdownText"));
        countdownText.GetComponent<CountdownText>().initialize(CountdownText.CountdownType.HOSPITAL, gameObject);

        // Turn off smoke
        transform.Find("Egzoz").GetComponent<ParticleSystem>().enableEmission = false;

    }
	
	void FixedUpdate () {

        if(firstFrame)
        {
            firstFrame = false;

            // The angle is read again on the first physics step, and the building is placed on the
            // circle facing along that angle.
            anglePosition = circle.GetComponent<Circle>().getAngleOfObject(this.gameObject);
            this.transform.position = circle.GetComponent<Circle>().getPositionFromAngle(anglePosition);
            this.transform.localRotation = Quaternion.Euler(0, anglePosition, 0); ;
        }

        // Rotation of the red cross
        if (redCross != null) {
            
            redCross.transform.Rotate(0,(180)*Time.deltaTime,0, Space.Self);
        }

        if (!ambulanceSpawned) {
            // While paused the coefficient is 0, so the timer and getRemainingTime hold still.
            timer += (Time.deltaTime*pauseCoefficient);
            

            // Moves red cross. From building onlies!
            if ( timer > (spawnTime - 1))
            {
                redCross.GetComponent<MeshRenderer>().enabled = true;
                redCross.transform.Translate(0, 8 * Time.deltaTime, 0);
                redCross.transform.position = Vector3.MoveTowards(redCross.transform.position, redCrossDestination, 25 * Time.deltaTime);

                crossScaleRatio += Time.deltaTime * 1.5f;
                redCross.transform.localScale = new Vector3(Mathf.Lerp(crossScaleInit.x, crossScaleFinal.x, crossScaleRatio),
                                                         Mathf.Lerp(crossScaleInit.y, crossScaleFinal.y, crossScaleRatio),
                                                         Mathf.Lerp(crossScaleInit.z, crossScaleFinal.z, crossScaleRatio));
            }

            if (timer > spawnTime) {

                // Because ambulanceSpawned becomes true below, this hand-off runs only once. The
                // cross still turns every step through the rotation above.
                CarMovement carMovement = GetComponent<CarMovement>();

                GetComponent<Ambulance>().enabled = true;
                carMovement.enabled = true;

                carMovement.setActiveCircle(circle);
                carMovement.setAnglePosition(anglePosition);
                carMovement.changeClockwise(turnClockwise);

                // The ambulance receives finishTime already scaled by difficulty in Start.
                carMovement.GetComponent<Ambulance>().initialize(finishTime);

                GameObject gameManager = GameObject.Find("Game Manager");
                gameManager.GetComponent<Objects>().addCar(carMovement);

                gameManager.GetComponent<ConvoyManager>().attachCarID(carMovement);

                ambulanceSpawned = true;

                // Rotation of the red cross
                if (redCross != null) {
                    
                    redCross.transform.Rotate(0,(180)*Time.deltaTime,0, Space.Self);
                }

                Destroy(countdownText);

            }
        }
	}

    public void pause(bool paused)
    {
        if (paused)
        {
            pauseCoefficient = 0;
        }
        else
        {
            pauseCoefficient = 1;
        }
    }

    public float getRemainingTime()
    {
        // After spawning, the timer stops advancing, so this stays fixed at a value at or just
        // below zero.
        return spawnTime - timer;
    }
}
