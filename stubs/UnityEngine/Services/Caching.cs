// Stand-in for the Unity engine's UnityEngine.Caching (the engine can't be had here): the asset
// bundle cache remembers, for this run, which bundle URL and version were downloaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The asset bundle cache, as the engine's Caching. A bundle downloaded through
	/// UnityWebRequest.GetAssetBundle with a version is recorded; IsVersionCached then finds it and
	/// a later request for the same URL and version is served from the cache.
	/// </summary>
	public static class Caching
	{
		#region Fields

		static readonly object sync = new object();
		static readonly Dictionary<string, DateTime> entries = new Dictionary<string, DateTime>();
		static readonly Dictionary<string, byte[]> contents = new Dictionary<string, byte[]>();

		#endregion

		#region API

		/// <summary>The cache is ready at once.</summary>
		public static bool ready { get { return true; } }

		/// <summary>
		/// True when the bundle at this URL was downloaded with this version.
		/// </summary>
		public static bool IsVersionCached(string url, int version)
		{
			lock (sync)
				return entries.ContainsKey(KeyOf(url, version));
		}

		/// <summary>
		/// Refreshes the last-used time of a cached bundle; false when it is not cached.
		/// </summary>
		public static bool MarkAsUsed(string url, int version)
		{
			lock (sync)
			{
				string key = KeyOf(url, version);
				if (!entries.ContainsKey(key))
					return false;
				entries[key] = DateTime.UtcNow;
				return true;
			}
		}

		/// <summary>
		/// Removes every cached bundle.
		/// </summary>
		public static bool CleanCache()
		{
			lock (sync)
				entries.Clear();
				contents.Clear();
			return true;
		}

		#endregion

		#region Stand-in internals

		/// <summary>
		/// Records a downloaded bundle (called by DownloadHandlerAssetBundle).
		/// </summary>
		internal static void Add(string url, int version, byte[] content)
		{
			lock (sync)
			{
				entries[KeyOf(url, version)] = DateTime.UtcNow;
				contents[KeyOf(url, version)] = content;
			}
		}

		/// <summary>
		/// The bytes of a cached bundle, or null when it is not cached.
		/// </summary>
		internal static byte[] Content(string url, int version)
		{
			byte[] content;
			lock (sync)
				return contents.TryGetValue(KeyOf(url, version), out content) ? content : null;
		}

		static string KeyOf(string url, int version)
		{
			return version.ToString() + "|" + url;
		}

		#endregion
	}
}
