using UnityEngine;

public class BalloonFly : MonoBehaviour {

    public float speed;
    const float HEIGHT = 30f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        transform.Translate(0, speed * Time.deltaTime, 0);
        if (transform.position.y > HEIGHT) {
            Destroy(gameObject);
        }
	}
}
