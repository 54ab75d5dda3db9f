// Stand-in for the Unity engine's UnityEngine.Resources, AssetBundle and their requests (the engine
// can't be had here). The game's art and prefabs can't be had either: a path that holds nothing
// gives a blank placeholder of the asked type (see Placeholders), the same one each time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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
	/// A bundle holds none of the game's art here: its assets are blank placeholders by name.
	/// </summary>
	public class AssetBundle : Object
	{
		private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

		public AssetBundle()
		{
		}

		public static AssetBundle LoadFromFile(string path, uint crc = 0)
		{
			return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc = 0)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest(LoadFromFile(path, crc));
			request.Complete();
			return request;
		}

		public static AssetBundle LoadFromMemory(byte[] binary, uint crc = 0)
		{
			return new AssetBundle();
		}

		public Object LoadAsset(string name, Type type)
		{
			string key = type.FullName + ":" + name;
			Object asset;
			if (!m_assets.TryGetValue(key, out asset) || asset == null)
			{
				asset = Placeholders.Blank(type, Path.GetFileNameWithoutExtension(name));
				m_assets[key] = asset;
			}
			return asset;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
		{
			return new[] { LoadAsset<T>(name) };
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			AssetBundleRequest request = new AssetBundleRequest(LoadAsset<T>(name));
			request.Complete();
			return request;
		}

		public string[] GetAllAssetNames()
		{
			return new string[0];
		}

		public bool Contains(string name)
		{
			return false;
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
