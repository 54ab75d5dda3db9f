// Stand-in for the Google Play Games plug-in's GooglePlayGames.PlayGamesLocalUser (the plug-in
// can't be had here): the engine's ILocalUser for the player signed in on this machine.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// The player of this device, as the engine's ILocalUser; empty until signed in.
	/// </summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		#region Fields

		readonly PlayGamesPlatform platform;

		#endregion

		#region Constructor

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		#endregion

		#region IUserProfile

		public string userName
		{
			get { return platform.Player != null ? platform.Player.name : string.Empty; }
		}

		public string id
		{
			get { return platform.Player != null ? platform.Player.id : string.Empty; }
		}

		public bool isFriend
		{
			get { return false; }
		}

		public UserState state
		{
			get { return platform.IsAuthenticated() ? UserState.Online : UserState.Offline; }
		}

		/// <summary>No avatar is on this machine.</summary>
		public Texture2D image
		{
			get { return null; }
		}

		#endregion

		#region ILocalUser

		public void Authenticate(Action<bool> callback)
		{
			platform.Authenticate((success, error) =>
			{
				if (callback != null)
					callback(success);
			});
		}

		public void Authenticate(Action<bool, string> callback)
		{
			platform.Authenticate(callback);
		}

		/// <summary>Nobody else plays on this machine: the list loads empty.</summary>
		public void LoadFriends(Action<bool> callback)
		{
			bool signedIn = platform.IsAuthenticated();
			EngineLoop.NextFrame(() =>
			{
				if (callback != null)
					callback(signedIn);
			});
		}

		public IUserProfile[] friends
		{
			get { return new IUserProfile[0]; }
		}

		public bool authenticated
		{
			get { return platform.IsAuthenticated(); }
		}

		public bool underage
		{
			get { return false; }
		}

		#endregion

		#region Tokens

		/// <summary>
		/// The id token handed out at sign-in when the configuration asks for one, else null.
		/// </summary>
		public string GetIdToken()
		{
			return platform.GetIdToken();
		}

		#endregion
	}

	/// <summary>
	/// The local player made on this machine, kept in
	/// &lt;persistentDataPath&gt;/GooglePlayGames/LocalPlayer.txt (id, name, id token; a line each).
	/// </summary>
	internal sealed class LocalPlayer
	{
		internal string id;
		internal string name;
		internal string idToken;

		internal static LocalPlayer LoadOrCreate()
		{
			string path = Path.Combine(Application.persistentDataPath, "GooglePlayGames", "LocalPlayer.txt");
			LocalPlayer player = new LocalPlayer();
			if (File.Exists(path))
			{
				string[] lines = File.ReadAllLines(path);
				if (lines.Length >= 3)
				{
					player.id = lines[0];
					player.name = lines[1];
					player.idToken = lines[2];
					return player;
				}
			}
			System.Random random = new System.Random(Guid.NewGuid().GetHashCode());
			player.id = "g";
			for (int i = 0; i < 20; i++)
				player.id += random.Next(10).ToString();
			player.name = "Local Player";
			player.idToken = "local." + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, new[] { player.id, player.name, player.idToken });
			return player;
		}
	}
}
