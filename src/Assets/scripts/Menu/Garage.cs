/*
 * Runs the garage menu, where three tubes of cars (slow, average and fast) sit on a rotating
 * triangle. Start builds the per-category car, price and unlock tables from the scene hierarchy
 * and the saved int arrays, so every other method depends on it having run. Update reads swipes
 * and the Escape key. FixedUpdate keeps the tubes and buy buttons placed, fades the spotlight and
 * steps the category-change rotation that changeCategory starts through the shared animating,
 * states and directions fields. A purchase saves all three unlock arrays, and the back button
 * plays a close animation before activateMainMenuScene loads the main menu asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class Garage : MonoBehaviour {
	/// <summary>
	/// Indexed [category][car]. Each row holds the children of that tube's Cars node in hierarchy
	/// order, so the car index also indexes abductionNumbers and prices.
	/// </summary>
	private GameObject[][] cars;
	private Button[] buyButtons;
	private const int SLOW = 0;
	private const int AVERAGE = 1;
	private const int FAST = 2;
	private const int LEFT=0;
	private const int MIDDLE=1;
	private const int RIGHT=2;
	private int selectedCategory;//0->slow,1->average,2->fast
	/// <summary>
	/// One current car index per category. All start at 0, and clickArrow wraps each within its
	/// row.
	/// </summary>
	private int[] selectedCars;
	private ParseXML parser;
	private Text[] unlockedTexts;
	private Text[] priceTexts;
	private int[][] prices;
	private int money;
	private GameObject[] buyButtonPositions;
	/// <summary>
	/// A negative value means locked, and -1 is the only value clickBuyButton will buy. A value of
	/// 0 or more means unlocked and is shown as the car's abduction count.
	/// </summary>
	private int[][] abductionNumbers;
	private GameObject[] tubes;
	/// <summary>
	/// Maps a screen slot (LEFT, MIDDLE, RIGHT) to the tube that currently occupies it. It is
	/// rotated at the end of each turn in manageAnimations.
	/// </summary>
	private GameObject[] directions;
	private Image loadingIcon;
	private bool mainMenuLoading=false;
	/// <summary>
	/// Maps a category to the slot it currently occupies. It starts as the identity and shifts in
	/// step with directions, so the selected category always ends a turn in MIDDLE.
	/// </summary>
	private int[] states;
	/// <summary>
	/// LEFT turns the triangle positively, RIGHT turns it negatively, and MIDDLE means idle.
	/// </summary>
	private int animationState;
	private bool animating=false;
	private string[] menuStrings;
	private Transform triangle;
	private const float ROTATION_SPEED = 120f;
	/// <summary>
	/// Degrees turned so far. A turn ends once this passes ROTATION_SPEED, which also serves as the
	/// 120-degree target, so each turn lasts about one second.
	/// </summary>
	private float totalRotation=0f;
	private float initialOthersY;
	private float initialMiddleY;
	private Text categoryText;
	private Light spotlight;
	private bool backButtonPressed=false;
	private PlaySounds soundPlayer;
	private Text totalAbductionsText;
	private float garageFallingSpeed = 75f;
	private const float SPEED=5f;
	private float backButtonTimer=0f;
	private int originalQualityLevel;
	public GameObject popupNotEnoughCredits;
	public GameObject popupFirstTime;
	private Image locker;
	private AsyncOperation asyncLoad;
	private float oldMousePosX=0f;
	private float newMousePosX=0f;
	private Image rightArrow;
	private Image leftArrow;
	private DataHolder dataHolder;

	// Use this for initialization
	void Start () {
		dataHolder = FindObjectOfType<DataHolder>();
		abductionNumbers = new int[3][];
		// Each saved array needs at least as many entries as its tube has child cars, because the
		// loops below index it by child position.
		abductionNumbers[SLOW] = PlayerPrefsX.GetIntArray("abductedCarsSlow");
		abductionNumbers[AVERAGE] = PlayerPrefsX.GetIntArray("abductedCarsAverage");
		abductionNumbers[FAST] = PlayerPrefsX.GetIntArray("abductedCarsFast");
		totalAbductionsText =  GameObject.Find("Abductions").GetComponent<Text>();
		soundPlayer = FindObjectOfType<PlaySounds>();
		adjustCamera();
		parser = FindObjectOfType<ParseXML>();
		menuStrings = parser.getCarMenu();
		rightArrow = GameObject.Find("HUDGroup/RightArrow").GetComponent<Image>();
		leftArrow = GameObject.Find("HUDGroup/LeftArrow").GetComponent<Image>();

		GameObject tubeSlow=GameObject.Find("Tube_Slow/Tube/CarPoint/Cars");
		GameObject tubeAverage=GameObject.Find("Tube_Average/Tube/CarPoint/Cars");
		GameObject tubeFast=GameObject.Find("Tube_Fast/Tube/CarPoint/Cars");
		loadingIcon = GameObject.Find("LoadingIcon").GetComponent<Image>();
		spotlight = GameObject.Find("Spotlight").GetComponent<Light>();
		locker = GameObject.Find("HUDGroup/Lock").GetComponent<Image>();
		cars = new GameObject[3][];
		selectedCategory=AVERAGE;
		selectedCars= new int[3];

		cars[SLOW]= new GameObject[tubeSlow.transform.childCount];
		cars[AVERAGE]= new GameObject[tubeAverage.transform.childCount];
		cars[FAST]= new GameObject[tubeFast.transform.childCount];
		for (int i=0;i<tubeSlow.transform.childCount;i++){
			cars[SLOW][i]=tubeSlow.transform.GetChild(i).gameObject;
			// Locked cars go to the Environment layer. clickBuyButton moves a bought car to Ignore
			// Raycast.
			if(abductionNumbers[SLOW][i]<0){
				changeLayer(cars[SLOW][i],"Environment");
			}
		}
		for (int i=0;i<tubeAverage.transform.childCount;i++){
			cars[AVERAGE][i]=tubeAverage.transform.GetChild(i).gameObject;
			if(abductionNumbers[AVERAGE][i]<0){
				changeLayer(cars[AVERAGE][i],"Environment");
			}
		}
		for (int i=0;i<tubeFast.transform.childCount;i++){
			cars[FAST][i]=tubeFast.transform.GetChild(i).gameObject;
			if(abductionNumbers[FAST][i]<0){
				changeLayer(cars[FAST][i],"Environment");
			}
		}
		buyButtons=new Button[3];
		buyButtons[SLOW]=GameObject.Find("BuyButtonSlow").GetComponent<Button>();
		buyButtons[AVERAGE]= GameObject.Find("BuyButtonAverage").GetComponent<Button>();
		buyButtons[FAST]= GameObject.Find("BuyButtonFast").GetComponent<Button>();
		categoryText=GameObject.Find("HUDGroup/CategoryTitle").GetComponent<Text>();
		unlockedTexts=new Text[3];
		unlockedTexts[SLOW]=buyButtons[SLOW].transform.Find("Text").GetComponent<Text>();
		unlockedTexts[FAST]=buyButtons[FAST].transform.Find("Text").GetComponent<Text>();
		unlockedTexts[AVERAGE]=buyButtons[AVERAGE].transform.Find("Text").GetComponent<Text>();
		priceTexts = new Text[3];
		priceTexts[SLOW]=buyButtons[SLOW].transform.Find("BuyButton/Price").GetComponent<Text>();
		priceTexts[FAST]=buyButtons[FAST].transform.Find("BuyButton/Price").GetComponent<Text>();
		priceTexts[AVERAGE]=buyButtons[AVERAGE].transform.Find("BuyButton/Price").GetComponent<Text>();
		prices = new int[3][];
		prices[SLOW]=parser.getAllCosts(GameData.CarType.SLOW);
		prices[AVERAGE]=parser.getAllCosts(GameData.CarType.AVERAGE);
		prices[FAST]=parser.getAllCosts(GameData.CarType.FAST);
		buyButtonPositions= new GameObject[3];
		buyButtonPositions[SLOW]=GameObject.Find("Tube_Slow/Tube/BuyPosition");
		buyButtonPositions[AVERAGE]=GameObject.Find("Tube_Average/Tube/BuyPosition");
		buyButtonPositions[FAST]=GameObject.Find("Tube_Fast/Tube/BuyPosition");

		tubes = new GameObject[3];
		tubes[SLOW]=GameObject.Find("Tube_Slow");
		tubes[AVERAGE]=GameObject.Find("Tube_Average");
		tubes[FAST]=GameObject.Find("Tube_Fast");
		// The tubes start in category order: slow on the left, average in the middle, fast on the
		// right.
		directions = new GameObject[3];
		directions[LEFT]=tubes[SLOW];
		directions[MIDDLE]=tubes[AVERAGE];
		directions[RIGHT]=tubes[FAST];
		states = new int[3];
		states[LEFT]=LEFT;
		states[MIDDLE]=MIDDLE;
		states[RIGHT]=RIGHT;
		animationState=MIDDLE;
		triangle = GameObject.Find("Triangle").transform;
		// The slow tube's height is used as the resting height for both side tubes.
		initialOthersY=tubes[SLOW].transform.position.y;
		initialMiddleY=tubes[AVERAGE].transform.position.y;
		FindObjectOfType<PassMenuValues>().setReturningFromGarageToMainMenu(true);
		// This runs last because it reads the cars, prices and texts filled in above.
		showSelectedCar();

		triangle.position= new Vector3(0f,-28f,23.9f);

		// The current level is stored so that clickBackButton can restore it. Level 4 applies only
		// while in the garage.
		originalQualityLevel=QualitySettings.GetQualityLevel ();

		QualitySettings.SetQualityLevel (4);
		if (GameData.isVeryWideScreen ()) {
			GameObject.Find ("HUDGroupCanvas").GetComponent<CanvasScaler> ().matchWidthOrHeight = 0.915f;
			GetComponent<CanvasScaler> ().matchWidthOrHeight = 0.965f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Runs before the arrow check, so a swipe that starts a turn hides the arrows in the same
		// frame.
		changeCategoryBySwipe ();

		if (animating) {
			rightArrow.enabled=false;
			leftArrow.enabled=false;
		} else {
			rightArrow.enabled=true;
			leftArrow.enabled=true;
		}

		// Escape is ignored while any Popup or ShopEnergy object exists in the scene.
		if (Input.GetKeyDown (KeyCode.Escape) && FindObjectOfType<Popup>()==null && FindObjectOfType<ShopEnergy>()==null) {
			clickBackButton(); 
		}
	}

	void FixedUpdate(){
		// The buttons follow the BuyPosition anchors, which move with the tubes during turns and
		// animations.
		buyButtons[SLOW].transform.position=buyButtonPositions[SLOW].transform.position;
		buyButtons[AVERAGE].transform.position=buyButtonPositions[AVERAGE].transform.position;
		buyButtons[FAST].transform.position=buyButtonPositions[FAST].transform.position;

		// LookAt plus a 180-degree flip turns each tube's front toward the camera. Only the yaw is
		// kept, and the original x and z angles are restored.
		Vector3 initialRotation = tubes[SLOW].transform.eulerAngles;
		tubes[SLOW].transform.LookAt(Camera.main.transform);
		tubes[SLOW].transform.eulerAngles = new  Vector3(initialRotation.x,tubes[SLOW].transform.eulerAngles.y + 180,initialRotation.z);

		initialRotation = tubes[FAST].transform.eulerAngles;
		tubes[FAST].transform.LookAt(Camera.main.transform);
		tubes[FAST].transform.eulerAngles = new  Vector3(initialRotation.x,tubes[FAST].transform.eulerAngles.y + 180,initialRotation.z);

		initialRotation = tubes[AVERAGE].transform.eulerAngles;
		tubes[AVERAGE].transform.LookAt(Camera.main.transform);
		tubes[AVERAGE].transform.eulerAngles = new  Vector3(initialRotation.x,tubes[AVERAGE].transform.eulerAngles.y + 180,initialRotation.z);

		// Inside FixedUpdate, Time.deltaTime returns the fixed step. At 48 per second, the light
		// rises from 0 to its cap of 6 in 0.125 seconds. It dims while a locked car is shown.
		if (abductionNumbers[selectedCategory][selectedCars[selectedCategory]] >= 0) {
			spotlight.intensity += 48f * Time.deltaTime;
			if(spotlight.intensity>6f){
				spotlight.intensity=6f;
			}
			locker.enabled=false;
		} else {
			spotlight.intensity-=48f * Time.deltaTime;
			locker.enabled=true;
		}
		manageAnimations ();

		// After a 0.33-second delay the triangle drops, starting at 75 units per second and
		// speeding up by 50 per second.
		if (backButtonPressed) {
			backButtonTimer+=Time.deltaTime;

			if(backButtonTimer>0.33f){
				triangle.Translate (new Vector3(0f, -garageFallingSpeed * Time.deltaTime, 0f), Space.World);
				garageFallingSpeed+=50f * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Hides every car, then shows only the selected car in each of the three categories.
	/// </summary>
	void showSelectedCar(){
		for (int i = 0; i < cars.Length; i++) {
			for(int j = 0; j < cars[i].Length; j++) {
				cars[i][j].SetActive(false);
			}
		}
		cars [SLOW] [selectedCars[SLOW]].SetActive (true);
		cars [FAST] [selectedCars[FAST]].SetActive (true);
		cars [AVERAGE] [selectedCars[AVERAGE]].SetActive (true);
		showChanges ();
	}

	/// <summary>
	/// Refreshes all labels. It also caches dataHolder.money into money, which is the value
	/// clickBuyButton checks the price against.
	/// </summary>
	public void showChanges(){
		categoryText.text = "-[ "+menuStrings[selectedCategory]+" ]-";
		for (int i=0;i<cars.Length;i++){
			// Unlocked cars show menu string 3 and hide their buy button. Locked cars show their
			// price.
			if(abductionNumbers[i][selectedCars[i]]>=0){
				unlockedTexts[i].text=parser.getCarMenu()[3];
				buyButtons[i].transform.Find("BuyButton").gameObject.SetActive(false);
			}else{
				unlockedTexts[i].text=string.Empty;
				priceTexts[i].text=prices[i][selectedCars[i]]+"";
				buyButtons[i].transform.Find("BuyButton").gameObject.SetActive(true);
			}
		}
		if(abductionNumbers[selectedCategory][selectedCars[selectedCategory]]>=0){
			totalAbductionsText.text=parser.getCarMenu()[7]+": "+abductionNumbers [selectedCategory] [selectedCars [selectedCategory]];
		}else{
			totalAbductionsText.text=string.Empty;
		}
		money=dataHolder.money;
		GameObject.Find("Scoreboard/Text").GetComponent<Text>().text=""+money;
		int energy=dataHolder.energy;
		GameObject.Find ("Scoreboard/EnergyCount").GetComponent<Text> ().text = "" + energy;
	}

	/// <summary>
	/// Ignored during a turn. With four cars, left from index 0 gives -1, which wraps to 3, and
	/// right from 3 gives 4, which wraps to 0.
	/// </summary>
	public void clickArrow(bool isLeft){
		if (!animating) {
			soundPlayer.playSound (GameData.SoundType.GARAGE_CHANGE_CAR);
			if (isLeft) {
				selectedCars [selectedCategory]--;
			} else {
				selectedCars [selectedCategory]++;
			}

			if (selectedCars [selectedCategory] < 0) {
				selectedCars [selectedCategory] = cars [selectedCategory].Length - 1;
			} else if (selectedCars [selectedCategory] >= cars [selectedCategory].Length) {
				selectedCars [selectedCategory] = 0;
			}
			showSelectedCar ();
		}
	}

	/// <summary>
	/// The drag is measured against the previous frame's position, because oldMousePosX is reset
	/// each frame. Only fast movement counts: with a screen 1000 px wide, more than 25 px in one
	/// frame. Dragging right selects the next category and dragging left selects the previous one,
	/// each wrapping around.
	/// </summary>
	void changeCategoryBySwipe(){
		if (!animating) {
			if (Input.GetMouseButtonDown (0)) {
				newMousePosX=Input.mousePosition.x;
				oldMousePosX=newMousePosX;
			}
			if (Input.GetMouseButton (0)) {
				newMousePosX=Input.mousePosition.x;
				// Because the selected category always sits in the middle, the next category is in
				// the right slot and the previous one is in the left.
				if( oldMousePosX-newMousePosX < -(Screen.width*0.025f)){ // previous on left
					int calculatedCategory=selectedCategory+1;
					if(calculatedCategory>FAST){
						calculatedCategory=SLOW;
					}
					changeCategory(calculatedCategory);
					showChanges ();
				}else if(oldMousePosX-newMousePosX > (Screen.width*0.025f)){ // previous on right
					int calculatedCategory=selectedCategory-1;
					if(calculatedCategory<0){
						calculatedCategory=FAST;
					}
					changeCategory(calculatedCategory);
					showChanges ();
				}
				oldMousePosX=newMousePosX;
			}
		}
	}

	/// <summary>
	/// The sound plays and the triangle's Animator is disabled even during a turn, but the
	/// selection changes only when idle. Choosing the category already in the middle starts no
	/// turn.
	/// </summary>
	private void changeCategory(int category){ //0 izquierda 1 centro 2 derecha
		soundPlayer.playSound (GameData.SoundType.GARAGE_CHANGE_CAR_TYPE);
		triangle.GetComponent<Animator> ().enabled = false;
		if (!animating) {
			selectedCategory=category;
			if(states[selectedCategory]!=MIDDLE){
				Debug.Log("change");
				animationState=states[selectedCategory];
				animating = true;
			}
		}
	}

	/// <summary>
	/// Each frame of a turn rotates the triangle and moves the tubes. The incoming tube rises to
	/// the middle height and the others sink to the side height, at a speed equal to the height
	/// difference per second, so the move finishes together with the 120-degree turn.
	/// </summary>
	void manageAnimations(){
		if (animationState == LEFT) {//A entrar
			totalRotation+= ROTATION_SPEED * Time.deltaTime;
			triangle.Rotate(new Vector3(0, ROTATION_SPEED * Time.deltaTime, 0),Space.World);
			float tubeMoveSpeed = initialMiddleY - initialOthersY;
			Vector3 positionTube = new Vector3(directions[LEFT].transform.position.x,initialMiddleY ,directions[LEFT].transform.position.z);
			directions[LEFT].transform.position = Vector3.MoveTowards (directions[LEFT].transform.position,positionTube,tubeMoveSpeed* Time.deltaTime);
			positionTube = new Vector3(directions[MIDDLE].transform.position.x,initialOthersY ,directions[MIDDLE].transform.position.z);
			directions[MIDDLE].transform.position = Vector3.MoveTowards (directions[MIDDLE].transform.position,positionTube,tubeMoveSpeed* Time.deltaTime);
			positionTube = new Vector3(directions[RIGHT].transform.position.x,initialOthersY ,directions[RIGHT].transform.position.z);
			directions[RIGHT].transform.position = Vector3.MoveTowards (directions[RIGHT].transform.position,positionTube,tubeMoveSpeed* Time.deltaTime);

			// The check runs after the step, so the last step can carry the total slightly past
			// 120 degrees. The slots then shift: left becomes middle, right becomes left, middle
			// becomes right, and every state goes up by one, with RIGHT wrapping to LEFT.
			if(totalRotation>ROTATION_SPEED){
				GameObject aux = directions[MIDDLE];
				directions[MIDDLE]=directions[LEFT];
				directions[LEFT]=directions[RIGHT];
				directions[RIGHT]=aux;
				for(int i=0; i<states.Length;i++){
					states[i]++;
					if(states[i]>RIGHT){
						states[i]=LEFT;
					}
				}
				animationState=MIDDLE;
				animating=false;
				totalRotation=0;
			}
		} else if (animationState == RIGHT) {//A salir
			totalRotation+= ROTATION_SPEED * Time.deltaTime;
			triangle.Rotate(new Vector3(0,-ROTATION_SPEED*Time.deltaTime, 0),Space.World);
			float tubeMoveSpeed = initialMiddleY - initialOthersY;
			Vector3 positionTube = new Vector3(directions[LEFT].transform.position.x, initialOthersY , directions[LEFT].transform.position.z);
			directions[LEFT].transform.position = Vector3.MoveTowards (directions[LEFT].transform.position,positionTube, tubeMoveSpeed * Time.deltaTime);
			positionTube = new Vector3(directions[MIDDLE].transform.position.x,initialOthersY, directions[MIDDLE].transform.position.z);
			directions[MIDDLE].transform.position = Vector3.MoveTowards (directions[MIDDLE].transform.position,positionTube, tubeMoveSpeed * Time.deltaTime);
			positionTube = new Vector3(directions[RIGHT].transform.position.x,initialMiddleY, directions[RIGHT].transform.position.z);
			directions[RIGHT].transform.position = Vector3.MoveTowards (directions[RIGHT].transform.position,positionTube, tubeMoveSpeed * Time.deltaTime);
			// This mirrors the LEFT case. Middle becomes left, right becomes middle, left becomes
			// right, and every state goes down by one, with LEFT wrapping to RIGHT.
			if(totalRotation>ROTATION_SPEED){
				GameObject aux = directions[LEFT];
				directions[LEFT]=directions[MIDDLE];
				directions[MIDDLE]=directions[RIGHT];
				directions[RIGHT]=aux;
				for(int i=0; i<states.Length;i++){
					states[i]--;
					if(states[i]<0){
						states[i]=RIGHT;
					}
				}
				animationState=MIDDLE;
				animating=false;
				totalRotation=0;
			}
		}
	}

	private void adjustCamera(){
		float width = Screen.width;
		float height = Screen.height;
		RectTransform rectTrans = GameObject.Find ("GarageHUD").GetComponent<RectTransform> ();
		// Screens narrower than this ratio, such as 4:3 (1.33), move the camera and place the HUD
		// deeper. Wider screens change only the HUD depth.
		if ((width/height)<1.7582417f) {
			Camera.main.transform.position = new Vector3 (0, 53.3f, -235.9f);
			rectTrans.anchoredPosition3D= new Vector3(rectTrans.anchoredPosition3D.x,rectTrans.anchoredPosition3D.y,-3489f);
			rectTrans.localScale=new Vector3(0.146f,0.146f,0.146f);
		} else {
			rectTrans.anchoredPosition3D= new Vector3(rectTrans.anchoredPosition3D.x,rectTrans.anchoredPosition3D.y,-2626f);
			rectTrans.localScale=new Vector3(0.146f,0.146f,0.146f);
		}
	}

	public int getSelectedCategory(){
		return selectedCategory;
	}

	public bool isAnimating(){
		return animating;
	}

	/// <summary>
	/// Lets other scripts block or release swipes, arrows and category changes. Update also hides
	/// the arrows while this is true.
	/// </summary>
	public void setAnimationProgress(bool inProgress){
		animating=inProgress;
	}

	public void clickBackButton(){
		// mainMenuLoading makes repeated presses do nothing. The scene load happens in
		// activateMainMenuScene, not here.
		if (!mainMenuLoading) {
			QualitySettings.SetQualityLevel (originalQualityLevel);
			GameObject.Find ("BackButton").GetComponent<Button> ().interactable = false;
			backButtonPressed = true;
			mainMenuLoading=true;
			soundPlayer.playSound (GameData.SoundType.GO_GARAGE);
			GetComponent<Animator> ().SetTrigger ("Close");
			GameObject.Find ("HUDGroupCanvas").GetComponent<Animator> ().SetTrigger ("Close");
		}
	}

	IEnumerator LoadMainMenu() {
		// Single mode replaces the garage scene once loading finishes.
		asyncLoad = SceneManager.LoadSceneAsync("MainMenu",LoadSceneMode.Single);
		asyncLoad.allowSceneActivation = true;
		yield return asyncLoad;
	}

	public void activateMainMenuScene(){
		loadingIcon.enabled = true;
		loadingIcon.transform.Find ("Middle").GetComponent<Image> ().enabled = true;
		// Starts the coroutine by name, so the string must match LoadMainMenu exactly.
		StartCoroutine ("LoadMainMenu");
	}

	public void fixCanvasGroupAlphaOfButtons(){
		// Resets the scale of all three buy buttons to 1.
		buyButtons[SLOW].transform.localScale=new Vector3 (1f, 1f, 1f);
		buyButtons[AVERAGE].transform.localScale=new Vector3 (1f, 1f, 1f);
		buyButtons[FAST].transform.localScale=new Vector3 (1f, 1f, 1f);
	}

	public void clickBuyButton(int category){
		int price = prices [category] [selectedCars [category]];
		// Buys only when the car's value is exactly -1 and its category is already selected.
		// Otherwise a press just turns to that tube. For example, with money at 500 and a price of
		// 300, the unlock value becomes 0, dataHolder.money becomes 200, and showChanges then
		// displays 200.
		if (abductionNumbers[category][selectedCars[category]] == -1 && selectedCategory == category) {
			if (price <= money) {
				abductionNumbers[category][selectedCars[category]] = 0;
				changeLayer(cars[category][selectedCars[category]],"Ignore Raycast");
				dataHolder.money=money-price;
				// All three arrays are written, so the saved state stays consistent with the
				// in-memory tables.
				PlayerPrefsX.SetIntArray("abductedCarsSlow",abductionNumbers[SLOW]);
				PlayerPrefsX.SetIntArray("abductedCarsAverage",abductionNumbers[AVERAGE]);
				PlayerPrefsX.SetIntArray("abductedCarsFast",abductionNumbers[FAST]);
				tubes[category].transform.Find("Tube").GetComponent<Animator>().SetTrigger("Elevate");
				soundPlayer.playSound(GameData.SoundType.GARAGE_ABDUCTION);
				PlayerPrefs.Save();

				if(hasAllCarsUnlocked ()){
					FindObjectOfType<CompleteAchievements> ().reportAchievementProgress ("ALL_CARS_UNLOCKED",100,100);
				}

			} else {
				showPopup (true);
			}
		}
		changeCategory (category);
		showChanges ();
	}

	/// <summary>
	/// Returns true only when no entry is negative, which includes the case of empty arrays.
	/// </summary>
	private bool hasAllCarsUnlocked(){
		bool hasAllCarsUnlocked = true;
		for (int i = 0; i < abductionNumbers.Length; i++) {
			for (int j = 0; j < abductionNumbers[i].Length; j++) {
				if(abductionNumbers[i][j]<0){
					hasAllCarsUnlocked=false;
				}
			}
		}
		return hasAllCarsUnlocked;
	}

	public void playGarageHitSound(){
		soundPlayer.playSound(GameData.SoundType.GO_GARAGE_HIT);
		// A missing key reads as 0, so the first-time popup appears once, and the flag is saved
		// before it is shown.
		if (PlayerPrefs.GetInt ("garageFirstTime") == 0) {
			PlayerPrefs.SetInt ("garageFirstTime",1);
			showPopup(false);
		}
	}

	private void changeLayer(GameObject car,string layerName){
		int layerNumber = LayerMask.NameToLayer(layerName);
		SetLayerRecursively (car, layerNumber);
	}

	/// <summary>
	/// Sets the layer on the target and all its descendants, depth first, skipping null entries.
	/// </summary>
	private void SetLayerRecursively(GameObject target, int newLayer)
	{
		if (null == target)
		{
			return;
		}

		target.layer = newLayer;

		foreach (Transform child in target.transform)
		{
			if (null == child)
			{
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	/// <summary>
	/// The first-time popup takes its text from standard popup text 18. The credits popup keeps its
	/// prefab text. Both are parented to HUDGroupCanvas, then reset to scale 1 and centred.
	/// </summary>
	private void showPopup(bool notEnoughMoney){
		GameObject popup;
		Transform transformHUD = GameObject.Find("HUDGroupCanvas").transform;
		if (!notEnoughMoney) {
			popup = Instantiate(popupFirstTime, new Vector3(0, 0, 0), new Quaternion(), transformHUD);
			popup.transform.Find("Text").GetComponent<Text>().text=parser.getStandardPopupTexts()[18];
		} else {
			popup = Instantiate(popupNotEnoughCredits, new Vector3(0, 0, 0), new Quaternion(), transformHUD);
		}
		popup.transform.localScale= new Vector3(1f, 1f, 1f);
		popup.GetComponent<RectTransform> ().anchoredPosition3D=new Vector3(0f,0f,0f);
	}
}
