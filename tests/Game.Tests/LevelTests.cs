using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    private static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    private static string TextOf(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void EscapePausesWithStarTextsAndAdsAndResumes()
    {
        Layout.Enter(1, 5, () => Layout.TwoCars());
        Layout.Begin();
        Assert.Equal(1f, Time.timeScale);

        Input.PressKey(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameObject.Find("PausePanel").activeSelf);
        ParseXML xml = Find<ParseXML>();
        Assert.Equal(xml.getStarName(Victory.VictoryConditions.MAX_TAP) + "6", TextOf("Canvas/PausePanel/StarPanel/Star2/Text"));
        Assert.Equal(xml.getStarName(Victory.VictoryConditions.BEFORE_TIME) + "60s", TextOf("Canvas/PausePanel/StarPanel/Star3/Text"));
        Assert.True(Find<AdManager>().isBannerShown());

        Input.PressKey(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Find<AdManager>().isBannerShown());
        Play.NoExceptions();
    }

    [Fact]
    public void CompletedConvoyWinsStarsMoneyAndOpensTheNextPrelevel()
    {
        CarMovement[] cars = null;
        Layout.Enter(1, 5, () => cars = Layout.TwoCars(), () => PlayerPrefs.SetInt("currentLevel", 4));
        Layout.Begin();
        int events = UnityEngine.Analytics.Analytics.SentEvents.Count;
        Layout.Join(cars);
        Play.Seconds(2f);

        Assert.Equal(3, PlayerPrefsX.GetIntArray("stars")[4]);
        Assert.Equal(300, PlayerPrefs.GetInt("money"));
        Assert.Equal(5, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal("world1_Level5", UnityEngine.Analytics.Analytics.SentEvents.Skip(events).Single().Name);
        Assert.Contains(("ACHIEVEMENT_ID_THREE_STARS_10", 10.0), Social.ReportedProgress);

        UfoCollect ufo = Find<UfoCollect>();
        Play.Until(() => ufo.GetComponent<Animator>().Triggers.Contains("Finish"), 30f);
        ufo.SendMessage("finishFlying");
        Play.Seconds(9f);
        Assert.Contains("ZoomIn", GameObject.Find("EndPanel").GetComponent<Animator>().Triggers);
        foreach (StarAnimationContinue star in Object.FindObjectsOfType<StarAnimationContinue>())
        {
            star.SendMessage("starDelay");
        }
        Play.Seconds(6f);
        Assert.Equal("300", TextOf("MoneyBar/Value"));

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
}
