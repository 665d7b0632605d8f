using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
#if !UNITY_IOS
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#endif

public class CompleteAchievements : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	private void InitializeGooglePlayServices()
	{
	#if !UNITY_IOS
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		// authenticate user:
		Social.localUser.Authenticate((bool success) => {
			// handle success or failure
			ProcessAuthentication(success);
		});
	#endif
	}

	// Update is called once per frame
	void Update () {
		
	}

	private void ProcessAuthentication(bool success)
	{
	}

	public void reportAchievementProgress(string achievementName, int current, int total)
	{
		Social.ReportProgress(GetAchievementIDString(achievementName), 100.0 * current / total, (bool success) => {});
	}

	private string GetAchievementIDString(string achievementName)
	{
		string result = string.Empty;
		if(achievementName == "SWITCH_TAPS_100")
		{
			result = "ACHIEVEMENT_ID_SWITCH_TAPS_100";
		} else if(achievementName == "SWITCH_TAPS_500") {
			result = "ACHIEVEMENT_ID_SWITCH_TAPS_500";
		} else if(achievementName == "SWITCH_TAPS_2500") {
			result = "ACHIEVEMENT_ID_SWITCH_TAPS_2500";
		} else if(achievementName == "ABDUCTION_50") {
			result = "ACHIEVEMENT_ID_ABDUCTION_50";
		} else if(achievementName == "ABDUCTION_250") {
			result = "ACHIEVEMENT_ID_ABDUCTION_250";
		} else if(achievementName == "ABDUCTION_1000") {
			result = "ACHIEVEMENT_ID_ABDUCTION_1000";
		} else if(achievementName == "TRAM_CRASH") {
			result = "ACHIEVEMENT_ID_TRAM_CRASH";
		} else if(achievementName == "UNLOCK_WORLD2") {
			result = "ACHIEVEMENT_ID_UNLOCK_WORLD2";
		} else if(achievementName == "UNLOCK_WORLD3") {
			result = "ACHIEVEMENT_ID_UNLOCK_WORLD3";
		} else if(achievementName == "FINISH_GAME") {
			result = "ACHIEVEMENT_ID_FINISH_GAME";
		} else if(achievementName == "THREE_STARS_10") {
			result = "ACHIEVEMENT_ID_THREE_STARS_10";
		} else if(achievementName == "THREE_STARS_30") {
			result = "ACHIEVEMENT_ID_THREE_STARS_30";
		} else if(achievementName == "THREE_STARS_90") {
			result = "ACHIEVEMENT_ID_THREE_STARS_90";
		} else if(achievementName == "PIZZAS_25") {
			result = "ACHIEVEMENT_ID_PIZZAS_25";
		} else if(achievementName == "PIZZAS_50") {
			result = "ACHIEVEMENT_ID_PIZZAS_50";
		} else if(achievementName == "PIZZAS_100") {
			result = "ACHIEVEMENT_ID_PIZZAS_100";
		}
		return result;
	}

	public void showAchievements()
	{
        try
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                ShowErrorPopup();
            }
        }
        catch
        {
            ShowErrorPopup();
        }
	}

    private void ShowErrorPopup()
    {
    }

	public void ReportScore(long score)
    {
#if UNITY_ANDROID
        PlayGamesPlatform.Instance.ReportScore(score,
            GPGSIds.leaderboard_leaderboard,
            (bool success) => {
                // handle success or failure
            });
#endif
    }
}
