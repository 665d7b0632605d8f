// Stand-in for Google Mobile Ads (AdMob, GoogleMobileAds.Api): a banner's size in density-independent pixels.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        private readonly int width;
        private readonly int height;

        private AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return width + "x" + height;
        }
    }
}
