/*
 * Loads Unity assets from asset bundles, falls back to Resources, and caches them. It also drives
 * the startup sequence that downloads and opens bundles. LoadBundleList asks the server for the
 * bundle list. OnWebResponse stores the reply, and CheckDownloadBundle splits it into bundles to
 * download and bundles ready to open, announcing the result through MessageManager.
 * DownloadAllBundle and LoadAllBundle then run coroutines that fetch each bundle in order into the
 * static m_LoadedBundles table, pausing after a failure until RetryLoadBundle is called. Load,
 * LoadASync, LoadAtlas and LoadSpriteInAtlas find bundles in that table by a key built from the
 * asset path.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityCustomDebug;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// nMaxCount is the number of items, nLoadIndex how many have finished, fLoadProgress the current
/// item's progress from 0 to 1. Single asset loads and scene loads (HSceneManager) report (1, 0, p).
/// </summary>
public delegate void ProgressDelegate(int nMaxCount,int nLoadIndex,float fLoadProgress);
public class ResourceManager : SingletoneObject<ResourceManager>, IWebResponseHandler
{
	/// <summary>
	/// Opened bundles keyed by directory plus file name without .unity3d, such as "base/atlas";
	/// this is the same key Load derives from the first two segments of an asset path.
	/// </summary>
	private static Dictionary<string, AssetBundle>						m_LoadedBundles = new Dictionary<string, AssetBundle>(0);
	/// <summary>
	/// Objects cached by the asset path exactly as given; Load and _LoadASync return an entry from
	/// here before touching any bundle.
	/// </summary>
	private static Dictionary<string, UnityEngine.Object>				m_LoadedObjects = new Dictionary<string, UnityEngine.Object>(0);
	/// <summary>
	/// Atlas key (the full ATLAS_PATH string) to sprite name to sprite; filled by LoadAtlas and
	/// LoadSpriteInAtlas, and emptied by Clear only when unload is true.
	/// </summary>
	private static Dictionary<string, Dictionary<string, Sprite>>	m_LoadedAtlasSprite = new Dictionary<string, Dictionary<string, Sprite>>(0);
	/// <summary>
	/// Lines of AtlasList.txt from the atlas bundle, read on first need and not cleared by Clear.
	/// </summary>
	private static List<string>			m_AtlasList=new List<string>();
	
	/// <summary>
	/// Key of the bundle that holds the atlas sheets and AtlasList.txt.
	/// </summary>
	const string ATLAS_BUNLDE = "base/atlas";
	/// <summary>
	/// Asset path of one sheet: "Item" becomes "Assets/_bundle/Base/Atlas/Item.png".
	/// </summary>
	const string ATLAS_PATH = "Assets/_bundle/Base/Atlas/{0}.png";
	/// <summary>
	/// Separator whose last occurrence LoadSpriteInAtlas cuts from an atlas name when a search name
	/// is given.
	/// </summary>
	const string ATLAS_SERACH = "_";

#region asset bundle load information
	/// <summary>
	/// Bundles CheckDownloadBundle found neither local nor in Unity's cache at their listed
	/// version.
	/// </summary>
	private static List< AssetBundleInfo> m_ltDownloadAssetBundleInfo= new List<AssetBundleInfo>();
	/// <summary>
	/// Bundles that are local or already cached at their version; _LoadAllBundle opens these.
	/// </summary>
	private static List<AssetBundleInfo >m_ltLoadAssetBundleInfo =new List<AssetBundleInfo>();
	/// <summary>
	/// Server bundle list from the last BundleInfo reply; null until then, which makes
	/// CheckDownloadBundle return without doing anything.
	/// </summary>
	private static Dictionary<string, AssetBundleInfo> m_dtAllAssetBundleInfo;

	/// <summary>
	/// Bundle the download or load loop is working on, set before each step.
	/// </summary>
	public static  AssetBundleInfo AssetBundleInfo { get; private set; }

	/// <summary>
	/// Set by LoadCompleteAllAssetBundle; once true, both loops skip bundles whose key is already
	/// in m_LoadedBundles.
	/// </summary>
	public static bool IsLoadedBundle { get; private set; }
#endregion

#region about asset bundle
	/// <summary>
	/// Unloads bundles but keeps objects already taken from them, then drops both static tables.
	/// </summary>
	public override void OnDestroyObject()
	{
		Clear(false);
		m_LoadedBundles = null;
		m_LoadedObjects = null;
		
		base.OnDestroyObject();
	}
	/// <summary>
	/// Called at the end of _LoadAllBundle; the flag is set before the message, so observers
	/// already see IsLoadedBundle as true.
	/// </summary>
	public void LoadCompleteAllAssetBundle()
	{
		IsLoadedBundle = true;
		MessageManager.NotifyObservers("LOAD_COMPLETE_BUNDLE");
	}

	
	/// <summary>
	/// 캐싱되있는 데이터 및 번들을 언로드한다.
	/// </summary>
	public  void Clear(bool unload = false)
	{
		// With no bundle loaded nothing happens, so the object and sprite caches are kept in that
		// case too.
		if (null == m_LoadedBundles || m_LoadedBundles.Count <= 0)
		{
			return;
		}

		foreach (KeyValuePair<string, AssetBundle> item in m_LoadedBundles)
		{
			if (null != item.Value)
			{
				// Unload(false) frees only bundle data and leaves objects taken from it alive;
				// with false the cached sprites stay valid and m_LoadedAtlasSprite is kept.
				item.Value.Unload(unload);
			}
		}

		m_LoadedBundles.Clear();
		m_LoadedBundles = null;
		m_LoadedBundles = new Dictionary<string, AssetBundle>(0);
		
		// Cached objects are forgotten either way, so later Load calls fetch them again.
		m_LoadedObjects.Clear();
		if (unload)
		{
			m_LoadedAtlasSprite.Clear();
		}
		
	}
    /// <summary>
    /// Runs a full synchronous Load; true means a bundle or Resources produced an asset of type T.
    /// </summary>
    public bool FileExist<T>(string assetPath) where T : UnityEngine.Object
    {
        return null != this.Load<T>(assetPath);
    }

    /// <summary>
    /// Returns a cached object if there is one. Otherwise it tries the bundle named by the path's
    /// first two segments, then Resources. The callback runs only when an asset is found, and null
    /// is returned otherwise.
    /// </summary>
    public T Load<T>(string assetPath, Action<T> callback = null) where T : UnityEngine.Object
    {
        T asset = null;
        
        if (null == m_LoadedObjects)
        {
        	m_LoadedObjects = new Dictionary<string, UnityEngine.Object>();
        }
        // The cache is checked with the path as given, before it is lowercased below.
        if (m_LoadedObjects.ContainsKey(assetPath))
        {
        	asset = (T)m_LoadedObjects[assetPath];
        }
        else
        {
			bool bUseBundle = true;
			// Types not listed keep an empty extension, so their bundle path has to match the name
			// as given.
			string ext = string.Empty;
			// 해당 타입에 맞는 확장자로 경로를 변경
			if(typeof(T) == typeof(GameObject))
			{
				ext= ".prefab";
			}
			else if(typeof(T) == typeof(Font))
			{
				ext= ".otf";
			}
			else if(typeof(T) == typeof(Material))
			{
				ext= ".mat";
			}
			else if(typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Sprite) || typeof(T) == typeof(Sprite[]))
			{
				ext= ".png";
			}
			else if(typeof(T) == typeof(RuntimeAnimatorController))
			{
				ext= ".controller";
			}
			else if(typeof(T) == typeof(SkeletonDataAsset))
			{
				ext=".asset";
			}
			else if(typeof(T) == typeof(AudioClip))
			{
				ext=".ogg";
			}

			if (bUseBundle)
			{
				// Bundle keys and bundle asset paths are matched in lower case, and Resources.Load
				// also receives the lowered path.
				assetPath = assetPath.ToLower();
				// Finds the second slash. "Base/UI/Button" is lowered to "base/ui/button", which
				// gives bundle "base/ui" and, for a GameObject, asset
				// "Assets/_Bundle/base/ui/button.prefab". A path with fewer than two slashes gives
				// -1 and goes straight to Resources.
				int nIndex = assetPath.IndexOf('/', assetPath.IndexOf('/')+1);
				if (nIndex >= 0)
				{
					string bundleName = assetPath.Substring(0, nIndex);
					
					AssetBundle bundle = GetBundle(bundleName);
					if (null != bundle)
					{
						asset = bundle.LoadAsset<T>(string.Format("Assets/_Bundle/{0}{1}", assetPath, ext));
					}
				}
				
				if (null == asset)
				{
					// Also reached when the bundle is not loaded or does not contain the asset.
					asset = Resources.Load<T>(assetPath);
				}
			}
			else
			{
				if (null == asset)
				{
					asset = Resources.Load<T>(assetPath);
				}
				
				if (null != asset)
				{
					m_LoadedObjects.Add(assetPath, asset);
				}
			}
        }

        if (null != asset)
		{
        	if (null != callback)
			{
				callback(asset);
			}
		}
        
        return asset;
    }



	
	/// <summary>
	/// The coroutine runs on the singleton instance, and the asset reaches the caller only through
	/// callback.
	/// </summary>
	public void LoadASync<T>(string assetPath, ProgressDelegate progressDelegate, Action<T> callback = null) where T : UnityEngine.Object
	{
		ResourceManager.Instance.StartCoroutine(_LoadASync<T>(assetPath, progressDelegate, callback));
	}

	/// <summary>
	/// Same lookup as Load, but with async requests. It yields one frame per poll and reports
	/// progress on each poll. It invokes callback only when an asset was found.
	/// </summary>
	public IEnumerator _LoadASync<T>(string assetPath, ProgressDelegate progressDelegate, Action<T> callback = null) where T : UnityEngine.Object
	{
		T asset = null;
        
        if (m_LoadedObjects.ContainsKey(assetPath))
        {
        	asset = (T)m_LoadedObjects[assetPath];
        }
        else
        {
			bool bUseBundle = true;
			string ext = string.Empty;
			// 해당 타입에 맞는 확장자로 경로를 변경
			if(typeof(T) == typeof(GameObject))
			{
				ext= ".prefab";
			}
			else if(typeof(T) == typeof(Font))
			{
				ext= ".otf";
			}
			else if(typeof(T) == typeof(Material))
			{
				ext= ".mat";
			}
			else if(typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Sprite) || typeof(T) == typeof(Sprite[]))
			{
				ext= ".png";
			}
			else if(typeof(T) == typeof(RuntimeAnimatorController))
			{
				ext= ".controller";
			}
			else if(typeof(T) == typeof(SkeletonDataAsset))
			{
				ext=".asset";
			}
			else if(typeof(T) == typeof(AudioClip))
			{
				ext=".ogg";
			}

			if (bUseBundle)
			{
				assetPath = assetPath.ToLower();
				int nIndex = assetPath.IndexOf('/', assetPath.IndexOf('/')+1);
				if (nIndex >= 0)
				{
					string bundleName = assetPath.Substring(0, nIndex);
					
					AssetBundle bundle = GetBundle(bundleName);
					if (null != bundle)
					{
						// Path is built as in Load; the request is polled once per frame until it
						// is done.
						AssetBundleRequest request = bundle.LoadAssetAsync<T>(string.Format("Assets/_Bundle/{0}", assetPath + ext));
						while (!request.isDone)
						{
							if (progressDelegate != null)
							{
								progressDelegate(1, 0, request.progress);
							}
							yield return null;
						}
						
						asset = request.asset as T;
					}
				}
				
				// Resources fallback for a missing bundle, a path without a second slash, or an
				// asset the bundle lacks.
				if (null == asset)
				{
					ResourceRequest request = Resources.LoadAsync<T>(assetPath);
					while (!request.isDone)
					{
						if (progressDelegate != null)
						{
							progressDelegate(1, 0, request.progress);
						}
						yield return null;
					}
					
					asset = request.asset as T;
				}
			}
			else
			{
				if (null == asset)
				{
					ResourceRequest request = Resources.LoadAsync<T>(assetPath);
					while (!request.isDone)
					{
						if (progressDelegate != null)
						{
							progressDelegate(1, 0, request.progress);
						}
						yield return null;
					}
					
					asset = request.asset as T;
				}
			}
        }

        if (null != asset)
		{
        	if (null != callback)
			{
				callback(asset);
			}
		}
	}
	
	/// <summary>
	/// Returns the AtlasList.txt entries that contain atlasName as a case-sensitive substring, so
	/// "Icon" matches both "Icon_1" and "SkillIcon". Returns null while the list is empty and the
	/// atlas bundle is not loaded.
	/// </summary>
	public List<string> GetSimilarityAltasPath (string atlasName)
	{
		if (m_AtlasList.Count == 0)
		{
			bool bUseBundle = true;
			
			if (bUseBundle)
			{
				AssetBundle bundle = GetBundle(ATLAS_BUNLDE);
				if (null == bundle)
					return null;
				
				TextAsset atlasList = bundle.LoadAsset<TextAsset>( "Assets/_bundle/base/Atlas/AtlasList.txt");
				
				// Splits on '\n' and strips '\r', so files with either line ending give the same
				// names.
				string[] atlas = atlasList.text.Split('\n');
				for (int i = 0; i < atlas.Length; ++i)
				{
					m_AtlasList.Add(atlas[i].Replace("\r", string.Empty));
				}
			}
			else
			{
				using (StreamReader sr = new StreamReader(Define.PATH.BASE_BUNDLE + "/Atlas/AtlasList.txt"))
		        {
		            while (!sr.EndOfStream)
		            {
						m_AtlasList.Add(sr.ReadLine());
		            }
		        }
			}
		}
		return m_AtlasList.FindAll(atlas => atlas.Contains(atlasName));
	}
	/// <summary>
	/// 지정된 경로의 atlas를 전체 sprite로 불러온다.
	/// 불러온 데이터는 캐싱되어 오브젝트 재생성 비용을 최소화 한다.
	/// </summary>
	/// <param name="caching">
	/// 아틀라스 스프라이트 캐싱 여부
	/// </param>
	public Dictionary<string,Sprite> LoadAtlas (string atlasPath, bool caching = true)
	{
		// Builds the cache key, which is also the asset path inside the atlas bundle:
		// "Building/Animation" becomes "Assets/_bundle/Base/Atlas/Building/Animation.png".
		atlasPath = string.Format(ATLAS_PATH, atlasPath);
		
		// An already cached atlas is returned even when caching is false.
		if (!m_LoadedAtlasSprite.ContainsKey (atlasPath)) {
			
			Sprite[] sprites = null;
			
			
			bool bUseBundle = true;
			
			if (bUseBundle)
			{
				AssetBundle bundle = GetBundle (ATLAS_BUNLDE);
				// A missing bundle returns null without logging; only a missing sheet is logged.
				if (null == bundle)
					return null;
				
				sprites = bundle.LoadAssetWithSubAssets<Sprite> (atlasPath);
			}
			
			if (null == sprites || sprites.Length == 0) {
				HDebug.LogError ("Atlas not found at path: {0}", atlasPath);
				return null;
			}

			Dictionary<string,Sprite> atlas = new Dictionary<string, Sprite> ();
			for (int i = 0; i < sprites.Length; ++i) {
				// Keys are sprite names, so two sprites with the same name in one sheet make Add
				// throw.
				atlas.Add (sprites [i].name, sprites [i]);
			}
			// With caching false the dictionary is returned without being stored, so each such
			// call builds a new one.
			if (caching) {
				m_LoadedAtlasSprite.Add (atlasPath, atlas);
			} else {
				return atlas;
			}
		}
		return m_LoadedAtlasSprite [atlasPath];
	}
	/// <summary>
	/// A building's sprite clip: the frames "{no_re}_{animationName}_0", "_1", ... of the building
	/// animation atlas, and the seconds one pass takes from the CfgBuildAnimation row of that no_re
	/// (anim_complete, anim_action or anim_idle, by the clip's name). Null when the atlas has no such
	/// frames, so the caller shows the static building sprite.
	/// </summary>
	public static BuildingSpriteAnimationInfo GetSpriteAnimationInfo(int no_re, string animationName)
	{
		// Shares LoadAtlas's cache, so the sheet comes from the bundle only on the first call.
		Dictionary<string, Sprite> atlas = Instance.LoadAtlas("Building/Animation");
		List<Sprite> sprites = new List<Sprite>();
		Sprite sprite;
		// Frames are read by consecutive index from 0, and the loop stops at the first missing
		// one. With 12_idle_0, 12_idle_1 and 12_idle_3 present, no_re 12 and "idle" give two
		// frames.
		while (atlas != null && atlas.TryGetValue(string.Format("{0}_{1}_{2}", no_re, animationName, sprites.Count), out sprite))
		{
			sprites.Add(sprite);
		}
		if (sprites.Count == 0)
		{
			return null;
		}

		List<CfgBuildAnimation> cfgList = DataManager.GetCfgList<CfgBuildAnimation>();
		// Takes the first row whose no_re matches; with no row, info.time keeps its default.
		CfgBuildAnimation cfg = (cfgList == null) ? null : cfgList.Find(item => item.no_re == no_re);
		BuildingSpriteAnimationInfo info = new BuildingSpriteAnimationInfo();
		info.sprites = sprites.ToArray();
		if (cfg != null)
		{
			// The checks run in this order, so a name containing both "complete" and "action"
			// takes anim_complete. Any other name takes anim_idle.
			info.time = animationName.Contains("complete") ? cfg.anim_complete : animationName.Contains("action") ? cfg.anim_action : cfg.anim_idle;
		}
		return info;
	}

	/// <summary>
	/// Atlas 내에 있는 스프라이트를 불러온다. 불러온 데이터는 캐싱되어 오브젝트 재생성 비용을 최소화 한다.
	/// </summary>
	public Sprite LoadSpriteInAtlas (string atlasPath, string spriteName, string serachName = null)
	{
		Sprite[] sprites = null;
		Sprite sprite = null;

		if(serachName != null)
		{
			// With a search name, the text after the last "_" is cut. "Item_2" and "Item_3" both
			// become "Item", so they share one cache key.
			int nIdx = atlasPath.LastIndexOf(ATLAS_SERACH);
			if(nIdx >= 0)
			{
				atlasPath = atlasPath.Remove(atlasPath.LastIndexOf(ATLAS_SERACH));
			}
		}

		atlasPath = string.Format(ATLAS_PATH, atlasPath);

		// Once an atlas is cached, a missing sprite returns null without reloading, unless
		// serachName is given.
		if (m_LoadedAtlasSprite.ContainsKey (atlasPath) && (null == serachName || m_LoadedAtlasSprite [atlasPath].ContainsKey (spriteName))) {
			if (m_LoadedAtlasSprite [atlasPath].ContainsKey (spriteName)) {
				sprite = m_LoadedAtlasSprite [atlasPath] [spriteName];
			}
		} else {
			bool bUseBundle = true;
			
			if (bUseBundle)
			{
				// If the atlas bundle is not loaded, nothing is cached and null is returned.
				AssetBundle bundle = GetBundle(ATLAS_BUNLDE);
				if (null != bundle)
				{
					if(serachName != null)
					{
						// Fills the same lazily read list as GetSimilarityAltasPath, from the same
						// file.
						if(m_AtlasList.Count == 0 )
						{
							TextAsset atlasList = bundle.LoadAsset<TextAsset>( "Assets/_bundle/base/Atlas/AtlasList.txt");

		
							string[] atlas = atlasList.text.Split('\n');
							for(int i = 0; i < atlas.Length; ++i)
							{
								m_AtlasList.Add( atlas[i].Replace("\r",string.Empty) );
							}
						}

						string strPath = null;
						// Each listed sheet whose name contains serachName is tried in list order
						// until one holds spriteName.
						List<string> names =  m_AtlasList.FindAll(atlas => atlas.Contains(serachName));
						for(int i = 0; i < names.Count; ++i)
						{
							// Keeps atlasPath up to its last '/'.
							// "Assets/_bundle/Base/Atlas/Item.png" gives
							// "Assets/_bundle/Base/Atlas/", and an entry "Item_2" then gives
							// "Assets/_bundle/Base/Atlas/Item_2.png".
							strPath = atlasPath.Remove(atlasPath.LastIndexOf("/")+1);
							strPath = string.Format("{0}{1}.png",strPath, names[i]);
							sprites = bundle.LoadAssetWithSubAssets<Sprite>(strPath);
							if ( sprites != null)
							{
								List<Sprite> spList = new List<Sprite>(sprites);
								sprite = spList.Find(s => {return s.name == spriteName;} );
								
								if(null != sprite)
									break;
							}
						}
					}
					else
					{
						// Without a search name, only the single sheet at atlasPath is loaded.
						sprites = bundle.LoadAssetWithSubAssets<Sprite>(atlasPath);
					}
				}
				
				// Reached with the sheet that matched or, when none matched, with the last sheet
				// tried; spriteName then resolves to null.
				if (null != sprites && sprites.Length > 0)
				{
					// The sheet loaded last replaces any sheet stored under the stripped key.
					m_LoadedAtlasSprite[atlasPath] = new Dictionary<string, Sprite>();
					for (int i = 0; i < sprites.Length; ++i)
					{
						m_LoadedAtlasSprite[atlasPath].Add(sprites[i].name, sprites[i]);
					}

					if (m_LoadedAtlasSprite[atlasPath].ContainsKey(spriteName))
					{
						sprite = m_LoadedAtlasSprite[atlasPath][spriteName];
					}
					else
					{
						sprite = null;
					}
				}
			}
			else
			{
				if (null != sprites && sprites.Length > 0)
				{
					m_LoadedAtlasSprite.Add (atlasPath, new Dictionary<string, Sprite>());
					for (int i = 0; i < sprites.Length; ++i) {
						m_LoadedAtlasSprite [atlasPath].Add (sprites [i].name, sprites [i]);
					}

					try
					{
						sprite = m_LoadedAtlasSprite [atlasPath] [spriteName];
					}
					catch
					{
						HDebug.SLog(spriteName);
					}
				}
			}
		}

		return sprite;
	}
	
	
	/// <summary>
	/// Returns null for a key that is not loaded; Load then falls back to Resources, and the atlas
	/// methods return null.
	/// </summary>
	public AssetBundle GetBundle( string name)
	{
		if (m_LoadedBundles.ContainsKey(name))
		{
			return m_LoadedBundles[name];
		}

		return null;
	}
#endregion


#region asset bundle load or download
	/// <summary>
	/// Total and finished bundle counts of the running loop; the per-bundle coroutines pass them as
	/// the first two ProgressDelegate arguments.
	/// </summary>
	private int nMaxBundleCount;
	private int nBundleLoadIndex;
	/// <summary>
	/// Shared retry signal. The loops clear it and wait until RetryLoadBundle sets it. The
	/// per-bundle coroutines set it on failure and clear it on success.
	/// </summary>
	private bool bRetryLoadBundle=false;

	public void RetryLoadBundle() 
	{
		bRetryLoadBundle = true;
	}

	/// <summary>
	/// The listener is added before the request goes out, so the BundleInfo reply reaches
	/// OnWebResponse, which then removes it.
	/// </summary>
	public  void LoadBundleList()
	{
		WebManager.AddListenerWebResponse (this);
		Operation.BundleList();
	}
	/// <summary>
	/// Sorts every listed bundle. Local bundles, and remote ones whose version is in Unity's cache,
	/// go to the load list. The rest go to the download list, with their sizes summed.
	/// </summary>
	public void CheckDownloadBundle()
	{
		if (null == m_dtAllAssetBundleInfo)
			return;

		m_ltDownloadAssetBundleInfo.Clear();
		m_ltLoadAssetBundleInfo.Clear();

		double dbSize=0;
		foreach (AssetBundleInfo info in m_dtAllAssetBundleInfo.Values)
		{
			if (info.IsLocalBundle)
			{
				if (m_ltDownloadAssetBundleInfo.Contains(info))
				{
					m_ltDownloadAssetBundleInfo.Remove(info);
				}
				if(!m_ltLoadAssetBundleInfo.Contains(info))
				{
					m_ltLoadAssetBundleInfo.Add(info);
				}
			}
			else
			{
				// Unity's cache is keyed by URL and version, so this URL must be formatted exactly
				// as in _DownloadAllBundle and _LoadAllBundle. Any difference makes a cached
				// bundle look missing.
				string url = string.Format((string)Define.SERVER.BUNDLE_BASE_URL,Define.DEVICE.TARGET_BUILD_PLATFORM_TOSTRING, Application.version, info.name);

				if (Caching.IsVersionCached(url, info.version))
				{
					if (m_ltDownloadAssetBundleInfo.Contains(info))
					{
						m_ltDownloadAssetBundleInfo.Remove(info);
					}
					if(!m_ltLoadAssetBundleInfo.Contains(info))
					{
						m_ltLoadAssetBundleInfo.Add(info);
					}
				}
				else
				{
					dbSize+= info.size;

					if (m_ltLoadAssetBundleInfo.Contains(info))
					{
						m_ltLoadAssetBundleInfo.Remove(info);
					}
					if(!m_ltDownloadAssetBundleInfo.Contains(info))
					{
						m_ltDownloadAssetBundleInfo.Add(info);
					}
				}
			}
		}
		// DOWNLOAD_CONFIRM_BUNDLE carries the total size to fetch; with nothing to fetch,
		// LOAD_BUNDLE is sent straight away.
		if(m_ltDownloadAssetBundleInfo.Count > 0)
		{
			MessageManager.NotifyObservers ("DOWNLOAD_CONFIRM_BUNDLE",dbSize);
		}
		else
		{
			MessageManager.NotifyObservers ("LOAD_BUNDLE");
		}
	}

	public void DownloadAllBundle(Action callback = null, ProgressDelegate progressDelegate = null)
	{
        if (null == m_ltDownloadAssetBundleInfo)
            return;

		StartCoroutine(_DownloadAllBundle(callback,progressDelegate));
	}

	IEnumerator _DownloadAllBundle(Action callback = null, ProgressDelegate progressDelegate = null)
	{
		nBundleLoadIndex = 0;
		// The count is read once, so the list must not change while the loop runs.
		nMaxBundleCount = m_ltDownloadAssetBundleInfo.Count;
		for (int i = 0; i < nMaxBundleCount; i++)
		{
			AssetBundleInfo = m_ltDownloadAssetBundleInfo[i];

			string url = string.Format((string)Define.SERVER.BUNDLE_BASE_URL, Define.DEVICE.TARGET_BUILD_PLATFORM_TOSTRING, Application.version, AssetBundleInfo.name);
			// Builds the key: directory "base" and name "atlas.unity3d" give "base/atlas", the key
			// that ATLAS_BUNLDE and Load's path prefix use.
			string bundleName = AssetBundleInfo.name.Replace(".unity3d",string.Empty);

			bundleName =  string.Format("{0}/{1}", AssetBundleInfo.directory, bundleName);
			
			// 이미 로딩 되었다면 스킵
			if (IsLoadedBundle && m_LoadedBundles.ContainsKey(bundleName))
				continue;
			
			// Runs the bundle coroutine to its end before the result is checked.
			yield return ResourceManager.Instance.StartCoroutine(_DownloadBundle(bundleName, url, AssetBundleInfo.version, AssetBundleInfo.IsLocalBundle, progressDelegate ));
			// A missing key counts as a failure. The popup is shown and the loop waits for
			// RetryLoadBundle, then i-- repeats the same bundle. The loop therefore ends only
			// after every bundle has loaded.
			if (!m_LoadedBundles.ContainsKey(bundleName))
			{
				bRetryLoadBundle = false;
				UIServerPopup.Show((int)ERROR_CODE.NETWORK_FAILED);
				
				yield return new WaitUntil(()=> bRetryLoadBundle);
				bRetryLoadBundle = false;
				i--;
			}
			else
			{
				// Counts only successful bundles, so progress stays on a bundle that is being
				// retried.
				nBundleLoadIndex++;
			}
		}

		// Sends LOAD_BUNDLE, the same message CheckDownloadBundle sends when nothing needs
		// downloading; IsLoadedBundle is not set here.
		MessageManager.NotifyObservers("LOAD_BUNDLE");

		if (null != callback)
		{
			callback.Invoke();
		}
	}
	
	/// <summary>
	/// Fetches one bundle through Unity's cache and stores it under bundleKey. On error it stores
	/// nothing and sets bRetryLoadBundle, leaving the caller to notice the missing key.
	/// </summary>
	IEnumerator _DownloadBundle(string bundleKey, string bundleURL, int version, bool localBundle, ProgressDelegate progressDelegate = null)
	{
		// Unity's Caching calls are valid only once the cache reports ready.
		while (!Caching.ready)
		{
			yield return null;
		}

		if (Caching.IsVersionCached(bundleURL, version))
		{	
			// Refreshes the cached version's last-used time, so cache cleanup keeps it.
			Caching.MarkAsUsed(bundleURL,version);
		}
		
		if (m_LoadedBundles.ContainsKey(bundleKey))
		{
			// Any bundle already open under the key is unloaded first, keeping its objects,
			// because Unity will not open the same bundle twice.
			m_LoadedBundles[bundleKey].Unload(false);
		}
		
		// Passing the version makes Unity serve a cached copy when present and cache a new
		// download; a CRC of 0 skips the CRC check.
		using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(bundleURL, (uint)version, 0))
		{
			request.Send();
			
			while (!request.isDone)
			{
				// Losing connection ends the coroutine at once, without storing a bundle.
				if (!WebManager.Instance.ConnectedInternet)
				{
					// 인터넷 연결 실패
					bRetryLoadBundle = true;
					yield break;
				}

				if(progressDelegate != null)
				{
					progressDelegate(nMaxBundleCount, nBundleLoadIndex,request.downloadProgress);
				}

				yield return null;
			}

			// One more report after completion, so observers see the final progress.
			if(progressDelegate != null)
			{
				progressDelegate(nMaxBundleCount, nBundleLoadIndex,request.downloadProgress);
			}

			if (bRetryLoadBundle || request.error != null)
			{
				bRetryLoadBundle = true;
			}
			else
			{
				bRetryLoadBundle = false;
				
				AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);

				if (m_LoadedBundles.ContainsKey(bundleKey))
				{
					m_LoadedBundles[bundleKey] = bundle;
				}
				else
				{
					m_LoadedBundles.Add(bundleKey, bundle);
				}
			}
		}
	}


	public  void LoadAllBundle(Action callback = null, ProgressDelegate progressDelegate = null)
	{
        if (null == m_ltLoadAssetBundleInfo)
            return;
        
		StartCoroutine(_LoadAllBundle(callback,progressDelegate));
	}
	
	IEnumerator _LoadAllBundle(Action callback = null, ProgressDelegate progressDelegate = null)
	{
		nBundleLoadIndex = 0;
		nMaxBundleCount = m_ltLoadAssetBundleInfo.Count;
		for (int i = 0; i < nMaxBundleCount; i++)
		{
			AssetBundleInfo = m_ltLoadAssetBundleInfo[i];

			string url = null;
			if( AssetBundleInfo.IsLocalBundle )
			{
				// Local bundles are read from StreamingAssets under AssetBundle, then platform,
				// directory and file name.
				url = string.Format("{0}/AssetBundle/{1}/{2}/{3}",Application.streamingAssetsPath, Define.DEVICE.TARGET_BUILD_PLATFORM_TOSTRING, AssetBundleInfo.directory, AssetBundleInfo.name);
			}
			else
			{
				url = string.Format((string)Define.SERVER.BUNDLE_BASE_URL, Define.DEVICE.TARGET_BUILD_PLATFORM_TOSTRING, Application.version, AssetBundleInfo.name);
			}
			string bundleName = AssetBundleInfo.name.Replace(".unity3d",string.Empty);

			bundleName =  string.Format("{0}/{1}", AssetBundleInfo.directory, bundleName);
			
			// 이미 로딩 되었다면 스킵
			if (IsLoadedBundle && m_LoadedBundles.ContainsKey(bundleName))
				continue;
			
			yield return ResourceManager.Instance.StartCoroutine(_LoadBundle(bundleName, url, AssetBundleInfo.version, AssetBundleInfo.IsLocalBundle, progressDelegate ));
			if (!m_LoadedBundles.ContainsKey(bundleName))
			{
				bRetryLoadBundle = false;
				UIServerPopup.Show((int)ERROR_CODE.NETWORK_FAILED);
				
				yield return new WaitUntil(()=> bRetryLoadBundle);
				bRetryLoadBundle = false;
				i--;

			}
			else
			{
				nBundleLoadIndex++;
			}
		}
		// Sets IsLoadedBundle and sends LOAD_COMPLETE_BUNDLE before the callback runs.
		LoadCompleteAllAssetBundle();

		if (null != callback)
		{
			callback();
		}
	}
	
	/// <summary>
	/// Like _DownloadBundle, but a local bundle is opened straight from the file at bundleURL,
	/// without network or cache.
	/// </summary>
	IEnumerator _LoadBundle(string bundleKey, string bundleURL, int version, bool localBundle, ProgressDelegate progressDelegate = null)
	{
		while (!Caching.ready)
		{
			yield return null;
		}

		if (Caching.IsVersionCached(bundleURL, version))
		{	
			Caching.MarkAsUsed(bundleURL,version);
		}
		
		if (m_LoadedBundles.ContainsKey(bundleKey))
		{
			m_LoadedBundles[bundleKey].Unload(false);
		}

		if (localBundle)
		{
			bRetryLoadBundle = false;
			// A CRC of 0 skips the CRC check.
			AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(bundleURL, 0);
			
			while (!request.isDone)
			{
				if(progressDelegate != null)
				{
					progressDelegate(nMaxBundleCount, nBundleLoadIndex,request.progress);
				}
				yield return null;
			}
			if(progressDelegate != null)
			{
				progressDelegate(nMaxBundleCount, nBundleLoadIndex,request.progress);
			}

			AssetBundle bundle = request.assetBundle;
			if (m_LoadedBundles.ContainsKey(bundleKey))
			{
				m_LoadedBundles[bundleKey] = bundle;
			}
			else
			{
				m_LoadedBundles.Add(bundleKey, bundle);
			}
		}
		else
		{
			using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(bundleURL, (uint)version, 0))
			{
				request.Send();
				while (!request.isDone)
				{
					if (!WebManager.Instance.ConnectedInternet)
					{
						// 인터넷 연결 실패
						bRetryLoadBundle = true;
						yield break;
					}
					
					if(progressDelegate != null)
					{
						progressDelegate(nMaxBundleCount, nBundleLoadIndex,request.downloadProgress);
					}

					yield return null;
				}
				if(progressDelegate != null)
				{
					progressDelegate(nMaxBundleCount, nBundleLoadIndex,request.downloadProgress);
				}

				if (bRetryLoadBundle || request.error != null)
				{
					bRetryLoadBundle = true;
				}
				else
				{
					bRetryLoadBundle = false;

					AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);

					if (m_LoadedBundles.ContainsKey(bundleKey))
					{
						m_LoadedBundles[bundleKey] = bundle;
					}
					else
					{
						m_LoadedBundles.Add(bundleKey, bundle);
					}
				}
			}
		}
	}
	#endregion
#region 리스폰스 핸들러
	/// <summary>
	/// Handles only the Initialize BundleInfo reply. A null result becomes an empty list, which
	/// makes CheckDownloadBundle send LOAD_BUNDLE with nothing to load. The listener is then
	/// removed, so later replies are ignored.
	/// </summary>
	public void OnWebResponse(long requestKey, WebResponseAPI api)
	{
		if (api.OpCode != EOpCode.Initialize)
			return;
		
		int subKey = api.SubKey;
		switch (subKey)
		{
		case (int)InitApi.BundleInfo:
			{
				AssetBundlePackageInfo result = api.ToGeneric<AssetBundlePackageInfo> ();
				if (result == null)
					m_dtAllAssetBundleInfo = new Dictionary<string, AssetBundleInfo>();
				else
					m_dtAllAssetBundleInfo = result.bundleList;

				CheckDownloadBundle ();
				WebManager.RemoveListenerWebResponse (this);
			}
		break;
		}
	}
#endregion
}
