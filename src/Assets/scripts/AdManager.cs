/*
 * Shows rewarded videos through Unity Ads and pays their reward, and also drives an AdMob banner
 * and interstitial plus a Tapjoy connection. showAds records the reward type and starts the video.
 * The result callback only stores the outcome, and the next Update pays it: energy through the
 * shop panel or EnergyManager, or the level's earned money a second time. After a double-gold
 * video, finished or not, Update reloads the current scene if SetRewardForRestart was called, and
 * otherwise loads MainMenu.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

// rewarded videos (Unity Ads), the AdMob banner and interstitial, and the Tapjoy connection
public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Which reward Update pays once a video shown by showAds finishes.
    /// </summary>
    public enum AdType { DEFAULT_ENERGY, DOUBLE_GOLD, MORE_ENERGY };

    public string rewardedPlacementId = "rewardedVideo";
    public string admobBannerId = "ca-app-pub-banner";
    public string admobInterstitialId = "ca-app-pub-interstitial";

    public const int VIDEO_ENERGY = 10; // energy of the shop's video tile
    public const int MORE_ENERGY = 12; // energy of the lost level's video popup

    private BannerView bannerView;
    private InterstitialAd interstitial;
    /// <summary>
    /// shownType, result and resultPending carry a video's outcome from the callback to the next
    /// Update.
    /// </summary>
    private AdType shownType;
    private bool rewardForRestart;
    private bool resultPending;
    private ShowResult result;

    public bool isReady()
    {
        return Advertisement.IsReady(rewardedPlacementId);
    }

    /// <summary>
    /// Only one type is remembered, so a second call before the result arrives replaces the first.
    /// </summary>
    public void showAds(AdType type)
    {
        shownType = type;
        ShowOptions options = new ShowOptions();
        options.resultCallback = handleShowResult;
        Advertisement.Show(rewardedPlacementId, options);
    }

    /// <summary>
    /// Read only after a double-gold video; Update clears it once it has reloaded the scene.
    /// </summary>
    public void SetRewardForRestart()
    {
        rewardForRestart = true;
    }

    // the ad service answers when the video ends; the reward is given on the next frame, after the caller's own steps
    private void handleShowResult(ShowResult result)
    {
        this.result = result;
        resultPending = true;
    }

    void Update()
    {
        if (!resultPending)
        {
            return;
        }
        // Cleared first so that each stored result is paid only once.
        resultPending = false;
        if (result == ShowResult.Finished)
        {
            if (shownType == AdType.DEFAULT_ENERGY)
            {
                // When a shop panel is present the energy goes through it; otherwise it goes
                // straight to EnergyManager.
                ShopEnergy shop = FindObjectOfType<ShopEnergy>();
                if (shop != null)
                {
                    shop.addEnergy(VIDEO_ENERGY);
                }
                else
                {
                    FindObjectOfType<EnergyManager>().addEnergy(VIDEO_ENERGY);
                }
            }
            else if (shownType == AdType.MORE_ENERGY)
            {
                FindObjectOfType<EnergyManager>().addEnergy(MORE_ENERGY);
            }
            else if (shownType == AdType.DOUBLE_GOLD)
            {
                DataHolder dataHolder = FindObjectOfType<DataHolder>();
                // The level's earned money is added once more, doubling it.
                dataHolder.money += FindObjectOfType<PauseMenu>().getEarnedMoney();
            }
        }

        // Runs whatever the result, so a skipped or failed double-gold video still leaves the
        // scene.
        if (shownType == AdType.DOUBLE_GOLD)
        {
            if (rewardForRestart)
            {
                rewardForRestart = false;
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                SceneManager.LoadScene("MainMenu");
            }
        }
    }

    public void ShowAdmobBanner(AdPosition position)
    {
        // The banner is made and loaded on the first call; later calls only show it again.
        if (bannerView == null)
        {
            bannerView = new BannerView(admobBannerId, AdSize.Banner, position);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        bannerView.Show();
    }

    public void HideAdmobBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    public void RequestAdmobInterstitial()
    {
        // Any earlier interstitial is destroyed before a new one is requested.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(admobInterstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowAdmobInterstitial()
    {
        // Does nothing until the requested interstitial has loaded.
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void TryConnectingTapjoy()
    {
        if (!TapjoyUnity.Tapjoy.IsConnected)
        {
            TapjoyUnity.Tapjoy.Connect();
        }
    }

    void OnDestroy()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }
}
