// Stand-in for the Facebook SDK's Facebook.Unity.FB (the SDK can't be had here): login signs in
// the local user made on this machine, Graph calls answer from that user; nothing leaves the
// machine.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// The SDK's entry point. Every answer reaches its callback on the engine's next frame, as the
	/// SDK's native side answers. No Facebook UI is ever shown here, so the HideUnityDelegate given to
	/// Init is never called.
	/// </summary>
	public static class FB
	{
		#region Fields

		static bool initCalled;

		#endregion

		#region Properties

		/// <summary>True once Init has finished.</summary>
		public static bool IsInitialized { get; private set; }

		/// <summary>True while a user is signed in with a token that has not expired.</summary>
		public static bool IsLoggedIn
		{
			get
			{
				AccessToken token = AccessToken.CurrentAccessToken;
				return token != null && token.ExpirationTime > DateTime.UtcNow;
			}
		}

		#endregion

		#region Init

		/// <summary>
		/// Starts the SDK: on the next frame the login kept on this machine (if any) is restored,
		/// IsInitialized turns true and onInitComplete is called. A second call after that only warns,
		/// as the SDK does.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			if (IsInitialized)
			{
				Debug.LogWarning("FB.Init() has already been called.  You only need to call this once and only once.");
				return;
			}
			initCalled = true;
			EngineLoop.NextFrame(() =>
			{
				LocalFacebookUser user = LocalFacebookUser.Load();
				if (user != null && user.loggedIn)
					AccessToken.CurrentAccessToken = user.ToAccessToken();
				IsInitialized = true;
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		/// <summary>
		/// Logs the app-activation event for Facebook's analytics, which nothing here reaches: the call
		/// is accepted and goes no further.
		/// </summary>
		public static void ActivateApp()
		{
			RequireInit();
		}

		#endregion

		#region Login

		/// <summary>
		/// Signs in the local user (made on this machine at the first login) with the asked
		/// permissions granted, and answers with that user's token on the next frame.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			RequireInit();
			List<string> granted = new List<string>(permissions ?? new string[0]);
			EngineLoop.NextFrame(() =>
			{
				LocalFacebookUser user = LocalFacebookUser.LoadOrCreate();
				user.SignIn(granted);
				AccessToken token = user.ToAccessToken();
				AccessToken.CurrentAccessToken = token;

				JsonWriter json = new JsonWriter();
				json.WriteObjectStart();
				json.WritePropertyName("access_token");
				json.Write(token.TokenString);
				json.WritePropertyName("user_id");
				json.Write(token.UserId);
				json.WritePropertyName("expiration_timestamp");
				json.Write(user.expires.ToString());
				json.WritePropertyName("granted_permissions");
				json.WriteArrayStart();
				foreach (string permission in granted)
					json.Write(permission);
				json.WriteArrayEnd();
				json.WriteObjectEnd();

				if (callback != null)
					callback(new Result(json.ToString(), null, token));
			});
		}

		/// <summary>
		/// Signs the user out: the token is dropped here and on this machine.
		/// </summary>
		public static void LogOut()
		{
			RequireInit();
			AccessToken.CurrentAccessToken = null;
			LocalFacebookUser user = LocalFacebookUser.Load();
			if (user != null && user.loggedIn)
			{
				user.loggedIn = false;
				user.Save();
			}
		}

		#endregion

		#region Graph

		/// <summary>
		/// A Graph call, answered on the next frame from the signed-in local user: "me" (fields id,
		/// name, first_name, last_name), "me/friends" (an empty list: nobody else is on this
		/// machine) and "me/picture" (the default silhouette). Anything else, or a call with nobody
		/// signed in, is answered with Graph's error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			RequireInit();
			EngineLoop.NextFrame(() =>
			{
				Result result = AnswerGraph(query, method);
				if (callback != null)
					callback(result);
			});
		}

		static Result AnswerGraph(string query, HttpMethod method)
		{
			if (!IsLoggedIn)
				return GraphError("An active access token must be used to query information about the current user.", "OAuthException", 2500);
			if (method != HttpMethod.GET)
				return GraphError("Unsupported " + method.ToString().ToLowerInvariant() + " request.", "GraphMethodException", 100);

			string path = query ?? string.Empty;
			Dictionary<string, string> args = new Dictionary<string, string>();
			int mark = path.IndexOf('?');
			if (mark >= 0)
			{
				foreach (string pair in path.Substring(mark + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
						args[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
				path = path.Substring(0, mark);
			}
			path = path.Trim('/');

			LocalFacebookUser user = LocalFacebookUser.Load();
			string userId = AccessToken.CurrentAccessToken.UserId;
			if (user == null || user.id != userId)
				return GraphError("Error validating access token: the session is invalid.", "OAuthException", 190);

			JsonWriter json = new JsonWriter();
			if (path == "me" || path == userId)
			{
				string fields;
				if (!args.TryGetValue("fields", out fields) || string.IsNullOrEmpty(fields))
					fields = "id,name";
				json.WriteObjectStart();
				bool wroteId = false;
				foreach (string field in fields.Split(','))
				{
					string value;
					switch (field.Trim())
					{
						case "id": value = user.id; wroteId = true; break;
						case "name": value = user.name; break;
						case "first_name": value = NamePart(user.name, true); break;
						case "last_name": value = NamePart(user.name, false); break;
						default:
							return GraphError("(#100) Tried accessing nonexisting field (" + field.Trim() + ") on node type (User)", "OAuthException", 100);
					}
					json.WritePropertyName(field.Trim());
					json.Write(value);
				}
				// Graph always answers a node with its id.
				if (!wroteId)
				{
					json.WritePropertyName("id");
					json.Write(user.id);
				}
				json.WriteObjectEnd();
			}
			else if (path == "me/friends")
			{
				json.WriteObjectStart();
				json.WritePropertyName("data");
				json.WriteArrayStart();
				json.WriteArrayEnd();
				json.WritePropertyName("summary");
				json.WriteObjectStart();
				json.WritePropertyName("total_count");
				json.Write(0);
				json.WriteObjectEnd();
				json.WriteObjectEnd();
			}
			else if (path == "me/picture")
			{
				string width, height;
				args.TryGetValue("width", out width);
				args.TryGetValue("height", out height);
				json.WriteObjectStart();
				json.WritePropertyName("data");
				json.WriteObjectStart();
				json.WritePropertyName("height");
				json.Write(ParseSize(height));
				json.WritePropertyName("width");
				json.Write(ParseSize(width));
				json.WritePropertyName("is_silhouette");
				json.Write(true);
				json.WritePropertyName("url");
				json.Write(string.Empty);
				json.WriteObjectEnd();
				json.WriteObjectEnd();
			}
			else
			{
				return GraphError("Unsupported get request.", "GraphMethodException", 100);
			}
			return new Result(json.ToString(), null, null);
		}

		static Result GraphError(string message, string type, int code)
		{
			JsonWriter json = new JsonWriter();
			json.WriteObjectStart();
			json.WritePropertyName("error");
			json.WriteObjectStart();
			json.WritePropertyName("message");
			json.Write(message);
			json.WritePropertyName("type");
			json.Write(type);
			json.WritePropertyName("code");
			json.Write(code);
			json.WriteObjectEnd();
			json.WriteObjectEnd();
			return new Result(json.ToString(), message, null);
		}

		static string NamePart(string name, bool first)
		{
			int space = name.IndexOf(' ');
			if (space < 0)
				return first ? name : string.Empty;
			return first ? name.Substring(0, space) : name.Substring(space + 1);
		}

		/// <summary>The asked picture size, or Graph's default square of 50.</summary>
		static int ParseSize(string value)
		{
			int size;
			return int.TryParse(value, out size) && size > 0 ? size : 50;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Every call but Init needs Init first, as the SDK's.
		/// </summary>
		static void RequireInit()
		{
			if (!initCalled)
				throw new NullReferenceException("Facebook object is not yet loaded.  Did you call FB.Init()?");
		}

		#endregion
	}
}
