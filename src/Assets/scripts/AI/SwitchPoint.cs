/*
 * Each fixed step, while this switch is active, it starts a corner for any car on one of its two
 * circles that is within 2.5 degrees ahead of the switch. It then records itself as that car's
 * last switch. A tap reaches it through toggle, which flips this switch and gives its peer the
 * same state. showState dims the clicker sprite to 0.4 alpha while the switch is off.
 * startSwitchFade fades the clicker out over FADE_TIME and turns off the collider, so raycasts
 * stop hitting it.
 */
using UnityEngine;
using System.Collections.Generic;

// a switch where two circles meet; when it is active, a car reaching it takes the corner to the other circle
public class SwitchPoint : MonoBehaviour {
	public enum SwitchType { OneSwitch, ParkingSwitch };

	public GameObject circle1;
	public GameObject circle2;
	public GameObject peerSwitchPoint;
	public bool quarterRoad;
	public bool inverseSwitch;
	public SwitchType parkingSwitch;
	[SerializeField]
	private bool switchActive;

	// the corner takes 5 degrees of the circle (CarMovement: neededCornerTime = time / 72), the circle changes at its half
	private const float CORNER_START_ANGLE = 2.5f;
	// the same switch is taken once a pass
	private const float SAME_SWITCH_WAIT = 1f;
	private const float FADE_TIME = 1f;

	private Objects objects;
	private SpriteRenderer clicker;
	private bool fading;
	private float fadeTimer;

	void Start () {
		// Start needs an object named "Game Manager" carrying Objects and a child named "clicker"
		// with a SpriteRenderer; either missing throws here.
		objects = GameObject.Find("Game Manager").GetComponent<Objects>();
		clicker = transform.Find("clicker").GetComponent<SpriteRenderer>();
		showState();
	}

	void FixedUpdate () {
		List<CarMovement> cars = objects.getCars();
		// While the switch is off, no car is checked, so every car stays on its current circle.
		if (!switchActive || cars == null) {
			return;
		}
		for(int i = 0;i < cars.Count;i++) {
			CarMovement car = cars[i];
			// Cars already in a corner are skipped so a running corner is not restarted by the
			// next step.
			if(car == null || !car.enabled || car.isTakingCorner()) {
				continue;
			}
			if(car.activeCircle != circle1 && car.activeCircle != circle2) {
				continue;
			}
			// The car that last took this switch is kept off it until its reverse timer reaches
			// SAME_SWITCH_WAIT.
			if(car.getLastSwitch() == gameObject && car.getReverseTimer() < SAME_SWITCH_WAIT) {
				continue;
			}
			Circle circle = car.activeCircle.GetComponent<Circle>();
			// The angle is measured forward in the car's direction. For a clockwise car at 88° and
			// a switch at 90°, ahead is 2, so it turns. At 92° the difference is -2, which becomes
			// 358, so it does not.
			float ahead = GameData.getAcuteAngleDifference(car.getAnglePosition(), getAnglePosition(circle), car.getDirectionCircle());
			if(ahead <= CORNER_START_ANGLE) {
				takeCorner(car, circle);
			}
		}
	}

	private void takeCorner(CarMovement car, Circle circle) {
		circle.adjustTakeCorner(car, inverseSwitch, quarterRoad);
		car.startTakingCorner(circle1, circle2);
		car.assignTheLastSwitchPoint(gameObject);
	}

	void Update () {
		if(fading) {
			fadeTimer += Time.deltaTime;
			Color color = clicker.color;
			// Alpha goes from 1 to 0 across FADE_TIME: at fadeTimer 0.5 it is 0.5. Lerp clamps
			// past the end, so the sprite is at 0 before it is disabled.
			clicker.color = new Color(color.r, color.g, color.b, Mathf.Lerp(1, 0, fadeTimer / FADE_TIME));
			if(fadeTimer > FADE_TIME) {
				fading = false;
				clicker.enabled = false;
			}
		}
	}

	public float getAnglePosition(Circle circle) {
		return circle.getAngleOfObject(gameObject);
	}

	public bool isSwitchActive() {
		return switchActive;
	}

	// a tap changes the switch and its peer together
	public void toggle() {
		setActive(!switchActive);
		if(peerSwitchPoint != null) {
			// The peer is set to this switch's new state rather than flipped, so the pair agrees
			// afterward even if it disagreed before.
			peerSwitchPoint.GetComponent<SwitchPoint>().setActive(switchActive);
		}
	}

	private void setActive(bool active) {
		switchActive = active;
		showState();
	}

	private void showState() {
		// Before Start has found the clicker it is null and the colour is skipped; Start's own
		// showState applies it later.
		if(clicker != null) {
			Color color = clicker.color;
			clicker.color = new Color(color.r, color.g, color.b, switchActive ? 1f : 0.4f);
		}
	}

	public void startSwitchFade() {
		fading = true;
		fadeTimer = 0;
		GetComponent<SphereCollider>().enabled = false;
	}
}
