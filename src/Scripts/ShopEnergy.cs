/*
 * Runs the shop panel: one page (group1) sells powerups for money or energy and exchanges energy
 * for money, the other (group2) offers energy for watched ads or in-app purchases. Balances and
 * owned counts are read from and written to DataHolder, energy changes go through EnergyManager,
 * and each purchase path calls updateTexts to rebuild labels, lock states and button availability.
 * Start fills fixed titles and store prices from ParseXML, Purchaser and GameData, while Update
 * polls ad readiness and balances twice a second. showMarketCategory switches pages by fading
 * CanvasGroups rather than deactivating them.
 */
using System.Runtime.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;


public class ShopEnergy : MonoBehaviour {

    public CanvasGroup group1;
    public CanvasGroup group2;
    public Sprite lockSprite;

    ParseXML parser;
    Text explanation;
    Transform monitor;
    Purchaser purchaser;
    bool adsReady;
    PlaySounds soundPlayer;

    bool slowerUnlocked;
    bool lifterUnlocked;
    bool autoAbductUnlocked;

    EnergyManager energyManager;

    Color enoughMoneyColor;
    public Color notEnoughMoneyColor;

    /// <summary>
    /// Current page: 1 shows group1, 2 shows group2; clickNext also reaches 3.
    /// </summary>
    int category;

    string pageNoStr;

    AdManager adManager;

    public CanvasGroup adsGroup;
    public CanvasGroup buyGroup1;
    public CanvasGroup buyGroup2;


    float updateTimer;
    Text moneyText;
    Text energyText;
    public Sprite tickSprite;

    DataHolder dataHolder;

    float delayedTickTimer;
    bool delayTick;
    int delayedEnergy;

