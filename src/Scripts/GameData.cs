using UnityEngine;

// Game-wide constants, tables and small helpers shared by the menus, the levels and the shop.
public static class GameData
{
    // Sound clips; the value is the slot of the clip in PlaySounds.sounds (an AudioClip[61]).
    // The second spellings at the end are aliases used by other scripts: they play the same clip.
    public enum SoundType
    {
        BUTTON_CLICK = 0,
        BUTTON_BACK = 1,
        CRASH_1 = 2,
        CRASH_2 = 3,
        CRASH_3 = 4,
        CRASH_4 = 5,
        CRASH_5 = 6,
        CRASH_6 = 7,
        CRASH_7 = 8,
        CRASH_8 = 9,
        CRASH_9 = 10,
        SLOW = 11,
        UNSLOW = 12,
        SWITCH_ON = 13,
        SWITCH_OFF = 14,
        SIREN_AMBULANCE = 15,
        PIZZA_DELIVERED = 16,
        STAR_GAINED = 17,
        STUDENT_GATHERED = 18,
        SCHOOL_FINISHED = 19,
        GARBAGE_COLLECT = 20,
        SIREN_POLICE = 21,
        HORN_1 = 22,
        HORN_2 = 23,
        HORN_3 = 24,
        HORN_4 = 25,
        HORN_5 = 26,
        FALL_CRASH = 27,
        MENU_SELECT = 28,
        GARAGE_CHANGE_CAR = 29,
        GARAGE_ABDUCTION = 30,
        CAR_FLY = 31,
        MONEY_COUNT = 32,
        MONEY_BUY = 33,
        VICTORY = 34,
        GO_GARAGE = 35,
        GO_GARAGE_HIT = 36,
        ZERO_CHEER1 = 37,
        ZERO_CHEER2 = 38,
        ZERO_CHEER3 = 39,
        ZERO_DANCE = 40,
        ZERO_LOSE = 41,
        ZERO_PASS = 42,
        SOUND_HOLO_PULL = 43,
        SOUND_SPACE_SHIP_PASS_FIRST = 44,
        SOUND_SPACE_SHIP_PASS_SECOND = 45,
        GARAGE_CHANGE_CAR_TYPE = 46,
        DOUBLE_TIME = 47,
        SOUND_AUTO_ABDUCT = 48,
        SOUND_WATER_SPLASH = 49,
        SOUND_LIFTER_CAR_SELECTION = 50,

        CRASH1 = CRASH_1,
        CRASH2 = CRASH_2,
        CRASH3 = CRASH_3,
        CRASH4 = CRASH_4,
        CRASH5 = CRASH_5,
        CRASH6 = CRASH_6,
        CRASH7 = CRASH_7,
        CRASH8 = CRASH_8,
        CRASH9 = CRASH_9,
        HORN1 = HORN_1,
        HORN2 = HORN_2,
        HORN3 = HORN_3,
        HORN4 = HORN_4,
        HORN5 = HORN_5,
        ZERO_CHEER_1 = ZERO_CHEER1,
        ZERO_CHEER_2 = ZERO_CHEER2,
        ZERO_CHEER_3 = ZERO_CHEER3,
        HOLO_PULL = SOUND_HOLO_PULL,
        SPACESHIP_PASS_FIRST = SOUND_SPACE_SHIP_PASS_FIRST,
        SPACESHIP_PASS_SECOND = SOUND_SPACE_SHIP_PASS_SECOND,
        AUTO_ABDUCT = SOUND_AUTO_ABDUCT,
        WATER_SPLASH = SOUND_WATER_SPLASH,
        PIZZA = PIZZA_DELIVERED
    }

    // AVERAGE, SLOW, FAST are the indices of <Average>, <Slow>, <Fast> in ParseXML's car counts.
    // Values are serialized in scenes and prefabs: do not renumber.
    public enum CarType
    {
        AVERAGE = 0,
        SLOW = 1,
        FAST = 2,
        DEFAULT = AVERAGE,
        PIZZA = 3,
        POLICE = 4,
        SCHOOL_BUS = 5,
        THIEF = 6,
        AMBULANCE = 7
    }

    // playable levels of each world (each world has 30 level buttons and 30 slots in the "stars" array)
    public static readonly int[] NUMBER_OF_EACH_WORLD_LEVEL = { 26, 30, 30 };

    // energy granted by the three energy packs (com.lanberix.250energy, 500energy, 1000energy)
    public static readonly int[] ENERGY_IAP_COUNTS = { 250, 500, 1000 };

    // money given for each star, [world, star]
    public static readonly int[,] WORLD_DIFFICULTY_MONEY =
    {
        { 50, 100, 150 },
        { 100, 200, 300 },
        { 150, 300, 450 }
    };

    // money of the daily gifts, given in turn
    public static readonly int[] DAILY_GIFT_MONEYS = { 100, 150, 200, 250, 300, 400, 500 };

    // per world: car speeds are multiplied by it, time limits divided by it
    public static readonly float[] DIFFICULTY_COEFFICIENTS = { 1.0f, 1.15f, 1.3f };

    // highest time scale of the double time button, per quality level (0..4)
    public static readonly float[] DOUBLE_TIME_MAX = { 2.0f, 2.5f, 3.0f, 3.0f, 3.0f };

    // difficulty is the world being played: 0 (world 1), 1 (world 2), 2 (world 3)
    public static int getDifficulty()
    {
        int world = PlayerPrefs.GetInt("lastPlayedWorld", 1) - 1;
        return Mathf.Clamp(world, 0, DIFFICULTY_COEFFICIENTS.Length - 1);
    }

    public static float getDifficultyCoefficient()
    {
        return DIFFICULTY_COEFFICIENTS[getDifficulty()];
    }

    // 0: slower (money), 1: lifter (money), 2: auto abduct (energy)
    public static int getMarketPrice(int item)
    {
        switch (item)
        {
            case 0:
                return 500;
            case 1:
                return 750;
            case 2:
                return 5;
            default:
                return 0;
        }
    }

    // 18:9 phones and wider
    public static bool isVeryWideScreen()
    {
        return (float)Screen.width / (float)Screen.height > 1.9f;
    }

    // speed of a car along its circle, in distance per second, before the difficulty coefficient
    public static float getCarSpeed(int carType)
    {
        switch ((CarType)carType)
        {
            case CarType.SLOW:
                return 3.0f;
            case CarType.AVERAGE:
                return 4.0f;
            case CarType.FAST:
                return 5.0f;
            case CarType.PIZZA:
                return 4.0f;
            case CarType.POLICE:
                return 4.5f;
            case CarType.SCHOOL_BUS:
                return 3.5f;
            case CarType.THIEF:
                return 5.0f;
            case CarType.AMBULANCE:
                return 4.5f;
            default:
                return 4.0f;
        }
    }

    // first slot of a world (0-based) in the "stars" array: every world owns 30 slots,
    // as everywhere else in the game ((worldNo - 1) * 30 + levelNo - 1)
    public static int getWorldLevelsSum(int worldIndex)
    {
        return worldIndex * 30;
    }

    // angle (0..360) to travel from currentAngle to targetAngle;
    // direction true is clockwise, the angle grows (CarMovement.carTurnsClockwise)
    public static float getAcuteAngleDifference(float currentAngle, float targetAngle, bool direction)
    {
        float difference;
        if (direction)
        {
            difference = targetAngle - currentAngle;
        }
        else
        {
            difference = currentAngle - targetAngle;
        }

        difference = difference % 360f;
        if (difference < 0f)
        {
            difference += 360f;
        }
        return difference;
    }
}
