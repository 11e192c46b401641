using UnityEngine;
using GoogleMobileAds.Api;

public class BannerViewController : MonoBehaviour
{
    private BannerView bannerView;
    // Use this for initialization
    void Start()
    {
    }

    public void StartBanner()
    {
        RequestBanner();
    }
  
    public void RemoveBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }

    private void RequestBanner()
    {
        #if UNITY_ANDROID
        string adUnitId = "YOUR_ADMOB_ANDROID_BANNER_UNIT_ID";
        #elif UNITY_IPHONE
            string adUnitId = "YOUR_ADMOB_IOS_BANNER_UNIT_ID";
        #else
        string adUnitId = "unexpected_platform";
        #endif

        // Create a smart banner at the top of the screen.
        // found sizes at https://developers.google.com/android/reference/com/google/android/gms/ads/AdSize
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        
        AdRequest request = new AdRequest.Builder().Build();

        bannerView.LoadAd(request);
    }
}
