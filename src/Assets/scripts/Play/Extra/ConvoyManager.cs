/*
 * Watches all CarMovement objects for near misses. Each physics step, every pair of cars is
 * checked for nearing the same switch from different circles, or for meeting head-on on one
 * circle; either case plays a random horn and puts a caution mark over each car. setCarIds numbers
 * the cars and reruns whenever one is destroyed. The ids identify pairs in three CarCouple slots,
 * which block a repeat warning for the same pair for 2 seconds and allow at most three warnings at
 * once.
 */
using UnityEngine;

public class ConvoyManager : MonoBehaviour {

    /// <summary>
    /// A slot is free while hornTimerEnabled is false; the constructor and expiry set its ids to
    /// −1.
    /// </summary>
    CarCouple[] carCouples;

    int id = 0;

    GameObject firstCarSwitch;
    GameObject secondCarSwitch;

    int firstCarIndex;
    int secondCarIndex;

    PlaySounds soundPlayer;

    CarMovement[] cars;

    Victory victory;

    GameObject cautionObject;

    public class CarCouple
    {
        public int carFirstID;
        public int carSecondID;
        public bool hornTimerEnabled;
        public float hornTimer;

        public CarCouple()
        {
            carFirstID = -1;
            carSecondID = -1;
        }
        
        public void setCarCouples(int carFirst, int carSecond)
        {
            carFirstID = carFirst;
            carSecondID = carSecond;
        }
    }

	// Use this for initialization
	void Start () {
        cautionObject = (GameObject)Resources.Load("CautionMark");
        soundPlayer = GameObject.Find("Audio").GetComponent<PlaySounds>();
        victory = GameObject.Find("Game Manager").GetComponent<Victory>();
        setCarIds();
        carCouples = new CarCouple[3];
        for(int i = 0;i < carCouples.Length;i++)
        {
            carCouples[i] = new CarCouple();
        }
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        for (int i = 0; i < cars.Length; i++)
        {
            // A destroyed car compares equal to null in Unity, so the scene is rescanned and every
            // remaining car is renumbered from 0.
            if (cars[i] == null)
            {
                setCarIds();
            }
        }

        for (int i = 0; i < carCouples.Length; i++)
        {
            if (carCouples[i].hornTimerEnabled)
            {
                // In FixedUpdate, Time.deltaTime is the fixed step, so a slot frees itself about 2
                // s of game time after its warning.
                carCouples[i].hornTimer += Time.deltaTime;
                if (carCouples[i].hornTimer > 2.0f)
                {
                    carCouples[i].hornTimerEnabled = false;
                    carCouples[i].hornTimer = 0;
                    carCouples[i].setCarCouples(-1, -1);
                }
            }
        }

        if(!victory.hasGameFinished())
        {  
            for (int i = 0; i < cars.Length; i++)
            {
                firstCarSwitch = cars[i].getNextAnySwitchPoint();
                if (firstCarSwitch != null)
                {
                    // Starting at i + 1 checks each unordered pair of cars once.
                    secondCarIndex = i + 1;
                    while(secondCarIndex < cars.Length)
                    {
                        secondCarSwitch = cars[secondCarIndex].getNextAnySwitchPoint();

                        if (secondCarSwitch != null)
                        {
                            bool willCross = false;
                            // On different circles, both cars must head for the same switch and be
                            // under 2 units from it; on one circle, they must turn opposite ways
                            // and be under 2 units apart.
                            if (cars[i].activeCircle != cars[secondCarIndex].activeCircle)
                            {
                                if (firstCarSwitch == secondCarSwitch && cars[i].getDistanceToNextSwitch() < 2.0f && cars[secondCarIndex].getDistanceToNextSwitch() < 2.0f)
                                {
                                    willCross = true;
                                }
                            } else
                            {
                                if(cars[i].carTurnsClockwise != cars[secondCarIndex].carTurnsClockwise && Vector3.Distance(cars[i].transform.position, cars[secondCarIndex].transform.position) < 2.0f)
                                {
                                    willCross = true;
                                }
                            }

                            if(willCross)
                            {
                                int hornIndex = getAvailableHorn(cars[i].getCarId(), cars[secondCarIndex].getCarId());
                                
                                // −1 means this pair already has a running warning or all three
                                // slots are busy, so there is no sound and no mark.
                                if (hornIndex != -1)
                                {
                                    soundPlayer.playSound(getHorn());
                                    carCouples[hornIndex].hornTimerEnabled = true;
                                    carCouples[hornIndex].setCarCouples(cars[i].getCarId(), cars[secondCarIndex].getCarId());
                                    // Marks are placed 1.6 above each car and parented to it, so
                                    // they follow it.
                                    GameObject cautionObject1 = Instantiate(cautionObject, new Vector3(cars[i].transform.position.x, cars[i].transform.position.y + 1.6f, cars[i].transform.position.z), new Quaternion());
                                    cars[i].activateCautionMark();
                                    cautionObject1.transform.parent = cars[i].transform;

                                    GameObject cautionObject2 = Instantiate(cautionObject, new Vector3(cars[secondCarIndex].transform.position.x, cars[secondCarIndex].transform.position.y + 1.6f, cars[secondCarIndex].transform.position.z), new Quaternion());
                                    cars[secondCarIndex].activateCautionMark();
                                    cautionObject2.transform.parent = cars[secondCarIndex].transform;
                                }
                            }
                        }

                        secondCarIndex++;
                    }
                }
            }
        }
	}

