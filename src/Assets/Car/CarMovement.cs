using UnityEngine;

// görevi kullanıcıdan verilen hıza göre dairede dolaşmaktır
// oyuncunun kontrolunde degil

public class CarMovement : MonoBehaviour {
    public GameData.CarType carType;
    public int carNo;
    public GameObject activeCircle;
    public float anglePosition; //180-540 arasında tutmak gerek, 

    // dairede yuvarlanma değişkenleri
    private float startSpeed;
    private float speed; // mesafe/ S
    private float totalSpeed;
    private float radius;
    private float perimeter;
    private float time; // S
    private float angleIncrease;

    //görsel yönelme
    private float selfAngle; // yönelim açısı, transform.rotation

    // köşe açısı geçme değişkenleri
    private bool takingCorner;
    private bool halfCornerTaken;
    private CarMovement nextCar;
    private CarMovement previousCar;
    private float cornerTimer;
    private float neededCornerTime;
    private GameObject circle1;
    private GameObject circle2;
    private int carId;
    private short whichWay;
    private const short LEFT = 1;
    private const short RIGHT = -1;
    private const short DONT_TURN = 2;

    public bool carTurnsClockwise;

    //arabaların geçmesi hesabı
    private float cornerTurnAngleDifference;
    private float carTurnCoefficient; //angle increase çarpanı
    private SwitchPoint nextSwitchPoint; // aktif duran aracın sıradaki değiştirim noktası
    private GameObject lastSwitch; // aktif arabanın son yolu geçtiği switch
    private const bool CLOCKWISE = true;
    private const bool COUNTER_CLOCKWISE = false;
    private Objects objects; // Game Manager objesi
    private float reverseTimer; // araba dognu dönünce reverse modunda gitmeye ayarlanır
                                // egzoz efekti
    private ParticleSystem egzoz;
    // dik yolların üzerindeyken arabayı düzgün tut
    private bool onQuarterSwitch;
    private float onQuarterCoefficient;
    private bool beforeQuarterTurningClockwise;
    private bool shouldReverse;
    private Material material;
    private int slowdownCounter; // üç arabalı konvoyu durdurmak için
    private Light signalRight;
    private Light signalLeft;
    private Light rearLeft;
    private Light rearRight;
    private float carLightWaitTurnTimer; // en son açı değiştiğinden beri geçen zaman frame cinsinden
    private Material[] materials;
    private bool speedUpAfterBreak;
    private float convoyBreakSpeedGap; // kaza sonrası hızlanma aralığı
    private float convoyBreakSpeed; // kaza olunca volatile olur
    private float adjustSpeed; // sabit arabaları hareket ettirmek icin kullanılır
    private float speedUpAfterBreakTimer;
    private const float SPEED_UP_AFTER_BREAK_TIME = 7.5f;
    private float pauseCoefficient; // oyun dışındaki arabaların gerçek zamanda hız almaması için
    private bool paused;
    private Quaternion rotationOnPause;
    private float difficultyCoefficient; // zorluk seviyesiyle calısan multiplier

    private float totalCornerRotation;
    private bool cornerTurnPassed;

    // reverse mark
    private GameObject reverseMark;
    private bool cautionMarkActivated;
    private float cautionMarkTimer;

    // end night level
    private bool lightsAlreadyLit;
    private float lightTimer;

    // level 14
    private Vector3 abductionPos;
    private bool abducting;

    // Level 6 - outside switch points-- altere gercek yol uzatılarak markerlar sıkıstırılır
    private bool collectingGarbage;

    // Blob Shadow
    private GameObject blobShadow;

    private PlaySounds soundPlayer;
    private Transform carModel;

    private bool inWater;

    void Awake() {
        // Initializations
        reverseMark = Instantiate((GameObject)Resources.Load("ReverseMark"));

        carModel = transform.Find("Model");
        soundPlayer = FindObjectOfType<PlaySounds>();

        difficultyCoefficient = GameData.getDifficultyCoefficient();
        speed = GameData.getCarSpeed((int)carType) * difficultyCoefficient;

        // Extending back collider distance for inverse collisions
        BoxCollider col = transform.Find("Back").GetComponent<BoxCollider>();
        // Widens the back collider by 1.7 on x and shifts its centre by a quarter of the new
        // width. For example, width 1 becomes 1.7 and the centre moves 0.425. The size is assigned
        // first, so the shift uses the new width.
        col.size = new Vector3(col.size.x * 1.7f,col.size.y,col.size.z);
        col.center = new Vector3(col.center.x + col.size.x * 0.25f,col.center.y,col.center.z);
 
        reverseMark.transform.parent = gameObject.transform;
        reverseMark.transform.position = transform.position + new Vector3(0,1.55f,0);
        reverseMark.SetActive(false);
    }

