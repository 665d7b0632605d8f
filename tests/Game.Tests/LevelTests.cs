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
}
