/*
 * A UI button that passes double-speed toggles to Victory and swaps its icon: setImage shows
 * iconOff when activated and iconOn otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedButton : MonoBehaviour {
	public Sprite iconOn, iconOff;
	Victory victory;
	Image icon;

	// Use this for initialization
	void Start () {
		victory = FindObjectOfType<Victory> ();
		icon = GetComponent<Image> ();
	}

	public void setDoubleSpeed(bool value) {
		victory.setDoubleSpeed (value);
	}

	public void setImage(bool activated) {
		icon.sprite = activated ? iconOff : iconOn;
	}
	
}
