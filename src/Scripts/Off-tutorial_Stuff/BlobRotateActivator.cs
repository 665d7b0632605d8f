/*
 * Each frame, shows the sprite only while its parent is above y = -0.5 and its own x rotation lies
 * between 55 and 125 or between 235 and 305 degrees.
 */
using UnityEngine;

public class BlobRotateActivator : MonoBehaviour {

    SpriteRenderer blob;

	// Use this for initialization
	void Start () {
        blob = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        if (transform.parent.position.y > -0.5f) {
            blob.enabled = true;
            // Alpha falls as the parent rises: at parent y 0.2 the alpha is 0.8.
            blob.color = new Color(blob.color.r, blob.color.g, blob.color.b, (1 - transform.parent.position.y));
            if ((transform.eulerAngles.x > 235 && transform.eulerAngles.x < 305) || (transform.eulerAngles.x > 55 && transform.eulerAngles.x < 125)) {
                blob.enabled = true;
            } else {
                blob.enabled = false;
            }
        } else {
            blob.enabled = false;
        }
    }

    public void enableBlob(bool value)
    {
        // The renderer is fetched again so this works even if it is called before Start.
        blob = GetComponent<SpriteRenderer>();
        blob.enabled = value;
    }
}
