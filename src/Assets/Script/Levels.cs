/*
 * Runs a horizontally scrolling level-select screen that shows the 30 level buttons of one world.
 * Start caches the buttons, their star images, the waypoints of a curved path and a scale factor
 * chosen from the screen aspect. initialize then reads the chosen world, sets the scroll limit and
 * star rewards, fills stars, map sprites and money labels, and places the strip. While opened is
 * true, Update turns horizontal drags into a decaying velocity, clamps the strip, and bends
 * buttons near the screen along the waypoint curve with scale and tilt. Start must run before
 * initialize, because initialize uses the arrays Start creates.
 */
using UnityEngine;
using UnityEngine.UI;

public class Levels : MonoBehaviour
{
    /// <summary>
    /// Filled by changeLanguage from the first 30 children of LevelButtons; index is the level
    /// number within the world minus one.
    /// </summary>
    private GameObject[] levels;
    private RectTransform[] waypoints;
    private RectTransform rect;

    /// <summary>
    /// Most negative x the strip may reach: (N - 1) * POSITION_GAP for a world of N levels, so 20
    /// levels gives 19 * -586 = -11134.
    /// </summary>
    private float positionMax;
    private const float POSITION_MIN = 0f;
    /// <summary>
    /// Negative because reaching later levels moves the strip left.
    /// </summary>
    private const float POSITION_GAP = -586f;

    /// <summary>
    /// Velocity added by a drag across the full screen width; a drag of half the width adds 10500
    /// to totalSpeed.
    /// </summary>
    private float SPEED = 21000;
    /// <summary>
    /// Time the current press has been held, reset on release; openLevel treats presses held 0.45 s
    /// or longer as drags.
    /// </summary>
    private float clickTimer;
    private Vector3 mousePosOld;
    private Vector3 mousePosNew;
    private ParseXML parser;
    private float totalSpeed;
    /// <summary>
    /// Stays 0 until initialize sets it to the 1-based world number.
    /// </summary>
    private int worldNo;

    //stars
    public Sprite starEmpty;
    public Sprite starFull;

    /// <summary>
    /// Screen positions of the two waypoints around the button last measured, and the button's
    /// distance from the right one as a fraction of the gap.
    /// </summary>
    private Vector3 waypoint1;
    private Vector3 waypoint2;
    private float waypointDistanceRatio;

    private PlaySounds soundPlayer;

    /// <summary>
    /// Update scrolls and lays out buttons only while this is true.
    /// </summary>
    private bool opened;

    /// <summary>
    /// allMoney is the sum of the three star rewards, totalMoney holds what each button has earned,
    /// and worldMoneys holds the reward for each star.
    /// </summary>
    private int allMoney;
    private int[] totalMoney;
    private int[] worldMoneys;

    //map images
    private Sprite[] maps;
    public Sprite[] world1Maps;
    public Sprite[] world2Maps;
    public Sprite[] world3Maps;
    private Sprite[][] loadedMaps;

    /// <summary>
    /// Stars for every level of all worlds, indexed by (world - 1) * 30 + level - 1.
    /// </summary>
    private int[] starArray;
    private int lastPlayedLevel;

    /// <summary>
    /// Three images per button, so button i uses entries 3i to 3i + 2.
    /// </summary>
    private Image[] starFullSprites;
    private Image[] starEmptySprites;

    private float aspectRatioScaler;
    private DataHolder dataHolder;
    private Transform levelButtonsTransform;

    private CanvasGroup canvasGroup;

    private void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();

        worldMoneys = new int[3];

        levelButtonsTransform = transform.Find("LevelButtons");

