/*
 * Drives a car around a circle for a scripted scene. Each fixed step advances an angle around
 * activeCircle's centre, places the car at radius from that centre, turns it to match and spins
 * its tires. The angular rate comes from setMovement, which turns the sum of speed,
 * convoyBreakSpeed and adjustSpeed into the time for one lap. Because of this, speed changes made
 * without setMovement only affect the tire spin until setMovement runs again. Start caches lights,
 * exhaust particles and tires through fixed child names and spawns a blob shadow.
 */
using UnityEngine;

public class CarCinematic : MonoBehaviour
{
    public GameData.CarType carType;
    public GameObject activeCircle;
    public float anglePosition;
    private float startSpeed;
    private float speed;
    public float radius;
    private float perimeter;
    /// <summary>
    /// Seconds per full lap at the current summed speed; FixedUpdate divides 360 by it.
    /// </summary>
    private float time;
    private float angleIncrease;
    private float selfAngle;
    private CarMovement nextCar;
    private CarMovement previousCar;
    private GameObject circle1;
    private GameObject circle2;
    private int carId;
    private const short LEFT = 1;
    private const short RIGHT = -1;
    private const short DONT_TURN = 2;
    public bool carTurnsClockwise;
    private float cornerTurnAngleDifference;
    private float carTurnCoefficient;
    private GameObject lastSwitch;
    private const bool CLOCKWISE = true;
    private const bool COUNTER_CLOCKWISE = false;
    private Objects objects;
    private ParticleSystem egzoz;
    private float onQuarterCoefficient;
    private Material material;
    private int slowdownCounter;
    private Light signalRight;
    private Light signalLeft;
    private Light rearLeft;
    private Light rearRight;
    private float carLightWaitTurnTimer;
    private Material[] materials;
    private bool speedUpAfterBreak;
    private float convoyBreakSpeedGap;
    private float convoyBreakSpeed;
    private float adjustSpeed;
    private float speedUpAfterBreakTimer;
    private const float SPEED_UP_AFTER_BREAK_TIME = 7.5f;
    private float pauseCoefficient;
    private Quaternion rotationOnPause;
    private float difficultyCoefficient;
    private float totalCornerRotation;
    private bool cornerTurnPassed;
    private GameObject reverseMark;
    private bool lightsAlreadyLit;
    private float lightTimer;
    private GameObject blobShadow;

    public bool specificSpeedEnabled = false;
    public float specificSpeed;

    private Transform[] tires;

    private void Awake()
    {
        // The base speed for the car type times the first difficulty coefficient. It is set in
        // Awake so that Start can record it as startSpeed.
        difficultyCoefficient = GameData.DIFFICULTY_COEFFICIENTS[0];
        speed = GameData.getCarSpeed((int)carType) * difficultyCoefficient;
    }

    // Use this for initialization
    void Start()
    {
        setTires();

        // +1 makes the angle increase each step, and −1 makes it decrease; only Start and
        // changeClockwise set this value.
        if (carTurnsClockwise)
        {
            carTurnCoefficient = 1;
        }
        else
        {
            carTurnCoefficient = -1;
        }

        startSpeed = speed;

        setMovement(false);

        // All rigidbody motion is frozen, and the height is pinned at 0.04, because position is
        // written directly every step.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        transform.position = new Vector3(transform.position.x, 0.04f, transform.position.z);

        blobShadow = Instantiate(Resources.Load<GameObject>("BlobShadow"));
        blobShadow.transform.parent = transform;
        blobShadow.transform.localPosition = new Vector3(0, 0, 0);
        blobShadow.transform.localEulerAngles = new Vector3(-90, 0, 90);

        // Shadows of FAST, DEFAULT, PIZZA and POLICE cars keep the prefab's scale; every other
        // type is reset to unit scale.
        if(carType != GameData.CarType.FAST && carType != GameData.CarType.DEFAULT && carType != GameData.CarType.PIZZA && carType != GameData.CarType.POLICE)
        { 
            blobShadow.transform.localScale = new Vector3(1, 1, 1);
        }

        // Requires children named Egzoz and Lights, with the four light children below Lights; a
        // missing name throws in Start.
        egzoz = transform.Find("Egzoz").GetComponent<ParticleSystem>();
        egzoz.enableEmission = false;

        Transform lightPart = transform.Find("Lights");
        rearLeft = lightPart.Find("rear_left").gameObject.GetComponent<Light>();
        rearRight = lightPart.Find("rear_right").gameObject.GetComponent<Light>();
        signalLeft = lightPart.Find("signal_left").GetComponent<Light>();
        signalRight = lightPart.Find("signal_right").GetComponent<Light>();

        setLights(false);
    }

