/*
 * Keeps a running timer that resets each time it passes a randomly chosen interval, and then draws
 * the next interval.
 */
using UnityEngine;

public class ContiniousSparks : MonoBehaviour {
    float time = 0.3f;
    float timer = 0.0f;

    public bool tram = false;
	// Use this for initialization
	void Start () {
        time = UnityEngine.Random.Range(0.3f, 1.5f);
	}
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        if(timer > time)
        {
            timer = 0.0f;
            // Trams get gaps of 0.3 to 2.7 s and others get 0.1 to 0.3 s, while the first gap from
            // Start is 0.3 to 1.5 s.
            if(tram)
            {
                time = UnityEngine.Random.Range(0.3f, 2.7f);
            }
            else
            {
                time = UnityEngine.Random.Range(0.1f, 0.3f);
            }
            
        }
	}
}
