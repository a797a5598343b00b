/*
 * Sets which screen edge a banner ad is anchored to, top or bottom.
 */
namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom
	}
}
