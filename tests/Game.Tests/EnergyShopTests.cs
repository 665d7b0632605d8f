/*
 * Exercises the energy economy through the game's own components: energy spent to enter a level
 * and restored by a real-clock timer up to a cap, the shop's sell and buy buttons, the store's
 * energy packs, and the rewarded videos of the shop, win and lose popups. Each test reboots into
 * the main menu with chosen prefs, opens the prelevel or a level, calls the click handlers
 * directly and reads results back from PlayerPrefs and the UI texts.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class EnergyShopTests
{
    /// <summary>
    /// Stores a DateTime binary stamp secondsAgo in the past on the real clock, so the next boot
    /// reckons that much time as passed for energy; the stepped engine clock plays no part in it.
    /// </summary>
    private static void SetTimer(double secondsAgo)
    {
        PlayerPrefs.SetString("unbiasedTimer", DateTime.Now.AddSeconds(-secondsAgo).ToBinary().ToString());
    }

    private static DataHolder Data
    {
        get { return UnityEngine.Object.FindObjectOfType<DataHolder>(); }
    }

    /// <summary>
    /// Points PassMenuValues at the world and level and reinitializes the prelevel panel already in
    /// the menu; the two frames run its updates before the caller reads the panel.
    /// </summary>
    private static Prelevel OpenPrelevel(int world, int level)
    {
        PassMenuValues values = UnityEngine.Object.FindObjectOfType<PassMenuValues>();
        values.passWorldNo(world);
        values.setLevelNo(level);
        Prelevel prelevel = UnityEngine.Object.FindObjectOfType<Prelevel>();
        prelevel.initialize();
        Play.Frames(2);
        return prelevel;
    }

    /// <summary>
    /// The prefs go in through ToMainMenu's callback so that the boot starts from them; the energy
    /// panel is then opened on the given tab from prelevel 1-1 and the shop is looked up after two
    /// frames.
    /// </summary>
    private static ShopEnergy OpenShop(int tab, int money, int energy, int currentLevel)
    {
        Play.ToMainMenu(() =>
        {
            PlayerPrefs.SetInt("energy", energy);
            PlayerPrefs.SetInt("money", money);
            PlayerPrefs.SetInt("currentLevel", currentLevel);
            PlayerPrefs.SetInt("showIntro", 1);
        });
        OpenPrelevel(1, 1).bringEnergyPanel(tab);
        Play.Frames(2);
        return UnityEngine.Object.FindObjectOfType<ShopEnergy>();
    }

    [Fact]
    public void PlaySpendsOneEnergyAndThePrelevelShowsTheTimeToTheNext()
    {
        Play.ToMainMenu(() => PlayerPrefs.SetInt("showIntro", 1));
        // Entering level 3 of world 1 spends one of the ten starting units, 10 to 9, and its scene
        // is current after one frame.
        OpenPrelevel(1, 3).loadLevel();
        Play.Frames(1);
        Assert.Equal("world1_Level3", Play.Scene);
        Assert.Equal(9, PlayerPrefs.GetInt("energy"));

        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Play.Frames(2);
        // Back in the menu the prelevel shows the count and the time to the next unit; the pattern
        // takes 10:00 or 9:50 to 9:59 because the timer runs on the real clock, which may have
        // moved a few seconds.
        OpenPrelevel(1, 3);
        Text energy = GameObject.Find("Prelevel/PanelDown/EnergyPanel/EnergyCount").GetComponent<Text>();
        Assert.True(System.Text.RegularExpressions.Regex.IsMatch(energy.text, @"^Energy: 9 \((10:00|9:5\d)\)$"), energy.text);
        Play.NoExceptions();
    }

    [Fact]
    public void EnergyComesBackOnePerIntervalEvenWhileClosedAndNeverPastTheCap()
    {
        // Energy 5 with the timer 2.5 intervals of 600 s back: two units return, 5 to 7, and the
        // half interval left reads 5:00.
        Play.ToMainMenu(() =>
        {
            PlayerPrefs.SetInt("energy", 5);
            SetTimer(2.5 * 600);
        });
        EnergyManager manager = UnityEngine.Object.FindObjectOfType<EnergyManager>();
        Assert.Equal("7", manager.getEnergyCount());
        Assert.Equal("5:00", manager.getEnergyTime());

        // Energy 8 with five intervals gone would reach 13 but stops at the cap of 10, already
        // when the boot ends and still after frames run.
        Play.ToMainMenu(() =>
        {
            PlayerPrefs.SetInt("energy", 8);
            SetTimer(5 * 600);
        });
        Assert.Equal(10, PlayerPrefs.GetInt("energy"));
        Play.Frames(2);
        Assert.Equal(10, PlayerPrefs.GetInt("energy"));

        UnityEngine.Object.FindObjectOfType<EnergyManager>().spendEnergy(1);
        Assert.Equal("9", UnityEngine.Object.FindObjectOfType<EnergyManager>().getEnergyCount());
        Play.NoExceptions();
    }

    [Fact]
    public void ShopPageOneSellsEnergyAndBuysPowerUpsWhenAffordable()
    {
        // Money 300, energy 6, current level 10: selling one unit pays 250, money 300 to 550,
        // energy 6 to 5.
        ShopEnergy shop = OpenShop(1, 300, 6, 10);
        shop.clickSellEnergy();
        Assert.Equal(550, PlayerPrefs.GetInt("money"));
        Assert.Equal(5, PlayerPrefs.GetInt("energy"));

        // The slower costs 500 here, money 550 to 50; the lifter's button is then not
        // interactable, and clicking it anyway buys nothing.
        shop.clickBuySlower();
        Assert.Equal(1, PlayerPrefs.GetInt("slowers"));
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.False(shop.group1.transform.Find("BuyLifter").GetComponent<Button>().interactable);
        shop.clickBuyLifter();
        Assert.Equal(0, PlayerPrefs.GetInt("lifters"));

        // The auto-abduct takes all five remaining energy units; with none left its button turns
        // off, and the slower's Owned label shows the one bought.
        shop.clickBuyAutoAbduct();
        Assert.Equal(1, PlayerPrefs.GetInt("autoAbducts"));
        Assert.Equal(0, PlayerPrefs.GetInt("energy"));
        Assert.False(shop.group1.transform.Find("BuyAutoAbduct").GetComponent<Button>().interactable);
        Assert.Equal("1", shop.group1.transform.Find("BuySlower/Owned").GetComponent<Text>().text);
        Play.NoExceptions();
    }

    [Fact]
    public void PowerUpsStayLockedUntilTheirLevel()
    {
        // With 5000 money and current level 7 only the slower is open, the lifter shows its lock
        // icon and the auto-abduct is closed too, so these locks come from the level, not the
        // money.
        ShopEnergy shop = OpenShop(1, 5000, 10, 7);
        Assert.True(shop.group1.transform.Find("BuySlower").GetComponent<Button>().interactable);
        Assert.False(shop.group1.transform.Find("BuyLifter").GetComponent<Button>().interactable);
        Assert.True(shop.group1.transform.Find("BuyLifter/LockIcon").GetComponent<Image>().enabled);
        Assert.False(shop.group1.transform.Find("BuyAutoAbduct").GetComponent<Button>().interactable);
        Play.NoExceptions();
    }

    [Fact]
    public void AnEnergyPackBoughtInTheShopIsAnsweredUnpaid()
    {
        // Tab 2 holds the packs; with no approval queued the purchase pays nothing, so energy
        // stays 3, ads stay on and no waiting popup is left open.
        ShopEnergy shop = OpenShop(2, 0, 3, 0);
        shop.clickBuyButton(1);
        Play.Frames(2);
        Assert.Equal(3, PlayerPrefs.GetInt("energy"));
        Assert.Equal(0, PlayerPrefs.GetInt("adsRemoved"));
        Assert.False(Play.Exists("WaitingPopup(Clone)"));
        Play.NoExceptions();
    }

    [Fact]
    public void AnApprovedPackAddsItsEnergyAndRemovesAds()
    {
        ShopEnergy shop = OpenShop(2, 0, 3, 0);
        // An approved pack 2 pays out at once, with no frame stepped: 1000 energy, 3 to 1003, and
        // adsRemoved set to 1.
        UnityPurchasing.ApproveNextPurchaseForTest();
        shop.clickBuyButton(2);
        Assert.Equal(1003, PlayerPrefs.GetInt("energy"));
        Assert.Equal(1, PlayerPrefs.GetInt("adsRemoved"));
        Play.NoExceptions();
    }

    [Fact]
    public void TheShopVideoGivesTenEnergy()
    {
        ShopEnergy shop = OpenShop(2, 0, 3, 0);
        // The video's reward lands after one frame, 3 to 13, and the shop's scoreboard shows the
        // new count.
        shop.clickWatchAds();
        Play.Frames(1);
        Assert.Equal(13, PlayerPrefs.GetInt("energy"));
        Assert.Equal("13", shop.transform.Find("Monitor/Scoreboard/EnergyPart/Value").GetComponent<Text>().text);
        Play.NoExceptions();
    }

    private static void WinLevel5()
    {
        // Wins level 5 of world 1 from current level 4: the layout's two cars are mapped to the
        // level's live ones, one runs into the other, and the win pays 300 money within two
        // seconds.
        CarMovement[] cars = null;
        Layout.Enter(1, 5, () => cars = Layout.TwoCars(), () => PlayerPrefs.SetInt("currentLevel", 4));
        cars = Layout.Live(cars);
        Layout.Begin();
        Layout.RunInto(cars[0], cars[1]);
        Play.Seconds(2f);
        Assert.Equal(300, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void TheDoubleGoldVideoPaysTheLevelMoneyAgainThenGoesToTheMenuOrRestarts()
    {
        WinLevel5();
        UnityEngine.Object.FindObjectOfType<PauseMenu>().nextLevel();
        Play.Frames(1);
        UnityEngine.Object.FindObjectOfType<Popup>().showVideoFor2XGold();
        Play.Frames(3);
        Assert.Equal(600, PlayerPrefs.GetInt("money"));
        Assert.Equal("MainMenu", Play.Scene);

        // The second win starts from a fresh boot, so money is again 300 before the video; after
        // restartGame the same video ends back in world1_Level5.
        WinLevel5();
        UnityEngine.Object.FindObjectOfType<PauseMenu>().restartGame();
        Play.Frames(1);
        UnityEngine.Object.FindObjectOfType<Popup>().showVideoFor2XGold();
        Play.Frames(3);
        Assert.Equal(600, PlayerPrefs.GetInt("money"));
        Assert.Equal("world1_Level5", Play.Scene);
        Play.NoExceptions();
    }

    [Fact]
    public void TheMoreEnergyVideoOfTheLosePanelGivesTwelve()
    {
        // Energy 5 set before boot is not spent by Layout's direct scene load, so the lose panel
        // shows 5, with the timer at or just under 10:00 on the real clock.
        Layout.Enter(1, 5, () => Layout.TwoCars(), () => PlayerPrefs.SetInt("energy", 5));
        Layout.Begin();
        UnityEngine.Object.FindObjectOfType<Victory>().loseGame();
        Play.Until(() => UnityEngine.Object.FindObjectOfType<Popup>() != null, 10f);
        Assert.Equal("Energy: 5", GameObject.Find("LosePanel/EnergyPanel/EnergyCount").GetComponent<Text>().text);
        Assert.Matches(@"^\((10:00|9:5\d)\)$", GameObject.Find("LosePanel/EnergyPanel/EnergyTime").GetComponent<Text>().text);
        // The lose panel's video adds twelve units, 5 to 17.
        UnityEngine.Object.FindObjectOfType<Popup>().showVideoForExtraEnergy();
        Play.Frames(2);
        Assert.Equal(17, PlayerPrefs.GetInt("energy"));
        Play.NoExceptions();
    }
}
