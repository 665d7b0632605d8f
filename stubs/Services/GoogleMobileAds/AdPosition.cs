// Stand-in for Google Mobile Ads (AdMob, GoogleMobileAds.Api): where a banner sits on the screen.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
