// Stand-in for the Google Play Games plug-in's GooglePlayGames.PlayGamesPlatform (the plug-in can't
// be had here): sign-in signs in a local player made on this machine; nothing leaves the machine.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	/// <summary>
	/// The Play Games client. Answers reach their callbacks on the engine's next frame. The project
	/// reaches it only through PlayGamesPlatform.Instance, never through the engine's Social, so
	/// Activate does not make it the engine's Social.Active.
	/// </summary>
	public class PlayGamesPlatform
	{
		#region Fields

		static PlayGamesPlatform instance;
		static PlayGamesClientConfiguration configuration;

		readonly PlayGamesLocalUser user;
		LocalPlayer player;

		#endregion

		#region Constructor

		internal PlayGamesPlatform(PlayGamesClientConfiguration config)
		{
			configuration = config;
			user = new PlayGamesLocalUser(this);
		}

		#endregion

		#region Properties

		/// <summary>When true the platform logs what it does, as the plug-in's debug log.</summary>
		public static bool DebugLogEnabled { get; set; }

		/// <summary>The client, made with the configuration given to InitializeInstance (or none).</summary>
		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform(configuration);
				return instance;
			}
		}

		/// <summary>The player of this device.</summary>
		public ILocalUser localUser
		{
			get { return user; }
		}

		#endregion

		#region Setup

		/// <summary>
		/// Sets the configuration the client is made with; once it is made, the call only warns, as
		/// the plug-in does.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance != null)
			{
				Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
				return;
			}
			instance = new PlayGamesPlatform(configuration);
		}

		/// <summary>Returns the client, ready for use.</summary>
		public static PlayGamesPlatform Activate()
		{
			Log("Activating PlayGamesPlatform.");
			return Instance;
		}

		#endregion

		#region Sign-in

		/// <summary>
		/// Signs in the local player of this machine (made at the first sign-in and kept) and
		/// answers true on the next frame.
		/// </summary>
		internal void Authenticate(Action<bool, string> callback)
		{
			EngineLoop.NextFrame(() =>
			{
				if (player == null)
				{
					player = LocalPlayer.LoadOrCreate();
					Log("Authentication succeeded for " + player.id);
				}
				if (callback != null)
					callback(true, null);
			});
		}

		/// <summary>True while the local player is signed in.</summary>
		public bool IsAuthenticated()
		{
			return player != null;
		}

		/// <summary>Signs the player out.</summary>
		public void SignOut()
		{
			Log("Signing out.");
			player = null;
		}

		internal LocalPlayer Player
		{
			get { return player; }
		}

		/// <summary>
		/// The signed-in player's id token, or null when nobody is signed in or the configuration
		/// asked for no id token.
		/// </summary>
		internal string GetIdToken()
		{
			if (player == null || !configuration.IsRequestingIdToken)
				return null;
			return player.idToken;
		}

		#endregion

		#region Achievements

		/// <summary>
		/// Reports progress on an achievement (100 unlocks it). Answers on the next frame: true while
		/// the player is signed in and the id is given, false otherwise; the progress is not kept
		/// anywhere else, as Play Games' servers are not reached from here.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool accepted = player != null && !string.IsNullOrEmpty(achievementID);
			Log("ReportProgress " + achievementID + " " + progress + (accepted ? "" : ": not signed in or no id"));
			EngineLoop.NextFrame(() =>
			{
				if (callback != null)
					callback(accepted);
			});
		}

		#endregion

		#region Helpers

		internal static void Log(string message)
		{
			if (DebugLogEnabled)
				Debug.Log(" *** [Play Games Plugin] " + message);
		}

		#endregion
	}
}
