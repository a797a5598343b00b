/*
 * This is the contract for a platform banner ad: a view is created with a unit id, size and
 * position, and then it is loaded, shown, hidden or destroyed.
 */
using GoogleMobileAds.Api;
using System.Runtime.CompilerServices;

namespace GoogleMobileAds.Common
{
	internal interface IGoogleMobileAdsBannerClient
	{
		void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

		void LoadAd(AdRequest request);

		void ShowBannerView();

		void HideBannerView();

		void DestroyBannerView();
	}
}
