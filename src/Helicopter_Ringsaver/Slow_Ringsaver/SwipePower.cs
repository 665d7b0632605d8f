/*
 * Empty component: its Start and Update callbacks do no work.
 */
using UnityEngine;

public class SwipePower : MonoBehaviour {


	void Start () {
	
	}
	
	void Update () {
	
	}
}