    // Use this for initialization
    void Start() {
        if(carTurnsClockwise) {
            carTurnCoefficient = +1f;
        } else {
            carTurnCoefficient = -1f;
        }

        startSpeed = speed;
        // Sets radius, which is zero before this call, so it has to run before the car is placed
        // on the circle.
        setMovement(false);
        transform.position = new Vector3(activeCircle.transform.position.x
            + radius * Mathf.Sin((Mathf.PI / 180.0f) * anglePosition), transform.position.y,
            activeCircle.transform.position.z + radius * Mathf.Cos((Mathf.PI / 180.0f) * anglePosition));

        if (carTurnsClockwise) {
            // The heading differs by 180 degrees between the two directions, matching the update
            // in FixedUpdate.
            selfAngle = anglePosition - 180;
        } else {
            selfAngle = anglePosition;
        }

        transform.localRotation = Quaternion.Euler(0, selfAngle, 0);

        // finding other needed objects
        objects = GameObject.Find("Game Manager").GetComponent<Objects>();

        // initializing lights
        Transform lightsObj = transform.Find("Lights");
        bool isNight = objects.nightLevel;
        rearLeft = lightsObj.Find("rear_left").gameObject.GetComponent<Light>();
        rearRight = lightsObj.Find("rear_right").gameObject.GetComponent<Light>();
        signalLeft = lightsObj.Find("signal_left").GetComponent<Light>();
        signalRight = lightsObj.Find("signal_right").GetComponent<Light>();

        setLights(false);
        lightsObj.Find("middle").gameObject.GetComponent<Light>().enabled = isNight;

        // rigidbody restraints
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        // Physics is frozen, so the height is pinned here by hand.
        transform.position = new Vector3(transform.position.x, 0.054f, transform.position.z);

        // blob shadow
        blobShadow = Instantiate(Resources.Load<GameObject>("BlobShadow"));
        blobShadow.transform.parent = transform;
        blobShadow.transform.localPosition = new Vector3(0f, 0f, 0f);
        blobShadow.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);

        // bonus level scale changes...
        if (carType != GameData.CarType.FAST && carType != GameData.CarType.AVERAGE
            && carType != GameData.CarType.PIZZA && carType != GameData.CarType.POLICE) {
            blobShadow.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        egzoz = transform.Find("Egzoz").GetComponent<ParticleSystem>();
        egzoz.enableEmission = false;

    }

    // Update is called once per frame
    void Update() {
        
    }