        parser = FindObjectOfType<ParseXML>();
        dataHolder = FindObjectOfType<DataHolder>();
        // 90 slots are 30 buttons times 3 stars.
        starFullSprites = new Image[90];
        starEmptySprites = new Image[90];
        levels = new GameObject[30];
        // Must run before the loop below, because it is what fills levels; it also needs parser
        // and levelButtonsTransform set above.
        changeLanguage();
        for (int i = 0; i < levels.Length; i++)
        {
            Transform starFullTransform = levels[i].transform.Find("BarStars/StarBar/Fullies");
            Transform starEmptyTransform = levels[i].transform.Find("BarStars/StarBar/Empties");
            starFullSprites[3 * i] =  starFullTransform.transform.Find("Star_1").GetComponent<Image>();
            starFullSprites[3 * i + 1] = starFullTransform.transform.Find("Star_2").GetComponent<Image>();
            starFullSprites[3 * i + 2] = starFullTransform.transform.Find("Star_3").GetComponent<Image>();
            starEmptySprites[3 * i] = starEmptyTransform.transform.Find("Star1").GetComponent<Image>();
            starEmptySprites[3 * i + 1] = starEmptyTransform.transform.Find("Star2").GetComponent<Image>();
            starEmptySprites[3 * i + 2] = starEmptyTransform.transform.Find("Star3").GetComponent<Image>();
        }
        for (int i = 0; i < 90; i++)
        {
            starEmptySprites[i].sprite = starEmpty;
            starFullSprites[i].sprite = starFull;
        }
        //initialize maps
        loadedMaps = new Sprite[3][];
        loadedMaps[0] = world1Maps;
        loadedMaps[1] = world2Maps;
        loadedMaps[2] = world3Maps;
        // worldNo is still 0 here, so world 1 maps are chosen; manageWorldStars picks the right
        // set later.
        maps = loadedMaps[worldNo];
        lastPlayedLevel = PlayerPrefs.GetInt("lastPlayedLevel");




        // Waypoints are taken in child order; getBetweenWaypoints expects their screen x to
        // increase, and getCurveRatio uses indices 0, 3 and 6.
        GameObject go = GameObject.Find("LevelsCurvyPath");
        waypoints = new RectTransform[go.transform.childCount];
        for (int i = 0; i < go.transform.childCount; i++)
        {
            waypoints[i] = go.transform.GetChild(i).GetComponent<RectTransform>();
        }

