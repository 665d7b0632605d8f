/*
 * Animates a short-lived effect that slides backward along its own z axis at speed units per
 * second while its first child rises above it, then destroys itself once about one second has
 * passed.
 */
using UnityEngine;

public class Money : MonoBehaviour
{
    private float childDistance;
    private GameObject moneyChild; 
    private float timer;
    private Vector3 velocity;
    public  float speed; 

    void Start ()
    {
        moneyChild = transform.GetChild(0).gameObject;
        moneyChild.transform.position = transform.position;
    }

    void FixedUpdate ()
    {
        if (timer < 1f)
        {
            timer += Time.deltaTime;
            // The child rises half a unit per second, ending about 0.5 units above the parent
            // after one second.
            childDistance += (Time.deltaTime * 0.5f);
            transform.Translate(Vector3.back * speed * Time.deltaTime, Space.Self);
            moneyChild.transform.position = transform.position + new Vector3(0,childDistance,0);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
