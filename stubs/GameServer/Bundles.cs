// Stand-in for the game server (it can't be had here): the asset bundles it hands out, made from the
// client's bundle folder (Data/Assets/_bundle/<Directory>/<Name>/...), each a zip of its asset files
// by asset path, which is what the engine stand-in's AssetBundle reads.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The bundles under a project folder (the one holding Assets/_bundle): bundle "base/map" is the
	/// folder Assets/_bundle/Base/Map. Its version is taken from its content, so it changes only when
	/// the files do.
	/// </summary>
	public class Bundles
	{
		#region Variables
		private readonly string g_strProjectFolder;
		#endregion

		public Bundles(string projectFolder)
		{
			g_strProjectFolder = projectFolder;
		}

		#region Bundles
		/// <summary>
		/// Initialize 5: every bundle keyed by "directory/name", {name, directory, version, size}.
		/// </summary>
		public JsonObject List()
		{
			JsonObject list = new JsonObject();
			string root = Path.Combine(g_strProjectFolder, "Assets", "_bundle");
			if (!Directory.Exists(root))
			{
				return list;
			}
			foreach (string directory in Directory.GetDirectories(root))
			{
				foreach (string folder in Directory.GetDirectories(directory))
				{
					byte[] zip = Zip(folder);
					string directoryName = Path.GetFileName(directory).ToLowerInvariant();
					string name = Path.GetFileName(folder).ToLowerInvariant();
					list[directoryName + "/" + name] = new JsonObject
					{
						["name"] = name + ".unity3d",
						["directory"] = directoryName,
						["version"] = BitConverter.ToInt32(SHA256.HashData(zip), 0) & int.MaxValue,
						["size"] = zip.Length,
						["IsLocalBundle"] = false,
					};
				}
			}
			return list;
		}

		/// <summary>
		/// The zip of the bundle file name ("map.unity3d"), or null when there is no such bundle.
		/// </summary>
		public byte[] Find(string fileName)
		{
			string root = Path.Combine(g_strProjectFolder, "Assets", "_bundle");
			string name = Path.GetFileNameWithoutExtension(fileName);
			if (!Directory.Exists(root))
			{
				return null;
			}
			foreach (string directory in Directory.GetDirectories(root))
			{
				foreach (string folder in Directory.GetDirectories(directory))
				{
					if (string.Equals(Path.GetFileName(folder), name, StringComparison.OrdinalIgnoreCase))
					{
						return Zip(folder);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The folder's files in a zip, each under its asset path ("Assets/_bundle/Base/Map/...").
		/// Entries keep a fixed time, so the same files give the same bytes.
		/// </summary>
		private byte[] Zip(string folder)
		{
			MemoryStream output = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(output, ZipArchiveMode.Create, true))
			{
				string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					string assetPath = Path.GetRelativePath(g_strProjectFolder, file).Replace('\\', '/');
					ZipArchiveEntry entry = zip.CreateEntry(assetPath);
					entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
					using (Stream stream = entry.Open())
					{
						stream.Write(File.ReadAllBytes(file));
					}
				}
			}
			return output.ToArray();
		}
		#endregion
	}
}
