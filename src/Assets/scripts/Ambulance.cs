/*
 * Counts down from the time given to initialize and tells Victory whether the ambulance returned
 * to its starting point in time. A return counts only after the ambulance has first been more than
 * 2 units away and then comes within 1 unit. Nothing runs before initialize. finish stops the
 * count, destroys the countdown text and reports a single result.
 */
using UnityEngine;

// the ambulance leaves the hospital and must come back to it before its time runs out
public class Ambulance : MonoBehaviour
{
    private const float HOSPITAL_REACH_DISTANCE = 1f;
    private const float HOSPITAL_LEAVE_DISTANCE = 2f;

    private float remainingTime;
    private bool running;
    private bool leftHospital;
    private Vector3 hospital;
    private GameObject countdownText;

    public void initialize(float finishTime)
    {
        remainingTime = finishTime;
        running = true;
        leftHospital = false;
        // Hospital sits on the ambulance itself (Hospital.cs): the hospital is where the ambulance starts
        hospital = transform.position;
        countdownText = Instantiate(Resources.Load<GameObject>("CountdownText"));
        countdownText.GetComponent<CountdownText>().initialize(CountdownText.CountdownType.AMBULANCE, gameObject);
    }

    public float getRemainingTime()
    {
        return remainingTime;
    }

    void FixedUpdate()
    {
        if (!running)
        {
            return;
        }
        remainingTime -= Time.deltaTime;
        float distance = Vector3.Distance(transform.position, hospital);
        // Between 1 and 2 units from the start, the ambulance neither counts as having left nor as
        // having returned. A car that drifts 1.5 units and comes back does not finish.
        if (distance > HOSPITAL_LEAVE_DISTANCE)
        {
            leftHospital = true;
        }
        // The return is tested before the clock, so arriving on the very step the time runs out
        // still counts as in time.
        if (leftHospital && distance < HOSPITAL_REACH_DISTANCE)
        {
            finish(true);
        }
        else if (remainingTime <= 0)
        {
            // The remaining time is clamped so getRemainingTime never reports a negative value
            // after a loss.
            remainingTime = 0;
            finish(false);
        }
    }

    private void finish(bool inTime)
    {
        running = false;
        Destroy(countdownText);
        FindObjectOfType<Victory>().ambulanceInTime(inTime);
    }
}
