// A level's small layout for tests: circles with a switch point and cars, built into the level scene's own build
// (after the level's scripts, before any Awake), so that Awake and Start run in a scene's order.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Layout
{
    /// <summary>Boots to the main menu on the given prefs, then loads the level as the prelevel does, the layout built into it.</summary>
    public static void Enter(int world, int level, Action layout, Action beforeBoot = null)
    {
        Play.ToMainMenu(beforeBoot);
        // World 1, level 5 gives "world1_Level5".
        Load("world" + world + "_Level" + level, world, level, layout);
    }

    public static void Load(string scene, int world, int level, Action layout)
    {
        // The builder is set before LoadScene, so the layout goes into this scene's build.
        Into(scene, layout);
        PassMenuValues pass = UnityEngine.Object.FindObjectOfType<PassMenuValues>();
        pass.passWorldNo(world);
        pass.setLevelNo(level);
        PlayerPrefs.SetInt("lastPlayedWorld", world);
        PlayerPrefs.SetInt("lastPlayedLevel", level);
        SceneManager.LoadScene(scene);
        // Two frames pass so the new scene has started before the caller looks at it.
        Play.Frames(2);
    }

    /// <summary>The layout is built into the scene whenever it loads.</summary>
    public static void Into(string scene, Action layout)
    {
        // Replaces any earlier builder and stays set. A later reload of the same scene, as a
        // restart does, builds the layout again, and other scenes build without it.
        EngineHost.SceneBuilder = delegate (string name)
        {
            Scenes.Build(name);
            if (name == scene && layout != null)
            {
                layout();
            }
        };
    }

    /// <summary>The level's cars where the layout put these: at its Start, Objects swaps the chosen models in.</summary>
    public static CarMovement[] Live(params CarMovement[] cars)
    {
        List<CarMovement> level = UnityEngine.Object.FindObjectOfType<Objects>().getCars();
        // A car still alive is kept. One that was swapped out compares equal to null and is
        // replaced by the level car nearest its position. With no level cars, First throws.
        return Array.ConvertAll(cars, c => c != null ? c : level.OrderBy(n => Vector3.Distance(n.transform.position, c.transform.position)).First());
    }

    /// <summary>The first tap once the black screen has faded: the level runs at full speed.</summary>
    public static void Begin()
    {
        // One second for the black screen to fade before the tap.
        Play.Seconds(1f);
        Input.PressMouse(0, new Vector3(5f, 5f, 0f));
        Play.Frames(1);
        Input.ReleaseMouse(0, new Vector3(5f, 5f, 0f));
        Play.Seconds(0.5f);
    }

    /// <summary>A circle of the given radius, measured by the switch point on its edge.</summary>
    public static GameObject Circle(Vector3 center, float radius)
    {
        GameObject circle = new GameObject("Circle");
        circle.transform.position = center;
        circle.AddComponent<Circle>();
        GameObject point = new GameObject("Switch");
        // The switch sits radius along +z from the center. Radius 5 about the origin puts it at
        // (0, 0, 5).
        point.transform.position = center + new Vector3(0f, 0f, radius);
        point.AddComponent<SphereCollider>();
        point.AddComponent<SwitchPoint>().circle1 = circle;
        return circle;
    }

    /// <summary>A car of the player's car prefab on a circle.</summary>
    public static CarMovement Car(GameData.CarType type, int model, GameObject circle, float angle)
    {
        CarMovement car = UnityEngine.Object.Instantiate(Scenes.CarPrefab(type, model)).GetComponent<CarMovement>();
        car.initialize(circle, angle, false);
        return car;
    }

    /// <summary>Two average cars on one circle: the convoy star needs both.</summary>
    public static CarMovement[] TwoCars()
    {
        GameObject circle = Circle(Vector3.zero, 5f);
        // This circle becomes the level's win circle.
        UnityEngine.Object.FindObjectOfType<Victory>().winCircle = circle;
        // Models 0 and 1, at 90° and 200°.
        return new[] { Car(GameData.CarType.AVERAGE, 0, circle, 90f), Car(GameData.CarType.AVERAGE, 1, circle, 200f) };
    }

    /// <summary>What physics sends when a car's "Front" touches a collider: the contact message to its CarDetector.</summary>
    public static void Hit(CarMovement car, Collider other)
    {
        // The contact point is the other collider's position.
        car.transform.Find("Front").SendMessage("OnCollisionEnter", new Collision(other, new ContactPoint { point = other.transform.position }));
    }

    /// <summary>The car's front runs into the back of the car ahead.</summary>
    public static void RunInto(CarMovement car, CarMovement ahead)
    {
        Hit(car, ahead.transform.Find("Back").GetComponent<BoxCollider>());
    }
}
