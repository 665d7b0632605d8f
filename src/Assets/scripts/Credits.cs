/*
 * Runs the credits screen: the mask fades from black to clear on entry, a button toggles the
 * credits between two time scales, and loadMainMenu fades back to black before loading the main
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour {

    Text text;
    public float slowSpeed;
    public float fastSpeed;

    float distance;
    public float endDistance;

    bool doubleSpeed;

    public Sprite slowIcon;
    public Sprite fastIcon;

    Image speedButton;

    bool fadingIn;
    bool fadingOut;
    float fadeInTimer;
    float fadeOutTimer;

    public Image mask;
	// Use this for initialization
	void Start () {
        fadingOut = true;
        text = GameObject.Find("Text").GetComponent<Text>();

        // init fast button
        speedButton = GameObject.Find("SpeedButton").GetComponent<Image>();

        // Fade timers use scaled Time.deltaTime, so their 1.5 and 1 second lengths stretch or
        // shrink with this speed.
        Time.timeScale = slowSpeed;
	
	}
	
	// Update is called once per frame
	void Update () {

        // Fade-in is checked first, so it wins over the entry fade.
        if(fadingIn)
        {
            fadeInTimer += Time.deltaTime;

            mask.color = new Color(0, 0, 0, fadeInTimer);

            if (fadeInTimer > 1)
            {
                // Time scale is global, so it is reset before the scene change.
                Time.timeScale = 1;
                SceneManager.LoadScene("MainMenu");
            }

        }
        else if(fadingOut)
        {
            fadeOutTimer += Time.deltaTime;

            mask.color = new Color(0, 0, 0, 1 - (fadeOutTimer/1.5f));

            if (fadeOutTimer > 1.5f)
            {
                fadingOut = false;
                mask.color = new Color(0, 0, 0, 0);
            }
        }

	}
    public void loadMainMenu()
    {
        fadingIn = true;
    }

    public void setDoubleSpeed()
    {
        doubleSpeed = !doubleSpeed;

        if (doubleSpeed)
        {
            Time.timeScale = fastSpeed;
            // The button shows the icon of the speed a next press switches to.
            speedButton.sprite = slowIcon;
        }
        else
        {
            Time.timeScale = slowSpeed;
            speedButton.sprite = fastIcon;
        }
           
    }

}
