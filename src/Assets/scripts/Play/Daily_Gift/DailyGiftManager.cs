/*
 * Grants a daily money gift. A reset time kept in PlayerPrefs under "unbiasedTimer2" is compared
 * each frame with UnbiasedTime.Instance.Now(). Between 12 and 36 hours after it, the clock
 * restarts, a popup shows and the next entry of GameData.DAILY_GIFT_MONEYS is added to
 * DataHolder.money. Past 36 hours the clock only restarts. Pause and quit save the time; resume
 * reloads it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyGiftManager : MonoBehaviour
{
    private DateTime targetTime;
    private String energyTimeFormatted;
    public GameObject giftPopup;

    void Start()
    {
        targetTime = ReadTimestamp("unbiasedTimer2");
        TimeSpan span = targetTime - UnbiasedTime.Instance.Now();
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            WriteTimestamp("unbiasedTimer2", targetTime);
        }
        else
        {
            targetTime = ReadTimestamp("unbiasedTimer2");
        }
    }
    void OnApplicationQuit()
    {
        WriteTimestamp("unbiasedTimer2", targetTime);
    }

    void Update()
    {
        TimeSpan passedSpan = UnbiasedTime.Instance.Now() - targetTime;
        double hoursPassed = passedSpan.TotalSeconds / 3600;

        // Example: a reset 20 h ago gives a gift and restarts the wait; 40 h ago gives nothing but
        // restarts it, so a gift follows 12 h later. Exactly 12 or 36 h does neither.
        if (hoursPassed > 12 && hoursPassed < 36)
        {
            Debug.Log("Give Gift");
            DateTime dailyGiveTime = UnbiasedTime.Instance.Now();
            PlayerPrefs.SetString("unbiasedTimer2", dailyGiveTime.ToBinary().ToString());
            targetTime = ReadTimestamp("unbiasedTimer2");

            DataHolder dataHolder = FindObjectOfType<DataHolder>();

            // GetInt yields 0 when no index is stored, so the cycle starts at the first amount.
            int currentIndex = PlayerPrefs.GetInt("dailyGiftIndex");
            Debug.Log("daily gift index: " + currentIndex);

            int money = dataHolder.money;

            showPopup(GameData.DAILY_GIFT_MONEYS[currentIndex]); 
            money += GameData.DAILY_GIFT_MONEYS[currentIndex];

            currentIndex++;
            // After the last amount the index wraps to the first, repeating the list.
            if(currentIndex >= GameData.DAILY_GIFT_MONEYS.Length)
            {
                currentIndex = 0;
            }

            dataHolder.money = money;
            PlayerPrefs.SetInt("dailyGiftIndex", currentIndex);
            
        }
        else if (hoursPassed > 36)
        {
            Debug.Log("restart");
            DateTime dailyGiveTime = UnbiasedTime.Instance.Now();
            PlayerPrefs.SetString("unbiasedTimer2", dailyGiveTime.ToBinary().ToString());
            targetTime = ReadTimestamp("unbiasedTimer2");
        }
    }

    void showPopup (int giftMoney) {
        GameObject popup = Instantiate(giftPopup, new Vector3(0, 0, 0), new Quaternion(), this.transform);
        RectTransform rectTransform = popup.GetComponent<RectTransform>();
        rectTransform.localScale = new Vector3(1, 1, 1);
        rectTransform.anchoredPosition3D = new Vector3(0, 0, 0);
    }

    private DateTime ReadTimestamp(string key)
    {
        // Expects the key to hold the decimal text of a DateTime.ToBinary value, as WriteTimestamp
        // and Update store it; other text makes Convert.ToInt64 throw.
        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key)));
    }

    private void WriteTimestamp(string key, DateTime time)
    {
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
    }
}
