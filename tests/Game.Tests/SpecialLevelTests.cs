// The special levels: the school bus, the hospital's ambulance, the thief and police,
// the chosen circle and beat-the-clock, each on a small layout in a level whose levels.xml stars hold
// that condition beside MAX_TAP (won with no tap): three stars with the condition, two without it.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks each special level the same way: a level is entered with a setup delegate that builds two
/// average cars plus that level's special objects, the captured cars are passed through
/// Layout.Live, and play begins. Each test then drives the special behaviour through frames,
/// simulated collisions or waits. Finally Stars joins the two average cars and reads the star count
/// the level saved. Every theory pairs a case that meets the level's condition, expecting three
/// stars, with one that misses it, expecting two.
/// </summary>
public class SpecialLevelTests
{
    /// <summary>A special car of the player's car prefab, parked at angle 0 of a circle of radius 5 and disabled until its script starts it.</summary>
    private static CarMovement Parked(GameData.CarType type, GameObject circle)
    {
        CarMovement car = Layout.Car(type, 0, circle, 0f);
        car.transform.position = circle.transform.position + new Vector3(0f, 0f, 5f);
        // Disabled so the car stays parked until its special script enables it; the tests assert
        // it is still disabled after Begin and then wait for it to become enabled.
        car.enabled = false;
        return car;
    }

    /// <summary>Joins the two average cars: the convoy completes and the level's stars are saved.</summary>
    private static int Stars(CarMovement[] cars, int world, int level)
    {
        // Joining the two cars completes the convoy, and the two seconds that follow give the
        // level time to finish and save its stars.
        Layout.RunInto(cars[0], cars[1]);
        Play.Seconds(2f);
        Play.NoExceptions();
        // Stars are stored 30 per world, so world 2, level 12 reads index (2 - 1) * 30 + 12 - 1 =
        // 41.
        return PlayerPrefsX.GetIntArray("stars")[(world - 1) * 30 + level - 1];
    }

    [Theory]
    [InlineData(2, 3)]
    [InlineData(1, 2)]
    public void SchoolStartsTheBusAfterItsCountdownAndEnoughStudentsWinTheBusStar(int collected, int stars)
    {
        CarMovement[] cars = null;
        CarMovement bus = null;
        GameObject[] stops = new GameObject[2];
        Layout.Enter(1, 24, delegate
        {
            cars = Layout.TwoCars();
            bus = Parked(GameData.CarType.SCHOOL_BUS, cars[0].activeCircle);
            // The Bus component starts disabled and is given the JumperStudent prefab, so School
            // controls when the bus starts.
            bus.gameObject.AddComponent<Bus>().enabled = false;
            bus.GetComponent<Bus>().jumperStudent = Scenes.Prefab("JumperStudent");
            for (int i = 0; i < 2; i++)
            {
                stops[i] = new GameObject("BusStop");
                GameObject student = stops[i].transform.Find("Student").gameObject;
                student.tag = "Student";
                student.AddComponent<BoxCollider>();
            }
            School school = bus.gameObject.AddComponent<School>();
            school.circle = cars[0].activeCircle;
            // With a spawn time of 3 s, the five-second wait below covers the countdown with
            // margin.
            school.spawnTime = 3f;
            school.maxNumberOfStudents = 2;
        });
        cars = Layout.Live(cars);
        Layout.Begin();
        Assert.NotNull(Object.FindObjectOfType<CountdownText>());
        Assert.False(bus.enabled);
        Assert.False(stops[0].activeSelf);
        // The bus becomes enabled once the countdown ends; after that the countdown text is gone
        // and the stops are shown.
        Play.Until(() => bus.enabled, 5f);
        Play.Frames(2);
        Assert.Null(Object.FindObjectOfType<CountdownText>());
        Assert.True(stops[1].activeSelf);

        for (int i = 0; i < collected; i++)
        {
            // Each hit is simulated by sending OnCollisionEnter to the bus's Front child with the
            // student's collider. Collecting both students earns the bus star, while collecting
            // one does not.
            bus.transform.Find("Front").SendMessage("OnCollisionEnter", new Collision(stops[i].transform.Find("Student").GetComponent<BoxCollider>()));
        }
        Play.Frames(1);
        // In both cases at least the first student is collected, so its stop must be hidden.
        Assert.False(stops[0].activeSelf);
        Assert.Equal(stars, Stars(cars, 1, 24));
    }