    void FixedUpdate() {

        manageEgzoz();
        // Motion, convoy and corner logic are skipped while the game is paused or time is almost
        // stopped. The shadow and lights below still update.
        if(!paused && Time.timeScale > 0.01f) {
            // Ramps convoyBreakSpeed up by convoyBreakSpeedGap per second. Both the timer and the
            // ramp are scaled by difficultyCoefficient, so the window lasts 7.5 / difficulty s and
            // still adds gap × 7.5 in total.
            if (speedUpAfterBreak) {
                speedUpAfterBreakTimer += Time.deltaTime * difficultyCoefficient;

                if (speedUpAfterBreakTimer < SPEED_UP_AFTER_BREAK_TIME) {
                    convoyBreakSpeed += convoyBreakSpeedGap * Time.deltaTime * difficultyCoefficient;
                    // The gap is negative when the current speed is above startSpeed, so the break
                    // speed is held at zero or above.
                    if (convoyBreakSpeed < 0) {
                        convoyBreakSpeed = 0;
                    }

                    if (nextCar != null) {
                        float nextCarTotalSpeed = nextCar.getTotalSpeed();
                        float currentCarTotalSpeed = getTotalSpeed();
                        // Stops the ramp early rather than drive faster than the car ahead, and
                        // takes that car's speed.
                        if (nextCarTotalSpeed < currentCarTotalSpeed) {
                            speed = nextCar.getSpeed();

                            convoyBreakSpeed = 0;
                            speedUpAfterBreakTimer = 0;
                            speedUpAfterBreak = false;
                        }
                    }

                    setMovement(false);


                } else {
                    // Once the window is over, the car snaps to its own start speed and clears all
                    // ramp state.
                    speed = startSpeed;
                    speedUpAfterBreak = false;
                    convoyBreakSpeed = 0;
                    convoyBreakSpeedGap = 0;
                    speedUpAfterBreakTimer = 0;
                    setMovement(false);
                }
            }

            if (paused) {
                pauseCoefficient = 0f;
            } else {
                pauseCoefficient = 1f;
            }

            // Degrees moved in this physics step, signed by direction. For a 10 s lap and a 0.02 s
            // step, this is 0.72 degrees.
            angleIncrease = (360 / time) * Time.deltaTime * carTurnCoefficient * pauseCoefficient; // degree cinsinden

            // While on a quarter switch the coefficient is forced to +1, so this restores the
            // counter-clockwise sign for a car that was turning that way before the switch.
            if (onQuarterSwitch && !beforeQuarterTurningClockwise) {
                angleIncrease *= -1;
            }


            // arabanın kendi ekseninde döner hale gelmesi
            anglePosition += angleIncrease;
            if (anglePosition > 360) {
                anglePosition -= 360;
            } else if (anglePosition < 0) {
                anglePosition += 360;
            }

            transform.position = new Vector3(activeCircle.transform.position.x
            + radius * Mathf.Sin((Mathf.PI / 180.0f) * anglePosition), transform.position.y,
            activeCircle.transform.position.z + radius * Mathf.Cos((Mathf.PI / 180.0f) * anglePosition));


            // caution mark management
            if (cautionMarkActivated) {
                cautionMarkTimer += Time.deltaTime;
                if (cautionMarkTimer > 0.25f) { // wait 0.25s for turning caution mark off. waiting for video outputting correct pixels
                    cautionMarkTimer = 0;
                    cautionMarkActivated = false;
                }
            }

            // self angle reverse management, reverse mark management
            if (carTurnsClockwise) {
                // A clockwise car shows the reverse mark unless the caution mark is running or the
                // car is on a quarter circle.
                if (!cautionMarkActivated && reverseMark != null && !activeCircle.GetComponent<Circle>().isQuarter) {
                    reverseMark.SetActive(true);
                }
                selfAngle = anglePosition - 180;
            } else {

                if (reverseMark != null) {
                    reverseMark.SetActive(false);
                }

                selfAngle = anglePosition;
            }

            if (selfAngle < 0) {
                selfAngle += 360;
            } else if (selfAngle > 360) {
                selfAngle -= 360;
            }




            if (paused) {
                transform.rotation = rotationOnPause;
            } else {
                // While cornering, takeCorner records the pause rotation each step, so it is only
                // captured here when no corner is in progress.
                if(cornerTimer < 0.01f) {
                    rotationOnPause = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
                }
            }

            // hız sıfırdan az olursa small angle difference okunmuyor, tikanıyor oldugu için, oyles bir hale duserse bu satir cokebilir
            if (getTotalSpeed() < 0.01f) {
                // A car that has stopped (for example, blocked by a car ahead) abandons its
                // corner.
                takingCorner = false;
            }

            if (takingCorner) {
                // works even when car doesn't get speed from rolling on circle due to stopping by a car
                if (speed > 0) {
                    takeCorner();
                }
            } else {
                if (!abducting) {
                    transform.localRotation = Quaternion.Euler(0, selfAngle, 0);
                }
            }

            // car convoy management
            if (nextCar != null) {
                // nextCar is the car ahead. A follower that reaches its speed copies that car's
                // speed and break speed, so it never closes the gap.
                if (speed + convoyBreakSpeed >= nextCar.getSpeed() + nextCar.getConvoyBreakSpeed()) {
                    convoyBreakSpeed = getNextCar().getConvoyBreakSpeed();
                    speed = getNextCar().getSpeed();
                    setMovement(false);
                }
                // If the combined speed would exceed this car's own start speed, the car leaves
                // the convoy, unlinks both directions, and ramps back up.
                if ((speed + convoyBreakSpeed + adjustSpeed) > startSpeed) {
                    Debug.Log("average: " + getTotalSpeed());
                    speed = startSpeed;
                    convoyBreakSpeed = 0;
                    adjustSpeed = 0;
                    setMovement(false);
                    getNextCar().setPreviousCar(null);
                    setNextCar(null);

                    cancelMemberOfConvoy();
                }
                if (nextCar != null) {
                    // A height gap over 0.25 (for example, one car falling) breaks the link in
                    // both directions.
                    if (Mathf.Abs(nextCar.transform.position.y - transform.position.y) > 0.25f) {
                        nextCar.setPreviousCar(null);
                        setNextCar(null);
                    }

                    if (nextCar != null) {
                        setLights(nextCar.isLightsOn());
                    }
                }

            }

            if (previousCar != null) {
                if (Mathf.Abs(previousCar.transform.position.y - transform.position.y) > 0.25f) {
                    previousCar.setNextCar(null);
                    setPreviousCar(null);
                }

                // Runs only for a car with a follower but no car ahead. It toggles the lights
                // every 0.75 s of real time, and the cars behind copy them.
                if (nextCar == null) {
                    lightTimer += Time.unscaledDeltaTime;
                    if (lightTimer > 0.75f) {
                        setLights(!isLightsOn());
                        lightTimer = 0;
                    }

                }


            }

            reverseTimer += Time.deltaTime;
            // While collecting garbage, the car detaches from the car ahead on every step, so it
            // never follows a convoy.
            if (collectingGarbage) {
                if (nextCar != null) {
                    getNextCar().setPreviousCar(null);
                }

                setNextCar(null);
            }

            
        }

        // Below 0.025 the car is falling, so the shadow follows its height. Otherwise the shadow
        // is held at a fixed height.
        if (transform.position.y < 0.025f) {
            blobShadow.transform.position = new Vector3(carModel.transform.position.x,transform.position.y, carModel.transform.position.z);
        } else {
            blobShadow.transform.position = new Vector3(carModel.transform.position.x, 0.088f, carModel.transform.position.z);
        }

        carLights();
    }

