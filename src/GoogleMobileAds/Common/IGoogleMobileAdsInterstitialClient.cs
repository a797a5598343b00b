/*
 * This is the contract for a platform interstitial ad: create it for an ad unit, load it with a
 * request, ask IsLoaded whether it is ready to show, then destroy it.
 */
using GoogleMobileAds.Api;
using System.Runtime.CompilerServices;

namespace GoogleMobileAds.Common
{
	internal interface IGoogleMobileAdsInterstitialClient
	{
		void CreateInterstitialAd(string adUnitId);

		void LoadAd(AdRequest request);

		bool IsLoaded();

		void ShowInterstitial();

		void DestroyInterstitial();
	}
}
