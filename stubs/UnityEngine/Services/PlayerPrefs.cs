// Stand-in for the Unity engine's UnityEngine.PlayerPrefs (the engine can't be had here): typed
// key/value pairs kept in a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Preferences kept between runs, as the engine's PlayerPrefs. They live in
	/// &lt;persistentDataPath&gt;/PlayerPrefs.json, are loaded on first use and written on every
	/// Set, Delete and Save.
	/// </summary>
	public static class PlayerPrefs
	{
		#region Types

		enum Kind { Int, Float, String }

		struct Entry
		{
			public Kind kind;
			public int i;
			public float f;
			public string s;
		}

		#endregion

		#region Fields

		const string FileName = "PlayerPrefs.json";
		static readonly object sync = new object();
		static Dictionary<string, Entry> entries;
		static string filePath;

		#endregion

		#region Get

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			lock (sync)
			{
				Entry e;
				return Load().TryGetValue(key, out e) && e.kind == Kind.Int ? e.i : defaultValue;
			}
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			lock (sync)
			{
				Entry e;
				return Load().TryGetValue(key, out e) && e.kind == Kind.Float ? e.f : defaultValue;
			}
		}

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			lock (sync)
			{
				Entry e;
				return Load().TryGetValue(key, out e) && e.kind == Kind.String ? e.s : defaultValue;
			}
		}

		public static bool HasKey(string key)
		{
			lock (sync)
				return Load().ContainsKey(key);
		}

		#endregion

		#region Set and delete

		/// <summary>
		/// Each Set writes the whole file at once, unlike Unity, which keeps changes in memory
		/// until Save or application quit.
		/// </summary>
		public static void SetInt(string key, int value) { Put(key, new Entry { kind = Kind.Int, i = value }); }
		public static void SetFloat(string key, float value) { Put(key, new Entry { kind = Kind.Float, f = value }); }
		public static void SetString(string key, string value) { Put(key, new Entry { kind = Kind.String, s = value ?? string.Empty }); }

		public static void DeleteKey(string key)
		{
			lock (sync)
			{
				if (Load().Remove(key))
					Write();
			}
		}

		public static void DeleteAll()
		{
			lock (sync)
			{
				Load().Clear();
				Write();
			}
		}

		/// <summary>
		/// Writes the preferences to disk.
		/// </summary>
		public static void Save()
		{
			// Since every Set and Delete has already written the file, Save here only rewrites the
			// same content.
			lock (sync)
			{
				Load();
				Write();
			}
		}

		/// <summary>
		/// Stand-in only: forgets the loaded copy, so the next call reads the file again from the
		/// persistentDataPath then in force (tests point UNITY_PERSISTENT_DATA_PATH elsewhere).
		/// </summary>
		public static void Reload()
		{
			lock (sync)
			{
				entries = null;
				filePath = null;
			}
		}

		#endregion

		#region File

		static void Put(string key, Entry entry)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			lock (sync)
			{
				Load()[key] = entry;
				Write();
			}
		}

		/// <summary>
		/// Preferences are read on first use from a JSON file under persistentDataPath, where Unity
		/// uses the platform's own store (the registry on Windows, a plist on macOS, shared
		/// preferences on Android).
		/// </summary>
		static Dictionary<string, Entry> Load()
		{
			if (entries != null)
				return entries;

			filePath = Path.Combine(Application.persistentDataPath, FileName);
			entries = new Dictionary<string, Entry>();
			if (!File.Exists(filePath))
				return entries;

			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(filePath)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						JsonElement v;
						if (p.Value.TryGetProperty("int", out v))
							entries[p.Name] = new Entry { kind = Kind.Int, i = v.GetInt32() };
						else if (p.Value.TryGetProperty("float", out v))
							entries[p.Name] = new Entry { kind = Kind.Float, f = v.ValueKind == JsonValueKind.String ? float.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetSingle() };
						else if (p.Value.TryGetProperty("string", out v))
							entries[p.Name] = new Entry { kind = Kind.String, s = v.GetString() };
					}
				}
			}
			catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
			{
				Debug.LogWarning("PlayerPrefs: unreadable file " + filePath + " ignored: " + e.Message);
				entries.Clear();
			}
			return entries;
		}

		static void Write()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(filePath));
			string temp = filePath + ".tmp";
			using (FileStream fs = File.Create(temp))
			using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, Entry> pair in entries)
				{
					w.WriteStartObject(pair.Key);
					switch (pair.Value.kind)
					{
						case Kind.Int: w.WriteNumber("int", pair.Value.i); break;
						case Kind.Float:
							// NaN and infinities have no JSON number form: they are kept as text.
							if (float.IsFinite(pair.Value.f)) w.WriteNumber("float", pair.Value.f);
							else w.WriteString("float", pair.Value.f.ToString(System.Globalization.CultureInfo.InvariantCulture));
							break;
						default: w.WriteString("string", pair.Value.s); break;
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
			File.Move(temp, filePath, true);
		}

		#endregion
	}
}