    private GameData.SoundType getHorn()
    {
        // The cast gives 0 to 4, or 5 if Range returns its maximum; anything above 3 selects
        // HORN5.
        int random = (int)UnityEngine.Random.Range(0.0f, 5.0f);
        if(random == 0)
        {
            return GameData.SoundType.HORN1;
        } else if(random == 1)
        {
            return GameData.SoundType.HORN2;
        } else if (random == 2)
        {
            return GameData.SoundType.HORN3;
        } else if (random == 3)
        {
            return GameData.SoundType.HORN4;
        }
        return GameData.SoundType.HORN5;
    }


    /// <summary>
    /// Reassigns ids 0 to n−1 in FindObjectsOfType order, leaving id at n.
    /// </summary>
    private void setCarIds()
    {
        cars = FindObjectsOfType<CarMovement>();
        id = 0;
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].setCarId(id);
            id++;
        }
    }

    /// <summary>
    /// Rewinds along getPreviousCar to the head of the chain, then walks getNextCar comparing each
    /// car's GameObject with otherCar, so myCar itself and the last car count too. Both walks also
    /// stop at a car whose next and previous links are the same object.
    /// </summary>
    public bool isThisCarInMyConvoy(CarMovement myCar, CarMovement otherCar)
    {
        CarMovement carIterator = myCar;

        while(carIterator.getPreviousCar() != null && carIterator.getNextCar() != carIterator.getPreviousCar())
        {
            carIterator = carIterator.getPreviousCar();
        }
        while(carIterator.getNextCar() != null && carIterator.getNextCar() != carIterator.getPreviousCar())
        {
            if(carIterator.gameObject == otherCar.gameObject)
            {
                return true;
            }
            carIterator = carIterator.getNextCar();
        }
        return carIterator.gameObject == otherCar.gameObject;
    }

    /// <summary>
    /// The counter is incremented first: after setCarIds over three cars id is 3, so this car gets
    /// 4.
    /// </summary>
    public void attachCarID(CarMovement car)
    {
        id++;
        car.setCarId(id);
    }

    /// <summary>
    /// Returns −1 at once if any slot already holds both ids in either order; otherwise returns the
    /// last slot whose timer is off, or −1 when none is. Example: slots busy (2,5), free, free:
    /// pair (5,2) gives −1, pair (1,3) gives 2.
    /// </summary>
    private int getAvailableHorn(int carFirstID, int carSecondID)
    {
        int result = -1;
        for(int i = 0;i < carCouples.Length; i++)
        {
            if(carCouples[i].carFirstID == carFirstID || carCouples[i].carSecondID == carFirstID)
            {
                if (carCouples[i].carFirstID == carSecondID || carCouples[i].carSecondID == carSecondID)
                {
                    return -1;
                }
            }
            if(!carCouples[i].hornTimerEnabled)
            {
                result = i;
            }
        }
        return result;
    }
}
