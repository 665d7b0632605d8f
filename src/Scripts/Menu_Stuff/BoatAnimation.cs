/*
 * At startup, sets the Animator's Move flag from the inspector value and scales its playback speed
 * by moveSlowCoefficient, so 0.5 plays at half speed.
 */
using UnityEngine;

public class BoatAnimation : MonoBehaviour {

    public bool move;
    public float moveSlowCoefficient;

	// Use this for initialization
	void Start () {
		if (move)
        {
            GetComponent<Animator>().SetBool("Move", true);
        } else
        {
            GetComponent<Animator>().SetBool("Move", false);
        }
        GetComponent<Animator>().speed = moveSlowCoefficient;
    }
}
