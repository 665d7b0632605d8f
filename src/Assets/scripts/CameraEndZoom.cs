/*
 * Runs the level's two camera-driven bookends. The first is a slowed-down intro that waits for a
 * tap and then eases time back to normal. The second is an end sequence that spawns a collector,
 * freezes the traffic, and reveals the earned stars and money on an end panel. Update handles only
 * the intro, which waits for the black screen to fade and for a 15-frame warm-up; FixedUpdate
 * ramps the time scale and drives the ending. The ending does nothing until both callUfo (which
 * also counts the stars) and startZooming have been called, and the panel appears only after
 * showGUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraEndZoom : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate runs no part of the end sequence until both startZoom (set by startZooming) and
    /// ufoCalled (set by callUfo) are true.
    /// </summary>
    private bool startZoom;
    private bool ufoCalled;
    private float zoomInTimer;
    private float zoomOutTimer;
    private float hudTimer;

    /// <summary>
    /// Seconds of scaled time. HUD_TIME of 0 means the panel logic first passes its check on the
    /// second fixed step of the ending, because hudTimer is increased only after that check.
    /// </summary>
    private const float ZOOM_IN_TIME = 5f;
    private const float ZOOM_OUT_TIME = 5f;
    private const float HUD_TIME = 0f;

    private Vector3 endRotation;
    private const float STRAFE = 2f;

    private GameObject endObj;
    private Transform endTransform;

    private RawImage screenshotFrame;
    private bool takeScreenshot;
    private bool beforeTakeScreenshot;
    private Sprite screenshot;
    private bool animationStarted;

    private Canvas canvas;
    private GameObject endPanel;

    private Quaternion cameraQuaternion;
    private float cameraRotation;

    private Victory victory;
    private bool starsCalculated;
    /// <summary>
    /// Ranges from 0 to 3 and is counted once in callUfo from the victory results; it chooses which
    /// star animators fire and how many.
    /// </summary>
    private int numberOfStars;

    private int numberOfStarAnimatorsStarted;

    private bool startedCalculating;

    private bool showingGUI;

    private bool levelStarted;
    private bool levelStartedOnlyOnce;

    /// <summary>
    /// Holds the time scale while it ramps back to normal after the intro; it starts from whatever
    /// Time.timeScale was when the level started.
    /// </summary>
    private float startCameraMoveTimer;
    private Vector3 cameraFinishPoint;

    /// <summary>
    /// Base field of view for a 16:9 screen; Start rescales it for other aspect ratios.
    /// </summary>
    private const float FIELD_OF_VIEW = 10;

    /// <summary>
    /// Holds a prefab until callUfo replaces the reference with the spawned instance.
    /// </summary>
    public GameObject ufo;
    private float ufoFirstAppearTimer = 0.0f;

    private bool resultAlreadyShown;

    private PlaySounds soundPlayer;

    private bool star1Taken;
    private bool star2Taken;
    private bool star3Taken;

    private bool zeroAnimated;

    /// <summary>
    /// hudTimer thresholds at which each star's Win trigger starts firing. A star keeps receiving
    /// the trigger every fixed step for 0.45 s before its taken flag is set.
    /// </summary>
    private const float STAR_1_TIME = 2.6F;
    private const float STAR_2_TIME = 3.6F;
    private const float STAR_3_TIME = 4.6F;

    private bool timeScaled;

    float levelStartTimer;
    bool levelStartDisabled;

    /// <summary>
    /// Unscaled seconds the intro waits for a tap before starting the level on its own.
    /// </summary>
    const float LEVEL_START_TIME = 20;

    bool firstTap;

    /// <summary>
    /// Counts up to 15 frames after load and stops there; the level cannot start before the count
    /// reaches 15.
    /// </summary>
    int framesSinceLevelLoaded;

    /// <summary>
    /// Fullscreen fade image; taps are ignored until its alpha drops below 0.1, and blackFaded
    /// latches that state.
    /// </summary>
    RawImage blackness;
    bool blackFaded;

    private void Awake()
    {
        // Looked up in Awake so it is available before the first Update checks its alpha.
        blackness = GameObject.Find("Canvas/BlackScreen").GetComponent<RawImage>();   
    }

    // Use this for initialization
    void Start()
    {
        // Skipped only if disableLevelStart ran before Start. Otherwise the game runs at 5% speed
        // while the camera plays its Slow animation.
        if (!levelStartDisabled)
        {
            Time.timeScale = 0.05f;
            Camera.main.GetComponent<Animator>().SetTrigger("Slow");
        }

        soundPlayer = FindObjectOfType<PlaySounds>();

        // Found by name. Later code reaches the panel's children through fixed paths under
        // CoverInner, so renaming any of them makes those lookups return null.
        endPanel = GameObject.Find("EndPanel");

        ParseXML parseXML = FindObjectOfType<ParseXML>();
        string convoyCompletedText = parseXML.getConvoyCompletedText(0);

        Text convoyCompletedTextText = endPanel.transform.Find("CoverInner/ConvoyCompletedText").GetComponent<Text>();
        convoyCompletedTextText.text = convoyCompletedText;

        // Kept invisible and non-clickable until FixedUpdate starts the end animation.
        CanvasGroup EndPanelGroup = endPanel.GetComponent<CanvasGroup>();
        EndPanelGroup.alpha = 0;
        EndPanelGroup.blocksRaycasts = false;
        EndPanelGroup.interactable = false;

        // Arms the one-time freeze of all cars that happens when the zoom-out time runs out.
        beforeTakeScreenshot = true;

        FindObjectOfType<FadeInOut>().startFadeInOut(true);
        // Scales the base value by 16:9 over the actual aspect ratio. For example, a 16:9 screen
        // gets 10, while a 4:3 screen gets 10 × 1.778 / 1.333 ≈ 13.3.
        GetComponent<Camera>().fieldOfView = FIELD_OF_VIEW * (16 / 9f / ((float)Screen.width / (float)Screen.height));

        bool isWideScreen = GameData.isVeryWideScreen();

        // Very wide screens keep the base value, and the canvas scaler switches to matching
        // height.
        if (isWideScreen)
        {
            FindObjectOfType<CanvasScaler>().matchWidthOrHeight = 1;
            GetComponent<Camera>().fieldOfView = FIELD_OF_VIEW;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Intro handling only; once the level has started, this method does nothing for the rest
        // of the scene.
        if (!levelStartedOnlyOnce)
        {
            if (!levelStartDisabled)
            {
                if (framesSinceLevelLoaded < 15)
                {
                    framesSinceLevelLoaded++;
                }

                // This check runs before the tap handling below, so a tap starts the level on the
                // next frame. The ramp then begins from the time scale the tap set, which is 1;
                // after a timeout it begins from 0.01 instead.
                if (firstTap && framesSinceLevelLoaded >= 15)
                {
                    startCameraMoveTimer = Time.timeScale;
                    levelStarted = true;
                    levelStartedOnlyOnce = true;

                    Camera.main.GetComponent<Animator>().SetTrigger("Unslow");

                    soundPlayer.playSound(GameData.SoundType.UNSLOW);
                }

                // Uses unscaled time so the 20-second wait is not stretched by the slowed time
                // scale.
                levelStartTimer += Time.unscaledDeltaTime;

                // The timeout sets firstTap even if no tap happened and the black screen has not
                // faded. It also drops the time scale to 0.01, which becomes the ramp's starting
                // value.
                if (levelStartTimer > LEVEL_START_TIME)
                {
                    Time.timeScale = 0.01f;
                    firstTap = true;
                }

                if (!blackFaded)
                {
                    CheckBlackMask();
                }

                // A tap only counts after the black screen has faded; earlier taps are discarded
                // rather than queued.
                if (Input.GetMouseButtonDown(0))
                {
                    if (blackFaded)
                    {
                        Time.timeScale = 1;
                        firstTap = true;
                    }
                }
            }
        }
    }

    private void CheckBlackMask()
    {
        // Once set, blackFaded is never cleared, so the check stops being called.
        if (blackness.color.a < 0.1f)
        {
            blackFaded = true;
        }
    }

    void FixedUpdate()
    {
        // Grows while below 0.5. Once it lands between 0.5 and 1 it jumps to 50, after which
        // neither branch touches it again.
        if (ufoFirstAppearTimer > 0.5f && ufoFirstAppearTimer < 1f)
        {
            ufoFirstAppearTimer = 50.0f;
        }
        else if (ufoFirstAppearTimer < 0.5f)
        {
            ufoFirstAppearTimer += Time.deltaTime;
        }

        if (levelStarted)
        {
            // Each fixed step adds 32 × Time.deltaTime. With a 0.02 s fixed step, a start of 0.01
            // goes to 0.65, then 1.29, which is clamped to 1 and ends the ramp. A start of 1 after
            // a tap ends on the first step.
            startCameraMoveTimer += 2 * 16 * Time.deltaTime;
            Time.timeScale = startCameraMoveTimer;

            if (Time.timeScale > 0.99f)
            {
                Time.timeScale = 1;
                levelStarted = false;
            }
        }

        if (startZoom && ufoCalled)
        {
            // Only the first step of the ending restores normal speed. The timeScaled latch then
            // sends every later step to the zoom-out timer.
            if (zoomInTimer < ZOOM_IN_TIME && !timeScaled)
            {
                Time.timeScale = 1;
                timeScaled = true;
            }
            else if (zoomOutTimer < ZOOM_OUT_TIME)
            {
                zoomOutTimer += Time.deltaTime;
            }
            else
            {
                // Runs once when the zoom-out time runs out. For every car it disables movement,
                // spacing and detection, and hides the car's child particle system. It then stops
                // emission on every particle system still found in the scene.
                if (beforeTakeScreenshot)
                {
                    CarMovement[] allCars = FindObjectsOfType<CarMovement>();
                    for (int i = 0; i < allCars.Length; i++)
                    {
                        allCars[i].enabled = false;
                        allCars[i].GetComponent<ManageCarDistance>().enabled = false;
                        allCars[i].GetComponentInChildren<CarDetector>().enabled = false;

                        ParticleSystem ps = allCars[i].GetComponentInChildren<ParticleSystem>();

                        if (ps != null)
                        {
                            ps.gameObject.SetActive(false);
                        }
                    }

                    ParticleSystem[] psArray = FindObjectsOfType<ParticleSystem>();
                    for (int i = 0; i < psArray.Length; i++)
                    {
                        psArray[i].enableEmission = false;
                    }

                    beforeTakeScreenshot = false;
                }
            }

            // The panel logic runs alongside the zoom-out timer, not after it, and waits on
            // showGUI.
            if (hudTimer > HUD_TIME)
            {
                if (showingGUI)
                {
                    // First pass only: makes the panel visible and clickable, plays its ZoomIn
                    // trigger, and stops all trams.
                    if (!animationStarted)
                    {
                        animationStarted = true;

                        CanvasGroup EndPanelGroup = endPanel.GetComponent<CanvasGroup>();
                        EndPanelGroup.alpha = 1;
                        EndPanelGroup.blocksRaycasts = true;
                        EndPanelGroup.interactable = true;

                        endPanel.GetComponent<Animator>().SetTrigger("ZoomIn");

                        TramMove[] allTrams = FindObjectsOfType<TramMove>();
                        for (int i = 0; i < allTrams.Length; i++)
                        {
                            allTrams[i].enabled = false;
                        }
                    }

                    // The reveal phase lasts until starsCalculated is set. A tap during it skips
                    // straight to the final result, at most once.
                    if (!starsCalculated)
                    { 
                        if (Input.GetMouseButtonDown(0))
                        {
                            if (!resultAlreadyShown)
                            {
                                showScoreWithoutWaiting();
                                resultAlreadyShown = true;
                            }
                        }

                        // Fires at 2.6 − 0.325 = 2.275 s, just before the first star. Each counter
                        // is told the star count before its zero animation starts.
                        if (hudTimer > (STAR_1_TIME - 0.325f))
                        {
                            if (!zeroAnimated)
                            {
                                zeroAnimated = true;

                                StarMoneyCounter[] starMoneyCounters = FindObjectsOfType<StarMoneyCounter>();
                                for (int i = 0; i < starMoneyCounters.Length; i++)
                                {
                                    starMoneyCounters[i].setNumberofStars(numberOfStars);
                                    starMoneyCounters[i].startZeroAnimation();
                                }
                            }
                        }

                        // With one star, the first Win trigger at 2.6 s also sets starsCalculated,
                        // so it fires on a single step.
                        if (numberOfStars == 1)
                        {
                            if (!star1Taken)
                            {
                                if (hudTimer > STAR_1_TIME)
                                {
                                    if (hudTimer > STAR_1_TIME + 0.45f)
                                    {
                                        star1Taken = true;
                                    }

                                    starsCalculated = true;
                                    endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End").GetComponent<Animator>().SetTrigger("Win");
                                }
                            }
                        }
                        else if(numberOfStars == 2)
                        {
                            // Checks the later star first, so once 3.6 s passes the first star
                            // stops being triggered. Between 2.6 and 3.05 s the first star gets
                            // Win on every step; the second star at 3.6 s ends the reveal.
                            if (hudTimer > STAR_2_TIME && !star2Taken)
                            {
                                if (hudTimer > STAR_2_TIME + 0.45f)
                                {
                                    star2Taken = true;
                                }

                                starsCalculated = true;
                                endPanel.transform.Find("CoverInner/StarPanelEnd/Star_2_End").GetComponent<Animator>().SetTrigger("Win");
                            }
                            else if (hudTimer > STAR_1_TIME && !star1Taken)
                            {
                                if (hudTimer > STAR_1_TIME + 0.45f)
                                {
                                    star1Taken = true;
                                }

                                endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End").GetComponent<Animator>().SetTrigger("Win");
                            }
                        }
                        else if(numberOfStars == 3)
                        {                            
                            // Same pattern for three stars, triggered at 2.6, 3.6 and 4.6 s; the
                            // third star sets starsCalculated and ends the reveal.
                            if(hudTimer > STAR_3_TIME && !star3Taken)
                            {
                                if (hudTimer > STAR_3_TIME + 0.45 && !star3Taken)
                                {
                                    star3Taken = true;
                                }

                                endPanel.transform.Find("CoverInner/StarPanelEnd/Star_3_End").GetComponent<Animator>().SetTrigger("Win");
                                starsCalculated = true;
                            }
                            else if (hudTimer > STAR_2_TIME && !star2Taken)
                            {
                                if (hudTimer > STAR_2_TIME + 0.45f)
                                {
                                    star2Taken = true;
                                }

                                endPanel.transform.Find("CoverInner/StarPanelEnd/Star_2_End").GetComponent<Animator>().SetTrigger("Win");
                            }
                            else if (hudTimer > STAR_1_TIME && !star1Taken)
                            {
                                if (hudTimer > STAR_1_TIME + 0.45f)
                                {
                                    star1Taken = true;
                                }

                                endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End").GetComponent<Animator>().SetTrigger("Win");
                            }
                        }
                    }
                }
            }

            zoomInTimer += Time.deltaTime;
            hudTimer += Time.deltaTime;

            // Starts the money calculation once, at 6.3 s, after the last star's 4.6 s slot. This
            // step does not depend on starsCalculated, so it also runs after a tap has skipped the
            // reveal.
            if (hudTimer > 6.3f)
            {
                if (!startedCalculating)
                {
                    startedCalculating = true;
                    FindObjectOfType<StarMoneyManager>().startCalculating();
                }
            }
        }
    }

    public void callUfo()
    {
        // Guards against a second call, which would otherwise instantiate from the already spawned
        // instance stored in ufo.
        if (!ufoCalled)
        {
            ufo = Instantiate(ufo, new Vector3(0, 0, 0), new Quaternion());
            FindObjectOfType<MusicPlayer>().stopMusic();

            // Picks the first SLOW, DEFAULT or FAST car that has both a next and a previous car;
            // setting i to 9999 ends the loop. If none qualifies, the fallback takes any such car
            // with a next car, and endObj stays null if that also fails.
            CarMovement[] allCars = FindObjectsOfType<CarMovement>();
            for(int i = 0; i < allCars.Length; i++)
            {
                if(allCars[i].carType == GameData.CarType.SLOW || allCars[i].carType == GameData.CarType.DEFAULT || allCars[i].carType == GameData.CarType.FAST)
                {
                    if (allCars[i].getNextCar() != null && allCars[i].getPreviousCar() != null)
                    {
                        endObj = allCars[i].gameObject;

                        i = 9999;
                    }
                }
            }

            if (endObj == null)
            {
                for (int i = 0; i < allCars.Length; i++)
                {
                    if (allCars[i].getNextCar() != null)
                    {
                        if (allCars[i].carType == GameData.CarType.SLOW || allCars[i].carType == GameData.CarType.DEFAULT || allCars[i].carType == GameData.CarType.FAST)
                        {
                            endObj = allCars[i].gameObject;

                            i = 9999;
                        }
                    }
                }
            }

            victory = FindObjectOfType<Victory>();

            // Counts won stars at indices 0 to 2, so numberOfStars ends up between 0 and 3.
            if (victory.hasStarWon(0))
            {
                numberOfStars++;
            }
            if (victory.hasStarWon(1))
            {
                numberOfStars++;
            }
            if (victory.hasStarWon(2))
            {
                numberOfStars++;
            }

            ufoCalled = true;

            float randomX = Random.Range(0f, 1f);

            // Places the spawn point on the top edge of the viewport, at a random horizontal
            // position and 25 units from the camera, then shifts it 3 units along world x.
            Vector3 destinationPosition = Camera.main.ViewportToWorldPoint(new Vector3(randomX, 1, 25));
            destinationPosition.x += 3;

            ufo.transform.position = destinationPosition;

            // The collector script is enabled only after the instance has been positioned, and is
            // then asked to sort the cars.
            ufo.GetComponent<UfoCollect>().enabled = true;
            ufo.GetComponent<UfoCollect>().sortCars();
        }
    }

    public void startZooming()
    {
        startZoom = true;
    }

    public void showGUI()
    {
        showingGUI = true;
    }

    /// <summary>
    /// Jumps every earned star's animator to the end of Star_Victory (normalized time 1 on layer 0)
    /// and sets starsCalculated. Its Star child is played at the end of SilverDoink for difficulty
    /// 1 or GoldDoink for difficulty 2; other difficulty values leave the child alone. With zero
    /// stars no branch runs and starsCalculated stays false.
    /// </summary>
    private void showScoreWithoutWaiting()
    {
        int difficulty = GameData.getDifficulty();

        if (numberOfStars == 1)
        {
            starsCalculated = true;

            endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End").GetComponent<Animator>().Play("Star_Victory", 0, 1f);

            if (difficulty == 1)
            {
                Animator starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End/Star").GetComponent<Animator>();
                starAnimator.Play("SilverDoink", 0, 1f);
            }
            else if (difficulty == 2)
            {
                Animator starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End/Star").GetComponent<Animator>();
                starAnimator.Play("GoldDoink", 0, 1f);
            }
        }
        else if (numberOfStars == 2)
        {
            starsCalculated = true;

            endPanel.transform.Find("CoverInner/StarPanelEnd/Star_2_End").GetComponent<Animator>().Play("Star_Victory", 0, 1f);
            endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End").GetComponent<Animator>().Play("Star_Victory", 0, 1f);

            if (difficulty == 1)
            {
                Animator starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End/Star").GetComponent<Animator>();
                starAnimator.Play("SilverDoink", 0, 1f);

                starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_2_End/Star").GetComponent<Animator>();
                starAnimator.Play("SilverDoink", 0, 1f);
            }
            else if (difficulty == 2)
            {
                Animator starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End/Star").GetComponent<Animator>();
                starAnimator.Play("GoldDoink", 0, 1f);

                starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_2_End/Star").GetComponent<Animator>();
                starAnimator.Play("GoldDoink", 0, 1f);
            }
        }
        else if (numberOfStars == 3)
        {
            starsCalculated = true;

            endPanel.transform.Find("CoverInner/StarPanelEnd/Star_3_End").GetComponent<Animator>().Play("Star_Victory", 0, 1f);
            endPanel.transform.Find("CoverInner/StarPanelEnd/Star_2_End").GetComponent<Animator>().Play("Star_Victory", 0, 1f);
            endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End").GetComponent<Animator>().Play("Star_Victory", 0, 1f);

            if (difficulty == 1)
            {
                Animator starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End/Star").GetComponent<Animator>();
                starAnimator.Play("SilverDoink", 0, 1f);

                starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_2_End/Star").GetComponent<Animator>();
                starAnimator.Play("SilverDoink", 0, 1f);

                starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_3_End/Star").GetComponent<Animator>();
                starAnimator.Play("SilverDoink", 0, 1f);
            }
            else if (difficulty == 2)
            {
                Animator starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_Convoy_End/Star").GetComponent<Animator>();
                starAnimator.Play("GoldDoink", 0, 1f);

                starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_2_End/Star").GetComponent<Animator>();
                starAnimator.Play("GoldDoink", 0, 1f);

                starAnimator = endPanel.transform.Find("CoverInner/StarPanelEnd/Star_3_End/Star").GetComponent<Animator>();
                starAnimator.Play("GoldDoink", 0, 1f);
            }
        }

        // Cancels the running counters and disables every star continuation script after the
        // animators have been jumped to their final state.
        StarMoneyCounter[] starMoneyCounters = FindObjectsOfType<StarMoneyCounter>();
        StarAnimationContinue[] starAnimationContinues = FindObjectsOfType<StarAnimationContinue>();

        for (int i = 0; i < starMoneyCounters.Length; i++)
        {
            starMoneyCounters[i].cancelCount();
        }

        for (int i = 0; i < starAnimationContinues.Length; i++)
        {
            starAnimationContinues[i].enabled = false;
        }

        //END SCREEN MONEY

        Text totalMoneyText = GameObject.Find("MoneyBar/Value").GetComponent<Text>();
        // The top bar shows this level's earned money from PauseMenu and turns on its icon. The
        // scoreboard shows the money total held in DataHolder.
        int totalMoney = FindObjectOfType<DataHolder>().money;
        totalMoneyText.text = FindObjectOfType<PauseMenu>().getEarnedMoney().ToString();
        totalMoneyText.transform.parent.Find("Icon").GetComponent<Image>().enabled = true;

        Text bottomMoneyText = GameObject.Find("Scoreboard/GoldCount").GetComponent<Text>();
        bottomMoneyText.text = totalMoney.ToString();

        GameObject.Find("ZeroPanel/Zero").GetComponent<Animator>().Play("ZeroDance");

        Animator moneyAnimator = GameObject.Find("MoneyBar/Value").GetComponent<Animator>();
        // Clears all three shake flags so the money value stops shaking once the result is shown
        // directly.
        moneyAnimator.SetBool("Shake1", false);
        moneyAnimator.SetBool("Shake2", false);
        moneyAnimator.SetBool("Shake3", false);
    }

    public void disableLevelStart()
    {
        // Start reads this flag, so it must be set before Start for the slow-motion intro to be
        // skipped entirely.
        levelStartDisabled = true;
    }
}
