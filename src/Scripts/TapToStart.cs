/*
 * On launch, Awake sets a 60 fps frame target and chooses the UI language: the system language the
 * first time, the stored one afterwards. It then writes a default for each PlayerPrefs key that is
 * missing, so other scripts find them present. Each write sits behind a HasKey check on that key
 * or a paired key, so stored progress survives and only deleted values are refilled. Finally it
 * applies the stored graphics quality and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TapToStart : MonoBehaviour
{
    public GameObject savedValues;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        ParseXML parseXML = FindObjectOfType<ParseXML>();
        // The presence of languageIndex marks that a language was chosen before; without it, the
        // device language decides.
        if (!PlayerPrefs.HasKey("languageIndex"))
        {
            parseXML.setLanguage(Application.systemLanguage);
        }
        else
        {
            parseXML.setExistingLanguage();
        }

        // (re)initialize values only if it's the first time the game is open, or if values have been deleted 
        if (!PlayerPrefs.HasKey("stars"))
        {
            // Ninety zeroed slots.
            int[] starCounts = new int[90];
            PlayerPrefsX.SetIntArray("stars", starCounts);
        }
        if (!PlayerPrefs.HasKey("lifters"))
        {
            PlayerPrefs.SetInt("lifters", 0);
        }
        if (!PlayerPrefs.HasKey("slowers"))
        {
            PlayerPrefs.SetInt("slowers", 0);
        }
        if (!PlayerPrefs.HasKey("money"))
        {
            PlayerPrefs.SetInt("money", 0);
        }
        if (!PlayerPrefs.HasKey("energy"))
        {
            // A fresh install starts with full energy rather than 0.
            PlayerPrefs.SetInt("energy", EnergyManager.MAX_ENERGY);
            Debug.Log("SETTT MAX ENERGY"); 
        }

        if (!PlayerPrefs.HasKey("numberOfRestarts"))
        {
            PlayerPrefs.SetInt("numberOfRestarts", 0);
        }

        // lastCarIndex is written only together with lastCarType, so it is not refilled when only
        // lastCarIndex is missing.
        if (!PlayerPrefs.HasKey("lastCarType"))
        {
            PlayerPrefs.SetInt("lastCarType", 0);
            PlayerPrefs.SetInt("lastCarIndex", 1);
        }

        if (!PlayerPrefs.HasKey("currentLevel"))
        {
            PlayerPrefs.SetInt("currentLevel", 0);
        }
        if (!PlayerPrefs.HasKey("lastPlayedLevel"))
        {
            // currentLevel starts at 0, while lastPlayedLevel and lastPlayedWorld start at 1.
            PlayerPrefs.SetInt("lastPlayedLevel", 1);
        }

        if (!PlayerPrefs.HasKey("lastPlayedWorld"))
        {
            PlayerPrefs.SetInt("lastPlayedWorld", 1);
        }

        if (!PlayerPrefs.HasKey("unbiasedTimer"))
        {
            // The current unbiased time is stored as the decimal text of DateTime.ToBinary, which
            // DateTime.FromBinary can restore after parsing to long.
            System.DateTime now = UnbiasedTime.Instance.Now();
            PlayerPrefs.SetString("unbiasedTimer", now.ToBinary().ToString());
        }

        if (!PlayerPrefs.HasKey("unbiasedTimer2"))
        {
            System.DateTime now = UnbiasedTime.Instance.Now();
            PlayerPrefs.SetString("unbiasedTimer2", now.ToBinary().ToString());
        }

        if (!PlayerPrefs.HasKey("dailyGiftIndex"))
        {
            PlayerPrefs.SetInt("dailyGiftIndex", 0);
        }
        if (!PlayerPrefs.HasKey("spawnPopup"))
        {
            PlayerPrefs.SetInt("spawnPopup", 0);
        }
        if (!PlayerPrefs.HasKey("statsShown"))
        {
            PlayerPrefs.SetInt("statsShown", 0);
        }

        //initialize chosen cars with 0 
        if (!PlayerPrefs.HasKey("chosenSlowCars"))
        {
            // Six zeroed entries per speed class.
            int [] chosenSlowCars  = new int[6];
            PlayerPrefsX.SetIntArray("chosenSlowCars", chosenSlowCars);
        }
        if (!PlayerPrefs.HasKey("chosenAverageCars"))
        {
            int[] chosenAverageCars = new int[6];
            PlayerPrefsX.SetIntArray("chosenAverageCars", chosenAverageCars);
        }
        if (!PlayerPrefs.HasKey("chosenFastCars"))
        {
            int[] chosenFastCars= new int[6];
            PlayerPrefsX.SetIntArray("chosenFastCars", chosenFastCars);
        }

        // Music and sound default to 1; MusicPlayer treats a music value below 0.5 as muted.
        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetFloat("music", 1f);
        }

        if (!PlayerPrefs.HasKey("sound"))
        {
            PlayerPrefs.SetFloat("sound", 1f);
        }


        //default abducted is 0 
        if (!PlayerPrefs.HasKey("abductedCarsSlow"))
        {
            // Each class starts with index 0 at 0 and the other five entries at -1.
            int[] defaultAbductedCars = { 0, -1, -1, -1, -1, -1 };
            PlayerPrefsX.SetIntArray("abductedCarsSlow", defaultAbductedCars);
        }
        if (!PlayerPrefs.HasKey("abductedCarsAverage"))
        {
            int[] defaultAbductedCars = { 0, -1, -1, -1, -1, -1 };
            PlayerPrefsX.SetIntArray("abductedCarsAverage", defaultAbductedCars);
        }
        if (!PlayerPrefs.HasKey("abductedCarsFast"))
        {
            int[] defaultAbductedCars = { 0, -1, -1, -1, -1, -1 };
            PlayerPrefsX.SetIntArray("abductedCarsFast", defaultAbductedCars);
        }
        if (!PlayerPrefs.HasKey("totalPizzas"))
        {
            PlayerPrefs.SetInt("totalPizzas", 0);
        }
        if (!PlayerPrefs.HasKey("numberOfSwitchTaps"))
        {
            PlayerPrefs.SetInt("numberOfSwitchTaps", 0);
        }
        if (!PlayerPrefs.HasKey("numberOfAbductions"))
        {
            PlayerPrefs.SetInt("numberOfAbductions", 0);
        }
        // The analytics event goes out only when showIntro is missing, which means a first launch
        // or cleared PlayerPrefs.
        if (!PlayerPrefs.HasKey("showIntro"))
        {
            PlayerPrefs.SetInt("showIntro", 0);
            AnalyticsManager analytics = FindObjectOfType<AnalyticsManager>();
            analytics.sendMainMenuOpened();
        }
        if (!PlayerPrefs.HasKey("showWorldVictory1"))
        {
            PlayerPrefs.SetInt("showWorldVictory1", -1);
        }
        if (!PlayerPrefs.HasKey("showWorldVictory2"))
        {
            PlayerPrefs.SetInt("showWorldVictory2", -1);
        }
        if (!PlayerPrefs.HasKey("showWorldVictory3"))
        {
            PlayerPrefs.SetInt("showWorldVictory3", -1);
        }

        if (!PlayerPrefs.HasKey("newCarGift"))
        {
            PlayerPrefsX.SetBool("newCarGift", false);
        }
        if (!PlayerPrefs.HasKey("giftCarType"))
        {
            PlayerPrefs.SetInt("giftCarType", -1);
        }
        if (!PlayerPrefs.HasKey("giftCarID"))
        {
            PlayerPrefs.SetInt("giftCarID", -1);
        }

        if (!PlayerPrefs.HasKey("ratedStorePage"))
        {
            PlayerPrefs.SetInt("ratedStorePage", 0);
        }
        if (!PlayerPrefs.HasKey("facebookShared"))
        {
            PlayerPrefs.SetInt("facebookShared", 0);
        }
        if (!PlayerPrefs.HasKey("facebookLiked"))
        {
            
            PlayerPrefs.SetInt("facebookLiked", 0);
        }
        if (!PlayerPrefs.HasKey("twitterShared"))
        {
            PlayerPrefs.SetInt("twitterShared", 0);
        }
        if (!PlayerPrefs.HasKey("twitterFollowed"))
        {
            
            PlayerPrefs.SetInt("twitterFollowed", 0);
        }
        if (!PlayerPrefs.HasKey("creditsShown"))
        {
            
            PlayerPrefs.SetInt("creditsShown", 0);
        }

        if (!PlayerPrefs.HasKey("autoAbducts"))
        {

            PlayerPrefs.SetInt("autoAbducts", 0);
        }

        if (!PlayerPrefs.HasKey("garageFirstTime"))
        {

            PlayerPrefs.SetInt("garageFirstTime", 0);
        }

        if (!PlayerPrefs.HasKey("adsRemoved"))
        {

            PlayerPrefs.SetInt("adsRemoved", 0);
        }

        if (!PlayerPrefs.HasKey("bumpShopPowerUp"))
        {

            PlayerPrefs.SetInt("bumpShopPowerUp", 0);
        }

		if (!PlayerPrefs.HasKey("remoteBonusCount"))
		{

			PlayerPrefs.SetInt("remoteBonusCount", 0);
		}

		// At 0, RemoteSettingsManager may offer its energy gift; it sets this key to 1 after
		// opening the claim window.
		if (!PlayerPrefs.HasKey("remoteFreeEnergyBonusClaimed"))
		{

			PlayerPrefs.SetInt("remoteFreeEnergyBonusClaimed", 0);
		}
			
        if (!PlayerPrefs.HasKey("graphicsIndex"))
        {
            int index = 0;//default graphics
            PlayerPrefs.SetInt("graphicsIndex", index);
            QualitySettings.SetQualityLevel(index);
        }

        // Runs on every launch, so the stored graphics choice takes effect each time, not only
        // when the default is first written.
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("graphicsIndex"));
        // Writes the defaults to disk now rather than waiting for the application to quit.
        PlayerPrefs.Save();
 

    }
}
