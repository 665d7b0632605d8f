/*
 * Fades every material on the first child's mesh after startFading is called, then destroys the
 * object.
 */
using UnityEngine;

public class StudentFade : MonoBehaviour {
	MeshRenderer meshRenderer;

	bool fading;

	float timer;

	const float FADE_TIME = 1.0f;
	
	void Start () {
		meshRenderer = transform.GetChild (0).GetComponent<MeshRenderer> ();
	}
	
	void Update ()
	{
		if (fading) 
		{
			for (int i = 0; i < meshRenderer.materials.Length; i++) 
			{
				// Alpha falls by one unit per second, so an opaque material is nearly transparent
				// when the timer passes FADE_TIME.
				float fadeValue = 1.0f * Time.deltaTime;
				Color matCol = meshRenderer.materials [i].color;
				matCol = new Color (matCol.r, matCol.g, matCol.b, matCol.a - fadeValue);
				
				meshRenderer.materials [i].color = matCol;
			}

			timer += Time.deltaTime;
			if(timer > FADE_TIME) {
				Destroy(gameObject);
			}
		}
	}

	public void startFading() {
		fading = true;
	}
}
