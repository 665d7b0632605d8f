/*
 * Plays game sound effects through two child AudioSources, one for short effects and one for a
 * single looping clip. Awake builds a lookup table from each GameData.SoundType value to an
 * inspector-assigned clip, then applies the saved volume. The methods that take a SoundType
 * therefore rely on Awake having run first. Effects can be fired by enum or by clip, playLoop
 * swaps the loop source's clip and starts or stops it, and changeSoundVolume keeps both sources at
 * the same level.
 */
using UnityEngine;

public class PlaySounds : MonoBehaviour {

    /// <summary>
    /// Indexed by the integer value of GameData.SoundType; any slot that Awake does not assign
    /// stays null.
    /// </summary>
    private AudioClip[] sounds;

    /// <summary>
    /// Clips are set in the inspector, and Awake copies the ones it uses into sounds, so changing
    /// one of these fields after Awake does not change what playSound(SoundType) plays.
    /// </summary>
    public AudioClip soundButtonClick;
    public AudioClip soundButtonBack;
    public AudioClip soundCrash1;
    public AudioClip soundCrash2;
    public AudioClip soundCrash3;
    public AudioClip soundCrash4;
    public AudioClip soundCrash5;
    public AudioClip soundCrash6;
    public AudioClip soundCrash7;
    public AudioClip soundCrash8;
    public AudioClip soundCrash9;
    public AudioClip soundSlow;
    public AudioClip soundUnslow;
    public AudioClip soundSwitchOn;
    public AudioClip soundSwitchOff;
    public AudioClip soundAmbulanceSiren;
    public AudioClip soundPizzaDelivered;
    public AudioClip soundStarGained;
    public AudioClip soundStudentGathered;
    public AudioClip soundSchoolFinished;
    public AudioClip soundGarbageCollect;
    public AudioClip soundPoliceSiren;
    public AudioClip soundHorn1;
    public AudioClip soundHorn2;
    public AudioClip soundHorn3;
    public AudioClip soundHorn4;
    public AudioClip soundHorn5;
    public AudioClip fallCrash;
    public AudioClip soundMenuPoweredUp;
    public AudioClip soundGarageChangeCar;
    public AudioClip soundGarageAbduction;
    public AudioClip soundCarFly;
    public AudioClip soundMoneyCount;
    public AudioClip soundMoneyBuy;
    public AudioClip soundVictory;
    public AudioClip soundGoGarage;
    public AudioClip soundGoGarageHit;
    public AudioClip soundHoloPull;
    public AudioClip soundSpaceShipPassFirst;
    public AudioClip soundSpaceShipPassSecond;
    public AudioClip soundGarageChangeCarType;
    public AudioClip zeroCheer1;
    public AudioClip zeroCheer2;
    public AudioClip zeroCheer3;
    public AudioClip zeroDance;
    public AudioClip zeroLose;
    public AudioClip zeroPass;
    public AudioClip bgControlRoom;
    public AudioClip doubleTime;
    public AudioClip soundAutoAbduct;
    public AudioClip soundWaterSplash;
    public AudioClip soundLifterCarSelection;
 
    /// <summary>
    /// Child "Sound" source, used both for overlapping one-shot effects and for clips played
    /// through Play.
    /// </summary>
    private AudioSource soundPlayer;
    /// <summary>
    /// Child "Loop" source, which holds one clip at a time.
    /// </summary>
    private AudioSource loopPlayer;


