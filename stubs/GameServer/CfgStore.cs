// Stand-in for the game server (it can't be had here): the config and language tables, one data
// file each (Data/cfg/<table>.json, the rows as a JSON array).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The tables the server hands out. A table's stamp (drop) is taken from its file's content, so
	/// it changes only when the rows do; "last" is the newest file's time.
	/// </summary>
	public class CfgStore
	{
		#region Variables
		private readonly string g_strFolder;
		#endregion

		public CfgStore(string folder)
		{
			g_strFolder = folder;
		}

		#region Tables
		/// <summary>
		/// Initialize 1: every table with its stamp, [{name, drop}].
		/// </summary>
		public JsonArray List()
		{
			JsonArray list = new JsonArray();
			string[] files = Directory.GetFiles(g_strFolder, "*.json");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string path in files)
			{
				list.Add(new JsonObject
				{
					["name"] = Path.GetFileNameWithoutExtension(path),
					["drop"] = Stamp(path),
				});
			}
			return list;
		}

		/// <summary>
		/// The time of the newest table file, in Unix seconds.
		/// </summary>
		public int Last()
		{
			DateTime last = DateTime.UnixEpoch;
			foreach (string path in Directory.GetFiles(g_strFolder, "*.json"))
			{
				DateTime time = File.GetLastWriteTimeUtc(path);
				if (time > last) last = time;
			}
			return (int)(last - DateTime.UnixEpoch).TotalSeconds;
		}

		/// <summary>
		/// Initialize 2: the rows of the table, or an empty array for a table that has no file.
		/// </summary>
		public JsonNode Rows(string name)
		{
			string path = TablePath(name);
			if (path == null)
			{
				return new JsonArray();
			}
			return JsonNode.Parse(File.ReadAllText(path)) ?? new JsonArray();
		}

		private string TablePath(string name)
		{
			if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				return null;
			}
			string path = Path.Combine(g_strFolder, name + ".json");
			return File.Exists(path) ? path : null;
		}

		/// <summary>
		/// A positive int made from the file's content.
		/// </summary>
		private static int Stamp(string path)
		{
			byte[] hash = SHA256.HashData(File.ReadAllBytes(path));
			return BitConverter.ToInt32(hash, 0) & 0x7FFFFFFF;
		}
		#endregion
	}
}
