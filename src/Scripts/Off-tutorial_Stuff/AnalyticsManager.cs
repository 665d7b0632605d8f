/*
 * Reports gameplay events to Unity Analytics as custom events. The main-menu and social methods
 * each send a fixed event name with a one-entry placeholder dictionary. sendLevelData gathers the
 * finished level's statistics from the scene's PassMenuValues object, the saved star array and the
 * saved abduction arrays. It sends them under the active scene's name, then asks PassMenuValues to
 * reset. A PassMenuValues object must exist in the scene before sendLevelData is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void sendMainMenuOpened() {
        string eventName = "MainMenuOpened";
        // These menu and social events carry only the fixed "null" key with value 0, so the event
        // name alone tells them apart.
        Dictionary<string, object> eventValue = new Dictionary<string, object>
        {
            { "null", 0 }
        };
        Analytics.CustomEvent(eventName, eventValue);
    }

    public void sendFacebookSharedData()
    {
        string eventName = "FacebookShared";
        Dictionary<string, object> eventValue = new Dictionary<string, object>
        {
            { "null", 0 }
        };
        Analytics.CustomEvent(eventName, eventValue);
    }

    public void sendFacebookLikedData()
    {
        string eventName = "FacebookLiked";
        Dictionary<string, object> eventValue = new Dictionary<string, object>
        {
            { "null", 0 }
        };
        Analytics.CustomEvent(eventName, eventValue);
    }
    
    public void sendTwitterSharedData()
    {
        string eventName = "TwitterShared";
        Dictionary<string, object> eventValue = new Dictionary<string, object>
        {
            { "null", 0 }
        };
        Analytics.CustomEvent(eventName, eventValue);
    }

    public void sendTwitterFollowedData()
    {
        string eventName = "TwitterFollowed";
        Dictionary<string, object> eventValue = new Dictionary<string, object>
        {
            { "null", 0 }
        };
        Analytics.CustomEvent(eventName, eventValue);
    }

    public void sendLevelData() {

        PassMenuValues passMenuValues = FindObjectOfType<PassMenuValues>();
        string sceneName = SceneManager.GetActiveScene().name;

        // Subtracting one from the world and level numbers makes them zero-based. The world's
        // level offset plus the level then gives a flat index into the saved "stars" array; for
        // example, world 2 level 3 reads stars[getWorldLevelsSum(1) + 2].
        int levelNo = passMenuValues.getLevelNo() - 1;
        int worldNo = passMenuValues.getWorldNo() - 1;
        int passedlevelNo = GameData.getWorldLevelsSum(worldNo) + levelNo;
        int[] starNos = PlayerPrefsX.GetIntArray("stars");
        // The index must fall inside the array loaded from PlayerPrefs, or this lookup throws
        // IndexOutOfRangeException.
        int stars = starNos[passedlevelNo];
        float timeSpentOnThisLevel = passMenuValues.getTimeSpentOnThisLevel();
        int numberOfRestartsOnThisLevel = passMenuValues.getNumberOfRestartsOnThisLevel();
        int numberOfSlowersUsedOnThisLevel = passMenuValues.getNumberOfSlowersUsedOnThisLevel();
        int numberOfLiftersUsedOnThisLevel = passMenuValues.getNumberOfLiftersUsedOnThisLevel();
        int numberOfAutoAbductsUsedOnThisLevel = passMenuValues.getNumberOfAutoAbductsUsedOnThisLevel();
        int unlockedCars = getNumberOfUnlockedCars();

        Debug.Log("ANALYTICS *** Name: "+sceneName+", Restarts: "+ numberOfRestartsOnThisLevel + ", Time: "+ timeSpentOnThisLevel + ", Stars: "+ stars + ", Slowers: "+ numberOfSlowersUsedOnThisLevel + ", Lifters: "+ numberOfLiftersUsedOnThisLevel + ", AutoAbducts: "+ numberOfAutoAbductsUsedOnThisLevel + ", Unlocked Cars: " + unlockedCars);

        // Naming the event after the active scene gives each level its own event, while the
        // parameter keys stay the same for every level.
        string eventName = sceneName;
        Dictionary<string, object> eventValue = new Dictionary<string, object>
        {
            { "restarts", numberOfRestartsOnThisLevel },
            { "time", timeSpentOnThisLevel },
            { "stars", stars },
            { "slower", numberOfSlowersUsedOnThisLevel },
            { "lifter", numberOfLiftersUsedOnThisLevel },
            { "autoAbducts", numberOfAutoAbductsUsedOnThisLevel },
            { "unlockedCars", unlockedCars }
        };
        Analytics.CustomEvent(eventName, eventValue);

        // The reset comes only after every value has been read into the dictionary and the event
        // sent, so it cannot change what was reported.
        PassMenuValues pmv = FindObjectOfType<PassMenuValues>();
        pmv.resetData();

    }

    private int getNumberOfUnlockedCars() {
        int[] slowAbducts = PlayerPrefsX.GetIntArray("abductedCarsSlow");
        int[] averageAbducts = PlayerPrefsX.GetIntArray("abductedCarsAverage");
        int[] fastAbducts = PlayerPrefsX.GetIntArray("abductedCarsFast");
        // The result is the number of entries of zero or more across the three saved abduction
        // arrays, minus three; negative entries are not counted. For example, arrays holding 2, 1
        // and 1 such entries return 1.
        int unlockedCars = -3;

        for (int x = 0; x < slowAbducts.Length; x++)
        {
            if (slowAbducts[x] >= 0)
                unlockedCars++;
        }

        for (int x = 0; x < averageAbducts.Length; x++)
        {
            if (averageAbducts[x] >= 0)
                unlockedCars++;
        }
        for (int x = 0; x < fastAbducts.Length; x++)
        {
            if (fastAbducts[x] >= 0)
                unlockedCars++;
        }
        return unlockedCars;
    }

}
