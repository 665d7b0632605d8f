/*
 * Lets the player spend a lifter to raise one car off the road for a short time. A tap on the
 * button toggles choosing mode, which shows a stable hint text and is reported to SlowGame. While
 * choosing, a click whose ray hits a car's GravitySphere collider lifts that car, spends a lifter
 * and saves the new count to DataHolder. manageLift then moves the car up for two seconds and back
 * down to road height, one car at a time.
 */
using UnityEngine;
using UnityEngine.UI;

// the lifter: a tap on the button starts choosing a car, a tap on a car lifts it off the road for a moment,
// out of its convoy (cars at another height leave the convoy, CarMovement)
public class GravityButton : MonoBehaviour {
	Text text;
	int totalLifters;
	bool choosing;

	/// <summary>
	/// The car rises to 1.5, and after 2 seconds sinks back to 0.054, moving at 6 units a second,
	/// so the climb from the road takes about 0.24 seconds.
	/// </summary>
	const float LIFT_HEIGHT = 1.5f;
	const float LIFT_SPEED = 6f;
	const float LIFT_TIME = 2f;
	const float ROAD_HEIGHT = 0.054f;

	CarMovement liftedCar;
	float liftTimer;

	DataHolder dataHolder;
	PassMenuValues passMenuValues;
	PlaySounds soundPlayer;
	ShowError showError;
	ParseXML parser;
	SlowGame slowGame;
	Victory victory;

	void Awake() 
	{
		dataHolder = FindObjectOfType<DataHolder>();
		passMenuValues = FindObjectOfType<PassMenuValues>();
		totalLifters = dataHolder.lifters;
		text = transform.Find("Text").GetComponent<Text>();
		text.text = totalLifters.ToString();
	}

	void Start()
	{
		soundPlayer = FindObjectOfType<PlaySounds>();
		showError = FindObjectOfType<ShowError>();
		parser = FindObjectOfType<ParseXML>();
		slowGame = FindObjectOfType<SlowGame>();
		victory = FindObjectOfType<Victory>();
	}

	// UI button
	public void clickGravity() {
		if(choosing) {
			stopChoosing();
		}
		else if(totalLifters > 0) {
			choosing = true;
			showError.showStableText(parser.getGravityButtonSelectACarName());
			if(slowGame != null) {
				slowGame.gravityHasBeenActivated(true);
			}
		}
		else {
			showError.showTimedText(parser.getNeedLifterText());
		}
	}

	void Update() 
	{
		if(choosing && Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) {
				CarMovement car = hit.collider.GetComponentInParent<CarMovement>();
				// A click is ignored while another car is still lifted or once the game has
				// finished.
				if(car != null && hit.collider.name == "GravitySphere" && liftedCar == null && !victory.hasGameFinished()) {
					liftCar(car);
				}
			}
		}
		manageLift();
	}

	private void liftCar(CarMovement car) {
		stopChoosing();
		liftedCar = car;
		liftTimer = 0;
		totalLifters--;
		dataHolder.lifters = totalLifters;
		text.text = totalLifters.ToString();
		passMenuValues.increaseLifterNumberOnThisLevel();
		soundPlayer.playSound(GameData.SoundType.SOUND_LIFTER_CAR_SELECTION);
		GetComponent<Animator>().SetTrigger("Bump");
	}

	private void stopChoosing() {
		choosing = false;
		showError.hideStableText();
		if(slowGame != null) {
			slowGame.gravityHasBeenActivated(false);
		}
	}

	private void manageLift() {
		if(liftedCar == null) {
			return;
		}
		liftTimer += Time.deltaTime;
		float height = liftTimer < LIFT_TIME ? LIFT_HEIGHT : ROAD_HEIGHT;
		Vector3 position = liftedCar.transform.position;
		liftedCar.transform.position = new Vector3(position.x, Mathf.MoveTowards(position.y, height, LIFT_SPEED * Time.deltaTime), position.z);
		// The exact comparison holds because MoveTowards returns the target itself once it is
		// within reach.
		if(liftTimer >= LIFT_TIME && liftedCar.transform.position.y == ROAD_HEIGHT) {
			liftedCar = null;
		}
	}

	public bool isChoosing() {
		return choosing;
	}

	/// <summary>
	/// Rereads the lifter count from DataHolder so that the button shows a count changed elsewhere.
	/// </summary>
	public void updateGravityNumberForTutorial() {
		totalLifters = dataHolder.lifters;
		text.text = totalLifters.ToString();
	}
}