    void FixedUpdate()
    {
        rotateTires();

        // Degrees advanced this step. For example, radius 5 gives a perimeter of about 31.42; at a
        // summed speed of 5 a lap takes 6.28 s, so the car moves about 57.3° per second.
        angleIncrease = (360 / time) * Time.deltaTime * carTurnCoefficient;
        anglePosition += angleIncrease;
        // Only one lap is added or removed, which is enough as long as a single step moves less
        // than 360°.
        if (anglePosition > 360)
        {
            anglePosition -= 360;
        }
        else if (anglePosition < 0)
        {
            anglePosition += 360;
        }

        // For the same angle, the two directions give headings 180° apart.
        if (carTurnsClockwise)
        {
            selfAngle = anglePosition - 180;
        }
        else
        {
            selfAngle = anglePosition;
        }

        if (selfAngle < 0)
        {
            selfAngle += 360;
        }
        else if (selfAngle > 360)
        {
            selfAngle -= 360;
        }

        transform.localRotation = Quaternion.Euler(0, selfAngle, 0);
        // Angle 0 puts the car on the centre's +z side and 90 on its +x side, because sin drives x
        // and cos drives z.
        transform.position = new Vector3(activeCircle.transform.position.x + radius * Mathf.Sin(Mathf.Deg2Rad * anglePosition), transform.position.y, activeCircle.transform.position.z + radius * Mathf.Cos(Mathf.Deg2Rad * anglePosition));

        // Reapplied every step, overriding the offset and rotation set in Start.
        blobShadow.transform.localPosition = new Vector3(0, 0.045f, 0);
        blobShadow.transform.localEulerAngles = new Vector3(90, 0, 0);
    }

    private void changeCircle(GameObject circle1, GameObject circle2)
    {
        // Switches to circle1 unless it is already active, in which case it switches to circle2.
        if (circle1 != activeCircle)
        {
            activeCircle = circle1;
        }
        else
        {
            activeCircle = circle2;
        }
    }

    public float getStartSpeed()
    {
        return startSpeed;
    }

    public float getSpeed()
    {
        return speed;
    }

    public void setSpeed(float newSpeed)
    {
        speed = newSpeed;
        setMovement(false);
    }

    public void setAdjustSpeed(float newSpeed)
    {
        adjustSpeed = newSpeed;
        setMovement(false);
    }

    public float getAdjustSpeed()
    {
        return adjustSpeed;
    }

    public float getConvoyBreakSpeed()
    {
        return convoyBreakSpeed;
    }

    public void setConvoyBreakSpeed(float convoyBreakSpeed)
    {
        this.convoyBreakSpeed = convoyBreakSpeed;
    }

    public void setMovement(bool shouldSetAngle)
    {
        perimeter = 2 * radius * Mathf.PI;
        // If all three speeds are 0, as after stopCar, time becomes infinite and the per-step
        // angle becomes 0, so the car holds still without an exception.
        time = perimeter / (speed + convoyBreakSpeed + adjustSpeed);

        if (shouldSetAngle)
        {
            // Converts the car's current offset from the centre back into this class's angle
            // convention. For a car on the centre's +z side, atan2 gives −90, adding 270 gives
            // 180, and subtracting 2 × |90 − 180| = 180 gives 0. For a car on the +x side, the
            // result is −270, which is wrapped to 90.
            anglePosition = Mathf.Rad2Deg * Mathf.Atan2((activeCircle.transform.position.z - transform.position.z), (activeCircle.transform.position.x - transform.position.x));

            anglePosition += 270;
            anglePosition -= 2 * Mathf.Abs(90 - Mathf.Abs(anglePosition));
        }

        // Resets the angle to 0 if the inputs produced NaN, before the angle is wrapped and used
        // for placement.
        if (float.IsNaN(anglePosition))
        {
            anglePosition = 0;
        }

        if (anglePosition < 0)
        {
            anglePosition += 360;
        }
        else if (anglePosition > 360)
        {
            anglePosition -= 360;
        }
    }

    public GameObject getActiveCircle()
    {
        return activeCircle;
    }

    public void setActiveCircle(GameObject activeCircle)
    {
        this.activeCircle = activeCircle;
    }

    public float getAnglePosition()
    {
        return anglePosition;
    }

    public bool isTurningClockwise()
    {
        // Based on the last step's angle change, so a stopped car, or one that has not stepped
        // yet, reports false.
        if (angleIncrease > 0)
        {
            return true;
        }
        return false;
    }

