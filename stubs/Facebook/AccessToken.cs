// Stand-in for the Facebook SDK's Facebook.Unity.AccessToken (the SDK can't be had here): the
// token of the user signed in on this machine.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	/// <summary>
	/// A user's access token, as the SDK's AccessToken.
	/// </summary>
	public class AccessToken
	{
		#region Constructor

		internal AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = new List<string>(permissions ?? new string[0]);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The token of the signed-in user, or null when nobody is signed in. FB.Init restores it,
		/// login sets it, LogOut clears it.
		/// </summary>
		public static AccessToken CurrentAccessToken { get; set; }

		/// <summary>The token string that Graph calls and Firebase's Facebook credential carry.</summary>
		public string TokenString { get; private set; }

		/// <summary>The app-scoped user id.</summary>
		public string UserId { get; private set; }

		/// <summary>When the token stops being valid (UTC).</summary>
		public DateTime ExpirationTime { get; private set; }

		/// <summary>The permissions granted to the token.</summary>
		public IEnumerable<string> Permissions { get; private set; }

		#endregion
	}
}
