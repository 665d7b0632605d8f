// The prefabs that scenes hand to the game's scripts: an inactive-in-no-scene object with the game's script
// on it and its serialized values set; its children are made on lookup like a scene's.
using UnityEngine;

public static partial class Scenes
{
    public static GameObject PopupPrefab(Popup.PopupType type, string name)
    {
        Popup popup = Prefab<Popup>(name);
        popup.popupType = type;
        popup.shopPanel = ShopPrefab();
        popup.gameObject.AddComponent<CanvasGroup>();
        return popup.gameObject;
    }

    private static GameObject shop;

    /// <summary>The energy shop panel (ShopEnergy), with its two pages.</summary>
    public static GameObject ShopPrefab()
    {
        if (shop != null)
        {
            return shop;
        }
        ShopEnergy panel = Prefab<ShopEnergy>("ShopPanel");
        GameObject root = panel.gameObject;
        panel.group1 = Child(root, "Monitor/Group_1").AddComponent<CanvasGroup>();
        panel.group2 = Child(root, "Monitor/Group_2").AddComponent<CanvasGroup>();
        panel.adsGroup = Child(root, "Monitor/Group_2/WatchAds").AddComponent<CanvasGroup>();
        panel.buyGroup1 = Child(root, "Monitor/Group_2/BuyEnergy1").AddComponent<CanvasGroup>();
        panel.buyGroup2 = Child(root, "Monitor/Group_2/BuyEnergy2").AddComponent<CanvasGroup>();
        panel.notEnoughMoneyColor = new Color(1f, 0.3f, 0.3f, 1f);
        panel.waitingPopup = Prefab("WaitingPopup");
        shop = root;
        return shop;
    }

    /// <summary>The boss's popup of the menu (BossTutorial in menu mode), with its 5 page dots.</summary>
    public static GameObject BossMenuPrefab()
    {
        GameObject popup = PopupPrefab(Popup.PopupType.BOSS_MENU, "BossMenuPopup");
        popup.AddComponent<BossTutorial>().menuTutorial = true;
        Voice(popup);
        for (int i = 0; i < 5; i++)
        {
            Child(popup, "Monitor/Tabs/Tab" + i);
        }
        return popup;
    }

    /// <summary>The boss's voice clips on a panel where he speaks.</summary>
    public static void Voice(GameObject panel)
    {
        BossVoiceSpeak voice = panel.AddComponent<BossVoiceSpeak>();
        voice.bossVoicesShort = Clips("BossShort1", "BossShort2");
        voice.bossVoicesMedium = Clips("BossMedium1", "BossMedium2");
        voice.bossVoicesLong = Clips("BossLong1", "BossLong2");
    }
}
