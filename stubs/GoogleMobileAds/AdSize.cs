// Stand-in for the Google Mobile Ads plug-in: ad sizes (only the standard banner).
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public int Width { get; }
		public int Height { get; }

		private AdSize(int width, int height) { Width = width; Height = height; }
	}
}
