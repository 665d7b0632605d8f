using UnityEngine;

public class LookAtCamera : MonoBehaviour {

    Transform cameraTrans;

	// Use this for initialization
	void Start () {

        cameraTrans = Camera.main.transform;
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {

        transform.LookAt(cameraTrans);
	
	} 
}