    public float getAngleSpeed()
    {
        return angleIncrease;
    }

    public void setCarId(int id)
    {
        carId = id;
    }

    public int getCarId()
    {
        return carId;
    }

    public CarMovement getNextCar()
    {
        return nextCar;
    }

    public void setNextCar(CarMovement car)
    {
        nextCar = car;
    }

    public CarMovement getPreviousCar()
    {
        return previousCar;
    }

    public void setPreviousCar(CarMovement car)
    {
        previousCar = car;
    }

    public void changeClockwise(bool isClockwise)
    {
        // Updates the coefficient immediately. initialize sets only the flag, so it relies on
        // Start running afterwards to derive the coefficient.
        carTurnsClockwise = isClockwise;
        carTurnCoefficient = isClockwise ? 1 : -1;
    }

    public void setAnglePosition(float angle)
    {
        anglePosition = angle;
    }

    public bool getDirectionCircle()
    {
        return carTurnsClockwise;
    }

    public GameObject getLastSwitch()
    {
        return lastSwitch;
    }

    public void assignTheLastSwitchPoint(GameObject currentSwitch)
    {
        lastSwitch = currentSwitch;
    }

    public void addExtraAngleSpeed(float angleSpeed)
    {
        // Shifts the angle once by the given number of degrees, with the same single-lap wrap used
        // in FixedUpdate.
        anglePosition += angleSpeed;

        if (anglePosition > 360)
        {
            anglePosition -= 360;
        }
        else if (anglePosition < 0)
        {
            anglePosition += 360;
        }
    }

    public float getPerimeter()
    {
        return perimeter;
    }

    private void manageEgzoz()
    {
        if (convoyBreakSpeed > 0)
        {
            egzoz.enableEmission = true;
        }
        else
        {
            egzoz.enableEmission = false;
        }
    }

    public void initialize(GameObject circle, float angle, bool clockwise)
    {
        activeCircle = circle;
        anglePosition = angle;
        carTurnsClockwise = clockwise;
    }

    public void stopCar()
    {
        // setSpeed runs last, so its setMovement call sees all three speeds at 0 and the lap time
        // becomes infinite.
        setConvoyBreakSpeed(0);
        setAdjustSpeed(0);
        setSpeed(0);
    }

    public void deactivateReverseMarkMesh()
    {
        if (reverseMark != null)
        {
            // Leaves the mark object active but hides its mesh.
            reverseMark.SetActive(true);
            reverseMark.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    public void destroyReverseMark()
    {
        if (reverseMark != null)
        {
            Destroy(reverseMark);
        }
    }

    private void unlitLights()
    {
        rearLeft.enabled = false;
        rearRight.enabled = false;
        signalLeft.enabled = false;
        signalRight.enabled = false;
    }

    private void setLights(bool on)
    {
        rearLeft.enabled = on;
        rearRight.enabled = on;
        signalLeft.enabled = on;
        signalRight.enabled = on;
    }

    public bool isLightsOn()
    {
        return rearLeft.enabled;
    }

    public void setSpeedAccordingToDifficulty(int carTypeCinematic)
    {
        // Changes speed without calling setMovement, so the lap time keeps its old value until the
        // next setMovement call; the tire spin picks up the new speed immediately.
        // setSpeedAccordingChoice behaves the same way.
        speed = GameData.getCarSpeed(carTypeCinematic) * difficultyCoefficient;
    }

    public void setSpeedAccordingChoice(float specificSpeed)
    {
        speed = specificSpeed * difficultyCoefficient;
    }

    private void setTires()
    {
        Transform control = transform.Find("Model/Control");

        // Cars with a Tire_Middle child get three tires; all others get the back and front pair.
        if (control.Find("Tire_Middle") != null)
        {
            tires = new Transform[3];
            tires[0] = control.Find("Tire_Back");
            tires[1] = control.Find("Tire_Front");
            tires[2] = control.Find("Tire_Middle");
        }
        else
        {
            tires = new Transform[2];
            tires[0] = control.Find("Tire_Back");
            tires[1] = control.Find("Tire_Front");
        }
    }

    private void rotateTires()
    {
        // Degrees per second around each tire's local x axis; for example, a speed of 2 spins each
        // tire at 110° per second.
        float rotationCoef = speed * 55f;

        for (int i = 0; i < tires.Length; i++)
        {
            tires[i].Rotate(rotationCoef * Time.deltaTime, 0f, 0f, Space.Self);
        }
    }
}
