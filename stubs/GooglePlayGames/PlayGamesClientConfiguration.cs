// Stand-in for the Google Play Games plug-in's GooglePlayGames.BasicApi.PlayGamesClientConfiguration
// (the plug-in can't be had here): what the client asks for at sign-in.
namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// The client's settings, made with a Builder.
	/// </summary>
	public struct PlayGamesClientConfiguration
	{
		#region Properties

		/// <summary>True when sign-in also hands out an id token (GetIdToken).</summary>
		public bool IsRequestingIdToken { get; private set; }

		/// <summary>True when sign-in also hands out a server auth code.</summary>
		public bool IsRequestingAuthCode { get; private set; }

		/// <summary>True when the server auth code is refreshed at each sign-in.</summary>
		public bool IsForcingRefresh { get; private set; }

		#endregion

		#region Builder

		/// <summary>
		/// Builds a configuration.
		/// </summary>
		public class Builder
		{
			bool requestIdToken;
			bool requestAuthCode;
			bool forceRefresh;

			public Builder RequestIdToken()
			{
				requestIdToken = true;
				return this;
			}

			public Builder RequestServerAuthCode(bool forceRefresh)
			{
				requestAuthCode = true;
				this.forceRefresh = forceRefresh;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
				config.IsRequestingIdToken = requestIdToken;
				config.IsRequestingAuthCode = requestAuthCode;
				config.IsForcingRefresh = forceRefresh;
				return config;
			}
		}

		#endregion
	}
}
