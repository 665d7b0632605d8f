// The level scenes of the player: "world{W}_Level{L}" and "world{W}_Level1_Cinematic". Only the level's
// scripts are made; its layout (circles, switches, cars) is scene content, which a try or a test builds.
using System;
using System.Xml;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    // the tutorial of each level that has one: [world-1][level] = (script, BossPopups index)
    private static readonly (Type, int)[] tutorials =
    {
        (typeof(TutorialLevel2), 1), (typeof(TutorialLevel3), 3), (typeof(TutorialLevel13), 5),
        (typeof(TutorialLevel14), 8), (typeof(TutorialLevel15), 9), (typeof(TutorialLevel18), 10),
        (typeof(TutorialLevel21), 12), (typeof(TutorialLevel23), 13), (typeof(TutorialLevel27), 15),
        (typeof(TutorialW2Level6), 16), (typeof(TutorialW2Level10), 18), (typeof(TutorialW3Level4), 19),
        (typeof(TutorialW3Level9), 20)
    };

    /// <summary>
    /// Builds the scripts of a level or cinematic scene from its name alone. Example:
    /// "world2_Level7" gives world 2, the text between "world" and the first underscore, and level
    /// 7, the text after "_Level". "world10_Level3" gives 10 because the length is measured up to
    /// the underscore.
    /// </summary>
    private static void LevelScene(string name)
    {
        // Runs before the branch so that cinematic and level scenes both get the countdown prefab
        // registered.
        LevelResources();
        int world = int.Parse(name.Substring(5, name.IndexOf('_') - 5));
        // The cinematic returns before the level number is parsed. For "world2_Level1_Cinematic"
        // the text after "_Level" is "1_Cinematic", which int.Parse would reject.
        if (name.EndsWith("_Cinematic"))
        {
            CinematicScene(world);
            return;
        }
        int level = int.Parse(name.Substring(name.IndexOf("_Level") + 6));

        Services();
        // The music player gets the menu clip and three level clips by name.
        Add<MusicPlayer>("MusicPlayer").musics = Clips("MenuMusic", "LevelMusic1", "LevelMusic2", "LevelMusic3");

        // MainCamera makes the Main Camera object. The later Add calls on "Main Camera" find that
        // same parentless object by name rather than making a second one.
        MainCamera().gameObject.AddComponent<MotionBlur>();
        Add<RayCaster>("Main Camera");
        // The Ufo prefab's script is disabled, and only its object is handed to CameraEndZoom.
        UfoCollect ufo = Prefab<UfoCollect>("Ufo");
        ufo.enabled = false;
        Add<CameraEndZoom>("Main Camera").ufo = ufo.gameObject;

        // Both calls return the same root, since Make reuses a parentless object with that name,
        // so Canvas ends up with both components.
        Make("Canvas").AddComponent<Canvas>();
        Make("Canvas").AddComponent<UnityEngine.UI.CanvasScaler>();
        Add<FadeInOut>("Canvas/BlackScreen");
        // Objects that get no script here are still made, so that they exist for lookups by path.
        Make("Canvas/PausePanel");
        Make("Canvas/Scoreboard");
        Make("Canvas/HelpButton");
        Add<ShowError>("Canvas/InfoText");
        Add<SpeedButton>("Canvas/SpeedButton");
        Add<SlowGame>("Canvas/SlowButtonScreen").particleEffect = Prefab("SlowParticles");
        Add<AutoAbductButton>("Canvas/AutoAbductButton");
        Add<GravityButton>("Canvas/GravityButton");
        EndPanel();
        // Only levels 1 to 4 of world 1 get the help screen popup.
        if (world == 1 && level <= 4)
        {
            Popup help = Add<Popup>("Canvas/HelpScreen");
            help.popupType = Popup.PopupType.HELP_SCREEN;
            help.gameObject.AddComponent<CanvasGroup>();
        }

        // Objects, Victory and ConvoyManager all share the one Game Manager object.
        Objects objects = Add<Objects>("Game Manager");
        objects.carGalleryPrefab = CarGalleryPrefab();
        // Victory's second and third star conditions come from levels.xml for this world and
        // level.
        Objectives(Add<Victory>("Game Manager"), world, level);
        Add<ConvoyManager>("Game Manager");

        // The three popups come from PopupPrefab, which gives each of them the same cached shop
        // panel.
        PauseMenu pause = Add<PauseMenu>("Canvas");
        pause.notEnoughEnergyPopup = PopupPrefab(Popup.PopupType.NOT_ENOUGH_ENERGY, "NotEnoughEnergyPopup");
        pause.doubleGoldPopup = PopupPrefab(Popup.PopupType.DOUBLE_GOLD, "DoubleGoldPopup");
        pause.gainExtraEnergyPopup = PopupPrefab(Popup.PopupType.MORE_ENERGY, "MoreEnergyPopup");

        // World 1 names have no world part: world 1 level 13 looks for TutorialLevel13, and world
        // 2 level 6 looks for TutorialW2Level6. A name missing from the tutorials table adds
        // nothing.
        Tutorial(world == 1 ? "TutorialLevel" + level : "TutorialW" + world + "Level" + level);
    }

    /// <summary>The victory screen: the three stars with their money counters, the money bar, Zero.</summary>
    private static void EndPanel()
    {
        Add<StarMoneyManager>("Canvas/EndPanel/CoverInner/StarPanelEnd");
        Make("Canvas/EndPanel/CoverInner/MoneyBar/Value");
        // Star i of the loop gets starId i + 1, so the convoy star is 1 and the others are 2 and
        // 3.
        string[] stars = { "Star_Convoy_End", "Star_2_End", "Star_3_End" };
        for (int i = 0; i < 3; i++)
        {
            string path = "Canvas/EndPanel/CoverInner/StarPanelEnd/" + stars[i];
            Add<StarMoneyCounter>(path).starId = i + 1;
            Add<StarAnimationContinue>(path + "/Star");
        }
    }

    /// <summary>Stars 2 and 3 of the level and their values, as levels.xml gives them to the prelevel.</summary>
    private static void Objectives(Victory victory, int world, int level)
    {
        XmlDocument xml = new XmlDocument();
        // The whole levels text asset is parsed again each time a level is built.
        xml.LoadXml(Resources.Load<TextAsset>("Texts/levels").text);
        // Levels are 1-based, so level 7 takes the seventh Level element under
        // StartElement/World{world}.
        XmlNode node = xml.SelectNodes("StartElement/World" + world + "/Level")[level - 1];
        // Star and Value elements pair by position. The first pair sets the second star, and the
        // second pair sets the third.
        for (int k = 0; k < 2; k++)
        {
            // Enum.Parse throws if the Star text is not a name of Victory.VictoryConditions, just
            // as int.Parse throws for a Value that is not a number.
            Victory.VictoryConditions condition = (Victory.VictoryConditions)Enum.Parse(typeof(Victory.VictoryConditions), node.SelectNodes("Star")[k].InnerText);
            int value = int.Parse(node.SelectNodes("Value")[k].InnerText);
            if (k == 0)
            {
                victory.victoryCondition2 = condition;
            }
            else
            {
                victory.victoryCondition3 = condition;
            }
            // Only BEFORE_TIME and MAX_TAP use the value; for other conditions it is read and
            // dropped. Example: Star BEFORE_TIME with Value 60 sets finishBeforeSeconds to 60.
            if (condition == Victory.VictoryConditions.BEFORE_TIME)
            {
                victory.finishBeforeSeconds = value;
            }
            else if (condition == Victory.VictoryConditions.MAX_TAP)
            {
                victory.maxTap = value;
            }
        }
    }

    private static void Tutorial(string script)
    {
        // The table is searched by type name. An entry that matches builds the boss, its popup and
        // the tutorial script.
        foreach ((Type type, int index) in tutorials)
        {
            if (type.Name != script)
            {
                continue;
            }
            Make("TapText/Text");
            BossTutorial boss = Add<BossTutorial>("BossTutorial");
            // The table's second number becomes the BossTutorial's tutorialIndex.
            boss.tutorialIndex = index;
            boss.icons = Sprites("Icon1", "Icon2", "Icon3", "Icon4", "Icon5");
            GameObject popup = PopupPrefab(Popup.PopupType.BOSS_GAME, "BossPopup");
            // The five tabs are looked up so that the popup holds Tab0 to Tab4.
            for (int i = 0; i < 5; i++)
            {
                Child(popup, "Monitor/Tabs/Tab" + i);
            }
            boss.bossPopup = popup;
            BossVoiceSpeak voice = Add<BossVoiceSpeak>("BossTutorial");
            voice.bossVoicesShort = Clips("BossShort1");
            voice.bossVoicesMedium = Clips("BossMedium1");
            voice.bossVoicesLong = Clips("BossLong1");
            // The tutorial script is added on its own root object named after the script, and then
            // its empty sprite and clip fields are filled.
            Component tutorial = Fill(Make(script).AddComponent(type));
            // Levels 13, 14 and 21 of world 1 also get the Canvas/PowerupPopup object, which is
            // passed to Hidden.
            if (tutorial is TutorialLevel13 || tutorial is TutorialLevel14 || tutorial is TutorialLevel21)
            {
                Hidden(Make("Canvas/PowerupPopup").transform);
            }
            if (tutorial is TutorialLevel2)
            {
                ((TutorialLevel2)tutorial).speedButton = Make("Canvas/SpeedButton").transform;
            }
            // A script that declares a public tutorialIndex field gets the same index the boss
            // got. Other scripts are left as they are.
            System.Reflection.FieldInfo field = type.GetField("tutorialIndex");
            if (field != null)
            {
                field.SetValue(tutorial, index);
            }
        }
    }

    /// <summary>The cinematic intro: the chosen cars swap in, and its end activates the preloaded level.</summary>
    private static void CinematicScene(int world)
    {
        Add<PlaySounds>("Audio");
        // Called only to make the tagged camera; the Camera it returns is not needed here.
        MainCamera();
        Add<FadeInOut>("Canvas/BlackScreen");
        Add<ShowChosenCarCinematic>("Cinematic").carGalleryPrefab = CarGalleryPrefab();
        CinematicToLevel cinematic = Add<CinematicToLevel>("Cinematic");
        // The cinematic always leads into level 1 of its own world.
        cinematic.sceneName = "world" + world + "_Level1";
        // Example: world 2 gives message index 0, and world 3 gives 2.
        cinematic.messageIndexes = new[] { (world - 2) * 2 };
        cinematic.bossVoices = Clips("BossIntro1", "BossIntro2");
        cinematic.soundEffects = Clips("CinematicEffect1", "CinematicEffect2");
    }

    /// <summary>
    /// Cache for CarGalleryPrefab. Once it is set, every later call returns the same gallery
    /// object.
    /// </summary>
    private static GameObject gallery;

    /// <summary>The car models a player may choose: six slow, six average and six fast car prefabs.</summary>
    public static GameObject CarGalleryPrefab()
    {
        if (gallery != null)
        {
            return gallery;
        }
        CarGallery cars = Prefab<CarGallery>("CarGallery");
        cars.slowCars = new GameObject[6];
        cars.averageCars = new GameObject[6];
        cars.fastCars = new GameObject[6];
        // Each index builds one car of each speed, giving 18 car prefabs across the three arrays.
        for (int i = 0; i < 6; i++)
        {
            cars.slowCars[i] = CarPrefab(GameData.CarType.SLOW, i);
            cars.averageCars[i] = CarPrefab(GameData.CarType.AVERAGE, i);
            cars.fastCars[i] = CarPrefab(GameData.CarType.FAST, i);
        }
        gallery = cars.gameObject;
        return gallery;
    }

    /// <summary>A car: CarMovement and ManageCarDistance, its tagged "Front" (with the CarDetector and its
    /// explosion) and "Back" colliders, the lifter's sphere around it; the rest is made on lookup.</summary>
    public static GameObject CarPrefab(GameData.CarType type, int model)
    {
        // The prefab name is one-based while carNo stays zero-based: SLOW model 0 is named
        // Car_SLOW_1 and has carNo 0.
        CarMovement car = Prefab<CarMovement>("Car_" + type + "_" + (model + 1));
        car.carType = type;
        car.carNo = model;
        car.gameObject.AddComponent<ManageCarDistance>();
        GameObject front = Child(car.gameObject, "Front");
        front.tag = "Front";
        front.AddComponent<CapsuleCollider>();
        front.AddComponent<CarDetector>().explosion = Prefab("Explosion");
        Child(car.gameObject, "Back").tag = "Back";
        Child(car.gameObject, "Back").AddComponent<BoxCollider>();
        // The 3-unit box on GravitySphere is the collider that the lifter button's ray must hit,
        // matched by that object's name, to lift the car.
        Child(car.gameObject, "GravitySphere").AddComponent<BoxCollider>().size = Vector3.one * 3f;
        return car.gameObject;
    }

    /// <summary>The prefabs the level code loads from Resources that carry a game script.</summary>
    private static GameObject countdown;

    /// <summary>
    /// The countdown prefab is made once and kept in the static field, but it is registered under
    /// CountdownText on every level scene build.
    /// </summary>
    private static void LevelResources()
    {
        if (countdown == null)
        {
            countdown = Prefab<CountdownText>("CountdownText").gameObject;
        }
        Resources.Register("CountdownText", countdown);
    }
}
