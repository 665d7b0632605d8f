// Stand-in for Google Mobile Ads (AdMob, GoogleMobileAds.Api): a full-screen ad that shows nothing.
// As with AdMob, a loaded interstitial is used up by Show and must be loaded again.

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            UnityEngine.Debug.Log("AdMob: interstitial '" + adUnitId + "' loaded.");
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                UnityEngine.Debug.Log("AdMob: interstitial '" + adUnitId + "' is not loaded; nothing shown.");
                return;
            }
            loaded = false;
            UnityEngine.Debug.Log("AdMob: interstitial '" + adUnitId + "' shown (nothing to show).");
        }

        public void Destroy()
        {
            loaded = false;
            UnityEngine.Debug.Log("AdMob: interstitial '" + adUnitId + "' destroyed.");
        }
    }
}
