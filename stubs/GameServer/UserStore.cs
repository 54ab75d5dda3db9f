// Stand-in for the game server (it can't be had here): keeps the users it made, in memory and one
// file each under the state folder, so they outlive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The users: each one a JSON object (newuser.json as made, plus uNo, rt, lt, at, aid, adid and
	/// whatever the save files wrote), kept as &lt;state folder&gt;/users/&lt;uNo&gt;.json.
	/// </summary>
	public class UserStore
	{
		#region Constants
		private const int FIRST_USER_NO = 100001;
		#endregion

		#region Variables
		private readonly object g_lock = new object();
		private readonly string g_strFolder;
		private readonly string g_strNewUserPath;
		private readonly Dictionary<int, JsonObject> g_dtUser = new Dictionary<int, JsonObject>();
		private int g_nNextUserNo = FIRST_USER_NO;
		private long g_nLastToken;
		#endregion

		#region Init
		/// <summary>
		/// Loads the users kept under stateFolder; newUserPath is the state a new user starts with.
		/// </summary>
		public UserStore(string stateFolder, string newUserPath)
		{
			g_strFolder = Path.Combine(stateFolder, "users");
			g_strNewUserPath = newUserPath;
			Directory.CreateDirectory(g_strFolder);

			foreach (string path in Directory.GetFiles(g_strFolder, "*.json"))
			{
				JsonObject user = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
				if (user == null || user["uNo"] == null)
				{
					continue;
				}
				int uNo = user["uNo"].GetValue<int>();
				g_dtUser[uNo] = user;
				g_nNextUserNo = Math.Max(g_nNextUserNo, uNo + 1);
			}
		}
		#endregion

		#region Users
		/// <summary>
		/// The object all reads and writes of the users lock on.
		/// </summary>
		public object Lock { get { return g_lock; } }

		/// <summary>
		/// The user of number uNo, or null.
		/// </summary>
		public JsonObject Get(int uNo)
		{
			JsonObject user;
			return g_dtUser.TryGetValue(uNo, out user) ? user : null;
		}

		/// <summary>
		/// Every kept user, in the order they were made.
		/// </summary>
		public List<JsonObject> All()
		{
			List<JsonObject> users = new List<JsonObject>();
			foreach (int uNo in new SortedSet<int>(g_dtUser.Keys))
			{
				users.Add(g_dtUser[uNo]);
			}
			return users;
		}

		/// <summary>
		/// The user linked to the account (at, aid), or null.
		/// </summary>
		public JsonObject Find(string at, string aid)
		{
			foreach (JsonObject user in g_dtUser.Values)
			{
				if (Text(user["at"]) == at && Text(user["aid"]) == aid)
				{
					return user;
				}
			}
			return null;
		}

		/// <summary>
		/// Makes a user from newuser.json: a new number, the registration time rt (now), a token and
		/// the account it was made for.
		/// </summary>
		public JsonObject Create(int now, string at, string aid, string adid, Func<JsonNode, JsonNode> fill)
		{
			// The file's placeholders ("{{now+seconds}}") are filled as an answer's are.
			JsonObject user = fill(JsonNode.Parse(File.ReadAllText(g_strNewUserPath))).AsObject();
			int uNo = g_nNextUserNo++;
			user["uNo"] = uNo;
			user["rt"] = now;
			user["lt"] = NewToken();
			user["at"] = at;
			user["aid"] = aid;
			user["adid"] = adid;
			g_dtUser[uNo] = user;
			Save(user);
			return user;
		}

		/// <summary>
		/// A new login token, always beyond the int range (the client keeps it as a long).
		/// </summary>
		public long NewToken()
		{
			long token = Math.Max(DateTime.UtcNow.Ticks, g_nLastToken + 1);
			g_nLastToken = token;
			return token;
		}

		/// <summary>
		/// Writes the user's file.
		/// </summary>
		public void Save(JsonObject user)
		{
			string path = Path.Combine(g_strFolder, user["uNo"].GetValue<int>() + ".json");
			File.WriteAllText(path, user.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		private static string Text(JsonNode node)
		{
			return node == null ? null : node.ToString();
		}
		#endregion
	}
}
