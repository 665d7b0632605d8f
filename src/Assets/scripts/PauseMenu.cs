/*
 * Runs the menu layer inside a level. Awake reads the world and level numbers from the active
 * scene name and caches the UI objects and shared managers. Start then fills the pause panel's
 * star goals from the Victory component and ParseXML texts. Each frame, Update refreshes the lose
 * panel's energy readout and toggles pause on Escape; pauseGame and continueGame switch
 * Time.timeScale, the RayCaster and the in-game buttons in opposite directions. When the level
 * ends, activateEndPanel either saves stars and gold through saveStars or shows the lose panel
 * once. restartGame, returnMainMenu and nextLevel then load a scene, or first show a double-gold
 * popup when gold was earned and an ad is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    private GameObject pausePanel;
    private GameObject pauseButton;
    private GameObject slowButton;
    private GameObject gravityButton;
    private GameObject speedButton;
    private GameObject autoAbductButton;
    private RawImage background;
    /// <summary>
    /// World and level numbers parsed by learnLevel from the scene name; they decide where ads and
    /// the help button appear and which slot in the stars array is used.
    /// </summary>
    private int levelNo;
    private int worldNo;
    /// <summary>
    /// Stars earned in this run, from 0 to 3; it stays 0 until saveStars runs.
    /// </summary>
    private int starValue;
    private bool paused;
    private PlaySounds soundPlayer;
    private RayCaster raycaster;
    private GameObject losePanel;
    /// <summary>
    /// Gold added by saveStars in this run only; while it is 0 the restart, menu and next-level
    /// paths skip the double-gold popup.
    /// </summary>
    private int earnedMoney;
    private int numberOfAbductions;
    public Sprite starSprite;
    public GameObject notEnoughEnergyPopup;
    public GameObject doubleGoldPopup;
    public GameObject gainExtraEnergyPopup;
    private EnergyManager energyManager;
    private Text energyCountText;
    private Text energyTimeText;
    /// <summary>
    /// One ahead of DataHolder.currentLevel; saveStars writes it back only on a level's first
    /// clear.
    /// </summary>
    private int currentLevel;
    private DataHolder dataHolder;
    private ParseXML parser;
    /// <summary>
    /// Set by the first failed activateEndPanel call so that the lose panel, sound, music and
    /// banner are triggered only once.
    /// </summary>
    private bool levelFailed = false;
    private Text scoreboardGoldText;
    /// <summary>
    /// In world 1, only levels above this value may offer the double-gold popup; PlayerPrefs.GetInt
    /// returns 0 for a missing key, so then every world-1 level qualifies.
    /// </summary>
    private int doubleGoldMinLevel;
    /// <summary>
    /// Its interactable flag gates pausing with Escape in Update.
    /// </summary>
    private Button pauseButtonButton;

    private void Awake()
    {

        dataHolder = FindObjectOfType<DataHolder>();

        // Runs first so that worldNo and levelNo are set before Start, Update and the button
        // handlers read them.
        learnLevel();


        energyManager = FindObjectOfType<EnergyManager>();

        parser = FindObjectOfType<ParseXML>();

        // The scoreboard shows money and energy as they are at load; the gold text is kept so
        // activateScoreboard can reach its parent's Animator.
        scoreboardGoldText = transform.Find("Scoreboard/GoldCount").GetComponent<Text>();
        scoreboardGoldText.text = dataHolder.money.ToString();

        Text scoreboardEnergyText = transform.Find("Scoreboard/EnergyCount").GetComponent<Text>();
        scoreboardEnergyText.text = dataHolder.energy.ToString();

        // Read once here; getNumberOfAbductions returns this cached value.
        numberOfAbductions = PlayerPrefs.GetInt("numberOfAbductions");

        // GameObject.Find returns only active objects, so LosePanel, PausePanel and the buttons
        // must be active when the scene loads; the panels are hidden only after they are cached
        // here.
        losePanel = GameObject.Find("LosePanel");



        energyCountText = losePanel.transform.Find("EnergyPanel/EnergyCount").GetComponent<Text>();

        energyTimeText = losePanel.transform.Find("EnergyPanel/EnergyTime").GetComponent<Text>();



        pausePanel = GameObject.Find("PausePanel");
        background = GameObject.Find("Mask").GetComponent<RawImage>();
        pauseButton = GameObject.Find("PauseButtonScreen");
        pauseButtonButton = pauseButton.GetComponent<Button>();
        // This can be null when no object has that name; later methods then retry with
        // "SlowPanel".
        slowButton = GameObject.Find("SlowButtonScreen");
        gravityButton = GameObject.Find("GravityButton");
        autoAbductButton = GameObject.Find("AutoAbductButton");

        pausePanel.SetActive(false);

        soundPlayer = GameObject.Find("Audio").GetComponent<PlaySounds>();

        raycaster = FindObjectOfType<RayCaster>();
        speedButton = GameObject.Find("SpeedButton");

        PassMenuValues passValues = FindObjectOfType<PassMenuValues>();

        currentLevel = dataHolder.currentLevel;

        // For example, a stored currentLevel of 7 becomes 8 here.
        currentLevel++;

        // On a first play, PassMenuValues is reset before the level runs.
        if (passValues.isFirstTimePlaying())
        {

            Debug.Log("first time playing");

            passValues.resetData();

        }

        doubleGoldMinLevel = PlayerPrefs.GetInt("doubleGoldMinLevel");


    }

    public void Start()
    {
        // Kept hidden until activateEndPanel reports a loss.
        losePanel.SetActive(false);



        Text starText;

        Victory victory = FindObjectOfType<Victory>();

        Victory.VictoryConditions victoryCondition2 = victory.victoryCondition2;

        Victory.VictoryConditions victoryCondition3 = victory.victoryCondition3;

        // Stars 2 and 3 get their thresholds appended: BEFORE_TIME with finishBeforeSeconds 42.3
        // rounds up to 43 and appends "43s", while MAX_TAP appends maxTap as it is.
        string star2Name = parser.getStarName(victoryCondition2);

        string star3Name = parser.getStarName(victoryCondition3);


        if (victoryCondition2 == Victory.VictoryConditions.BEFORE_TIME)
        {

            int seconds = Mathf.CeilToInt(victory.finishBeforeSeconds);

            star2Name = star2Name + seconds + "s";

        }
        else if (victoryCondition2 == Victory.VictoryConditions.MAX_TAP)
        {
            star2Name = star2Name + victory.maxTap;
        }

        if (victoryCondition3 == Victory.VictoryConditions.BEFORE_TIME)
        {

            int seconds = Mathf.CeilToInt(victory.finishBeforeSeconds);

            star3Name = star3Name + seconds + "s";

        }
        else if (victoryCondition3 == Victory.VictoryConditions.MAX_TAP)
        {
            star3Name = star3Name + victory.maxTap;
        }



        // Star 1 is always labelled with the CONVOY text, and all three icons get the same
        // starSprite.
        starText = transform.Find("PausePanel/StarPanel/Star1/Text").GetComponent<Text>();
        starText.text = parser.getStarName(Victory.VictoryConditions.CONVOY);

        starText.transform.parent.Find("Icon").GetComponent<Image>().sprite = starSprite;

        starText = transform.Find("PausePanel/StarPanel/Star2/Text").GetComponent<Text>();
        starText.text = star2Name;

        starText.transform.parent.Find("Icon").GetComponent<Image>().sprite = starSprite;


        starText = transform.Find("PausePanel/StarPanel/Star3/Text").GetComponent<Text>();
        starText.text = star3Name;

        starText.transform.parent.Find("Icon").GetComponent<Image>().sprite = starSprite;


        Text convoyText = losePanel.transform.Find("ConvoyFailedText").GetComponent<Text>();
        convoyText.text = parser.getConvoyCompletedText(1);


        // The help button stays only in world 1, levels 1 to 4.
        if (worldNo != 1 || levelNo >= 5)
        {
            transform.Find("HelpButton").gameObject.SetActive(false);

        }



    }

    private void Update()
    {


        // The label prefix is entry 19 of the shop text table; getEnergyCount returns a string
        // that is parsed below, so it must hold an integer or int.Parse throws.
        energyCountText.text = parser.getShopTexts()[19] + ": " + energyManager.getEnergyCount();

        // The refill countdown is shown only while energy is below MAX_ENERGY; at the cap the text
        // is cleared.
        if (int.Parse(energyManager.getEnergyCount()) < EnergyManager.MAX_ENERGY)
        {

            energyTimeText.text = "(" + energyManager.getEnergyTime() + ")";

        }
        else
        {

            energyTimeText.text = string.Empty;

        }



        // Escape pauses only while the pause button is usable. It resumes only while the pause
        // panel is visible, so it cannot resume from the help screen, which pauses but hides that
        // panel.
        if (Input.GetKeyDown(KeyCode.Escape) && pauseButtonButton.interactable && !paused)
        {

            pauseGame();

        }

        else if (Input.GetKeyDown(KeyCode.Escape) && paused && pausePanel.activeInHierarchy)
        {

            continueGame();

        }



    }

    public void pauseGame()
    {

        // Turning off the RayCaster and zeroing timeScale together freeze both taps on the world
        // and time-based motion.
        raycaster.enabled = false;

        soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);

        Time.timeScale = 0;

        paused = true;
        Victory victory = FindObjectOfType<Victory>();
        victory.setDoubleSpeed(true);

        background.enabled = true;

        pausePanel.SetActive(true);
        pauseButton.SetActive(false);
        speedButton.SetActive(false);


        // The slow control may appear after Awake, so a missing reference is looked up again under
        // "SlowPanel"; the same retry appears in continueGame and activateEndPanel.
        if (slowButton == null)
        {

            slowButton = GameObject.Find("SlowPanel");

        }

        if (slowButton != null)
        {
            slowButton.SetActive(false);
        }

        if (gravityButton != null)
        {
            gravityButton.SetActive(false);
        }

        if (autoAbductButton != null)
        {
            autoAbductButton.SetActive(false);
        }


        // Outside world 1, levels 1 to 4, pausing shows a bottom banner, then requests and shows
        // an interstitial straight away.
        if ((worldNo != 1 || levelNo > 4))
        {
            AdManager adManager = FindObjectOfType<AdManager>();

            adManager.ShowAdmobBanner(AdPosition.Bottom);
            adManager.RequestAdmobInterstitial();
            adManager.ShowAdmobInterstitial();

        }

    }

    public void continueGame()
    {
	    raycaster.enabled = true;
        // Sets timeScale to 1 whatever it was before pausing.
        Time.timeScale = 1;

        paused = false;

        pausePanel.SetActive(false);
        pauseButton.SetActive(true);


        soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
        speedButton.SetActive(true);
        background.enabled = false;
        
        if (slowButton == null)
        {

            slowButton = GameObject.Find("SlowPanel");


        }

        if (slowButton != null)
        {
            slowButton.SetActive(true);
        }

        if (gravityButton != null)
        {
            gravityButton.SetActive(true);
        }

        if (autoAbductButton != null)
        {
            autoAbductButton.SetActive(true);
        }

        // The banner is hidden here when the world isn't 1 or the level is above 2.
        if ((worldNo != 1 || levelNo > 2))
        {

            FindObjectOfType<AdManager>().HideAdmobBanner();

        }
        
    }

    public void continueGameTutorial()
    {
        // Unlike continueGame, time stays frozen and the pause, speed and other control buttons
        // stay hidden; only the pause panel and mask are removed before each tutorial component
        // found is told pressContinue.
        Time.timeScale = 0;
		raycaster.enabled = true;
        paused = false;

        pausePanel.SetActive(false);
       


        soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
        
        background.enabled = false;

        TutorialLevel13 tutorialLevel13 = FindObjectOfType<TutorialLevel13>();
        TutorialLevel14 tutorialLevel14 = FindObjectOfType<TutorialLevel14>();
        TutorialLevel21 tutorialLevel21 = FindObjectOfType<TutorialLevel21>();

        if (tutorialLevel13 != null)
        {
            tutorialLevel13.pressContinue();

        }
        if (tutorialLevel14 != null)
        {
            tutorialLevel14.pressContinue();

        }
        if (tutorialLevel21 != null)
        {
            tutorialLevel21.pressContinue();

        }

        
    }

    public void restartGame()
    {


        soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
 

        // The energy check reads DataHolder, while the spending goes through EnergyManager.
        int energyCount = dataHolder.energy;

        if (energyCount > 0)
        {
            PassMenuValues passValues = FindObjectOfType<PassMenuValues>();

            if (passValues != null)
            {
                passValues.setFirstTime(false);
            }

            EnergyManager energyManager = FindObjectOfType<EnergyManager>();
            // One energy is spent before the reload or the popup.
            energyManager.spendEnergy(1);

            AdManager adManager = FindObjectOfType<AdManager>();

            passValues.increaseRestartNumberOnThisLevel();

            adManager.HideAdmobBanner();

            



            // With gold earned and an ad ready, levels past the world-1 threshold show the
            // double-gold popup set up for restart instead of loading; every other case reloads
            // the current scene by name.
            if (earnedMoney > 0 && adManager.isReady())
            {

                if ((worldNo != 1 || levelNo > doubleGoldMinLevel))
                {
                    Popup popup = showPopup(doubleGoldPopup);
                    popup.showVideoFor2XGoldSetForRestart();
                }
                else
                {

                    showLoadingText();

                    SceneManager.LoadScene(Application.loadedLevelName);
                }
            }
            else
            {
                showLoadingText();

                SceneManager.LoadScene(Application.loadedLevelName);
            }



        }
        else
        {

            // With energy at 0 or below, nothing is spent and only the not-enough-energy popup
            // appears.
            showPopup(notEnoughEnergyPopup);

        }


        

    }

    public void returnMainMenu(bool isFromEndPanel)
    {
        

        PassMenuValues passValues = FindObjectOfType<PassMenuValues>();

        // From the end panel, the next level is worked out: level 3 becomes 4, and the last level
        // of a world becomes level 1; only the level number is stored in lastPlayedLevel.
        if (isFromEndPanel)
        {

            int nextLevelNo = levelNo;

            int nextWorldNo = worldNo;
            

            if (passValues != null)
            {
                passValues.setFirstTime(true);
            }

            

            if (nextLevelNo < GameData.NUMBER_OF_EACH_WORLD_LEVEL[worldNo - 1])
            {

                nextLevelNo++;

            }
            else
            {

                nextLevelNo = 1;
                nextWorldNo++;

            }


            soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);

            PlayerPrefs.SetInt("lastPlayedLevel", nextLevelNo);


        }


        // Clears the level-to-prelevel handoff with -1 for both numbers so that the main menu
        // opens without a preset level.
        passValues.setFromLevelToPrelevel(false, -1, -1);

        AdManager adManager = FindObjectOfType<AdManager>();

        
        // Tries a Tapjoy connection before leaving the level.
        adManager.TryConnectingTapjoy();

        showLoadingText();

        soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);

        adManager.HideAdmobBanner();




        // Same gold, ad and threshold test as in restartGame, but the popup is shown without the
        // restart setup; otherwise MainMenu loads at once.
        if (earnedMoney > 0 && adManager.isReady())
        {
            if ((worldNo != 1 || levelNo > doubleGoldMinLevel))
            {
                showPopup(doubleGoldPopup);

            }
            else
            {

                SceneManager.LoadScene("MainMenu");
            }
        }
        else {

            SceneManager.LoadScene("MainMenu");
        }

    }

    public void nextLevel()
    {
        int nextLevelNo = levelNo;

        int nextWorldNo = worldNo;
        PassMenuValues passValues = FindObjectOfType<PassMenuValues>();
        soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
        if (passValues != null)
        {
            passValues.setFirstTime(true);
        }
        
        // Within a world, the handoff is flagged true with the next level in the same world; at a
        // world's last level it is flagged false with level 1 of the next world.
        if (nextLevelNo < GameData.NUMBER_OF_EACH_WORLD_LEVEL[worldNo - 1])
        {

            nextLevelNo++;

            passValues.setFromLevelToPrelevel(true, nextLevelNo, worldNo);

        }
        else
        {
            nextLevelNo = 1;
            nextWorldNo++;

            passValues.setFromLevelToPrelevel(false, nextLevelNo, nextWorldNo);

        }

        showLoadingText();




        AdManager adManager = FindObjectOfType<AdManager>();

        adManager.HideAdmobBanner();



        // Both paths end at MainMenu rather than at a level scene; the double-gold popup is placed
        // under the root transform, with scale and anchored position reset so it sits centred.
        if (earnedMoney > 0 && adManager.isReady())
        {
            if ((worldNo != 1 || levelNo > doubleGoldMinLevel))
            {
                RectTransform dGPopup = Instantiate(doubleGoldPopup, gameObject.transform.root).GetComponent<RectTransform>();
                dGPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                dGPopup.anchoredPosition3D = new Vector3(0f, 0f, 0f);
            }
            else
            {

                SceneManager.LoadScene("MainMenu");
            }
        }
        else {

            SceneManager.LoadScene("MainMenu");
        }
                 

    }

    private void showLoadingText()
    {

        // LoadingText must be active for GameObject.Find; its text is entry 4 of the prelevel menu
        // elements.
        Text loadingText = GameObject.Find("LoadingText").GetComponent<Text>();
        loadingText.text = parser.getPrelevelMenuElements()[4];

    }

    private void learnLevel()
    {

        // The world number runs from index 5 up to the first underscore, and the level number is
        // the text after the last lowercase 'l'. For "World2_Level13", the underscore is at 6, so
        // the world is Substring(5,1) = "2"; the level starts at 12 with length 14 - 11 - 1 = 2,
        // giving "13".
        string loadedSceneName = SceneManager.GetActiveScene().name;

        int firstDash = loadedSceneName.IndexOf("_");

        worldNo = int.Parse(loadedSceneName.Substring(5, firstDash - 5));
        levelNo = int.Parse(loadedSceneName.Substring(11 + (firstDash - 5), loadedSceneName.Length - loadedSceneName.LastIndexOf('l') - 1));

    }

    public void activateEndPanel(bool win, bool star1Win, bool star2Win, bool star3Win)
    {
        // Every in-game control is hidden whether the level was won or lost.
        FindObjectOfType<ShowError>().hideStableText();

        pauseButton.SetActive(false);

        if (slowButton == null)
        {

            slowButton = GameObject.Find("SlowPanel");

        }

        if (slowButton != null)
        {
            slowButton.SetActive(false);
        }


        if (gravityButton != null)
        {
            gravityButton.SetActive(false);
        }

        if (autoAbductButton != null)
        {
            autoAbductButton.SetActive(false);
        }


        speedButton.SetActive(false);


        if (worldNo == 1 && levelNo < 5)
        {

            GameObject helpButton = transform.Find("HelpButton").gameObject;
            helpButton.SetActive(false);

        }


        // star1Win is treated as the win: stars and gold are saved and level data is sent to
        // analytics before the scoreboard animation is triggered 4.5 seconds later.
        if (star1Win)
        {
            saveStars(star1Win, star2Win, star3Win);

            AnalyticsManager analyticsManager = FindObjectOfType<AnalyticsManager>();
            analyticsManager.sendLevelData();

            Invoke("activateScoreboard", 4.5f);
        }
        
        else
        {

            if (!levelFailed)
            {

                levelFailed = true;

                losePanel.SetActive(true);

                soundPlayer.playSound(GameData.SoundType.ZERO_LOSE);

                MusicPlayer musicPlayer = FindObjectOfType<MusicPlayer>();

                musicPlayer.playMusic(MusicPlayer.MusicType.MENU, false, -1);

                // The integer overload of Random.Range excludes its upper bound, so this picks 1
                // or 2 and loads the sprite "Zeros/Lose1" or "Zeros/Lose2".
                int loseTextNo = UnityEngine.Random.Range(1, 3);

                losePanel.transform.Find("ZeroLose").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Zeros/Lose" + loseTextNo);



                int energyCount = dataHolder.energy;

                // The extra-energy popup appears only when energy is exactly 5.
                if (energyCount == 5)
                {
                    showPopup(gainExtraEnergyPopup);

                }

                FindObjectOfType<AdManager>().ShowAdmobBanner(AdPosition.Bottom);


            }

        }


    }

    private void activateScoreboard()
    {

        scoreboardGoldText.transform.parent.GetComponent<Animator>().SetTrigger("Show");
    }

    private void saveStars(bool star1, bool star2, bool star3)
    {

        

        int totalMoney = 0;

        starValue = 0;

        // Each world takes 30 slots in the stars array; world 2, level 13 maps to 30 + 12 = 42.
        int levelCounter = (worldNo - 1) * 30 + levelNo - 1;

        int[] stars = PlayerPrefsX.GetIntArray("stars");

        int[] levelRewards = new int[3];
        levelRewards[0] = GameData.WORLD_DIFFICULTY_MONEY[worldNo - 1, 0];
        levelRewards[1] = GameData.WORLD_DIFFICULTY_MONEY[worldNo - 1, 1];
        levelRewards[2] = GameData.WORLD_DIFFICULTY_MONEY[worldNo - 1, 2];

        int threeStarCount = 0;


        int totalStarValueInThisWorld = 0;

        // Sums every stored star and counts levels already at 3 stars, across the whole array.
        for (int i = 0; i < stars.Length; i++)
        {
            totalStarValueInThisWorld = totalStarValueInThisWorld + stars[i];

            if (stars[i] == 3)
            {

                threeStarCount++;

            }

        }




        if (star1)
        {

            // A stored 0 marks the first clear, and only then is currentLevel written back; when
            // it equals the world-1 level count it is first raised by 4.
            if (stars[levelCounter] == 0)
            {

                if (currentLevel == GameData.NUMBER_OF_EACH_WORLD_LEVEL[0])
                {

                    currentLevel = currentLevel + 4;

                }

                dataHolder.currentLevel = currentLevel;

            }

            starValue++;

            if (star2)
            {

                starValue++;

            }

            if (star3)
            {

                starValue++;

            }
        }



        // This level adds to the three-star count only if it was not at 3 stars before.
        if (starValue == 3 && stars[levelCounter] < 3)
        {
            threeStarCount++;
        }

        CompleteAchievements completeM = FindObjectOfType<CompleteAchievements>();
        Debug.Log("NUMBER OF THREE STARS: " + threeStarCount);
        // Each achievement is reported with the current three-star count and its own target: 10,
        // 40 and 80.
        completeM.reportAchievementProgress("THREE_STARS_10", threeStarCount, 10);
        completeM.reportAchievementProgress("THREE_STARS_30", threeStarCount, 40);
        completeM.reportAchievementProgress("THREE_STARS_90", threeStarCount, 80);

        // The reported score is the stored total plus any gain on this level; a worse run adds 0
        // through Mathf.Max.
        completeM.ReportScore(totalStarValueInThisWorld + Mathf.Max(starValue - stars[levelCounter], 0));


        // Only a better result is saved and paid. Each newly earned star k pays levelRewards[k-1]:
        // going from 1 stored star to 3 gives a difference of 2 and pays levelRewards[1] +
        // levelRewards[2].
        if (starValue > stars[levelCounter])
        {

            int lastStarValue = stars[levelCounter];

            int starDifference = starValue - lastStarValue;


            stars[levelCounter] = starValue;
            PlayerPrefsX.SetIntArray("stars", stars);
            PlayerPrefs.Save();


            if (starValue == 3)
            {

                if (starDifference == 1)
                {

                    totalMoney = totalMoney + levelRewards[2];

                }
                else if (starDifference == 2)
                {

                    totalMoney = totalMoney + levelRewards[1] + levelRewards[2];
                }
                else if (starDifference == 3)
                {
                    totalMoney = totalMoney + levelRewards[0] + levelRewards[1] + levelRewards[2];

                }
            }
            else if (starValue == 2)
            {

                if (starDifference == 1)
                {

                    totalMoney = totalMoney + levelRewards[1];

                }
                else if (starDifference == 2)
                {
                    totalMoney = totalMoney + levelRewards[0] + levelRewards[1];
                }
            }
            else if (starValue == 1)
            {

                if (starDifference == 1)
                {

                    totalMoney = totalMoney + levelRewards[0];

                }
            }




        }

        int currentTotalMoney = dataHolder.money;


        // earnedMoney keeps just this run's gain, while DataHolder gets the new total; an equal or
        // worse run leaves earnedMoney at 0.
        earnedMoney = totalMoney;

        totalMoney = totalMoney + currentTotalMoney;

        dataHolder.money = totalMoney;



    }

    /// <summary>
    /// Adds gold from a table keyed by old and new scores, each from 0 to 4: old 0 to new 4 pays 3,
    /// old 1 to new 4 pays 2, and any old score outside 0 to 3 pays 0.
    /// </summary>
    private void handleMoney(int oldScore, int newScore)
    {

        int moneyEarned = 0;

        if (oldScore == 0)
        {
            if (newScore == 0)
            {

                moneyEarned = 0;

            }
            else if (newScore == 1)
            {

                moneyEarned = 1;

            }
            else if (newScore == 2 || newScore == 3)
            {

                moneyEarned = 2;

            }
            else if (newScore == 4)
            {

                moneyEarned = 3;

            }
        }
        else if (oldScore == 1)
        {
            if (newScore == 0)
            {

                moneyEarned = 0;

            }
            else if (newScore == 1)
            {

                moneyEarned = 0;

            }
            else if (newScore == 2 || newScore == 3)
            {

                moneyEarned = 1;

            }
            else if (newScore == 4)
            {

                moneyEarned = 2;

            }
        }
        else if (oldScore == 2)
        {
            if (newScore == 0)
            {

                moneyEarned = 0;

            }
            else if (newScore == 1)
            {

                moneyEarned = 0;

            }
            else if (newScore == 2)
            {

                moneyEarned = 0;

            }
            else if (newScore == 3)
            {

                moneyEarned = 0;

            }
            else if (newScore == 4)
            {

                moneyEarned = 1;

            }
        }
        else if (oldScore == 3)
        {
            if (newScore == 0)
            {

                moneyEarned = 0;

            }
            else if (newScore == 1)
            {

                moneyEarned = 0;

            }
            else if (newScore == 2)
            {

                moneyEarned = 0;

            }
            else if (newScore == 3)
            {

                moneyEarned = 0;

            }
            else if (newScore == 4)
            {

                moneyEarned = 1;

            }
        }
        else
        {
            moneyEarned = 0;
        }


        int currentMoney = dataHolder.money;

        dataHolder.money = currentMoney + moneyEarned;

    }

    public int getLevel()
    {

        return levelNo;
    }

    public int getWorld()
    {

        return worldNo;
    }

    public int getStarValue()
    {

        // Stays 0 until saveStars has run in this level.
        return starValue;
    }

    public bool isPaused()
    {
        return paused;
    }


    public int getEarnedMoney()
    {
        return earnedMoney;
    }

    public int getNumberOfAbductions()
    {


        return numberOfAbductions;
    }

    private Popup showPopup(GameObject popup)
    {
        // Either branch creates the popup under this menu's transform, resets its scale and
        // anchored position so it sits centred, and returns its Popup so callers like restartGame
        // can set it up further.
        if (popup.GetComponent<Popup>().popupType == Popup.PopupType.DOUBLE_GOLD)
        {

            RectTransform popupTransform = Instantiate(popup, new Vector3(0f, 0f, 0f), new Quaternion(), transform).GetComponent<RectTransform>();
            popupTransform.transform.localScale = new Vector3(1f, 1f, 1f);
            popupTransform.anchoredPosition3D = new Vector3(0f, 0f, 0f);

            return popupTransform.GetComponent<Popup>();
        }
        else
        {

            RectTransform popupTransform = Instantiate(popup, new Vector3(0f, 0f, 0f), new Quaternion(), transform).GetComponent<RectTransform>();
            popupTransform.transform.localScale = new Vector3(1f, 1f, 1f);
            popupTransform.anchoredPosition3D = new Vector3(0f, 0f, 0f);

            return popupTransform.GetComponent<Popup>();
        }
    }

    public void clickHelpButton()
    {

        // pauseGame freezes play and may show ads; the pause panel is then hidden so that Escape
        // in Update cannot resume while help is open.
        pauseGame();
        pausePanel.SetActive(false);

        CanvasGroup helpCanvasGroup = GameObject.Find("HelpScreen").GetComponent<CanvasGroup>();

        // The help screen is shown through its CanvasGroup rather than SetActive. It is reparented
        // under this menu, and its scale and anchored position are reset so it fills the same
        // space.
        helpCanvasGroup.alpha = 1f;
        helpCanvasGroup.interactable = true;
        helpCanvasGroup.blocksRaycasts = true;

        helpCanvasGroup.transform.SetParent(transform);
        helpCanvasGroup.transform.localScale = new Vector3(1f, 1f, 1f);
        helpCanvasGroup.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);

    }
    
}
