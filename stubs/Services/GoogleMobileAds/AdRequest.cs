// Stand-in for Google Mobile Ads (AdMob, GoogleMobileAds.Api): an ad request (no targeting is used).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
