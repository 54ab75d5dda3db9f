// Stand-in for the Unity engine's UnityEngine.Resources, AssetBundle and their requests (the engine
// can't be had here). The game's art and prefabs can't be had either: a path that holds nothing
// gives a blank placeholder of the asked type (see Placeholders), the same one each time. A bundle
// here is a zip of its asset files by asset path; its text files load as TextAssets, and an image's
// sprites are listed, without pixels, in a "<image>.sprites" file: a line "name width height" each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> g_loaded = new Dictionary<string, Object>();

		/// <summary>
		/// The asset at path under a Resources folder. Text assets are read from the files under
		/// Application.dataPath/Resources when one is there; everything else is a blank placeholder.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (g_loaded.TryGetValue(key, out asset) && asset != null)
			{
				return asset;
			}
			asset = systemTypeInstance == typeof(TextAsset) ? LoadText(path) : null;
			if (asset == null)
			{
				asset = Placeholders.Blank(systemTypeInstance, Path.GetFileName(path));
			}
			g_loaded[key] = asset;
			return asset;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		private static TextAsset LoadText(string path)
		{
			string folder = Path.Combine(Application.dataPath, "Resources");
			foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv", ".xml" })
			{
				string file = Path.Combine(folder, path + ext);
				if (File.Exists(file))
				{
					TextAsset text = new TextAsset(File.ReadAllText(file));
					text.name = Path.GetFileName(path);
					return text;
				}
			}
			return null;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest(Load(path, type));
			request.Complete();
			return request;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return g_loaded.Values.Where(o => o != null && type.IsInstanceOfType(o)).Concat(Object.FindObjectsOfType(type)).Distinct().ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest(Object asset)
		{
			this.asset = asset;
		}

		public Object asset { get; private set; }
	}

	/// <summary>
	/// A bundle: the asset files of its zip by asset path. Its text files load as TextAssets; the
	/// game's art is not in it, so other assets are blank placeholders by name.
	/// </summary>
	public class AssetBundle : Object
	{
		private static readonly string[] TEXT_EXTENSIONS = { ".txt", ".json", ".bytes", ".csv", ".xml" };
		private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
		private readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		public AssetBundle()
		{
		}

		public static AssetBundle LoadFromFile(string path, uint crc = 0)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			AssetBundle bundle = LoadFromMemory(File.ReadAllBytes(path), crc);
			bundle.name = Path.GetFileName(path);
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc = 0)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest(LoadFromFile(path, crc));
			request.Complete();
			return request;
		}

		/// <summary>
		/// The bundle in binary (a zip of asset files); bytes that are no zip give an empty bundle.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc = 0)
		{
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						using (MemoryStream content = new MemoryStream())
						{
							entry.Open().CopyTo(content);
							bundle.m_files[entry.FullName] = content.ToArray();
						}
					}
				}
			}
			catch (InvalidDataException)
			{
				bundle.m_files.Clear();
			}
			return bundle;
		}

		public Object LoadAsset(string name, Type type)
		{
			string key = type.FullName + ":" + name;
			Object asset;
			if (!m_assets.TryGetValue(key, out asset) || asset == null)
			{
				byte[] file;
				if ((type == typeof(TextAsset) || type == typeof(Object)) && m_files.TryGetValue(name, out file)
					&& TEXT_EXTENSIONS.Contains(Path.GetExtension(name).ToLowerInvariant()))
				{
					asset = new TextAsset(Encoding.UTF8.GetString(file));
					asset.name = Path.GetFileNameWithoutExtension(name);
				}
				else
				{
					asset = Placeholders.Blank(type, Path.GetFileNameWithoutExtension(name));
				}
				m_assets[key] = asset;
			}
			return asset;
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		/// <summary>
		/// The asset and its sub-assets: an image's blank sprites as its ".sprites" file lists them.
		/// </summary>
		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
		{
			byte[] file;
			if (typeof(T) != typeof(Sprite) || !m_files.TryGetValue(name + ".sprites", out file))
			{
				return new[] { LoadAsset<T>(name) };
			}
			string key = typeof(T).FullName + "[]:" + name;
			List<Object> sprites = new List<Object>();
			foreach (string line in Encoding.UTF8.GetString(file).Split('\n'))
			{
				string[] parts = line.Trim().Split(' ');
				if (parts.Length != 3)
				{
					continue;
				}
				Object sprite;
				if (!m_assets.TryGetValue(key + parts[0], out sprite))
				{
					Rect rect = new Rect(0.0f, 0.0f, float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
					sprite = Sprite.Create(new Texture2D((int)rect.width, (int)rect.height), rect, new Vector2(0.5f, 0.0f));
					sprite.name = parts[0];
					m_assets[key + parts[0]] = sprite;
				}
				sprites.Add(sprite);
			}
			return sprites.Cast<T>().ToArray();
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			AssetBundleRequest request = new AssetBundleRequest(LoadAsset<T>(name));
			request.Complete();
			return request;
		}

		public string[] GetAllAssetNames()
		{
			return m_files.Keys.Select(k => k.ToLowerInvariant()).ToArray();
		}

		public bool Contains(string name)
		{
			return m_files.ContainsKey(name);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_assets.Clear();
			Destroy(this);
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle)
		{
			assetBundle = bundle;
		}

		public AssetBundle assetBundle { get; private set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
		}

		public Object asset { get; private set; }
		public Object[] allAssets { get { return new[] { asset }; } }
	}
}
