// Stand-in for the Google Mobile Ads plug-in's native client: no ad network; each call is
// printed ("[ads] banner ID loaded at Bottom") and the ad's state is kept here.
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
	internal sealed class StandInAdClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient
	{
		private string kind, adUnitId, where = "";
		private bool created, loaded, destroyed;

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			Create("banner", adUnitId, " at " + position);
		}

		public void CreateInterstitialAd(string adUnitId) { Create("interstitial", adUnitId, ""); }

		public void LoadAd(AdRequest request)
		{
			if (Gone("load")) return;
			loaded = true;
			Say("loaded" + where);
		}

		/// <summary>
		/// True as soon as LoadAd has run, with no network wait, unlike the real plug-in, where
		/// loading finishes asynchronously.
		/// </summary>
		public bool IsLoaded() { return created && loaded && !destroyed; }

		public void ShowBannerView() { Show(); }
		public void ShowInterstitial() { Show(); }

		public void HideBannerView()
		{
			if (Gone("hide")) return;
			Say("hidden");
		}

		public void DestroyBannerView() { Destroy(); }
		public void DestroyInterstitial() { Destroy(); }

		private void Create(string kind, string adUnitId, string where)
		{
			this.kind = kind; this.adUnitId = adUnitId; this.where = where;
			created = true;
			Say("created" + where);
		}

		private void Show()
		{
			if (Gone("show")) return;
			if (kind == "interstitial" && !loaded) { Say("show ignored: not loaded"); return; }
			Say("shown");
		}

		private void Destroy()
		{
			if (Gone("destroy")) return;
			destroyed = true; loaded = false;
			Say("destroyed");
		}

		private bool Gone(string call)
		{
			if (destroyed) Say(call + " ignored: already destroyed");
			return destroyed;
		}

		private void Say(string what) { Debug.Log("[ads] " + kind + " " + adUnitId + " " + what); }
	}
}
