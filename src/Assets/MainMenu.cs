/*
 * Runs the main menu scene, where three worlds sit on a rotating environment that the player drags
 * or swipes between. Update reads the mouse, turns the environment directly while it is dragged,
 * and on release or a fast swipe calls setBackgroundTarget, which picks a world through shiftWorld
 * and starts a Slerp from startEnvironment to targetEnvironment that later frames advance through
 * rotationRatio. The click handlers check clickTimer and the environment's per-frame rotation
 * speed, store a zoomType and play a HUD zoom animation, and behaveAccordingToZoomType shows or
 * hides the matching panel. It also cycles hint texts, shows story panels once each through
 * PlayerPrefs flags, loads the garage scene and hands out claimable credits or energy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Shared scene object that stores the selected world number and how the menu was reached.
	/// </summary>
	private PassMenuValues menuValues;
	/// <summary>
	/// Seconds since the scene started; the click handlers reject input while it is 0.15 or less.
	/// </summary>
	private float clickTimer;
	private int numberOfStars;
	private PlaySounds soundPlayer;
	/// <summary>
	/// hintTimer counts up to hintTime, which setHints derives from the length of the current hint.
	/// </summary>
	private float hintTimer;
	/// <summary>
	/// Parallel to hints: true marks a hint already shown in the current cycle, so setHints avoids
	/// repeating it.
	/// </summary>
	private bool[] hintsDone;
	private string[] hints;
	private string[] worldNames;
	/// <summary>
	/// Set only by powerUp; until then Update skips all hint, rotation and swipe handling.
	/// </summary>
	private bool poweredUp;
	private Vector2 initHintPosition;
	private GameObject hintsObject;
	private float hintTime;
	/// <summary>
	/// Selected world, 0 to 2; the environment angle and the title text both follow it.
	/// </summary>
	private int worldIndex;
	private Text title;
	private CanvasGroup onOffImage;
	private float onOffTimer;
	/// <summary>
	/// While true, Update fades the hint out and the on/off image in, then switches to a new hint
	/// after ON_OFF_HINT_SWITCH_TIME seconds.
	/// </summary>
	private bool onOffButtonClickedWhileActive;
	/// <summary>
	/// Seconds the on/off fade lasts before the next hint is set.
	/// </summary>
	private const float ON_OFF_HINT_SWITCH_TIME = 4;

	private AsyncOperation asyncLoad;
	private ZoomType zoomType;
	private Transform environment;
	private Quaternion targetEnvironment;
	private Quaternion startEnvironment;
	private bool environmentRotating;
	private float environmentRotationalSpeed;
	private float environmentOldRotation;
	/// <summary>
	/// Degrees between neighbouring worlds: world 0 sits at -20, world 1 at 0 and world 2 at 20.
	/// </summary>
	private const float ENVIRONMENT_ANGLE_CHANGE = 20;
	/// <summary>
	/// Drag limit factor: with 20 degrees between worlds, dragging is allowed up to 21.4 degrees
	/// either side of zero, and anything further is clamped back.
	/// </summary>
	private const float ENVIRONMENT_MAX_RATIO = 1.07f;
	/// <summary>
	/// Pixels of horizontal mouse movement in one frame that count as a fast swipe; Awake
	/// overwrites this initial value with 40.
	/// </summary>
	private float MIN_LIMIT_FOR_FAST_SWIPE = 70;
	/// <summary>
	/// Slerp parameter from 0 to 1 for the running environment rotation; it is reset to 0 when a
	/// rotation starts or ends.
	/// </summary>
	private float rotationRatio;
	private float oldMousePosX;
	private bool clickCancelled;
	private bool onMainMenu;
	private bool garageLoading;
	/// <summary>
	/// Time spent dragging since the last snap; clickWorld only opens the levels when it is under
	/// 0.15 seconds.
	/// </summary>
	private float enterLevelsClickTimer;
	private Levels levels;
	private bool returningFromLevels;
	/// <summary>
	/// After a drag is clamped at the outer limit, input is ignored for 0.5 seconds while this is
	/// set.
	/// </summary>
	private bool swipeMaxLimitPassedWaiting;
	private float swipeMaxLimitPassedTimer;
	/// <summary>
	/// True from a press until a release or the first fast swipe, so each press can trigger at most
	/// one fast-swipe world change.
	/// </summary>
	private bool onClick;
	private bool onFastSwipeRotation;
	private int currentUnlockedWorld;
	private Animator lockWorld;
	private Image loadingIcon;
	private bool onWorldVictoryAnimation;
	private ParseXML parser;
	private int[] stars;

	public Sprite[] zeroPoses;
	public GameObject storyPanel;
	private DataHolder dataHolder;
	/// <summary>
	/// reservedCredits and reservedEnergy hold the reward offered by showClaimWindow until
	/// clickClaimButton pays it out.
	/// </summary>
	private int reservedCredits;
	private int reservedEnergy;
	public GameObject claimCreditPopup;
	public GameObject claimEnergyPopup;
	private bool showingStoryImages;
	public GameObject fingerMenu;

	public enum ZoomType
	{
		LEVEL_MENU_ZOOM_IN,
		MARKET_MENU_ZOOM_IN,
		LEVEL_MENU_ZOOM_OUT,
		MARKET_MENU_ZOOM_OUT,
		PRELEVEL_ZOOM_IN,
		PRELEVEL_ZOOM_OUT,
		OPTIONS_ZOOM_IN,
		OPTIONS_ZOOM_OUT
	}

	public enum ZeroPose
	{
		WORRIED,
		DETERMINED,
		HAPPY_SIDE,
		HAPPY_STRAIGHT
	}

	/// <summary>
	/// Runs before Start: it sums stars, finds the shared scene objects and picks the starting
	/// world, either from PassMenuValues when returning from a level to the prelevel or from the
	/// last played world.
	/// </summary>
	private void Awake ()
	{
		MIN_LIMIT_FOR_FAST_SWIPE = 40;

		stars = PlayerPrefsX.GetIntArray ("stars");
		onOffImage = GameObject.Find ("OnOff").GetComponent<CanvasGroup> ();
		onOffImage.transform.Find ("Glow").GetComponent<Animator> ().SetTrigger ("Start");
		loadingIcon = GameObject.Find ("LoadingIcon").GetComponent<Image> ();
	
		// Each stored level value maps to stars: 1 gives one, 2 or 3 give two, 4 gives three, and
		// anything else gives none; for example [1, 3, 4, 0] totals 6.
		for (int i = 0; i < stars.Length; i++) {
			if (stars [i] == 1) {
				numberOfStars += 1;
			} else if (stars [i] == 2 || stars [i] == 3) {
				numberOfStars += 2;
			} else if (stars [i] == 4) {
				numberOfStars += 3;
			}
		}

		levels = FindObjectOfType<Levels> ();
		menuValues = FindObjectOfType<PassMenuValues> ();
		menuValues.manageStars ();
		hintsObject = GameObject.Find ("Hints");
		initHintPosition = hintsObject.GetComponent<RectTransform> ().anchoredPosition;
		parser = FindObjectOfType<ParseXML> ();

		// The prelevel branch jumps the HUD animation to 99% so the zoomed-in prelevel appears at
		// once; it leaves dataHolder and lockWorld unset, so manageStory and shiftWorld look them
		// up later.
		if (menuValues.isFromLevelToPrelevel ()) {
			worldIndex = menuValues.getWorldNo () - 1;
			GetComponent<Animator> ().Play ("HUDZoomInPlus", 0, 0.99f);
			setZoomType (ZoomType.PRELEVEL_ZOOM_IN);

			Prelevel prelevel = GameObject.Find ("Prelevel").GetComponent<Prelevel> ();
			prelevel.initialize ();
		} else {
			worldIndex = PlayerPrefs.GetInt ("lastPlayedWorld") - 1;
			dataHolder = FindObjectOfType<DataHolder> ();
			int level = dataHolder.currentLevel;
			// Each world holds 30 levels, so level 45 gives unlocked world 1.
			currentUnlockedWorld = level / 30;

			lockWorld = transform.Find ("LockWorld").GetComponent<Animator> ();
			menuValues.passWorldNo (worldIndex + 1);
		}
	}

	/// <summary>
	/// Plays the return animation on repeat visits, loads the localized texts, turns the
	/// environment to the selected world, shows pending story panels and adjusts the layout for
	/// very wide screens.
	/// </summary>
	private void Start ()
	{
		// Restores normal time in case the previous scene left the game paused or slowed.
		Time.timeScale = 1;

		if (menuValues.hasMenuOpenedMoreThanOnce ()) {
			GameObject backgroundMask = GameObject.Find ("Background_Mask");

			// The background mask is kept only when arriving in the prelevel from a level.
			if (!menuValues.isFromLevelToPrelevel ()) {
				if (backgroundMask != null) {
					Destroy (backgroundMask);
				}

				if (menuValues.isReturningFromGarageToMainMenu ()) {
					menuValues.setReturningFromGarageToMainMenu (false);
					GetComponent<Animator> ().Play ("GarageToMainMenu");
				} else {
					GameObject.Find ("GaragePassBlack").GetComponent<Image> ().color = new Color (0, 0, 0, 1);
					GetComponent<Animator> ().Play ("BackToMainMenu");
				}
			}
		} else {
			menuValues.menuOpened ();
		}

		if (PlayerPrefs.GetInt("showIntro") == 0) {
			fingerMenu.SetActive (true);
		}

		soundPlayer = FindObjectOfType<PlaySounds> ();
		// This must run before hintsDone is sized, because hints is filled here.
		changeLanguage ();
		hintsDone = new bool[hints.Length];
		title = GameObject.Find ("WorldTitle").GetComponent<Text> ();
		title.text = worldNames [worldIndex];
		environment = GameObject.Find ("Environment").transform;
		// Places the environment at the selected world's angle without animation, for example
		// world 2 at -20 + 2 * 20 = 20 degrees.
		environment.eulerAngles = new Vector3 (0, 0, -ENVIRONMENT_ANGLE_CHANGE + worldIndex * ENVIRONMENT_ANGLE_CHANGE);

		manageStory ();
		PlayerPrefs.Save ();

		bool isWideScreen = GameData.isVeryWideScreen ();

		// On very wide screens the canvas matches height, and each background child and the
		// options back button move up by 9% of the camera's orthographic size, for example 0.45
		// for a size of 5.
		if (isWideScreen) {
			Transform background = transform.Find ("Background").transform;
			FindObjectOfType<CanvasScaler> ().matchWidthOrHeight = 1;

			float moveAmount = Camera.main.orthographicSize * 2 * 0.045f;
			Vector3 pos;
			RectTransform backgroundTransform;

			for (int i = 0; i < background.childCount; i++) {
				backgroundTransform = background.GetChild (i).transform.GetComponent<RectTransform> ();
				pos = backgroundTransform.anchoredPosition3D;
				pos.y += moveAmount;
				backgroundTransform.anchoredPosition3D = pos;
			}

			RectTransform backButtonPosition = transform.Find ("Options/BackButton").transform.GetComponent<RectTransform> ();
			pos = backButtonPosition.position;
			pos.y += moveAmount;
			backButtonPosition.position = pos;
		} 
	}

	/// <summary>
	/// Reloads hint texts and world names from the parser and refreshes the title, so a language
	/// change takes effect without reloading the scene.
	/// </summary>
	public void changeLanguage ()
	{
		hints = parser.getHints ();
		worldNames = parser.getWorldNames ();
		title = GameObject.Find ("WorldTitle").GetComponent<Text> ();
		title.text = worldNames [worldIndex];
	}

	/// <summary>
	/// Records the environment angle at the start of the frame so that, at the end,
	/// environmentRotationalSpeed holds the degrees turned this frame, which the click handlers
	/// compare against small limits.
	/// </summary>
	private void Update ()
	{
		environmentOldRotation = environment.transform.eulerAngles.z;

		if (poweredUp) {
			if (hintTimer > hintTime) {
				setHints ();
			}

			hintTimer += Time.deltaTime;
			hintsObject.GetComponent<RectTransform> ().anchoredPosition = hintsObject.GetComponent<RectTransform> ().anchoredPosition + new Vector2 (30 * Time.deltaTime, 0);

			if (onOffButtonClickedWhileActive) {
				Color hintColor = hintsObject.GetComponent<Text> ().color;
				// Hint alpha reaches 0 after 4 * 1 / 15, about 0.27 seconds, while the on/off
				// image reaches full alpha after 4 / 6, about 0.67 seconds.
				hintsObject.GetComponent<Text> ().color = new Color (hintColor.r, hintColor.g, hintColor.b, 1 - 15 * onOffTimer / ON_OFF_HINT_SWITCH_TIME);
				onOffImage.alpha = 6 * onOffTimer / ON_OFF_HINT_SWITCH_TIME;

				onOffTimer += Time.deltaTime;

				if (onOffTimer > ON_OFF_HINT_SWITCH_TIME) {
					setHints ();
					onOffTimer = 0;
					onOffButtonClickedWhileActive = false;
					hintsObject.GetComponent<Text> ().color = new Color (hintColor.r, hintColor.g, hintColor.b, 1);
					onOffImage.alpha = 0;
				}
			}

			if (environmentRotating) {
				environment.rotation = Quaternion.Slerp (startEnvironment, targetEnvironment, rotationRatio);

				// A rotation takes about 1 / 1.75, roughly 0.57 seconds, or four times as long,
				// about 2.3 seconds, during the world-victory animation.
				float timeRatio = onWorldVictoryAnimation ? 0.25f : 1;
				rotationRatio += 1.75f * Time.deltaTime * timeRatio;

				if (rotationRatio > 1) {
					rotationRatio = 0;
					environmentRotating = false;
					onFastSwipeRotation = false;

					if (onWorldVictoryAnimation) {
						onWorldVictoryAnimation = false;
					}
				}
			}

			// While the cool-down after an edge clamp runs, all drag and swipe input is ignored.
			if (swipeMaxLimitPassedWaiting) {
				swipeMaxLimitPassedTimer += Time.deltaTime;

				if (swipeMaxLimitPassedTimer > 0.5f) {
					swipeMaxLimitPassedWaiting = false;
					swipeMaxLimitPassedTimer = 0;
				}
			} else if (onMainMenu && !levels.isLevelsOpened () && !swipeMaxLimitPassedWaiting) {
				if (Input.GetMouseButtonDown (0) && !onWorldVictoryAnimation) {
					onClick = true;
					oldMousePosX = Input.mousePosition.x;
				}

				if (Input.GetMouseButton (0) && !clickCancelled && !onWorldVictoryAnimation && !showingStoryImages) {
					float mousePosX = Input.mousePosition.x;
					float delta = mousePosX - oldMousePosX;

					// Moving right faster than the limit goes to the previous world and moving
					// left goes to the next, through setBackgroundTarget's fast-swipe branch.
					if (delta > MIN_LIMIT_FOR_FAST_SWIPE) {
						setBackgroundTarget (true, true);
					} else if (delta < -MIN_LIMIT_FOR_FAST_SWIPE) {
						setBackgroundTarget (true, false);
					}

					// Turns the environment against the finger in proportion to the pixel delta
					// scaled by frame time; for example, 10 pixels at 60 fps turns it about 0.17
					// degrees.
					environment.Rotate (0, 0, -delta * Time.deltaTime);
					enterLevelsClickTimer += Time.deltaTime;
					float rotation = environment.eulerAngles.z;

					// Brings the angle into 0 to 360 so the limit test below can treat it as one
					// range.
					while (rotation < 0) {
						rotation += 360;
					}

					while (rotation > 360) {
						rotation -= 360;
					}

					// An angle between 21.4 and 338.6 degrees lies past the outermost worlds. It
					// is clamped to the nearer edge and springs back to that edge's world, at -20
					// or 20, with further dragging cancelled.
					if (rotation < 360 - ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO && rotation > ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO) {
						float distanceToFirstWorldEdge = Mathf.Abs (rotation - 360 + ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO);
						float distanceToLastWorldEdge = Mathf.Abs (rotation - ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO);

						if (distanceToFirstWorldEdge < distanceToLastWorldEdge) {
							environment.eulerAngles = new Vector3 (environment.eulerAngles.x, environment.eulerAngles.y, 360 - ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO);
							startEnvironment = environment.rotation;
							targetEnvironment = Quaternion.Euler (0, 0, -ENVIRONMENT_ANGLE_CHANGE);
						} else {
							environment.eulerAngles = new Vector3 (environment.eulerAngles.x, environment.eulerAngles.y, ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO);
							startEnvironment = environment.rotation;
							targetEnvironment = Quaternion.Euler (0, 0, ENVIRONMENT_ANGLE_CHANGE);
						}

						swipeMaxLimitPassedWaiting = true;
						clickCancelled = true;
						environmentRotating = true;
					}

					oldMousePosX = Input.mousePosition.x;
				}

				// A new press stops any running snap and re-enables dragging that an edge clamp
				// had cancelled.
				if (Input.GetMouseButtonDown (0) && !onWorldVictoryAnimation) {
					environmentRotating = false;
					rotationRatio = 0;
					clickCancelled = false;
				}

				// On release the environment snaps to the nearest world, except on the one release
				// right after setReturningFromLevels(true).
				if (Input.GetMouseButtonUp (0) && !onWorldVictoryAnimation) {
					onClick = false;

					if (!returningFromLevels) {
						setBackgroundTarget (false, false);
					}

					returningFromLevels = false;
				}

				if (environmentRotating) {
					environment.rotation = Quaternion.Slerp (startEnvironment, targetEnvironment, rotationRatio);

					float timeRatio = onWorldVictoryAnimation ? 0.25f : 1;
					rotationRatio += 1.75f * Time.deltaTime * timeRatio;

					if (rotationRatio > 1) {
						rotationRatio = 0;
						environmentRotating = false;
						onFastSwipeRotation = false;

						if (onWorldVictoryAnimation) {
							onWorldVictoryAnimation = false;
						}
					}
				}

				if (Input.GetMouseButtonDown (0) && !onWorldVictoryAnimation) {
					oldMousePosX = Input.mousePosition.x;
				}

				if (Input.GetMouseButton (0) && !clickCancelled && !onWorldVictoryAnimation && !showingStoryImages) {					
					float mousePosX = Input.mousePosition.x;
					float delta = mousePosX - oldMousePosX;

					environment.Rotate (0, 0, -delta * Time.deltaTime);
					float rotation = environment.eulerAngles.z;

					while (rotation < 0) {
						rotation += 360;
					}

					while (rotation > 360) {
						rotation -= 360;
					}

					if (rotation < 360 - ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO && rotation > ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO) {
						float distanceToFirstWorldEdge = Mathf.Abs (rotation - 360 + ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO);
						float distanceToLastWorldEdge = Mathf.Abs (rotation - ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO);

						if (distanceToFirstWorldEdge < distanceToLastWorldEdge) {
							environment.eulerAngles = new Vector3 (environment.eulerAngles.x, environment.eulerAngles.y, 360 - ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO);
							startEnvironment = environment.rotation;
							targetEnvironment = Quaternion.Euler (0, 0, -ENVIRONMENT_ANGLE_CHANGE);
						} else {
							environment.eulerAngles = new Vector3 (environment.eulerAngles.x, environment.eulerAngles.y, ENVIRONMENT_ANGLE_CHANGE * ENVIRONMENT_MAX_RATIO);
							startEnvironment = environment.rotation;
							targetEnvironment = Quaternion.Euler (0, 0, ENVIRONMENT_ANGLE_CHANGE);
						}

						swipeMaxLimitPassedWaiting = true;
						clickCancelled = true;
						environmentRotating = true;
					}

					oldMousePosX = Input.mousePosition.x;
				}
			}
		}

		environmentRotationalSpeed = Mathf.Abs (environmentOldRotation - environment.transform.eulerAngles.z);
		clickTimer += Time.deltaTime;

		// During the world-victory animation a tap advances to the next text only once the current
		// animator state is over 99% complete.
		if (onWorldVictoryAnimation && Input.GetMouseButtonDown (0)) {
			Animator anim = GetComponent<Animator> ();
			if (anim.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.99f) {
				anim.SetTrigger ("ShowNextText");
			}
		}

		// Escape, which is Android's back button, sends the app to the background through the
		// current Android activity instead of quitting, but only on the main menu while the levels
		// panel is not interactable.
		if (Input.GetKeyDown (KeyCode.Escape) && onMainMenu && !levels.GetComponent<CanvasGroup> ().interactable) {
			Debug.Log ("ananı sikeyim");
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			activity.Call<bool>("moveTaskToBack", true);
		}
	}

	public void disableWorldTitle ()
	{
		title.text = string.Empty;
	}

	/// <summary>
	/// Opens the options only when the scene has run past 0.15 seconds and the environment turned
	/// less than 0.1 degrees this frame; the panel appears when behaveAccordingToZoomType handles
	/// OPTIONS_ZOOM_IN.
	/// </summary>
	public void clickOptions ()
	{
		if (clickTimer > 0.15f && environmentRotationalSpeed < 0.1f) {
			onMainMenu = false;
			soundPlayer.playSound (GameData.SoundType.BUTTON_CLICK);
			setZoomType (ZoomType.OPTIONS_ZOOM_IN);
			Animator anim = GetComponent<Animator> ();
			anim.Play ("HUDZoomIn");
			fingerMenu.SetActive (false);
		}
	}

	/// <summary>
	/// The garage animation plays on every call until loading has begun, but the flag and the sound
	/// need clickTimer over 0.15 seconds.
	/// </summary>
	public void clickUnlockCars ()
	{
		if (!garageLoading) {
			Animator anim = GetComponent<Animator> ();
			anim.Play ("GoGarage");

			if (clickTimer > 0.15f) {
				onMainMenu = false;
				garageLoading = true;
				soundPlayer.playSound (GameData.SoundType.GO_GARAGE);
			}
		}
	}

	/// <summary>
	/// Started by name from activateGarageScene, so renaming this coroutine breaks that call.
	/// </summary>
	IEnumerator LoadGarage ()
	{
		asyncLoad = SceneManager.LoadSceneAsync ("Garage");
		asyncLoad.allowSceneActivation = true;

		yield return asyncLoad;
	}

	public void activateGarageScene ()
	{
		loadingIcon.enabled = true;
		loadingIcon.transform.Find ("Middle").GetComponent<Image> ().enabled = true;
		StartCoroutine ("LoadGarage");
	}

	/// <summary>
	/// Same gate as clickOptions, but it sets zoomType directly to show the market items.
	/// </summary>
	public void clickMarket ()
	{
		if (clickTimer > 0.15f && environmentRotationalSpeed < 0.1f) {
			onMainMenu = false;
			soundPlayer.playSound (GameData.SoundType.BUTTON_CLICK);
			zoomType = ZoomType.MARKET_MENU_ZOOM_IN;
			Animator anim = GetComponent<Animator> ();
			anim.Play ("HUDZoomIn");
		}
	}

	/// <summary>
	/// Any tap snaps the environment to the nearest world first. The levels open only for a short
	/// tap after power-up, with under 0.15 seconds of dragging and rotation below 0.025 degrees
	/// this frame.
	/// </summary>
	public void clickWorld ()
	{
		if (!levels.isLevelsOpened ()) {
			setBackgroundTarget (false, false);

			if (clickTimer > 0.15f && onMainMenu && poweredUp && enterLevelsClickTimer < 0.15f && environmentRotationalSpeed < 0.025f) {
				levels.setLevelsOpened (true);
				onMainMenu = false;
				menuValues.passWorldNo (worldIndex + 1);
				soundPlayer.playSound (GameData.SoundType.BUTTON_CLICK);
				zoomType = ZoomType.LEVEL_MENU_ZOOM_IN;
				Animator anim = GetComponent<Animator> ();
				anim.Play ("HUDZoomIn");
			}

			fingerMenu.SetActive (false);
		}
	}

	/// <summary>
	/// Tries up to 100 random indices for a hint not yet shown. When the loop ends with i at 100,
	/// every flag is cleared and a fresh random index is taken. The display time is 5 seconds plus
	/// 0.125 per character, so a 40-character hint shows for 10 seconds.
	/// </summary>
	private void setHints ()
	{
		int index = 0;
		bool hintSet = false;
		int i;

		for (i = 0; i < 100 && !hintSet; i++) {
			index = Random.Range (0, hints.Length);

			if (!hintsDone [index]) {
				hintSet = true;
				hintsDone [index] = true;
			}
		}

		if (i >= 100) {
			for (int j = 0; j < hintsDone.Length; j++) {
				hintsDone [j] = false;
			}

			index = Random.Range (0, hints.Length);
			if (!hintsDone [index]) {
				hintsDone [index] = true;
			}
		}

		string chosenHint = hints [index];
		hintTime = 5 + chosenHint.Length * 0.125f;
		hintTimer = 0;
		hintsObject.GetComponent<RectTransform> ().anchoredPosition = initHintPosition;
		hintsObject.GetComponent<Text> ().text = chosenHint;
		hintsObject.GetComponent<Animator> ().SetTrigger ("Reset");
	}

	/// <summary>
	/// Enables the menu: it starts the hints and glow animations, makes the garage button
	/// interactable, removes the background mask and allows main-menu input.
	/// </summary>
	public void powerUp ()
	{
		poweredUp = true;
		hintsObject.GetComponent<Animator> ().SetTrigger ("Start");
		GameObject.Find ("Radar").transform.Find ("Glow").GetComponent<Animator> ().SetTrigger ("Start");

		GameObject.Find ("GarageButton").GetComponent<Button> ().interactable = true;
		GameObject.Find ("OptionsButton").transform.Find ("Glow").GetComponent<Animator> ().SetTrigger ("Start");
		Destroy (GameObject.Find ("Background_Mask"));
		setHints ();
		onMainMenu = true;
	}

	public void offOnOff ()
	{
		onOffImage.alpha = 0;
	}

	public void clickOnOff ()
	{
	}

	/// <summary>
	/// Steps one world and wraps around the three worlds: right from 2 gives 0, and left from 0
	/// gives 2.
	/// </summary>
	public void changeWorld (bool left)
	{
		if (left) {
			worldIndex--;
		} else {
			worldIndex++;
		}

		if (worldIndex == 3) {
			worldIndex = 0;
		}

		if (worldIndex < 0) {
			worldIndex = 2;
		}

		shiftWorld (worldIndex, true);
	}

	/// <summary>
	/// Makes worldIndex current, updates the title and PassMenuValues, and starts a rotation from
	/// the present angle to the world's fixed angle. It locks the world display when worldIndex
	/// exceeds currentLevel / 30; for example, level 29 locks worlds 1 and 2.
	/// </summary>
	private void shiftWorld (int worldIndex, bool resetLevelNo)
	{
		this.worldIndex = worldIndex;
		
		if (title != null) {
			title.text = worldNames [worldIndex];
		}

		menuValues.passWorldNo (worldIndex + 1);
		startEnvironment = environment.rotation;
		targetEnvironment = Quaternion.Euler (0, 0, -ENVIRONMENT_ANGLE_CHANGE + worldIndex * ENVIRONMENT_ANGLE_CHANGE);
		environmentRotating = true;

		int level = dataHolder.currentLevel;
		int unlockedWorld = level / 30;

		// Looked up here because Awake skips this when entering through the prelevel.
		if (lockWorld == null) {
			lockWorld = transform.Find ("LockWorld").GetComponent<Animator> ();
		}

		if (unlockedWorld < worldIndex) {
			lockWorld.SetBool ("Lock", true);
		} else {
			lockWorld.SetBool ("Lock", false);
		}

		// Manual world changes send the level menu back to level 1; snaps to the nearest world
		// pass false and keep the last level.
		if (resetLevelNo) {
			PlayerPrefs.SetInt ("lastPlayedLevel", 1);
		}

		levels.initialize ();
	}

	/// <summary>
	/// Shows or hides the panel that matches zoomType; it relies on a click handler, zoomOut or
	/// setZoomType having set zoomType first.
	/// </summary>
	public void behaveAccordingToZoomType ()
	{
		if (zoomType == ZoomType.LEVEL_MENU_ZOOM_IN) {
			Animator anim = levels.GetComponent<Animator> ();
			anim.SetTrigger ("Appear");
		} else if (zoomType == ZoomType.LEVEL_MENU_ZOOM_OUT) {
			Animator anim = levels.GetComponent<Animator> ();
			anim.SetTrigger ("Disappear");
		} else if (zoomType == ZoomType.MARKET_MENU_ZOOM_IN) {
			Animator anim = transform.Find ("Items").GetComponent<Animator> ();
			anim.SetTrigger ("Appear");
		} else if (zoomType == ZoomType.MARKET_MENU_ZOOM_OUT) {
			Animator anim = transform.Find ("Items").GetComponent<Animator> ();
			anim.SetTrigger ("Disappear");
		} else if (zoomType == ZoomType.PRELEVEL_ZOOM_IN) {
			Animator anim = transform.Find ("Prelevel").GetComponent<Animator> ();
			anim.Play ("FullPassIn");
		} else if (zoomType == ZoomType.PRELEVEL_ZOOM_OUT) {
			Animator anim = transform.Find ("Prelevel").GetComponent<Animator> ();
			anim.Play ("FullPassOut");
		} else if (zoomType == ZoomType.OPTIONS_ZOOM_IN) {
			Animator anim = transform.Find ("Options").GetComponent<Animator> ();
			anim.SetTrigger ("Appear");
		} else if (zoomType == ZoomType.OPTIONS_ZOOM_OUT) {
			Animator anim = transform.Find ("Options").GetComponent<Animator> ();
			anim.SetTrigger ("Disappear");
		} 
	}

	/// <summary>
	/// Turns the level and market zoom-in into their zoom-out; the other zoom types stay as they
	/// are when the HUD zooms out.
	/// </summary>
	public void zoomOut ()
	{
		if (zoomType == ZoomType.LEVEL_MENU_ZOOM_IN) {
			zoomType = ZoomType.LEVEL_MENU_ZOOM_OUT;
		} else if (zoomType == ZoomType.MARKET_MENU_ZOOM_IN) {
			zoomType = ZoomType.MARKET_MENU_ZOOM_OUT;
		}

		soundPlayer.playSound (GameData.SoundType.BUTTON_BACK);
		onMainMenu = true;
		Animator anim = GetComponent<Animator> ();
		anim.Play ("HUDZoomOut");
	}

	public void setZoomType (ZoomType zoomType)
	{
		this.zoomType = zoomType;
	}

	public void shouldGoToGarageFromMarketOrPrelevel ()
	{
		GetComponent<Animator> ().SetBool ("GoingToGarageFromMarketOrPrelevel", true);
	}

	public void setOnMainMenu ()
	{
		onMainMenu = true;
	}

	/// <summary>
	/// With highSpeed false, and no fast swipe still running, it snaps to the nearest world.
	/// Otherwise, if a press is active, it moves one world in the swipe direction, going no further
	/// than world 0 or 2.
	/// </summary>
	private void setBackgroundTarget (bool highSpeed, bool leftRight)
	{
		if (!highSpeed && !onFastSwipeRotation) {
			enterLevelsClickTimer = 0;
			environmentRotating = true;
			startEnvironment = environment.transform.rotation;
			rotationRatio = 0;

			// The 20.1 shift puts the worlds at 0, 20 and 40. For example, z = 355 gives 15.1,
			// whose distances are 15.1, 4.9 and 24.9, so world 1 is chosen.
			float rotationValue = environment.transform.eulerAngles.z + 20.1f;

			while (rotationValue < 0) {
				rotationValue += 360;
			}

			while (rotationValue > 360) {
				rotationValue -= 360;
			}

			float value0 = Mathf.Abs (rotationValue);
			float value20 = Mathf.Abs (rotationValue - ENVIRONMENT_ANGLE_CHANGE);
			float value40 = Mathf.Abs (rotationValue - 2 * ENVIRONMENT_ANGLE_CHANGE);

			// Distances over 180 are measured the other way round the circle, so 350 counts as 10
			// from 0.
			if (value0 > 180) {
				value0 = 360 - value0;
			}

			if (value20 > 180) {
				value20 = 360 - value20;
			}

			if (value40 > 180) {
				value40 = 360 - value40;
			}

			if (value0 < value20 && value0 < value40) {
				targetEnvironment = Quaternion.Euler (0, 0, -ENVIRONMENT_ANGLE_CHANGE);
				shiftWorld (0, false);
			} else if (value20 < value0 && value20 < value40) {
				targetEnvironment = Quaternion.Euler (0, 0, 0);
				shiftWorld (1, false);
			} else if (value40 < value0 && value40 < value20) {
				targetEnvironment = Quaternion.Euler (0, 0, ENVIRONMENT_ANGLE_CHANGE);
				shiftWorld (2, false);
			}			
		} else if (onClick) {
			onFastSwipeRotation = true;
			onClick = false;

			enterLevelsClickTimer = 0;
			environmentRotating = true;
			startEnvironment = environment.transform.rotation;
			rotationRatio = 0;

			if (leftRight) {
				if (worldIndex > 0) {
					shiftWorld (worldIndex - 1, true);
				} 
			} else {
				if (worldIndex < 2) {
					shiftWorld (worldIndex + 1, true);
				}
			}
		}
	}

	public void setReturningFromLevels (bool value)
	{
		returningFromLevels = value;
	}

	public void deleteMessageText ()
	{
		GameObject.Find ("Scene/Message").GetComponent<Text> ().enabled = false;
	}

	public void disableOnWorldVictoryAnimation ()
	{
		onWorldVictoryAnimation = false;
	}

	public void showAchievements ()
	{
		FindObjectOfType<CompleteAchievements> ().showAchievements ();
	}

	/// <summary>
	/// Starts a rotation and advances to the next world with wrap-around; shiftWorld then restarts
	/// the rotation from the current angle to that world's fixed angle.
	/// </summary>
	public void swipeNextWorld ()
	{
		rotationRatio = 0;
		environmentRotating = true;
		startEnvironment = environment.transform.rotation;
		targetEnvironment = Quaternion.Euler (0, 0, environment.transform.eulerAngles.z + ENVIRONMENT_ANGLE_CHANGE);
		changeWorld (false);
	}

	/// <summary>
	/// A story key reading 0, which PlayerPrefs also returns for a missing key, shows its panel and
	/// is set to 1 so that it shows only once. The intro is checked on its own, while the three
	/// victory panels are chained so at most one appears per visit, each also reporting its
	/// achievement.
	/// </summary>
	private void manageStory ()
	{
		int intro = PlayerPrefs.GetInt ("showIntro");
		int worldVictory1 = PlayerPrefs.GetInt ("showWorldVictory1");
		int worldVictory2 = PlayerPrefs.GetInt ("showWorldVictory2");
		int completeGame = PlayerPrefs.GetInt ("showWorldVictory3");

		dataHolder = FindObjectOfType<DataHolder> ();
		int level = dataHolder.currentLevel;

		if (intro == 0) {
			PlayerPrefs.SetInt ("showIntro", 1);
			StoryPanel panel = Instantiate (storyPanel).GetComponent<StoryPanel> ();
			Transform canvas = FindObjectOfType<Canvas> ().transform;
			panel.transform.SetParent (canvas);
			panel.GetComponent<RectTransform> ().transform.localScale = new Vector3 (1, 1, 1);
			panel.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, 0);
			panel.Initialize (0);
		}

		if (worldVictory1 == 0) {
			onWorldVictoryAnimation = true;
			PlayerPrefs.SetInt ("showWorldVictory1", 1);
			StoryPanel panel = Instantiate (storyPanel).GetComponent<StoryPanel> ();
			Transform canvas = FindObjectOfType<Canvas> ().transform;
			panel.transform.SetParent (canvas);
			panel.GetComponent<RectTransform> ().transform.localScale = new Vector3 (1, 1, 1);
			panel.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, 0);
			panel.Initialize (1);
			FindObjectOfType<CompleteAchievements> ().reportAchievementProgress ("UNLOCK_WORLD2", 1, 1);
		} else if (worldVictory2 == 0) {
			onWorldVictoryAnimation = true;
			PlayerPrefs.SetInt ("showWorldVictory2", 1);
			StoryPanel panel = Instantiate (storyPanel).GetComponent<StoryPanel> ();
			Transform canvas = FindObjectOfType<Canvas> ().transform;
			panel.transform.SetParent (canvas);
			panel.GetComponent<RectTransform> ().transform.localScale = new Vector3 (1, 1, 1);
			panel.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, 0);
			panel.Initialize (2);
			FindObjectOfType<CompleteAchievements> ().reportAchievementProgress ("UNLOCK_WORLD3", 1, 1);
		} else if (completeGame == 0) {
			onWorldVictoryAnimation = true;
			PlayerPrefs.SetInt ("showWorldVictory3", 1);
			StoryPanel panel = Instantiate (storyPanel).GetComponent<StoryPanel> ();
			Transform canvas = FindObjectOfType<Canvas> ().transform;
			panel.transform.SetParent (canvas);
			panel.GetComponent<RectTransform> ().transform.localScale = new Vector3 (1, 1, 1);
			panel.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, 0);
			panel.Initialize (3);
			FindObjectOfType<CompleteAchievements> ().reportAchievementProgress ("FINISH_GAME", 1, 1);
		}
	}

	public int[] getLevelStars ()
	{
		return stars;
	}

	public void playGarageHitSound ()
	{
		soundPlayer.playSound (GameData.SoundType.GO_GARAGE_HIT);
	}

	/// <summary>
	/// Shows the claim bubble with the offer placed where the localized text has "*". Credits take
	/// precedence, so energy is offered only when credits is 0 or less; nothing happens when
	/// neither amount is positive.
	/// </summary>
	public void showClaimWindow (int credits, int energy)
	{
		if (credits > 0 || energy > 0) {
			GameObject claimButton = transform.Find ("ClaimButton").gameObject;
			CanvasGroup canvasGroup = claimButton.GetComponent<CanvasGroup> ();
			canvasGroup.alpha = 1;
			canvasGroup.blocksRaycasts = true;
			canvasGroup.interactable = true;
			Text bubbleText = claimButton.transform.Find ("Text").GetComponent<Text> ();

			if (credits > 0) {
				string bubbleString = parser.getStandardPopupTexts () [21];
				bubbleString =  bubbleString.Replace ("*", credits.ToString ());
				bubbleText.text = bubbleString;
				reservedCredits = credits;
			} else if (energy > 0) {
				string bubbleString = parser.getStandardPopupTexts () [22];
				bubbleString =  bubbleString.Replace ("*", energy.ToString ());
				bubbleText.text = bubbleString;
				reservedCredits = 0;
				reservedEnergy = energy;
			}
		}
	}

	/// <summary>
	/// Pays out the reserved credits or, if there are none, the reserved energy, shows the matching
	/// popup and hides the claim button again.
	/// </summary>
	public void clickClaimButton ()
	{
		Popup popup = null;

		if (reservedCredits > 0) {
			popup = showPopup (claimCreditPopup);
			FindObjectOfType<DataHolder> ().money += reservedCredits;
		} else if (reservedEnergy > 0) {
			popup = showPopup (claimEnergyPopup);
			FindObjectOfType<EnergyManager> ().addEnergy (reservedEnergy);
		}

		soundPlayer.playSound (GameData.SoundType.MONEY_BUY);

		GameObject claimButton = transform.Find ("ClaimButton").gameObject;
		CanvasGroup canvasGroup = claimButton.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	public int getReservedEnergy ()
	{
		return reservedEnergy;
	}

	public int getReservedCredits ()
	{
		return reservedCredits;
	}

	/// <summary>
	/// Creates the popup under this object at unit scale and centred on its anchors.
	/// </summary>
	private Popup showPopup (GameObject popup)
	{
		RectTransform popupTransform = Instantiate (popup, new Vector3 (0, 0, 0), new Quaternion (), transform).GetComponent<RectTransform> ();
		popupTransform.transform.localScale = new Vector3 (1, 1, 1);
		popupTransform.anchoredPosition3D = new Vector3 (0, 0, 0);
		return popupTransform.GetComponent<Popup> ();
	}

	public void setShowingStoryImages (bool value)
	{
		showingStoryImages = value;
	}
}
