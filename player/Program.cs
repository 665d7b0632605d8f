// The start: does Unity's part and no more. Chooses the PlayerPrefs file, loads the first scene
// (the one holding SplashScreen), steps frames of 1/60 s for the seconds given, and prints the log.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// One frame is about 0.0167 s; EngineHost.Run uses this as its step.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public static string DefaultPrefsFile()
    {
        // A non-empty GAME_PREFS variable overrides the default path.
        string custom = Environment.GetEnvironmentVariable("GAME_PREFS");
        if (!string.IsNullOrEmpty(custom))
        {
            return custom;
        }
        string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        // The default is the file "playerprefs.txt" in a "convoy-game" folder under the local
        // application data folder.
        return Path.Combine(home, "convoy-game", "playerprefs.txt");
    }

    public static int Main(string[] args)
    {
        float seconds = 5f;
        string prefs = DefaultPrefsFile();
        bool fresh = false;
        for (int i = 0; i < args.Length; i++)
        {
            // "--prefs" takes the next argument as the path. If it is the last argument, it falls
            // through to float.Parse, which throws FormatException.
            if (args[i] == "--prefs" && i + 1 < args.Length)
            {
                prefs = args[++i];
            }
            else if (args[i] == "--fresh")
            {
                fresh = true;
            }
            else
            {
                // Any other argument is the run length, parsed in invariant culture so "2.5" means
                // 2.5 seconds; a later number replaces an earlier one.
                seconds = float.Parse(args[i], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        // "--fresh" deletes the file before Boot, so the run starts with no saved values.
        if (fresh && File.Exists(prefs))
        {
            File.Delete(prefs);
        }
        Console.WriteLine("PlayerPrefs: " + prefs);
        Scenes.Boot(prefs);
        EngineHost.Run(seconds, FrameTime);
        Scenes.Quit();
        Console.WriteLine("Ran " + seconds + " s in scene \"" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\", " + EngineHost.Exceptions.Count + " exception(s).");
        // The exit code is 1 when any exception was recorded during the run, and 0 otherwise.
        return EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }
}
