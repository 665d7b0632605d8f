/*
 * Drives the auto-abduct button. On start it parses the world and level numbers from the loaded
 * scene name and removes itself in world 1, levels up to 9; otherwise it caches the pause, slow
 * and label objects and shows the stored count. Each click either shows a message when none are
 * left, or spends one auto-abduct from the shared DataHolder count. Spending one wins the level,
 * records the use in PassMenuValues and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoAbductButton : MonoBehaviour {

    Text text;
    RayCaster raycaster;
    int autoAbductAmount;
    SlowGame slowGame;
    GameObject pauseButton;
    CanvasGroup slowGameCanvasGroup;
    Victory victory;
    PassMenuValues passMenuValues;
    DataHolder dataHolder;
    GameObject speedButton;

    void Start () {
        passMenuValues = FindObjectOfType<PassMenuValues>();
        dataHolder = FindObjectOfType<DataHolder>();
        string sceneName = Application.loadedLevelName;
        int underscoreIndex = sceneName.IndexOf("_");
        // The world number is the text from index 5 up to the first underscore. The level number
        // starts six characters after the underscore and is as long as the text after the last
        // 'l'. A scene name without that shape makes int.Parse throw.
        int worldNo = int.Parse(sceneName.Substring(5, underscoreIndex - 5));
        int levelNo = int.Parse(sceneName.Substring(11 + underscoreIndex - 5, sceneName.Length - sceneName.LastIndexOf('l') - 1));
        victory = FindObjectOfType<Victory>();

        autoAbductAmount = dataHolder.autoAbducts;
        speedButton = FindObjectOfType<SpeedButton>().gameObject;

        // Destroy takes effect at the end of the frame, and on this path text and the other UI
        // references are never cached.
        if (worldNo == 1 && levelNo <= 9) {
            Destroy(gameObject);
        } else {
            slowGame = FindObjectOfType<SlowGame>();
            raycaster = FindObjectOfType<RayCaster>();
            pauseButton = GameObject.Find("PauseButtonScreen").gameObject;
            slowGameCanvasGroup = GameObject.Find("SlowButtonScreen").GetComponent<CanvasGroup>();
            text = transform.Find("Text").GetComponent<Text>();
            text.text = autoAbductAmount + "";
        }
    }


    void Update () {
       
    }

    public void clickAutoAbductButton()
    {
        // The count is read from DataHolder on every click, so the button acts on the shared
        // stored value rather than the field cached in Start.
        autoAbductAmount = dataHolder.autoAbducts;
        if (autoAbductAmount <= 0) {
            ParseXML parser = FindObjectOfType<ParseXML>();
            string autoAbductMessage = parser.getNeedAutoAbductText();
            FindObjectOfType<ShowError>().showTimedText(autoAbductMessage);
        } else {
            autoAbductAmount--;
            if (autoAbductAmount < 0) {
                autoAbductAmount = 0;
            }
            // The decremented count is written back to DataHolder before the win is triggered,
            // keeping the stored count and the label in step.
            dataHolder.autoAbducts = autoAbductAmount;
            text.text = autoAbductAmount + "";
            FindObjectOfType<Victory>().winByAutoAbduct();
            FindObjectOfType<PassMenuValues>().increaseAutoAbductNumberOnThisLevel();
            FindObjectOfType<PlaySounds>().playSound(GameData.SoundType.AUTO_ABDUCT);
        }
        
    }

    void activateGUIElements(bool active)
    {
        pauseButton.SetActive(active);
        slowGameCanvasGroup.alpha = active ? 1 : 0;
        slowGame.enabled = active;
        // This equals active ? 1 : 0. Interactable is switched together with it, so a hidden
        // button cannot be clicked.
        GetComponent<CanvasGroup>().alpha = 1-(active ? 0 : 1);
        GetComponent<CanvasGroup>().interactable = active;
        transform.Find("Text").GetComponent<Text>().enabled = active;
    }

    //get kit count after tutorial ends.
    public void updateAutoAbductNumberForTutorial()
    {
        // This relies on text having been cached in Start, which happens only when the button was
        // not destroyed.
        autoAbductAmount = dataHolder.autoAbducts;
        text.text = autoAbductAmount + "";
    }

}
