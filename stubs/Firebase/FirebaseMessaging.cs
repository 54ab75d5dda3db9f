// Stand-in for the Firebase SDK's Firebase.Messaging (FirebaseMessaging and its event arguments;
// the SDK can't be had here): hands out a push token made on this machine; no message ever arrives.
using System;
using UnityEngine;

namespace Firebase.Messaging
{
	/// <summary>
	/// Push messaging. A handler added to TokenReceived is given this machine's push token on the
	/// engine's next frame (made at the first use and kept), as the SDK hands the token to each new
	/// listener. MessageReceived is never raised: no push service reaches this machine.
	/// </summary>
	public static class FirebaseMessaging
	{
		#region Fields

		static EventHandler<TokenReceivedEventArgs> tokenReceived;

		#endregion

		#region Events

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				tokenReceived += value;
				EngineLoop.NextFrame(() =>
				{
					// Only a handler that is still subscribed hears the token.
					if (tokenReceived == null || Array.IndexOf(tokenReceived.GetInvocationList(), value) < 0)
						return;
					string token = LocalIds.Kept("MessagingToken.txt", () => LocalIds.Random(22) + ":APA91b" + LocalIds.Random(134));
					value(null, new TokenReceivedEventArgs(token));
				});
			}
			remove
			{
				tokenReceived -= value;
			}
		}

#pragma warning disable CS0067 // never raised: no push message reaches this machine
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
#pragma warning restore CS0067

		#endregion
	}

	/// <summary>
	/// Carries the push token.
	/// </summary>
	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}

		/// <summary>The device's push token.</summary>
		public string Token { get; private set; }
	}

	/// <summary>
	/// Carries a received push message (none arrives here).
	/// </summary>
	public sealed class MessageReceivedEventArgs : EventArgs
	{
	}
}
