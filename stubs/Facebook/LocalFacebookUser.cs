// Part of the Facebook SDK stand-in (the SDK can't be had here): the Facebook user made on this
// machine, kept in a file under the engine's Application.persistentDataPath, that login signs in.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// The local Facebook user: made on first login, then kept in
	/// &lt;persistentDataPath&gt;/Facebook/LocalUser.json with its token and whether it is signed in,
	/// as the SDK keeps the last login on the device.
	/// </summary>
	internal sealed class LocalFacebookUser
	{
		#region Fields

		/// <summary>How long a token is valid after login (Facebook's long-lived tokens: 60 days).</summary>
		static readonly TimeSpan TokenLifetime = TimeSpan.FromDays(60);

		public string id;
		public string name;
		public string token;
		public long expires;
		public bool loggedIn;
		public List<string> permissions = new List<string>();

		#endregion

		#region Load and save

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "Facebook", "LocalUser.json"); }
		}

		/// <summary>
		/// The kept user, or null when none was made on this machine yet.
		/// </summary>
		internal static LocalFacebookUser Load()
		{
			string path = FilePath;
			if (!File.Exists(path))
				return null;
			return JsonMapper.ToObject<LocalFacebookUser>(File.ReadAllText(path));
		}

		/// <summary>
		/// The kept user, made first when there is none: a numeric id like Facebook's and a fresh
		/// token.
		/// </summary>
		internal static LocalFacebookUser LoadOrCreate()
		{
			LocalFacebookUser user = Load();
			if (user != null)
				return user;
			System.Random random = new System.Random(Guid.NewGuid().GetHashCode());
			string digits = string.Empty;
			for (int i = 0; i < 13; i++)
				digits += random.Next(10).ToString();
			user = new LocalFacebookUser();
			user.id = "10" + digits;
			user.name = "Local User";
			user.token = "EAA" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
			return user;
		}

		internal void Save()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonMapper.ToJson(this));
		}

		#endregion

		#region Token

		/// <summary>
		/// Signs the user in with the given permissions; the token is valid for 60 days from now.
		/// </summary>
		internal void SignIn(IEnumerable<string> granted)
		{
			loggedIn = true;
			expires = DateTimeOffset.UtcNow.Add(TokenLifetime).ToUnixTimeSeconds();
			permissions = new List<string>(granted ?? new string[0]);
			Save();
		}

		internal AccessToken ToAccessToken()
		{
			return new AccessToken(token, id, DateTimeOffset.FromUnixTimeSeconds(expires).UtcDateTime, permissions);
		}

		#endregion
	}
}
