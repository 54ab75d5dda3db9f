/*
 * Base MonoBehaviour for the game's scenes. On Awake it keeps the screen on, sets the drag
 * threshold from screen DPI and caps play at 30 frames without VSync. On first run it stores a
 * language code in device prefs. In play mode it then creates the manager and controller
 * singletons in a fixed order before calling the subclass hook OnAwake. While enabled it is
 * registered with WebManager, so subclasses override OnWebResponse to get API results. On quit it
 * calls OnDestroyObject on each singleton; the private GUI helpers draw debug buttons and a
 * frame-time label.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Profiling;

public class BaseScene : MonoBehaviour, IWebResponseHandler
{
    [Header("Scene Name")]
    [SerializeField]
    private ESceneName eSceneName;





    #region Sleep/FrameCheck
    /// <summary>
    /// Smoothed frame time in seconds, updated only by FrameGUI.
    /// </summary>
    private float deltaTime = 0.0f;
    void Awake()
    {
        // 화면 꺼짐 방지
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //좀 더 현실적인 드래그 거리로 변경
        EventSystem.current.pixelDragThreshold = (int)(0.5f*Screen.dpi / 2.54f);

        QualitySettings.vSyncCount = 0;  // VSync를 끈다.
        Application.targetFrameRate = 30; // 30프레임으로 유지한다.

        // The default true makes this block run when the key has never been stored, and it is set
        // to false below so it runs once per device.
        if (DevicePrefs.GetBool(EDevicePrefs.APP_FIRST_RUN, true))
        {
            int DeviceLan = (int)Application.systemLanguage;

            // The Unity system language number is cast straight to ELanguageCode, and every result
            // other than KO is replaced by EN, so only two codes are ever stored.
            ELanguageCode eLan = (ELanguageCode) DeviceLan;
            if(eLan != ELanguageCode.KO)
                eLan = ELanguageCode.EN;

            DevicePrefs.SetString(EDevicePrefs.LANGUAGE_CODE, eLan.ToString());
            DevicePrefs.SetBool(EDevicePrefs.APP_FIRST_RUN, false);
        }

        // 사운드는 TouchManager와 연결되어 있기 때문에 TouchManager 보다 먼저 있어야 한다.
        if (Application.isPlaying == true)
        {
            // Order matters: SoundManager must exist before TouchManager (see the note above).
            // UserManager and MapManager are the only ones created with a path argument.
            SingletoneObject<WebManager>.CreateInstance();
            SingletoneObject<DataManager>.CreateInstance();
            SingletoneObject<HSceneManager>.CreateInstance();
            SingletoneObject<ADMobManager>.CreateInstance();
            SingletoneObject<ResourceManager>.CreateInstance();
            SingletoneObject<EffectManager>.CreateInstance();
            SingletoneObject<SoundManager>.CreateInstance();
            SingletoneObject<UIManager>.CreateInstance();

            SingletoneObject<TouchManager>.CreateInstance();
            SingletoneObject<UserManager>.CreateInstance("Base/Manager/UserManager");
            SingletoneObject<MapManager>.CreateInstance("Base/Manager/MapManager");
            SingletoneObject<GameManager>.CreateInstance();

            SingletoneObject<AnimalController>.CreateInstance();
            SingletoneObject<BuildingController>.CreateInstance();
            SingletoneObject<DragonController>.CreateInstance();
            SingletoneObject<NpcController>.CreateInstance();
            SingletoneObject<MonsterController>.CreateInstance();

            SingletoneObject<SpeechBubbleManager>.CreateInstance();            
            SingletoneObject<TutorialManager>.CreateInstance();
            SingletoneObject<LocalNotificationManager>.CreateInstance();
        }

        // OnAwake runs after the singletons exist, so overrides can use them. It also runs when
        // not playing, when none were created here.
        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnEnable()
    {
        // Subclasses that override OnEnable or OnDisable must call the base, or the scene is never
        // registered or never removed as a listener.
        WebManager.AddListenerWebResponse(this);
    }

    protected virtual void OnDisable()
    {
        WebManager.RemoveListenerWebResponse(this);
    }

    public virtual void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
    }

    public virtual void LoadLevel(ESceneName eSceneName, ProgressDelegate progressDelegate = null)
    {
        // Delegates to HSceneManager; the parameter hides the serialized field of the same name.
        SingletoneObject<HSceneManager>.Instance.LoadLevel(eSceneName, progressDelegate);
    }

    public virtual void LoadPrevLevel()
    {
    }

    public virtual void LoadNextLevel()
    {
    }

    #region OnGUI
    public virtual void OnGUI()
    {
    }

    private void CheckMemory() {
        if (GUI.Button(new Rect(0 * Screen.width, Screen.height * 0.3f, Screen.width * 0.06f, Screen.height * 0.08f), "메모리체크")) {
            // Textures are sorted by runtime memory ascending and the loop walks from the end, so
            // the largest is listed first with rank objs.Count - i = 1. Names starting with "d_"
            // are skipped, and the running byte total is shown in KB by integer division.
            List<Object> objs = Resources.FindObjectsOfTypeAll(typeof(Texture2D)).OrderBy(Profiler.GetRuntimeMemorySizeLong).ToList();
            System.Text.StringBuilder txt = new System.Text.StringBuilder(string.Empty);
            int total = 0;
            for (int i = objs.Count - 1; i >= 0; i--) {
                if (!objs[i].name.StartsWith("d_")) {
                    total += (int) Profiler.GetRuntimeMemorySizeLong(objs[i]);
                    txt.Append(typeof(Texture2D).ToString());
                    txt.Append("Size#");
                    txt.Append(objs.Count - i);
                    txt.Append(":");
                    txt.Append(objs[i].name);
                    txt.Append("/InstanceID:");
                    txt.Append(objs[i].GetInstanceID());
                    txt.Append("/Mem:");
                    txt.Append(Profiler.GetRuntimeMemorySizeLong(objs[i]).ToString());
                    txt.Append("B/Total:");
                    txt.Append(total / 1024);
                    txt.Append("KB");
                    txt.Append("\n");
                }
            }
        }
    }

    private void ClearButtonGUI() {
        // Debug reset: reinitializes UserManager and MapManager, then loads the splash scene.
        if (GUI.Button(new Rect(0 * Screen.width, Screen.height * 0.4f, Screen.width * 0.04f, Screen.height * 0.08f), "초기화")) {

            // 디버깅 용도
            SingletoneObject<UserManager>.Instance.Init();
            SingletoneObject<MapManager>.Instance.Init();

            LoadLevel(ESceneName.SPLASH);
        }
    }

    private void TutorialButtonGUI() {
        if (GUI.Button(new Rect(0 * Screen.width, Screen.height * 0.5f, Screen.width * 0.08f, Screen.height * 0.08f), "튜토스킵")) {
        }
    }

    GUIStyle styleFrameGUI;

    System.Text.StringBuilder builder = new System.Text.StringBuilder();
    void FrameGUI() {
        // Exponential moving average that moves 10% toward each new frame time: an average of
        // 0.033 s and a 0.043 s frame give 0.034 s.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        int w = Screen.width, h = Screen.height;
        // Integer math on screen height: at 1920 px the label is 38 px tall and, below, the font
        // is 1920 * 2 / 60 = 64.
        Rect rectFrameGUI = new Rect(0, 0, w * 0.6f, (h * 2 / 100));
        if (styleFrameGUI == null) {
            styleFrameGUI = new GUIStyle();
            styleFrameGUI.alignment = TextAnchor.UpperRight;
            styleFrameGUI.fontSize = h * 2 / 60;
            styleFrameGUI.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        }
        
        // Rounds milliseconds to two decimals: 0.033357 s gives 3335.7, rounded to 3336, times
        // 0.01 is 33.36 ms, and 1 / 0.033357 rounds to 30 fps.
        float ms = Mathf.Round(deltaTime * 1000.0f * 100) * 0.01f;
        float fps = Mathf.Round(1.0f / deltaTime);
        builder.Append(ms);
        builder.Append(" ms (");
        builder.Append(fps);
        builder.Append(" fps)");
        GUI.Label(rectFrameGUI, builder.ToString(), styleFrameGUI);
        // Clears the shared builder so the next frame starts from an empty string.
        builder.Remove(0, builder.Length);
    }

    public Queue<string> ltLogInfo = new Queue<string>();
    #endregion

    /// <summary>
    /// Shuts the singletons down in this order, LocalNotificationManager first and WebManager last,
    /// which is not the reverse of the creation order in Awake.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        SingletoneObject<LocalNotificationManager>.Instance.OnDestroyObject();
        SingletoneObject<DataManager>.Instance.OnDestroyObject();
        SingletoneObject<HSceneManager>.Instance.OnDestroyObject();
        SingletoneObject<ADMobManager>.Instance.OnDestroyObject();
        SingletoneObject<ResourceManager>.Instance.OnDestroyObject();
        SingletoneObject<EffectManager>.Instance.OnDestroyObject();
        SingletoneObject<SoundManager>.Instance.OnDestroyObject();
        SingletoneObject<UIManager>.Instance.OnDestroyObject();
        SingletoneObject<UserManager>.Instance.OnDestroyObject();


        SingletoneObject<MapManager>.Instance.OnDestroyObject();
        SingletoneObject<GameManager>.Instance.OnDestroyObject();
        SingletoneObject<DragonController>.Instance.OnDestroyObject();
        SingletoneObject<BuildingController>.Instance.OnDestroyObject();
        SingletoneObject<AnimalController>.Instance.OnDestroyObject();
        SingletoneObject<NpcController>.Instance.OnDestroyObject();
        SingletoneObject<MonsterController>.Instance.OnDestroyObject();
        SingletoneObject<SpeechBubbleManager>.Instance.OnDestroyObject();
        SingletoneObject<TutorialManager>.Instance.OnDestroyObject();
        SingletoneObject<TouchManager>.Instance.OnDestroyObject();
        SingletoneObject<WebManager>.Instance.OnDestroyObject();
    }
    #endregion
}