        totalMoney = new int[30];
        rect = levelButtonsTransform.GetComponent<RectTransform>();

        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        starArray = mainMenu.getLevelStars();

      
        bool veryWideScreen = GameData.isVeryWideScreen();
         // Aspect ratios between about 1.233 and 1.433, such as 4:3 at 1.333, get 0.9.
         if ((float)Screen.width / (float)Screen.height > 1.2333333f && (float)Screen.width / (float)Screen.height < 1.4333333f)
        {
            aspectRatioScaler = 0.9f;

        }
        else if (veryWideScreen)
        {
            aspectRatioScaler = 0.75f;
            //modify backButton
            Transform backButtonTransform = transform.Find("BackButton");
            backButtonTransform.localScale *= 0.9f;
            RectTransform backButtonRect = backButtonTransform.GetComponent<RectTransform>();
            Vector3 backButtonPos = backButtonRect.anchoredPosition3D;
            // Lifts the back button by 6% of the camera's visible height.
            float postVert = Camera.main.orthographicSize * 2f * 0.06f;
            backButtonPos.y += postVert;
            backButtonRect.anchoredPosition3D = backButtonPos;
        }
        else
        {
            aspectRatioScaler = 0.95f;

        }
    }

    public void initialize()
    {
        soundPlayer = GameObject.Find("Audio").GetComponent<PlaySounds>();
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // An oldWorldNo of 0 means no world has been opened yet; it is then treated as the same
        // world, so the strip resumes at the last played level.
        int oldWorldNo = worldNo;
        if (oldWorldNo == 0)
        {
            oldWorldNo = FindObjectOfType<PassMenuValues>().getWorldNo();
        }
        worldNo = FindObjectOfType<PassMenuValues>().getWorldNo();
        // positionMax must be set before Update clamps against it.
        positionMax = GameData.NUMBER_OF_EACH_WORLD_LEVEL[worldNo - 1] * POSITION_GAP - POSITION_GAP;
        worldMoneys[0] = GameData.WORLD_DIFFICULTY_MONEY[(worldNo - 1), 0];
        worldMoneys[1] = GameData.WORLD_DIFFICULTY_MONEY[(worldNo - 1), 1];
        worldMoneys[2] = GameData.WORLD_DIFFICULTY_MONEY[(worldNo - 1), 2];

        allMoney = worldMoneys[0] + worldMoneys[1] + worldMoneys[2];

        manageWorldStars();
        setStartingPosition(oldWorldNo == worldNo);
    }

    /// <summary>
    /// Escape is handled even while the screen is not opened, as long as the canvas group is
    /// interactable.
    /// </summary>
    private void Update()
    {
        if (opened)
        {
            // Damping is per frame, so the slowdown depends on the frame rate.
            totalSpeed *= 0.95f;
            if (Input.GetMouseButtonDown(0))
            {
                mousePosOld = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                clickTimer += Time.deltaTime;
                mousePosNew = Input.mousePosition;
                // Only the movement since the last frame is added, so a long drag keeps adding
                // velocity.
                float dist = mousePosNew.x - mousePosOld.x;
                float speed = SPEED * dist / Screen.width;
                totalSpeed += speed;

                mousePosOld = mousePosNew;
            }
            if (Input.GetMouseButtonUp(0))
            {
                clickTimer = 0f;
            }

            rect.Translate(totalSpeed * Time.deltaTime, 0, 0);
            if (rect.localPosition.x < positionMax)
            {
                // Snaps 0.2 inside the limit and stops, so the next frame does not clamp again.
                rect.localPosition = new Vector3(positionMax + 0.2f, rect.localPosition.y, rect.localPosition.z);
                totalSpeed = 0;
            }
            else if (rect.localPosition.x >POSITION_MIN )
            {
                rect.localPosition = new Vector3(-0.2f, rect.localPosition.y, rect.localPosition.z);
                totalSpeed = 0;
            }

            for (int i = 0; i < levels.Length; i++)
            {
                Vector3 screenPos = Camera.main.WorldToScreenPoint(levels[i].transform.position);
                // Only buttons within 1.5 screen widths to either side are laid out again.
                if (screenPos.x > -Screen.width * 1.5f && screenPos.x < Screen.width + Screen.width * 1.5f)
                {
                    RectTransform tempRect = levels[i].GetComponent<RectTransform>();
                    getBetweenWaypoints(tempRect);
                   
                    // The ratio is measured from waypoint2, so this gives the point on the
                    // straight segment below the button. Only its y is used below. If the button
                    // lies between no pair, the waypoint fields keep their values from the last
                    // match.
                    screenPos = Vector3.Lerp(waypoint2, waypoint1, waypointDistanceRatio);
                    Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);

                    tempRect.transform.position = new Vector3(tempRect.transform.position.x, worldPos.y, tempRect.transform.position.z);
                    float curveRatio = getCurveRatio(tempRect.transform.position);

                    // Maps 0..1 onto a scale of 0.2..1, so 0.5 becomes 0.6 before
                    // aspectRatioScaler is applied.
                    curveRatio = Mathf.Lerp(0.2f, 1f, curveRatio);
                    tempRect.localScale = new Vector3(curveRatio, curveRatio, curveRatio) * aspectRatioScaler;

                    float cofactor = getCofactor(tempRect.transform.position);
                    // Because curveRatio is at least 0.2 here, the tilt is at most 12 degrees, and
                    // 0 at full size. It is positive left of waypoint 3 and negative right of it.
                    float angleZ = Mathf.Lerp(cofactor * 15f, 0, curveRatio);
                    tempRect.eulerAngles = new Vector3(0, 0, angleZ);
                }
            }


        }
        if (canvasGroup.interactable&&Input.GetKeyDown(KeyCode.Escape))
        {
            if (FindObjectOfType<Popup>() == null&&FindObjectOfType<ShopEnergy>()==null)
            {
                backButton();
                FindObjectOfType<MainMenu>().zoomOut();
            }
        }
    }

    /// <summary>
    /// Finds the first pair of neighbouring waypoints whose screen x strictly brackets the button.
    /// Setting i to 99999 ends the loop. A button exactly on a waypoint's x matches no pair.
    /// </summary>
    private void getBetweenWaypoints(RectTransform tempRect)
    {
        Vector3 levelScreenPos = Camera.main.WorldToScreenPoint(tempRect.transform.position);
        for (int i = 0; i < waypoints.Length - 1; i++)
        {
            Vector3 waypointPos = Camera.main.WorldToScreenPoint(waypoints[i].transform.position);
            Vector3 waypointPos2 = Camera.main.WorldToScreenPoint(waypoints[i + 1].transform.position);
            if (levelScreenPos.x > waypointPos.x && levelScreenPos.x < waypointPos2.x)
            {
                waypoint1 = waypointPos;
                waypoint2 = waypointPos2;
                // For waypoints at x 100 and 300 and a button at 250: |300 - 250| / 200 = 0.25.
                waypointDistanceRatio = Mathf.Abs(waypointPos2.x - levelScreenPos.x) / Mathf.Abs(waypointPos2.x - waypointPos.x);
                i = 99999;
            }
        }
    }

    /// <summary>
    /// Gives 1 at waypoint 3, falling linearly to 0 at waypoint 0 on the left and at waypoint 6 on
    /// the right. Values outside 0..1 beyond those ends are clamped by the Mathf.Lerp that uses
    /// them.
    /// </summary>
    private float getCurveRatio(Vector3 pos)
    {
        float curveRatio;
        if (pos.x < waypoints[3].transform.position.x)
        {
            curveRatio = 1f - Mathf.Abs(waypoints[3].transform.position.x - pos.x) / Mathf.Abs(waypoints[3].transform.position.x - waypoints[0].transform.position.x);
        }
        else
        {
            curveRatio = Mathf.Abs(waypoints[6].transform.position.x - pos.x) / Mathf.Abs(waypoints[6].transform.position.x - waypoints[3].transform.position.x);
        }
        return curveRatio;
    }

    /// <summary>
    /// Gives the sign of the tilt: 1 left of waypoint 3 and -1 from it rightward.
    /// </summary>
    private float getCofactor(Vector3 pos)
    {
        if (pos.x < waypoints[3].transform.position.x)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    public void openLevel(int levelNo)
    {
        // Counts as a tap only when the strip moves slower than 200 and the press lasted under
        // 0.45 s; otherwise the call does nothing.
        if (Mathf.Abs(totalSpeed)<200&&clickTimer<0.45f)
        {
            soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
            FindObjectOfType<PassMenuValues>().showLoadingScreen();
            // The level number is stored before prelevel.initialize runs.
            FindObjectOfType<PassMenuValues>().setLevelNo(levelNo);

            FindObjectOfType<MainMenu>().setZoomType(MainMenu.ZoomType.PRELEVEL_ZOOM_IN);
            Animator canvas4Animator = transform.parent.GetComponent<Animator>();
            canvas4Animator.Play("HUDZoomInPlus");

            Animator animator = GetComponent<Animator>();
            animator.SetTrigger("Disappear");
            Prelevel prelevel = FindObjectOfType<Prelevel>();
            prelevel.initialize();
        }
       
    }


    public void cheatLevelOpen()
    {
        // int.Parse throws if either text field is not a plain integer.
        int world = int.Parse(GameObject.Find("WorldText/Text").GetComponent<Text>().text);
        int level = int.Parse(GameObject.Find("LevelText/Text").GetComponent<Text>().text);
        PlayerPrefs.SetInt("lastPlayedWorld", world);
        PlayerPrefs.SetInt("lastPlayedLevel", level);
        FindObjectOfType<PassMenuValues>().setLevelNo(level);
        FindObjectOfType<PassMenuValues>().passWorldNo(world);
    }

    private void manageWorldStars()
    {
        int[] levelStars = new int[30];
        int index = worldNo - 1;
        maps = loadedMaps[index];

        // Number of unlocked buttons in this world: currentLevel + 1 minus 30 for each earlier
        // world. currentLevel 34 in world 2 gives 35 - 30 = 5, so buttons 0 to 4 are unlocked.
        int tempLastLevelNo = dataHolder.currentLevel + 1;
        tempLastLevelNo -= index * 30;


        //Set map sprites
        for (int tempIndex = 0; tempIndex < maps.Length; tempIndex++)
        {
            int start, end;
            // Each sprite name is read as text after the first space, split at the first hyphen
            // into a 1-based start and end level. A name like "X 4-9" sets the map on buttons 4
            // through 9. A name that does not fit makes int.Parse throw.
            string thisName = maps[tempIndex].name;

            int cutIndex = thisName.IndexOf(' ') + 1;
            string tempString = thisName.Substring(cutIndex, thisName.Length - cutIndex);

            cutIndex = tempString.IndexOf('-');
            start = int.Parse(tempString.Substring(0, cutIndex));
            end = int.Parse(tempString.Substring(cutIndex + 1, tempString.Length - cutIndex - 1));
            for (int mapIndex = start; mapIndex <= end; mapIndex++)
            {
                levels[mapIndex - 1].transform.Find("Map").GetComponent<Image>().sprite = maps[tempIndex];
            }
        }


        int counter = 0;

        int[] money = worldMoneys;
        //hide all full stars
        foreach (Image image in starFullSprites)
        {
            image.enabled = false;
        }

        // i is the global index into starArray; counter is the button's index within the world.
        for (int i = index * 30; i < (index + 1) * 30; i++)
        {
            totalMoney[counter] = 0;
            CanvasGroup canvas = levels[i - index * 30].GetComponent<CanvasGroup>();
            // Locked buttons are dimmed and made non-interactable, but their blocksRaycasts is
            // left as it was.
            if (counter < tempLastLevelNo)
            {
                canvas.interactable = true;
                canvas.blocksRaycasts = true;
                canvas.alpha = 1f;
                levelStars[counter] = starArray[i];

                // Star values other than 1 to 3, such as 0, show no full star and earn nothing.
                if (levelStars[counter] == 1)
                {
                    starFullSprites[3 * counter].enabled = true;
                    totalMoney[counter] += money[0];
                }
                else if (levelStars[counter] == 2)
                {
                    starFullSprites[3 * counter].enabled = true;
                    starFullSprites[3 * counter + 1].enabled = true;
                    totalMoney[counter] += money[0] + money[1];
                }
                else if (levelStars[counter] == 3)
                {
                    starFullSprites[3 * counter].enabled = true;
                    starFullSprites[3 * counter + 1].enabled = true;
                    starFullSprites[3 * counter + 2].enabled = true;
                    totalMoney[counter] += money[0] + money[1] + money[2];
                }
            }
            else
            {
                canvas.interactable = false;
                canvas.alpha = 0.5f;
            }
            counter++;
        }

        counter = 0;

        for (int i = index * 30; i < (index + 1) * 30; i++)
        {
            // Label shows earned over possible money. With rewards 10, 20 and 30, two stars give
            // "30/60". Locked buttons show 0 over the total.
            Text moneyText = levels[counter].transform.Find("Bar_Money/MoneyText").GetComponent<Text>();
            moneyText.text = totalMoney[counter] + "/" + allMoney;
            counter++;
        }
        // In world 1, buttons beyond its level count are hidden and disabled. In other worlds they
        // are made visible and interactive.
        if (index == 0)
        {
            for (int tempCounter = GameData.NUMBER_OF_EACH_WORLD_LEVEL[0]; tempCounter < 30; tempCounter++)
            {
                CanvasGroup canvas = levels[tempCounter].GetComponent<CanvasGroup>();
                canvas.alpha = 0f;
                canvas.blocksRaycasts = false;
                canvas.interactable = false;
            }
        }
        else
        {
            for (int tempCounter = GameData.NUMBER_OF_EACH_WORLD_LEVEL[index]; tempCounter < 30; tempCounter++)
            {
                CanvasGroup canvas = levels[tempCounter].GetComponent<CanvasGroup>();
                canvas.alpha = 1f;
                canvas.blocksRaycasts = true;
                canvas.interactable = true;
            }
        }
    }


    public void setStartingPosition(bool sameWorld)
    {
        lastPlayedLevel = PlayerPrefs.GetInt("lastPlayedLevel");
        if (sameWorld)
        {
            // lastPlayedLevel 35 gives (34 % 30) * -586 = -2344, so the strip sits at -2343.
            float newPosition = ((lastPlayedLevel - 1) % 30) * POSITION_GAP;
            rect.localPosition = new Vector3(newPosition + 1, rect.localPosition.y, rect.localPosition.z);
        }
        else
        {
            // When the world changes, the saved last level resets to 1. The x of 1 is above
            // POSITION_MIN, so the next opened Update snaps it to -0.2.
            lastPlayedLevel = 1;
            PlayerPrefs.SetInt("lastPlayedLevel", lastPlayedLevel);
            rect.localPosition = new Vector3(1, rect.localPosition.y, rect.localPosition.z);
        }
    }


    public bool isLevelsOpened()
    {
        return opened;
    }

    public void setLevelsOpened(bool value)
    {
        opened = value;


    }

    public void backButton()
    {
        opened = false;
        // Disabling the component stops Update, including Escape handling, until it is enabled
        // again.
        enabled = false;
        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        mainMenu.setZoomType(MainMenu.ZoomType.LEVEL_MENU_ZOOM_OUT);
        mainMenu.setOnMainMenu();
        mainMenu.setReturningFromLevels(true);
    }

    /// <summary>
    /// Also fills the levels array, so Start depends on it. Titles read as the parsed level name, a
    /// hyphen and the 1-based button number.
    /// </summary>
    public void changeLanguage()
    {
        string levelName = parser.getLevelName();
        for (int i = 0; i < 30; i++)
        {
            levels[i] = levelButtonsTransform.GetChild(i).gameObject;
            levels[i].transform.Find("Title").GetComponent<Text>().text = levelName + "-" + (i + 1);
        }
    }
}
