// Unity's scenes are not in the tree: per scene, the player creates the game's own scripts that the scene
// holds, with the serialized values and prefab references the game's scripts need, and the empty children that a
// script counts or indexes. Nothing else of a scene is built (lookups by name create the rest).
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public const string First = "SplashScreen";

    /// <summary>A fresh engine on the given PlayerPrefs file, with the first scene loaded.</summary>
    public static void Boot(string prefsFile)
    {
        // Reset comes first, so the layout name and scene builder below are set on the fresh
        // engine.
        EngineHost.Reset();
        EngineHost.LayoutNames.Add("Car_Special_Thief");
        PlayerPrefs.UseFile(prefsFile);
        // The builder must be set before LoadNow, or the first scene would load with nothing
        // built.
        EngineHost.SceneBuilder = Build;
        EngineHost.LoadNow(First);
    }

    public static void Quit()
    {
        // Broadcast runs before Save, so values written in OnApplicationQuit handlers reach the
        // prefs file.
        EngineHost.Broadcast("OnApplicationQuit", null);
        PlayerPrefs.Save();
    }

    public static void Build(string name)
    {
        if (name == First)
        {
            Splash();
        }
        else if (name == "MainMenu")
        {
            MainMenuScene();
        }
        else if (name == "Garage")
        {
            GarageScene();
        }
        else if (name == "Credits")
        {
            CreditsScene();
        }
        else if (name.StartsWith("world"))
        {
            // Covers both levels and cinematics; any other unknown name builds nothing.
            LevelScene(name);
        }
    }

    private static void Splash()
    {
        Add<ParseXML>("XML");
        Add<PassMenuValues>("PassMenuValues");
        Add<TapToStart>("TapToStart");
        Add<AnalyticsManager>("AnalyticsManager");
        Add<SplashScreen>("SplashScreen");
    }

    // ---- the kit ----

    private static Camera MainCamera()
    {
        GameObject camera = Make("Main Camera");
        // Tagged so that Camera.main finds it.
        camera.tag = "MainCamera";
        return camera.AddComponent<Camera>();
    }

    /// <summary>The scripts that hold the player's data and sounds, in every menu and level scene.</summary>
    private static void Services()
    {
        Add<DataHolder>("DataHolder");
        Add<PlaySounds>("Audio");
        Add<EnergyManager>("EnergyManager");
        Add<CompleteAchievements>("CompleteAchievements");
        Add<AnalyticsManager>("AnalyticsManager");
        Add<AdManager>("AdManager");
        Add<Purchaser>("Purchaser");
    }

    /// <summary>The object at a path ("A/B/C") from a root, made where missing.</summary>
    public static GameObject Make(string path)
    {
        string[] parts = path.Split('/');
        GameObject root = null;
        // Only root objects match the first part; a same-named child elsewhere is not taken.
        foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            if (g.name == parts[0] && g.transform.parent == null)
            {
                root = g;
                break;
            }
        }
        if (root == null)
        {
            root = new GameObject(parts[0]);
        }
        // Only the root is made here, and the rest of the path goes through Transform.Find:
        // "Canvas/PausePanel" gives root Canvas, then Find("PausePanel").
        return parts.Length == 1 ? root : root.transform.Find(path.Substring(parts[0].Length + 1)).gameObject;
    }

    public static T Add<T>(string path) where T : Component
    {
        return Fill(Make(path).AddComponent<T>());
    }

    /// <summary>A prefab: an object outside the scene with the game's script on it.</summary>
    public static GameObject Prefab(string name)
    {
        return EngineHost.MakeAsset(new GameObject(name));
    }

    public static T Prefab<T>(string name) where T : Component
    {
        return Fill(Prefab(name).AddComponent<T>());
    }

    public static GameObject Child(GameObject parent, string path)
    {
        return parent.transform.Find(path).gameObject;
    }

    /// <summary>Missing art: each empty sprite or clip field gets a blank placeholder named after the field.</summary>
    public static T Fill<T>(T component) where T : Component
    {
        // Only public instance fields are touched. Values already set are kept, and fields of
        // other types stay null.
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(component) != null)
            {
                continue;
            }
            if (f.FieldType == typeof(Sprite))
            {
                f.SetValue(component, new Sprite { name = f.Name });
            }
            else if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(component, new AudioClip { name = f.Name });
            }
        }
        return component;
    }

    public static AudioClip[] Clips(params string[] names)
    {
        // Each call gives fresh blank clips, named as given.
        return Array.ConvertAll(names, n => new AudioClip { name = n });
    }

    public static Sprite[] Sprites(params string[] names)
    {
        return Array.ConvertAll(names, n => new Sprite { name = n });
    }
}
