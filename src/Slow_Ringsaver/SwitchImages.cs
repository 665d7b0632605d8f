/*
 * Rotates each switch to its configured angle and gives its "clicker" child the matching sprite.
 * The angles and images arrays are parallel to switches and must be at least as long.
 */
using UnityEngine;

public class SwitchImages : MonoBehaviour {
	public GameObject[] switches;
	public Sprite[] images;
	public float[] angles;
	
	// Use this for initialization
	void Start () 
	{
		
		for(int i = 0; i < switches.Length; i++) 
		{
			switches[i].transform.rotation = Quaternion.Euler(90f, angles[i], 0);
			switches[i].transform.Find("clicker").GetComponent<SpriteRenderer>().sprite = images[i];
		}
	}
	
	// Update is called once per frame
	void Update () {
		for(int i = 0; i < switches.Length; i++) 
		{
			// Reapplying the angle every frame undoes any rotation made elsewhere.
			switches[i].transform.rotation = Quaternion.Euler(90f, angles[i], 0);
		}
	}
}
