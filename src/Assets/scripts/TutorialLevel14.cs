/*
 * Runs the slow-motion powerup tutorial for a level, ending with a tap the player must make. Start
 * hides the pause and speed controls, the finger and the tap hint, disables the RayCaster and
 * SlowGame, grants slower charges and loads a two-page popup. Update opens the popup after a
 * difficulty-scaled delay, and two pressContinue calls first turn the page and then raise
 * pressedContinue. Update then closes the popup, shows the finger and hint, enables SlowGame and
 * holds timeScale at 0 each frame until SlowGame reports the game slowed. OnDestroy clears the
 * charges on an unfinished first attempt.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialLevel14 : MonoBehaviour {
    private float difficultyCoefficient;
    private float timer = 0.0f;
    private int layerMask;
    private bool onPause = false;
    private bool tutorialDone = false;
    private GameObject finger;
    private SlowGame slower;
    private GameObject slowIcon;
    private GameObject powerupPopup;
    public Sprite slowSprite;
    public int tutorialIndex;

    private bool popupShown = false;
    private bool pressedContinue = false;
    private bool popUpClosed = false;
    private float showPopupTimer = 0f;
    private float pressContinueTimer = 0f;
    private RayCaster raycaster;
    private Victory victory;
    private bool hasGameFinished = false;
    private int levelIndex;
    private RawImage mask;
    private GameObject pauseButton;
    private GameObject tapText;
    private string[] messages;
    private string title;
    private int messageIndex = 0;
    private Text messageText;
    private Text titleText;
    private DataHolder dataHolder;
    private GameObject speedButton;

    void Awake() {
        // Awake runs before every Start in the scene, so CameraEndZoom receives this call before
        // its own Start runs.
        FindObjectOfType<CameraEndZoom>().disableLevelStart();
    }

	// Use this for initialization
	void Start () {
        speedButton = FindObjectOfType<SpeedButton>().gameObject;
        dataHolder = FindObjectOfType<DataHolder>();
        // Tutorial text 3 becomes the stable message, while InfoText stays transparent until the
        // second Continue press.
        string infoToShow = FindObjectOfType<ParseXML>().getTutorialTexts()[3];
        FindObjectOfType<ShowError>().showStableText(infoToShow);
        Text InfoText = GameObject.Find("InfoText").GetComponent<Text>();
        InfoText.color = new Color(InfoText.color.r, InfoText.color.g, InfoText.color.b, 0);
        victory = FindObjectOfType<Victory>();
        raycaster = FindObjectOfType<RayCaster>();

        mask = GameObject.Find("Mask").GetComponent<RawImage>();
        pauseButton = GameObject.Find("PauseButtonScreen");
        pauseButton.SetActive(false);
        // GameObject.Find only returns active objects, so TapText and Finger are looked up before
        // they are deactivated. The hint text is finger text 1, written into the first child's
        // TextMesh.
        this.tapText = GameObject.Find("TapText");
        string fingerText = FindObjectOfType<ParseXML>().getFingerTexts()[1];
        this.tapText.transform.GetChild(0).GetComponent<TextMesh>().text = fingerText;
        this.tapText.SetActive(false);
        speedButton.SetActive(false);
        mask.enabled = true;
        this.finger = GameObject.Find("Finger").gameObject;
        this.difficultyCoefficient = GameData.getDifficultyCoefficient();
        this.finger.SetActive(false);
        this.slower = FindObjectOfType<SlowGame>();
        raycaster.enabled = false;

        int[] starInformation = PlayerPrefsX.GetIntArray("stars");
        int world = 0;
        int level = FindObjectOfType<PauseMenu>().getLevel() - 1;
        // world is 0, so levelIndex = getLevel() - 1; for example, level 14 reads stars[13]. The
        // array must reach that index.
        this.levelIndex = (world * 20) + level;

        // Replaying a starred level adds one slower, while a first attempt sets the count to
        // exactly 3.
        if(starInformation[this.levelIndex] > 0) {
            dataHolder.slowers += 1;
        } else {
            dataHolder.slowers = 3;
        }

        this.powerupPopup = GameObject.Find("PowerupPopup");
        Transform canvasT = GameObject.Find("Canvas").transform;
        this.powerupPopup.transform.SetParent(canvasT);
        this.powerupPopup.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,0);
        this.powerupPopup.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
        this.powerupPopup.transform.Find("PowerupImage").GetComponent<Image>().sprite = slowSprite;
        
        slower.updateSlowerNumberForTutorial();

        this.slowIcon = GameObject.Find("SlowButtonScreen");
        Color iconColor = this.slowIcon.GetComponent<Image>().color;
        this.slowIcon.GetComponent<Image>().color = new Color(iconColor.r, iconColor.g, iconColor.b, iconColor.a);
        this.slowIcon.SetActive(false);

        ParseXML store = FindObjectOfType<ParseXML>();
        this.titleText = this.powerupPopup.transform.Find("Title").GetComponent<Text>();
        this.messageText = this.powerupPopup.transform.Find("Text").GetComponent<Text>();
        // messages needs at least two entries, for pages 0 and 1.
        this.messages = store.getBossPopupTexts(this.tutorialIndex);
        this.title = store.getBossPopupTitle(this.tutorialIndex);
        this.powerupPopup.transform.Find("ContinueButton").GetComponent<Text>().text = store.getStandardPopupTexts()[6];
        this.updatePage();
        // SlowGame stays disabled while the popup is up and is enabled in Update together with the
        // finger hint.
        this.slower.enabled = false;

        Time.timeScale = 1;
    }
	
	// Update is called once per frame
	void Update () {
        hasGameFinished = victory.hasGameFinished();
        if(!this.tutorialDone) {
            mask.color = new Color(mask.color.r, mask.color.g, mask.color.b, 0.4f);
            this.showPopupTimer += Time.deltaTime;
            raycaster.enabled = false;

            // The popup waits for 2 × coefficient seconds of scaled time; with a coefficient of
            // 1.5 it opens after 3 seconds of play. timeScale 0 then freezes the level behind it.
            if(this.showPopupTimer > (2f * this.difficultyCoefficient) && !this.popupShown) {
                mask.enabled = true;
                Time.timeScale = 0;
                this.powerupPopup.GetComponent<CanvasGroup>().alpha = 1f;
                this.powerupPopup.GetComponent<CanvasGroup>().interactable = true;
                this.powerupPopup.GetComponent<CanvasGroup>().blocksRaycasts = true;
                this.powerupPopup.transform.Find("PowerupImage").GetComponent<Image>().sprite = slowSprite;
                popupShown = true;
            }

            if(!this.popUpClosed && this.pressedContinue && this.popupShown) {
                Time.timeScale = 0;
                this.pressedContinue = true;
            }

            if(this.pressedContinue) {
                // pressContinue leaves timeScale at 0 here, so only the unscaled timer advances
                // while the level is frozen.
                this.pressContinueTimer += Time.unscaledDeltaTime;
                this.timer += Time.deltaTime;
                if(!this.popUpClosed && this.pressContinueTimer > 0f) {
                    this.popUpClosed = true;
                    this.powerupPopup.SetActive(false);
                } else {
                    // Once the popup is closed, this branch runs every frame and keeps the level
                    // frozen during the tap step.
                    Time.timeScale = 0;
                }

                if(!this.tutorialDone && this.popUpClosed) {
                    // Entered once: it reveals the finger and tap hint and enables SlowGame so the
                    // player can trigger the slow-down.
                    if(!this.onPause) {
                        this.onPause = true;
                        this.finger.SetActive(true);
                        this.tapText.SetActive(true);
                        this.slower.enabled = true;
                    }

                    if(this.onPause) {
                        // The tutorial ends only when SlowGame reports the game slowed. At that
                        // point the finger is destroyed and the RayCaster and pause button return.
                        if(this.slower.isGameSlowed()) {
                            this.finger.SetActive(false);
                            this.tutorialDone = true;
                            this.raycaster.enabled = true;
                            this.tapText.SetActive(false);
                            this.pauseButton.SetActive(true);
                            this.slower.enabled = true;
                            Destroy(this.finger);
                        }
                        // This also runs on the finishing frame. After tutorialDone the block
                        // stops running, and Update no longer sets timeScale.
                        Time.timeScale = 0;
                    }
                }   
            }
        }
	}

    /// <summary>
    /// Bound to Continue. The first press shows page 1 and bumps the slow icon. A later press shows
    /// InfoText, disables the button and sets pressedContinue, without changing timeScale.
    /// </summary>
    public void pressContinue() {
        if(messageIndex == 0) {
            messageIndex++;
            this.slowIcon.SetActive(true);
            this.slowIcon.GetComponent<Animator>().SetTrigger("Bump");
            this.updatePage();
            this.mask.enabled = true;
        } else {
            Text InfoText = GameObject.Find("InfoText").GetComponent<Text>();
            InfoText.color = new Color(InfoText.color.r, InfoText.color.g, InfoText.color.b, 1);
            this.pressedContinue = true;
            this.powerupPopup.transform.Find("ContinueButton").GetComponent<Button>().interactable = false;
        }
    }
    
    /// <summary>
    /// Shows the current page. A messageIndex past the end of messages throws.
    /// </summary>
    private void updatePage() {
        this.titleText.text = this.title;
        this.messageText.text = this.messages[this.messageIndex];
    }

    /// <summary>
    /// Only an unfinished first attempt resets slowers to 0. On a starred level, the extra charge
    /// from Start is left in place.
    /// </summary>
    void OnDestroy() {
        if(!hasGameFinished) {
            int[] starInformation = PlayerPrefsX.GetIntArray("stars");
            if(starInformation[this.levelIndex] <= 0) {
                dataHolder.slowers = 0;
            }
        }
    }
}
