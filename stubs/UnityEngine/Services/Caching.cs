// Stand-in for the Unity engine's UnityEngine.Caching (the engine can't be had here): the asset
// bundle cache keeps each downloaded bundle in a file under Application.persistentDataPath, by URL
// and version, so a later start finds it.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// The asset bundle cache, as the engine's Caching. A bundle downloaded through
	/// UnityWebRequest.GetAssetBundle with a version is kept; IsVersionCached then finds it and a
	/// later request for the same URL and version is served from the cache.
	/// </summary>
	public static class Caching
	{
		#region API

		/// <summary>The cache is ready at once.</summary>
		public static bool ready { get { return true; } }

		/// <summary>
		/// True when the bundle at this URL was downloaded with this version.
		/// </summary>
		public static bool IsVersionCached(string url, int version)
		{
			return File.Exists(PathOf(url, version));
		}

		/// <summary>
		/// Refreshes the last-used time of a cached bundle; false when it is not cached.
		/// </summary>
		public static bool MarkAsUsed(string url, int version)
		{
			string path = PathOf(url, version);
			if (!File.Exists(path))
				return false;
			File.SetLastWriteTimeUtc(path, DateTime.UtcNow);
			return true;
		}

		/// <summary>
		/// Removes every cached bundle.
		/// </summary>
		public static bool CleanCache()
		{
			string folder = Folder;
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			return true;
		}

		#endregion

		#region Stand-in internals

		static string Folder { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

		/// <summary>
		/// Keeps a downloaded bundle (called by DownloadHandlerAssetBundle).
		/// </summary>
		internal static void Add(string url, int version, byte[] content)
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(PathOf(url, version), content);
		}

		/// <summary>
		/// The bytes of a cached bundle, or null when it is not cached.
		/// </summary>
		internal static byte[] Content(string url, int version)
		{
			string path = PathOf(url, version);
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		static string PathOf(string url, int version)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(version.ToString() + "|" + url));
			return Path.Combine(Folder, Convert.ToHexString(hash, 0, 16));
		}

		#endregion
	}
}
