// Stand-in for the Firebase SDK's Firebase.Auth (FirebaseAuth, FirebaseUser, Credential and the
// Facebook and Google providers; the SDK can't be had here): sign-in succeeds with a user id made on
// this machine; nothing leaves the machine.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Auth
{
	/// <summary>
	/// The app's sign-in service. Sign-ins answer on the engine's next frame (FrameScheduler);
	/// ContinueWithOnMainThread runs their continuations on the frame loop.
	/// </summary>
	public sealed class FirebaseAuth
	{
		#region Fields

		static FirebaseAuth defaultInstance;

		#endregion

		#region Properties

		/// <summary>The sign-in service of the default app.</summary>
		public static FirebaseAuth DefaultInstance
		{
			get
			{
				if (defaultInstance == null)
					defaultInstance = new FirebaseAuth();
				return defaultInstance;
			}
		}

		/// <summary>The signed-in user, or null before the first sign-in.</summary>
		public FirebaseUser CurrentUser { get; private set; }

		#endregion

		#region Sign-in

		/// <summary>
		/// Signs in as the anonymous user of this machine: its id is made at the first anonymous
		/// sign-in and kept, as Firebase keeps the anonymous user on the device.
		/// </summary>
		public Task<FirebaseUser> SignInAnonymouslyAsync()
		{
			return Task<FirebaseUser>.Factory.StartNew(() =>
			{
				string uid = LocalIds.Kept("AnonymousUser.txt", () => LocalIds.Random(28));
				CurrentUser = new FirebaseUser(uid, true, "firebase");
				return CurrentUser;
			}, CancellationToken.None, TaskCreationOptions.None, FrameScheduler.Instance);
		}

		/// <summary>
		/// Signs in with a Facebook or Google credential. The user id is derived from the provider and
		/// the credential's token, so the same account gets the same id; a credential without a token
		/// fails, as the SDK refuses a malformed credential.
		/// </summary>
		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			return Task<FirebaseUser>.Factory.StartNew(() =>
			{
				if (credential == null || string.IsNullOrEmpty(credential.Token))
					throw new ArgumentException("The supplied auth credential is malformed or has expired.");
				CurrentUser = new FirebaseUser(LocalIds.Derived(credential.Provider + ":" + credential.Token), false, credential.Provider);
				return CurrentUser;
			}, CancellationToken.None, TaskCreationOptions.None, FrameScheduler.Instance);
		}

		#endregion
	}

	/// <summary>
	/// A signed-in user.
	/// </summary>
	public sealed class FirebaseUser
	{
		internal FirebaseUser(string userId, bool isAnonymous, string providerId)
		{
			UserId = userId;
			IsAnonymous = isAnonymous;
			ProviderId = providerId;
		}

		/// <summary>The user's id (28 letters and digits).</summary>
		public string UserId { get; private set; }

		/// <summary>True for the anonymous (guest) user.</summary>
		public bool IsAnonymous { get; private set; }

		/// <summary>"firebase" for the anonymous user, else the credential's provider.</summary>
		public string ProviderId { get; private set; }
	}

	/// <summary>
	/// A sign-in credential from another provider.
	/// </summary>
	public class Credential
	{
		internal Credential(string provider, string token)
		{
			Provider = provider;
			Token = token;
		}

		/// <summary>The provider id: "facebook.com" or "google.com".</summary>
		public string Provider { get; private set; }

		internal string Token { get; private set; }
	}

	/// <summary>
	/// Makes credentials from a Facebook access token.
	/// </summary>
	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken)
		{
			return new Credential("facebook.com", accessToken);
		}
	}

	/// <summary>
	/// Makes credentials from a Google id token (and optional access token).
	/// </summary>
	public static class GoogleAuthProvider
	{
		public static Credential GetCredential(string idToken, string accessToken)
		{
			return new Credential("google.com", string.IsNullOrEmpty(idToken) ? accessToken : idToken);
		}
	}
}