	// Use this for initialization
	void Start () {
        dataHolder = FindObjectOfType<DataHolder>();
        energyManager = FindObjectOfType<EnergyManager>();
        purchaser = FindObjectOfType<Purchaser>();
        adManager = FindObjectOfType<AdManager>();
        soundPlayer = FindObjectOfType<PlaySounds>();

        int money = dataHolder.money;
        // monitor and parser are only assigned in updateTexts, so these lookups rely on
        // showMarketCategory or updateTexts having run before Start.
        moneyText = monitor.Find("Scoreboard").transform.Find("MoneyPart").Find("Value").GetComponent<Text>();
        moneyText.text = money.ToString();

        int energy = dataHolder.energy;
        energyText = monitor.Find("Scoreboard").transform.Find("EnergyPart").Find("Value").GetComponent<Text>();
        energyText.text = energy.ToString();

        enoughMoneyColor = Color.white;

        // Titles join a localized shop string, a dash and the amount of energy each offer grants.
        group2.transform.Find("WatchAds").Find("Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + AdManager.VIDEO_ENERGY.ToString(); ;
        group2.transform.Find("BuyEnergy1").Find("Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + GameData.ENERGY_IAP_COUNTS[0].ToString();
        group2.transform.Find("BuyEnergy2").Find("Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + GameData.ENERGY_IAP_COUNTS[1].ToString();
        group2.transform.Find("BuyEnergy3").Find("Title").GetComponent<Text>().text = parser.getShopTexts()[1] + "-" + GameData.ENERGY_IAP_COUNTS[2].ToString();

        group2.transform.Find("WatchAds").Find("Price").GetComponent<Text>().text = parser.getShopTexts()[13];
        group2.transform.Find("WatchAds").Find("Function").GetComponent<Text>().text = parser.getShopTexts()[2];
        group2.transform.Find("BuyEnergy1").Find("Function").GetComponent<Text>().text = parser.getShopTexts()[3];
        group2.transform.Find("BuyEnergy2").Find("Function").GetComponent<Text>().text = parser.getShopTexts()[3];
        group2.transform.Find("BuyEnergy3").Find("Function").GetComponent<Text>().text = parser.getShopTexts()[3];

        string price1 = purchaser.GetCurrencyPrice(0);
        string price2 = purchaser.GetCurrencyPrice(1);
        string price3 = purchaser.GetCurrencyPrice(2);

        // Purchaser reports an unavailable price with the string FALSE; then the store offers show
        // a dash and the first two buy groups stop taking input.
        if(price1 == "FALSE") {
            buyGroup1.interactable = false;
            buyGroup2.interactable = false;
            group2.transform.Find("BuyEnergy1").Find("Price").GetComponent<Text>().text = "-";
            group2.transform.Find("BuyEnergy2").Find("Price").GetComponent<Text>().text = "-";
            group2.transform.Find("BuyEnergy3").Find("Price").GetComponent<Text>().text = "-";
        }
        else {
            group2.transform.Find("BuyEnergy1").Find("Price").GetComponent<Text>().text = price1;
            group2.transform.Find("BuyEnergy2").Find("Price").GetComponent<Text>().text = price2;
            group2.transform.Find("BuyEnergy3").Find("Price").GetComponent<Text>().text = price3;
        }
        

        monitor.Find("NextButton").GetComponent<Text>().text = parser.getStandardPopupTexts()[6];

        // Runs bumpPowerup two seconds after the panel opens.
        Invoke("bumpPowerup", 2.0f);

        group1.transform.Find("Exchange").Find("Title").GetComponent<Text>().text = parser.getShopTexts()[5];
        group1.transform.Find("BuySlower").Find("Title").GetComponent<Text>().text = parser.getMarketTitles(1);
        group1.transform.Find("BuySlower").Find("Price").GetComponent<Text>().text = GameData.getMarketPrice(0).ToString();
        group1.transform.Find("BuyLifter").Find("Title").GetComponent<Text>().text = parser.getMarketTitles(2);
        group1.transform.Find("BuyLifter").Find("Price").GetComponent<Text>().text = GameData.getMarketPrice(1).ToString();
        group1.transform.Find("BuyAutoAbduct").Find("Price").GetComponent<Text>().text = GameData.getMarketPrice(2).ToString();   
        group1.transform.Find("BuyAutoAbduct").Find("Title").GetComponent<Text>().text = parser.getMarketTitles(3);

        // Very wide screens shrink the whole panel to 93 percent.
        bool wideScreen = GameData.isVeryWideScreen();
        if (wideScreen) {
            transform.localScale = new Vector3(0.93f, 0.93f, 0.93f);
        }

        // This final refresh sets affordability colors and lock states, and those colors need
        // enoughMoneyColor, which is assigned above.
        updateTexts();
    }

    private void Update() {
        // Polls every half second instead of every frame; updateTimer grows at the end of Update,
        // so the first poll comes about half a second after opening.
        if(updateTimer > 0.5f) {
            // The ad offer takes input only while AdManager reports an ad ready.
            adsGroup.interactable = adManager.isReady();
            updateTimer = 0.0f;

            int money = dataHolder.money;
            moneyText.text = money.ToString();

            int energy = dataHolder.energy;
            energyText.text = energy.ToString();
        }

        if (delayTick) {
            delayedTickTimer += Time.deltaTime;
            if(delayedTickTimer > 0.6f) {
                delayTick = false;
                delayedTickTimer = 0.0f;
                addEnergy(delayedEnergy);
                updateTexts();

            }
        }

        // The hardware back key acts like the back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            clickBackButton();
        }

        updateTimer += Time.deltaTime;
    }

    void bumpPowerup() {
        // The stored value picks the powerup button that plays its Bump animation: 1 slower, 2
        // lifter, 3 auto-abduct. After bumping, the key is reset to 0 so the bump plays once, and
        // any other value does nothing.
        int index = PlayerPrefs.GetInt("bumpShopPowerUp");

        if (index == 1) {
            group1.transform.Find("BuySlower").GetComponent<Animator>().SetTrigger("Bump");
            PlayerPrefs.SetInt("bumpShopPowerUp", 0);
        }
        else if (index == 2) {
            group1.transform.Find("BuyLifter").GetComponent<Animator>().SetTrigger("Bump");
            PlayerPrefs.SetInt("bumpShopPowerUp", 0);
        }
        else if (index == 3) {
            group1.transform.Find("BuyAutoAbduct").GetComponent<Animator>().SetTrigger("Bump");
            PlayerPrefs.SetInt("bumpShopPowerUp", 0);
        }
    }

    public void clickWatchAds() {
        adManager.showAds(AdManager.AdType.DEFAULT_ENERGY);
    }

    public GameObject waitingPopup;
    GameObject instWaitingPopup;

    public void clickBuyButton(int tier) {
        // Shows a waiting popup under this panel before the store purchase for the given tier
        // starts; DestroyWaitingPopup removes it.
        instWaitingPopup = Instantiate(waitingPopup, transform);
        purchaser.BuyConsumable(tier);
    }

    public void DestroyWaitingPopup() {
        // The null check lets this run when no popup was opened or it has already been removed.
        if(instWaitingPopup != null) {
            Destroy(instWaitingPopup);
        }
    }
    
    public void addEnergy(int value) {
        // Energy goes through EnergyManager rather than straight into DataHolder; the labels
        // refresh right after.
        energyManager.addEnergy(value);
        updateTexts();
    }

    public void clickBuySlower() {
        // Paid in money: with 500 money and a price of 300 the balance becomes 200 and one slower
        // is added; below the price nothing changes.
        int currentMoney = dataHolder.money;
        int marketPrice = GameData.getMarketPrice(0);
        if (currentMoney >= marketPrice) {
            currentMoney -= marketPrice;
            int slowers = dataHolder.slowers + 1;
            dataHolder.slowers = slowers;
            dataHolder.money = currentMoney;
            updateTexts();
            soundPlayer.playSound(GameData.SoundType.MONEY_BUY);
        }
    }

    public void clickBuyLifter() {
        // Same flow as the slower, using market price index 1 and the lifters count.
        int currentMoney = dataHolder.money;
        int marketPrice = GameData.getMarketPrice(1);
        if (currentMoney >= marketPrice) {
            currentMoney -= marketPrice;
            int lifters = dataHolder.lifters + 1;
            dataHolder.lifters = lifters;
            dataHolder.money = currentMoney;
            updateTexts();
            soundPlayer.playSound(GameData.SoundType.MONEY_BUY);
        }
    }

    public void clickSellEnergy() {
        int currentMoney = dataHolder.money;
        int currentEnergy = dataHolder.energy;
        // Fixed exchange of one energy for 250 money: energy 3 and money 100 become 2 and 350;
        // with no energy nothing happens.
        if (currentEnergy > 0) {
            energyManager.spendEnergy(1);
            currentMoney += 250;
            dataHolder.money = currentMoney;
            soundPlayer.playSound(GameData.SoundType.MONEY_BUY);
            updateTexts();
        }
    }

    public void clickBuyAutoAbduct() {
        int currentEnergy = dataHolder.energy;
        // Paid in energy, not money, at market price index 2.
        int marketPrice = GameData.getMarketPrice(2);
        if (currentEnergy >= marketPrice) {
            // Energy is spent through EnergyManager, and dataHolder.energy is later set to the
            // value read before this call minus the price.
            energyManager.spendEnergy(marketPrice);
            currentEnergy -= marketPrice;
            int autoAbducts = dataHolder.autoAbducts + 1;
            dataHolder.autoAbducts = autoAbducts;
            Debug.Log("autoa: " + dataHolder.autoAbducts);
            Debug.Log("autob: " + autoAbducts.ToString());
            dataHolder.energy = currentEnergy;
            soundPlayer.playSound(GameData.SoundType.MONEY_BUY);
            updateTexts();            
        }
    }

    public void clickNext() {
        // Cycles 1, 2, 3 and back to 1; from the initial 0 the first click gives 1.
        category++;
        if (category > 3) {
            category = 1;
        }
        showMarketCategory(category);
    }

    public void showMarketCategory(int category) {
        this.category = category;

        // Only pages 1 and 2 change the panels and the page label; on 3 both stay as they were and
        // updateTexts uses the page-1 explanation.
        if (category == 1) {
            activatePanel(group1, true);
            activatePanel(group2, false);
            pageNoStr = "I";
        }
        else if (category == 2) {
            activatePanel(group1, false);
            activatePanel(group2, true);
            pageNoStr = "II";
        }

        updateTexts();
    }
 
    private void activatePanel(CanvasGroup panel, bool value) {
        // The hidden page stays in the hierarchy for the Find lookups in updateTexts, but it
        // neither takes input nor blocks raycasts.
        panel.alpha = value ? 1 : 0;
        panel.interactable = value;
        panel.blocksRaycasts = value;
    }

    public void clickBackButton() {
        // Plays the Show trigger and lets an open Garage redraw its changes; the panel object
        // itself is removed only by destroyPanel.
        GetComponent<Animator>().SetTrigger("Show");

        Garage garage = FindObjectOfType<Garage>();
        if (garage != null) {
            garage.showChanges();
        }
    }

    public void destroyPanel() {
        Destroy(gameObject);
    }

    public void updateTexts() {
        // parser, monitor and dataHolder are looked up again on each call, so this works even
        // before Start has run.
        parser = FindObjectOfType<ParseXML>();
        monitor = transform.Find("Monitor");
        // The title is the shop text, a dash and the Roman page number.
        monitor.Find("Title").GetComponent<Text>().text = parser.getShopTexts()[0] + "-" + pageNoStr;

        dataHolder = FindObjectOfType<DataHolder>();
        int money = dataHolder.money;
        int energy = dataHolder.energy;

        int lifters = dataHolder.lifters;
        int slowers = dataHolder.slowers;
        int autoAbducts = dataHolder.autoAbducts;

        group1.transform.Find("BuyLifter").Find("Owned").GetComponent<Text>().text = lifters.ToString();
        group1.transform.Find("BuySlower").Find("Owned").GetComponent<Text>().text = slowers.ToString();
        group1.transform.Find("BuyAutoAbduct").Find("Owned").GetComponent<Text>().text = autoAbducts.ToString();

        explanation = monitor.Find("Explanation").GetComponent<Text>();

        if (category == 1 || category == 3) {
            explanation.text = parser.getShopTexts()[6];      
        }
        else {
            explanation.text = parser.getShopTexts()[20];
        }

        moneyText = monitor.Find("Scoreboard").transform.Find("MoneyPart").Find("Value").GetComponent<Text>();
        moneyText.text = money.ToString();
        energyText = monitor.Find("Scoreboard").transform.Find("EnergyPart").Find("Value").GetComponent<Text>();
        energyText.text = energy.ToString();

        int currentLevel = dataHolder.currentLevel;
        // Unlock thresholds by level: at level 7 only the slower unlocks, at 9 the lifter joins
        // it, and the auto-abduct unlocks from level 10.
        slowerUnlocked = currentLevel > 6;
        lifterUnlocked = currentLevel > 8;
        autoAbductUnlocked = currentLevel > 9;

        Button lifter = group1.transform.Find("BuyLifter").GetComponent<Button>();
        // A locked item shows the lock icon and hides its icon, price and owned count; the
        // unlocked branch only sets input and price color and leaves those elements as they are.
        if (lifterUnlocked) {
            if (money >= GameData.getMarketPrice(1)) {
                lifter.interactable = true;
                lifter.transform.Find("Price").GetComponent<Text>().color = enoughMoneyColor;
            }
            else {
                lifter.interactable = false;
                lifter.transform.Find("Price").GetComponent<Text>().color = notEnoughMoneyColor;
            }
        }
        else {
            
            lifter.interactable = false;
            lifter.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
            lifter.transform.Find("Icon").gameObject.SetActive(false);
            lifter.transform.Find("Price").gameObject.SetActive(false);
            lifter.transform.Find("Owned").gameObject.SetActive(false);
        }

        Button slower = group1.transform.Find("BuySlower").GetComponent<Button>();
        if (slowerUnlocked) {
            if (money >= GameData.getMarketPrice(0)) {
                slower.interactable = true;
                slower.transform.Find("Price").GetComponent<Text>().color = enoughMoneyColor;
            }
            else {
                slower.interactable = false;
                slower.transform.Find("Price").GetComponent<Text>().color = notEnoughMoneyColor;
            }
        }
        else {
            slower.interactable = false;
            slower.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
            slower.transform.Find("Icon").gameObject.SetActive(false);
            slower.transform.Find("Price").gameObject.SetActive(false);
            slower.transform.Find("Owned").gameObject.SetActive(false);
        }

        Button autoAbduct = group1.transform.Find("BuyAutoAbduct").GetComponent<Button>();
        if (autoAbductUnlocked) {
            // Affordability is checked against energy because this item is bought with energy.
            if (energy >= GameData.getMarketPrice(2)) {
                autoAbduct.interactable = true;
                autoAbduct.transform.Find("Price").GetComponent<Text>().color = enoughMoneyColor;
            }
            else {
                autoAbduct.interactable = false;
                autoAbduct.transform.Find("Price").GetComponent<Text>().color = notEnoughMoneyColor;
            }
        }
        else {
            autoAbduct.interactable = false;
            autoAbduct.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
            autoAbduct.transform.Find("Icon").gameObject.SetActive(false);
            autoAbduct.transform.Find("Price").gameObject.SetActive(false);
            autoAbduct.transform.Find("Owned").gameObject.SetActive(false);
        }

        // Each social action stored as 1 in PlayerPrefs turns its button into a disabled tick.
        bool facebookShared = PlayerPrefs.GetInt("facebookShared") == 1 ? true : false;
        bool facebookLiked = PlayerPrefs.GetInt("facebookLiked") == 1 ? true : false;
        bool twitterFollowed = PlayerPrefs.GetInt("twitterFollowed") == 1 ? true : false;
        bool twitterShared = PlayerPrefs.GetInt("twitterShared") == 1 ? true : false;

        if (facebookLiked)
        {
            Button facebookLikeButton = monitor.Find("Group_3").Find("FacebookLike").GetComponent<Button>();
            facebookLikeButton.interactable = false;
            facebookLikeButton.transform.Find("Icon").GetComponent<Image>().sprite = tickSprite;
        }

        if (facebookShared)
        {
            Button facebookShareButton = monitor.Find("Group_3").Find("FacebookShare").GetComponent<Button>();
            facebookShareButton.interactable = false;
            facebookShareButton.transform.Find("Icon").GetComponent<Image>().sprite = tickSprite;
        }

        if (twitterFollowed)
        {
            Button twitterFollowButton = monitor.Find("Group_3").Find("TwitterFollow").GetComponent<Button>();
            twitterFollowButton.interactable = false;
            twitterFollowButton.transform.Find("Icon").GetComponent<Image>().sprite = tickSprite;
        }

        if (twitterShared)
        {
            Button twitterShareButton = monitor.Find("Group_3").Find("TwitterShare").GetComponent<Button>();
            twitterShareButton.interactable = false;
            twitterShareButton.transform.Find("Icon").GetComponent<Image>().sprite = tickSprite;
        }
    }
}
