/*
 * Runs a paged boss popup. Initialize must run first: it locates the popup's text, icon, panel and
 * tabs, loads the title and messages for tutorialIndex from ParseXML, hides unused tabs and shows
 * the first page. In a level it instantiates the prefab, pauses time and disables the ray caster.
 * In the menu it uses its own object, reads the index from PlayerPrefs and may grant money or flag
 * the shop. Each clickNext advances through updatePage and updateTabs; past the last message it
 * restores time and input, then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossTutorial : MonoBehaviour {

    //For prefab instantiation.
    public GameObject bossPopup;
    //For main menu and levels with no boss.
    public bool menuTutorial;
    //Index to import texts.
    public int tutorialIndex;
    /// <summary>
    /// updatePage reads one entry per message, so in level mode this needs at least as many sprites
    /// as there are messages; the menu branch fills it with one repeated sprite.
    /// </summary>
    public Sprite[] icons;

    string[] messages;
    string title;
    int messageIndex;
    Text messageText;
    Text titleText;
    Text nextText;
    Image itemIcon;
    /// <summary>
    /// Set only on money-reward pages, so that updatePage keeps the money icon instead of the
    /// per-message icons.
    /// </summary>
    bool specialLevel;
    CanvasGroup panel;
    bool tutorialFinished;
    Transform tabs;
    ParseXML parser;
    BossVoiceSpeak bossVoicer;

    //special cases
    bool special_ShowShop;

    public void Initialize()
    {
        parser = FindObjectOfType<ParseXML>();

        //Find two kinds of popups.
        if (!menuTutorial)
        {

            // SetParent keeps the world position by default, so the anchored position and scale
            // are reset to zero and one after parenting.
            GameObject actualObj = Instantiate(bossPopup);
            actualObj.transform.SetParent(GameObject.Find("Canvas").transform);
            actualObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            actualObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            actualObj.GetComponent<Popup>().setBossTutorial(this);
            // These parts are found by fixed child paths under Monitor, so renaming them in the
            // prefab breaks Initialize.
            titleText = actualObj.transform.Find("Monitor/Title").GetComponent<Text>();
            messageText = actualObj.transform.Find("Monitor/Explanation").GetComponent<Text>();
            nextText = actualObj.transform.Find("Monitor/NextButton").GetComponent<Text>();
            itemIcon = actualObj.transform.Find("Monitor/Icon").GetComponent<Image>();
            panel = actualObj.GetComponent<CanvasGroup>();
            tabs = actualObj.transform.Find("Monitor/Tabs");
            //Import messages associated with level.
            messages = parser.getBossPopupTexts(tutorialIndex);
            title = parser.getBossPopupTitle(tutorialIndex);
            FindObjectOfType<CameraEndZoom>().disableLevelStart();
            RayCaster raycaster = FindObjectOfType<RayCaster>();
            raycaster.enabled = false;
            // Time stays paused until clickNext passes the last message and sets the scale back to
            // 1.
            Time.timeScale = 0;
            Text infoText = GameObject.Find("InfoText").GetComponent<Text>();
            // The info text is hidden by setting its alpha to zero; clickNext sets it back to 1 in
            // level mode.
            infoText.color = new Color(infoText.color.r, infoText.color.g, infoText.color.b, 0);
        } else
        {
            transform.SetParent(GameObject.Find("Canvas").transform);
            GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            GetComponent<Popup>().setBossTutorial(this);
            titleText = transform.Find("Monitor/Title").GetComponent<Text>();
            messageText = transform.Find("Monitor/Explanation").GetComponent<Text>();
            nextText = transform.Find("Monitor/NextButton").GetComponent<Text>();
            itemIcon = transform.Find("Monitor/Icon").GetComponent<Image>();
            panel = GetComponent<CanvasGroup>();
            tabs = transform.Find("Monitor/Tabs");
            // PlayerPrefs returns 0 when the key is missing.
            tutorialIndex = PlayerPrefs.GetInt("bossMenuIndex");
            Sprite curIcon = Resources.Load<Sprite>("BossIcons/Icon" + tutorialIndex);

            //Import messages associated with level.
            messages = parser.getBossPopupTexts(tutorialIndex);
            title = parser.getBossPopupTitle(tutorialIndex);
            icons = new Sprite[messages.Length];
            for (int x = 0; x < icons.Length; x++)
            {
                icons[x] = curIcon;
            }

            manageSpecialLevels();

        }

        //Set tab count.
        int tabCount = messages.Length;
        // Assumes a five-child tab bar: with 3 messages the loop runs twice and hides children 4
        // and 3.
        for (int x = 0; x < 5 - messages.Length; x++)
        {
            tabs.GetChild(4 - x).gameObject.SetActive(false);
        }

        //Check if its single tutorial.
        if (tabCount == 1)
        {
            // A single page needs no tab, so the first tab is hidden as well and updateTabs is
            // skipped.
            tabs.GetChild(0).gameObject.SetActive(false);
        }  else
        {
            updateTabs();
        }

        //Update bossScreen
        updatePage();

        //Initialize popup.
        showPanel(true);

    }

    void manageSpecialLevels()
    {
        //do money popups

        Text cointText = transform.Find("Monitor/Money").GetComponent<Text>();
        // The amount is cleared first so that only the reward indexes below show a number.
        cointText.text = string.Empty;

        // Indexes 7, 14 and 17 add 1000, 2000 or 3000 to DataHolder.money and show the money icon.
        // Indexes 6, 11 and 21 store 1, 2 or 3 under bumpShopPowerUp and flag the shop panel to
        // open on close.
        if (tutorialIndex == 7 || tutorialIndex == 14 || tutorialIndex == 17) {

            Sprite money_icon = Resources.Load<Sprite>("para");
            DataHolder dataHolder = FindObjectOfType<DataHolder>();
            int curMoney = dataHolder.money;
            if (tutorialIndex == 7)
            {
                curMoney = curMoney + 1000;
                cointText.text = 1000.ToString();
                itemIcon.sprite = money_icon;
                itemIcon.enabled = true;
                specialLevel = true;
            }
            else if (tutorialIndex == 14)
            {
                curMoney = curMoney + 2000;
                cointText.text = 2000.ToString();
                itemIcon.sprite = money_icon;
                itemIcon.enabled = true;
                specialLevel = true;
            }
            else if (tutorialIndex == 17)
            {
                curMoney = curMoney + 3000;
                cointText.text = 3000.ToString();
                itemIcon.sprite = money_icon;
                itemIcon.enabled = true;
                specialLevel = true;
            }
            dataHolder.money = curMoney;

        } else if (tutorialIndex == 6) {
            special_ShowShop = true;
            PlayerPrefs.SetInt("bumpShopPowerUp", 1);

        } else if (tutorialIndex == 11) {
            special_ShowShop = true;
            PlayerPrefs.SetInt("bumpShopPowerUp", 2);

        }
        else if (tutorialIndex == 21)
        {
            special_ShowShop = true;
            PlayerPrefs.SetInt("bumpShopPowerUp", 3);
          
        }
    }

    public void clickNext() {
        // The index advances first, so reaching messages.Length ends the popup rather than showing
        // a page.
        messageIndex++;
        if (messageIndex < messages.Length) {
            updatePage();
            updateTabs();
        } else{
            // Time is resumed in both modes, although only the level branch of Initialize set it
            // to 0.
            Time.timeScale = 1;
            showPanel(false);
            //Special Reward or Mode for some levels
            if (!menuTutorial)
            {
                Text infoText = GameObject.Find("InfoText").GetComponent<Text>();
                infoText.color = new Color(infoText.color.r, infoText.color.g, infoText.color.b, 1);
                RayCaster raycaster = FindObjectOfType<RayCaster>();
                raycaster.enabled = true;
            }
            if (special_ShowShop)
            {
                // The energy panel is opened only for the shop indexes flagged in
                // manageSpecialLevels.
                FindObjectOfType<Prelevel>().bringEnergyPanel(1);
            }
            // Destroy takes effect at the end of the frame, so the flag is already set while the
            // object still exists.
            tutorialFinished = true;
            Destroy(gameObject);
        }
    }

    void updateTabs() {
        if (tabs.childCount > 0)
        {
            for (int x = 0; x < tabs.childCount; x++)
            {
                // Every tab is dimmed to 0.65 alpha, then the current one is made opaque;
                // messageIndex must stay below the number of tabs.
                tabs.GetChild(x).GetComponent<Image>().color = new Color(1, 1, 1, 0.65f);
            }
            tabs.GetChild(messageIndex).GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }

    void updatePage() {
        titleText.text = title;
        messageText.text = messages[messageIndex];
        if (!specialLevel)
        {
            itemIcon.sprite = icons[messageIndex];
            if (itemIcon.sprite == null) {
                itemIcon.enabled = false;
            }  else {
                itemIcon.enabled = true;
            }
        }
        if (messageIndex < messages.Length - 1) {
            // Entry 6 of the standard texts labels the button on every page but the last, and
            // entry 7 labels the last page.
            nextText.text = parser.getStandardPopupTexts()[6];
        }  else {
            nextText.text = parser.getStandardPopupTexts()[7];
        }
        // The boss voice plays only when no StoryPanel exists. The voicer is found once and
        // cached, and it is given the message length.
        if (FindObjectOfType<StoryPanel>() == null) {
            if (bossVoicer == null) {
                bossVoicer = FindObjectOfType<BossVoiceSpeak>();
            }
            bossVoicer.playBossVoice(messages[messageIndex].Length);
        }
    }

    public void showPanel(bool value) {
        // All three settings switch together, so a hidden panel neither shows nor catches clicks.
        panel.alpha = value ? 1 : 0;
        panel.interactable = value;
        panel.blocksRaycasts = value;
    }

    public bool hasTutorialFinished() {
        return tutorialFinished;
    }
}
