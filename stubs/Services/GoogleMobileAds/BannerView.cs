// Stand-in for Google Mobile Ads (AdMob, GoogleMobileAds.Api): a banner that draws nothing but keeps its state.
// As with AdMob, a loaded banner shows unless it was hidden; a destroyed one does nothing more.

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string description;
        private bool loaded;
        private bool hidden;
        private bool destroyed;

        // The banner created last, so that a test can see whether the game's banner shows.
        public static BannerView Last { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            Last = this;
            description = "banner '" + adUnitId + "' (" + size + ", " + position + ")";
            UnityEngine.Debug.Log("AdMob: " + description + " created.");
        }

        // True while the banner would be on screen: loaded, not hidden, not destroyed.
        public bool IsShown
        {
            get { return loaded && !hidden && !destroyed; }
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                UnityEngine.Debug.Log("AdMob: " + description + " is destroyed; LoadAd ignored.");
                return;
            }
            loaded = true;
            UnityEngine.Debug.Log("AdMob: " + description + " loaded (nothing to draw); shown: " + IsShown + ".");
        }

        public void Show()
        {
            SetHidden(false);
        }

        public void Hide()
        {
            SetHidden(true);
        }

        public void Destroy()
        {
            destroyed = true;
            UnityEngine.Debug.Log("AdMob: " + description + " destroyed.");
        }

        private void SetHidden(bool value)
        {
            if (destroyed)
            {
                UnityEngine.Debug.Log("AdMob: " + description + " is destroyed; " + (value ? "Hide" : "Show") + " ignored.");
                return;
            }
            hidden = value;
            UnityEngine.Debug.Log("AdMob: " + description + (value ? " hidden" : " set to show") + "; shown: " + IsShown + ".");
        }
    }
}
