/*
 * Lets the player slow time by swiping down, spending one stored slower per slow. Update reads the
 * drag and calls clickSlow. clickSlow then updates the count, DataHolder, the label, the effects
 * and the level statistics. Each frame, manageSlow holds the time scale at SLOW_RATIO until
 * SLOW_TIME runs out or the game finishes, and then restores normal speed. Pausing always forces
 * the time scale to zero. Swipes are ignored during double speed and while the gravity control is
 * choosing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlowGame : MonoBehaviour {
	Text text;
	int totalSlowers;
	
	bool isSlowed;
	
	const float SLOW_RATIO = 0.15f;
	const float SLOW_TIME = 0.9f;
	float slowTimer;
	
	PauseMenu pausePanel;
	Victory victory;
	PlaySounds soundPlayer;
	
	Animator animator;
	
	bool selectingGravityCar;
	
	float mousePosY;
	float oldMousePosY;
	
	GravityButton gravity;
	
	//Prevents a double slow if the user swipes too fast
	float reenabledTimer;
	
	public GameObject particleEffect;
	
	PassMenuValues passMenuValues;
	
	DataHolder dataHolder;

	GameObject speedButton;

	bool isTutorial;

	void Awake() 
	{
		dataHolder = FindObjectOfType<DataHolder> ();
		animator = GameObject.Find ("Main Camera").GetComponent<Animator>();
		pausePanel = FindObjectOfType<PauseMenu>();
		gravity = FindObjectOfType<GravityButton>();
		passMenuValues = FindObjectOfType<PassMenuValues>();
		totalSlowers = dataHolder.slowers;
		text = transform.Find("Text").GetComponent<Text>();
		victory = FindObjectOfType<Victory>();
		text.text = totalSlowers.ToString();
		soundPlayer = GameObject.Find("Audio").GetComponent<PlaySounds>();

		speedButton = FindObjectOfType<SpeedButton> ().gameObject;
		
		// The world is the number between index 5 and the first underscore. The level is parsed
		// from a substring offset by the same split.
		string worldLevel = Application.loadedLevelName;
		int worldLevelSplit = worldLevel.IndexOf("_");
		
		//Gets current world and level
		int world = int.Parse(worldLevel.Substring(5, worldLevelSplit - 5));
		int level = int.Parse(worldLevel.Substring(11 + (worldLevelSplit - 5), worldLevel.Length - worldLevel.LastIndexOf('l') - 1));

		victory = FindObjectOfType<Victory>();
		if(world == 1 && level <= 6) {
			// Destroy is deferred until the end of the frame, so the rest of Awake still runs for
			// world 1 levels up to 6.
			Destroy(gameObject);
		}

		isTutorial = FindObjectOfType<TutorialLevel14> () != null;
	}
	
	void Start() 
	{
	}
	
	
	
	void Update() 
	{
		manageSlow();
		if(!victory.isDoubleSpeed()) {
			if(Input.GetMouseButtonDown(0)) {
				mousePosY = Input.mousePosition.y;
				oldMousePosY = mousePosY;
			}
			else if(Input.GetMouseButton(0)) {
				mousePosY = Input.mousePosition.y;
				// The drag is measured per frame, because oldMousePosY is reset every frame. On a
				// 1080-pixel screen the finger must move down more than 64.8 pixels within a
				// single frame.
				if(oldMousePosY - mousePosY > Screen.height * 0.06f && !victory.hasGameFinished()) {
					if(gravity == null || gravity != null && !gravity.isChoosing()) {
						//Check if enough time has passed to prevent fast double click slow
						if(reenabledTimer > SLOW_RATIO || isTutorial) {
							clickSlow();
							reenabledTimer = 0;
						}
					}
				}
				oldMousePosY = mousePosY;
			}
			
		}
		
		// This counts scaled time, so it grows more slowly while the game is slowed.
		reenabledTimer += Time.deltaTime;
	}

	
	void manageSlow() 
	{
		if(!pausePanel.isPaused()) {
			
			if(isSlowed) {
				// Time.deltaTime is scaled, so at a scale of 0.15 the 0.9 limit lasts about 6 real
				// seconds.
				slowTimer += Time.deltaTime;
				
				if(victory.hasGameFinished()) {
					isSlowed = false;
				}
				
				//if slow time is over or the game has finished
				if(slowTimer > SLOW_TIME || !isSlowed) {
					slowTimer = 0;
					isSlowed = false;
					animator.SetTrigger("Unslow");
					speedButton.SetActive(true);
					soundPlayer.playSound(GameData.SoundType.UNSLOW);
					Time.timeScale = 1;
					
				}
				else if (!selectingGravityCar) {
					//slows the time
					Time.timeScale = SLOW_RATIO;
				}
				
			}
		}
		else {
			// Pausing overrides any slow. The slow timer does not advance while paused.
			Time.timeScale = 0;
		}
	}
	
	void OnEnable() 
	{
		mousePosY = oldMousePosY;
		// Resetting the timer blocks an immediate slow right after the object is re-enabled.
		reenabledTimer = 0;
	}
	
	public void clickSlow() {
		if(!isSlowed) {
			
			if(totalSlowers > 0) {
				slowTimer = 0;
				isSlowed = true;
				totalSlowers--;
				
				soundPlayer.playSound(GameData.SoundType.SLOW);
				
				animator.SetTrigger("Slow");

				speedButton.SetActive(false);

				GetComponent<Animator>().SetTrigger("Bump");
				
				// The decremented count is written back to DataHolder before PlayerPrefs.Save
				// flushes stored preferences.
				dataHolder.slowers = totalSlowers;
				text.text = totalSlowers.ToString();
				PlayerPrefs.Save();
				
				//Particle effect
				Vector3 instPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 40));
				
				Instantiate(particleEffect, instPos, new Quaternion());
				
				passMenuValues.increaseSlowerNumberOnThisLevel();
			}
			else {
				ParseXML parse = FindObjectOfType<ParseXML>();
				string text = parse.getNeedSlowerText();
				
				
				FindObjectOfType<ShowError>().showTimedText(text);
			}
			
		}
		
	}
	
	public void gravityHasBeenActivated(bool active) 
	{
		selectingGravityCar = active;
	}
	
	public bool isGameSlowed () 
	{
		return isSlowed;
	}
	
	public void updateSlowerNumberForTutorial () {
		totalSlowers = dataHolder.slowers;
		text.text = totalSlowers.ToString();
	}
}
