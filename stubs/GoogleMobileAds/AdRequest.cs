// Stand-in for the Google Mobile Ads plug-in: an ad request; carries no targeting.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}
}
