using UnityEngine;

using GoogleMobileAds.Api;
public class AdsController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		#if UNITY_ANDROID
		string appId = "YOUR_ADMOB_ANDROID_APP_ID";
		#elif UNITY_IPHONE
  		    string appId = "YOUR_ADMOB_IOS_APP_ID";
		#else
		string appId = "unexpected_platform";
		#endif

		// Initialize the Google Mobile Ads SDK.
		MobileAds.Initialize(appId);
	}

}
