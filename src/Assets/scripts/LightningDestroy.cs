using UnityEngine;

public class LightningDestroy : MonoBehaviour {

    private float timer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        if (timer > 1)
        {
            Destroy(this.gameObject);
        }

        timer += Time.deltaTime;
	}
}
