/*
 * Shows a storyline as pages of message text and pictures loaded from ParseXML, and clickNext
 * moves to the next page. Initialize must run first: it loads the texts and picture IDs, finds the
 * child Text, NextButton and Picture, draws page 0, and tells MainMenu that story images are
 * showing. After the last page, storyline 3 loads the Credits scene the first time. In every other
 * case MainMenu swipes to the next world and the panel destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StoryPanel : MonoBehaviour
{
    private string[] messages;
    private string[] pictureIDs;

    private int currentIndex = 0;

    private Text messageText;
    private Image picture;
    private int storylineID; 

    private BossVoiceSpeak bossVoicer;

    public void Initialize(int storylineID)
    {
        ParseXML parseXML = FindObjectOfType<ParseXML>();
        messages = parseXML.getStoryMessages(storylineID);
        pictureIDs = parseXML.getStoryPictureIDs(storylineID);
        this.storylineID = storylineID; 

        messageText = transform.Find("Text").GetComponent<Text>();
        Text nextButton = transform.Find("NextButton").GetComponent<Text>();
        nextButton.text = parseXML.getStandardPopupTexts()[6];
       
        picture = transform.Find("Picture").GetComponent<Image>();
        bossVoicer = GetComponent<BossVoiceSpeak>();
        
        updatePanel();

        bool isVeryWideScreen = GameData.isVeryWideScreen();
        if (isVeryWideScreen == true)
        {
            transform.Find("Text").transform.localScale = new Vector3(0.85F, 0.85F, 0.85F);
        }

        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        mainMenu.setShowingStoryImages(true);
    }

    void Update ()
    {
		
	}

    public void clickNext()
    {
        currentIndex++; 
        if (currentIndex < messages.Length)
        {
            updatePanel();
        }
        else
        {
            // Restores normal time speed before leaving the story, whichever branch follows.
            Time.timeScale = 1f;
            MainMenu mainMenu = FindObjectOfType<MainMenu>();

            //last panel after world 3 done
            bool creditsNotShown =  PlayerPrefs.GetInt("creditsShown")  == 0 ? true : false;
            if (storylineID == 3 && creditsNotShown == true)
            {
                // The flag is set before the scene loads, so later finishes of storyline 3 take
                // the else branch.
                PlayerPrefs.SetInt("creditsShown",1);
				SceneManager.LoadScene ("Credits");

            }

            else
            {
				mainMenu.swipeNextWorld (); 
				mainMenu.setShowingStoryImages(false);
				Destroy(gameObject);
			}
        }
    }

    private void updatePanel()
    {
        messageText.text = messages[currentIndex];
        // The voice length follows the message's character count. The sprite path is Story/story
        // plus the page's ID, so ID 4 loads Story/story4 from Resources.
        bossVoicer.playBossVoice(messages[currentIndex].Length);
        picture.sprite = Resources.Load<Sprite>("Story/story" + pictureIDs[currentIndex]);
    }
}
