// Stand-in for the Google Mobile Ads Unity Ads mediation adapter's
// GoogleMobileAds.Api.Mediation.UnityAds.UnityAds (the adapter can't be had here): no ad network
// is reached.
namespace GoogleMobileAds.Api.Mediation.UnityAds
{
	/// <summary>
	/// Settings passed to Unity Ads when it serves through mediation.
	/// </summary>
	public static class UnityAds
	{
		/// <summary>Passes the user's GDPR consent to Unity Ads: accepted; nothing is served here.</summary>
		public static void SetGDPRConsentMetaData(bool consent)
		{
		}
	}
}
