/*
 * Decides how a level ends and which of its three stars are earned. The first star is won by
 * linking every SLOW, AVERAGE and FAST car into one chain; the second and third follow the two
 * conditions chosen in the inspector. Awake collects the cars, UI elements and optional thief from
 * the scene. FixedUpdate then checks on each physics step whether the longest chain is complete,
 * judges the extra conditions at that moment and calls winConvoy, while other scripts report
 * pizza, bus, ambulance, tap and auto-abduct events through the public methods. Winning and
 * loseGame both lead to finishLevel, which sets finished; after that FixedUpdate only runs the end
 * sequence, while Update and setDoubleSpeed share doubleSpeed and loopTimer to ramp up the time
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class Victory : MonoBehaviour {

    /// <summary>
    /// Condition types a level may pick for its second and third stars; winStar matches reported
    /// events against the two chosen ones, and changeStarText uses CONVOY to reach the convoy
    /// counter text.
    /// </summary>
    public enum VictoryConditions
    {
        PIZZA,
        THIEF,
        CHOSEN_CIRCLE,
        BEFORE_TIME,
        BUS,
        AMBULANCE,
        MAX_TAP,
        CONVOY
    };


    /// <summary>
    /// If both conditions are the same type, only the second-star flag is ever updated, because
    /// winStar checks victoryCondition2 first.
    /// </summary>
    public VictoryConditions victoryCondition2;
    public VictoryConditions victoryCondition3;
    

    private bool isThereThief;
    private CarMovement thief;

    private bool hasPizzasDelivered;

    public GameObject winCircle;

    /// <summary>
    /// Time budget for BEFORE_TIME in seconds; Awake rescales it by the difficulty coefficient, and
    /// FixedUpdate compares it with finishTime.
    /// </summary>
    public float finishBeforeSeconds;
    private bool winCircleAvailable;
    
    /// <summary>
    /// Allowed switch taps for MAX_TAP; Awake sets it to -1 when neither condition is MAX_TAP, so
    /// getRemainingTaps then returns a negative number.
    /// </summary>
    public int maxTap;
    /// <summary>
    /// Circle recorded by hasConvoyCompleted and compared with winCircle for CHOSEN_CIRCLE.
    /// </summary>
    private GameObject finishedCircle;

    private List<CarMovement> cars;
    /// <summary>
    /// Count of SLOW, AVERAGE and FAST cars; the longest chain must reach this length for the main
    /// win.
    /// </summary>
    private int numberOfNecessaryCars;
    private int numberOfSwitchTaps;

    private float finishTime;

    /// <summary>
    /// Star 1 is the main convoy win; stars 2 and 3 follow victoryCondition2 and victoryCondition3
    /// and are overwritten by each winStar call for their condition, so they can flip until the
    /// level finishes.
    /// </summary>
    private bool starWin1;
    private bool starWin2;
    private bool starWin3;

    /// <summary>
    /// These only ever hold the configured condition types, since winStar reassigns the same
    /// values; they record which conditions apply, not whether they were won.
    /// </summary>
    private VictoryConditions conditionWon2;
    private VictoryConditions conditionWon3;

    private bool finished;
    /// <summary>
    /// Seconds since the level finished, counted in game time because Time.deltaTime inside
    /// FixedUpdate returns the fixed step.
    /// </summary>
    private float endGameTimer;

    private const float END_GAME_COUNTDOWN = 1.25f;
    private bool paused;
    private bool endPanelShown;

    PlaySounds soundPlayer;

    private int levelNo;

    //Slow-Mo Part
    private bool slowMotionWillHappen;

    //Fade In Part
    private bool fading;
    private float fadeInTimer;
    private const float FADE_IN_TIME = 0.5f;
    private CanvasGroup slowPanelGroup;
    private CanvasGroup gravityPanelGroup;
    private CanvasGroup autoAbductPanelGroup;
    private Text helpButton;
    private GameObject pauseButton;

    List<CarMovement> necessaryCars;

    private Text finishTimerText;
    private Text convoyText;

    /// <summary>
    /// Base fixed step of one sixtieth of a second, which FixedUpdate scales by the current time
    /// scale.
    /// </summary>
    private const float FPS_60 = 0.01667f;

    private bool isSameSpeed;
    /// <summary>
    /// Limit and elapsed time for the against-time mode handled at the top of FixedUpdate.
    /// </summary>
    private float sameSpeedTime;
    private float sameSpeedTimer;

    public GameObject giftCar;

    public GameObject popupAfterLevel;

    /// <summary>
    /// Set only through setDoubleSpeed; while true, Update ramps the time scale over MAX_LOOP_TIME
    /// measured by loopTimer.
    /// </summary>
    private bool doubleSpeed;
    private SpeedButton speedButton;

    private DataHolder dataHolder;
    private MotionBlur motionBlur;
    private int graphicsLevel;

    private Animator loopAnimator;

    private float loopTimer;
    private const float MAX_LOOP_TIME = 0.5f;

    /// <summary>
    /// Set by winByAutoAbduct; makes hasConvoyCompleted report success whatever the chain length.
    /// </summary>
    private bool wonByAutoAbduct;

    void Awake()
    {
        // The quality level selects the GameData.DOUBLE_TIME_MAX entry for the boost and, at level
        // 2, allows motion blur.
        graphicsLevel = QualitySettings.GetQualityLevel();

        dataHolder = FindObjectOfType<DataHolder>();

        isSameSpeed = false;

        if (isSameSpeed)
            sameSpeedTime = 0;
        //Slow-Mo Initialize

        float difCoef = GameData.getDifficultyCoefficient();
        // Harder levels get less time: a 60 second budget with a coefficient of 1.5 becomes 40
        // seconds.
        finishBeforeSeconds *= (1 / difCoef);

        //Fade In Part Initialize
        pauseButton = GameObject.Find("PauseButtonScreen");
        GameObject slowPanel = GameObject.Find("SlowButtonScreen");
        GameObject gravityPanel = GameObject.Find("GravityButton");
        GameObject autoAbductPanel = GameObject.Find("AutoAbductButton");
        GameObject helpButtonO = GameObject.Find("HelpButton");

        speedButton = FindObjectOfType<SpeedButton>();

        // The side panels and help button are optional; each stays null when missing, and the fade
        // code checks for null before touching them.
        if (slowPanel != null)
            slowPanelGroup = slowPanel.GetComponent<CanvasGroup>();
        if (gravityPanel != null)
            gravityPanelGroup = gravityPanel.GetComponent<CanvasGroup>();
        if (autoAbductPanel != null)
            autoAbductPanelGroup = autoAbductPanel.GetComponent<CanvasGroup>();
        if (helpButtonO != null)
            helpButton = helpButtonO.GetComponent<Text>();

        // TimerText here and ConvoyText in findConvoyText must exist, since both are used without
        // null checks.
        finishTimerText = GameObject.Find("Canvas/TimerText").GetComponent<Text>();

        // Must run before the first FixedUpdate, because hasConvoyCompleted walks necessaryCars.
        getNecessaryCars();

        if (winCircle != null)
            winCircleAvailable = true;

        GameObject thiefO = GameObject.Find("Car_Special_Thief");

        soundPlayer = FindObjectOfType<PlaySounds>();
        // A PlaySounds object is required: setDoubleSpeed uses its sound loop and this loop
        // animator.
        loopAnimator = soundPlayer.getLoopAnimator();

        if(thiefO!=null)
        {
            isThereThief = true;
            thief = thiefO.GetComponent<CarMovement>();
        }

        findConvoyText();

        // Puts every object tagged Road at height 0.035, keeping its x and z.
        GameObject[] roadsY = GameObject.FindGameObjectsWithTag("Road");
        Vector3 tempRoadPos;
        for(int i=0;i<roadsY.Length;i++)
        {
            tempRoadPos = roadsY[i].transform.position;
            roadsY[i].transform.position = new Vector3(tempRoadPos.x, 0.035f, tempRoadPos.z);
        }

        // A CHOSEN_CIRCLE level needs winCircle set, because its renderer bounds pick the holoroad
        // prefab: a diagonal under 16 loads the small one, 16 up to 24 the medium one, 24 or more
        // the big one; bounds of 10 by 0 by 10 give about 14.1 and so the small prefab.
        if (victoryCondition2 == VictoryConditions.CHOSEN_CIRCLE || victoryCondition3 == VictoryConditions.CHOSEN_CIRCLE)
        {
            GameObject holoAsset = null;
            if (winCircle.GetComponent<MeshRenderer>().bounds.size.magnitude < 16)
            {
                holoAsset = (GameObject)Resources.Load("Holoroads/HoloroadSmall");
            }
            else if (winCircle.GetComponent<MeshRenderer>().bounds.size.magnitude < 24 && winCircle.GetComponent<MeshRenderer>().bounds.size.magnitude >= 16)
            {
                holoAsset = (GameObject)Resources.Load("Holoroads/HoloroadMedium");
            }
            else if (winCircle.GetComponent<MeshRenderer>().bounds.size.magnitude >= 24)
            {
                holoAsset = (GameObject)Resources.Load("Holoroads/HoloroadBig");
            }

            Debug.Log("POS: "+ winCircle.transform.position);

            Transform holoCircle = Instantiate(holoAsset, winCircle.transform.position, Quaternion.Euler(270, 210, 0)).transform;

            holoCircle.position = winCircle.transform.position + new Vector3(0,0.0175f,0);
        }


        // With MAX_TAP not in play, -1 can never be at least the tap count, and the MAX_TAP
        // failures reported each step are ignored by winStar because neither star has that
        // condition.
        if (victoryCondition2 != VictoryConditions.MAX_TAP && victoryCondition3 != VictoryConditions.MAX_TAP)
            maxTap = -1;

        if (victoryCondition2 == VictoryConditions.BEFORE_TIME || victoryCondition3 == VictoryConditions.BEFORE_TIME || isSameSpeed)
        {
            finishTimerText.enabled = true;
        }
        else
        {
            finishTimerText.enabled = false;
        }

        // Random.Range over ints yields 0 to 99, so 15 of 100 values enable the slow-motion moment
        // on a loss.
        slowMotionWillHappen = (Random.Range(0, 100) < 15) ? true : false;

        motionBlur = Camera.main.GetComponent<MotionBlur>();

        conditionWon2 = victoryCondition2;
        conditionWon3 = victoryCondition3;
    }

    void Start()
    {

        
    }

    void FixedUpdate()
    {
        // Up to a scale of 1 the fixed step shrinks with the scale, keeping about 60 physics steps
        // per real second: at 0.2 the step is 0.003334 s of game time, which takes 0.0167 real
        // seconds. Above 1 the step is divided instead, so at 2 it is about 0.00834 s and game
        // time is sampled more finely.
        if(Time.timeScale <= 1)
        {
            Time.fixedDeltaTime = FPS_60 * Time.timeScale;

        }
        else
        {
            Time.fixedDeltaTime = FPS_60 * (1 / Time.timeScale);
        }

        // Against-time mode: passing sameSpeedTime calls loseGame, and the text shows the
        // remaining seconds rounded up.
        if (isSameSpeed)
        {
            sameSpeedTimer += Time.deltaTime;
            if(sameSpeedTimer > sameSpeedTime)
            {
                loseGame();
            }

            if(!finished)
            {
                finishTimerText.text = "AGAINST TIME!\n"+Mathf.CeilToInt(sameSpeedTime-sameSpeedTimer).ToString();
            }
        }

        // Runs on each step until finished; success leads to winConvoy, which sets finished, so
        // the block judging conditions at completion runs a single time.
        if (!finished)
        {
            if (hasConvoyCompleted())
            {
                deactivateReverseMarkersOfCars();
                deactivateAllSwitches();
                // CHOSEN_CIRCLE is won only if the circle recorded by hasConvoyCompleted is this
                // level's winCircle.
                if (winCircleAvailable && winCircle == finishedCircle)
                {
                    winStar(VictoryConditions.CHOSEN_CIRCLE, true);
                }
                else
                {
                    winStar(VictoryConditions.CHOSEN_CIRCLE, false);
                }

                if (finishTime < finishBeforeSeconds)
                {
                    winStar(VictoryConditions.BEFORE_TIME, true);
                }
                else
                {
                    winStar(VictoryConditions.BEFORE_TIME, false);
                }

                // Undelivered pizzas fail PIZZA at completion, and the parent object of each
                // destination is removed.
                if(!hasPizzasDelivered)
                {
                    GameObject[] destinations = GameObject.FindGameObjectsWithTag("Pizza Destination");
                    for(int i = 0;i<destinations.Length;i++)
                    {
                        if(destinations[i].transform.parent != null)
                        {
                            Destroy(destinations[i].transform.parent.gameObject);
                        }
                    }
                    winStar(VictoryConditions.PIZZA, false);
                }
                // With maxTap 3, three taps win the star here; a fourth tap makes the check after
                // this block fail it on every step instead.
                if(maxTap >= numberOfSwitchTaps)
                {
                    winStar(VictoryConditions.MAX_TAP, true);
                }

                // The thief star needs the car directly ahead of the thief, as returned by
                // getNextCar, to be a POLICE car at the moment of completion.
                if(isThereThief)
                {
                    if (thief.getNextCar()!=null && thief.getNextCar().carType == GameData.CarType.POLICE)
                    {
                        winStar(VictoryConditions.THIEF, true);
                    }
                    else
                    {
                        winStar(VictoryConditions.THIEF, false);
                    }
                }
               
                winConvoy();
            }
            else
            {
                // Before completion the budget is checked on each step; once finishTime passes
                // finishBeforeSeconds the star fails and the timer is hidden, and since finishTime
                // only grows the star cannot be won later.
                if (!isSameSpeed)
                {
                    if (finishTime > finishBeforeSeconds)
                    {
                        winStar(VictoryConditions.BEFORE_TIME, false);
                        finishTimerText.enabled = false;
                    }
                    else
                    {
                        if (victoryCondition2 == VictoryConditions.BEFORE_TIME || victoryCondition3 == VictoryConditions.BEFORE_TIME)
                        {
                            finishTimerText.text = Mathf.CeilToInt(finishBeforeSeconds - finishTime).ToString();
                        }
                    }
                    if (!paused)
                        finishTime += Time.deltaTime;
                }               
            }

            // Checked on every step before the end, so the star fails as soon as taps exceed
            // maxTap.
            if(maxTap<numberOfSwitchTaps)
            {
                winStar(VictoryConditions.MAX_TAP,false);
            }

            // Once a delivery is reported, PIZZA is set to won on every later step.
            if(hasPizzasDelivered)
            {
                winStar(VictoryConditions.PIZZA, true);
            }
        }
        else
        {
            // After the level ends, this branch drives the end sequence instead of the checks
            // above.
            if(finishTimerText!=null && !isSameSpeed)
            {
                Destroy(finishTimerText.gameObject);
            }
            else if(isSameSpeed)
            {
                finishTimerText.text = "TIME'S UP!";
            }
            //FOR ENDGAME CANVAS OPENING
            if (starWin1)
            {
                convoyText.enabled = false;
                // On a win the end panel opens once endGameTimer passes END_GAME_COUNTDOWN (1.25
                // s); endPanelShown keeps it from opening twice, and setDoubleSpeed(true) turns
                // the boost off.
                if (endGameTimer > END_GAME_COUNTDOWN && !endPanelShown)
                {
                    endGameTimer++;
                    GameObject canvas = GameObject.Find("Canvas");
                    PauseMenu pauseMenu = canvas.GetComponent<PauseMenu>();
                    pauseMenu.activateEndPanel(true, starWin1, starWin2, starWin3);
                    endPanelShown = true;
                    setDoubleSpeed(true);
                }
                else
                {
                    endGameTimer += Time.deltaTime;
                }
            }
            else
            {
                // A loss uses the same delay. With slow motion chosen the checks run latest-first:
                // from 0.25 s the scale drops to 0.2, and from 0.5625 s it returns to 1; since
                // endGameTimer grows in game time, that 0.3125 s span lasts about 1.56 real
                // seconds.
                if (endGameTimer > END_GAME_COUNTDOWN && !endPanelShown)
                {
                    GameObject canvas = GameObject.Find("Canvas");
                    PauseMenu pauseMenu = canvas.GetComponent<PauseMenu>();
                    pauseMenu.activateEndPanel(false, starWin1, starWin2, starWin3);
                    endPanelShown = true;
                    setDoubleSpeed(true);
                }
                else if (endGameTimer > -0.6875f + END_GAME_COUNTDOWN && !endPanelShown && slowMotionWillHappen)
                {
                    Time.timeScale = 1;
                }
                else if (endGameTimer > -1f + END_GAME_COUNTDOWN && !endPanelShown && slowMotionWillHappen)
                {
                    Time.timeScale = 0.2f;
                }

                endGameTimer += Time.deltaTime;
            }

            //FADE OUT
            if (fading)
            {
                // Alpha falls linearly from 1 to 0 over FADE_IN_TIME, so 0.25 s in gives 0.5;
                // after 0.5 s the controls are deactivated and fading stops.
                if (fadeInTimer < FADE_IN_TIME)
                {
                    Color color = pauseButton.GetComponent<Image>().color;
                    float lerpAlpha = Mathf.Lerp(1.0f, 0.0f, (fadeInTimer / FADE_IN_TIME));


                    pauseButton.GetComponent<Image>().color = new Color(color.r, color.g, color.b, lerpAlpha);

                    if (slowPanelGroup != null)
                        slowPanelGroup.alpha = lerpAlpha;
                    if (gravityPanelGroup != null)
                        gravityPanelGroup.alpha = lerpAlpha;
                    if (autoAbductPanelGroup != null)
                        autoAbductPanelGroup.alpha = lerpAlpha;

                    if (helpButton != null)
                        helpButton.color = new Color(helpButton.color.r, helpButton.color.g, helpButton.color.b, lerpAlpha);
                }
                else
                {
                    pauseButton.SetActive(false);
                    if (slowPanelGroup != null)
                        slowPanelGroup.gameObject.SetActive(false);
                    if (gravityPanelGroup != null)
                        gravityPanelGroup.gameObject.SetActive(false);
                    if (autoAbductPanelGroup != null)
                        autoAbductPanelGroup.gameObject.SetActive(false);
                    if (helpButton != null)
                        helpButton.gameObject.SetActive(false);


                    fading = false;
                }
                fadeInTimer += Time.deltaTime;
            }
            
        }
    }

    void Update()
    {
        //BOOST
        if (Time.timeScale > 0.99f)
        {
            // Only acts when the scale is above 0.99, so the 0.2 slow motion set in FixedUpdate
            // and any lower scale are left alone.
            if (doubleSpeed)
            {
                // Ramps from 1 to the quality level's maximum over 0.5 real seconds; Mathf.Lerp
                // clamps its factor, so the maximum then holds. With a maximum of 2, 0.25 s in
                // gives 1.5.
                Time.timeScale = Mathf.Lerp(1.0f, GameData.DOUBLE_TIME_MAX[graphicsLevel], loopTimer / MAX_LOOP_TIME);
                // Unscaled time keeps the ramp length independent of the scale being changed.
                loopTimer += Time.unscaledDeltaTime;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    public void winByAutoAbduct()
    {
        wonByAutoAbduct = true;
    }

    //Condition First Victory, Gets the maximum length train.
    private bool hasConvoyCompleted()
    {
        // From each necessary car, walks forward through getNextCar, counting the car itself plus
        // every SLOW, AVERAGE or FAST car ahead; other types are passed without counting. For cars
        // A, B and C chained with a police car between B and C, starting at A gives 3.
        int convoyLength;
        int longestConvoyLength = 0;

        CarMovement tempHead = null;
        // Needs at least one necessary car; with none, tempHead stays null and reading
        // activeCircle throws.
        for (int i = 0; i < numberOfNecessaryCars; i++)
        {
            convoyLength = 1;
            CarMovement carHead = necessaryCars[i];
            tempHead = carHead;

            while (carHead.getNextCar() != null)
            {
                if (carHead.getNextCar().carType == GameData.CarType.SLOW ||
                    carHead.getNextCar().carType == GameData.CarType.AVERAGE ||
                    carHead.getNextCar().carType == GameData.CarType.FAST)

                {
                    convoyLength++;
                }
                carHead = carHead.getNextCar();
            }

            if (convoyLength > longestConvoyLength)
            {
                longestConvoyLength = convoyLength;
            }
        }

        // tempHead is the last car in necessaryCars, so the circle recorded is that car's,
        // whichever chain was longest.
        finishedCircle = tempHead.activeCircle;
        // With a longest chain of 3 out of 5 cars the counter reads "3/5"; it is rewritten on
        // every step until the level ends.
        convoyText.text = longestConvoyLength + "/" + numberOfNecessaryCars;

        // An auto abduct counts as success, but only after the counter has been updated.
        if (wonByAutoAbduct)
            return true;

        if (longestConvoyLength < numberOfNecessaryCars)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public GameObject getFrontCar()
    {
        // Follows getNextCar from the first necessary car to the car with nothing ahead; requires
        // a non-empty list.
        CarMovement frontCar = necessaryCars[0];

        while (frontCar.getNextCar()!=null)
        {
            frontCar = frontCar.getNextCar();
        }

        return frontCar.gameObject;
    }

    /// <summary>
    /// Called only from Awake; the count is not reset here, so it relies on the field starting at
    /// 0.
    /// </summary>
    private void getNecessaryCars()
    {
        cars = new List<CarMovement>();
        cars.AddRange(FindObjectsOfType<CarMovement>());


        necessaryCars = new List<CarMovement>();

        for (int i = 0; i < cars.Count; i++)
        {
            if ((cars[i].carType == GameData.CarType.SLOW) ||
                (cars[i].carType == GameData.CarType.AVERAGE) ||
                (cars[i].carType == GameData.CarType.FAST))
            {
                numberOfNecessaryCars++;
                necessaryCars.Add(cars[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds from the Objects component on the same GameObject, resetting the count first so
    /// repeated calls do not add up.
    /// </summary>
    public void updateNecessaryCars()
    {
        cars = new List<CarMovement>();
        cars = GetComponent<Objects>().getCars();

        numberOfNecessaryCars = 0;
        necessaryCars = new List<CarMovement>();

        for (int i = 0; i < cars.Count; i++)
        {
            if ((cars[i].carType == GameData.CarType.SLOW) ||
                (cars[i].carType == GameData.CarType.AVERAGE) ||
                (cars[i].carType == GameData.CarType.FAST))
            {
                numberOfNecessaryCars++;
                necessaryCars.Add(cars[i]);
            }
        }
    }

    /// <summary>
    /// Replaces only the cars list; necessaryCars and numberOfNecessaryCars keep their values.
    /// </summary>
    public void setCars(List<CarMovement> cars)
    {
        this.cars = cars;
    }

    /// <summary>
    /// Only sets the flag; FixedUpdate turns it into the PIZZA star on its next step.
    /// </summary>
    public void pizzasDelivered()
    {
        hasPizzasDelivered = true;
    }

    /// <summary>
    /// The reported result goes straight to winStar, and a later call replaces an earlier one.
    /// </summary>
    public void enoughStudentsGathered(bool enough)
    {
        winStar(VictoryConditions.BUS, enough);
    }

    public void ambulanceInTime(bool inTime)
    {
        if(inTime)
        {
            winStar(VictoryConditions.AMBULANCE, true);
        }
        else
        {
            winStar(VictoryConditions.AMBULANCE, false);
        }

        Debug.Log("AMBULANCE WIN ? " + inTime);
    }

    /// <summary>
    /// Each tap counts toward MAX_TAP, which FixedUpdate compares with maxTap.
    /// </summary>
    public void tapSwitch()
    {
        numberOfSwitchTaps++;
    }

    public int getRemainingTaps()
    {
        // With maxTap 5 after 2 taps this returns 3.
        return	maxTap - numberOfSwitchTaps;
    }

    private void findConvoyText()
    {
        convoyText = GameObject.Find("ConvoyText").GetComponent<Text>();
    }

    public void changeStarText(VictoryConditions victoryType, string text)
    {
        // Only CONVOY has an effect; any other type is ignored.
        if (victoryType == VictoryConditions.CONVOY)
        {
            convoyText.text = text;
        }
    }

    public void winStar(VictoryConditions victoryType,bool win)
    {
        // The type is matched against victoryCondition2 first, then victoryCondition3; a type
        // matching neither changes nothing, so callers may report any condition without checking
        // the level's setup.
        if (victoryType == victoryCondition2)
        {
            conditionWon2 = victoryCondition2;
            if (win)
            {               
                starWin2 = true;
            }
            else
            {                
                starWin2 = false;
            }
        }
        else if (victoryType == victoryCondition3)
        {
            conditionWon3 = victoryCondition3;
            if (win)
            {
                starWin3 = true;
            }
            else
            {
                starWin3 = false;
            }
        }
    }

    public void winConvoy()
    {
        // starWin1 must be set before finishLevel, which reads it to start the fade and call the
        // UFO.
        giveGiftCar();

        spawnPopupAfterLevel();
        starWin1 = true;
        finishLevel();
    }

    public void loseGame()
    {
        // Disables every switch's sphere collider and pauses all cars and trams; starWin1 stays
        // false, so the end panel later opens as a loss.
        CarMovement[] cars = FindObjectsOfType<CarMovement>();
        TramMove[] trams = FindObjectsOfType<TramMove>();
        SwitchPoint[] switches = FindObjectsOfType<SwitchPoint>();

        for(int i = 0;i<switches.Length;i++)
        {
            switches[i].GetComponent<SphereCollider>().enabled = false;
        }

        for (int i=0;i<cars.Length;i++)
        {
            cars[i].pauseCar(true);
        }

        for(int i=0;i<trams.Length;i++)
        {
            trams[i].pause(true);
        }

        finishLevel();
    }

    //Fade In for switch panel and destroys other point points
    private void finishLevel()
    {
        // Forces the boost off and hides the speed button before the level is marked finished.
        setDoubleSpeed(true);
        speedButton.gameObject.SetActive(false);

        if (victoryCondition2 == VictoryConditions.BUS || victoryCondition3 == VictoryConditions.BUS)
        {
            GameObject[] students = GameObject.FindGameObjectsWithTag("Student");
            for (int i = 0; i < students.Length; i++)
            {
                // Each Student-tagged object must have a parent, which is what gets destroyed.
                Destroy(students[i].transform.parent.gameObject);
            }
        }

        finished = true;
        GameObject mainCamera = GameObject.Find("Main Camera");
        // The Main Camera object must carry a RayCaster and, for a win, a CameraEndZoom component.
        mainCamera.GetComponent<RayCaster>().enabled = false;

        GameObject[] marks = GameObject.FindGameObjectsWithTag("Mark");
        //Deactivate all marks

        CountdownText[] countDownTexts = FindObjectsOfType<CountdownText>();
        for (int j = 0; j < countDownTexts.Length; j++)
        {
            Destroy(countDownTexts[j].gameObject);
        }

        for (int i = 0; i < marks.Length; i++)
        {
            if (marks[i] != null)
            {
                Destroy(marks[i]);
            }
        }

        // Only a win starts the fade of the play controls and the UFO call.
        if (starWin1)
        {
            fading = true;
            mainCamera.GetComponent<CameraEndZoom>().callUfo();
        }
    }

    public void pause(bool enabled)
    {
        // Any pause change also cancels the boost, and the speed button image is visible exactly
        // while paused.
        paused = enabled;
        setDoubleSpeed(true);
        speedButton.GetComponent<Image>().enabled = enabled;
    }

    public bool hasGameFinished()
    {
        return finished;
    }

    public bool hasWon()
    {
        return starWin1;
    }

    public bool hasStarWon(int starIndex)
    {
        // Uses star indexes 0 to 2, whereas hasConditionWon uses 2 and 3; any other value returns
        // false.
        if(starIndex == 0)
        {
            return starWin1;
        }
        else if(starIndex == 1)
        {
            return starWin2;
        }
        else if (starIndex == 2)
        {
            return starWin3;
        }
        else
        {
            return false;
        }
    }

    private void deactivateReverseMarkersOfCars()
    {
        for(int i = 0;i<necessaryCars.Count;i++)
        {
            necessaryCars[i].deactivateReverseMarkMesh();
        }
    }

    private void deactivateAllSwitches()
    {
        SwitchPoint[] switches = FindObjectsOfType<SwitchPoint>();
        for (int i = 0; i < switches.Length; i++)
        {
            // Only OneSwitch switches start fading; the others stay as they are.
            if (switches[i].parkingSwitch == SwitchPoint.SwitchType.OneSwitch)
                switches[i].startSwitchFade();
        }
    }
    
    private void giveGiftCar()
    {
        // Each car type has its own PlayerPrefsX array indexed by carNo, which must lie within it;
        // any type other than SLOW or AVERAGE uses the fast array and type 2. Only an entry of -1
        // grants the gift; it becomes 0 and is saved, so winning again with that car grants
        // nothing.
        if (giftCar != null)
        {
            CarMovement carMovement = giftCar.GetComponent<CarMovement>();
            int carID = carMovement.carNo;
            if (carMovement.carType == GameData.CarType.SLOW)
            {
                int carType = 0;
                int[] abductedCars = PlayerPrefsX.GetIntArray("abductedCarsSlow");

                if (abductedCars[carID] == -1)
                {
                    abductedCars[carID] = 0;
                    PlayerPrefsX.SetIntArray("abductedCarsSlow", abductedCars);
                    
                    PlayerPrefsX.SetBool("newCarGift", true);
                    PlayerPrefs.SetInt("giftCarType", carType);
                    PlayerPrefs.SetInt("giftCarID", carID);
                    PlayerPrefs.Save();

                }
            }
            else if (carMovement.carType == GameData.CarType.AVERAGE)
            {
                int carType = 1;
                int[] abductedCars = PlayerPrefsX.GetIntArray("abductedCarsAverage");

                if (abductedCars[carID] == -1)
                {
                    abductedCars[carID] = 0;
                    PlayerPrefsX.SetIntArray("abductedCarsAverage", abductedCars);

                    PlayerPrefsX.SetBool("newCarGift", true);
                    PlayerPrefs.SetInt("giftCarType", carType);
                    PlayerPrefs.SetInt("giftCarID", carID);
                    PlayerPrefs.Save();

                }
            }
            else
            {
                int carType = 2;
                int[] abductedCars = PlayerPrefsX.GetIntArray("abductedCarsFast");

                if (abductedCars[carID] == -1)
                {
                    abductedCars[carID] = 0;
                    PlayerPrefsX.SetIntArray("abductedCarsFast", abductedCars);
                    
                    PlayerPrefsX.SetBool("newCarGift", true);
                    PlayerPrefs.SetInt("giftCarType", carType);
                    PlayerPrefs.SetInt("giftCarID", carID);
                    PlayerPrefs.Save();

                }
            }
        }
    }

    private void spawnPopupAfterLevel()
    {
        if (popupAfterLevel != null)
        {
            Popup popup = popupAfterLevel.GetComponent<Popup>();
            // BOSS_MENU popups are stored only when dataHolder.currentLevel is at most the map's
            // level index, counted with 30 levels per world: world 2, level 5 gives 30 + 5 - 1 =
            // 34.
            if (popup.popupType == Popup.PopupType.BOSS_MENU)
            {
                int currentLevel = dataHolder.currentLevel; //current level
                PassMenuValues map = FindObjectOfType<PassMenuValues>();
                int worldNo = map.getWorldNo();
                int currentLevelValue = (worldNo - 1) * 30 + map.getLevelNo() - 1;
                
                //THIS IF BLOCK IS TO SHOW POPUPS ONLY ONCE
                if (currentLevel <= currentLevelValue)
                {
                    PlayerPrefs.SetInt("bossMenuIndex", popup.messageIndex);

                    PlayerPrefs.SetInt("spawnPopup", (int)popup.popupType);
                }
            }
            else
            {
                PlayerPrefs.SetInt("spawnPopup", (int)popup.popupType);
            }            
        }

        // The victory flag for world 1, 2 or 3 is set to 0 when the last played level equals that
        // world's level count; everything is saved at the end.
        int lastPlayedLevel = PlayerPrefs.GetInt("lastPlayedLevel");
        int lastPlayedWorld = PlayerPrefs.GetInt("lastPlayedWorld");

        Debug.Log("lastPlayedWorld: " + lastPlayedWorld + ", lastPlayedLevel: " + lastPlayedLevel);
        if (lastPlayedWorld == 1 && lastPlayedLevel == GameData.NUMBER_OF_EACH_WORLD_LEVEL[0])
        {
            PlayerPrefs.SetInt("showWorldVictory1", 0);
        }
        else if (lastPlayedWorld == 2 && lastPlayedLevel == GameData.NUMBER_OF_EACH_WORLD_LEVEL[1])
        {
            PlayerPrefs.SetInt("showWorldVictory2", 0);
        }
        else if (lastPlayedWorld == 3 && lastPlayedLevel == GameData.NUMBER_OF_EACH_WORLD_LEVEL[2])
        {
            PlayerPrefs.SetInt("showWorldVictory3", 0);
        }

        PlayerPrefs.Save();
    }

    public void setDoubleSpeed(bool disable)
    {
        // Toggles the boost, or forces it off when disable is true; motion blur follows it only at
        // quality level 2. Turning it off resets loopTimer, so the next boost ramps up from 1
        // again.
        doubleSpeed = !doubleSpeed;

        if (disable)
            doubleSpeed = false;

        motionBlur.enabled = doubleSpeed && graphicsLevel == 2;

        soundPlayer.playLoop(doubleSpeed, GameData.SoundType.DOUBLE_TIME);
        loopAnimator.SetBool("DoubleTime", doubleSpeed);
        speedButton.setImage(doubleSpeed);

        if(!doubleSpeed)
        {
            loopTimer = 0;
        }
    }

    public bool isDoubleSpeed()
    {
        return doubleSpeed;
    }

    public bool hasConditionWon(int starID)
    {
        // Uses star numbers 2 and 3; anything else, including 1, returns false.
        if (starID == 2)
            return starWin2;
        else if (starID == 3)
            return starWin3;

        return false;
    }

    public bool hasWonByAutoAbduct()
    {
        return wonByAutoAbduct;
    }

    public VictoryConditions[] getWonVictoryConditions()
    {
        // The pair holds the configured condition types in star order, not outcomes;
        // hasConditionWon gives the results.
        VictoryConditions[] conditions = new VictoryConditions[2];
        conditions[0] = conditionWon2;
        conditions[1] = conditionWon3;

        Debug.Log("conditions 0 : " + conditionWon2+", conditions 1: "+conditionWon3);
        return conditions;
    }

}
