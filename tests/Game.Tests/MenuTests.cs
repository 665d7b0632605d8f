// The menus, driven through the player's scenes as their buttons and animation events would drive them.
using System;
using System.IO;
using System.Linq;
using PaperPlaneTools;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Looked up on every access, so after a scene load it yields the newly loaded scene's
    /// MainMenu.
    /// </summary>
    private static MainMenu Menu
    {
        get { return Object.FindObjectOfType<MainMenu>(); }
    }

    private static ParseXML Xml
    {
        get { return Object.FindObjectOfType<ParseXML>(); }
    }

    private static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    private static CanvasGroup Group(string path)
    {
        return GameObject.Find(path).GetComponent<CanvasGroup>();
    }

    /// <summary>What a panel's Appear/Disappear clip does to its canvas group.</summary>
    private static void Show(string panel, bool shown)
    {
        Group(panel).alpha = shown ? 1f : 0f;
        Group(panel).interactable = shown;
    }

    /// <summary>Boots past the intro to a powered-up main menu (the menu's start animation calls powerUp).</summary>
    private static MainMenu ToPoweredMenu(Action prefs = null)
    {
        // Setting showIntro to 1 skips the intro story, as the story test shows paging it sets the
        // same value; currentLevel 3 is a default that the caller's prefs, run after it, may
        // override.
        Play.ToMainMenu(() =>
        {
            PlayerPrefs.SetInt("showIntro", 1);
            PlayerPrefs.SetInt("currentLevel", 3);
            if (prefs != null)
            {
                prefs();
            }
        });
        // Calls powerUp by hand, since no start animation drives it here, and then gives the menu
        // 20 frames to settle.
        Menu.powerUp();
        Play.Frames(20);
        return Menu;
    }

    private static Levels OpenLevelList()
    {
        // The zoom is started by clickWorld, carried out by behaveAccordingToZoomType, and
        // finished by showing the panel as its Appear clip would.
        Menu.clickWorld();
        Menu.behaveAccordingToZoomType();
        Show("Levels", true);
        Play.Frames(2);
        return Object.FindObjectOfType<Levels>();
    }

    private static Prelevel OpenPrelevel(int level)
    {
        // Opening a level runs the same zoom step and swaps the panels, hiding Levels and showing
        // Prelevel.
        Object.FindObjectOfType<Levels>().openLevel(level);
        Show("Levels", false);
        Menu.behaveAccordingToZoomType();
        Show("Prelevel", true);
        Play.Frames(2);
        return Object.FindObjectOfType<Prelevel>();
    }

    /// <summary>A mouse drag across the screen, dx pixels a frame.</summary>
    private static void Drag(float dx, int frames)
    {
        // Starts at (960, 500); after release, 90 frames let the menu's snapping finish before the
        // caller asserts.
        Vector3 at = new Vector3(960f, 500f, 0f);
        Input.PressMouse(0, at);
        Play.Frames(1);
        for (int i = 0; i < frames; i++)
        {
            at.x += dx;
            Input.mousePosition = at;
            Play.Frames(1);
        }
        Input.ReleaseMouse(0, at);
        Play.Frames(90);
    }

    /// <summary>Checks the open popup's text, closes it as its button does and closes the shop that it opens.</summary>
    private static ShopEnergy CloseToShop(int text)
    {
        // The text argument indexes getStandardPopupTexts; the returned shop lets callers check
        // which of its groups the popup opened.
        Play.Frames(2);
        Popup popup = Object.FindObjectOfType<Popup>();
        Assert.Equal(Xml.getStandardPopupTexts()[text], popup.transform.Find("Text").GetComponent<Text>().text);
        popup.destroyPopup();
        Play.Frames(2);
        ShopEnergy shop = Object.FindObjectOfType<ShopEnergy>();
        shop.destroyPanel();
        return shop;
    }

    /// <summary>Waits for an object to show and start.</summary>
    private static T Shown<T>() where T : Object
    {
        // Waits up to 1 s for the object to appear, then one more frame so its Start has run.
        Play.Until(() => Object.FindObjectOfType<T>() != null, 1f);
        Play.Frames(1);
        return Object.FindObjectOfType<T>();
    }

    private static void Escape()
    {
        // Two frames give the key press time to be handled.
        Input.PressKey(KeyCode.Escape);
        Play.Frames(2);
    }

    [Fact]
    public void MainMenuCyclesHintsOfTheLanguageAndShowsTheWorldTitle()
    {
        Play.ToMainMenu(() =>
        {
            PlayerPrefs.SetInt("showIntro", 1);
            // languageIndex 3 selects a language other than the default, so the hints must come
            // from that language's list.
            PlayerPrefs.SetInt("languageIndex", 3);
        });
        Assert.Equal(Xml.getWorldNames()[0], Text("WorldTitle"));
        Menu.powerUp();
        string first = Text("Hints");
        Assert.Contains(first, Xml.getHints());
        // The wait grows with the hint's length: a 40-character hint waits 5.2 + 40 × 0.125 = 10.2
        // s before the next hint is expected.
        Play.Seconds(5.2f + first.Length * 0.125f);
        Assert.NotEqual(first, Text("Hints"));
        Assert.Contains(Text("Hints"), Xml.getHints());
        Assert.Contains("Reset", GameObject.Find("Hints").GetComponent<Animator>().Triggers);
        Play.NoExceptions();
    }

    [Fact]
    public void ChooseWorldByDragSnapsToTheNearestAndFastSwipeResetsTheLevel()
    {
        // A slow drag of 40 frames at -30 px covers 1200 px and is expected to snap to world 2
        // while keeping lastPlayedLevel at 7.
        ToPoweredMenu(() => PlayerPrefs.SetInt("lastPlayedLevel", 7));
        Drag(-30f, 40);
        Assert.Equal(Xml.getWorldNames()[1], Text("WorldTitle"));
        Assert.Equal(2, Object.FindObjectOfType<PassMenuValues>().getWorldNo());
        // World 2 is expected to show as locked under the default currentLevel of 3.
        Assert.True(GameObject.Find("MainMenu/LockWorld").GetComponent<Animator>().GetBool("Lock"));
        Assert.Equal(7, PlayerPrefs.GetInt("lastPlayedLevel"));

        // A single -100 px frame is a fast swipe: it moves on to world 3 and resets
        // lastPlayedLevel to 1.
        Drag(-100f, 1);
        Assert.Equal(Xml.getWorldNames()[2], Text("WorldTitle"));
        Assert.Equal(3, Object.FindObjectOfType<PassMenuValues>().getWorldNo());
        Assert.Equal(1, PlayerPrefs.GetInt("lastPlayedLevel"));
        Play.NoExceptions();
    }

    /// <summary>
    /// Checks each message of the storyline against the panel text before paging on; the panel is
    /// expected to close after the last page.
    /// </summary>
    private static void PageStory(int storyline)
    {
        StoryPanel panel = Object.FindObjectOfType<StoryPanel>();
        foreach (string message in Xml.getStoryMessages(storyline))
        {
            Assert.Equal(message, panel.transform.Find("Text").GetComponent<Text>().text);
            panel.clickNext();
        }
        Play.Frames(2);
    }

    [Fact]
    public void StoryPanelsPageTheIntroAndTheLastLoadsCreditsOnce()
    {
        Play.ToMainMenu();
        PageStory(0);
        Assert.Null(Object.FindObjectOfType<StoryPanel>());
        Assert.Equal(1, PlayerPrefs.GetInt("showIntro"));

        // Runs twice to show credits load only the first time: creditsShown is 1 after the first
        // pass, so the second pass stays on MainMenu.
        for (int i = 0; i < 2; i++)
        {
            // The first two worlds are won and the third not yet shown, which raises storyline 3
            // and reports FINISH_GAME at 100.
            PlayerPrefs.SetInt("showWorldVictory1", 1);
            PlayerPrefs.SetInt("showWorldVictory2", 1);
            PlayerPrefs.SetInt("showWorldVictory3", 0);
            SceneManager.LoadScene("MainMenu");
            Play.Frames(3);
            Assert.Equal(("ACHIEVEMENT_ID_FINISH_GAME", 100.0), Social.ReportedProgress.Last());
            PageStory(3);
            Assert.Equal(i == 0 ? "Credits" : "MainMenu", Play.Scene);
            Assert.Equal(1, PlayerPrefs.GetInt("creditsShown"));
        }
        Play.NoExceptions();
    }

    [Fact]
    public void LevelListShowsStarsMoneyTitlesAndOpensThePrelevel()
    {
        ToPoweredMenu(() =>
        {
            // Level 1 has three stars and level 2 has one, so their bars and money texts differ.
            int[] stars = new int[90];
            stars[0] = 3;
            stars[1] = 1;
            PlayerPrefsX.SetIntArray("stars", stars);
        });
        OpenLevelList();
        Assert.Contains("Appear", GameObject.Find("MainMenu/Levels").GetComponent<Animator>().Triggers);
        int m0 = GameData.WORLD_DIFFICULTY_MONEY[0, 0], m1 = GameData.WORLD_DIFFICULTY_MONEY[0, 1], m2 = GameData.WORLD_DIFFICULTY_MONEY[0, 2];
        string star = "LevelButtons/Level{0}/BarStars/StarBar/Fullies/Star_{1}";
        Transform list = GameObject.Find("MainMenu/Levels").transform;
        // A star counts as full when its Image is enabled; full(level, n) reads star n of that
        // level's bar.
        Func<int, int, bool> full = (level, n) => list.Find(string.Format(star, level, n)).GetComponent<Image>().enabled;
        Assert.True(full(1, 3));
        Assert.True(full(2, 1) && !full(2, 2));
        Assert.False(full(3, 1));
        // Money reads earned/possible from world 1's three per-star amounts: three stars earn all
        // of them, and one star earns only the first.
        Assert.Equal((m0 + m1 + m2) + "/" + (m0 + m1 + m2), Text("MainMenu/Levels/LevelButtons/Level1/Bar_Money/MoneyText"));
        Assert.Equal(m0 + "/" + (m0 + m1 + m2), Text("MainMenu/Levels/LevelButtons/Level2/Bar_Money/MoneyText"));
        Assert.Equal(Xml.getLevelName() + "-5", Text("MainMenu/Levels/LevelButtons/Level5/Title"));
        // Level 4 is expected to be playable but level 5 not, under currentLevel 3.
        Assert.True(Group("MainMenu/Levels/LevelButtons/Level4").interactable);
        Assert.False(Group("MainMenu/Levels/LevelButtons/Level5").interactable);
        Assert.Equal("Map 1-26", list.Find("LevelButtons/Level9/Map").GetComponent<Image>().sprite.name);

        OpenPrelevel(2);
        Assert.Equal(Xml.getLevelName() + "-2", Text("MainMenu/Prelevel/PanelTop/LevelName/Text"));
        Assert.Equal(2, PlayerPrefs.GetInt("lastPlayedLevel"));
        Play.NoExceptions();
    }

    [Fact]
    public void PrelevelShowsTheLevelChoosesCarsAndPlaysWithEnergy()
    {
        ToPoweredMenu(() =>
        {
            PlayerPrefs.SetInt("lastPlayedWorld", 2);
            PlayerPrefs.SetInt("currentLevel", 35);
            PlayerPrefs.SetInt("energy", 0);
            // Slow model entries: model 0 is 0, model 1 is -1 and model 2 is 4, so the right arrow
            // skips model 1 and lands on model 2, whose sprite is Car_Slow_3.
            PlayerPrefsX.SetIntArray("abductedCarsSlow", new[] { 0, -1, 4, -1, -1, -1 });
        });
        OpenLevelList();
        Prelevel prelevel = OpenPrelevel(1);
        // The objective line is the objective text followed by its value wrapped in a color tag.
        string objective = Xml.getLevelObjective(1, 0, 1) + "<color=#95E9FFFF>" + Xml.getLevelValue(1, 0, 1) + "</color>";
        Assert.Equal(objective, Text("MainMenu/Prelevel/PanelDown/ObjectivesPanel2/ObjectiveText"));
        Assert.Equal(Xml.getCarMenu()[0], Text("Car1/TypeText"));
        Assert.Equal(Xml.getCarMenu()[2], Text("Car4/TypeText"));
        // The fifth car slot is expected to be hidden for this level.
        Assert.Equal(0f, Group("Car5").alpha);
        prelevel.clickCarChangeArrowRight(0);
        Assert.Equal(2, PlayerPrefsX.GetIntArray("chosenSlowCars")[0]);
        Assert.Equal("Car_Slow_3", GameObject.Find("Car1/Image").GetComponent<Image>().sprite.name);

        // With energy at 0, loading raises popup text 0, and closing it opens the shop on group2.
        prelevel.loadLevel();
        Assert.Equal(1f, CloseToShop(0).group2.alpha);

        // The back button is expected to reopen the level list with its DelayedAppear trigger.
        prelevel.backButton();
        Assert.True(Object.FindObjectOfType<Levels>().isLevelsOpened());
        Assert.Contains("DelayedAppear", GameObject.Find("MainMenu/Levels").GetComponent<Animator>().Triggers);
        Object.FindObjectOfType<EnergyManager>().addEnergy(5);
        OpenPrelevel(1);
        // The chosen model must survive closing and reopening the prelevel.
        Assert.Equal("Car_Slow_3", GameObject.Find("Car1/Image").GetComponent<Image>().sprite.name);
        prelevel.loadLevel();
        Play.Frames(2);
        Assert.Equal("world2_Level1_Cinematic", Play.Scene);
        // After adding 5 energy, loading starts the world 2 cinematic and spends one, leaving 4.
        Assert.Equal(4, PlayerPrefs.GetInt("energy"));
        Play.NoExceptions();
    }

    [Fact]
    public void AnAverageModelChosenInThePrelevelDrivesInTheLevel()
    {
        // Average model 1 is -1, so the right arrow goes from model 0 to model 2, and the level
        // must spawn Car_AVERAGE_1 and Car_AVERAGE_3.
        ToPoweredMenu(() => PlayerPrefsX.SetIntArray("abductedCarsAverage", new[] { 0, -1, 2, -1, -1, -1 }));
        OpenLevelList();
        OpenPrelevel(2).clickCarChangeArrowRight(0);
        Assert.Equal(2, PlayerPrefsX.GetIntArray("chosenAverageCars")[0]);
        // Layout.Into prepares world1_Level2's two cars before loadLevel loads it.
        Layout.Into("world1_Level2", () => Layout.TwoCars());
        Object.FindObjectOfType<Prelevel>().loadLevel();
        Play.Frames(2);
        Assert.Equal(new[] { "Car_AVERAGE_1(Clone)", "Car_AVERAGE_3(Clone)" }, Object.FindObjectOfType<Objects>().getCars().Select(c => c.name).OrderBy(n => n));
        Play.NoExceptions();
    }

    [Fact]
    public void PrelevelPopupsGiftCarStatisticsRateBoxAndBossReward()
    {
        ToPoweredMenu(() =>
        {
            // newCarGift raises the gift popup on opening a prelevel and hides the back button
            // while it is up.
            PlayerPrefsX.SetBool("newCarGift", true);
            PlayerPrefsX.SetIntArray("abductedCarsAverage", new[] { 5, -1, 7, -1, -1, -1 });
        });
        OpenLevelList();
        OpenPrelevel(1);
        Play.Frames(2);
        Popup gift = Object.FindObjectOfType<Popup>();
        Assert.Equal(Xml.getStandardPopupTexts()[1], gift.transform.Find("Text").GetComponent<Text>().text);
        Assert.False(GameObject.Find("MainMenu/Prelevel").transform.Find("PanelTop/BackButton").gameObject.activeSelf);
        gift.destroyPopup();

        // spawnPopup picks which popup the next prelevel opening shows; STATISTICS fills its *
        // with 12.
        PlayerPrefs.SetInt("spawnPopup", (int)Popup.PopupType.STATISTICS);
        OpenPrelevel(1);
        Popup stats = Shown<Popup>();
        Assert.Equal(Xml.getStandardPopupTexts()[4].Replace("*", "12"), stats.transform.Find("Text").GetComponent<Text>().text);
        stats.destroyPopup();

        // RATE_US goes to RateBox, so the check is that its show count rises by exactly one with
        // the localised title.
        int shown = RateBox.Instance.ShowCount;
        PlayerPrefs.SetInt("spawnPopup", (int)Popup.PopupType.RATE_US);
        OpenPrelevel(1);
        Assert.Equal(shown + 1, RateBox.Instance.ShowCount);
        Assert.Equal(Xml.getStandardPopupTexts()[3], RateBox.Instance.DefaultTextSettings.Title);

        int money = PlayerPrefs.GetInt("money");
        // BOSS_MENU with bossMenuIndex 7 is expected to pay 1000 and show boss 7's title.
        PlayerPrefs.SetInt("spawnPopup", (int)Popup.PopupType.BOSS_MENU);
        PlayerPrefs.SetInt("bossMenuIndex", 7);
        OpenPrelevel(1);
        Shown<Popup>();
        Assert.Equal(money + 1000, PlayerPrefs.GetInt("money"));
        Assert.Equal(Xml.getBossPopupTitle(7), Text("Canvas/BossMenuPopup(Clone)/Monitor/Title"));
        Assert.Equal("1000", Text("Canvas/BossMenuPopup(Clone)/Monitor/Money"));
        Play.NoExceptions();
    }

    [Fact]
    public void OptionsWalkTwelveLanguagesSetGraphicsSoundAndOpenCredits()
    {
        // LANG is set to German only for the boot and restored in finally, so later tests see the
        // original value even if the boot throws.
        string lang = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
        try
        {
            Play.ToMainMenu();
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", lang);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("languageIndex"));
        string german = Text("WorldTitle");
        OptionsMenu options = Object.FindObjectOfType<OptionsMenu>();
        Assert.Equal("Deutsch", Text("MainMenu/Options/LanguagePanel/Value"));

        // Twelve presses of the language arrow must give twelve distinct texts and wrap back to
        // German at index 1.
        string[] titles = new string[12];
        for (int i = 0; i < 12; i++)
        {
            options.clickLanguageArrow(false);
            titles[i] = Text("MainMenu/Options/SoundPanel/Text") + Text("WorldTitle") + Text("MainMenu/Levels/LevelButtons/Level1/Title");
        }
        Assert.Equal(12, titles.Distinct().Count());
        Assert.Equal(german, Text("WorldTitle"));
        Assert.Equal(1, PlayerPrefs.GetInt("languageIndex"));

        // The graphics arrow is expected to apply the quality level and save it as graphicsIndex.
        options.clickGraphicsArrow(false);
        Assert.Equal(QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("graphicsIndex"));
        Assert.Equal(Xml.getGraphicNames()[QualitySettings.GetQualityLevel()], Text("MainMenu/Options/GraphicsPanel/Value"));
        // Music and SFX start on, so one toggle each is expected to save 0, mute the music player
        // and zero the sound source.
        options.changeMusic();
        options.changeSFX();
        Assert.Equal(0f, PlayerPrefs.GetFloat("music"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("sound"));
        Assert.True(GameObject.Find("MusicPlayer").GetComponent<AudioSource>().mute);
        Assert.Equal(0f, GameObject.Find("Audio/Sound").GetComponent<AudioSource>().volume);

        options.clickCreditsButton();
        Play.Frames(2);
        Assert.Equal("Credits", Play.Scene);
        Play.NoExceptions();
    }

    [Fact]
    public void SoundOffStaysOffAfterARestartInTheLevel()
    {
        // The beforeBoot delegate reaches the main menu and turns SFX off before the level loads,
        // so the level's Sound and Loop sources must start silent.
        Layout.Enter(1, 5, () => Layout.TwoCars(), delegate
        {
            Play.UntilMainMenu();
            Object.FindObjectOfType<OptionsMenu>().changeSFX();
        });
        Assert.Equal(0f, GameObject.Find("Audio/Sound").GetComponent<AudioSource>().volume);
        Assert.Equal(0f, GameObject.Find("Audio/Loop").GetComponent<AudioSource>().volume);
        Play.NoExceptions();
    }

    [Fact]
    public void CreditsSpeedToggleAndBackToMainMenu()
    {
        ToPoweredMenu();
        SceneManager.LoadScene("Credits");
        Play.Seconds(2f);
        Credits credits = Object.FindObjectOfType<Credits>();
        // Credits run at slowSpeed; setDoubleSpeed toggles between fastSpeed and slowSpeed.
        Assert.Equal(credits.slowSpeed, Time.timeScale);
        credits.setDoubleSpeed();
        Assert.Equal(credits.fastSpeed, Time.timeScale);
        credits.setDoubleSpeed();
        Assert.Equal(credits.slowSpeed, Time.timeScale);
        credits.loadMainMenu();
        // 1.5 s lets the return to MainMenu finish.
        Play.Seconds(1.5f);
        Assert.Equal("MainMenu", Play.Scene);
        Play.NoExceptions();
    }

    [Fact]
    public void GarageBuysAnUnlockedModelAndOpensTheShopWithoutMoney()
    {
        ToPoweredMenu(() => PlayerPrefs.SetInt("money", 1000));
        // clickUnlockCars only starts the GoGarage animation; activateGarageScene, called by hand,
        // is what loads the Garage scene.
        Menu.clickUnlockCars();
        Assert.Equal("GoGarage", Menu.GetComponent<Animator>().CurrentState);
        Menu.activateGarageScene();
        Play.Until(() => Play.Scene == "Garage", 1f);
        Play.Frames(2);
        Garage garage = Object.FindObjectOfType<Garage>();

        garage.clickArrow(false);
        // The first average model for sale costs 750, so 1000 leaves 250 and flips that model's
        // entry from -1 to 0.
        Assert.Equal("750", Text("BuyButtonAverage/BuyButton/Price"));
        garage.clickBuyButton(1);
        Assert.Equal(new[] { 0, 0, -1, -1, -1, -1 }, PlayerPrefsX.GetIntArray("abductedCarsAverage"));
        Assert.Equal(250, PlayerPrefs.GetInt("money"));
        Assert.Equal(Xml.getCarMenu()[3], Text("BuyButtonAverage/Text"));

        // The next model costs more than the 250 left, so buying raises popup text 10 and opens
        // the shop on group1.
        garage.clickArrow(false);
        garage.clickBuyButton(1);
        Assert.Equal(1f, CloseToShop(10).group1.alpha);

        // A 100 px drag in one frame moves the garage to the previous category, whose title is car
        // menu entry 2.
        Drag(100f, 1);
        Play.Seconds(2f);
        Assert.Equal("-[ " + Xml.getCarMenu()[2] + " ]-", Text("HUDGroup/CategoryTitle"));
        garage.clickBackButton();
        Assert.Contains("Close", garage.GetComponent<Animator>().Triggers);
        garage.activateMainMenuScene();
        Play.Until(() => Play.Scene == "MainMenu", 1f);
        Play.Frames(2);
        Assert.Equal("GarageToMainMenu", Menu.GetComponent<Animator>().CurrentState);
        Play.NoExceptions();
    }

    [Fact]
    public void DailyGiftGivesBetween12And36HoursAndRestartsWhenOlder()
    {
        // Timers are stored as DateTime.ToBinary strings; hoursAgo(20) makes one that is 20 hours
        // old.
        Func<double, string> hoursAgo = h => DateTime.Now.AddHours(-h).ToBinary().ToString();
        ToPoweredMenu(() =>
        {
            PlayerPrefs.SetInt("money", 100);
            PlayerPrefs.SetInt("dailyGiftIndex", 2);
            PlayerPrefs.SetString("unbiasedTimer2", hoursAgo(20));
        });
        // A 20-hour-old timer at index 2 pays DAILY_GIFT_MONEYS[2] and moves the index to 3, whose
        // amount is shown in the explanation.
        Assert.Equal(100 + GameData.DAILY_GIFT_MONEYS[2], PlayerPrefs.GetInt("money"));
        Assert.Equal(3, PlayerPrefs.GetInt("dailyGiftIndex"));
        Assert.Equal(GameData.DAILY_GIFT_MONEYS[2].ToString(), Text("MainMenu/DailyGift/DailyGiftPopup(Clone)/Monitor/Money"));
        string explanation = Xml.getStandardPopupTexts()[2].Replace("*", GameData.DAILY_GIFT_MONEYS[3].ToString());
        Assert.Equal(explanation, Text("MainMenu/DailyGift/DailyGiftPopup(Clone)/Monitor/Explanation"));

        // Each pass rewrites the timer between the broadcasts of pause and resume.
        foreach (double hours in new[] { 40.0, 5.0 })
        {
            EngineHost.Broadcast("OnApplicationPause", true);
            PlayerPrefs.SetString("unbiasedTimer2", hoursAgo(hours));
            EngineHost.Broadcast("OnApplicationPause", false);
            Play.Frames(2);
            double age = (DateTime.Now - DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("unbiasedTimer2")))).TotalHours;
            // At 40 hours the timer is expected to restart, so its age is under 0.1 h; at 5 hours
            // it is left alone, so its age stays within 0.1 h of 5. Neither pass pays or moves the
            // index.
            Assert.InRange(age, hours > 36 ? 0 : hours - 0.1, hours > 36 ? 0.1 : hours + 0.1);
            Assert.Equal(100 + GameData.DAILY_GIFT_MONEYS[2], PlayerPrefs.GetInt("money"));
            Assert.Equal(3, PlayerPrefs.GetInt("dailyGiftIndex"));
        }
        Play.NoExceptions();
    }

    [Fact]
    public void RemoteGiftShowsTheClaimBubbleWhoseEnergyIsGivenOnce()
    {
        // The remote settings come from a temp file named by GAME_REMOTE_SETTINGS, offering a
        // 3-energy gift and doubleGoldMinLevel 4.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "remoteEnergyGift=3\ndoubleGoldMinLevel=4\n");
        Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", file);
        try
        {
            ToPoweredMenu(delegate
            {
                // Runs inside the prefs delegate, so the checks and the claim happen while the
                // variable is still set.
                Play.UntilMainMenu();
                Assert.Equal(Xml.getStandardPopupTexts()[22].Replace("*", "3"), Text("MainMenu/ClaimButton/Text"));
                Assert.Equal(1f, Group("MainMenu/ClaimButton").alpha);
                Assert.Equal(4, PlayerPrefs.GetInt("doubleGoldMinLevel"));
                Menu.clickClaimButton();
                // The claim takes energy to 13 and hides the claim button.
                Assert.Equal(13, PlayerPrefs.GetInt("energy"));
                Assert.Equal(0f, Group("MainMenu/ClaimButton").alpha);
                Play.Frames(2);
                Assert.Equal(Xml.getStandardPopupTexts()[24].Replace("*", "3"), Text("MainMenu/ClaimEnergyPopup(Clone)/Monitor/Explanation"));
            });
        }
        finally
        {
            // Clearing the variable in finally keeps the settings file from reaching later tests.
            Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
        }
        // After the boot completes, the gift must not be offered or paid a second time.
        Assert.Equal(0f, Group("MainMenu/ClaimButton").alpha);
        Assert.Equal(13, PlayerPrefs.GetInt("energy"));
        Play.NoExceptions();
    }

    [Fact]
    public void AClaimOfCreditsThenAClaimOfEnergyPayEachOnce()
    {
        ToPoweredMenu(() => PlayerPrefs.SetInt("money", 100));
        // A credits claim of 50 and then an energy claim of 3 must each pay once: money 100
        // becomes 150 and energy ends at 13.
        Menu.showClaimWindow(50, 0);
        Menu.clickClaimButton();
        Play.Frames(2);
        Menu.showClaimWindow(0, 3);
        Menu.clickClaimButton();
        Assert.Equal(150, PlayerPrefs.GetInt("money"));
        Assert.Equal(13, PlayerPrefs.GetInt("energy"));
        Play.NoExceptions();
    }

    [Fact]
    public void EscapeSendsTheAppBackFromTheMenuAndGoesBackFromPanels()
    {
        ToPoweredMenu();
        // Records the count first, so only calls made after this point are searched for
        // moveTaskToBack.
        int calls = AndroidJavaObject.Calls.Count;
        Escape();
        Assert.Contains("moveTaskToBack", string.Join(" ", AndroidJavaObject.Calls.Skip(calls)));

        OpenLevelList();
        OpenPrelevel(2);
        // Escape from the prelevel returns to the level list; the panels are then swapped by hand,
        // as the clips would.
        Escape();
        Assert.Contains("DelayedAppear", GameObject.Find("MainMenu/Levels").GetComponent<Animator>().Triggers);
        Show("Prelevel", false);
        Show("Levels", true);
        // Escape from the level list closes it and zooms the HUD out.
        Escape();
        Assert.False(Object.FindObjectOfType<Levels>().isLevelsOpened());
        Assert.Equal("HUDZoomOut", Menu.GetComponent<Animator>().CurrentState);
        Show("Levels", false);

        Menu.clickOptions();
        Menu.behaveAccordingToZoomType();
        Show("MainMenu/Options", true);
        // Escape from the options triggers Disappear after Appear, with the zoom step run again.
        Escape();
        Menu.behaveAccordingToZoomType();
        Assert.Equal(new[] { "Appear", "Disappear" }, GameObject.Find("MainMenu/Options").GetComponent<Animator>().Triggers);
        Play.NoExceptions();
    }
}