    // called when hits a switch point, changes the circle to opposite circle
    private void changeCircle(GameObject circle1, GameObject circle2) {
        // Picks whichever of the pair is not active. If neither is active, circle1 wins.
        if (circle1 != activeCircle) {
            activeCircle = circle1;
        } else {
            activeCircle = circle2;
        }
    }

    public float getStartSpeed() {
        return startSpeed;
    }

    public float getSpeed() {
        return speed;
    }

    public void setSpeed(float newSpeed) {
        speed = newSpeed;
        setMovement(false);
    }

    public void setAdjustSpeed(float newSpeed) {
        adjustSpeed = newSpeed;
        setMovement(false);
    }

    public float getAdjustSpeed() {
        return adjustSpeed;
    }

    public float getConvoyBreakSpeed() {
        return convoyBreakSpeed;
    }

    public void setConvoyBreakSpeed(float convoyBreakSpeed) {
        this.convoyBreakSpeed = convoyBreakSpeed;
    }

    // arabanın yarıçap değiştiğinde, hızı değiştiğinde çemberdeki hareketini sağlayan fonksiyon
    // çember değişiminde, hızda değişme olunca çağrılır.
    public void setMovement(bool shouldSetAngle) {
        // aktif çember yarıçapı alındı
        radius = activeCircle.GetComponent<Circle>().getRadius();
        perimeter = 2 * radius * Mathf.PI; // çemberin çevrebsinin formülünden ulaşıldı
        totalSpeed = adjustSpeed + speed + convoyBreakSpeed;
        // Seconds per lap. If totalSpeed is 0 the result is infinite, so 360 / time below becomes
        // 0 and the car stands still. For example, radius 5 gives a perimeter of about 31.42; at
        // total speed 3 that is about 10.47 s per lap.
        time = perimeter / (totalSpeed);

        if (shouldSetAngle) {
        // bi cember degistiginde hareketini devam ettirebilmeli, o yüzden açıyı da ona göre set ediyorum
        // arabanın aktif çembere göre konumuna göre açı hesaplamamız lazım
            anglePosition = 57.29578f *
                Mathf.Atan2((activeCircle.transform.position.z - transform.position.z),
                (activeCircle.transform.position.x - transform.position.x));

            anglePosition += 270;

            anglePosition -= 2 * Mathf.Abs(90 - Mathf.Abs(anglePosition));

        }
        
        // Every comparison with NaN is false, so a NaN angle would never wrap or recover. It
        // restarts at 0.
        if (float.IsNaN(anglePosition)) {
            anglePosition = 0;
        }

        // A single add or subtract only brings the angle into range if it is within 360 of it.
        if (anglePosition < 0) {
            anglePosition += 360;
        } else if (anglePosition > 360) {
            anglePosition -= 360;
        }
    }

