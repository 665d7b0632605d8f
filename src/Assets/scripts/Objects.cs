/*
 * Manages the level's shared lists of cars, switch points and circles, and answers lookup queries
 * against them. Start gathers every CarMovement in the scene and swaps placeholder cars for the
 * player's chosen models. It then hands the resulting list to Victory and caches the switch points
 * and circles. Each frame, destroyed cars are pruned from the list so callers of getCars and the
 * switch searches only see live cars. The switch searches reuse a scratch array sized in Start, so
 * they must not be called before Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class Objects : MonoBehaviour
{
    [SerializeField] public GameObject carGalleryPrefab;

    /// <summary>
    /// Live list shared with Victory and getCars callers. Replaced cars keep their slot, and
    /// entries whose objects were destroyed are removed in Update.
    /// </summary>
    private List<CarMovement> cars;
    private SwitchPoint[] switches;
    private Circle[] circles;
    private float sameSpeedTime;
    /// <summary>
    /// Per-call scratch flags, one per entry in switches, marking which switch points qualify for
    /// the current search. Overwritten on every search.
    /// </summary>
    private bool[] switchPointsSameCircle;
    public enum Weather { SUNNY, RAINY };

    public bool nightLevel;
    public Weather weather;

    // Use this for initialization
    void Start()
    {
        cars = new List<CarMovement>();
        cars.AddRange(FindObjectsOfType<CarMovement>());
        // Runs after the list is filled and before setCars, so Victory receives the already
        // replaced cars rather than the placeholders.
        applyChosenCar();
        GetComponent<Victory>().setCars(cars);
        switches = FindObjectsOfType<SwitchPoint>();
        switchPointsSameCircle = new bool[switches.Length];
        circles = FindObjectsOfType<Circle>();
    }

    private void Update()
    {
        removeNullCars();
    }

    private void removeNullCars()
    {
        // Destroyed Unity objects compare equal to null, so this drops cars destroyed since the
        // last frame. The i-- makes the element that shifted into slot i get checked too.
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i] == null)
            {
                cars.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Returns the same list object that Update prunes, not a copy.
    /// </summary>
    public List<CarMovement> getCars()
    {
        return cars;
    }

    public SwitchPoint[] getSwitches()
    {
        return switches;
    }

    public Circle[] getCircles()
    {
        return circles;
    }

    /// <summary>
    /// Appends without a duplicate check and asks Victory to recount the cars it needs.
    /// </summary>
    public void addCar(CarMovement car)
    {
        cars.Add(car);
        GetComponent<Victory>().updateNecessaryCars();
    }

    /// <summary>
    /// Finds the switch point on the car's active circle that is closest ahead in the car's travel
    /// direction. The first pass flags eligible switches and the second keeps the smallest angle
    /// difference. Returns null when no switch qualifies or every difference is 360 or more.
    /// </summary>
    public SwitchPoint getNextActiveSwitchPoint(CarMovement car, GameData.CarType carType)
    {
        // THIEF cars get the same access as ambulances.
        bool ambulance = carType == GameData.CarType.AMBULANCE || carType == GameData.CarType.THIEF;
        float currPos = car.getAnglePosition();
        bool dir = car.getDirectionCircle();

        int index = -1;
        float shortest = 360;

        float posTentative;
        float diffTentative;
        GameObject circle = car.activeCircle;

        for (int i = 0; i < switches.Length; i++)
        {
            // A switch qualifies if either of its circles is the car's active circle. Quarter-road
            // switches qualify only for ambulance or thief cars.
            if (ReferenceEquals(switches[i].circle1, circle) ||
                ReferenceEquals(switches[i].circle2, circle))
                if (switches[i].quarterRoad)
                {
                    if (ambulance)
                    {
                        switchPointsSameCircle[i] = true;
                    }
                    else
                    {
                        switchPointsSameCircle[i] = false;
                    }
                }
                else
                {
                    switchPointsSameCircle[i] = true;
                }
            else
                switchPointsSameCircle[i] = false;
        }
        // The car's activeCircle must be set and carry a Circle component, or this lookup fails.
        Circle curCircle = circle.GetComponent<Circle>();
        for (int i = 0; i < switches.Length; i++)
        {

            if (switchPointsSameCircle[i])
            {
                posTentative = switches[i].getAnglePosition(curCircle);    
                diffTentative = GameData.getAcuteAngleDifference(currPos, posTentative, dir);
                // The strict comparison keeps the earlier index on ties. For example, differences
                // of 60 and 170 select the switch with 60.
                if (shortest > diffTentative)
                {
                    index = i;
                    shortest = diffTentative;
                }
            }
            else
            {
                continue;
            }
        }

        if (index == -1)
            return null;
        return switches[index];
    }

    /// <summary>
    /// Performs the same filtered nearest-ahead search as getNextActiveSwitchPoint and returns the
    /// same result for the same inputs.
    /// </summary>
    public SwitchPoint getNextAnySwitchPoint(CarMovement car, GameData.CarType carType)
    {
        bool ambulance = carType == GameData.CarType.AMBULANCE ||
                         carType == GameData.CarType.THIEF;
        float currPos = car.getAnglePosition();
        bool dir = car.getDirectionCircle();

        int index = -1;
        float shortest = 360;

        float posTentative;
        float diffTentative;
        GameObject circle = car.activeCircle;

        for (int i = 0; i < switches.Length; i++)
        {
            if (ReferenceEquals(switches[i].circle1, circle) ||
                ReferenceEquals(switches[i].circle2, circle))
                if (switches[i].quarterRoad)
                {
                    if (ambulance)
                    {
                        switchPointsSameCircle[i] = true;
                    }
                    else
                    {
                        switchPointsSameCircle[i] = false;
                    }
                }
                else
                {
                    switchPointsSameCircle[i] = true;
                }
            else
                switchPointsSameCircle[i] = false;
        }
        Circle curCircle = circle.GetComponent<Circle>();
        for (int i = 0; i < switches.Length; i++)
        {

            if (switchPointsSameCircle[i])
            {
                posTentative = switches[i].getAnglePosition(curCircle);
                diffTentative = GameData.getAcuteAngleDifference(currPos, posTentative, dir);
                if (shortest > diffTentative)
                {
                    index = i;
                    shortest = diffTentative;
                }
            }
            else
            {
                continue;
            }
        }

        if (index == -1)
            return null;
        return switches[index];
    }

    /// <summary>
    /// Replaces scene cars with gallery models chosen in the saved per-speed arrays. Within each
    /// speed class, chosen entries are matched to scene cars in scene order.
    /// </summary>
    private void applyChosenCar()
    {
        int[] slowCars = PlayerPrefsX.GetIntArray("chosenSlowCars");
        int[] averageCars = PlayerPrefsX.GetIntArray("chosenAverageCars");
        int[] fastCars = PlayerPrefsX.GetIntArray("chosenFastCars");
        int slowIndex = 0;
        int averageIndex = 0;
        int fastIndex = 0;
        List<GameObject> slowCarList = new List<GameObject>();
        List<GameObject> averageCarList = new List<GameObject>();
        List<GameObject> fastCarList = new List<GameObject>();
        // Reads the component from the prefab asset, so getSlowCar and its siblings are called on
        // the prefab's CarGallery.
        CarGallery carGallery = carGalleryPrefab.GetComponent<CarGallery>();

        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].carType == GameData.CarType.SLOW)
            {
                slowIndex++;
                slowCarList.Add(cars[i].gameObject);
            }
            else if (cars[i].carType == GameData.CarType.AVERAGE)
            {
                averageIndex++;
                averageCarList.Add(cars[i].gameObject);
            }
            else if (cars[i].carType == GameData.CarType.FAST)
            {
                fastIndex++;
                fastCarList.Add(cars[i].gameObject);
            }
        }

        int currentIndex = 0;
        // Walks every saved slow entry. An entry of -1 is skipped without consuming a scene car.
        // For example, {-1, 3} with one slow car replaces that car with model 3.
        for (int i = 0; i < slowCars.Length; i++)
        {
            if (slowCars[i] != -1 && slowCarList.Count > currentIndex)
            {
                CarMovement carToChange = slowCarList[currentIndex].GetComponent<CarMovement>();
                GameObject newCar = Instantiate(carGallery.getSlowCar(slowCars[i]),
                    carToChange.transform.position,
                    carToChange.transform.rotation);
                // The new car inherits the old car's circle, angle and turning direction, so it
                // continues on the same track position.
                newCar.GetComponent<CarMovement>().initialize(carToChange.getActiveCircle(),
                    carToChange.getAnglePosition(),
                    carToChange.carTurnsClockwise);
                // Writes into the old car's slot, keeping list order. Destroy takes effect later
                // in the frame.
                cars[cars.IndexOf(carToChange)] = newCar.GetComponent<CarMovement>();
                Destroy(carToChange.gameObject);
                currentIndex++;
            }
        }

        currentIndex = 0;
        // Unlike the slow loop, this one is bounded by the scene's average cars, and the i check
        // guards the saved array. Saved entries beyond the scene count are ignored.
        for (int i = 0; i < averageCarList.Count; i++)
        {
            if (i < averageCars.Length && averageCars[i] != -1 && averageCarList.Count > currentIndex)
            {
                CarMovement carToChange = averageCarList[currentIndex].GetComponent<CarMovement>();
                GameObject newCar = Instantiate(carGallery.getAverageCar(averageCars[i]),
                    carToChange.transform.position,
                    carToChange.transform.rotation);
                newCar.GetComponent<CarMovement>().initialize(carToChange.getActiveCircle(),
                    carToChange.getAnglePosition(),
                    carToChange.carTurnsClockwise);
                cars[cars.IndexOf(carToChange)] = newCar.GetComponent<CarMovement>();
                Destroy(carToChange.gameObject);
                currentIndex++;
            }
        }

        currentIndex = 0;
        for (int i = 0; i < fastCarList.Count; i++)
        {
            if (fastCarList.Count > currentIndex && i < fastCars.Length && fastCars[i] != -1)
            {
                CarMovement carToChange = fastCarList[currentIndex].GetComponent<CarMovement>();
                GameObject newCar = Instantiate(carGallery.getFastCar(fastCars[i]),
                    carToChange.transform.position,
                    carToChange.transform.rotation);
                newCar.GetComponent<CarMovement>().initialize(carToChange.getActiveCircle(),
                    carToChange.getAnglePosition(),
                    carToChange.carTurnsClockwise);
                cars[cars.IndexOf(carToChange)] = newCar.GetComponent<CarMovement>();
                Destroy(carToChange.gameObject);
                currentIndex++;
            }
        }

        // Has Victory recount after all swaps, because the car objects changed.
        FindObjectOfType<Victory>().updateNecessaryCars();
    }

    /// <summary>
    /// Searches the scene again instead of using the cached list, so it also reaches cars not yet
    /// added.
    /// </summary>
    public void deactivateAllFlickeringCollisionItems()
    {
        CarMovement[] allCars = FindObjectsOfType<CarMovement>();
        for (int i = 0; i < allCars.Length; i++)
        {
            allCars[i].deactivateFlickeringColliders();
            // Each car needs a CarDetector child. Assigning constraints replaces every other
            // constraint flag with the Y-position freeze only.
            if (!allCars[i].GetComponentInChildren<CarDetector>().hasExploded())
                allCars[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
        }
    }
}
