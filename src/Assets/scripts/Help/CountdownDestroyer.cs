using UnityEngine;

public class CountdownDestroyer : MonoBehaviour {
    public float countdown;
    float timer;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(countdown < timer)
        {
            Destroy(gameObject);
        }
        timer += Time.deltaTime;
	}
}
