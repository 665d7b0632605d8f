// The menu scenes of the player: "MainMenu", "Garage", "Credits".
using UnityEngine;

public static partial class Scenes
{
    private static void MainMenuScene()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        Camera cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        Make("Canvas").AddComponent<Canvas>();
        Make("Canvas").AddComponent<UnityEngine.UI.CanvasScaler>();

        Add<DataHolder>("DataHolder");
        Add<PlaySounds>("Audio");
        Add<MusicPlayer>("MusicPlayer").musics = Clips("MenuMusic", "LevelMusic1", "LevelMusic2", "LevelMusic3");
        Add<EnergyManager>("EnergyManager");
        Add<CompleteAchievements>("CompleteAchievements");
        Add<AnalyticsManager>("AnalyticsManager");
        Add<AdManager>("AdManager");
        Add<Purchaser>("Purchaser");

        MainMenu menu = Add<MainMenu>("MainMenu");
        Add<RemoteSettingsManager>("MainMenu");
        menu.fingerMenu = Make("MainMenu/FingerMenu");
        menu.fingerMenu.SetActive(false);
        menu.zeroPoses = Sprites("ZeroWorried", "ZeroDetermined", "ZeroHappySide", "ZeroHappyStraight");
        GameObject story = Prefab("StoryPanel");
        Fill(story.AddComponent<StoryPanel>());
        BossVoiceSpeak voice = story.AddComponent<BossVoiceSpeak>();
        voice.bossVoicesShort = Clips("BossShort1", "BossShort2");
        voice.bossVoicesMedium = Clips("BossMedium1", "BossMedium2");
        voice.bossVoicesLong = Clips("BossLong1", "BossLong2");
        menu.storyPanel = story;

        Levels levels = Add<Levels>("MainMenu/Levels");
        for (int i = 0; i < 30; i++)
        {
            Make("MainMenu/Levels/LevelButtons/Level" + (i + 1));
        }
        for (int i = 0; i < 7; i++)
        {
            Make("LevelsCurvyPath/Waypoint" + i).transform.localPosition = new Vector3(i * 100f, 0f, 0f);
        }
        levels.world1Maps = Sprites("Map 1-26");
        levels.world2Maps = Sprites("Map 1-30");
        levels.world3Maps = Sprites("Map 1-30");

        Prelevel prelevel = Add<Prelevel>("MainMenu/Prelevel");
        string[] carIcons = new string[18];
        string[] types = { "Slow", "Average", "Fast" };
        for (int i = 0; i < 18; i++)
        {
            carIcons[i] = "Car_" + types[i / 6] + "_" + (i % 6 + 1);
        }
        prelevel.carIconSpritesTemp = Sprites(carIcons);
        prelevel.shopPanel = ShopPrefab();
        Add<OptionsMenu>("MainMenu/Options");
        Add<DailyGiftManager>("MainMenu/DailyGift");
    }

    private static void GarageScene()
    {
    }

    private static void CreditsScene()
    {
    }
}