    // both circles are given, one of them is appointed the next circle, because the car is being in two circles at the same time
    // köşe açısında çemberden çemberin bağlantısında açı farkı kadar dön
    private void takeCorner() {

        // cornerTimer 0 sa burdan gir
        if (cornerTimer < 0.001f) {
            cornerTurnAngleDifference = nextCircleAngle(circle1, circle2); // geçilecek çember açısı, hedef
            // Takes the time needed to cover 1/72 of the circle, which is 5 degrees of arc. For a
            // 10 s lap that is about 0.139 s, and the whole heading change is spread over that
            // time.
            neededCornerTime = time / 72.0f; // çemberi geçmek için gereken zaman.
            cornerTurnPassed = false;

        }

        cornerTimer += Time.fixedDeltaTime; // köşe açısında geçirilen zaman
        resetCarLightTimer();

        if (cornerTimer < neededCornerTime) { // eşitken çok önemli
            float cornerTurnAngleDifferencePerTime = cornerTurnAngleDifference * pauseCoefficient * Time.deltaTime * (1 / neededCornerTime);

            totalCornerRotation += Mathf.Abs(cornerTurnAngleDifferencePerTime);
            // Trims the last step so the summed rotation equals the target exactly. With a 30
            // degree target and 31.2 accumulated, this step is cut by 1.2 and later steps are
            // skipped.
            if (totalCornerRotation > Mathf.Abs(cornerTurnAngleDifference)) {
                // now, cornerTurnAngleDiffence - totalCornerRotation
                cornerTurnAngleDifferencePerTime -= Mathf.Sign(cornerTurnAngleDifference) * (totalCornerRotation - Mathf.Abs(cornerTurnAngleDifference));
                totalCornerRotation = Mathf.Abs(cornerTurnAngleDifference);

                transform.Rotate(0, cornerTurnAngleDifferencePerTime, 0);
                cornerTurnPassed = true;

            }

            // When the trim above has fired, the car has already rotated this step, so it must not
            // rotate a second time.
            if (!cornerTurnPassed) {
                transform.Rotate(0, cornerTurnAngleDifferencePerTime, 0);
            }

            rotationOnPause = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);


        }


        /* if the car reached halfway in a corner turn, 
         * switches to new circle, adjust it's self angle value.
         * Corner turn is still not finished !!! 
        */

        if (cornerTimer > neededCornerTime * 0.5f && !halfCornerTaken) {

            if (shouldReverse) {
                shouldReverse = false;
                setCarDirection(!isTurningClockwise());
            }

            onQuarterSwitch = false;
            halfCornerTaken = true;
            if (!paused) {
                changeCircle(circle1, circle2);
                setMovement(true);
            }
        }

        if (halfCornerTaken && paused) {
            takingCorner = false;
        }

