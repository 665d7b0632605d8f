/*
 * Plays a boss voice clip chosen by message length, cycling through three clip arrays, each with
 * its own index.
 */
using UnityEngine;

public class BossVoiceSpeak : MonoBehaviour {

    PlaySounds soundPlayer;

    public AudioClip[] bossVoicesShort;
    public AudioClip[] bossVoicesMedium;
    public AudioClip[] bossVoicesLong;
    int shortIndex;
    int mediumIndex;
    int longIndex;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void playBossVoice(int numberOfChars) {
        // PlaySounds is looked up on the first call and kept for later calls.
        if (soundPlayer == null) {
            soundPlayer = FindObjectOfType<PlaySounds>();
        }

        //select and play voice
        if (numberOfChars > 80) {
            // Messages over 80 characters use long clips, 31 to 80 use medium clips, and 30 or
            // fewer use short clips. Each pool's index wraps to 0 before use, so with three long
            // clips, successive long messages play clips 0, 1, 2, 0.
            if (longIndex >= bossVoicesLong.Length) {
                longIndex = 0;
            }
            soundPlayer.playSound(bossVoicesLong[longIndex]);
            longIndex++;
        } else if (numberOfChars <= 80 && numberOfChars > 30){
            if (mediumIndex >= bossVoicesMedium.Length) {
                mediumIndex = 0;
            }
            soundPlayer.playSound(bossVoicesMedium[mediumIndex]);
            mediumIndex++;
        } else {
            if (shortIndex >= bossVoicesShort.Length) {
                shortIndex = 0;
            }
            soundPlayer.playSound(bossVoicesShort[shortIndex]);
            shortIndex++;
        }

    }
}
