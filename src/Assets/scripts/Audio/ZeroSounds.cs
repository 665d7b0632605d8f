/*
 * Plays the character's animation-event sounds through a PlaySounds found once at Start; zeroCheer
 * picks a clip by index, and any other index also reveals every StarMoneyCounter's star
 * description.
 */
using UnityEngine;

public class ZeroSounds : MonoBehaviour
{
    PlaySounds player;

    void Start ()
    {
        // Looked up once here, so the animation events rely on Start having run.
        player = FindObjectOfType<PlaySounds>();
	}
	
	void Update ()
    {
      
	}

    //Called by the zero animation clip and this script is active
    //when the winning flag appears
    public void zeroCheer(int i)
    {
        if (i == 0)
            player.playSound(GameData.SoundType.ZERO_CHEER_1);
        else if (i == 1)
            player.playSound(GameData.SoundType.ZERO_CHEER_2);
        else if (i == 2)
            player.playSound(GameData.SoundType.ZERO_CHEER_3);
        else
        {
            // Any index besides 0, 1 or 2, such as 3 or -1, lands here.
            player.playSound(GameData.SoundType.ZERO_DANCE);
            StarMoneyCounter[] starMoneyCounters = FindObjectsOfType<StarMoneyCounter>();
            for(int j = 0;j<starMoneyCounters.Length;j++)
            {
                starMoneyCounters[j].showStarDescription();
            }
        }
    }

    public void zeroPass()
    {
        player.playSound(GameData.SoundType.ZERO_PASS);
    }

}
