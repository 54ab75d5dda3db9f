/*
 * Wraps Unity's SceneManager and ties each ESceneName value to a scene through the
 * SceneNameAttribute on its enum field. Lookups read three dictionaries filled lazily by
 * reflection: a cache miss scans the enum, registers the match through UpdateSceneAttribute, and
 * serves later calls from the cache. LoadLevel starts a coroutine that resets managers and loads
 * asynchronously while reporting progress. Only when loading ends does it record the new and
 * previous scene, which IsCurrentScene and IsRefererScene read. Build indexes come only from
 * SetSceneIndex, and a separate queue holds a scene sequence.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine.SceneManagement;
using UnityCustomDebug;

public class HSceneManager : SingletoneObject<HSceneManager>
{
    /// <summary>
    /// Holds the history of the last LoadLevel that finished. One instance is reused, and its
    /// absence means no LoadLevel has finished yet.
    /// </summary>
    public class SceneHistoryItem
    {
        public DateTime dtLoaded;                 // 로드 시간
        public SceneNameAttribute sceneAttribute;   // 속성 정보
        public SceneNameAttribute refererSceneAttribute;    // 이전 씬 속성 정보
    }

    /// <summary>
    /// Null from LoadLevel until the coroutine starts the async load, so IsLoadingScene also
    /// reports loading during the 0.1 s wait.
    /// </summary>
    private AsyncOperation g_asyncLoadLevel = null;

    // 열거형 씬-표시이름(문자)
    private Dictionary<ESceneName, string> g_dtSceneNameEnumToString;
    // 표시이름(문자)-열거형 씬
	private Dictionary<string, ESceneName> g_dtSceneNameStringToEnum;
    // 씬 인덱스
    private Dictionary<string, int> g_dtSceneNameBuildIndex;
    // 씬-속성
    private Dictionary<string, SceneNameAttribute> g_dtSceneNameAttribute;

    private SceneHistoryItem g_sceneHistoryItem;     // Current & Previous 씬 정보

    private ListQueue<ESceneName> g_lqSceneSequence;        // 씬 시퀀스
    private string g_customResourceSubFolder;               // Resource 폴더경로 지정

    private Scene THIS_SCENE
    {
        get { return SceneManager.GetActiveScene(); }
    }

    public string THIS_SCENE_NAME
    {
        get { return THIS_SCENE.name; }
    }

    /// <summary>
    /// Reads the cache only and never scans, so it returns NONE until the active scene's name has
    /// been cached.
    /// </summary>
    public ESceneName THIS_SCENE_ENAME
    {
        get
        {
            if (null == g_dtSceneNameStringToEnum || false == g_dtSceneNameStringToEnum.ContainsKey(THIS_SCENE.name))
            {
                return ESceneName.NONE;
            }

            return g_dtSceneNameStringToEnum[THIS_SCENE.name];
        }
    }

    // 현재 씬에 대한 Enum,Attribute 정보
    public SceneNameAttribute THIS_SCENE_ATTR
    {
        get { return GetSceneAttribute(THIS_SCENE_NAME); }
    }

    // 현재 씬의 빌드 인덱스
    public int THIS_SCENE_INDEX
    {
        get { return THIS_SCENE.buildIndex; }
    }

    // 씬 로딩 완료 여부
    public bool IsLoadedScene
    {
        get { return THIS_SCENE.isLoaded; }
    }

    // 씬 이동/로딩 여부
    public bool IsLoadingScene
    {
        // Before the first LoadLevel finishes, only the active scene's isLoaded counts. After
        // that, a null operation also counts as loading.
        get
        {
            if (true == IsFirstLoadScene)
            {
                // 첫 seen 로드시
                return (false == IsLoadedScene);
            }

            if (null == g_asyncLoadLevel)
                return true;

            return (false == IsLoadedScene || false == g_asyncLoadLevel.isDone);
        }
    }

    // 첫 Load 씬인지?
    public bool IsFirstLoadScene
    {
        get { return null == g_sceneHistoryItem; }
    }

    public AsyncOperation LoadSceneAsync(string sceneName)
    {
        return SceneManager.LoadSceneAsync(sceneName);
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void LoadScene(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }

    // 현재 씬을 다시 로드.
    public void ReloadScene()
    {
        // Does nothing while the scene is still loading. It reloads by build index synchronously
        // and skips _LoadLevel, so no manager is reset and the scene history stays unchanged.
        if (false == IsLoadedScene)
        {
            return;
        }

        SoundManager.StopBGMSound();

        // 인덱스로 현재씬 강제 로드
        LoadScene(THIS_SCENE_INDEX);
    }

    // 씬 시퀀스
    public void PushSceneSequence(ESceneName eSceneName)
    {
        // The queue is created on the first push. Before that, PopSceneSequence returns NONE and
        // ClearSceneSequence does nothing.
        if (null == g_lqSceneSequence)
            g_lqSceneSequence = new ListQueue<ESceneName>();

        g_lqSceneSequence.Push(eSceneName);
    }

    // 씬 시퀀스
    public ESceneName PopSceneSequence()
    {
        if (null == g_lqSceneSequence)
            return ESceneName.NONE;

        return g_lqSceneSequence.Pop(0);
    }

    // 씬 시퀀스 정보 모두 제거
    public void ClearSceneSequence()
    {
        if (null == g_lqSceneSequence)
            return;

        g_lqSceneSequence.Clear();
    }

 
    // HSceneManager.g_asyncLoadLevel 사용시 SceneNameAttribute 정보를 저장한다
    private void UpdateSceneHistory(SceneNameAttribute currentScene, SceneNameAttribute newScene)
    {
        if (null == g_sceneHistoryItem)
        {
            g_sceneHistoryItem = new SceneHistoryItem();
        }

        g_sceneHistoryItem.sceneAttribute = newScene;

        // A null or ClearScene outgoing scene leaves the referer as it was, so passing through
        // ClearScene keeps the scene before it as the previous one: going from A to ClearScene to
        // B leaves A as B's referer.
        if (null != currentScene && 0 != currentScene.SceneName.CompareTo("ClearScene"))
        {
            g_sceneHistoryItem.refererSceneAttribute = currentScene;
        }
        g_sceneHistoryItem.dtLoaded = System.DateTime.Now;
    }

    // 씬 열거형 정보를 매칭 시킨다.
	private void UpdateSceneAttribute(FieldInfo fieldInfo, SceneNameAttribute attribute)
	{
		// Enum fields are static, so GetValue(null) yields the enum value. The attribute receives
		// that value through SetSceneName and is stored in all three maps. A later field with the
		// same scene name overwrites the earlier entries.
		if(null == fieldInfo || null == attribute)
			return;

		if(null == g_dtSceneNameEnumToString)
			g_dtSceneNameEnumToString = new Dictionary<ESceneName, string>();

		if(null == g_dtSceneNameStringToEnum)
			g_dtSceneNameStringToEnum = new Dictionary<string, ESceneName>();

		if(null == g_dtSceneNameAttribute)
			g_dtSceneNameAttribute = new Dictionary<string, SceneNameAttribute>();

		// 열거형 씬(FieldInfo를 형변환)
		ESceneName eScene = (ESceneName)fieldInfo.GetValue(null);
		// 실제 씬 명칭
		string sceneName = attribute.SceneName;
		// 씬 명칭으로 열거형 설정
		attribute.SetSceneName(eScene);

		// 열거형 씬-씬 표시이름으로 검색(설정)
		g_dtSceneNameEnumToString[eScene] = sceneName;
		// 씬 표시이름-실제 씬으로 검색(설정)
		g_dtSceneNameStringToEnum[sceneName] = eScene;
		// 씬 표시이름-속성으로 검색(설정)
		g_dtSceneNameAttribute[sceneName] = attribute;
	}

    // 씬 로딩(열거형)
    public bool LoadLevel(ESceneName eSceneName, ProgressDelegate progressDelegate = null)
    {
        // The enum overload refuses only while a finished load's scene is not loaded; before any
        // load has finished, it goes ahead.
        if (false == IsFirstLoadScene && false == IsLoadedScene)
        {
            HDebug.LogError("[ERROR]LoadLevel, [{0}] IsLoadedScene : {1}", eSceneName, IsLoadedScene);
            return false;
        }

        // 열거형으로 씬정보 검색
        SceneNameAttribute sceneNameAttr = GetSceneAttribute(eSceneName);

        return LoadLevel(sceneNameAttr, eSceneName, progressDelegate);
    }

    // 씬 로딩(문자)
    public bool LoadLevel(string sceneName, ProgressDelegate progressDelegate = null)
    {
        // Unlike the enum overload, this one checks only that the active scene is loaded, even
        // before the first LoadLevel.
        if (false == IsLoadedScene)
        {
            return false;
        }

        // 씬 표시이름
        SceneNameAttribute sceneNameAttr = GetSceneAttribute(sceneName);

        return LoadLevel(sceneNameAttr, sceneName, progressDelegate);
    }

    /// <summary>
    /// Returns true as soon as the coroutine starts, not when the scene has loaded. An unknown
    /// scene is logged and returns false.
    /// </summary>
    private bool LoadLevel(SceneNameAttribute sceneNameAttribute, object sceneName, ProgressDelegate progressDelegate)
    {
        // 씬 정보가 등록되지 않음?
        if (null == sceneNameAttribute)
        {
            HDebug.LogError("[ERROR][LoadLevel], {0}, is not match ESceneName", sceneName);
            return false;
        }

        g_asyncLoadLevel = null;

        // 씬 로딩
        SingletoneObject<HSceneManager>.Instance.StartCoroutine(_LoadLevel(sceneNameAttribute, progressDelegate));

        return true;
    }

    private IEnumerator _LoadLevel(SceneNameAttribute sceneNameAttribute, ProgressDelegate progressDelegate)
    {
        // Stops sound and resets touch input first. For any target other than GAME, GameManager,
        // UIManager and the controllers are re-initialised; for GAME only UIManager.Init(false)
        // runs.
        SoundManager.StopAllSound();

        // 음향 정지
        if (false == sceneNameAttribute.ContinueBGM)
        {
            SoundManager.StopBGMSound();
        }

        SingletoneObject<TouchManager>.Instance.Init();

        if (sceneNameAttribute.SceneNameEnum != ESceneName.GAME)
        {
            SingletoneObject<GameManager>.Instance.Init();
            SingletoneObject<UIManager>.Instance.Init(true);
            SingletoneObject<BuildingController>.Instance.Init();
            SingletoneObject<DragonController>.Instance.Init();
            SingletoneObject<MonsterController>.Instance.Init();
            SingletoneObject<NpcController>.Instance.Init();
            SingletoneObject<TutorialManager>.Instance.Init();
        }
        else
        {
            SingletoneObject<UIManager>.Instance.Init(false);
        }

        yield return new WaitForSeconds(0.1f);

        // 비동기 씬 로딩 준비
        g_asyncLoadLevel = LoadSceneAsync(sceneNameAttribute.SceneName);
        // 현재 씬 정보 기억(백업)
        SceneNameAttribute currentSceneAtrribute = THIS_SCENE_ATTR;

        // The attribute read just above is still the outgoing scene's, because the async load
        // activates the new scene only when it completes. The progress delegate receives Unity's
        // progress value each frame until isDone.
        while (false == g_asyncLoadLevel.isDone)
        {
            if (null != progressDelegate)
            {
                progressDelegate( 1, 0, g_asyncLoadLevel.progress);
            }

            yield return null;
        }

        // 기록 남김(씬 로딩 완료된 시점)
        UpdateSceneHistory(currentSceneAtrribute, sceneNameAttribute);
    }

    // 씬 빌드 인덱스
    public int GetSceneIndex(string sceneName)
    {
        // Only knows indexes stored by SetSceneIndex. An empty or unknown name gives -1.
        if (string.IsNullOrEmpty(sceneName))
        {
            return -1;
        }

        if (null == g_dtSceneNameBuildIndex)
            g_dtSceneNameBuildIndex = new Dictionary<string, int>();

        if (g_dtSceneNameBuildIndex.ContainsKey(sceneName))
        {
            return g_dtSceneNameBuildIndex[sceneName];
        }
        else
        {
            return -1;
        }
    }

    // 씬 빌드 인덱스
    public int GetSceneIndex(ESceneName eSceneName)
    {
        string sceneName = GetSceneName(eSceneName);
        return GetSceneIndex(sceneName);
    }

    // 씬(열거형)에 대한 문자
    public string GetSceneName(ESceneName eSceneName)
	{
        // A cache miss falls back to reflection, and an enum value without an attribute gives an
        // empty string.
        if (null == g_dtSceneNameEnumToString || false == g_dtSceneNameEnumToString.ContainsKey(eSceneName))
        {
            SceneNameAttribute sceneNameAttr = GetSceneAttribute(eSceneName);
            return (null != sceneNameAttr) ? sceneNameAttr.SceneName : string.Empty;
        }
        else
        {
            return g_dtSceneNameEnumToString[eSceneName];
        }
	}

    // 씬(문자)에 대한 열거형 정보
    public ESceneName GetSceneName(string sceneName)
    {
        // On a cache miss, GetSceneAttribute scans the enum and the enum comes from the attribute
        // it returns.
        if (null == g_dtSceneNameStringToEnum || false == g_dtSceneNameStringToEnum.ContainsKey(sceneName))
        {
            SceneNameAttribute sceneNameAttr = GetSceneAttribute(sceneName);
            if(null == sceneNameAttr)
                return ESceneName.NONE;
            return sceneNameAttr.SceneNameEnum;
        }

        return g_dtSceneNameStringToEnum[sceneName];
    }

    // 열거형 씬에 대한 속성을 반환
    public SceneNameAttribute GetSceneAttribute(ESceneName eSceneName)
	{
		// A cached enum resolves through its name to the string overload. Otherwise its own enum
		// field is reflected and the first SceneNameAttribute on it is registered. A value that is
		// not a named member has no field and gives null.
		if(null != g_dtSceneNameEnumToString && g_dtSceneNameEnumToString.ContainsKey(eSceneName))
		{
			return GetSceneAttribute(g_dtSceneNameEnumToString[eSceneName]);
		}
		
		FieldInfo fieldInfo = eSceneName.GetType().GetField(eSceneName.ToString());
		if(null == fieldInfo)
			return null;

        // 실제 씬 명칭 정보 획득
		SceneNameAttribute[] fieldValues = (SceneNameAttribute[])fieldInfo.GetCustomAttributes(typeof(SceneNameAttribute), false);
		if(null != fieldValues && 0 < fieldValues.Length)
		{
			UpdateSceneAttribute(fieldInfo, fieldValues[0]);
			return fieldValues[0];
		}

		return null;
	}

    // 씬(문자)에 대한 속성을 반환
    public SceneNameAttribute GetSceneAttribute(string sceneName)
	{
		if (string.IsNullOrEmpty(sceneName))
			return null;

		if(null != g_dtSceneNameAttribute && g_dtSceneNameAttribute.ContainsKey(sceneName))
		{
			return g_dtSceneNameAttribute[sceneName];
		}

		// 캐시 데이터에서 검색을 실패했기 때문에 전체 씬정보를 다시 검색한다.
		FieldInfo[] fieldInfos = typeof(ESceneName).GetFields();
		if(null == fieldInfos)
			return null;

		// Scans every public field of ESceneName and registers the first field whose attribute
		// name matches.
		foreach(FieldInfo field in fieldInfos)
		{
			SceneNameAttribute[] fieldValues = (SceneNameAttribute[])field.GetCustomAttributes(typeof(SceneNameAttribute), false);
			if(null!= fieldValues && 0 < fieldValues.Length)
			{
				if(fieldValues[0].CompareName(sceneName))
				{
					UpdateSceneAttribute(field, fieldValues[0]);
					return g_dtSceneNameAttribute[sceneName];
				}
			}
		}

        // The name check stops THIS_SCENE_ATTR, which calls back here with the active scene's
        // name, from reaching this fallback again. An unknown name is then cached against the
        // active scene's attribute, so later lookups of that name return the active scene's data.
        if (sceneName != THIS_SCENE_NAME && null != THIS_SCENE_ATTR) //!씬정보가 없으면 현재 씬 정보 세팅 시킨다
        {
            g_dtSceneNameAttribute[sceneName] = THIS_SCENE_ATTR;
            return g_dtSceneNameAttribute[sceneName];
        }

        return null;
	}

    // 씬 빌드 인덱스 설정
    public void SetSceneIndex(string sceneName, int index)
    {
        // Ignores empty names and negative indexes; a repeated name overwrites the stored index.
        if (string.IsNullOrEmpty(sceneName) || 0 > index)
            return;

        if (null == g_dtSceneNameBuildIndex)
            g_dtSceneNameBuildIndex = new Dictionary<string, int>();

        g_dtSceneNameBuildIndex[sceneName] = index;
    }

    // 현재 씬인지 검사
    public bool IsCurrentScene(ESceneName eSceneName)
    {
        // Answers from load history, not from Unity's active scene. It is false until a LoadLevel
        // has finished, and ReloadScene or direct LoadScene calls do not change it.
        if (null == g_sceneHistoryItem || null == g_sceneHistoryItem.sceneAttribute)
            return false;

        return g_sceneHistoryItem.sceneAttribute.CompareName(eSceneName);
    }

    // 입력된 정보에서 현재 씬이 있는지 검사
    public bool IsCurrentScenes(params ESceneName[] eSceneName)
    {
        if (null == eSceneName || null == g_sceneHistoryItem || null == g_sceneHistoryItem.sceneAttribute)
            return false;

        for (int i=0; i<eSceneName.Length; i++)
        {
            if (g_sceneHistoryItem.sceneAttribute.CompareName(eSceneName[i]))
                return true;
        }

        return false;
    }

    // 이전 씬
    public bool IsRefererScene(ESceneName eSceneName)
    {
        // Reads the previous scene kept by UpdateSceneHistory, which never records ClearScene as a
        // referer.
        if (null == g_sceneHistoryItem || null == g_sceneHistoryItem.refererSceneAttribute)
            return false;

        return g_sceneHistoryItem.refererSceneAttribute.CompareName(eSceneName);
    }

    // 이전 씬 검색
    public bool IsRefererScenes(params ESceneName[] eSceneName)
    {
        if (null == eSceneName || null == g_sceneHistoryItem || null == g_sceneHistoryItem.refererSceneAttribute)
            return false;

        for (int i=0; i<eSceneName.Length; i++)
        {
            if (g_sceneHistoryItem.refererSceneAttribute.CompareName(eSceneName[i]))
                return true;
        }

        return false;
    }
}	//endof class HSceneManager
