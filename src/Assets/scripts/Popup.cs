/*
 * A Unity popup component fills its child Text labels at Start, choosing the layout by popupType,
 * and then handles its buttons and the Escape key. Start reads localized strings by fixed index
 * from ParseXML.getStandardPopupTexts and swaps each '*' for a live number. destroyPopup is the
 * shared exit: it may open the shop prefab (if Start set showShop), open car selection or load a
 * scene, and then destroys the popup. For the double-gold flow, showVideoFor2XGoldSetForRestart
 * must run before showVideoFor2XGold or destroyPopup, because the doubleGoldForRestart flag
 * decides which reward is requested and which scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    /// <summary>
    /// Start sets this only for NOT_ENOUGH_ENERGY and NOT_ENOUGH_CREDITS, and destroyPopup then
    /// opens the shop on the way out.
    /// </summary>
    private bool showShop;
    /// <summary>
    /// Prefab that destroyPopup instantiates under the root transform when showShop is set.
    /// </summary>
    public GameObject shopPanel;

    /// <summary>
    /// Unity stores serialized enum fields by their underlying int, so changing these numbers
    /// changes which type existing popups in scenes use.
    /// </summary>
    public enum PopupType
    {
        TEXT = 1,
        GIFT_CAR = 2,
        NOT_ENOUGH_ENERGY = 3,
        STATISTICS = 4,
        RATE_US = 5,
        DAILY_GIFT = 6,
        BOSS_GAME = 7,
        BOSS_MENU = 8,
        NOT_ENOUGH_CREDITS = 9,
        HELP_SCREEN = 10,
        DOUBLE_GOLD = 11,
        MORE_ENERGY = 12,
        CLAIM_CREDITS = 13,
        CLAIM_ENERGY = 14,
        GAME_CENTER_ERROR = 15,
    }

    public PopupType popupType;
    public int messageIndex;

    private void Start()
    {
        // Most branches read this list by fixed position; index 7 is reused for every confirm,
        // next and OK label, and 8 for every no label.
        ParseXML parse = FindObjectOfType<ParseXML>();

        if (popupType == PopupType.TEXT)
        {
            // For TEXT the label is only cached, and its content is left as it already is.
            text = transform.Find("Text").GetComponent<Text>();
        }

        else if (popupType == PopupType.GIFT_CAR)
        {
            text = transform.Find("Text").GetComponent<Text>();
            String messageCar = parse.getStandardPopupTexts()[1];
            text.text = messageCar;

            // Stores 0 under "spawnPopup" once this popup has been built; STATISTICS, RATE_US,
            // DAILY_GIFT and BOSS_MENU do the same.
            PlayerPrefs.SetInt("spawnPopup", 0);

            Text nextButton = transform.Find("NextButton").GetComponent<Text>();
            nextButton.text = parse.getStandardPopupTexts()[7];
        }
        else if (popupType == PopupType.NOT_ENOUGH_ENERGY)
        {
            text = transform.Find("Text").GetComponent<Text>();
            String messageEnergy = parse.getStandardPopupTexts()[0];
            text.text = messageEnergy;

            // With showShop set, destroyPopup opens the shop at category 2 instead of only
            // closing.
            showShop = true;

            Text nextButton = transform.Find("NextButton").GetComponent<Text>();
            nextButton.text = parse.getStandardPopupTexts()[7];
        }

        else if (popupType == PopupType.STATISTICS)
        {
            text = transform.Find("Text").GetComponent<Text>();
            String statistics = parse.getStandardPopupTexts()[4];
            int totalAbductions = calculateTotalAbductions();
            // Replace swaps every '*' in the localized string, so the total appears wherever the
            // translation puts the marker.
            statistics = statistics.Replace("*", totalAbductions.ToString());
            text.text = statistics;

            Text nextButton = transform.Find("NextButton").GetComponent<Text>();
            nextButton.text = parse.getStandardPopupTexts()[7];

            Text title = transform.Find("Title").GetComponent<Text>();

            title.text = parse.getStandardPopupTexts()[9];

            PlayerPrefs.SetInt("spawnPopup", 0);
        }

        else if (popupType == PopupType.RATE_US)
        {
            text = transform.Find("Text").GetComponent<Text>();

            text.text = parse.getStandardPopupTexts()[3];

            Text yesButton = transform.Find("YesButton").GetComponent<Text>();
            yesButton.text = parse.getStandardPopupTexts()[7];


            Text noButton = transform.Find("NoButton").GetComponent<Text>();
            noButton.text = parse.getStandardPopupTexts()[8];


            PlayerPrefs.SetInt("spawnPopup", 0);
        }

        else if (popupType == PopupType.DAILY_GIFT)
        {
            text = transform.Find("Monitor/Explanation").GetComponent<Text>();

            String messageMoney = parse.getStandardPopupTexts()[2];
            // PlayerPrefs.GetInt returns 0 when the key is missing, so a fresh install reads the
            // first gift amount.
            int dailyGiftIndex = PlayerPrefs.GetInt("dailyGiftIndex");

            messageMoney = messageMoney.Replace("*", GameData.DAILY_GIFT_MONEYS[dailyGiftIndex].ToString());

            text.text = messageMoney;

            Text money = transform.Find("Monitor/Money").GetComponent<Text>(); ;
            String moneyToShow;

            // The Money label shows the entry before the current index and wraps around. With 5
            // amounts, index 0 shows element 4 and index 3 shows element 2. Any index outside
            // 0..Length-1 throws.
            if(dailyGiftIndex == 0)
            {
                moneyToShow = GameData.DAILY_GIFT_MONEYS[GameData.DAILY_GIFT_MONEYS.Length-1].ToString();
            }
            else
            {
                moneyToShow = GameData.DAILY_GIFT_MONEYS[dailyGiftIndex-1].ToString();
            }

            money.text = moneyToShow;

            Text title = transform.Find("Monitor/Title").GetComponent<Text>();

            title.text = parse.getStandardPopupTexts()[5];

            Text nextButton = transform.Find("Monitor/NextButton").GetComponent<Text>();
            nextButton.text = parse.getStandardPopupTexts()[7];

            PlayerPrefs.SetInt("spawnPopup", 0);
        }

        else if (popupType == PopupType.BOSS_MENU)
        {
            // BOSS_MENU takes the BossTutorial on the same object, which also makes clickNext
            // forward to it.
            parentBossTutorial = GetComponent<BossTutorial>();
            parentBossTutorial.Initialize();

            text = transform.Find("Monitor/Explanation").GetComponent<Text>();

            PlayerPrefs.SetInt("spawnPopup", 0);
        }

        else if (popupType == PopupType.NOT_ENOUGH_CREDITS)
        {
            text = transform.Find("Text").GetComponent<Text>();
            String messageCredits = parse.getStandardPopupTexts()[10];
            text.text = messageCredits;

            showShop = true;
        }

        else if (popupType == PopupType.DOUBLE_GOLD)
        {
            text = transform.Find("Text").GetComponent<Text>();

            text.text = parse.getStandardPopupTexts()[19];

            Text yesButton = transform.Find("YesButton").GetComponent<Text>();
            yesButton.text = parse.getStandardPopupTexts()[7];


            Text noButton = transform.Find("NoButton").GetComponent<Text>();
            noButton.text = parse.getStandardPopupTexts()[8];
        }

        else if (popupType == PopupType.MORE_ENERGY)
        {
            text = transform.Find("Text").GetComponent<Text>();

            String moreEnergy = parse.getStandardPopupTexts()[20];
            // The same AdManager.MORE_ENERGY value goes into the sentence and into the "2x" label.
            moreEnergy = moreEnergy.Replace("*", AdManager.MORE_ENERGY.ToString());

            text.text = moreEnergy;

            Text twoX = transform.Find("2x").GetComponent<Text>();

            twoX.text = AdManager.MORE_ENERGY.ToString();

            Text yesButton = transform.Find("YesButton").GetComponent<Text>();
            yesButton.text = parse.getStandardPopupTexts()[7];


            Text noButton = transform.Find("NoButton").GetComponent<Text>();
            noButton.text = parse.getStandardPopupTexts()[8];
        }

        else if (popupType == PopupType.CLAIM_CREDITS)
        {
            MainMenu mainMenu = FindObjectOfType<MainMenu>();
            // The credits held by MainMenu appear in both the sentence and the Money label.
            int currentCredits = mainMenu.getReservedCredits();

            Text explanation = transform.Find("Monitor/Explanation").GetComponent<Text>();
            Text money = transform.Find("Monitor/Money").GetComponent<Text>();

            String moneyText = parse.getStandardPopupTexts()[23];
            moneyText = moneyText.Replace("*", currentCredits.ToString());

            explanation.text = moneyText;
            money.text = currentCredits.ToString();
        }

        else if (popupType == PopupType.CLAIM_ENERGY)
        {
            MainMenu mainMenu = FindObjectOfType<MainMenu>();
            int currentEnergy= mainMenu.getReservedEnergy();

            Text explanation = transform.Find("Monitor/Explanation").GetComponent<Text>();
            Text money = transform.Find("Monitor/Money").GetComponent<Text>();

            String energyText = parse.getStandardPopupTexts()[24];
            energyText = energyText.Replace("*", currentEnergy.ToString());

            explanation.text = energyText;
            money.text = currentEnergy.ToString();
        }

        else if(popupType == PopupType.GAME_CENTER_ERROR)
        {
            transform.Find("Text").GetComponent<Text>().text = parse.getStandardPopupTexts()[25];
            transform.Find("OKButton").GetComponent<Text>().text = parse.getStandardPopupTexts()[7];
        }

        else if (popupType == PopupType.HELP_SCREEN)
        {
            // Each label is found by its exact child path, so renaming a child in the prefab makes
            // Find return null here. Indices 7 and 11–17 map to these labels.
            transform.Find("Monitor/OkButton").GetComponent<Text>().text = parse.getStandardPopupTexts()[7];
            transform.Find("Monitor/Title").GetComponent<Text>().text = parse.getStandardPopupTexts()[11];
            transform.Find("Monitor/Explanation-1/Explanation_1").GetComponent<Text>().text = parse.getStandardPopupTexts()[12];
            transform.Find("Monitor/Explanation-1/Explanation_2").GetComponent<Text>().text = parse.getStandardPopupTexts()[13];

            transform.Find("Monitor/Explanation-2/Explanation_1").GetComponent<Text>().text = parse.getStandardPopupTexts()[14];
            transform.Find("Monitor/Explanation-2/Explanation_2").GetComponent<Text>().text = parse.getStandardPopupTexts()[15];

            transform.Find("Monitor/Explanation-3/Explanation_1").GetComponent<Text>().text = parse.getStandardPopupTexts()[16];
            transform.Find("Monitor/Explanation-3/Explanation_2").GetComponent<Text>().text = parse.getStandardPopupTexts()[17];
        }
    }

    private void Update()
    {
        // Escape on the help screen resumes the game and only hides the popup. On every other
        // popup it forwards Next to any boss tutorial and then takes the same exit as
        // destroyPopup, including opening the shop or changing scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(popupType == PopupType.HELP_SCREEN)
            {
                clickResume();
            }
            else
            {
                clickNext();
                destroyPopup();
            }
        }
    }

    /// <summary>
    /// Starts the DOUBLE_GOLD ad and asks for the restart reward if the flag was set earlier. It
    /// then deactivates the popup without destroying it.
    /// </summary>
    public void showVideoFor2XGold()
    {
        AdManager adManager = FindObjectOfType<AdManager>();
        adManager.showAds(AdManager.AdType.DOUBLE_GOLD);

        if (doubleGoldForRestart)
        {
            adManager.SetRewardForRestart();
        }

        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the flag only. It must run before showVideoFor2XGold or destroyPopup for those methods
    /// to choose the restart path.
    /// </summary>
    public void showVideoFor2XGoldSetForRestart()
    {
        AdManager adManager = FindObjectOfType<AdManager>();
        doubleGoldForRestart = true;
    }

    /// <summary>
    /// For a MORE_ENERGY popup, showShop is false and the type has no branch in destroyPopup, so
    /// the call just destroys the popup after starting the ad.
    /// </summary>
    public void showVideoForExtraEnergy()
    {
        AdManager adManager = FindObjectOfType<AdManager>();
        adManager.showAds(AdManager.AdType.MORE_ENERGY);

        destroyPopup();
    }

    public void destroyPopup()
    {
        if (showShop)
        {
            // The clone is parented to the root transform. Its scale and anchored position are
            // then reset so it appears centered at unit scale, whatever the prefab stores.
            GameObject shopClone = Instantiate<GameObject>(shopPanel, transform.root);

            RectTransform shop = shopClone.GetComponent<RectTransform>();
            shop.transform.localScale = new Vector3(1, 1, 1);
            shop.anchoredPosition3D = new Vector3(0, 0, 0);

            // NOT_ENOUGH_CREDITS opens market category 1, and NOT_ENOUGH_ENERGY, the only other
            // type that sets showShop, opens category 2.
            if (popupType == PopupType.NOT_ENOUGH_CREDITS)
            {
                shop.GetComponent<ShopEnergy>().showMarketCategory(1);
            }
            else
            {
                shop.GetComponent<ShopEnergy>().showMarketCategory(2);
            }
        }

        if (popupType == PopupType.GIFT_CAR)
        {
            // Closing the gift-car popup leads straight to Prelevel's car selection.
            Prelevel prelevel = FindObjectOfType<Prelevel>();
            prelevel.clickSelectCarsButton();
        }

        else if (popupType == PopupType.DOUBLE_GOLD)
        {
            transform.gameObject.SetActive(false);

            // Without the restart flag the player goes to MainMenu. With it, the currently loaded
            // scene is reloaded by name.
            if(!doubleGoldForRestart)
            {
                SceneManager.LoadScene("MainMenu");
            }
            else
            {
                SceneManager.LoadScene(Application.loadedLevelName);
            }
        }

        // Unity destroys the object at the end of the frame, so it still runs the steps above
        // before it goes away.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Start caches text. parentBossTutorial comes either from Start for BOSS_MENU or from
    /// setBossTutorial.
    /// </summary>
    Text text;
    BossTutorial parentBossTutorial;

    public void setBossTutorial(BossTutorial boss)
    {
        parentBossTutorial = boss ;
    }

    /// <summary>
    /// Does nothing when no boss tutorial has been attached, which is why Escape can call it on any
    /// popup type.
    /// </summary>
    public void clickNext()
    {
        if (parentBossTutorial != null)
        {
            parentBossTutorial.clickNext();
        }
    }

    /// <summary>
    /// Resumes through PauseMenu, then hides the popup through its CanvasGroup: it is invisible,
    /// not interactable and not blocking raycasts, yet still alive. It needs a CanvasGroup on the
    /// same object.
    /// </summary>
    public void clickResume()
    {
        PauseMenu pauseMenu = FindObjectOfType<PauseMenu>();
        pauseMenu.continueGame();

        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        // Read through hasHelpScreenClosed. Nothing shown here sets it back to false.
        helpScreenClosed = true;
    }

    public void openStorePage()
    {
        // Only stores 2 under "ratedStorePage"; this method opens no page itself.
        PlayerPrefs.SetInt("ratedStorePage", 2);
    }

    /// <summary>
    /// Sums the three stored arrays and skips negative entries. For example, slow [2,-1,3], average
    /// [] and fast [4] give 2+3+4 = 9. A missing key gives whatever PlayerPrefsX.GetIntArray
    /// returns for it.
    /// </summary>
    private int calculateTotalAbductions()
    {
        int[] abductedCarsSlow = PlayerPrefsX.GetIntArray("abductedCarsSlow");
        int[] abductedCarsAverage = PlayerPrefsX.GetIntArray("abductedCarsAverage");
        int[] abductedCarsFast = PlayerPrefsX.GetIntArray("abductedCarsFast");

        int totalCars = 0;

        for (int i = 0; i < abductedCarsSlow.Length; i++)
        {
            if (abductedCarsSlow[i] >= 0)
            {
                totalCars += abductedCarsSlow[i];
            }
        }

        for (int i = 0; i < abductedCarsAverage.Length; i++)
        {
            if (abductedCarsAverage[i] >= 0)
            {
                totalCars += abductedCarsAverage[i];
            }
        }

        for (int i = 0; i < abductedCarsFast.Length; i++)
        {
            if (abductedCarsFast[i] >= 0)
            {
                totalCars += abductedCarsFast[i];
            }
        }

        return totalCars;
    }

    /// <summary>
    /// Defaults to false, so destroyPopup loads MainMenu and no restart reward is requested unless
    /// showVideoFor2XGoldSetForRestart ran first.
    /// </summary>
    bool doubleGoldForRestart;
    bool helpScreenClosed;

    /// <summary>
    /// Returns true once clickResume has hidden the help screen.
    /// </summary>
    public bool hasHelpScreenClosed()
    {
        return helpScreenClosed;
    }
}
