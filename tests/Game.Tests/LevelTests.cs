/*
 * Drives single levels end to end through the test host. Each test builds a scene with
 * Layout.Enter or Layout.Load, starts play with Layout.Begin, and advances time with Play.Frames,
 * Play.Seconds or Play.Until. It then reads the outcome from Time.timeScale, PlayerPrefs, UI texts
 * and the recorded analytics, ad and social calls. The first delegate passed to Layout.Enter
 * builds the level's cars, and an optional second one, named beforeBoot in Won, seeds PlayerPrefs.
 * Won and Prefs wrap those two common shapes, and most tests end with Play.NoExceptions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Returns whatever FindObjectOfType yields, so callers that expect absence assert Null on it
    /// and others use the result directly.
    /// </summary>
    private static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Resolves a UI Text by its hierarchy path; the path must exist in the current scene or
    /// GetComponent is called on nothing.
    /// </summary>
    private static string TextOf(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void EscapePausesWithStarTextsAndAdsAndResumes()
    {
        // World 1, level 5, matching the world1_Level5 scene name asserted elsewhere.
        Layout.Enter(1, 5, () => Layout.TwoCars());
        Layout.Begin();
        Assert.Equal(1f, Time.timeScale);

        // One Escape plus one frame must both freeze time and raise the pause panel, the star
        // texts and the banner ad.
        Input.PressKey(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameObject.Find("PausePanel").activeSelf);
        ParseXML xml = Find<ParseXML>();
        // Star texts are the localised star name followed by the level's target, so "6" and "60s"
        // come from level 5's tap and time limits.
        Assert.Equal(xml.getStarName(Victory.VictoryConditions.MAX_TAP) + "6", TextOf("Canvas/PausePanel/StarPanel/Star2/Text"));
        Assert.Equal(xml.getStarName(Victory.VictoryConditions.BEFORE_TIME) + "60s", TextOf("Canvas/PausePanel/StarPanel/Star3/Text"));
        Assert.True(GoogleMobileAds.Api.BannerView.Last.IsShown);

        // The second Escape is expected to toggle back, restoring time scale 1 and hiding the
        // banner.
        Input.PressKey(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GoogleMobileAds.Api.BannerView.Last.IsShown);
        Play.NoExceptions();
    }

    [Fact]
    public void CompletedConvoyWinsStarsMoneyAndOpensTheNextPrelevel()
    {
        // Declared before the lambda so the setup delegate can assign the cars it creates into
        // this captured variable.
        CarMovement[] cars = null;
        // Setting currentLevel to 4 makes level 5 the newest reachable level, so this win is
        // expected to advance currentLevel to 5.
        Layout.Enter(1, 5, () => cars = Layout.TwoCars(), () => PlayerPrefs.SetInt("currentLevel", 4));
        // The rest of the test drives the references that Layout.Live returns, not the ones built
        // in the setup delegate.
        cars = Layout.Live(cars);
        Layout.Begin();
        // Records the analytics count first, so that Skip(events).Single() later demands exactly
        // one event from the win.
        int events = UnityEngine.Analytics.Analytics.SentEvents.Count;
        Layout.RunInto(cars[0], cars[1]);
        Play.Seconds(2f);

        Assert.Equal("2/2", TextOf("ConvoyText"));
        // Stars are stored zero-based, so index 4 holds level 5.
        Assert.Equal(3, PlayerPrefsX.GetIntArray("stars")[4]);
        Assert.Equal(300, PlayerPrefs.GetInt("money"));
        Assert.Equal(5, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal("world1_Level5", UnityEngine.Analytics.Analytics.SentEvents.Skip(events).Single().Name);
        Assert.Contains(("ACHIEVEMENT_ID_THREE_STARS_10", 10.0), Social.ReportedProgress);

        UfoCollect ufo = Find<UfoCollect>();
        // Waits up to 30 s for the UFO animator's Finish trigger, then sends finishFlying as the
        // clip's animation event would.
        Play.Until(() => ufo.GetComponent<Animator>().Triggers.Contains("Finish"), 30f);
        ufo.SendMessage("finishFlying");
        // Both convoy cars are counted as abducted.
        Assert.Equal(2, PlayerPrefs.GetInt("numberOfAbductions"));
        Animator convoyStar = GameObject.Find("Canvas/EndPanel/CoverInner/StarPanelEnd/Star_Convoy_End").GetComponent<Animator>();
        Animator convoyStarInner = convoyStar.transform.Find("Star").GetComponent<Animator>();
        // After the convoy star's outer animator turns itself off, Continue on the inner star must
        // not fire within 1.5 s but must have fired by 2.5 s.
        Play.Until(() => !convoyStar.enabled, 15f);
        Play.Seconds(1.5f);
        Assert.DoesNotContain("Continue", convoyStarInner.Triggers);
        Play.Seconds(1f);
        Assert.Contains("Continue", convoyStarInner.Triggers);
        Assert.Contains("ZoomIn", GameObject.Find("EndPanel").GetComponent<Animator>().Triggers);
        // starDelay is sent by hand to every StarAnimationContinue, standing in for their
        // animation events.
        foreach (StarAnimationContinue star in Object.FindObjectsOfType<StarAnimationContinue>())
        {
            star.SendMessage("starDelay");
        }
        Play.Seconds(6f);
        // The money bar is expected to have counted up to the 300 earned within 6 s.
        Assert.Equal("300", TextOf("MoneyBar/Value"));

        // Going to the next level first raises a DOUBLE_GOLD popup; only after it is closed does
        // MainMenu load, with the prelevel showing level 6.
        Find<PauseMenu>().nextLevel();
        Play.Frames(1);
        Popup doubleGold = Find<Popup>();
        Assert.Equal(Popup.PopupType.DOUBLE_GOLD, doubleGold.popupType);
        doubleGold.destroyPopup();
        Play.Frames(3);
        Assert.Equal("MainMenu", Play.Scene);
        Assert.EndsWith("-6", TextOf("Prelevel/PanelTop/LevelName/Text"));
        Play.NoExceptions();
    }

    /// <summary>
    /// Shared setup for a won level: two cars in world 1, beforeBoot seeding PlayerPrefs, then a
    /// convoy collision and 2 s for the win to register.
    /// </summary>
    private static CarMovement[] Won(int level, System.Action beforeBoot)
    {
        CarMovement[] cars = null;
        Layout.Enter(1, level, () => cars = Layout.TwoCars(), beforeBoot);
        cars = Layout.Live(cars);
        Layout.Begin();
        Layout.RunInto(cars[0], cars[1]);
        Play.Seconds(2f);
        return cars;
    }

    /// <summary>
    /// Builds a beforeBoot delegate that writes a single int pref.
    /// </summary>
    private static System.Action Prefs(string key, int value)
    {
        return () => PlayerPrefs.SetInt(key, value);
    }

    [Fact]
    public void RestartSpendsEnergyAndReloadsThenAsksForEnergy()
    {
        // With one energy, the first restart spends it and reloads; the second finds 0 and must
        // ask for energy instead.
        Layout.Enter(1, 5, () => Layout.TwoCars(), Prefs("energy", 1));
        PauseMenu pause = Find<PauseMenu>();
        pause.pauseGame();
        pause.restartGame();
        Play.Frames(2);
        Assert.Equal(0, PlayerPrefs.GetInt("energy"));
        Assert.Equal("world1_Level5", Play.Scene);
        // A reload creates a new PauseMenu, so the old reference must differ from the newly found
        // one.
        Assert.NotSame(pause, Find<PauseMenu>());

        Find<PauseMenu>().restartGame();
        Play.Frames(2);
        Assert.Equal(Popup.PopupType.NOT_ENOUGH_ENERGY, Find<Popup>().popupType);
        Find<Popup>().destroyPopup();
        Play.Frames(2);
        // Closing the energy popup is expected to open the energy shop on its second group.
        Assert.Equal(1f, Find<ShopEnergy>().group2.alpha);
        Play.NoExceptions();
    }

    [Fact]
    public void MainMenuFromEndPanelMovesLastPlayedLevelOn()
    {
        // Every one of the 90 levels already has three stars, so nothing new is paid and only the
        // level pointer is checked.
        Won(5, () => PlayerPrefsX.SetIntArray("stars", Enumerable.Repeat(3, 90).ToArray()));
        Find<PauseMenu>().returnMainMenu(true);
        Play.Frames(2);
        Assert.Equal("MainMenu", Play.Scene);
        Assert.Equal(6, PlayerPrefs.GetInt("lastPlayedLevel"));
        Play.NoExceptions();
    }

    [Fact]
    public void HelpScreenPausesShowsTextsAndOkResumes()
    {
        Layout.Enter(1, 1, () => Layout.TwoCars());
        Layout.Begin();
        // Level 1 is expected to have neither the slower nor the auto-abduct controls.
        Assert.Null(Find<SlowGame>());
        Assert.Null(Find<AutoAbductButton>());
        Find<PauseMenu>().clickHelpButton();
        Play.Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, GameObject.Find("HelpScreen").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(Find<ParseXML>().getStandardPopupTexts()[11], TextOf("HelpScreen/Monitor/Title"));
        GameObject.Find("HelpScreen").GetComponent<Popup>().clickResume();
        Play.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Play.NoExceptions();
    }

    [Fact]
    public void SpeedButtonRaisesTimeScaleToTheQualityMaximumAndBack()
    {
        Layout.Enter(1, 5, () => Layout.TwoCars());
        Layout.Begin();
        // setDoubleSpeed(false) is called twice: the first call is expected to reach the quality
        // level's DOUBLE_TIME_MAX entry after 1 s, the second to return to 1.
        Find<SpeedButton>().setDoubleSpeed(false);
        Play.Seconds(1f);
        Assert.Equal(GameData.DOUBLE_TIME_MAX[QualitySettings.GetQualityLevel()], Time.timeScale);
        Find<SpeedButton>().setDoubleSpeed(false);
        Play.Frames(2);
        Assert.Equal(1f, Time.timeScale);
        Play.NoExceptions();
    }

    [Fact]
    public void SwipeDownSpendsASlowerThenAsksForOne()
    {
        Layout.Enter(1, 8, () => Layout.TwoCars(), Prefs("slowers", 1));
        Layout.Begin();
        // Press at y 400, move to y 200, release: Unity's screen y grows upward, so this is a
        // downward swipe.
        Input.PressMouse(0, new Vector3(100f, 400f, 0f));
        Play.Frames(1);
        Input.mousePosition = new Vector3(100f, 200f, 0f);
        Play.Frames(1);
        Input.ReleaseMouse(0, new Vector3(100f, 200f, 0f));
        Play.Frames(1);
        // One slower sets time scale to 0.15 and is used up; by 7 s later time is back to 1.
        Assert.Equal(0.15f, Time.timeScale);
        Assert.Equal(0, PlayerPrefs.GetInt("slowers"));
        Play.Seconds(7f);
        Assert.Equal(1f, Time.timeScale);
        // With no slowers left, the click is expected to show the need-slower text instead.
        Find<SlowGame>().clickSlow();
        Assert.Equal(Find<ParseXML>().getNeedSlowerText(), TextOf("Canvas/InfoText"));
        Play.NoExceptions();
    }

    [Fact]
    public void AutoAbductWinsTheConvoyStarThenAsksForOne()
    {
        Layout.Enter(1, 12, () => Layout.TwoCars(), Prefs("autoAbducts", 1));
        Layout.Begin();
        AutoAbductButton button = Find<AutoAbductButton>();
        button.clickAutoAbductButton();
        Play.Frames(2);
        // A single auto-abduct is expected to win the level within two frames.
        Assert.True(Find<Victory>().hasWon());
        Assert.Equal(0, PlayerPrefs.GetInt("autoAbducts"));
        button.clickAutoAbductButton();
        Assert.Equal(Find<ParseXML>().getNeedAutoAbductText(), TextOf("Canvas/InfoText"));
        Play.NoExceptions();
    }

    [Fact]
    public void HeadOnCrashExplodesShowsLosePanelMenuMusicAndMoreEnergyAtFive()
    {
        CarMovement[] cars = null;
        Layout.Enter(1, 5, () => cars = Layout.TwoCars(), Prefs("energy", 5));
        cars = Layout.Live(cars);
        Layout.Begin();
        // Hitting car 0 with car 1's Front capsule is the head-on case that ends the game.
        Layout.Hit(cars[0], cars[1].transform.Find("Front").GetComponent<CapsuleCollider>());
        Assert.True(Play.Exists("Explosion(Clone)"));
        Assert.True(Find<Victory>().hasGameFinished());
        // Waits up to 10 s for the lose sequence to raise its popup; at 5 energy that popup is
        // MORE_ENERGY.
        Play.Until(() => Find<Popup>() != null, 10f);
        Assert.True(GameObject.Find("LosePanel").activeSelf);
        Assert.StartsWith("Lose", GameObject.Find("LosePanel/ZeroLose").GetComponent<Image>().sprite.name);
        Assert.Equal("MenuMusic", Find<MusicPlayer>().GetComponent<AudioSource>().clip.name);
        Assert.Equal(Popup.PopupType.MORE_ENERGY, Find<Popup>().popupType);
        Play.NoExceptions();
    }

    [Fact]
    public void InfoTutorialShowsItsTextAndBossPagesThenResumes()
    {
        Layout.Enter(1, 2, () => Layout.TwoCars());
        ParseXML xml = Find<ParseXML>();
        // On level 2 the tutorial text appears as soon as the level is entered, before Begin, with
        // time stopped.
        Assert.Equal(xml.getTutorialTexts()[1], TextOf("Canvas/InfoText"));
        Assert.Equal(0f, Time.timeScale);
        Popup boss = Object.FindObjectsOfType<Popup>().Single(p => p.popupType == Popup.PopupType.BOSS_GAME);
        Assert.Equal(xml.getBossPopupTexts(1)[0], boss.transform.Find("Monitor/Explanation").GetComponent<Text>().text);
        // One clickNext per page of boss text is expected to close the popup and resume time.
        foreach (string page in xml.getBossPopupTexts(1))
        {
            boss.clickNext();
        }
        Play.Frames(2);
        Assert.Equal(1f, Time.timeScale);
        Play.NoExceptions();
    }

    [Fact]
    public void SlowerTutorialGrantsThreeOnFirstPlayAndTakesThemBackWhenLeft()
    {
        Layout.Enter(1, 14, () => Layout.TwoCars());
        CanvasGroup popup = GameObject.Find("PowerupPopup").GetComponent<CanvasGroup>();
        // The powerup popup starts hidden and is expected to be shown within 3 s, with three
        // slowers granted.
        Assert.Equal(0f, popup.alpha);
        Play.Seconds(3f);
        Assert.Equal(1f, popup.alpha);
        Assert.Equal(3, PlayerPrefs.GetInt("slowers"));
        Find<PauseMenu>().returnMainMenu(false);
        Play.Frames(2);
        Assert.Equal("MainMenu", Play.Scene);
        // Leaving through returnMainMenu(false) is expected to take the granted slowers back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("slowers"));
        Play.NoExceptions();
    }

    [Fact]
    public void AchievementsWithoutSignInShowTheGameCenterErrorPopup()
    {
        Play.ToMainMenu();
        Find<CompleteAchievements>().showAchievements();
        Play.Frames(1);
        Popup popup = Find<Popup>();
        Assert.Equal(Popup.PopupType.GAME_CENTER_ERROR, popup.popupType);
        // The popup text is entry 25 of the standard popup texts.
        Assert.Equal(Find<ParseXML>().getStandardPopupTexts()[25], popup.transform.Find("Text").GetComponent<Text>().text);
        Play.NoExceptions();
    }

    [Fact]
    public void CinematicSwapsInTheChosenCarsAndItsEndLoadsTheLevel()
    {
        Play.ToMainMenu();
        // The delegate builds a cinematic car of type SLOW, which the scene is expected to replace
        // with the chosen slow model, hence the Car_SLOW_1 name.
        Layout.Load("world2_Level1_Cinematic", 2, 1, delegate
        {
            CarCinematic car = new GameObject("Car").AddComponent<CarCinematic>();
            car.carType = GameData.CarType.SLOW;
            car.activeCircle = new GameObject("Circle");
            car.radius = 5f;
        });
        CarCinematic cinematicCar = Find<CarCinematic>();
        Assert.StartsWith("Car_SLOW_1", cinematicCar.name);
        Play.Frames(1);
        // Flips the car's circling direction and then checks over 10 frames that the angle moves
        // the matching way.
        cinematicCar.changeClockwise(!cinematicCar.getDirectionCircle());
        float angle = cinematicCar.anglePosition;
        Play.Frames(10);
        // (delta + 540) % 360 - 180 folds the change into [-180, 180), so a wrap from 350 to 10
        // gives 200 - 180 = 20 > 0, counted as a positive move.
        Assert.Equal(cinematicCar.getDirectionCircle(), (cinematicCar.anglePosition - angle + 540f) % 360f - 180f > 0f);
        // Calls the cinematic's end by hand, as the animation event would, and expects
        // world2_Level1 to load.
        Find<CinematicToLevel>().animationFinished();
        Play.Frames(3);
        Assert.Equal("world2_Level1", Play.Scene);
    }

    [Fact]
    public void UfoAbductingALockedModelUnlocksIt()
    {
        CarMovement[] cars = null;
        // the level's two average slots hold models 2 and 3, both still locked
        Layout.Enter(1, 5, () => cars = Layout.TwoCars(), () => PlayerPrefsX.SetIntArray("chosenAverageCars", new[] { 2, 3, 0, 0, 0, 0 }));
        cars = Layout.Live(cars);
        Layout.Begin();
        Layout.RunInto(cars[0], cars[1]);
        // Each wait allows 20 s for the abducted model's entry to become 0.
        Play.Until(() => PlayerPrefsX.GetIntArray("abductedCarsAverage")[3] == 0, 20f);
        Play.Until(() => PlayerPrefsX.GetIntArray("abductedCarsAverage")[2] == 0, 20f);
        Play.NoExceptions();
    }

    /// <summary>
    /// Cases: level 5 with 1 saved star pays 250 and keeps currentLevel 10; with 3 saved it pays 0;
    /// level 26 with 0 saved and currentLevel 25 pays 300 and sets currentLevel to 30.
    /// </summary>
    [Theory]
    [InlineData(5, 1, 10, 250, 10)]
    [InlineData(5, 3, 10, 0, 10)]
    [InlineData(26, 0, 25, 300, 30)]
    public void StarsPayOnlyNewStarsAndTheFirstWinMovesCurrentLevel(int level, int saved, int currentLevel, int money, int nextCurrentLevel)
    {
        Won(level, delegate
        {
            int[] stars = new int[90];
            stars[level - 1] = saved;
            PlayerPrefsX.SetIntArray("stars", stars);
            PlayerPrefs.SetInt("currentLevel", currentLevel);
        });
        Assert.Equal(3, PlayerPrefsX.GetIntArray("stars")[level - 1]);
        Assert.Equal(money, PlayerPrefs.GetInt("money"));
        Assert.Equal(nextCurrentLevel, PlayerPrefs.GetInt("currentLevel"));
        // Each win also reports a score of 3 to the leaderboard as the latest score.
        Assert.Equal((3, GPGSIds.leaderboard_leaderboard), GooglePlayGames.PlayGamesPlatform.ReportedScores.Last());
        Play.NoExceptions();
    }

    [Fact]
    public void PizzaVanStartsAfterItsCountdownAndDeliversForThePizzaStar()
    {
        CarMovement[] cars = null;
        // Adds a disabled PIZZA car with a PizzaStore that spawns after 2 s and sends it to a
        // single house with a 60 s delivery time.
        Layout.Enter(1, 16, delegate
        {
            cars = Layout.TwoCars();
            GameObject circle = cars[0].activeCircle;
            CarMovement van = Layout.Car(GameData.CarType.PIZZA, 0, circle, 0f);
            van.transform.position = new Vector3(0f, 0f, 5f);
            van.enabled = false;
            van.gameObject.AddComponent<PizzaVan>().enabled = false;
            van.transform.Find("Blob").gameObject.AddComponent<BlobRotateActivator>();
            GameObject house = new GameObject("House");
            house.transform.Find("Indicator");
            house.transform.Find("Destination").position = new Vector3(5f, 0f, 0f);
            house.transform.Find("Destination").gameObject.AddComponent<PizzaDestination>();
            PizzaStore store = van.gameObject.AddComponent<PizzaStore>();
            store.circle = circle;
            store.spawnTime = 2f;
            store.destinations = new[] { house };
            store.destinationTimes = new[] { 60f };
        });
        cars = Layout.Live(cars);
        Layout.Begin();
        Assert.NotNull(Find<CountdownText>());
        // Waits up to 30 s for the first delivery before winning the convoy, so level 16, stored
        // at index 15, reaches three stars.
        Play.Until(() => PlayerPrefs.GetInt("totalPizzas") == 1, 30f);
        Play.Seconds(2f);
        Layout.RunInto(cars[0], cars[1]);
        Play.Seconds(2f);
        Assert.Equal(3, PlayerPrefsX.GetIntArray("stars")[15]);
        Play.NoExceptions();
    }
}
