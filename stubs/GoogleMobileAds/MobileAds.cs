// Stand-in for the Google Mobile Ads plug-in's GoogleMobileAds.Api (MobileAds, AdRequest, AdSize,
// AdPosition, Reward, AdFailedToLoadEventArgs; the plug-in can't be had here): no ad network is
// reached from this machine.
using System;
using UnityEngine;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	#region MobileAds

	/// <summary>
	/// The SDK's global settings.
	/// </summary>
	public static class MobileAds
	{
		/// <summary>Starts the SDK for the app: accepted; there is no ad network to reach here.</summary>
		public static void Initialize(string appId)
		{
		}

		/// <summary>Whether iOS pauses the app while a full-screen ad shows; no ad ever shows here.</summary>
		public static void SetiOSAppPauseOnBackground(bool pause)
		{
		}
	}

	#endregion

	#region Requests

	/// <summary>
	/// What an ad load asks for.
	/// </summary>
	public class AdRequest
	{
		AdRequest()
		{
			TestDevices = new List<string>();
		}

		/// <summary>Device ids that get test ads.</summary>
		public List<string> TestDevices { get; private set; }

		/// <summary>
		/// Builds a request.
		/// </summary>
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	/// <summary>
	/// The size of a banner.
	/// </summary>
	public class AdSize
	{
		AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>A banner as wide as the screen, its height set by the device (0 here).</summary>
		public static readonly AdSize SmartBanner = new AdSize(0, 0);

		public int Width { get; private set; }
		public int Height { get; private set; }
	}

	/// <summary>Where a banner sits on the screen.</summary>
	public enum AdPosition
	{
		Top = 0,
		Bottom = 1,
		TopLeft = 2,
		TopRight = 3,
		BottomLeft = 4,
		BottomRight = 5,
		Center = 6,
	}

	#endregion

	#region Event arguments

	/// <summary>
	/// The reward of a rewarded video (never given here).
	/// </summary>
	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>
	/// Why an ad failed to load.
	/// </summary>
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	#endregion

	#region No fill

	/// <summary>
	/// How every load ends here: no ad network answers this machine, so each load fails with
	/// "No fill" on the engine's next frame, as the SDK reports an empty fill.
	/// </summary>
	internal static class NoFill
	{
		internal const string Message = "No fill";

		/// <summary>
		/// Raises the failure on the next frame through the given raiser (which checks that the ad
		/// still wants it).
		/// </summary>
		internal static void Next(Action<AdFailedToLoadEventArgs> raise)
		{
			EngineLoop.NextFrame(() =>
			{
				AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs();
				args.Message = Message;
				raise(args);
			});
		}
	}

	#endregion
}