        // The corner ends only after the midpoint swap has happened. Resetting cornerTimer to 0
        // lets the next corner's first step capture a new target and duration.
        if (cornerTimer > neededCornerTime && halfCornerTaken) {
            cornerTimer = 0;
            totalCornerRotation = 0;
            takingCorner = false;
        }
    }

    // 1. halka ve 2. halka olarak verilen çemberlerin birisine geçiş yapılınca, 
    // eski çember 2. halkaya atanıyor, birbirlerinin karşılığı oluyorlar
    public void startTakingCorner(GameObject circle1, GameObject circle2) {
        this.circle1 = circle1;
        this.circle2 = circle2;

        halfCornerTaken = false;
        takingCorner = true;
    }


    public GameObject getActiveCircle() {
        return activeCircle;
    }

    public void setActiveCircle(GameObject activeCircle) {
        this.activeCircle = activeCircle;
    }

    public float getAnglePosition() {
        return anglePosition;
    }

    public bool isTurningClockwise() {
        // Based on the last step's motion, so a stopped car, or one before its first step, reports
        // false.
        if (angleIncrease > 0) {
            return true;
        } else {
            return false;
        }
    }

    public float getAngleSpeed() {
        return angleIncrease;
    }

    //car convoy joining
    public void makeMemberOfConvoy(CarMovement nextCar) {
        convoyBreakSpeed = 0;

        // sometimes, this might cause to cars stop at break time, but to avoid the hardcoded control of speed, I'll do this
        if (speed + convoyBreakSpeed + adjustSpeed >= nextCar.speed + nextCar.convoyBreakSpeed + nextCar.adjustSpeed
            && nextCar.carTurnsClockwise == carTurnsClockwise) {
            // speed can't be get from total speed at some moments, then additions, cause to cars keep stopping by themselves
            speed = nextCar.speed;
            CarMovement currentCar = this;
            // Gives the speed of the car ahead to every car behind this one. The walk also stops
            // if a follower is the same car as this car's leader.
            while (currentCar.previousCar != null && currentCar.previousCar != currentCar.nextCar) {
                // between current car and next car, there a number of car, all of them are being stopped and given the nextcar's speed
                currentCar = currentCar.previousCar;
                currentCar.speed = nextCar.speed;
                currentCar.setMovement(false);
            }
            speedUpAfterBreak = false;
            speedUpAfterBreakTimer = 0;
            convoyBreakSpeed = 0;
            convoyBreakSpeedGap = 0;
            setMovement(false);
            Debug.Log("make member of convoy");
        }
    }

    // cancel the convoy member, restore to normal speed,
    // this is called when a police car hits a member car, cause the police car becomes leader
    // next car in are not connected to this anymore, so the whole convoy system falls back to default
    public void cancelMemberOfConvoy() {
        convoyBreakSpeed = 0;
        speedUpAfterBreak = true; // update fonksiyonu içinde, arabalar hız artarak eski hızlarına dönüyorlar

        // Floors the restart speed at 2.75 × difficulty so the ramp never starts from a stop.
        if (speed + convoyBreakSpeed + adjustSpeed < 2.75f * difficultyCoefficient) {
            speed = 2.75f * difficultyCoefficient;
        }

        // Per-second ramp that brings the car back to startSpeed over SPEED_UP_AFTER_BREAK_TIME.
        // For example, startSpeed 5 and speed 2 give 0.4 per second, adding 3 in 7.5 s.
        convoyBreakSpeedGap = (startSpeed - speed) / SPEED_UP_AFTER_BREAK_TIME;
        setMovement(false);
    }

    public void changeStartSpeed(float newStartSpeed) {
        startSpeed = newStartSpeed;
        speed = startSpeed;
        setMovement(false);
    }

    public bool isTakingCorner() {
        return takingCorner;
    }

    public void setCarId(int id) {
        carId = id;
    }

    public int getCarId() {
        return carId;
    }

    // car convoy next car
    public CarMovement getNextCar() {
        return nextCar;
    }

    public void setNextCar(CarMovement car) {
        nextCar = car;
    }

    // car convoy previous car
    public CarMovement getPreviousCar() {
        return previousCar;
    }

    public void setPreviousCar(CarMovement car) {
        previousCar = car;
    }

    // çember yolunun sonraki değişimi için geçmeden önce açıyı reverse yapıyoruz, sonra ters tarafa geçiyor
    // böyle yapınca böyle bir problem oluyor, çembere girerken reverse ediyorum, böylece daha temiz gidiyor
    public void changeSelfAngle(Circle.SwitchPeers atAcuteAngle, bool inverse, bool singleWay) {
        if (!singleWay) {
            // A two-way switch only flags the reverse. It is applied at the corner midpoint in
            // takeCorner.
            shouldReverse = inverse;
        } else {
            onQuarterSwitch = true;
            // Remembers the prior direction so FixedUpdate can flip the sign back while
            // onQuarterSwitch is set.
            beforeQuarterTurningClockwise = this.carTurnsClockwise;

            setCarDirection(true); // her zaman clockwise, carTurnoCoefficient aşağıdaki fonksiyonda clockwise ile oynanıyor

        }

        reverseTimer = 0;

    }

    // araba automatik olarak çemberde dönerken araba ışıklarını açıyorum
    private void resetCarLightTimer() {
        carLightWaitTurnTimer = 0;
    }

    private void carLights() {
        carLightWaitTurnTimer += Time.unscaledDeltaTime;
        // Once 0.25 s of real time has passed since the last corner step, the turn side is
        // recomputed every step. takeCorner resets the timer on each of its steps.
        if (carLightWaitTurnTimer > 0.25f) {
            nextSwitchPoint = objects.getNextActiveSwitchPoint(this, carType);

            if (nextSwitchPoint != null) {

                bool inverse = nextSwitchPoint.inverseSwitch;
                bool isQuarterRoad = nextSwitchPoint.quarterRoad;
                // True when the next switch point is one of the peers of the acute angle that
                // Circle finds between this car and that point.
                bool orderCheck = (activeCircle.GetComponent<Circle>().betweenAcuteAngle(this, nextSwitchPoint.gameObject) != null &&
                    (activeCircle.GetComponent<Circle>().betweenAcuteAngle(this, nextSwitchPoint.gameObject).minPeer.gameObject == nextSwitchPoint.gameObject
                    || activeCircle.GetComponent<Circle>().betweenAcuteAngle(this, nextSwitchPoint.gameObject).maxPeer.gameObject == nextSwitchPoint.gameObject));


                short coefficient;
                if (!inverse) {
                    if (carTurnsClockwise) {
                        if (orderCheck) {
                            coefficient = RIGHT;
                        } else {
                            coefficient = LEFT;
                        }
                    } else {
                        if (orderCheck) {
                            coefficient = LEFT;
                        } else {
                            coefficient = RIGHT;
                        }
                    }
                } else {
                    if (orderCheck) {
                        if (carTurnsClockwise) {
                            coefficient = LEFT;
                        } else {
                            coefficient = RIGHT;
                        }
                    } else {
                        if (carTurnsClockwise) {
                            coefficient = RIGHT;
                        } else {
                            coefficient = LEFT;
                        }
                    }
                }

                // A quarter road overrides the choice using direction alone.
                if (isQuarterRoad) {
                    if (carTurnsClockwise) {
                        coefficient = LEFT;
                    } else {
                        coefficient = RIGHT;
                    }
                }

                whichWay = coefficient;

            }
        }
    }

    public void changeClockwise(bool isClockwise) {
        carTurnsClockwise = isClockwise;
    }

    public void setCarDirection(bool direction) {
        // arabanın hangi yönde döneceği
        carTurnsClockwise = direction;
        if (carTurnsClockwise) {
            carTurnCoefficient = 1;
        } else {
            carTurnCoefficient = -1;
        }

        // On a quarter switch the coefficient is always +1. The sign for a car that was
        // counter-clockwise is restored in FixedUpdate.
        if (onQuarterSwitch) { // if the car is on quarter road, trying to go other quarter road, should turn clockwise
            carTurnCoefficient = 1;
        }
    }

    public void setAnglePosition(float angle) {
        anglePosition = angle;
    }

    public bool getDirectionCircle() {
        return carTurnsClockwise;
    }

    public float getReverseTimer() {
        return reverseTimer;
    }

    public GameObject getLastSwitch() {
        return lastSwitch;
    }

    public void assignTheLastSwitchPoint(GameObject currentSwitch) {
        lastSwitch = currentSwitch;
    }

    // level 15 utility
    public void addExtraAngleSpeed(float angleSpeed) {
        // A single wrap step, so the boost has to stay under 360 degrees.
        anglePosition += angleSpeed; // to get a boost for spiral shape
        if (anglePosition > 360) {
            anglePosition -= 360;
        } else if (anglePosition < 0) {
            anglePosition += 360;
        }
    }

    public float getPerimeter() {
        return perimeter;
    }

    private void manageEgzoz() {
        if (convoyBreakSpeed > 0) {
            egzoz.enableEmission = true;
        } else {
            egzoz.enableEmission = false;
        }
    }

    public void initialize(GameObject circle, float angle, bool clockwise) {


        activeCircle = circle;
        anglePosition = angle;
        carTurnsClockwise = clockwise;
    }

    public void pauseCar(bool pause) {
        paused = pause;

    }

    public GameObject getNextSwitchPoint() {
        if (nextSwitchPoint == null) {
            return null;
        }

        return nextSwitchPoint.gameObject;
    }

    public GameObject getNextAnySwitchPoint() {
        // Returns null while this component is disabled, and looks up Objects on demand if Start
        // has not run yet.
        if (enabled) {
            if (objects == null) {
                objects = FindObjectOfType<Objects>();
            }

            SwitchPoint switchPoint = objects.getNextAnySwitchPoint(this, carType);

            return switchPoint.gameObject;
        }

        return null;
    }

    public float getDistanceToNextSwitch() {
        Circle activeCircleScript = activeCircle.GetComponent<Circle>();
        float nextSwitchAnglePosition = objects.getNextAnySwitchPoint(this, GameData.CarType.AVERAGE).getAnglePosition(activeCircleScript);
        float angleDistance;

        // Angle still to travel in the car's direction, converted to arc length. For example,
        // radius 4, clockwise, at 350 with the switch at 10: 20 degrees gives about 1.40.
        if (carTurnsClockwise) {
            if (anglePosition < nextSwitchAnglePosition) {
                angleDistance = (nextSwitchAnglePosition - anglePosition);
            } else {
                angleDistance = (360 - (anglePosition - nextSwitchAnglePosition));
            }
        } else {
            if (anglePosition < nextSwitchAnglePosition) {
                angleDistance = 360 - (nextSwitchAnglePosition - anglePosition);
            } else {
                angleDistance = (anglePosition - nextSwitchAnglePosition);
            }
        }

        return activeCircleScript.getRadius() * Mathf.PI * 2 * (angleDistance / 360);
    }

    // inverse
    // çemberdeyken yana kaymasın diye rotation ile açı arasındaki farkı buluyorum
    // gidilen çemberden -180den +180'e farkı buluyorum yani
    private float nextCircleAngle(GameObject circle1, GameObject circle2) {
        GameObject anotherCircle; // aktif çember haricindeki çemberi buluyorum

        if (circle1 != this.activeCircle) {
            anotherCircle = circle1;
        } else {
            anotherCircle = circle2;
        }

        float selfAngleDifference = 0f;
        float nextCircleAngle = 0f;

        // bi sonraki dopwsizh nesnesi
        if (nextSwitchPoint != null) {
            nextCircleAngle = anotherCircle.GetComponent<Circle>().getAngleOfObject(nextSwitchPoint.gameObject);
        }
        
        while (nextCircleAngle < 0f) {
            nextCircleAngle += 360f;
        }
        while (nextCircleAngle > 360f) {
            nextCircleAngle -= 360f;
        }

        // Both branches give values that differ only by a multiple of 360. The fold below keeps
        // the turn within ±180 so the car never turns a full circle. For example, selfAngle 350
        // and target 20 give 30. Without a next switch point the target angle is 0.
        if (whichWay == RIGHT) {
            if (selfAngle > nextCircleAngle) {
                selfAngleDifference = (nextCircleAngle + (360 - selfAngle));
            } else {
                selfAngleDifference = (nextCircleAngle - selfAngle);
            }
        } else {
            if (selfAngle < nextCircleAngle) {
                selfAngleDifference = (nextCircleAngle - 360 - selfAngle);
            } else {
                selfAngleDifference = (nextCircleAngle - selfAngle);
            }
        }

        // bir tur atmasın direk gitsin
        if (selfAngleDifference > 180f) {
            selfAngleDifference -= 360f;
        } else if (selfAngleDifference < -180f) {
            selfAngleDifference += 360f;
        }

        return selfAngleDifference;
    }
    // ters yöndeyken okla beraber kırmızı bi temevvüc çıkar, sola dön işareti, sa dön işareti

    public void activateCautionMark() {
        if (reverseMark != null) {
            // Hides the reverse mark. FixedUpdate keeps it hidden until the 0.25 s caution timer
            // expires.
            reverseMark.SetActive(false);
            cautionMarkTimer = 0;
            cautionMarkActivated = true;
        }
    }

    public void stopCar() {
        // setConvoyBreakSpeed does not call setMovement, so setSpeed, which does, must come after
        // it so that totalSpeed becomes 0.
        setConvoyBreakSpeed(0);
        setAdjustSpeed(0);
        setSpeed(0);
    }

    public float getTotalSpeed() {
        return totalSpeed;
    }

    public void setSpeedUpAfterBreak(bool value) {
        speedUpAfterBreak = value;
    }

    // between 8 level and level 9
    public void collectGarbage(bool collecting) {
        collectingGarbage = collecting;
    }

    public bool isCollectingGarbage() {
        return collectingGarbage;
    }

    public void deactivateReverseMarkMesh() {
        if (reverseMark != null) {
            // Keeps the object active but invisible, so the mark's other components stay live.
            reverseMark.SetActive(true);
            reverseMark.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    public void destroyReverseMark() {
        if (reverseMark != null) {
            Destroy(reverseMark);
        }
    }

    private void unlitLights() {
        rearLeft.enabled = false;
        rearRight.enabled = false;
        signalLeft.enabled = false;
        signalRight.enabled = false;
    }

    private void setLights(bool on) {
        rearLeft.enabled = on;
        rearRight.enabled = on;
        signalLeft.enabled = on;
        signalRight.enabled = on;
    }

    public bool isLightsOn() {
        return rearLeft.enabled;
    }

    public void setAbduction() {
        abducting = true;
    }

    /// <summary>
    /// Uses the radius from the last setMovement call, not the current circle's radius.
    /// </summary>
    public Vector3 getCircleCarPosition(float tempAnglePosition) {
        return new Vector3(activeCircle.transform.position.x
            + radius * Mathf.Sin((Mathf.PI / 180.0f) * tempAnglePosition), transform.position.y,
            activeCircle.transform.position.z + radius * Mathf.Cos((Mathf.PI / 180.0f) * tempAnglePosition));
    }

    public Quaternion getCircleCarRotation(float tempAnglePosition) {
        float angle = 0;
        if (carTurnsClockwise) {
            angle = tempAnglePosition - 180;
        } else {
            angle = tempAnglePosition;
        }

        if (angle < 0) {
            angle += 360;
        } else if (angle > 360) {
            angle -= 360;
        }

        return Quaternion.Euler(0, angle, 0);
    }

    public void deactivateFlickeringColliders() {
        // colliders - trigger stop, trigger crash, trigger angle check (sphere), fall sphere
        transform.Find("Front").GetComponent<CapsuleCollider>().enabled = false;
        transform.Find("Back").GetComponent<BoxCollider>().enabled = false;
        carModel.GetComponent<SphereCollider>().enabled = false;
        transform.Find("GravitySphere").GetComponent<BoxCollider>().enabled = false;
        transform.GetComponent<Rigidbody>().detectCollisions = true;
    }

    private void OnCollisionEnter(Collision other) {
        // inWater is only ever set to true in this class, so after the first splash neither sound
        // plays again.
        if (!inWater) {
            if (other.gameObject.layer == LayerMask.NameToLayer("Environment")) {
                soundPlayer.playSound(GameData.SoundType.FALL_CRASH);
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (!inWater) {
            // The splash plays once, on the first water trigger.
            if (other.CompareTag("Water")) {
                soundPlayer.playSound(GameData.SoundType.WATER_SPLASH);
                inWater = true;
            }
        }
    }
}
