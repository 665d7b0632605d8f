/*
 * Tracks a bus that gathers students from a set of destinations and signals victory once enough
 * have been collected. setDestinations must be called before studentCollected, because it supplies
 * the destination array, the target count and the Victory reference. Start supplies the sound
 * player and spawner, which studentCollected also uses. Update accumulates a difficulty-scaled
 * timer that enterSchool checks before detaching the bus from its convoy.
 */
using UnityEngine;

public class Bus : MonoBehaviour {

    GameObject[] students;
    float[] studentCooldownTimers;
    int studentsCollected;
    int maxStudentsToCollect;
    int currentDestination;
    bool allStudentsGathered;
    Victory victoryScreen;
    float timer;
    PlaySounds soundPlayer;
    float difficultyCoefficient;
    Transform studentSpawner;
    public GameObject jumperStudent;

    // Use this for initialization
    void Start () {
        difficultyCoefficient = GameData.getDifficultyCoefficient();
        soundPlayer = GameObject.Find("Audio").GetComponent<PlaySounds>();
        soundPlayer.playSound(GameData.SoundType.SCHOOL_FINISHED);
        studentSpawner = transform.Find("StudentSpawner");
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled time: with a coefficient of 1.5 the timer passes 2 after about 1.33 real seconds.
        timer += Time.deltaTime * difficultyCoefficient;
    }

    public void setDestinations(GameObject[] destinations, int maxNumberOfStudents)
    {
        students = destinations;
        maxStudentsToCollect = maxNumberOfStudents;
        victoryScreen = GameObject.Find("Game Manager").GetComponent<Victory>();
    }

    public void studentCollected(GameObject student)
    {
        soundPlayer.playSound(GameData.SoundType.STUDENT_GATHERED);
        //Cooldown visited school.
        for (int x = 0; x < students.Length; x++) {
            // A destination matches when its parent object is the student passed in, and it is
            // that parent that gets deactivated.
            if (students[x].transform.parent.gameObject == student) {
                students[x].transform.parent.gameObject.SetActive(false);
            }
        }
        studentsCollected++;
        //All students visited school show victory screen.
        if (studentsCollected == maxStudentsToCollect) {
            allStudentsGathered = true;
            victoryScreen.enoughStudentsGathered(allStudentsGathered);
            //Cooldown visited school.
            for (int x = 0; x < students.Length; x++)
            {
                // Once the target is reached, every destination's parent is switched off, so none
                // can be visited again.
                students[x].transform.parent.gameObject.SetActive(false);
            }
        }
        //Show gathered student icon.
        Instantiate(jumperStudent, studentSpawner.position, transform.rotation);
    }

    public void enterSchool()
    {
        //remove bus chain.
        if (timer > 2 && GetComponent<CarMovement>().getPreviousCar() != null)
        {
            CarMovement current = GetComponent<CarMovement>();
            current.getPreviousCar().cancelMemberOfConvoy();
            current.transform.Find("Egzoz").gameObject.SetActive(false);
        }
    }
}
