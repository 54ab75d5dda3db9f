// Stand-in for the game server (it can't be had here): answers each API body from its data file
// (Data/api/<op name>_<sub-key>.json), filling in the placeholders; it holds no game rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	/// <summary>
	/// Builds the WebResponse of a request. The rd of each body is its data file with these
	/// placeholders filled ("{{x}}" as a whole string value gives the value itself, typed; inside a
	/// longer string it gives its text):
	/// - {{field}}: the body's own field (or a header field such as _un), a number when it reads as
	///   one; {{str:field}} keeps it text;
	/// - {{user.path}}: the kept state of the user asked (the body's uNo when it names a known user,
	///   else the sender); a part $field of the path is the body's field ({{user.hatch.$eIdx.no}});
	/// - {{a|b}}: a, or b when a gives nothing; a number stands for itself ({{user.x|1}});
	/// - {{next.name}}: a new number from the sender's counter "name" (new indexes);
	/// - {{now}}: the server time in Unix seconds; {{now+seconds}} that many seconds later (a
	///   number or a placeholder);
	/// - {{cfg.table[field=value].path}}: a field of the table's row whose field has the value
	///   (a placeholder: {{cfg.t_cfg_egg[no=user.egg[idx=$eIdx].no|1].min_hatch_time}});
	/// - {{midnight}}: the next midnight (UTC) in Unix seconds, the day's reset;
	/// - {{cfg.list}}, {{cfg.last}}, {{cfg.rows}}: the table list, its time, and the rows of the
	///   table the body names;
	/// - {{bundles}}: the asset bundle list;
	/// - an array ["{{each:users}}", template] gives the template once for each other kept user, and
	///   ["{{each:user.path}}", template] once for each user number in that array of the asked
	///   user's state; {{item.path}} in the template reads that user;
	/// - a part "name[field=value]" of a state path is the element of that array whose field has
	///   the value ({{user.mc[no=$mNo].need[bNo=$bNo]}});
	/// - {{me.path}}: the sender's own kept state (also when the body asks another user).
	/// A file &lt;op name&gt;_&lt;sub-key&gt;.save.json beside it (state path to value, "path[]" appends,
	/// "path[-]" removes that value from the array) writes the sender's state, or the asked user's
	/// for a path that starts with "asked:"; its "name[field=value]" parts pick as above (none:
	/// nothing is written), and $field in it is the body's field ("mc[no=$aNo].need[bNo=$bNo].is_help").
	/// Account 1 makes a user, Account 2 gives a new token, Account 3 looks the account up (an empty
	/// rd, read as null, when there is none).
	/// </summary>
	public class Answers
	{
		#region Constants
		private const int RS_OK = 1;				// EReturnCode.Ok
		private const int RS_UNREGISTERED_USER = 11;	// EReturnCode.UnregisteredUser
		private static readonly Regex PLACEHOLDER = new Regex(@"\{\{([^{}]+)\}\}");
		private static readonly Regex WHOLE_PLACEHOLDER = new Regex(@"^\{\{([^{}]+)\}\}$");
		/// <summary>
		/// A save path's first part that picks an array's element: "name[field=value]." (name may be dotted).
		/// </summary>
		private static readonly Regex PICK = new Regex(@"^([\w.]+)\[(\w+)=([^\]]*)\]\.");
		/// <summary>
		/// A read path's part that picks an array's element: "name[field=value]".
		/// </summary>
		private static readonly Regex ELEMENT = new Regex(@"^(\w+)\[(\w+)=([^\]]*)\]$");
		/// <summary>
		/// Plain JSON text: quotes as \" and other characters as they are, not \u escapes.
		/// </summary>
		private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		#endregion

		#region Variables
		private readonly string g_strApiFolder;
		private readonly CfgStore g_cfg;
		private readonly Bundles g_bundles;
		private readonly UserStore g_users;
		private readonly ILogger g_logger;

		/// <summary>
		/// The names ("Initialize_2") of the bodies answered so far, in order.
		/// </summary>
		public readonly List<string> Answered = new List<string>();
		#endregion

		/// <summary>
		/// One body being answered: what its placeholders read.
		/// </summary>
		private class Context
		{
			public Packet packet;
			public PacketBody body;
			public int now;
			/// <summary>
			/// The sender: the header's user, or the user an Account body makes or finds.
			/// </summary>
			public JsonObject sender;
			/// <summary>
			/// The user whose state the answer carries.
			/// </summary>
			public JsonObject asked;
			/// <summary>
			/// The user that {{item.path}} reads, inside an "each" template.
			/// </summary>
			public JsonObject item;
		}

		public Answers(string dataFolder, Bundles bundles, UserStore users, ILogger logger)
		{
			g_strApiFolder = Path.Combine(dataFolder, "api");
			g_cfg = new CfgStore(Path.Combine(dataFolder, "cfg"));
			g_bundles = bundles;
			g_users = users;
			g_logger = logger;
		}

		#region Response
		/// <summary>
		/// The WebResponse JSON {rs, rk, st, api:[{ak, op, sk, rd}]} of a parsed request.
		/// </summary>
		public string Respond(Packet packet)
		{
			int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JsonArray api = new JsonArray();
			int rs = RS_OK;

			lock (g_users.Lock)
			{
				foreach (PacketBody body in packet.Bodies)
				{
					Context ctx = new Context { packet = packet, body = body, now = now };
					if (!FindUsers(ctx))
					{
						g_logger.LogInformation("{0} {1}: unknown user {2}", OpCodes.Name(body.Op), body.SubKey, packet.UserNumber);
						rs = RS_UNREGISTERED_USER;
						api.Clear();
						break;
					}

					api.Add(new JsonObject
					{
						["ak"] = body.ApiKey,
						["op"] = body.Op,
						["sk"] = body.SubKey,
						["rd"] = Answer(ctx),
					});
				}
			}

			JsonObject response = new JsonObject
			{
				["rs"] = rs,
				["rk"] = packet.RequestKey,
				["st"] = now,
				["api"] = api,
			};
			return response.ToJsonString(JSON_OPTIONS);
		}

		/// <summary>
		/// Sets the sender and the asked user of the body; false when the sender is unknown.
		/// </summary>
		private bool FindUsers(Context ctx)
		{
			PacketBody body = ctx.body;
			if (body.Op == OpCodes.Account && body.SubKey == 1)
			{
				ctx.sender = g_users.Create(ctx.now, Field(body, "at"), Field(body, "aid"), Field(body, "adid"), template => Fill(template, ctx));
			}
			else if (body.Op == OpCodes.Account && body.SubKey == 3)
			{
				ctx.sender = g_users.Find(Field(body, "at"), Field(body, "aid"));
			}
			else if (body.Op == OpCodes.Account && body.SubKey == 2)
			{
				int uNo;
				int.TryParse(Field(body, "uNo"), out uNo);
				ctx.sender = g_users.Get(uNo);
				if (ctx.sender == null)
				{
					return false;
				}
				ctx.sender["lt"] = g_users.NewToken();
				g_users.Save(ctx.sender);
			}
			else
			{
				ctx.sender = g_users.Get(ctx.packet.UserNumber);
				if (ctx.sender == null && body.Op != OpCodes.Initialize)
				{
					return false;
				}
			}

			int askedNo;
			JsonObject asked = int.TryParse(Field(body, "uNo"), out askedNo) ? g_users.Get(askedNo) : null;
			ctx.asked = asked ?? ctx.sender;
			return true;
		}

		/// <summary>
		/// The rd (JSON text) of one body, after its save file has written the sender's state.
		/// </summary>
		private string Answer(Context ctx)
		{
			string name = OpCodes.Name(ctx.body.Op) + "_" + ctx.body.SubKey;
			Answered.Add(name);
			if (ctx.body.Op == OpCodes.Account && ctx.body.SubKey == 3 && ctx.sender == null)
			{
				// No data at all (an empty rd), which the client reads as null: "no such account".
				g_logger.LogInformation("{0}: no such account", name);
				return string.Empty;
			}

			string savePath = Path.Combine(g_strApiFolder, name + ".save.json");
			if (ctx.sender != null && File.Exists(savePath))
			{
				JsonObject save = JsonNode.Parse(File.ReadAllText(savePath)).AsObject();
				foreach (KeyValuePair<string, JsonNode> item in save)
				{
					bool asked = item.Key.StartsWith("asked:", StringComparison.Ordinal);
					string key = Regex.Replace(asked ? item.Key.Substring(6) : item.Key, @"\$(\w+)", match => Field(ctx.body, match.Groups[1].Value) ?? string.Empty);
					Write(asked ? ctx.asked : ctx.sender, key, Fill(item.Value, ctx));
				}
				g_users.Save(ctx.sender);
				g_users.Save(ctx.asked);
			}

			string path = Path.Combine(g_strApiFolder, name + ".json");
			if (!File.Exists(path))
			{
				g_logger.LogWarning("{0}: no data file, answered {{}}", name);
				return "{}";
			}

			JsonNode template = JsonNode.Parse(File.ReadAllText(path));
			g_logger.LogInformation("{0}", name);
			JsonNode rd = Fill(template, ctx);
			return rd == null ? "null" : rd.ToJsonString(JSON_OPTIONS);
		}
		#endregion

		#region Placeholders
		/// <summary>
		/// A copy of the template with its placeholders filled.
		/// </summary>
		private JsonNode Fill(JsonNode template, Context ctx)
		{
			if (template == null)
			{
				return null;
			}
			if (template is JsonObject)
			{
				JsonObject result = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> item in template.AsObject())
				{
					result[item.Key] = Fill(item.Value, ctx);
				}
				return result;
			}
			if (template is JsonArray && template.AsArray().Count == 2 && EachOf(template.AsArray()[0]) != null)
			{
				JsonArray result = new JsonArray();
				JsonObject outer = ctx.item;
				foreach (JsonObject user in Users(EachOf(template.AsArray()[0]), ctx))
				{
					ctx.item = user;
					result.Add(Fill(template.AsArray()[1], ctx));
				}
				ctx.item = outer;
				return result;
			}
			if (template is JsonArray)
			{
				JsonArray result = new JsonArray();
				foreach (JsonNode item in template.AsArray())
				{
					result.Add(Fill(item, ctx));
				}
				return result;
			}

			JsonValue value = template.AsValue();
			string text;
			if (!value.TryGetValue(out text) || !text.Contains("{{"))
			{
				return template.DeepClone();
			}

			Match whole = WHOLE_PLACEHOLDER.Match(text);
			if (whole.Success)
			{
				return Resolve(whole.Groups[1].Value, ctx);
			}
			return JsonValue.Create(PLACEHOLDER.Replace(text, match =>
			{
				JsonNode node = Resolve(match.Groups[1].Value, ctx);
				if (node == null) return string.Empty;
				string nodeText;
				return node is JsonValue && node.AsValue().TryGetValue(out nodeText) ? nodeText : node.ToJsonString(JSON_OPTIONS);
			}));
		}

		/// <summary>
		/// The value a placeholder names, or null.
		/// </summary>
		private JsonNode Resolve(string expr, Context ctx)
		{
			int bar = IndexOutside(expr, '|', 0);
			if (bar >= 0)
			{
				JsonNode first = Resolve(expr.Substring(0, bar), ctx);
				return first ?? Resolve(expr.Substring(bar + 1), ctx);
			}
			long literal;
			if (long.TryParse(expr, out literal))
			{
				return JsonValue.Create((int)literal);
			}
			if (expr == "now")
			{
				return JsonValue.Create(ctx.now);
			}
			if (expr == "midnight")
			{
				return JsonValue.Create((ctx.now / 86400 + 1) * 86400);
			}
			if (expr.StartsWith("now+", StringComparison.Ordinal))
			{
				JsonNode seconds = Resolve(expr.Substring(4), ctx);
				return seconds == null ? null : JsonValue.Create(ctx.now + int.Parse(seconds.ToString()));
			}
			if (expr == "cfg.list")
			{
				return g_cfg.List();
			}
			if (expr == "cfg.last")
			{
				return JsonValue.Create(g_cfg.Last());
			}
			if (expr == "cfg.rows")
			{
				return g_cfg.Rows(Field(ctx.body, "name"));
			}
			if (expr.StartsWith("cfg.", StringComparison.Ordinal) && expr.Contains('['))
			{
				return CfgRow(expr.Substring(4), ctx);
			}
			if (expr == "bundles")
			{
				return g_bundles.List();
			}
			if (expr.StartsWith("user.", StringComparison.Ordinal))
			{
				string path = Regex.Replace(expr.Substring(5), @"\$(\w+)", match => Field(ctx.body, match.Groups[1].Value) ?? string.Empty);
				JsonNode node = Read(ctx.asked, path);
				return node == null ? null : node.DeepClone();
			}
			if (expr.StartsWith("me.", StringComparison.Ordinal))
			{
				JsonNode node = ctx.sender == null ? null : Read(ctx.sender, expr.Substring(3));
				return node == null ? null : node.DeepClone();
			}
			if (expr.StartsWith("item.", StringComparison.Ordinal))
			{
				JsonNode node = ctx.item == null ? null : Read(ctx.item, expr.Substring(5));
				return node == null ? null : node.DeepClone();
			}
			if (expr.StartsWith("next.", StringComparison.Ordinal))
			{
				return NextNumber(ctx.sender, expr.Substring(5));
			}
			if (expr.StartsWith("str:", StringComparison.Ordinal))
			{
				string field = Field(ctx.body, expr.Substring(4)) ?? Field(ctx.packet.Header, expr.Substring(4));
				return field == null ? null : JsonValue.Create(field);
			}

			string text = Field(ctx.body, expr) ?? Field(ctx.packet.Header, expr);
			if (text == null)
			{
				return null;
			}
			long number;
			if (long.TryParse(text, out number))
			{
				return number >= int.MinValue && number <= int.MaxValue ? JsonValue.Create((int)number) : JsonValue.Create(number);
			}
			return JsonValue.Create(text);
		}

		/// <summary>
		/// "table[field=expr].path": the node at the path of the table's row whose field has the
		/// value of expr, itself a placeholder's expression.
		/// </summary>
		private JsonNode CfgRow(string expr, Context ctx)
		{
			int open = expr.IndexOf('[');
			int close = IndexOutside(expr, ']', open + 1);
			int equals = expr.IndexOf('=', open);
			if (close < 0 || equals < 0 || equals > close)
			{
				return null;
			}
			JsonNode value = Resolve(expr.Substring(equals + 1, close - equals - 1), ctx);
			JsonObject row = Pick(g_cfg.Rows(expr.Substring(0, open)) as JsonArray, expr.Substring(open + 1, equals - open - 1), value?.ToString());
			JsonNode node = row == null || close + 1 >= expr.Length ? row : Read(row, expr.Substring(close + 2));
			return node == null ? null : node.DeepClone();
		}

		/// <summary>
		/// The index of the character, from start on, that stands outside any [...], or -1.
		/// </summary>
		private static int IndexOutside(string text, char c, int start)
		{
			int depth = 0;
			for (int i = start; i < text.Length; i++)
			{
				if (depth == 0 && text[i] == c)
				{
					return i;
				}
				depth += text[i] == '[' ? 1 : text[i] == ']' ? -1 : 0;
			}
			return -1;
		}

		/// <summary>
		/// What an "each" array's first entry names ("users" or "user.path"), or null.
		/// </summary>
		private static string EachOf(JsonNode node)
		{
			string text;
			if (!(node is JsonValue) || !node.AsValue().TryGetValue(out text))
			{
				return null;
			}
			Match match = WHOLE_PLACEHOLDER.Match(text);
			return match.Success && match.Groups[1].Value.StartsWith("each:", StringComparison.Ordinal) ? match.Groups[1].Value.Substring(5) : null;
		}

		/// <summary>
		/// The users an "each" names: every kept user but the sender, or the known users whose
		/// numbers the asked user's array at the path holds.
		/// </summary>
		private List<JsonObject> Users(string each, Context ctx)
		{
			List<JsonObject> users = new List<JsonObject>();
			if (each == "users")
			{
				foreach (JsonObject user in g_users.All())
				{
					if (user != ctx.sender)
					{
						users.Add(user);
					}
				}
				return users;
			}

			JsonArray numbers = each.StartsWith("user.", StringComparison.Ordinal) ? Read(ctx.asked, each.Substring(5)) as JsonArray : null;
			if (numbers == null)
			{
				return users;
			}
			foreach (JsonNode number in numbers)
			{
				int uNo;
				JsonObject user = number != null && int.TryParse(number.ToString(), out uNo) ? g_users.Get(uNo) : null;
				if (user != null)
				{
					users.Add(user);
				}
			}
			return users;
		}

		/// <summary>
		/// The next number of the user's counter (kept under "next"), starting at 1000.
		/// </summary>
		private JsonNode NextNumber(JsonObject user, string counter)
		{
			if (user == null)
			{
				return null;
			}
			JsonObject next = user["next"] as JsonObject;
			if (next == null)
			{
				user["next"] = next = new JsonObject();
			}
			long value = next[counter] == null ? 1000 : next[counter].GetValue<long>() + 1;
			next[counter] = value;
			g_users.Save(user);
			return value >= int.MinValue && value <= int.MaxValue ? JsonValue.Create((int)value) : JsonValue.Create(value);
		}
		#endregion

		#region State
		/// <summary>
		/// The node at a dotted path ("tutorial.no"), or null.
		/// </summary>
		private static JsonNode Read(JsonObject user, string path)
		{
			JsonNode node = user;
			foreach (string part in path.Split('.'))
			{
				if (!(node is JsonObject))
				{
					return null;
				}
				Match element = ELEMENT.Match(part);
				node = element.Success ? Pick(node.AsObject()[element.Groups[1].Value] as JsonArray, element.Groups[2].Value, element.Groups[3].Value) : node.AsObject()[part];
			}
			return node;
		}

		/// <summary>
		/// The array's element whose field has the value, or null.
		/// </summary>
		private static JsonObject Pick(JsonArray elements, string field, string value)
		{
			foreach (JsonNode element in elements ?? new JsonArray())
			{
				if (element is JsonObject && element[field]?.ToString() == value)
				{
					return element.AsObject();
				}
			}
			return null;
		}

		/// <summary>
		/// Sets the node at a dotted path, making the objects on the way; "path[]" appends to the
		/// array there and "path[-]" removes the entries equal to the value; a part
		/// "name[field=value]" goes into the array's element whose field has the value.
		/// </summary>
		private static void Write(JsonObject user, string path, JsonNode value)
		{
			Match pick = PICK.Match(path);
			if (pick.Success)
			{
				JsonObject element = Pick(Read(user, pick.Groups[1].Value) as JsonArray, pick.Groups[2].Value, pick.Groups[3].Value);
				if (element != null)
				{
					Write(element, path.Substring(pick.Length), value);
				}
				return;
			}

			bool remove = path.EndsWith("[-]", StringComparison.Ordinal);
			bool append = path.EndsWith("[]", StringComparison.Ordinal);
			string[] parts = (remove ? path.Substring(0, path.Length - 3) : append ? path.Substring(0, path.Length - 2) : path).Split('.');
			JsonObject parent = user;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				JsonObject child = parent[parts[i]] as JsonObject;
				if (child == null)
				{
					parent[parts[i]] = child = new JsonObject();
				}
				parent = child;
			}

			string last = parts[parts.Length - 1];
			if (remove)
			{
				JsonArray array = parent[last] as JsonArray;
				for (int i = array == null ? -1 : array.Count - 1; i >= 0; i--)
				{
					if (JsonNode.DeepEquals(array[i], value))
					{
						array.RemoveAt(i);
					}
				}
			}
			else if (append)
			{
				JsonArray array = parent[last] as JsonArray;
				if (array == null)
				{
					parent[last] = array = new JsonArray();
				}
				array.Add(value);
			}
			else
			{
				parent[last] = value;
			}
		}

		private static string Field(PacketBody body, string name)
		{
			return Field(body.Fields, name);
		}

		private static string Field(Dictionary<string, string> fields, string name)
		{
			string value;
			return fields.TryGetValue(name, out value) ? value : null;
		}
		#endregion
	}
}