    void Awake () {

        // Both children must exist under this object, because Find returns null when a child is
        // missing and the GetComponent call on it then throws NullReferenceException.
        soundPlayer = transform.Find("Sound").GetComponent<AudioSource>();
        loopPlayer = transform.Find("Loop").GetComponent<AudioSource>();

        // The size is fixed at 61, so any SoundType whose integer value is 61 or more throws
        // IndexOutOfRangeException, either here or later in playSound and playLoop.
        sounds = new AudioClip[61];

        sounds[(int)GameData.SoundType.BUTTON_CLICK] = soundButtonClick;
        sounds[(int)GameData.SoundType.BUTTON_BACK] = soundButtonBack;
        sounds[(int)GameData.SoundType.CRASH_1] = soundCrash1;
        sounds[(int)GameData.SoundType.CRASH_2] = soundCrash2;
        sounds[(int)GameData.SoundType.CRASH_3] = soundCrash3;
        sounds[(int)GameData.SoundType.CRASH_4] = soundCrash4;
        sounds[(int)GameData.SoundType.CRASH_5] = soundCrash5;
        sounds[(int)GameData.SoundType.CRASH_6] = soundCrash6;
        sounds[(int)GameData.SoundType.CRASH_7] = soundCrash7;
        sounds[(int)GameData.SoundType.CRASH_8] = soundCrash8;
        sounds[(int)GameData.SoundType.CRASH_9] = soundCrash9;
        sounds[(int)GameData.SoundType.SLOW] = soundSlow;
        sounds[(int)GameData.SoundType.UNSLOW] = soundUnslow;
        sounds[(int)GameData.SoundType.SWITCH_ON] = soundSwitchOn;
        sounds[(int)GameData.SoundType.SWITCH_OFF] = soundSwitchOff;
        sounds[(int)GameData.SoundType.SIREN_AMBULANCE] = soundAmbulanceSiren;
        sounds[(int)GameData.SoundType.PIZZA_DELIVERED] = soundPizzaDelivered;
        sounds[(int)GameData.SoundType.STAR_GAINED] = soundStarGained;
        sounds[(int)GameData.SoundType.STUDENT_GATHERED] = soundStudentGathered;
        sounds[(int)GameData.SoundType.SCHOOL_FINISHED] = soundSchoolFinished;
        sounds[(int)GameData.SoundType.GARBAGE_COLLECT] = soundGarbageCollect;
        sounds[(int)GameData.SoundType.SIREN_POLICE] = soundPoliceSiren;
        sounds[(int)GameData.SoundType.HORN_1] = soundHorn1;
        sounds[(int)GameData.SoundType.HORN_2] = soundHorn2;
        sounds[(int)GameData.SoundType.HORN_3] = soundHorn3;
        sounds[(int)GameData.SoundType.HORN_4] = soundHorn4;
        sounds[(int)GameData.SoundType.HORN_5] = soundHorn5;
        sounds[(int)GameData.SoundType.FALL_CRASH] = fallCrash;
        sounds[(int)GameData.SoundType.MENU_SELECT] = soundMenuPoweredUp;
        sounds[(int)GameData.SoundType.GARAGE_CHANGE_CAR] = soundGarageChangeCar;
        sounds[(int)GameData.SoundType.GARAGE_ABDUCTION] = soundGarageAbduction;
        sounds[(int)GameData.SoundType.CAR_FLY] = soundCarFly;
        sounds[(int)GameData.SoundType.MONEY_COUNT] = soundMoneyCount;
        sounds[(int)GameData.SoundType.MONEY_BUY] = soundMoneyBuy;
        sounds[(int)GameData.SoundType.VICTORY] = soundVictory;
        sounds[(int)GameData.SoundType.GO_GARAGE] = soundGoGarage;
        sounds[(int)GameData.SoundType.GO_GARAGE_HIT] = soundGoGarageHit;
        sounds[(int)GameData.SoundType.ZERO_CHEER1] = zeroCheer1;
        sounds[(int)GameData.SoundType.ZERO_CHEER2] = zeroCheer2;
        sounds[(int)GameData.SoundType.ZERO_CHEER3] = zeroCheer3;
        sounds[(int)GameData.SoundType.ZERO_DANCE] = zeroDance;
        sounds[(int)GameData.SoundType.ZERO_LOSE] = zeroLose;
        sounds[(int)GameData.SoundType.ZERO_PASS] = zeroPass;
        sounds[(int)GameData.SoundType.SOUND_HOLO_PULL] = soundHoloPull;
        sounds[(int)GameData.SoundType.SOUND_SPACE_SHIP_PASS_FIRST] = soundSpaceShipPassFirst;
        sounds[(int)GameData.SoundType.SOUND_SPACE_SHIP_PASS_SECOND] = soundSpaceShipPassSecond;
        sounds[(int)GameData.SoundType.GARAGE_CHANGE_CAR_TYPE] = soundGarageChangeCarType;
        sounds[(int)GameData.SoundType.DOUBLE_TIME] = doubleTime;
        sounds[(int)GameData.SoundType.SOUND_AUTO_ABDUCT] = soundAutoAbduct;
        sounds[(int)GameData.SoundType.SOUND_WATER_SPLASH] = soundWaterSplash;
        sounds[(int)GameData.SoundType.SOUND_LIFTER_CAR_SELECTION] = soundLifterCarSelection;

        // Runs last because it writes the volume of both sources found above; when no "sound"
        // preference is saved, it falls back to 1, full volume.
        changeSoundVolume(PlayerPrefs.GetFloat("sound", 1f));
    }
	



	void Update () {
		

	}


    /// <summary>
    /// PlayOneShot leaves the source's clip untouched and lets effects overlap, so two quick
    /// crashes both play to the end.
    /// </summary>
    public void playSound(GameData.SoundType sound)
    {

        soundPlayer.PlayOneShot(sounds[(int)sound]);

    }

    /// <summary>
    /// Assigning the clip and calling Play restarts the source with this clip, cutting off any clip
    /// that was started through Play on it.
    /// </summary>
    public void playSound(AudioClip sound)
    {

        soundPlayer.clip = sound;
        soundPlayer.Play();

    }

    /// <summary>
    /// Overlaps like the enum overload, for clips that are not in the lookup table.
    /// </summary>
    public void playSoundOneShot(AudioClip sound)
    {

        soundPlayer.PlayOneShot(sound);

    }


    /// <summary>
    /// The clip is assigned before the branch, so a stop call also leaves loopSound as the loop
    /// source's clip. Whether it repeats depends on the source's loop setting, which this method
    /// does not change.
    /// </summary>
    public void playLoop(bool play, GameData.SoundType loopSound)
    {

        loopPlayer.clip = sounds[(int)loopSound];

        if (play)
        {

            loopPlayer.Play();
        }
        else
        {
            
            loopPlayer.Stop();

        }

    }

    /// <summary>
    /// Both sources share one level, and AudioSource volume is limited to the range 0 to 1.
    /// </summary>
    public void changeSoundVolume(float volume)
    {

        soundPlayer.volume = volume;
        loopPlayer.volume = volume;
    }

    /// <summary>
    /// Returns null when the "Loop" child has no Animator, so callers must handle that case.
    /// </summary>
    public Animator getLoopAnimator()
    {

        return loopPlayer.GetComponent<Animator>();
    }

}
