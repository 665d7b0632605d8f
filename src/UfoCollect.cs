/*
 * Runs the UFO abduction sequence that ends a level. Start builds a list of slow, average and fast
 * cars by walking the convoy back from the front car, and points the UFO at the first one. Each
 * FixedUpdate the UFO chases the current car, turns smoothly toward it, and within reach pulls it
 * up in a particle beam while shrinking and spinning it. When the car is high or small enough, it
 * is deactivated and the next one is taken; once the list runs out, the scene is rescanned once
 * for leftover cars. After that, a final flight toward the camera starts the camera zoom, and
 * finishFlying shows the GUI, saves counts and achievements, and destroys the UFO.
 */
using System.Collections.Generic;
using UnityEngine;

public class UfoCollect : MonoBehaviour {

    /// <summary>
    /// Eligible cars in abduction order; checkIfAnyRemainingCars replaces it with the leftover cars
    /// for a second pass.
    /// </summary>
    private List<GameObject> cars;
    private GameObject currentCar;
    private float carFloatSpeed;
    private float ufoSpeed;
    private float carFloatSpeedInitial = 5f;
    private float ufoSpeedInitial = 25f;
    /// <summary>
    /// Flipped for each new car, so consecutive cars spin in opposite directions while being pulled
    /// up.
    /// </summary>
    private float rotationDirection = 1f;
    private bool allCollected;
    /// <summary>
    /// Index of the next car to take from cars, not of currentCar: sortCars sets it to 1 because
    /// cars[0] is already current, and the rescan resets it to 0.
    /// </summary>
    private int carIndex;

    /// <summary>
    /// Speed of the first car, read in sortCars and forced onto every car trailing the one being
    /// abducted.
    /// </summary>
    private float initialCarSpeed;
    private float floatTimer;
    /// <summary>
    /// Time spent chasing the current car; after 2 seconds the UFO starts accelerating.
    /// </summary>
    private float catchTimer;

    private Vector3 finalAnimationStartPosition;
    private Vector3 finalAnimationCurvePosition;
    private bool startFinalAnimation;

    /// <summary>
    /// Signed degrees per axis from the UFO's orientation to facing the camera, spread over
    /// TIMER_TIME_FINISH seconds in the final phase.
    /// </summary>
    private float stepSizeX;
    private float stepSizeY;
    private float stepSizeZ;
    private float rotateTimer;
    private float TIMER_TIME_FINISH = 0.55f;
    private Vector3 initialRot;

    /// <summary>
    /// Progress of the final flight, growing from 0 toward 1 over finalTime seconds.
    /// </summary>
    private float curveRatio;
    private int counter;
    private const float UFO_SPEED_FINAL = 42f;
    /// <summary>
    /// Number of fixed steps the UFO keeps closing on the camera after the zoom has started.
    /// </summary>
    private const int COUNTER_FRAMES = 15;
    private float finalTime;
    /// <summary>
    /// Set after the one rescan for leftover cars; the next time the list runs out, the final phase
    /// begins.
    /// </summary>
    private bool checkedRemaining;

    private float highFlyTimer;
    private PlaySounds soundPlayer;

    private int numberOfAbductions;

    private ParticleSystem holo;

    private bool ufoExitedCollision;
    private bool ufoEnteredCollision;
    private float ufoCollisionTimer;
    private const float UFO_COLLISION_TIME = 0.5f;

    /// <summary>
    /// Reused for two sounds: HOLO_PULL plays once per approach to a car, and SPACESHIP_PASS_SECOND
    /// plays once after the zoom starts.
    /// </summary>
    private bool soundPlayed;
    private bool soundPlayed2;