    [Theory]
    [InlineData(20f, 3)]
    [InlineData(3f, 2)]
    public void HospitalSpawnsTheAmbulanceWhichWinsItsStarBackBeforeItsTime(float finishTime, int stars)
    {
        CarMovement[] cars = null;
        CarMovement ambulance = null;
        Layout.Enter(2, 12, delegate
        {
            cars = Layout.TwoCars();
            ambulance = Parked(GameData.CarType.AMBULANCE, cars[0].activeCircle);
            ambulance.gameObject.AddComponent<Ambulance>().enabled = false;
            GameObject cross = new GameObject("RedCross");
            cross.tag = "Cross";
            cross.AddComponent<MeshRenderer>();
            Hospital hospital = ambulance.gameObject.AddComponent<Hospital>();
            hospital.circle = cars[0].activeCircle;
            hospital.spawnTime = 2f;
            hospital.finishTime = finishTime;
        });
        cars = Layout.Live(cars);
        Layout.Begin();
        Assert.NotNull(Object.FindObjectOfType<CountdownText>());
        Assert.False(ambulance.enabled);
        Play.Until(() => ambulance.enabled, 3f);
        Assert.True(GameObject.FindGameObjectWithTag("Cross").GetComponent<MeshRenderer>().enabled);
        // The ambulance's time is the finish time divided by 1.15, so 20 s gives about 17.4 s and
        // 3 s gives about 2.6 s, compared to one decimal place.
        Assert.Equal(finishTime / 1.15f, ambulance.GetComponent<Ambulance>().getRemainingTime(), 1);
        Play.Until(() => Object.FindObjectOfType<CountdownText>() == null, 20f);
        // The star is earned exactly when time is still left once the countdown text has
        // disappeared.
        Assert.Equal(stars == 3, ambulance.GetComponent<Ambulance>().getRemainingTime() > 0f);
        Assert.Equal(stars, Stars(cars, 2, 12));
    }

    [Theory]
    [InlineData(true, 3)]
    [InlineData(false, 2)]
    public void ThiefStarNeedsThePoliceRightBehindTheThiefAtTheEnd(bool caught, int stars)
    {
        CarMovement[] cars = null;
        CarMovement thief = null;
        CarMovement police = null;
        Layout.Enter(2, 2, delegate
        {
            cars = Layout.TwoCars();
            // The thief and the police car are placed 30 degrees apart on the same circle.
            thief = Layout.Car(GameData.CarType.THIEF, 0, cars[0].activeCircle, 300f);
            thief.name = "Car_Special_Thief";
            police = Layout.Car(GameData.CarType.POLICE, 0, cars[0].activeCircle, 330f);
        });
        cars = Layout.Live(cars);
        Layout.Begin();
        if (caught)
        {
            // Running the police car into the thief gives the caught case; without it, the thief
            // star is missed.
            Layout.RunInto(thief, police);
        }
        Assert.Equal(stars, Stars(cars, 2, 2));
    }

    [Theory]
    [InlineData(true, 3)]
    [InlineData(false, 2)]
    public void ChosenCircleStarNeedsTheConvoyToFinishOnTheMarkedCircle(bool onIt, int stars)
    {
        CarMovement[] cars = null;
        Layout.Enter(1, 22, delegate
        {
            cars = Layout.TwoCars();
            if (!onIt)
            {
                // Moving the win circle 20 units away makes the convoy finish off the marked
                // circle.
                Object.FindObjectOfType<Victory>().winCircle = Layout.Circle(new Vector3(20f, 0f, 0f), 5f);
            }
        });
        cars = Layout.Live(cars);
        GameObject holo = GameObject.Find("HoloroadSmall(Clone)");
        // The small holoroad marks the win circle, so its x position must match the circle's.
        Assert.Equal(Object.FindObjectOfType<Victory>().winCircle.transform.position.x, holo.transform.position.x);
        Layout.Begin();
        Assert.Equal(stars, Stars(cars, 1, 22));
    }

    [Theory]
    [InlineData(54f, 3)]
    [InlineData(58f, 2)]
    public void BeatTheClockCountsDownTheLevelTimeOverTheDifficultyAndIsLostAfter(float seconds, int stars)
    {
        CarMovement[] cars = null;
        Layout.Enter(2, 1, () => cars = Layout.TwoCars());
        cars = Layout.Live(cars);
        Layout.Begin();
        Text timer = GameObject.Find("Canvas/TimerText").GetComponent<Text>();
        Assert.True(timer.enabled);
        Assert.Equal("56", timer.text); // 65 s / 1.15 = 56.5 s, half a second gone
        Play.Seconds(seconds);
        // The timer stays shown while time remains: 54 s is before the 56 s limit, and 58 s is
        // after it, which also costs the third star.
        Assert.Equal(seconds < 56f, timer.enabled);
        Assert.Equal(stars, Stars(cars, 2, 1));
    }
}
