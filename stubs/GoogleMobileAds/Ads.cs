// Stand-in for the Google Mobile Ads plug-in's ad formats (GoogleMobileAds.Api.BannerView,
// InterstitialAd, RewardBasedVideoAd; the plug-in can't be had here): no ad is ever filled.
using System;

namespace GoogleMobileAds.Api
{
	#region Banner

	/// <summary>
	/// A banner. Each load fails with "No fill" on the next frame, so there is never anything to
	/// show.
	/// </summary>
	public class BannerView
	{
		bool destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public void LoadAd(AdRequest request)
		{
			NoFill.Next(args =>
			{
				if (!destroyed && OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, args);
			});
		}

		/// <summary>Shows the loaded banner: none ever is, so nothing shows.</summary>
		public void Show()
		{
		}

		public void Destroy()
		{
			destroyed = true;
		}
	}

	#endregion

	#region Interstitial

	/// <summary>
	/// A full-screen ad. Each load fails with "No fill" on the next frame; IsLoaded stays false and
	/// Show does nothing, so it is never opened or closed.
	/// </summary>
	public class InterstitialAd
	{
		bool destroyed;

		public InterstitialAd(string adUnitId)
		{
		}

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning disable CS0067 // never raised: no ad is ever shown here
		public event EventHandler<EventArgs> OnAdClosed;
#pragma warning restore CS0067

		public void LoadAd(AdRequest request)
		{
			NoFill.Next(args =>
			{
				if (!destroyed && OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, args);
			});
		}

		public bool IsLoaded()
		{
			return false;
		}

		/// <summary>Shows the loaded ad: none ever is, so nothing shows.</summary>
		public void Show()
		{
		}

		/// <summary>Drops the ad: a load still pending reports nothing.</summary>
		public void Destroy()
		{
			destroyed = true;
		}
	}

	#endregion

	#region Rewarded video

	/// <summary>
	/// The rewarded-video ad (one for the app). Each load fails with "No fill" on the next frame;
	/// IsLoaded stays false and Show does nothing, so no reward is ever given.
	/// </summary>
	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;

		RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null)
					instance = new RewardBasedVideoAd();
				return instance;
			}
		}

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning disable CS0067 // never raised: no ad is ever shown here
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;
#pragma warning restore CS0067

		public void LoadAd(AdRequest request, string adUnitId)
		{
			NoFill.Next(args =>
			{
				if (OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, args);
			});
		}

		public bool IsLoaded()
		{
			return false;
		}

		/// <summary>Shows the loaded video: none ever is, so nothing shows.</summary>
		public void Show()
		{
		}
	}

	#endregion
}
