/*
 * Drives the pre-level menu for a selected world and level. It shows the level name, objectives,
 * earned stars and energy, and lets the player pick a car model for each car slot the level uses.
 * It also starts the level or opens the market, car panel, garage or popups. Start caches scene
 * objects and saved car data, and initialize then fills the menu for the current level; initialize
 * falls back to loading whatever Start has not cached. The halfPassed, marketActive and
 * carPanelActive flags record which sub-panel is open so that backButton can reverse it. Car
 * choices are read from and written back to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using PaperPlaneTools;

/// <summary>
/// A level has up to six car slots. Each slot belongs to one car type (slow, average or fast) and
/// shows one of six models for that type.
/// </summary>
public class Prelevel : MonoBehaviour
{
	/// <summary>
	/// Provides the selected world and level numbers, and whether the menu was reached from a
	/// level.
	/// </summary>
	private PassMenuValues passMenuValues;
	private ParseXML parser;
	private int levelNo;
	private int worldNo;
	/// <summary>
	/// Display names per car type, read from the parser's car menu; index 0 is slow, 1 is average
	/// and 2 is fast.
	/// </summary>
	private string[] carTypeNames;
	/// <summary>
	/// How many cars of each type the current level uses, in the order slow, average, fast; their
	/// sum is totalNumberOfCars.
	/// </summary>
	private int[] carCounts;
	private int totalNumberOfCars;
	/// <summary>
	/// One entry per used car slot, mapping the slot to its PlayerPrefs key and its position within
	/// that type's chosen-cars array.
	/// </summary>
	private CarInfo[] cars;
	private GameObject carPanel;
	/// <summary>
	/// True while the menu is in its half-passed-out state with the market or the car panel
	/// showing; backButton checks it to decide between closing that sub-panel and leaving the menu.
	/// </summary>
	private bool halfPassed;
	private bool marketActive;
	private bool carPanelActive;
	public Sprite starFull;
	public Sprite starEmpty;
	private Button unlockAllCarsButton;
	private RectTransform carPanelTop;
	private RectTransform carPanelDown;
	/// <summary>
	/// The six slot objects found as "Car1" to "Car6" under the car panel; initialize moves them
	/// under carPanelTop or carPanelDown depending on the car count.
	/// </summary>
	private GameObject[] carObjects;
	/// <summary>
	/// Stars earned per level, indexed by the global level number built in changeDifficultyStars.
	/// </summary>
	private int[] stars;
	/// <summary>
	/// Per car type, the model index (0 to 5) chosen for each car of that type, loaded from the
	/// chosen*Cars preferences.
	/// </summary>
	private int[][] chosenCars;
	/// <summary>
	/// Per car type, six entries, one per model; changeCar and enableArrows treat an entry of 0 or
	/// more as a model that can be chosen.
	/// </summary>
	private int[][] availableCars;
	/// <summary>
	/// Icons ordered by type block then model, so the sprite index is type * 6 + model.
	/// </summary>
	private Sprite[] carIconSprites;
	/// <summary>
	/// Source icons assigned in the inspector; setCarIconsArray sorts them by name into
	/// carIconSprites.
	/// </summary>
	public Sprite[] carIconSpritesTemp;
	private PlaySounds soundPlayer;

	public GameObject shopPanel;
	public GameObject notEnoughEnergyPopup;
	public GameObject textPopup;
	public GameObject giftCarPopup;
	public GameObject statisticsPopup;
	public GameObject rateUsPopup;
	public GameObject bossMenuPopup;
	private EnergyManager energyManager;
	private Text energyCountText;
	private bool hasGift;
	private DataHolder dataHolder;
	private CanvasGroup canvasGroup;

	/// <summary>
	/// Caches components and saved car data, builds the sorted icon array, adapts the layout to the
	/// screen shape, and then draws the stars. It runs before initialize fills the remaining
	/// level-specific content.
	/// </summary>
	void Start()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		dataHolder = FindObjectOfType<DataHolder>();
		energyCountText = transform.Find("PanelDown/EnergyPanel/EnergyCount").GetComponent<Text>();
		energyManager = FindObjectOfType<EnergyManager>();
		setCarIconsArray();
		soundPlayer = FindObjectOfType<PlaySounds>();
		passMenuValues = FindObjectOfType<PassMenuValues>();
		parser = FindObjectOfType<ParseXML>();
		worldNo = passMenuValues.getWorldNo();
		levelNo = passMenuValues.getLevelNo();
		carPanel = GameObject.Find("CarPanel");
		carPanelTop = carPanel.transform.Find("CarPanelTop").GetComponent<RectTransform>();
		carPanelDown = carPanel.transform.Find("CarPanelDown").GetComponent<RectTransform>();
		MainMenu mainMenu = FindObjectOfType<MainMenu>();
		stars = mainMenu.getLevelStars();
		availableCars = new int[3][];
		availableCars[0] = PlayerPrefsX.GetIntArray("abductedCarsSlow");
		availableCars[1] = PlayerPrefsX.GetIntArray("abductedCarsAverage");
		availableCars[2] = PlayerPrefsX.GetIntArray("abductedCarsFast");
		chosenCars = new int[3][];
		chosenCars[0] = PlayerPrefsX.GetIntArray("chosenSlowCars");
		chosenCars[1] = PlayerPrefsX.GetIntArray("chosenAverageCars");
		chosenCars[2] = PlayerPrefsX.GetIntArray("chosenFastCars");
		carTypeNames = parser.getCarMenu();
		
		if (carObjects == null)
		{
			carObjects = new GameObject[6];
			for (int i = 0; i < carObjects.Length; i++)
			{
				Transform carTransform = carPanel.transform.Find("Car" + (i + 1));
				if (carTransform == null)
				{
					carPanel.transform.Find("CarPanelTop" + (i + 1));
				}
				if (carTransform == null)
				{
					carPanel.transform.Find("CarPanelDown" + (i + 1));
				}
				carObjects[i] = carTransform.gameObject;
			}
		}

		bool isWideScreen = GameData.isVeryWideScreen();
		
		// Aspect ratios between roughly 1.233 and 1.433 (for example 4:3 = 1.333) re-anchor the
		// top panel, bottom panel and this panel at fixed vertical fractions of the screen.
		if ((float)Screen.width / (float)Screen.height > 1.2333333f && (float)Screen.width / (float)Screen.height < 1.4333333f)
		{
			RectTransform panelDown = transform.Find("PanelDown").GetComponent<RectTransform>();
			RectTransform panelTop = transform.Find("PanelTop").GetComponent<RectTransform>();
			RectTransform panelSelf = GetComponent<RectTransform>();
			panelDown.anchorMax = new Vector2(1f, 0.33f);
			panelDown.anchorMin = new Vector2(0f, 0.33f);
			panelTop.anchorMax = new Vector2(1f, 0.667f);
			panelTop.anchorMin = new Vector2(0f, 0.667f);
			panelSelf.anchorMax = new Vector2(1f, 0.5f);
			panelSelf.anchorMin = new Vector2(0f, 0.5f);
			panelSelf.anchoredPosition = new Vector2(0f, 0f);
		}
		else if (isWideScreen)
		{
			float offset = 0f * Camera.main.orthographicSize * 2;
			RectTransform rect = GetComponent<RectTransform>();
			Vector3 pos = rect.anchoredPosition3D;
			pos.y += offset;
			rect.anchoredPosition3D = pos;
		}
		changeDifficultyStars();
	}

	void Update()
	{
		// Rebuilt every frame from the shop text at index 19 and the current energy count, so the
		// label tracks both energy changes and the countdown.
		energyCountText.text = parser.getShopTexts()[19] + ": " + energyManager.getEnergyCount();
		
		// The countdown time is appended only while energy is below EnergyManager.MAX_ENERGY.
		if (int.Parse(energyManager.getEnergyCount()) < EnergyManager.MAX_ENERGY)
		{
			energyCountText.text += " (" + energyManager.getEnergyTime() + ")";
		}
		else
		{
			energyCountText.text += string.Empty;
		}

		// Escape acts as the back button only while this menu accepts input.
		if (canvasGroup.interactable && Input.GetKeyDown(KeyCode.Escape))
		{
			// UnityEngine.Object converts to bool as "exists", so these are true when any Popup or
			// ShopEnergy is present in the scene, and Escape is then ignored here.
			bool isPopUp = FindObjectOfType<Popup>();
			bool isMarket = FindObjectOfType<ShopEnergy>();
			
			if (!isPopUp && !isMarket)
			{
				backButton();
			}
		}
	}

	/// <summary>
	/// Fills the menu for the level chosen in passMenuValues. It handles any pending gift and
	/// popup, stores the level as last played, sets the texts, assigns each used slot a type and a
	/// model icon, and arranges the slots in one or two rows. It also redraws the stars, hides the
	/// car panel and enables the change arrows where a type has a choice.
	/// </summary>
	public void initialize()
	{
		// Runs before the popup check, so a pending gift popup is instantiated first.
		giveGift();
		StartCoroutine(checkPopup());
		
		GameObject bgMask = GameObject.Find("Background_Mask");

		if (bgMask != null)
		{
			Destroy(bgMask);
		}
		passMenuValues = FindObjectOfType<PassMenuValues>();
		parser = FindObjectOfType<ParseXML>();
		worldNo = passMenuValues.getWorldNo();
		
		string[] prelevelMenuElements = parser.getPrelevelMenuElements();
		levelNo = passMenuValues.getLevelNo();
		
		// Stores the level as the last one played, so it is recorded even if the player never
		// starts it.
		PlayerPrefs.SetInt("lastPlayedWorld", worldNo);
		PlayerPrefs.SetInt("lastPlayedLevel", levelNo);
		unlockAllCarsButton = transform.Find("PanelDown/UnlockAllCarsButton").GetComponent<Button>();
		transform.Find("PanelTop/LevelName/Text").GetComponent<Text>().text = parser.getLevelName() + "-" + levelNo;
		changeObjectiveTexts();
		transform.Find("PanelTop/SelectPowerUpsButton/Text").GetComponent<Text>().text = prelevelMenuElements[0];
		transform.Find("PanelTop/SelectCarsButton/Text").GetComponent<Text>().text = prelevelMenuElements[1];
		unlockAllCarsButton.GetComponent<Text>().text = prelevelMenuElements[3];
		carTypeNames = parser.getCarMenu();
		carCounts = new int[3];
		// The parser takes zero-based world and level indices, while worldNo and levelNo are
		// one-based.
		carCounts[0] = parser.getCarCount(worldNo - 1, (levelNo - 1), GameData.CarType.SLOW);
		carCounts[1] = parser.getCarCount(worldNo - 1, (levelNo - 1), GameData.CarType.AVERAGE);
		carCounts[2] = parser.getCarCount(worldNo - 1, (levelNo - 1), GameData.CarType.FAST);
		transform.Find("PanelDown/StartPanel/Button/Text").GetComponent<Text>().text = parser.getMainMenu()[4];
		totalNumberOfCars = carCounts[0] + carCounts[1] + carCounts[2];
		cars = new CarInfo[totalNumberOfCars];
		
		if (carObjects == null)
		{
			carObjects = new GameObject[6];
			carPanel = GameObject.Find("CarPanel");
			carPanelTop = carPanel.transform.Find("CarPanelTop").GetComponent<RectTransform>();
			carPanelDown = carPanel.transform.Find("CarPanelDown").GetComponent<RectTransform>();
			
			for (int i = 0; i < carObjects.Length; i++)
			{
				GameObject go = carPanel.transform.Find("Car" + (i + 1)).gameObject;
				
				if (go == null)
				{
					carPanel.transform.Find("CarPanelTop" + (i + 1));
				}
				if (go == null)
				{
					carPanel.transform.Find("CarPanelDown" + (i + 1));
				}
				carObjects[i] = go;
			}
		}

		if (carIconSprites == null)
		{
			setCarIconsArray();
		}

		if (availableCars == null)
		{
			availableCars = new int[3][];
			availableCars[0] = PlayerPrefsX.GetIntArray("abductedCarsSlow");
			availableCars[1] = PlayerPrefsX.GetIntArray("abductedCarsAverage");
			availableCars[2] = PlayerPrefsX.GetIntArray("abductedCarsFast");
		}

		if (chosenCars == null)
		{
			chosenCars = new int[3][];
			chosenCars[0] = PlayerPrefsX.GetIntArray("chosenSlowCars");
			chosenCars[1] = PlayerPrefsX.GetIntArray("chosenAverageCars");
			chosenCars[2] = PlayerPrefsX.GetIntArray("chosenFastCars");
		}

		if (stars == null)
		{
			MainMenu mainMenu = FindObjectOfType<MainMenu>();
			stars = mainMenu.getLevelStars();
		}

		// Slots are filled in type order: slow cars first, then average, then fast. For example,
		// counts {2, 1, 3} give slots 0 and 1 slow models 0 and 1, slot 2 average model 0, and
		// slots 3 to 5 fast models 0 to 2.
		for (int i = 0; i < 6; i++)
		{
			GameObject car = carObjects[i];
			// Slots past the level's car count are made invisible and non-interactive, but not
			// removed.
			if (i + 1 <= totalNumberOfCars)
			{
				string carTypeName;
				int carIndex;
				int carTypeCountArrayIndex;
				string carTypePrefsName;

				if (i < carCounts[0])
				{
					carTypeName = carTypeNames[0];
					carIndex = i;
					carTypeCountArrayIndex = 0;
					carTypePrefsName = "chosenSlowCars";
				}
				else if (i >= carCounts[0] && i < (carCounts[0] + carCounts[1]))
				{
					carTypeName = carTypeNames[1];
					carIndex = i - carCounts[0];
					carTypeCountArrayIndex = 1;
					carTypePrefsName = "chosenAverageCars";
				}
				else
				{
					carTypeName = carTypeNames[2];
					carIndex = i - (carCounts[0] + carCounts[1]);
					carTypeCountArrayIndex = 2;
					carTypePrefsName = "chosenFastCars";
				}

				cars[i] = new CarInfo();
				cars[i].carTypePrefsName = carTypePrefsName;
				cars[i].carIndex = carIndex;
				car.GetComponent<CanvasGroup>().alpha = 1f;
				car.GetComponent<CanvasGroup>().interactable = true;
				car.transform.Find("TypeText").GetComponent<Text>().text = carTypeName;
				// Looks up the saved model for this car within its type and picks that icon. For
				// example, the second fast car with saved model 4 uses index 2 * 6 + 4 = 16.
				car.transform.Find("Image").GetComponent<Image>().sprite = carIconSprites[(carTypeCountArrayIndex * 6) + chosenCars[carTypeCountArrayIndex][carIndex]];
			}
			else
			{
				car.GetComponent<CanvasGroup>().alpha = 0f;
				car.GetComponent<CanvasGroup>().interactable = false;
			}
		}

		// Two or three cars go in a single top row and the bottom row is hidden. Four to six cars
		// are split across two rows with at most three per row. A row holding two cars is sized to
		// 884 wide and a row holding three to 1326, which is 442 per car in both cases. Any other
		// count leaves the layout unchanged.
		if (totalNumberOfCars == 2)
		{
			carObjects[0].transform.SetParent(carPanelTop.transform);
			carObjects[1].transform.SetParent(carPanelTop.transform);
			carPanelTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 884);
			carPanelDown.gameObject.SetActive(false);
			carPanelTop.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
			carPanelTop.anchoredPosition = new Vector2(carPanelTop.anchoredPosition.x, -350f);
		}
		else if (totalNumberOfCars == 3)
		{
			carObjects[0].transform.SetParent(carPanelTop.transform);
			carObjects[1].transform.SetParent(carPanelTop.transform);
			carObjects[2].transform.SetParent(carPanelTop.transform);
			carPanelTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1326);
			carPanelTop.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			carPanelTop.anchoredPosition = new Vector2(carPanelTop.anchoredPosition.x, -350f);
			carPanelDown.gameObject.SetActive(false);
		}
		else if (totalNumberOfCars == 4)
		{
			carObjects[0].transform.SetParent(carPanelTop.transform);
			carObjects[1].transform.SetParent(carPanelTop.transform);
			carObjects[2].transform.SetParent(carPanelDown.transform);
			carObjects[3].transform.SetParent(carPanelDown.transform);
			carPanelTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 884);
			carPanelDown.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 884);
			carPanelTop.anchoredPosition = new Vector2(carPanelTop.anchoredPosition.x, -210f);
			carPanelTop.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			carPanelDown.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			carPanelDown.gameObject.SetActive(true);
		}
		else if (totalNumberOfCars == 5)
		{
			carObjects[0].transform.SetParent(carPanelTop.transform);
			carObjects[1].transform.SetParent(carPanelTop.transform);
			carObjects[2].transform.SetParent(carPanelTop.transform);
			carObjects[3].transform.SetParent(carPanelDown.transform);
			carObjects[4].transform.SetParent(carPanelDown.transform);
			carPanelTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1326);
			carPanelDown.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 884);
			carPanelTop.anchoredPosition = new Vector2(carPanelTop.anchoredPosition.x, -210f);
			carPanelTop.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			carPanelDown.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			carPanelDown.gameObject.SetActive(true);
		}
		else if (totalNumberOfCars == 6)
		{
			carObjects[0].transform.SetParent(carPanelTop.transform);
			carObjects[1].transform.SetParent(carPanelTop.transform);
			carObjects[2].transform.SetParent(carPanelTop.transform);
			carObjects[3].transform.SetParent(carPanelDown.transform);
			carObjects[4].transform.SetParent(carPanelDown.transform);
			carObjects[5].transform.SetParent(carPanelDown.transform);
			carPanelTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1326);
			carPanelDown.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1326);
			carPanelTop.anchoredPosition = new Vector2(carPanelTop.anchoredPosition.x, -210f);
			carPanelTop.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			carPanelDown.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			carPanelDown.gameObject.SetActive(true);
		}
		changeDifficultyStars();
		carPanel = GameObject.Find("CarPanel");
		// The car panel starts hidden; activateCars toggles it and clickSelectCarsButton animates
		// it in.
		carPanel.GetComponent<CanvasGroup>().alpha = 0f;
		enableArrows();
	}

	/// <summary>
	/// Starts the level when the energy held in dataHolder is above zero; otherwise it shows the
	/// not-enough-energy popup.
	/// </summary>
	public void loadLevel()
	{
		int energyCount = dataHolder.energy;
		
		if (energyCount > 0)
		{
			Text loadingText = GameObject.Find("LoadingText").GetComponent<Text>();
			// Slows game time to 5% while the loading text is visible and the scene switch is
			// pending.
			Time.timeScale = 0.05f;
			loadingText.enabled = true;
			loadingText.text = parser.getPrelevelMenuElements()[4];

			// The first level of every world except world 1 loads its cinematic scene instead, for
			// example "world2_Level1_Cinematic" rather than "world2_Level1".
			if (levelNo == 1 && worldNo != 1)
			{
				SceneManager.LoadScene("world" + worldNo + "_Level" + levelNo + "_Cinematic");
			}
			else
			{
				SceneManager.LoadScene("world" + worldNo + "_Level" + levelNo);
			}
			
			// This still runs in the current frame, because a non-async LoadScene switches scenes
			// only after the frame ends.
			energyManager.spendEnergy(1);
		}
		else
		{
			showPopup(notEnoughEnergyPopup);
		}
	}

	/// <summary>
	/// Called with a zero-based slot index; steps that slot's model backwards.
	/// </summary>
	public void clickCarChangeArrowLeft(int carId)
	{
		soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
		changeCar(carId, true);
	}

	public void clickCarChangeArrowRight(int carId)
	{
		soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
		changeCar(carId, false);
	}

	/// <summary>
	/// Toggles the car panel's visibility, using half opacity as the threshold between shown and
	/// hidden.
	/// </summary>
	public void activateCars()
	{
		if (carPanel.GetComponent<CanvasGroup>().alpha < 0.5f)
		{
			carPanel.GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			carPanel.GetComponent<CanvasGroup>().alpha = 0f;
		}
	}

	/// <summary>
	/// Marks both objective icons as full stars and fills the top stars to match the count saved
	/// for this level; a count other than 1, 2 or 3 leaves all three empty.
	/// </summary>
	private void changeDifficultyStars()
	{
		GameObject starNoForObjective1 = transform.Find("PanelDown/ObjectivesPanel1/StarImage").gameObject;
		GameObject starNoForObjective2 = transform.Find("PanelDown/ObjectivesPanel2/StarImage").gameObject;
		GameObject star1 = transform.Find("PanelTop/StarsPanel/Star1").gameObject;
		GameObject star2 = transform.Find("PanelTop/StarsPanel/Star2").gameObject;
		GameObject star3 = transform.Find("PanelTop/StarsPanel/Star3").gameObject;
		
		star1.GetComponent<Image>().sprite = starEmpty;
		star2.GetComponent<Image>().sprite = starEmpty;
		star3.GetComponent<Image>().sprite = starEmpty;
		// Each world holds 30 levels, so world 2 level 3 maps to (2 - 1) * 30 + (3 - 1) = 32.
		int globalLevelNo = (worldNo - 1) * 30 + (levelNo - 1);
		
		if (globalLevelNo == -1)
		{
			globalLevelNo = 0;
		}
		starNoForObjective1.GetComponent<Image>().sprite = starFull;
		starNoForObjective2.GetComponent<Image>().sprite = starFull;
		star1.GetComponent<Image>().sprite = starEmpty;
		star2.GetComponent<Image>().sprite = starEmpty;
		star3.GetComponent<Image>().sprite = starEmpty;
		
		if (stars[globalLevelNo] == 1)
		{
			star1.GetComponent<Image>().sprite = starFull;
		}
		else if (stars[globalLevelNo] == 2)
		{
			star1.GetComponent<Image>().sprite = starFull;
			star2.GetComponent<Image>().sprite = starFull;
		}
		else if (stars[globalLevelNo] == 3)
		{
			star1.GetComponent<Image>().sprite = starFull;
			star2.GetComponent<Image>().sprite = starFull;
			star3.GetComponent<Image>().sprite = starFull;
		}
	}

	/// <summary>
	/// Moves one slot to the next or previous model of its type that is available, wrapping from 5
	/// to 0 and from 0 to 5. It then updates the icon, the chosenCars cache and the saved
	/// preference.
	/// </summary>
	private void changeCar(int carId, bool isLeft)
	{
		GameObject car = GameObject.Find("Car" + (carId + 1));
		// Reads the array fresh from PlayerPrefs, so any other slots of the same type saved
		// earlier are kept when it is written back.
		int[] chosenCarsArray = PlayerPrefsX.GetIntArray(cars[carId].carTypePrefsName);
		int carTypeCountArrayIndex;
		
		if (cars[carId].carTypePrefsName == "chosenSlowCars")
		{
			carTypeCountArrayIndex = 0;
		}
		else if (cars[carId].carTypePrefsName == "chosenAverageCars")
		{
			carTypeCountArrayIndex = 1;
		}
		else
		{
			carTypeCountArrayIndex = 2;
		}
		int carIndex = chosenCarsArray[cars[carId].carIndex];
		bool found = false;
		
		// Skips unavailable models. For example, starting at model 5 and moving right gives 0; if
		// availableCars[type][0] is below 0, the loop continues to 1.
		while (!found)
		{
			if (isLeft)
			{
				carIndex--;
			}
			else
			{
				carIndex++;
			}

			if (carIndex < 0)
			{
				carIndex = 5;
			}
			else if (carIndex >= 6)
			{
				carIndex = 0;
			}
			
			if (availableCars[carTypeCountArrayIndex][carIndex] >= 0)
			{
				found = true;
			}
		}
		car.transform.Find("Image").GetComponent<Image>().sprite = carIconSprites[(carTypeCountArrayIndex * 6) + carIndex];
		chosenCarsArray[cars[carId].carIndex] = carIndex;
		chosenCars[carTypeCountArrayIndex] = chosenCarsArray;
		PlayerPrefsX.SetIntArray(cars[carId].carTypePrefsName, chosenCarsArray);
	}

	/// <summary>
	/// Enables a slot's left and right arrows only when at least two models of its type are
	/// available, since with fewer there is nothing to switch to.
	/// </summary>
	private void enableArrows()
	{
		for (int i = 0; i < totalNumberOfCars; i++)
		{
			int carTypeCountArrayIndex;
			
			if (cars[i].carTypePrefsName == "chosenSlowCars")
			{
				carTypeCountArrayIndex = 0;
			}
			else if (cars[i].carTypePrefsName == "chosenAverageCars")
			{
				carTypeCountArrayIndex = 1;
			}
			else
			{
				carTypeCountArrayIndex = 2;
			}
			int abductedCarCount = 0;
			for (int j = 0; j < 6; j++)
			{
				if (availableCars[carTypeCountArrayIndex][j] >= 0)
				{
					abductedCarCount++;
				}
			}
			GameObject car = GameObject.Find("Car" + (i + 1).ToString());
			
			if (abductedCarCount >= 2)
			{
				car.transform.Find("RightButton").GetComponent<Button>().interactable = true;
				car.transform.Find("LeftButton").GetComponent<Button>().interactable = true;
			}
			else
			{
				car.transform.Find("RightButton").GetComponent<Button>().interactable = false;
				car.transform.Find("LeftButton").GetComponent<Button>().interactable = false;
			}
		}
	}

	/// <summary>
	/// In the half-passed state it only closes whichever sub-panel is open, the market taking
	/// precedence over the car panel. Otherwise it leaves the pre-level menu for the level list and
	/// undoes initialize's car layout.
	/// </summary>
	public void backButton()
	{
		soundPlayer.playSound(GameData.SoundType.BUTTON_BACK);
		
		if (!halfPassed)
		{
			Animator levelsAnimator = transform.parent.Find("Levels").GetComponent<Animator>();
			MainMenu mainMenu = FindObjectOfType<MainMenu>();
			Levels levels = FindObjectOfType<Levels>();
			mainMenu.setZoomType(MainMenu.ZoomType.PRELEVEL_ZOOM_OUT);
			
			// If the menu was reached from a level rather than from the level list, the level list
			// is re-initialized and the main menu's extra setup calls run.
			if (!passMenuValues.isFromLevelToPrelevel())
			{
				levelsAnimator.SetTrigger("DelayedAppear");
			}
			else
			{
				levelsAnimator.Play("LevelsAppearDelayed");
				levels.initialize();
				mainMenu.offOnOff();
				mainMenu.powerUp();
			}
			PlayerPrefs.SetInt("lastPlayedWorld", worldNo);
			PlayerPrefs.SetInt("lastPlayedLevel", levelNo);
			levels.setLevelsOpened(true);
			// Clears the from-level flag so that a later return is treated as coming from the
			// level list.
			passMenuValues.setFromLevelToPrelevel(false, -1, -1);
			levelsAnimator = transform.parent.GetComponent<Animator>();
			levelsAnimator.Play("HUDZoomOutPlus");
			carPanelTop.transform.localScale = new Vector3(1f, 1f, 1f);
			carPanelDown.transform.localScale = new Vector3(1f, 1f, 1f);
			// The children are copied into arrays first, because reparenting during a GetChild
			// loop would shift the indices and the child count.
			Transform[] carPanelTopChildren = new Transform[carPanelTop.childCount];
			Transform[] carPanelDownChildren = new Transform[carPanelDown.childCount];
			
			for (int i = 0; i < carPanelTopChildren.Length; i++)
			{
				carPanelTopChildren[i] = carPanelTop.transform.GetChild(i);
			}
			
			for (int i = 0; i < carPanelDownChildren.Length; i++)
			{
				carPanelDownChildren[i] = carPanelDown.transform.GetChild(i);
			}
			
			// Moves every slot back under the car panel with scale 1, so the next initialize
			// starts from the same hierarchy.
			for (int i = 0; i < carPanelTopChildren.Length; i++)
			{
				carPanelTopChildren[i].transform.SetParent(carPanel.transform);
			}
			
			for (int i = 0; i < carPanelDownChildren.Length; i++)
			{
				carPanelDownChildren[i].transform.SetParent(carPanel.transform);
			}
			levels.setStartingPosition(true);
		}
		else
		{
			Animator anim = GetComponent<Animator>();
			anim.Play("HalfPassIn");
			
			if (marketActive)
			{
				anim = transform.parent.Find("Items").GetComponent<Animator>();
				anim.SetTrigger("DisappearForPrelevel");
				marketActive = false;
			}
			else if (carPanelActive)
			{
				anim = transform.Find("CarPanel").GetComponent<Animator>();
				anim.Play("Disappear");
				carPanelActive = false;
			}
			halfPassed = false;
		}
	}

	/// <summary>
	/// Plays the garage transition and hides the car panel; startGoingToGarage performs the switch
	/// itself.
	/// </summary>
	public void clickUnlockAllCars()
	{
		soundPlayer.playSound(GameData.SoundType.GO_GARAGE);
		Animator anim = GetComponent<Animator>();
		anim.Play("GoGarage");
		anim = transform.Find("CarPanel").GetComponent<Animator>();
		anim.Play("Disappear");
	}

	/// <summary>
	/// Hides the start panel, zooms the main menu out, tells it to go to the garage, and
	/// deactivates this menu.
	/// </summary>
	public void startGoingToGarage()
	{
		MainMenu mainMenu = FindObjectOfType<MainMenu>();
		transform.Find("PanelDown/StartPanel").gameObject.SetActive(false);
		mainMenu.GetComponent<Animator>().Play("HUDZoomOutPlus");
		mainMenu.shouldGoToGarageFromMarketOrPrelevel();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the car selection sub-panel. halfPassed and carPanelActive are set so that backButton
	/// can close it again.
	/// </summary>
	public void clickSelectCarsButton()
	{
		soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
		unlockAllCarsButton.gameObject.SetActive(true);
		transform.Find("PanelTop/SelectCarsTitle/Text").GetComponent<Text>().text = parser.getPrelevelMenuElements()[1];
		Animator anim = GetComponent<Animator>();
		anim.Play("HalfPassOut");
		anim = transform.Find("CarPanel").GetComponent<Animator>();
		anim.Play("Appear");
		carPanelActive = true;
		halfPassed = true;
	}

	/// <summary>
	/// Opens the market sub-panel and hides the unlock-all-cars button, which belongs to the car
	/// selection view.
	/// </summary>
	public void clickMarketButton()
	{
		soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
		unlockAllCarsButton.gameObject.SetActive(false);
		transform.Find("PanelTop/SelectCarsTitle/Text").GetComponent<Text>().text = parser.getPrelevelMenuElements()[0];
		Animator anim = GetComponent<Animator>();
		anim.Play("HalfPassOut");
		halfPassed = true;
		marketActive = true;
		anim = transform.parent.Find("Items").GetComponent<Animator>();
		anim.SetTrigger("AppearForPrelevel");
	}

	/// <summary>
	/// Places each source sprite by its name rather than by its position in the inspector array. A
	/// sprite is placed only when the number in its name equals its position within its group of
	/// six, so the sprite at temp index 7 (group 1, position 1) named "Car_Fast_2" goes to index 12
	/// + 1 = 13. The loops read the first 18 source sprites.
	/// </summary>
	private void setCarIconsArray()
	{
		this.carIconSprites = new Sprite[this.carIconSpritesTemp.Length];
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				if (this.carIconSpritesTemp[i * 6 + j].name == "Car_Slow_" + (j + 1))
				{
					this.carIconSprites[j] = this.carIconSpritesTemp[i * 6 + j];
				}
				else if (this.carIconSpritesTemp[i * 6 + j].name == "Car_Average_" + (j + 1))
				{
					this.carIconSprites[6 + j] = this.carIconSpritesTemp[i * 6 + j];
				}
				else if (this.carIconSpritesTemp[i * 6 + j].name == "Car_Fast_" + (j + 1))
				{
					this.carIconSprites[12 + j] = this.carIconSpritesTemp[i * 6 + j];
				}
			}
		}
	}

	/// <summary>
	/// Writes both objective lines with their values coloured.
	/// </summary>
	void changeObjectiveTexts()
	{
		string objectiveText1 = this.parser.getLevelObjective(worldNo - 1, levelNo - 1, 0);
		string objectiveText2 = this.parser.getLevelObjective(worldNo - 1, levelNo - 1, 1);
		string valueText1 = this.parser.getLevelValue(worldNo - 1, levelNo - 1, 0);
		string valueText2 = this.parser.getLevelValue(worldNo - 1, levelNo - 1, 1);
		
		// A time-limit objective's value is scaled by the difficulty and rounded up, for example
		// 50 with coefficient 0.8 becomes ceil(62.5) = 63. Because of the else-if, only the first
		// objective that is a time limit is scaled.
		if (objectiveText1 == this.parser.getStarName(Victory.VictoryConditions.BEFORE_TIME))
		{
			float difficultyCoefficient = GameData.getDifficultyCoefficient();
			float valueTime1 = float.Parse(valueText1);
			valueText1 = Mathf.CeilToInt((1f / difficultyCoefficient) * valueTime1).ToString();
		}
		else if (objectiveText2 == parser.getStarName(Victory.VictoryConditions.BEFORE_TIME))
		{
			float difficultyCoefficient = GameData.getDifficultyCoefficient();
			float valueTime2 = float.Parse(valueText2);
			valueText2 = Mathf.CeilToInt((1f / difficultyCoefficient) * valueTime2).ToString();
		}

		transform.Find("PanelDown/ObjectivesPanel1/ObjectiveText").GetComponent<Text>().text = objectiveText1 + "<color=#95E9FFFF>" + valueText1 + "</color>";
		transform.Find("PanelDown/ObjectivesPanel2/ObjectiveText").GetComponent<Text>().text = objectiveText2 + "<color=#95E9FFFF>" + valueText2 + "</color>";
	}

	/// <summary>
	/// Creates a shop panel under this menu, resets its scale and position, and opens the category
	/// given by tab.
	/// </summary>
	public void bringEnergyPanel(int tab)
	{
		RectTransform panel = Instantiate(shopPanel, transform).GetComponent<RectTransform>();
		panel.transform.localScale = new Vector3(1f, 1f, 1f);
		panel.anchoredPosition3D = new Vector3(0f, 0f, 0f);
		panel.GetComponent<ShopEnergy>().showMarketCategory(tab);
	}

	/// <summary>
	/// Creates the popup as a child of this menu and resets its scale and anchored position, so it
	/// appears centred and at normal size.
	/// </summary>
	private void showPopup(GameObject popup)
	{
		RectTransform popupTransform = Instantiate(popup, new Vector3(0f, 0f, 0f), new Quaternion(), transform).GetComponent<RectTransform>();
		popupTransform.transform.localScale = new Vector3(1f, 1f, 1f);
		popupTransform.anchoredPosition3D = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// The gift flag is cleared and saved before the popup is shown, so the gift appears only once.
	/// The back button is hidden while the gift popup is handled.
	/// </summary>
	private void giveGift()
	{
		hasGift = PlayerPrefsX.GetBool("newCarGift");
		
		if (hasGift)
		{
			PlayerPrefsX.SetBool("newCarGift", false);
			PlayerPrefs.Save();
			showPopup(giftCarPopup);
			this.transform.Find("PanelTop/BackButton").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows at most one popup chosen by the saved spawnPopup type, using dataHolder's current
	/// level as the threshold for repeat prompts.
	/// </summary>
	IEnumerator checkPopup()
	{
		dataHolder = FindObjectOfType<DataHolder>();
		
		Popup.PopupType popupType = (Popup.PopupType)PlayerPrefs.GetInt("spawnPopup");
		
		// The rating prompt can appear up to three times: first unconditionally, then after level
		// 30, then after level 60. ratedStorePage counts the showings, and when no prompt is due
		// the spawnPopup request is reset to 0.
		if (popupType == Popup.PopupType.RATE_US)
		{
			int ratedBefore = PlayerPrefs.GetInt("ratedStorePage");
			int currentLevel = dataHolder.currentLevel;
			
			if (ratedBefore == 0)
			{
				yield return new WaitForSeconds(0f);
				PlayerPrefs.SetInt("ratedStorePage", 1);
				showRatePopup();
			}
			else if (ratedBefore == 1 && currentLevel > 30)
			{
				yield return new WaitForSeconds(0f);
				PlayerPrefs.SetInt("ratedStorePage", 2);
				showRatePopup();
			}
			else if (ratedBefore == 2 && currentLevel > 60)
			{
				yield return new WaitForSeconds(0f);
				PlayerPrefs.SetInt("ratedStorePage", 3);
				showRatePopup();
			}
			else
			{
				PlayerPrefs.SetInt("spawnPopup", 0);
			}
			PlayerPrefs.Save();
		}
		else if (popupType == Popup.PopupType.STATISTICS)
		{
			int statsShownBefore = PlayerPrefs.GetInt("statsShown");
			int currentLevel = dataHolder.currentLevel;
			
			if (statsShownBefore == 0)
			{
				yield return new WaitForSeconds(0.75f);
				showPopup(statisticsPopup);
				PlayerPrefs.SetInt("statsShown", 1);
			}
			else if (statsShownBefore == 1 && currentLevel > 60)
			{
				yield return new WaitForSeconds(0.75f);
				PlayerPrefs.SetInt("statsShown", 2);
				showPopup(statisticsPopup);
			}
			PlayerPrefs.Save();
		}
		else if (popupType == Popup.PopupType.BOSS_MENU)
		{
			yield return new WaitForSeconds(0.75f);
			showPopup(bossMenuPopup);
			PlayerPrefs.Save();
		}
		else
		{
			// When no popup type matches and the current level is 0, the boss menu opens with its
			// index reset to 0.
			int currentLevelNo = dataHolder.currentLevel;
			
			if (currentLevelNo == 0)
			{
				yield return new WaitForSeconds(0.75f);
				PlayerPrefs.SetInt("bossMenuIndex", 0);
				showPopup(bossMenuPopup);
			}
		}
	}

	/// <summary>
	/// Configures the RateBox texts from the parser's standard popup texts (title 3, rate 7,
	/// postpone 8, with an empty message) and then shows it.
	/// </summary>
	private void showRatePopup()
	{
		if (parser == null)
		{
			parser = FindObjectOfType<ParseXML>();
		}
		
		string title = parser.getStandardPopupTexts()[3];
		string message = string.Empty;
		string yes = parser.getStandardPopupTexts()[7];
		string no = parser.getStandardPopupTexts()[8];
		RateBoxTextSettings rateBoxTextSettings = new RateBoxTextSettings();
		rateBoxTextSettings.Title = title;
		rateBoxTextSettings.Message = message;
		rateBoxTextSettings.RateButtonTitle = yes;
		rateBoxTextSettings.PostponeButtonTitle = no;
		RateBox.Instance.DefaultTextSettings = rateBoxTextSettings;
		RateBox.Instance.Show();
	}

	/// <summary>
	/// Links a car slot to its type's chosen-cars preference key and its position within that saved
	/// array.
	/// </summary>
	private struct CarInfo
	{
		public string carTypePrefsName;
		public int carIndex;
	}
}
