/*
 * Plays small hand-built levels: two crossing circles joined by peer switches, cars placed on
 * them, and taps sent through the main camera as screen points. Tests tap switches and the lifter,
 * let cars run for stepped seconds, and send contact messages through Layout to check corners,
 * convoys and crashes, reading state back from the game's components, PlayerPrefs, played sounds
 * and achievement reports.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// Set by Crossing inside the level's scene build and read by Switch and CarOnA, so Crossing
    /// must run before them; each test's build replaces them.
    /// </summary>
    private static GameObject circleA;
    private static GameObject circleB;
    private static SwitchPoint[] switches;

    /// <summary>
    /// A switch point with a sphere collider for taps to hit, belonging to both circles.
    /// </summary>
    private static SwitchPoint Switch(string name, Vector3 position)
    {
        SwitchPoint point = new GameObject(name).AddComponent<SwitchPoint>();
        point.transform.position = position;
        point.gameObject.AddComponent<SphereCollider>();
        point.circle1 = circleA;
        point.circle2 = circleB;
        return point;
    }

    /// <summary>Two circles of radius 5 crossing at a pair of switches; the camera looks down on them.</summary>
    private static void Crossing(bool active)
    {
        // Circle A at the origin and B at (6, 0, 0): both switches at (3, 0, ±4) lie 5 from each
        // center, since 3² + 4² = 25, so they sit on both circles of radius 5.
        circleA = new GameObject("CircleA");
        circleA.AddComponent<Circle>();
        circleB = new GameObject("CircleB");
        circleB.transform.position = new Vector3(6f, 0f, 0f);
        circleB.AddComponent<Circle>();
        switches = new[] { Switch("Switch1", new Vector3(3f, 0f, 4f)), Switch("Switch2", new Vector3(3f, 0f, -4f)) };
        // Each switch names the other as peer, which is how a tap on one turns both, as the first
        // test checks.
        switches[0].peerSwitchPoint = switches[1].gameObject;
        switches[1].peerSwitchPoint = switches[0].gameObject;
        // Toggling one switch of the pair starts the crossing active.
        if (active)
        {
            switches[0].toggle();
        }
        // Above the crossing's middle and pitched 90 degrees about x, the camera looks straight
        // down, so Tap's WorldToScreenPoint lands on the switches and cars.
        Transform camera = GameObject.Find("Main Camera").transform;
        camera.position = new Vector3(3f, 30f, 0f);
        camera.rotation = Quaternion.Euler(90f, 0f, 0f);
    }

    /// <summary>A car on circle A, and a second one far on circle B, so that the level is not won at once.</summary>
    private static CarMovement CarOnA(float angle)
    {
        Layout.Car(GameData.CarType.SLOW, 0, circleB, 90f);
        return Layout.Car(GameData.CarType.AVERAGE, 0, circleA, angle);
    }

    private static void Tap(Vector3 world)
    {
        // Press and release fall on separate frames at the same screen point.
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.PressMouse(0, screen);
        Play.Frames(1);
        Input.ReleaseMouse(0, screen);
        Play.Frames(1);
    }

    [Fact]
    public void ATapOnASwitchTurnsItAndItsPeerCountsTheTapAndShowsTheTapsLeft()
    {
        Layout.Enter(1, 5, () => { Crossing(false); CarOnA(120f); });
        Layout.Begin();
        Victory victory = Object.FindObjectOfType<Victory>();
        int left = victory.getRemainingTaps();
        // Reports counted so far, so that only those sent by the tap below are searched.
        int reports = Social.ReportedProgress.Count;
        AudioSource sound = GameObject.Find("Audio/Sound").GetComponent<AudioSource>();

        // One tap on switch 1 turns it and its peer on, takes one from the remaining taps, sets
        // numberOfSwitchTaps to 1, plays the on sound, reports the hundred-taps achievement with
        // progress 1.0 and shows the new count on the single CountdownText.
        Tap(switches[0].transform.position);
        Assert.True(switches[0].isSwitchActive());
        Assert.True(switches[1].isSwitchActive());
        Assert.Equal(left - 1, victory.getRemainingTaps());
        Assert.Equal(1, PlayerPrefs.GetInt("numberOfSwitchTaps"));
        Assert.Equal("soundSwitchOn", sound.Played.Last().name);
        Assert.Contains(("ACHIEVEMENT_ID_SWITCH_TAPS_100", 1.0), Social.ReportedProgress.Skip(reports));
        Assert.Equal((left - 1).ToString(), Object.FindObjectsOfType<CountdownText>().Single().GetComponent<TextMesh>().text);

        // Tapping the peer turns the pair off again and takes a second tap.
        Tap(switches[1].transform.position);
        Assert.False(switches[0].isSwitchActive());
        Assert.Equal("soundSwitchOff", sound.Played.Last().name);
        Assert.Equal(left - 2, victory.getRemainingTaps());
        Play.NoExceptions();
    }

    [Fact]
    public void ATapThatHitsNothingChangesNothing()
    {
        Layout.Enter(1, 5, () => { Crossing(false); CarOnA(120f); });
        Layout.Begin();
        int left = Object.FindObjectOfType<Victory>().getRemainingTaps();
        // (20, 0, 20) is far from both switches, so the tap hits nothing: no switch turns, no tap
        // is taken, the pref stays 0.
        Tap(new Vector3(20f, 0f, 20f));
        Assert.False(switches[0].isSwitchActive());
        Assert.Equal(left, Object.FindObjectOfType<Victory>().getRemainingTaps());
        Assert.Equal(0, PlayerPrefs.GetInt("numberOfSwitchTaps"));
        Play.NoExceptions();
    }

    [Fact]
    public void ACarMeetingAnActiveSwitchTakesTheCornerOnceAndAnInactiveOneKeepsItsCircle()
    {
        CarMovement turning = null;
        // With the pair active, the car at 120 degrees on circle A meets a switch within 5 s and
        // moves onto circle B, and that switch is recorded as its last one.
        Layout.Enter(1, 5, () => { Crossing(true); turning = CarOnA(120f); });
        turning = Layout.Live(turning)[0];
        Layout.Begin();
        Play.Until(() => turning.activeCircle == circleB, 5f);
        Assert.Same(switches[0].gameObject, turning.getLastSwitch());
        // Half a second later it is still on B and more than 1 unit past the switch, so it did not
        // turn back at the same switch.
        Play.Seconds(0.5f);
        Assert.Same(circleB, turning.activeCircle);
        Assert.True(Vector3.Distance(turning.transform.position, switches[0].transform.position) > 1f);

        CarMovement staying = null;
        // With the pair inactive, 8 s of driving keep the car on circle A and no switch is ever
        // recorded.
        Layout.Enter(1, 5, () => { Crossing(false); staying = CarOnA(120f); });
        staying = Layout.Live(staying)[0];
        Layout.Begin();
        Play.Seconds(8f);
        Assert.Same(circleA, staying.activeCircle);
        Assert.Null(staying.getLastSwitch());
        Play.NoExceptions();
    }

    [Fact]
    public void TheLifterLiftsTheTappedCarAndAsksForLiftersWhenNoneAreLeft()
    {
        CarMovement car = null;
        // Level 12 with two lifters in the prefs; the SLOW car that CarOnA also places is the
        // second target.
        Layout.Enter(1, 12, () => { Crossing(false); car = CarOnA(120f); }, () => PlayerPrefs.SetInt("lifters", 2));
        car = Layout.Live(car)[0];
        CarMovement other = Object.FindObjectsOfType<CarMovement>().Single(c => c != car);
        Layout.Begin();
        GravityButton lifter = Object.FindObjectOfType<GravityButton>();
        ParseXML xml = Object.FindObjectOfType<ParseXML>();
        Text info = GameObject.Find("Canvas/InfoText").GetComponent<Text>();

        // clickGravity enters choosing mode and asks for a car; tapping the car's GravitySphere
        // ends it, spends a lifter, 2 to 1, counts it for this level in PassMenuValues and raises
        // the car above y 1 within half a second.
        lifter.clickGravity();
        Assert.True(lifter.isChoosing());
        Assert.Equal(xml.getGravityButtonSelectACarName(), info.text);
        Tap(car.transform.Find("GravitySphere").position);
        Assert.False(lifter.isChoosing());
        Assert.Equal(1, PlayerPrefs.GetInt("lifters"));
        Assert.Equal(1, Object.FindObjectOfType<PassMenuValues>().getNumberOfLiftersUsedOnThisLevel());
        Play.Seconds(0.5f);
        Assert.True(car.transform.position.y > 1f);
        // one car in the air at a time: a second car is taken once the first is down
        lifter.clickGravity();
        Tap(other.transform.Find("GravitySphere").position);
        // The refused tap leaves the count at 1; once the first car is back near the ground, a tap
        // on the second car spends the last lifter with no new clickGravity, so choosing mode
        // outlasted the refused tap.
        Assert.Equal(1, PlayerPrefs.GetInt("lifters"));
        Play.Seconds(3f);
        Assert.True(car.transform.position.y < 0.1f);
        Tap(other.transform.Find("GravitySphere").position);
        Assert.Equal(0, PlayerPrefs.GetInt("lifters"));

        // With no lifters left, clickGravity does not enter choosing mode and the info text asks
        // for lifters instead.
        lifter.clickGravity();
        Assert.False(lifter.isChoosing());
        Assert.Equal(xml.getNeedLifterText(), info.text);
        Play.NoExceptions();
    }

    [Fact]
    public void OnlyACarAsFastAsTheOneAheadJoinsItAndAConvoyNeverCrashesIntoItself()
    {
        CarMovement[] cars = null;
        CarMovement slow = null;
        Layout.Enter(1, 5, () =>
        {
            cars = Layout.TwoCars();
            // A third, SLOW car on the same circle at 300 degrees.
            slow = Layout.Car(GameData.CarType.SLOW, 0, cars[0].activeCircle, 300f);
        });
        cars = Layout.Live(cars);
        slow = Layout.Live(slow)[0];
        Layout.Begin();
        // The slow car hitting the back of the first average one forms no link, while the two
        // average cars do join.
        Layout.RunInto(slow, cars[0]);
        Assert.Null(slow.getNextCar());

        Layout.RunInto(cars[0], cars[1]);
        // Front-to-front contacts both ways between cars of the convoy must not end the game: a
        // second later cars[1] is still next after cars[0], the convoy text reads 2/3 and the
        // level runs on.
        Layout.Hit(cars[1], cars[0].transform.Find("Front").GetComponent<CapsuleCollider>());
        Layout.Hit(cars[0], cars[1].transform.Find("Front").GetComponent<CapsuleCollider>());
        Play.Seconds(1f);
        Assert.Same(cars[1], cars[0].getNextCar());
        Assert.Equal("2/3", GameObject.Find("ConvoyText").GetComponent<Text>().text);
        Assert.False(Object.FindObjectOfType<Victory>().hasGameFinished());
        Play.NoExceptions();
    }

    [Fact]
    public void ACrashIntoATramLosesAndStopsItAndTheBlackScreenFades()
    {
        TramMove tram = null;
        CarMovement car = null;
        Layout.Enter(1, 5, () =>
        {
            Crossing(false);
            car = CarOnA(120f);
            // The tram runs between two waypoints, the second 50 units along x; its Tram tag and
            // box collider are what the car's contact meets.
            tram = new GameObject("Tram").AddComponent<TramMove>();
            tram.tag = "Tram";
            tram.gameObject.AddComponent<BoxCollider>();
            tram.waypoints = new[] { new GameObject("RailA").transform, new GameObject("RailB").transform };
            tram.waypoints[1].position = new Vector3(50f, 0f, 0f);
        });
        car = Layout.Live(car)[0];
        // The black screen starts nearly opaque and is nearly clear once Begin has run.
        RawImage black = GameObject.Find("Canvas/BlackScreen").GetComponent<RawImage>();
        Assert.True(black.color.a > 0.9f);
        Layout.Begin();
        Assert.True(black.color.a < 0.1f);
        // The tram moves toward larger x during play.
        float x = tram.transform.position.x;
        Play.Seconds(1f);
        Assert.True(tram.transform.position.x > x);

        // A car's front touching the tram ends the game, spawns an explosion and stops the tram,
        // whose x no longer changes over the next second.
        Layout.Hit(car, tram.GetComponent<BoxCollider>());
        Assert.True(Object.FindObjectOfType<Victory>().hasGameFinished());
        Assert.True(Play.Exists("Explosion(Clone)"));
        x = tram.transform.position.x;
        Play.Seconds(1f);
        Assert.Equal(x, tram.transform.position.x);
        Play.NoExceptions();
    }
}
