// Stand-in for the Facebook SDK's result types (Facebook.Unity.IResult, ILoginResult,
// IGraphResult, HttpMethod and the callback delegates; the SDK can't be had here).
using System;

namespace Facebook.Unity
{
	#region Delegates

	/// <summary>Called when FB.Init has finished.</summary>
	public delegate void InitDelegate();

	/// <summary>Called when Facebook's own UI hides the game (false) or gives it back (true).</summary>
	public delegate void HideUnityDelegate(bool isUnityShown);

	/// <summary>Called with the answer to an FB call.</summary>
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	#endregion

	#region Enums

	/// <summary>HTTP method of a Graph call.</summary>
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	#endregion

	#region Interfaces

	/// <summary>
	/// The answer to an FB call.
	/// </summary>
	public interface IResult
	{
		/// <summary>The error message, or null when the call succeeded.</summary>
		string Error { get; }

		/// <summary>The answer as the JSON text the SDK received.</summary>
		string RawResult { get; }
	}

	/// <summary>
	/// The answer to a login.
	/// </summary>
	public interface ILoginResult : IResult
	{
		/// <summary>The signed-in user's token, or null when the login failed.</summary>
		AccessToken AccessToken { get; }
	}

	/// <summary>
	/// The answer to a Graph call (FB.API).
	/// </summary>
	public interface IGraphResult : IResult
	{
	}

	#endregion

	#region Results

	/// <summary>
	/// An answer that the stand-in hands to a callback: login and Graph calls alike.
	/// </summary>
	internal sealed class Result : ILoginResult, IGraphResult
	{
		internal Result(string rawResult, string error, AccessToken accessToken)
		{
			RawResult = rawResult;
			Error = error;
			AccessToken = accessToken;
		}

		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public AccessToken AccessToken { get; private set; }
	}

	#endregion
}
