using UnityEngine;

// a tram running along its rails (the waypoints given in the scene), back and forth; paused when the level is lost
public class TramMove : MonoBehaviour
{
    public Transform[] waypoints;
    public float speed = 3f;
    private int targetIndex;
    private int step = 1;
    private bool paused;

    public void pause(bool paused)
    {
        this.paused = paused;
    }

    void FixedUpdate()
    {
        if (paused || waypoints == null || waypoints.Length < 2)
        {
            return;
        }
        Vector3 target = waypoints[targetIndex].position;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if (Vector3.Distance(transform.position, target) > 0.001f)
        {
            transform.LookAt(target);
        }
        else
        {
            if (targetIndex + step < 0 || targetIndex + step >= waypoints.Length)
            {
                step = -step;
            }
            targetIndex += step;
        }
    }
}
