// Stand-in for the AdBuddiz plug-in: no ad network; each call is printed.
using UnityEngine;

public static class AdBuddizBinding
{
	public static void SetAndroidPublisherKey(string publisherKey) { Debug.Log("[adbuddiz] SetAndroidPublisherKey " + publisherKey); }
	public static void CacheAds() { Debug.Log("[adbuddiz] CacheAds"); }
	public static void ShowAd() { Debug.Log("[adbuddiz] ShowAd"); }
}
