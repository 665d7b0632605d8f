/*
 * Plays background music through this object's AudioSource, starting each clip at a randomly
 * chosen offset. Start mutes playback when the stored music setting is off. It then plays the menu
 * track if a MainMenu or Credits object exists. Otherwise it plays a random level track, using the
 * world number from PassMenuValues. playMusic picks the clip by using the MusicType value as an
 * index into musics. getRandomTime chooses the offset table from the world and the track.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    private AudioSource musicPlayer;
    public AudioClip[] musics; 

    /// <summary>
    /// Candidate start offsets in seconds; getRandomTime returns one entry of the table it selects.
    /// </summary>
    private readonly float[] RANDOM_TIMES_MENU = { 0f, 15f, 30f };

    private readonly float[] RANDOM_TIMES_WORLD_1_1 = { 0f, 32f, 47f };
    private readonly float[] RANDOM_TIMES_WORLD_1_2 = { 0f, 32f, 47f };
    private readonly float[] RANDOM_TIMES_WORLD_1_3 = { 0f, 46.57f, 79.9f };
    private readonly float[] RANDOM_TIMES_WORLD_1_4 = { 0f, 36.5f, 63.6f };
    private readonly float[] RANDOM_TIMES_WORLD_1_5 = { 0f, 36.5f, 63.6f };

    private readonly float[] RANDOM_TIMES_WORLD_2_1 = { 0f, 62.6f, 126.4f };
    private readonly float[] RANDOM_TIMES_WORLD_2_2 = { 0f, 18f, 36.2f };
    private readonly float[] RANDOM_TIMES_WORLD_2_3 = { 0f, 36.2f, 54.3f };

    private readonly float[] RANDOM_TIMES_WORLD_3_1 = { 0f, 15.5f, 31.95f };
    private readonly float[] RANDOM_TIMES_WORLD_3_2 = { 0f, 15.5f, 31.95f };
    private readonly float[] RANDOM_TIMES_WORLD_3_3 = { 0f, 15.5f, 31.95f };
    private readonly float[] RANDOM_TIMES_WORLD_3_4 = { 0f, 15.5f, 31.95f };
    private readonly float[] RANDOM_TIMES_WORLD_3_5 = { 0f, 15.5f, 31.95f };

    /// <summary>
    /// Each value is an index into musics. Names that share a value, such as WORLD_1_1, WORLD_2_1
    /// and WORLD_3_1, play the same clip, so only the world number tells getRandomTime which offset
    /// table to use.
    /// </summary>
    public enum MusicType
    {
        MENU = 0, LOSE = 0,
        WORLD_1_1 = 1, WORLD_2_1 = 1, WORLD_3_1 = 1,
        WORLD_1_2 = 2, WORLD_2_2 = 2, WORLD_3_2 = 2,
        WORLD_1_3 = 3, WORLD_2_3 = 3, WORLD_3_3 = 3,
        WORLD_1_4 = 4, WORLD_3_4 = 4,
        WORLD_1_5 = 5, WORLD_3_5 = 5,
    }

    void Start()
    {
        musicPlayer = GetComponent<AudioSource>();
        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        Credits credits = FindObjectOfType<Credits>();
        // A value below 0.5 counts as off. An unset key reads as 0 and so would mute, which is why
        // TapToStart stores 1 by default.
        bool musicOff = PlayerPrefs.GetFloat("music") < 0.5f ? true : false;
        if (musicOff)
        {
            musicPlayer.mute = true;
        }

        if (mainMenu != null || credits != null)
        {
            int worldNo = -1; 
            playMusic(MusicType.MENU, true, worldNo);
        }
        else
        {
            int worldNo = FindObjectOfType<PassMenuValues>().getWorldNo();
            // The int overload of Random.Range excludes its upper bound, so this never picks the
            // menu clip at 0. For example, with six clips it yields 1 to 5.
            int musicType = Random.Range(1, musics.Length);
            playMusic((MusicType)musicType, true, worldNo); 
        }
    }

    public void playMusic(MusicType music, bool playRandomTime, int worldNo)
    {
        musicPlayer.clip = musics[(int)music];
        float randomTime = 0;
        if (playRandomTime)
        {
            randomTime = getRandomTime(music, worldNo);
        }
        musicPlayer.time = randomTime;
        musicPlayer.Play();
    }

    public void stopMusic()
    {
        musicPlayer.Stop();
    }

    private float getRandomTime(MusicType music, int worldNo)
    {
        float[] randomTimes = null;

        if (music == MusicType.MENU)
        {
            randomTimes = RANDOM_TIMES_MENU;
        }

        // Because aliased names share values, comparing with WORLD_1_x here also matches WORLD_2_x
        // and WORLD_3_x. For example, world 2 with track value 2 selects RANDOM_TIMES_WORLD_2_2.
        if (worldNo == 1)
        {
            if (music == MusicType.WORLD_1_1)
            {
                randomTimes = RANDOM_TIMES_WORLD_1_1;
            }
            if (music == MusicType.WORLD_1_2)
            {
                randomTimes = RANDOM_TIMES_WORLD_1_2;
            }
            if (music == MusicType.WORLD_1_3)
            {
                randomTimes = RANDOM_TIMES_WORLD_1_3;
            }
            if (music == MusicType.WORLD_1_4)
            {
                randomTimes = RANDOM_TIMES_WORLD_1_4;
            }
            if (music == MusicType.WORLD_1_5)
            {
                randomTimes = RANDOM_TIMES_WORLD_1_5;
            }
        }
        else if (worldNo == 2)
        {
            if (music == MusicType.WORLD_1_1)
            {
                randomTimes = RANDOM_TIMES_WORLD_2_1;
            }
            if (music == MusicType.WORLD_1_2)
            {
                randomTimes = RANDOM_TIMES_WORLD_2_2;
            }
            if (music == MusicType.WORLD_1_3)
            {
                randomTimes = RANDOM_TIMES_WORLD_2_3;
            }
        }
        else if (worldNo == 3)
        {
            if (music == MusicType.WORLD_1_1)
            {
                randomTimes = RANDOM_TIMES_WORLD_3_1;
            }
            if (music == MusicType.WORLD_1_2)
            {
                randomTimes = RANDOM_TIMES_WORLD_3_2;
            }
            if (music == MusicType.WORLD_1_3)
            {
                randomTimes = RANDOM_TIMES_WORLD_3_3;
            }
            if (music == MusicType.WORLD_1_4)
            {
                randomTimes = RANDOM_TIMES_WORLD_3_4;
            }
            if (music == MusicType.WORLD_1_5)
            {
                randomTimes = RANDOM_TIMES_WORLD_3_5;
            }
        }

        // Chooses uniformly among the table's offsets. With three entries the index is 0, 1 or 2,
        // and 0 starts the clip from its beginning.
        int index = Random.Range(0, randomTimes.Length);
        return randomTimes[index];
    }

    public void muteMusic(bool mute)
    {
        musicPlayer.mute = mute;
    }
}
