/*
 * Drives a cutscene: on start it loads the next scene in the background but holds it back, and a
 * call to animationFinished lets it take over. Meanwhile its public methods trigger screen fades,
 * show boss dialogue lines with matching voice clips, and play sound effects, each stepping
 * through its list in order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class CinematicToLevel : MonoBehaviour {
    public string sceneName;
    public AsyncOperation async;

    // Last cinematic, after car smash, turn
    private FadeInOut fader;


    // 9, 12, 13, 16, 18 level
    public AudioClip[] bossVoices;
    public AudioClip[] soundEffects;
    public int[] messageIndexes;
    private int currentMessageIndex;
    private int currentVoiceIndex;
    private int currentCinematicSoundEffect;
    private ParseXML parser;
    private PlaySounds soundPlayer;

    private Text bossText;

    void Start () {
        Time.timeScale = 1;

        //last cinematic, in 11 -> 12transition
        StartCoroutine("loadScene");
        fader = FindObjectOfType<FadeInOut>();
        parser = FindObjectOfType<ParseXML>();
        bossText = GameObject.Find("Canvas/Dialogue").GetComponent<Text>();
        currentMessageIndex = messageIndexes[0];
        soundPlayer = FindObjectOfType<PlaySounds>();
    }

    IEnumerator loadScene() {
        async = SceneManager.LoadSceneAsync(sceneName);
        // With activation off, the load stops short of switching scenes, so this yield waits until
        // animationFinished sets it true.
        async.allowSceneActivation = false;

        yield return async;
        Debug.Log("finished");
    }

    //last cinematic, in 11 -> 12transition
    public void animationFinished() {
        async.allowSceneActivation = true;
    }


    //11 -> 12, 13 -> 14 -> 15 -> 16 -> 17 -> 18
    public void startFadeToBlack() {
        fader.startFadeInOut(false);
    }

    public void startFadeToWhite() {
        fader.startFadeInOut(true);
    }

    // 12, 13, 16, 18
    public void showMessage() {
        // get message with messageIndex
        string message = parser.getBossCinematicIntroTexts(currentMessageIndex);
        bossText.text = message;

        // voice sound clips
        FindObjectOfType<PlaySounds>().playSound(bossVoices[currentVoiceIndex]);

        // update indexes
        currentMessageIndex++;
        // Each call uses up one voice clip, so bossVoices needs one entry per message shown.
        currentVoiceIndex++;
    }

    // 9
    public void playCinematicSoundEffect() {
        soundPlayer.playSoundOneShot(soundEffects[currentCinematicSoundEffect]);
        // Each call moves on to the next clip, so soundEffects needs one entry per call.
        currentCinematicSoundEffect++;
    }
}
