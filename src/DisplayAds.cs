/*
 * Handles ads from two providers. Start sets the AdBuddiz publisher key and caches its ads so
 * DisplayAdBuddiz can show one later. Google Mobile Ads banners and interstitials are built on
 * request, each destroying the previous instance of its kind first, and both are destroyed
 * together with this object.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class DisplayAds : MonoBehaviour
{
	private BannerView bannerView;
	public InterstitialAd interstitial;

	void Start()
	{
		AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");
        
		AdBuddizBinding.CacheAds();
	}
	
	void DisplayBanner() {
		DestroyBanner();
		this.bannerView = new BannerView(SweetRunSettings.BANNER_AD_ID, AdSize.Banner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();
		this.bannerView.LoadAd(request);
	}
	
	void DestroyBanner() {		
		if (bannerView != null)  {
			bannerView.Destroy();
			// Clearing the field lets later DisplayBanner and OnDestroy calls skip a banner that
			// is already destroyed.
			bannerView = null;
		}
	}
	
	void DestroyFullAd() {		
		if (interstitial != null)  {	
			interstitial.Destroy();
		}
	}

	
	 void OnDestroy() {
		DestroyBanner();
		DestroyFullAd();
	}

	//--------------------------
	// full screen ad
	//--------------------------

	public void DisplayFullAd()
	{
		// This only starts loading; nothing here shows the interstitial once it is loaded. The
		// previous one is released first.
		DestroyFullAd();
		this.interstitial = new InterstitialAd(SweetRunSettings.FULLSCREEN_AD_ID);

		AdRequest request = new AdRequest.Builder().Build();
		this.interstitial.LoadAd(request);
	}

	public void DisplayAdBuddiz()
	{
		Debug.Log("AdBuddiz.ShowAd");
		AdBuddizBinding.ShowAd();
	}
}
