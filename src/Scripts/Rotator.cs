/*
 * Spins a UI element about its z axis at speedAngle degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	public float speedAngle;

	private RectTransform rect;

	private void Start ()
	{
		rect = GetComponent<RectTransform>();

	}

	void Update ()
	{
		rect.Rotate (0, 0, speedAngle * Time.deltaTime);
	}

}