    void Start()
    {
        soundPlayer = FindObjectOfType<PlaySounds>();
        // Must run before the first FixedUpdate, which reads currentCar without checking it.
        sortCars();
        transform.position = new Vector3(transform.position.x, 18.5f, transform.position.z);
        numberOfAbductions = FindObjectOfType<PauseMenu>().getNumberOfAbductions();

        // Re-enables every active MeshCollider in the scene.
        MeshCollider[] meshColliders = FindObjectsOfType<MeshCollider>();

        for (int i = 0; i < meshColliders.Length; i++)
        {
            meshColliders[i].enabled = true;
        }

        
        soundPlayer.playSound(GameData.SoundType.SPACESHIP_PASS_FIRST);
        // The beam particles are found by child path and stay hidden until a car is first within
        // reach.
        holo = transform.Find("Ufo/Particle System").GetComponent<ParticleSystem>();
        holo.enableEmission = false;
        holo.gameObject.SetActive(false);
    
}

    void FixedUpdate()
    {
        if (!allCollected)
        {
            catchTimer += Time.deltaTime;
            // Example: after 4 seconds on one car, ufoSpeed is 25 + 3 × 2 = 31, so each step
            // covers 1.35 × 31 × deltaTime.
            if (catchTimer > 2)
            {
                ufoSpeed += 3 * Time.deltaTime;
            }
            transform.position = Vector3.MoveTowards(transform.position, currentCar.transform.position, 1.35f * ufoSpeed * Time.deltaTime);
            // MoveTowards aims at the car's full 3D position, so the height is clamped to keep the
            // UFO hovering at least 3 units up.
            if (transform.position.y < 3)
            {
                transform.position = new Vector3(transform.position.x, 3, transform.position.z);
            }
            // Starting from 5 and growing 2 per second, this passes 9 about two seconds after each
            // reset, which switches the car from a straight lift to being drawn into the UFO.
            carFloatSpeed += 2 * Time.deltaTime;
            rotateSmooth();

            Vector2 ufoPos = new Vector2(transform.position.x, transform.position.z);
            Vector2 carPos = new Vector2(currentCar.transform.position.x, currentCar.transform.position.z);

            // Reach is judged on the ground plane only, ignoring the UFO's height above the car.
            float distance = Vector2.Distance(ufoPos, carPos);
            if (distance < 1)
            {
                // The abduction record and pull sound happen once per approach; the flag resets
                // whenever the car drifts out of reach.
                if (!soundPlayed)
                {
                    enlistAbductedCar(currentCar.GetComponent<CarMovement>());
                    soundPlayed = true;
                    soundPlayer.playSound(GameData.SoundType.HOLO_PULL);
                }
                currentCar.GetComponent<CarMovement>().setAbduction();
                currentCar.GetComponent<BoxCollider>().enabled = false;

                holo.enableEmission = false;
                holo.gameObject.SetActive(true);
                holo.enableEmission = true; 
                if (carFloatSpeed < 9)
                {
                    currentCar.transform.Translate(0, carFloatSpeed * Time.deltaTime, 0);
                }
                else
                {
                    Vector3 newPos = Vector3.MoveTowards(currentCar.transform.position, gameObject.transform.position, carFloatSpeed * Time.deltaTime);
                    currentCar.transform.position = newPos;
                }
                // Each axis shrinks by 1 per second, so a car at scale 1 falls below the 0.01
                // threshold after about 0.99 seconds.
                currentCar.transform.localScale -= new Vector3(1, 1, 1) * Time.deltaTime;
                currentCar.transform.Rotate(0, rotationDirection * 120 * Time.deltaTime, 0);
                // Follows getPreviousCar links from the current car and sets each trailing car to
                // initialCarSpeed on every step of the abduction.
                CarMovement previousCar = currentCar.GetComponent<CarMovement>().getPreviousCar();
                while(previousCar != null)
                {
                    previousCar.setSpeed(initialCarSpeed);
                    previousCar = previousCar.getPreviousCar();
                }
            }
            else
            {
                holo.playbackSpeed = 5;
                holo.enableEmission = false;
                soundPlayed = false;
            }

            // The car counts as taken once it is above 2.5 or almost fully shrunk.
            if (currentCar.transform.position.y > 2.5f || currentCar.transform.localScale.x < 0.01f)
            {
                GameObject previousCar = currentCar;
                if (carIndex < cars.Count)
                {
                    // The finished car leaves the convoy before the next car becomes current and
                    // the chase speeds and timer reset.
                    currentCar.GetComponent<CarMovement>().cancelMemberOfConvoy();
                    rotationDirection = -rotationDirection;
                    currentCar = cars[carIndex];
                    carIndex++;
                    carFloatSpeed = carFloatSpeedInitial;
                    ufoSpeed = ufoSpeedInitial;
                    catchTimer = 0;
                }
                else
                {
                    // The first time the list runs out, the scene is rescanned instead; only on
                    // the second exhaustion does the final phase begin.
                    if (checkedRemaining)
                    {
                        allCollected = true;
                        holo.enableEmission = false;
                        holo.playbackSpeed = 3;
                        Camera.main.nearClipPlane = 0.3f;
                        //DETERMINE WHAT THE FINAL POSITION IS
                        Vector3 initialCamPosition = Camera.main.transform.position;
                        // The camera is moved 30 and then 50 units along its own forward axis to
                        // read two points in front of it, and it is restored after each move. The
                        // start point is also raised 0.5.
                        Camera.main.transform.Translate(0f, 0f, 30, Space.Self);
                        finalAnimationStartPosition = Camera.main.transform.position + new Vector3(0, 0.5f, 0);
                        Camera.main.transform.position = initialCamPosition;
                        Camera.main.transform.Translate(0f, 0f, 50, Space.Self);
                        finalAnimationCurvePosition = Camera.main.transform.position;
                        Camera.main.transform.position = initialCamPosition;
                        // Fills initialRot and the step sizes used by the final-phase rotation, so
                        // it must run before allCollected takes effect on the next step.
                        findStepSizeForCameraLookAt();
                        ufoSpeed = UFO_SPEED_FINAL;
                        float finalDistance = Vector3.Distance(transform.position, finalAnimationStartPosition);
                        // Example: at 84 units from the start point, finalTime is 84 / 42 = 2
                        // seconds, so curveRatio reaches 1 after two seconds.
                        finalTime = finalDistance / UFO_SPEED_FINAL;
                    }
                    else
                    {
                        checkIfAnyRemainingCars();
                        checkedRemaining = true;
                    }
                }
                // Runs on every branch, after the list has been updated. The rescan therefore
                // still sees this car as active, which is why it excludes currentCar by name.
                previousCar.SetActive(false);
            }
                
        }
        else
        {
            if (!startFinalAnimation)
            {
                // Arrival within 0.125 of the start point triggers the camera zoom once and cuts
                // the speed by a third.
                if (Vector3.Distance(finalAnimationStartPosition, transform.position) < 0.125f) 
                {
                    Camera.main.GetComponent<CameraEndZoom>().startZooming();
                    startFinalAnimation = true;
                    ufoSpeed = ufoSpeed * 0.66f;
                }
                else
                {
                    transform.Find("Ufo/Zero").GetComponent<Animator>().SetTrigger("Finish");
                    // Lerp clamps curveRatio to [0,1]. Example at 0.25: ufoSpeed is 42 × 0.25 =
                    // 10.5, halved to 5.25 because it is under 21, and curveSpeed is 21 × 0.4 =
                    // 8.4. Past 1, the speeds stay at 42 and 2.1.
                    float curveSpeed = 21 * Mathf.Lerp(0.5f, 0.1f, curveRatio);
                    ufoSpeed = UFO_SPEED_FINAL * Mathf.Lerp(0f, 1f, curveRatio);
                    if (ufoSpeed < 21f)
                    {
                        ufoSpeed = ufoSpeed / 2;
                    }
                    // Two moves in one step, toward the start point and toward the farther curve
                    // point, bend the path instead of flying straight.
                    transform.position = Vector3.MoveTowards(transform.position, finalAnimationStartPosition, ufoSpeed * Time.deltaTime);
                    transform.position = Vector3.MoveTowards(transform.position, finalAnimationCurvePosition, curveSpeed * Time.deltaTime);
                    curveRatio += Time.deltaTime / finalTime;
                    // Adding step / 0.55 per second for 0.55 seconds turns each axis by its full
                    // step size; after that, the UFO simply faces the camera every step.
                    if (rotateTimer < TIMER_TIME_FINISH)
                    {
                        initialRot.x += 1 / TIMER_TIME_FINISH * stepSizeX * Time.deltaTime;
                        initialRot.y += 1 / TIMER_TIME_FINISH * stepSizeY * Time.deltaTime;
                        initialRot.z += 1 / TIMER_TIME_FINISH * stepSizeZ * Time.deltaTime;
                        transform.eulerAngles = new Vector3(initialRot.x, initialRot.y, initialRot.z);
                        rotateTimer += Time.deltaTime;
                    }
                    else
                    {
                        transform.LookAt(Camera.main.transform);
                        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
                    }
                }
                soundPlayed = false;
            }
            else
            {
                // Speed decays by 0.7% per step, and the approach to the camera stops after
                // COUNTER_FRAMES steps.
                ufoSpeed = ufoSpeed * 0.993f;
                Animator ufoAnim = GetComponent<Animator>();
                ufoAnim.enabled = true;
                ufoAnim.SetTrigger("Finish");
                if (!soundPlayed)
                {
                    soundPlayed = true;
                    soundPlayer.playSound(GameData.SoundType.SPACESHIP_PASS_SECOND);
                }
                if(counter < COUNTER_FRAMES)
                {
                    transform.position = Vector3.MoveTowards(transform.position, Camera.main.transform.position, ufoSpeed * Time.deltaTime);
                    counter++;
                }
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }

    /// <summary>
    /// Shows the end GUI, stores the abduction total and achievements, then removes the UFO.
    /// </summary>
    public void finishFlying()
    {
        FindObjectOfType<CameraEndZoom>().showGUI();
        saveValues(cars.Count);
        Destroy(gameObject);
    }

    /// <summary>
    /// Records the current Euler angles, calls LookAt on the camera to read the target angles, then
    /// restores the original orientation. For each axis it normalises both angles into [0,360] and
    /// takes the signed short-way difference.
    /// </summary>
    private void findStepSizeForCameraLookAt()
    {
         float initialRotX = transform.eulerAngles.x;
         float initialRotY = transform.eulerAngles.y;
         float initialRotZ = transform.eulerAngles.z;
         transform.LookAt(Camera.main.transform);
         float newRotX = transform.eulerAngles.x;
         float newRotY = transform.eulerAngles.y;
         float newRotZ = transform.eulerAngles.z;

        while (initialRotX < 0)
        {
            initialRotX += 360;
        }
        while (newRotX < 0)
        {
            newRotX += 360;
        }
        while (initialRotX > 360)
        {
            initialRotX -= 360;
        }
        while (newRotX > 360)
        {
            newRotX -= 360;
        }
        // Example: from 350 to 10, the raw difference is -340, which exceeds 180 in size, so the
        // step becomes 360 - 340 = 20.
        if (initialRotX > 180 && newRotX < 180)
        {
            
            float newStepSize = -(initialRotX-newRotX);
            if (Mathf.Abs(newStepSize) > 180)
            {
                stepSizeX = 360 + newStepSize;
            }
            else
            {
                stepSizeX = newStepSize;
            }
        }
        else if (initialRotX < 180 && newRotX > 180)
        {
            // Example: from 10 to 350, the raw difference is 340, so the step becomes -(360 - 340)
            // = -20.
            float newStepSize = newRotX - initialRotX;
            if (Mathf.Abs(newStepSize) > 180)
            {
                stepSizeX = -(360 - newStepSize);
            }
            else
            {
                stepSizeX = newStepSize;
            }
        }
        else 
        {
            // Both angles lie on the same side of 180, so the plain difference is already within
            // ±180.
            stepSizeX = newRotX - initialRotX;
        }
        while (initialRotY < 0)
        {
            initialRotY += 360;
        }
        while (newRotY < 0)
        {
            newRotY += 360;
        }
        while (initialRotY > 360)
        {
            initialRotY -= 360;
        }
        while (newRotY > 360)
        {
            newRotY -= 360;
        }
        if (initialRotY > 180 && newRotY < 180)
        {
            float newStepSize = -(initialRotY - newRotY);
            if (Mathf.Abs(newStepSize) > 180)
            {
                stepSizeY = 360 + newStepSize;
            }
            else
            {
                stepSizeY = newStepSize;
            }
        }
        else if (initialRotY < 180 && newRotY > 180)
        {
            float newStepSize = newRotY - initialRotY;
            if (Mathf.Abs(newStepSize) > 180)
            {
                stepSizeY = -(360 - newStepSize);
            }
            else
            {
                stepSizeY = newStepSize;
            }
        }
        else
        {
            stepSizeY = newRotY - initialRotY;
        }
        while (initialRotZ < 0)
        {
            initialRotZ += 360;
        }
        while (newRotZ < 0)
        {
            newRotZ += 360;
        }
        while (initialRotZ > 360)
        {
            initialRotZ -= 360;
        }
        while (newRotZ > 360)
        {
            newRotZ -= 360;
        }
        if (initialRotZ > 180 && newRotZ < 180)
        {
            float newStepSize = -(initialRotZ - newRotZ);
            if (Mathf.Abs(newStepSize) > 180)
            {
                stepSizeZ = 360 + newStepSize;
            }
            else
            {
                stepSizeZ = newStepSize;
            }
        }
        else if (initialRotZ < 180 && newRotZ > 180)
        {
            float newStepSize = newRotZ - initialRotZ;
            if (Mathf.Abs(newStepSize) > 180)
            {
                stepSizeZ = -(360 - newStepSize);
            }
            else
            {
                stepSizeZ = newStepSize;
            }
        }
        else
        {
            stepSizeZ = newRotZ - initialRotZ;
        }

        // The normalised start angles become the base the final phase adds the steps to.
        initialRot = new Vector3(initialRotX, initialRotY, initialRotZ);
        transform.eulerAngles = new Vector3(initialRotX, initialRotY, initialRotZ);
    }

    /// <summary>
    /// Turns only around Y toward the current car, using the same short-way difference as
    /// findStepSizeForCameraLookAt. Each step covers 1.5 × difference × deltaTime, so the turn
    /// eases in: 60° off at deltaTime 0.02 turns 1.8°. Pitch and roll are forced to 0.
    /// </summary>
    private void rotateSmooth()
    {

        var initialRotY = transform.eulerAngles.y;
        transform.LookAt(currentCar.transform);
        float targetY = transform.eulerAngles.y;
        while (initialRotY < 0)
        {
            initialRotY += 360;
        }
        while (targetY < 0)
        {
            targetY += 360;
        }
        while (initialRotY > 360)
        {
            initialRotY -= 360;
        }
        while (targetY > 360)
        {
            targetY -= 360;
        }
        float stepY;
        if (initialRotY > 180 && targetY < 180)
        {
            float newStepSize = -(initialRotY - targetY);
            if (Mathf.Abs(newStepSize) > 180)
            {
                stepY = 360 + newStepSize;
            }
            else
            {
                stepY = newStepSize;
            }
        }
        else if (initialRotY < 180 && targetY > 180)
        {
            float newStepSize = targetY - initialRotY;
            if (Mathf.Abs(newStepSize) > 180)
            {
                stepY = -(360 - newStepSize);
            }
            else
            {
                stepY = newStepSize;
            }
        }
        else
        {
            stepY = targetY - initialRotY;
        }
        float rotY = initialRotY + stepY * 1.5f * Time.deltaTime;
        transform.eulerAngles = new Vector3(0, rotY, 0);
    }

    private void saveValues(int value)
    {
        // Adds the cars of the last list; the first list was already counted when the rescan
        // replaced it.
        numberOfAbductions += cars.Count;
        PlayerPrefs.SetInt("numberOfAbductions", numberOfAbductions);

        CompleteAchievements complete = FindObjectOfType<CompleteAchievements>();
        
        // Only the highest tier reached is reported: a total of 260 reports ABDUCTION_250 with 260
        // of 250, and a total below 50 reports nothing.
        if (numberOfAbductions >= 1000)
        {
            complete.reportAchievementProgress("ABDUCTION_1000", numberOfAbductions, 1000);
        }
        else if (numberOfAbductions >= 250)
        {
            complete.reportAchievementProgress("ABDUCTION_250", numberOfAbductions, 250);
        }
        else if (numberOfAbductions >= 50)
        {
            complete.reportAchievementProgress("ABDUCTION_50", numberOfAbductions, 50);
        }
    }

    public void sortCars()
    {
        carFloatSpeed = carFloatSpeedInitial;
        ufoSpeed = ufoSpeedInitial;
        cars = new List<GameObject>();
        // Walks from the front car through getPreviousCar links until null, skipping car types
        // other than slow, average and fast.
        CarMovement frontCarMovement = FindObjectOfType<Victory>().getFrontCar().GetComponent<CarMovement>();
        while (frontCarMovement != null)
        {
            if (frontCarMovement.carType == GameData.CarType.SLOW || frontCarMovement.carType == GameData.CarType.AVERAGE || frontCarMovement.carType == GameData.CarType.FAST)
            {
                cars.Add(frontCarMovement.gameObject);
            }
            frontCarMovement = frontCarMovement.getPreviousCar();
        }
        // Requires at least one eligible car; an empty list makes this List indexer throw
        // ArgumentOutOfRangeException.
        currentCar = cars[0];
        carIndex = 1;
        // Flips the starting 1 to -1, so the first car spins with direction -1.
        rotationDirection = -rotationDirection;
        initialCarSpeed = currentCar.GetComponent<CarMovement>().getSpeed();
        transform.LookAt(currentCar.transform);
    }

    private void checkIfAnyRemainingCars()
    {
        // Counts the first list before it is replaced.
        numberOfAbductions += cars.Count;
        cars = new List<GameObject>();
        carIndex = 0;
        // Returns only active objects, so cars already deactivated after abduction are not picked
        // up again.
        CarMovement[] remainingCars = FindObjectsOfType<CarMovement>();
        for (int i = 0; i < remainingCars.Length; i++)
        {
            if ((remainingCars[i].carType == GameData.CarType.SLOW || remainingCars[i].carType == GameData.CarType.AVERAGE || remainingCars[i].carType == GameData.CarType.FAST) && remainingCars[i].gameObject != currentCar)
            {
                cars.Add(remainingCars[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Keeps a per-type count array indexed by carNo, increments that car's entry and saves
    /// PlayerPrefs right away.
    /// </summary>
    private void enlistAbductedCar(CarMovement car)
    {
        if (car.carType == GameData.CarType.SLOW)
        {
            int[] slowAbducts = PlayerPrefsX.GetIntArray("abductedCarsSlow");
            slowAbducts[car.carNo]++;
            PlayerPrefsX.SetIntArray("abductedCarsSlow", slowAbducts);
        }
        else if (car.carType == GameData.CarType.AVERAGE)
        {
            int[] averageAbducts = PlayerPrefsX.GetIntArray("abductedCarsAverage");
            averageAbducts[car.carNo]++;
            PlayerPrefsX.SetIntArray("abductedCarsAverage", averageAbducts);
        }
        else if (car.carType == GameData.CarType.FAST)
        {
            int[] fastAbducts = PlayerPrefsX.GetIntArray("abductedCarsFast");
            fastAbducts[car.carNo]++;
            PlayerPrefsX.SetIntArray("abductedCarsFast", fastAbducts);
        }
        PlayerPrefs.Save();
    }
}
