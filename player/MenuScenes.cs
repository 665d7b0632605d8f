// The menu scenes of the player: "MainMenu", "Garage", "Credits".
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the main menu: an orthographic camera, a canvas, services, the music list, and the
    /// MainMenu object with its popups. Under it go the hidden level selector, the prelevel panel,
    /// options and the daily gift.
    /// </summary>
    private static void MainMenuScene()
    {
        MainCamera().orthographic = true;
        Make("Canvas").AddComponent<Canvas>();
        Make("Canvas").AddComponent<UnityEngine.UI.CanvasScaler>();

        Services();
        // The menu clip comes first in the list, followed by the three level clips.
        Add<MusicPlayer>("MusicPlayer").musics = Clips("MenuMusic", "LevelMusic1", "LevelMusic2", "LevelMusic3");

        MainMenu menu = Add<MainMenu>("MainMenu");
        // The remote settings component and the manager it targets are placed on the same
        // "MainMenu" path as the menu.
        RemoteSettingsComponent remote = Add<RemoteSettingsComponent>("MainMenu");
        remote.target = Add<RemoteSettingsManager>("MainMenu");
        remote.fields = new[] { "remoteEnergyGift", "doubleGoldMinLevel" };
        Hidden(Make("MainMenu/ClaimButton").transform);
        menu.fingerMenu = Make("MainMenu/FingerMenu");
        // The finger menu begins inactive and is left for the menu to switch on.
        menu.fingerMenu.SetActive(false);
        menu.zeroPoses = Sprites("ZeroWorried", "ZeroDetermined", "ZeroHappySide", "ZeroHappyStraight");
        menu.storyPanel = Prefab<StoryPanel>("StoryPanel").gameObject;
        Voice(menu.storyPanel);
        menu.claimCreditPopup = PopupPrefab(Popup.PopupType.CLAIM_CREDITS, "ClaimCreditsPopup");
        menu.claimEnergyPopup = PopupPrefab(Popup.PopupType.CLAIM_ENERGY, "ClaimEnergyPopup");

        Levels levels = Add<Levels>("MainMenu/Levels");
        Hidden(levels);
        // Buttons Level1 to Level30 are made for every world, although GameData gives world 1 only
        // 26 playable levels.
        for (int i = 0; i < 30; i++)
        {
            Make("MainMenu/Levels/LevelButtons/Level" + (i + 1));
        }
        for (int i = 0; i < 7; i++)
        {
            // Waypoints are spaced 100 units apart along x: Waypoint3 sits at (300, 0, 0).
            Make("LevelsCurvyPath/Waypoint" + i).transform.localPosition = new Vector3(i * 100f, 0f, 0f);
        }
        levels.world1Maps = Sprites("Map 1-26");
        levels.world2Maps = Sprites("Map 1-30");
        levels.world3Maps = Sprites("Map 1-30");

        Prelevel prelevel = Add<Prelevel>("MainMenu/Prelevel");
        Hidden(prelevel);
        string[] carIcons = new string[18];
        string[] types = { "Slow", "Average", "Fast" };
        for (int i = 0; i < 18; i++)
        {
            // i / 6 picks the speed group and i % 6 + 1 the number within it: i = 7 gives
            // "Car_Average_2" and i = 17 gives "Car_Fast_6".
            carIcons[i] = "Car_" + types[i / 6] + "_" + (i % 6 + 1);
        }
        prelevel.carIconSpritesTemp = Sprites(carIcons);
        prelevel.shopPanel = ShopPrefab();
        prelevel.notEnoughEnergyPopup = PopupPrefab(Popup.PopupType.NOT_ENOUGH_ENERGY, "NotEnoughEnergyPopup");
        prelevel.textPopup = PopupPrefab(Popup.PopupType.TEXT, "TextPopup");
        prelevel.giftCarPopup = PopupPrefab(Popup.PopupType.GIFT_CAR, "GiftCarPopup");
        prelevel.statisticsPopup = PopupPrefab(Popup.PopupType.STATISTICS, "StatisticsPopup");
        prelevel.rateUsPopup = PopupPrefab(Popup.PopupType.RATE_US, "RateUsPopup");
        prelevel.bossMenuPopup = BossMenuPrefab();
        Hidden(Add<OptionsMenu>("MainMenu/Options"));
        Add<DailyGiftManager>("MainMenu/DailyGift").giftPopup = PopupPrefab(Popup.PopupType.DAILY_GIFT, "DailyGiftPopup");
    }

    /// <summary>
    /// The garage uses a camera that is not made orthographic. It gets two popups and three tubes,
    /// each with a RotateCar and six car slots.
    /// </summary>
    private static void GarageScene()
    {
        MainCamera();
        Services();
        Garage garage = Add<Garage>("Garage");
        garage.popupNotEnoughCredits = PopupPrefab(Popup.PopupType.NOT_ENOUGH_CREDITS, "NotEnoughCreditsPopup");
        garage.popupFirstTime = PopupPrefab(Popup.PopupType.TEXT, "GarageFirstTimePopup");
        string[] types = { "Slow", "Average", "Fast" };
        for (int t = 0; t < 3; t++)
        {
            // The category is the index into types: 0 Slow, 1 Average, 2 Fast.
            Add<RotateCar>("Tube_" + types[t] + "/Tube").category = t;
            for (int i = 0; i < 6; i++)
            {
                // With t = 2 and i = 0, the path is "Tube_Fast/Tube/CarPoint/Cars/Car1".
                Make("Tube_" + types[t] + "/Tube/CarPoint/Cars/Car" + (i + 1));
            }
        }
    }

    /// <summary>
    /// Credits adds PlaySounds directly instead of calling Services(), and plays only the menu
    /// music.
    /// </summary>
    private static void CreditsScene()
    {
        MainCamera().orthographic = true;
        Add<PlaySounds>("Audio");
        Add<MusicPlayer>("MusicPlayer").musics = Clips("MenuMusic");
        Credits credits = Add<Credits>("Credits");
        // The fast speed is three times the slow one.
        credits.slowSpeed = 1f;
        credits.fastSpeed = 3f;
        credits.mask = Make("Canvas/Mask").AddComponent<UnityEngine.UI.Image>();
    }

    /// <summary>A menu panel that the scene holds hidden until its animation shows it.</summary>
    private static void Hidden(Component panel)
    {
        // Alpha 0 makes the panel invisible, and a non-interactable group keeps its controls from
        // responding. The object stays active, so its scripts still run.
        CanvasGroup group = panel.gameObject.AddComponent<CanvasGroup>();
        group.alpha = 0f;
        group.interactable = false;
    }
}
