/*
 * Checks a first run with no saved prefs: the splash scene gives way to the main menu within ten
 * seconds, leaving default energy, stars, abducted cars and last world, and the first world's
 * title on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    [Fact]
    public void FreshStartBootsIntoMainMenuWithDefaults()
    {
        Play.Boot();
        Assert.Equal("SplashScreen", Play.Scene);
        Play.Until(() => Play.Scene == "MainMenu", 10f);
        Play.Frames(2);

        Assert.Equal(10, PlayerPrefs.GetInt("energy"));
        Assert.Equal(new int[90], PlayerPrefsX.GetIntArray("stars"));
        Assert.Equal(new[] { 0, -1, -1, -1, -1, -1 }, PlayerPrefsX.GetIntArray("abductedCarsSlow"));
        Assert.Equal(1, PlayerPrefs.GetInt("lastPlayedWorld"));
        string firstWorld = Object.FindObjectOfType<ParseXML>().getWorldNames()[0];
        Assert.Equal(firstWorld, GameObject.Find("WorldTitle").GetComponent<Text>().text);
        Play.NoExceptions();
    }
}
