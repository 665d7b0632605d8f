// Test helpers: boot the player on fresh PlayerPrefs and step frames, as the start does.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Boots the first scene on a fresh PlayerPrefs file; prefs may be set before the boot.</summary>
    public static void Boot(Action beforeBoot = null)
    {
        // A fresh file per boot keeps prefs and stars saved by one test out of the next.
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
        Scenes.Boot(prefs);
        if (beforeBoot != null)
        {
            beforeBoot();
            // The prefs set in beforeBoot are saved before the second boot on the same file, so
            // that boot starts with them.
            PlayerPrefs.Save();
            Scenes.Boot(prefs);
        }
    }

    /// <summary>Boots and runs until the main menu has started.</summary>
    public static void ToMainMenu(Action beforeBoot = null)
    {
        Boot(beforeBoot);
        UntilMainMenu();
    }

    /// <summary>Runs until the main menu has started.</summary>
    public static void UntilMainMenu()
    {
        Until(() => Scene == "MainMenu", 10f);
        // The scene name changes before the menu has run, so two more frames pass before the menu
        // counts as started.
        Frames(2);
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Step(Program.FrameTime);
        }
    }

    public static void Seconds(float seconds)
    {
        EngineHost.Run(seconds, Program.FrameTime);
    }

    public static void Until(Func<bool> condition, float maxSeconds)
    {
        // This stops as soon as the condition holds and may step no frame at all; otherwise it
        // steps at most maxSeconds / FrameTime frames.
        for (float t = 0; t < maxSeconds && !condition(); t += Program.FrameTime)
        {
            EngineHost.Step(Program.FrameTime);
        }
        // When time runs out the loop exits without testing the condition after the last step, so
        // it is tested here.
        Assert.True(condition(), "condition not met within " + maxSeconds + " s");
    }

    /// <summary>Whether a live object has this name (GameObject.Find would create it).</summary>
    public static bool Exists(string name)
    {
        // FindObjectsOfType skips inactive objects, so an inactive object counts as absent.
        return Array.Exists(UnityEngine.Object.FindObjectsOfType<GameObject>(), g => g.name == name);
    }

    public static void NoExceptions()
    {
        // Only the first exception is shown in the failure message.
        Assert.True(EngineHost.Exceptions.Count == 0, EngineHost.Exceptions.Count == 0 ? "" : EngineHost.Exceptions[0].ToString());
    }
}
