// Stand-in for the mobile banner ads plug-in (GoogleMobileAds.Api): a loaded banner is printed as shown.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        private AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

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

    public class BannerView
    {
        private bool shown;
        private bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        // Prints "banner: shown" (a destroyed banner shows nothing).
        public void LoadAd(AdRequest request)
        {
            if (destroyed || shown)
                return;
            shown = true;
            Console.WriteLine("banner: shown");
        }

        // Prints "banner: removed" when the banner was on screen.
        public void Destroy()
        {
            destroyed = true;
            if (!shown)
                return;
            shown = false;
            Console.WriteLine("banner: removed");
        }
    }
}
