using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Opens, keeps and closes the popup screens (UIBehaviour) and the map UIs (MapUIBehaviour).
/// A screen is made from the prefab its UIAttribute names, on the canvas layer the attribute asks
/// for, and goes back to a pool when hidden so the next Show reuses it. It also owns the UI camera
/// and canvases, the dim behind screens, the touch block, the loading indicator, the toasts and the
/// fade.
/// </summary>
public class UIManager : SingletoneObject<UIManager>
{
	#region Const
	/// <summary>
	/// Screens' PrefabPath is relative to this, e.g. "Depth3/UIConfirm".
	/// </summary>
	private const string PATH_UI_PREFAB = "Base/UI/{0}";
	private const string PATH_MAP_UI_PREFAB = "Base/UI/MapUI/{0}";
	private const string PATH_TOAST_MESSAGE = "Base/UI/Toast/ToastUIMessage";
	private const string PATH_TOAST_TOP = "Base/UI/Toast/ToastUITop";
	private const string PATH_LOADING = "Base/UI/Common/UILoading";

	private static readonly Color DIM_COLOR = new Color(0f, 0f, 0f, 0.6f);
	#endregion

	#region Variable
	/// <summary>
	/// Set by whoever asks the server for a screen, so the answer knows it came from a tap.
	/// </summary>
	[HideInInspector]
	public bool isClickShowUI = false;

	/// <summary>
	/// Set when an open screen has to be refreshed instead of opened again.
	/// </summary>
	[HideInInspector]
	public bool isRefreshUI = false;

	private Camera m_UICamera = null;
	private readonly Dictionary<EUICanvasType, Canvas> m_dtCanvas = new Dictionary<EUICanvasType, Canvas>();
	private readonly Dictionary<EUICanvasType, GameObject> m_dtDim = new Dictionary<EUICanvasType, GameObject>();

	/// <summary>
	/// Open screens, the last one on top.
	/// </summary>
	private readonly List<UIBehaviour> m_ltOpenUI = new List<UIBehaviour>();

	/// <summary>
	/// A child screen to the screen it was opened over.
	/// </summary>
	private readonly Dictionary<UIBehaviour, UIBehaviour> m_dtParentUI = new Dictionary<UIBehaviour, UIBehaviour>();

	/// <summary>
	/// Hidden screens by type, waiting to be shown again.
	/// </summary>
	private readonly Dictionary<Type, List<UIBehaviour>> m_dtUIPool = new Dictionary<Type, List<UIBehaviour>>();

	private readonly Dictionary<Type, UIAttribute> m_dtDefaultAttribute = new Dictionary<Type, UIAttribute>();
	private readonly Dictionary<string, GameObject> m_dtPrefab = new Dictionary<string, GameObject>();

	/// <summary>
	/// Map UIs shown on map objects, and hidden ones by type.
	/// </summary>
	private readonly List<MapUIBehaviour> m_ltActiveMapUI = new List<MapUIBehaviour>();
	private readonly Dictionary<Type, List<MapUIBehaviour>> m_dtMapUIPool = new Dictionary<Type, List<MapUIBehaviour>>();
	private Transform m_trMapUIPool = null;

	/// <summary>
	/// The map UI the user opened (a managed one). Kept until the frame's end after it hides, so
	/// its own Hide can still tell it was the open one.
	/// </summary>
	private MapUIBehaviour m_OpenManagedMapUI = null;

	private bool m_bHideUIMain = false;

	private readonly List<ToastUIMessage> m_ltToastMessage = new List<ToastUIMessage>();
	private ToastUITop m_ToastUITop = null;

	private GameObject m_goLoading = null;
	private GameObject m_goBlock = null;
	private GameObject m_goFade = null;
	private CanvasGroup m_cgFade = null;
	private IEnumerator m_ieFade = null;
	#endregion

	#region Properties
	public Camera UICamera
	{
		get { return m_UICamera; }
	}

	/// <summary>
	/// The screen on top, or null.
	/// </summary>
	public UIBehaviour OpenCurrUI
	{
		get { return m_ltOpenUI.Count > 0 ? m_ltOpenUI[m_ltOpenUI.Count - 1] : null; }
	}

	/// <summary>
	/// The top-most open screen that is not a child of another, or null.
	/// </summary>
	public UIBehaviour OpenParentUI
	{
		get
		{
			for (int i = m_ltOpenUI.Count - 1; i >= 0; i--)
			{
				if (IsParent(m_ltOpenUI[i]))
				{
					return m_ltOpenUI[i];
				}
			}
			return null;
		}
	}

	public MapUIBehaviour OpenManagedMapUI
	{
		get { return m_OpenManagedMapUI; }
	}

	/// <summary>
	/// True while a screen or a map UI the user opened is showing.
	/// </summary>
	public bool IsOpeningUI
	{
		get { return m_ltOpenUI.Count > 0 || IsShowingManagedMapUI; }
	}

	public bool IsShowLoading
	{
		get { return null != m_goLoading && m_goLoading.activeSelf; }
	}

	public bool IsBlockEvent
	{
		get { return null != m_goBlock && m_goBlock.activeSelf; }
	}

	private bool IsShowingManagedMapUI
	{
		get { return null != m_OpenManagedMapUI && m_ltActiveMapUI.Contains(m_OpenManagedMapUI); }
	}
	#endregion

	#region MonoBehaviour
	public override void Awake()
	{
		base.Awake();
		CreateRoot();
	}

	private void Update()
	{
		// The device's back key closes the top screen (or the open map UI); with nothing open it
		// asks to quit. It waits while a fade runs, not while a finished fade stays black (the
		// scene change's, under which a new user's prologue plays).
		if (Input.GetKeyDown(KeyCode.Escape) && !IsBlockEvent && !IsShowLoading && null == m_ieFade)
		{
			if (null != OpenCurrUI)
			{
				OpenCurrUI.OnButtonEscape();
			}
			else if (IsShowingManagedMapUI)
			{
				m_OpenManagedMapUI.OnButtonEscape();
			}
			else
			{
				UIQuit.Show();
			}
		}
	}

	private void LateUpdate()
	{
		if (null != m_OpenManagedMapUI && !IsShowingManagedMapUI)
		{
			m_OpenManagedMapUI = null;
		}
	}

	public override void OnDestroyObject()
	{
		StopAllCoroutines();
		m_ltOpenUI.Clear();
		m_dtParentUI.Clear();
		m_dtUIPool.Clear();
		m_ltActiveMapUI.Clear();
		m_dtMapUIPool.Clear();
		m_OpenManagedMapUI = null;
		base.OnDestroyObject();
	}
	#endregion

	#region Init
	/// <summary>
	/// Called before every scene load. Open screens and map UIs are put away at once, without
	/// their hide animation. bClear (leaving the game) also destroys the pooled ones, so every
	/// screen is made anew.
	/// </summary>
	public void Init(bool bClear)
	{
		for (int i = m_ltOpenUI.Count - 1; i >= 0; i--)
		{
			UIBehaviour ui = m_ltOpenUI[i];
			if (null != ui)
			{
				ui.gameObject.SetActive(false);
				AddToPool(ui);
			}
		}
		m_ltOpenUI.Clear();
		m_dtParentUI.Clear();

		List<MapUIBehaviour> ltMapUI = new List<MapUIBehaviour>(m_ltActiveMapUI);
		for (int i = 0; i < ltMapUI.Count; i++)
		{
			HideMapUI(null != ltMapUI[i] ? ltMapUI[i].mapObject : null, ltMapUI[i]);
		}
		m_ltActiveMapUI.Clear();
		m_OpenManagedMapUI = null;

		if (bClear)
		{
			foreach (KeyValuePair<Type, List<UIBehaviour>> item in m_dtUIPool)
			{
				for (int i = 0; i < item.Value.Count; i++)
				{
					if (null != item.Value[i]) Destroy(item.Value[i].gameObject);
				}
			}
			m_dtUIPool.Clear();

			foreach (KeyValuePair<Type, List<MapUIBehaviour>> item in m_dtMapUIPool)
			{
				for (int i = 0; i < item.Value.Count; i++)
				{
					if (null != item.Value[i]) Destroy(item.Value[i].gameObject);
				}
			}
			m_dtMapUIPool.Clear();
		}

		isClickShowUI = false;
		isRefreshUI = false;
		// The next scene starts with its main UI as it sets it.
		m_bHideUIMain = false;
		RefreshDim();
	}

	/// <summary>
	/// Loads the prefab of every screen ahead, one a frame, reporting (count, loaded, ratio), and
	/// then sends "UI_PRELOAD_COMPLETE".
	/// </summary>
	public void PreloadUI(ProgressDelegate progressDelegate = null)
	{
		StartCoroutine(_PreloadUI(progressDelegate));
	}

	private IEnumerator _PreloadUI(ProgressDelegate progressDelegate)
	{
		List<UIAttribute> ltAttribute = new List<UIAttribute>();
		Type[] types = typeof(UIBehaviour).Assembly.GetTypes();
		for (int i = 0; i < types.Length; i++)
		{
			if (types[i].IsAbstract || !types[i].IsSubclassOf(typeof(UIBehaviour)))
			{
				continue;
			}
			UIAttribute attribute = GetUIDefaultAttribute(types[i]);
			if (null != attribute && !string.IsNullOrEmpty(attribute.PrefabPath))
			{
				ltAttribute.Add(attribute);
			}
		}

		for (int i = 0; i < ltAttribute.Count; i++)
		{
			string path = string.Format(PATH_UI_PREFAB, ltAttribute[i].PrefabPath);
			if (!m_dtPrefab.ContainsKey(path))
			{
				GameObject prefab = null;
				yield return StartCoroutine(SingletoneObject<ResourceManager>.Instance._LoadASync<GameObject>(path, null, (GameObject loaded) => { prefab = loaded; }));
				if (null != prefab)
				{
					m_dtPrefab[path] = prefab;
				}
			}
			else
			{
				yield return null;
			}

			if (null != progressDelegate)
			{
				progressDelegate(ltAttribute.Count, i + 1, (i + 1) / (float)ltAttribute.Count);
			}
		}

		MessageManager.NotifyObservers(Define.MESSAGE.UI_PRELOAD_COMPLETE);
	}
	#endregion

	#region Canvas
	public Canvas GetCanvas(EUICanvasType eCanvasType)
	{
		Canvas canvas;
		m_dtCanvas.TryGetValue(eCanvasType, out canvas);
		return canvas;
	}

	public GameObject GetCanvasObject(EUICanvasType eCanvasType)
	{
		Canvas canvas = GetCanvas(eCanvasType);
		return null == canvas ? null : canvas.gameObject;
	}

	/// <summary>
	/// The UI camera and one canvas a layer, bottom to top: UI, BACK, MIDDLE, FRONT, NONE. The top
	/// layer also holds the touch block and the fade, which are made here; the loading indicator
	/// and the toasts come from prefabs when first shown.
	/// </summary>
	private void CreateRoot()
	{
		GameObject goCamera = new GameObject("UICamera");
		goCamera.transform.SetParent(transform, false);
		m_UICamera = goCamera.AddComponent<Camera>();
		m_UICamera.orthographic = true;
		m_UICamera.clearFlags = CameraClearFlags.Depth;
		m_UICamera.depth = 10f;

		CreateCanvas(EUICanvasType.UI, 100, 500f);
		CreateCanvas(EUICanvasType.BACK, 200, 400f);
		CreateCanvas(EUICanvasType.MIDDLE, 300, 300f);
		CreateCanvas(EUICanvasType.FRONT, 400, 200f);
		CreateCanvas(EUICanvasType.NONE, 500, 100f);

		// Map UIs wait here, each inactive, between their map objects.
		GameObject goMapUIPool = new GameObject("MapUIPool");
		goMapUIPool.transform.SetParent(transform, false);
		m_trMapUIPool = goMapUIPool.transform;

		// An invisible sheet over everything that eats touches while blocked.
		m_goBlock = CreatePanel("BlockEvent", EUICanvasType.NONE, Color.clear);
		m_goBlock.SetActive(false);

		m_goFade = CreatePanel("Fade", EUICanvasType.NONE, Color.black);
		m_cgFade = m_goFade.AddComponent<CanvasGroup>();
		m_cgFade.alpha = 0f;
		m_goFade.SetActive(false);
	}

	private void CreateCanvas(EUICanvasType eCanvasType, int sortingOrder, float planeDistance)
	{
		GameObject goCanvas = new GameObject(string.Format("Canvas_{0}", eCanvasType));
		goCanvas.transform.SetParent(transform, false);

		Canvas canvas = goCanvas.AddComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = m_UICamera;
		canvas.planeDistance = planeDistance;
		canvas.sortingOrder = sortingOrder;
		goCanvas.AddComponent<GraphicRaycaster>();
		if (eCanvasType == EUICanvasType.BACK)
		{
			// Full-screen backgrounds (the login screen's) are kept over the whole canvas.
			goCanvas.AddComponent<SetCanvasBounds>();
		}
		m_dtCanvas[eCanvasType] = canvas;

		GameObject goDim = CreatePanel("Dim", eCanvasType, DIM_COLOR);
		goDim.SetActive(false);
		m_dtDim[eCanvasType] = goDim;
	}

	/// <summary>
	/// A full-screen image on the given layer that catches touches.
	/// </summary>
	private GameObject CreatePanel(string name, EUICanvasType eCanvasType, Color color)
	{
		GameObject goPanel = new GameObject(name);
		goPanel.transform.SetParent(GetCanvas(eCanvasType).transform, false);
		Stretch((RectTransform)goPanel.transform);

		Image image = goPanel.AddComponent<Image>();
		image.color = color;
		image.raycastTarget = true;
		return goPanel;
	}

	private static void Stretch(RectTransform rectTransform)
	{
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.anchoredPosition = Vector2.zero;
		rectTransform.sizeDelta = Vector2.zero;
	}

	private GameObject LoadPrefab(string path)
	{
		GameObject prefab;
		if (!m_dtPrefab.TryGetValue(path, out prefab) || null == prefab)
		{
			prefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(path);
			if (null != prefab)
			{
				m_dtPrefab[path] = prefab;
			}
		}
		return prefab;
	}

	/// <summary>
	/// An instance of the prefab on the parent, or null when the prefab can't be loaded.
	/// </summary>
	private GameObject InstantiatePrefab(string path, Transform parent)
	{
		GameObject prefab = LoadPrefab(path);
		if (null == prefab)
		{
			return null;
		}

		GameObject goInstance = Instantiate(prefab);
		goInstance.transform.SetParent(parent, false);
		return goInstance;
	}
	#endregion

	#region Show
	/// <summary>
	/// The UIAttribute declared on the screen type itself (one object a type), or null.
	/// </summary>
	public UIAttribute GetUIDefaultAttribute(Type uiType)
	{
		UIAttribute attribute;
		if (!m_dtDefaultAttribute.TryGetValue(uiType, out attribute))
		{
			UIAttribute[] attributes = (UIAttribute[])uiType.GetCustomAttributes(typeof(UIAttribute), false);
			attribute = (null == attributes || attributes.Length == 0) ? null : attributes[0];
			if (null != attribute && null == attribute.Type)
			{
				attribute.Type = uiType;
			}
			m_dtDefaultAttribute[uiType] = attribute;
		}
		return attribute;
	}

	/// <summary>
	/// Shows a screen of type T, as its own UIAttribute (or the given one) says. callback runs once
	/// the screen is shown. Null when the screen can't be made.
	/// </summary>
	public T Show<T>(UIAttribute attribute = null, UnityAction callback = null) where T : UIBehaviour
	{
		if (null == attribute)
		{
			attribute = GetUIDefaultAttribute(typeof(T));
		}
		if (null == attribute)
		{
			return null;
		}
		if (null == attribute.Type)
		{
			attribute.Type = typeof(T);
		}

		return Show(attribute, callback) as T;
	}

	/// <summary>
	/// Shows the screen attribute.Type on the attribute's canvas layer. With a screen of that type
	/// already open, the overlap type decides: UNIQUE_UPDATE knocks on it and shows it again without
	/// the opening animation, UNIQUE closes it and opens a fresh one, OVERLAP opens another.
	/// </summary>
	public UIBehaviour Show(UIAttribute attribute, UnityAction callback = null)
	{
		if (null == attribute || null == attribute.Type)
		{
			return null;
		}

		UIBehaviour ui = null;
		bool bUpdate = false;
		UIBehaviour opened = FindOpenUI(attribute.Type);
		if (null != opened)
		{
			switch (attribute.OverlapType)
			{
				case EUIOverlapType.UNIQUE_UPDATE:
					ui = opened;
					bUpdate = true;
					break;
				case EUIOverlapType.UNIQUE:
					Hide(opened, null);
					break;
			}
		}

		if (null == ui)
		{
			ui = TakeFromPool(attribute.Type);
		}
		if (null == ui)
		{
			ui = CreateUI(attribute);
		}
		if (null == ui)
		{
			return null;
		}

		ui.Attribute = attribute;
		ui.eCanvasType = attribute.CanvasType;

		Canvas canvas = GetCanvas(attribute.CanvasType);
		if (null != canvas && ui.transform.parent != canvas.transform)
		{
			ui.transform.SetParent(canvas.transform, false);
		}
		ui.transform.SetAsLastSibling();

		// A child screen belongs to the top-most open screen it names as a parent.
		m_ltOpenUI.Remove(ui);
		if (!attribute.IsParentUI && !m_dtParentUI.ContainsKey(ui))
		{
			UIBehaviour parent = FindParentUI(attribute);
			if (null != parent)
			{
				m_dtParentUI[ui] = parent;
			}
		}
		m_ltOpenUI.Add(ui);

		if (bUpdate)
		{
			ui.Knock();
		}
		else
		{
			ui.Init();
		}
		ui.Show(bUpdate);

		RefreshDim();
		RefreshUIMain();

		if (null != callback)
		{
			callback();
		}
		return ui;
	}

	public bool IsOpenUI<T>() where T : UIBehaviour
	{
		return null != GetUI<T>();
	}

	public bool IsOpenUI(UIBehaviour ui)
	{
		return null != ui && m_ltOpenUI.Contains(ui);
	}

	/// <summary>
	/// The top-most open screen of type T (shown or not), or null.
	/// </summary>
	public T GetUI<T>() where T : UIBehaviour
	{
		for (int i = m_ltOpenUI.Count - 1; i >= 0; i--)
		{
			T ui = m_ltOpenUI[i] as T;
			if (null != ui)
			{
				return ui;
			}
		}
		return null;
	}

	private UIBehaviour FindOpenUI(Type uiType)
	{
		for (int i = m_ltOpenUI.Count - 1; i >= 0; i--)
		{
			if (m_ltOpenUI[i].GetType() == uiType)
			{
				return m_ltOpenUI[i];
			}
		}
		return null;
	}

	private UIBehaviour FindParentUI(UIAttribute attribute)
	{
		for (int i = m_ltOpenUI.Count - 1; i >= 0; i--)
		{
			for (int j = 0; j < attribute.ParentType.Length; j++)
			{
				if (attribute.ParentType[j].IsAssignableFrom(m_ltOpenUI[i].GetType()))
				{
					return m_ltOpenUI[i];
				}
			}
		}
		return null;
	}

	private bool IsParent(UIBehaviour ui)
	{
		return null == ui.Attribute || ui.Attribute.IsParentUI;
	}

	private UIBehaviour CreateUI(UIAttribute attribute)
	{
		Canvas canvas = GetCanvas(attribute.CanvasType);
		GameObject goUI = InstantiatePrefab(string.Format(PATH_UI_PREFAB, attribute.PrefabPath), null == canvas ? transform : canvas.transform);
		if (null == goUI)
		{
			return null;
		}

		goUI.name = attribute.Type.Name;
		UIBehaviour ui = goUI.GetComponent(attribute.Type) as UIBehaviour;
		if (null == ui)
		{
			ui = goUI.AddComponent(attribute.Type) as UIBehaviour;
		}
		return ui;
	}

	private UIBehaviour TakeFromPool(Type uiType)
	{
		List<UIBehaviour> ltPool;
		if (!m_dtUIPool.TryGetValue(uiType, out ltPool))
		{
			return null;
		}

		while (ltPool.Count > 0)
		{
			UIBehaviour ui = ltPool[ltPool.Count - 1];
			ltPool.RemoveAt(ltPool.Count - 1);
			if (null != ui)
			{
				return ui;
			}
		}
		return null;
	}

	private void AddToPool(UIBehaviour ui)
	{
		List<UIBehaviour> ltPool;
		if (!m_dtUIPool.TryGetValue(ui.GetType(), out ltPool))
		{
			ltPool = new List<UIBehaviour>();
			m_dtUIPool.Add(ui.GetType(), ltPool);
		}
		if (!ltPool.Contains(ui))
		{
			ltPool.Add(ui);
		}
	}
	#endregion

	#region Hide
	/// <summary>
	/// Hides the screen on top; with none open, callback runs at once.
	/// </summary>
	public void Hide(UnityAction callback = null)
	{
		UIBehaviour ui = OpenCurrUI;
		if (null == ui)
		{
			if (null != callback) callback();
			return;
		}
		Hide(ui, callback);
	}

	/// <summary>
	/// Hides the top-most open screen whose UniqueID is uniqueID; a screen with another ID stays.
	/// </summary>
	public void Hide(string uniqueID, UnityAction callback)
	{
		for (int i = m_ltOpenUI.Count - 1; i >= 0; i--)
		{
			if (null != m_ltOpenUI[i].Attribute && m_ltOpenUI[i].Attribute.UniqueID == uniqueID)
			{
				Hide(m_ltOpenUI[i], callback);
				return;
			}
		}
	}

	/// <summary>
	/// Hides the top-most open screen of type T; with none open, callback runs at once.
	/// </summary>
	public void Hide<T>(UnityAction callback = null) where T : UIBehaviour
	{
		T ui = GetUI<T>();
		if (null == ui)
		{
			if (null != callback) callback();
			return;
		}
		Hide(ui, callback);
	}

	/// <summary>
	/// Closes an open screen: its child screens first, then the screen itself, which plays its
	/// hide animation, runs callback and comes back through PushUIPool.
	/// </summary>
	public void Hide(UIBehaviour ui, UnityAction callback)
	{
		if (!IsOpenUI(ui))
		{
			return;
		}

		HideChildUI(ui);

		m_ltOpenUI.Remove(ui);
		m_dtParentUI.Remove(ui);
		// No longer open, so the screen's own Hide animates and completes itself.
		ui.Hide(callback);

		RefreshDim();
		RefreshUIMain();
	}

	/// <summary>
	/// Hides every open screen, top first.
	/// </summary>
	public void HideAll()
	{
		// Only the screens open now: one opened by a closing screen stays.
		List<UIBehaviour> ltOpen = new List<UIBehaviour>(m_ltOpenUI);
		for (int i = ltOpen.Count - 1; i >= 0; i--)
		{
			if (null == ltOpen[i])
			{
				m_ltOpenUI.Remove(ltOpen[i]);
				continue;
			}
			Hide(ltOpen[i], null);
		}
		RefreshDim();
	}

	/// <summary>
	/// Hides the child screens open over the current parent screen, e.g. after it changed page.
	/// </summary>
	public void CheckHideChildUI()
	{
		UIBehaviour parent = OpenParentUI;
		if (null != parent)
		{
			HideChildUI(parent);
		}
	}

	/// <summary>
	/// Called by a screen when it has finished hiding: it waits in the pool for the next Show.
	/// </summary>
	public void PushUIPool(UIBehaviour ui)
	{
		if (null == ui)
		{
			return;
		}

		if (m_ltOpenUI.Remove(ui))
		{
			m_dtParentUI.Remove(ui);
			RefreshDim();
			RefreshUIMain();
		}
		AddToPool(ui);
	}

	private void HideChildUI(UIBehaviour parent)
	{
		List<UIBehaviour> ltChild = new List<UIBehaviour>();
		for (int i = m_ltOpenUI.Count - 1; i >= 0; i--)
		{
			UIBehaviour childParent;
			if (m_dtParentUI.TryGetValue(m_ltOpenUI[i], out childParent) && childParent == parent)
			{
				ltChild.Add(m_ltOpenUI[i]);
			}
		}

		// Top first; a child closed along with an earlier one is no longer open and is skipped.
		for (int i = 0; i < ltChild.Count; i++)
		{
			Hide(ltChild[i], null);
		}
	}

	/// <summary>
	/// Each layer's dim sits just under the top-most open screen on that layer that uses one.
	/// </summary>
	private void RefreshDim()
	{
		foreach (KeyValuePair<EUICanvasType, GameObject> item in m_dtDim)
		{
			UIBehaviour top = null;
			for (int i = m_ltOpenUI.Count - 1; i >= 0; i--)
			{
				UIBehaviour ui = m_ltOpenUI[i];
				if (null != ui && null != ui.Attribute && ui.Attribute.UseDim && ui.Attribute.CanvasType == item.Key)
				{
					top = ui;
					break;
				}
			}

			if (null == top || null == item.Value)
			{
				if (null != item.Value) item.Value.SetActive(false);
				continue;
			}

			item.Value.SetActive(true);
			int siblingIndex = top.transform.GetSiblingIndex();
			if (item.Value.transform.GetSiblingIndex() < siblingIndex)
			{
				siblingIndex--;
			}
			item.Value.transform.SetSiblingIndex(siblingIndex);
		}
	}

	/// <summary>
	/// In the game scene, the bottom buttons and the quest and event bars hide while any open
	/// screen asks for it (HideUIMain) and come back when the last such screen closes.
	/// </summary>
	private void RefreshUIMain()
	{
		if (!SingletoneObject<HSceneManager>.Instance.IsCurrentScene(ESceneName.GAME))
		{
			return;
		}

		bool bHide = false;
		for (int i = 0; i < m_ltOpenUI.Count; i++)
		{
			if (null != m_ltOpenUI[i] && null != m_ltOpenUI[i].Attribute && m_ltOpenUI[i].Attribute.HideUIMain)
			{
				bHide = true;
				break;
			}
		}

		if (bHide == m_bHideUIMain)
		{
			return;
		}
		m_bHideUIMain = bHide;

		UserManager userManager = SingletoneObject<UserManager>.Instance;
		if (bHide)
		{
			userManager.HideBottomButtons();
			userManager.HideQuestObject();
			userManager.HideEventObject();
		}
		else
		{
			userManager.ShowBottomButtons();
			userManager.ShowQuestObject();
			userManager.ShowEventObject();
		}
	}
	#endregion

	#region Map UI
	/// <summary>
	/// Shows a map UI of type T on the map object, reusing the one already on it. A type marked
	/// IsManaged, shown with isManaged, becomes the open managed map UI: the previous one turns
	/// unmanaged when its type allows it (NonManagedSetting), otherwise it hides. isPrevMapUIHide
	/// (or the type's IsPrevMapUIHide) hides the object's other map UIs.
	/// </summary>
	public T ShowMapUI<T>(MapObject mapObject, bool isManaged = true, bool isPrevMapUIHide = false) where T : MapUIBehaviour
	{
		if (null == mapObject)
		{
			return null;
		}

		T ui = mapObject.GetMapUI<T>();
		if (null == ui)
		{
			ui = TakeMapUI<T>();
		}
		if (null == ui)
		{
			return null;
		}

		MapUIAttribute attribute = ui.Attribute;

		if (attribute.IsPrevMapUIHide || isPrevMapUIHide)
		{
			List<MapUIBehaviour> ltPrev = new List<MapUIBehaviour>(mapObject.MapUIList);
			for (int i = 0; i < ltPrev.Count; i++)
			{
				if (ltPrev[i] != ui)
				{
					HideMapUI(mapObject, ltPrev[i]);
				}
			}
		}

		bool bManaged = attribute.IsManaged && isManaged;
		if (bManaged && m_OpenManagedMapUI != ui)
		{
			MapUIBehaviour prev = IsShowingManagedMapUI ? m_OpenManagedMapUI : null;
			m_OpenManagedMapUI = ui;
			if (null != prev)
			{
				if (prev.Attribute.NonManagedSetting)
				{
					prev.SetManagedState(false);
				}
				else
				{
					prev.Hide();
				}
			}
		}

		if (!mapObject.MapUIList.Contains(ui))
		{
			// A managed map UI leads the object's list, so it is the object's MapUIBehaviour.
			if (bManaged) mapObject.MapUIList.Insert(0, ui);
			else mapObject.MapUIList.Add(ui);
		}
		if (!m_ltActiveMapUI.Contains(ui))
		{
			m_ltActiveMapUI.Add(ui);
		}

		// Shown again without isManaged, the open managed map UI stays managed.
		ui.SetManagedState(bManaged || ui == m_OpenManagedMapUI);
		ui.Show();
		ui.LayerOrder = attribute.Order;
		ui.SetData(mapObject);
		return ui;
	}

	public T GetMapUI<T>(MapObject mapObject) where T : MapUIBehaviour
	{
		if (null == mapObject)
		{
			return null;
		}
		return mapObject.GetMapUI<T>();
	}

	/// <summary>
	/// Takes the map UI off its object and keeps it, hidden, for the next ShowMapUI.
	/// </summary>
	public void HideMapUI(MapObject mapObject, MapUIBehaviour mapUI)
	{
		if (null == mapUI)
		{
			return;
		}

		if (null != mapObject)
		{
			mapObject.MapUIList.Remove(mapUI);
		}
		m_ltActiveMapUI.Remove(mapUI);

		mapUI.gameObject.SetActive(false);
		mapUI.transform.SetParent(m_trMapUIPool, false);

		List<MapUIBehaviour> ltPool;
		if (!m_dtMapUIPool.TryGetValue(mapUI.GetType(), out ltPool))
		{
			ltPool = new List<MapUIBehaviour>();
			m_dtMapUIPool.Add(mapUI.GetType(), ltPool);
		}
		if (!ltPool.Contains(mapUI))
		{
			ltPool.Add(mapUI);
		}
	}

	/// <summary>
	/// Takes every map UI off the map at once, without the map UIs' own Hide.
	/// </summary>
	public void HideAllMapUI()
	{
		List<MapUIBehaviour> ltMapUI = new List<MapUIBehaviour>(m_ltActiveMapUI);
		for (int i = 0; i < ltMapUI.Count; i++)
		{
			if (null != ltMapUI[i])
			{
				HideMapUI(ltMapUI[i].mapObject, ltMapUI[i]);
			}
		}
		m_ltActiveMapUI.Clear();
	}

	/// <summary>
	/// Rescales every shown map UI to the map camera's zoom.
	/// </summary>
	public void ResizeMapUI()
	{
		for (int i = 0; i < m_ltActiveMapUI.Count; i++)
		{
			if (null != m_ltActiveMapUI[i])
			{
				m_ltActiveMapUI[i].ResizeMapUI();
			}
		}
	}

	private T TakeMapUI<T>() where T : MapUIBehaviour
	{
		List<MapUIBehaviour> ltPool;
		if (m_dtMapUIPool.TryGetValue(typeof(T), out ltPool))
		{
			while (ltPool.Count > 0)
			{
				MapUIBehaviour pooled = ltPool[ltPool.Count - 1];
				ltPool.RemoveAt(ltPool.Count - 1);
				if (null != pooled)
				{
					pooled.Init();
					return (T)pooled;
				}
			}
		}

		MapUIAttribute attribute = GetMapUIAttribute(typeof(T));
		if (null == attribute)
		{
			return null;
		}

		GameObject goMapUI = InstantiatePrefab(string.Format(PATH_MAP_UI_PREFAB, attribute.PrefabPath), m_trMapUIPool);
		if (null == goMapUI)
		{
			return null;
		}

		goMapUI.name = typeof(T).Name;
		T ui = goMapUI.GetComponent<T>();
		if (null == ui)
		{
			ui = goMapUI.AddComponent<T>();
		}
		return ui;
	}

	private static MapUIAttribute GetMapUIAttribute(Type mapUIType)
	{
		object[] attributes = mapUIType.GetCustomAttributes(typeof(MapUIAttribute), false);
		if (null == attributes || attributes.Length == 0)
		{
			return null;
		}
		return attributes[0] as MapUIAttribute;
	}
	#endregion

	#region Loading, Block
	public void ShowLoading()
	{
		if (null == m_goLoading)
		{
			m_goLoading = InstantiatePrefab(PATH_LOADING, GetCanvas(EUICanvasType.NONE).transform);
			if (null == m_goLoading)
			{
				return;
			}
			Stretch((RectTransform)m_goLoading.transform);
		}

		m_goLoading.SetActive(true);
		m_goLoading.transform.SetAsLastSibling();
		KeepFadeOnTop();
	}

	public void HideLoading()
	{
		if (null != m_goLoading)
		{
			m_goLoading.SetActive(false);
		}
	}

	/// <summary>
	/// Stops every touch on the UI until UnblockEvent.
	/// </summary>
	public void BlockEvent()
	{
		m_goBlock.SetActive(true);
		m_goBlock.transform.SetAsLastSibling();
		KeepFadeOnTop();
	}

	public void UnblockEvent()
	{
		m_goBlock.SetActive(false);
	}
	#endregion

	#region Toast
	/// <summary>
	/// Floats the message (a localization key or a ready text) where the screen was last touched;
	/// with bMapHold it stays over the same map spot while the map pans.
	/// </summary>
	public void ShowToastMessage(string message, bool bMapHold = false, ESoundEffect toastSound = ESoundEffect.NONE)
	{
		ToastUIMessage toast = TakeToastMessage();
		if (null != toast)
		{
			toast.SetDataScreenPosition(message, bMapHold, Input.mousePosition);
		}
		if (toastSound != ESoundEffect.NONE)
		{
			SoundManager.Play(toastSound);
		}
	}

	/// <summary>
	/// Floats the message at a world position, e.g. over the UI element that was touched.
	/// </summary>
	public void ShowToastMessageUIPosition(string message, bool bMapHold, Vector3 worldPosition)
	{
		ToastUIMessage toast = TakeToastMessage();
		if (null != toast)
		{
			toast.SetDataWorldPosition(message, bMapHold, worldPosition);
		}
	}

	/// <summary>
	/// Queues a banner at the top of the screen with an icon, a title and a message.
	/// </summary>
	public void ShowToastTop(Sprite icon, string title, string message)
	{
		ToastUITop toastTop = GetToastTop();
		if (null == toastTop)
		{
			return;
		}

		ToastUITopInfo info = new ToastUITopInfo();
		info.sprite = icon;
		info.strTitle = title;
		info.strMsg = message;
		toastTop.SetData(info);
	}

	/// <summary>
	/// Queues the banner telling that the storage grew from prevCount to its current size.
	/// </summary>
	public void ShowToastStorage(int prevCount)
	{
		ToastUITop toastTop = GetToastTop();
		if (null == toastTop)
		{
			return;
		}

		ToastUITopInfo info = new ToastUITopInfo();
		info.isStorage = true;
		info.prevCount = prevCount;
		toastTop.SetData(info);
	}

	/// <summary>
	/// A toast that has finished (inactive), or a new one, on the top layer.
	/// </summary>
	private ToastUIMessage TakeToastMessage()
	{
		ToastUIMessage toast = null;
		for (int i = 0; i < m_ltToastMessage.Count; i++)
		{
			if (null != m_ltToastMessage[i] && !m_ltToastMessage[i].gameObject.activeSelf)
			{
				toast = m_ltToastMessage[i];
				break;
			}
		}

		if (null == toast)
		{
			GameObject goToast = InstantiatePrefab(PATH_TOAST_MESSAGE, GetCanvas(EUICanvasType.NONE).transform);
			if (null == goToast)
			{
				return null;
			}
			toast = goToast.GetComponent<ToastUIMessage>();
			if (null == toast)
			{
				return null;
			}
			m_ltToastMessage.Add(toast);
		}

		toast.transform.SetAsLastSibling();
		KeepFadeOnTop();
		return toast;
	}

	private ToastUITop GetToastTop()
	{
		if (null == m_ToastUITop)
		{
			GameObject goToast = InstantiatePrefab(PATH_TOAST_TOP, GetCanvas(EUICanvasType.NONE).transform);
			if (null == goToast)
			{
				return null;
			}
			m_ToastUITop = goToast.GetComponent<ToastUITop>();
			if (null == m_ToastUITop)
			{
				return null;
			}
			goToast.SetActive(false);
		}

		m_ToastUITop.transform.SetAsLastSibling();
		KeepFadeOnTop();
		return m_ToastUITop;
	}
	#endregion

	#region Fade
	/// <summary>
	/// Brightens the screen from black over duration seconds, then runs callback.
	/// </summary>
	public void FadeIn(UnityAction callback, float duration)
	{
		StartFade(1f, 0f, duration, callback);
	}

	/// <summary>
	/// Darkens the screen to black over duration seconds, then runs callback. It stays black (and
	/// takes every touch) until FadeIn.
	/// </summary>
	public void FadeOut(UnityAction callback, float duration)
	{
		StartFade(m_goFade.activeSelf ? m_cgFade.alpha : 0f, 1f, duration, callback);
	}

	private void StartFade(float from, float to, float duration, UnityAction callback)
	{
		if (null != m_ieFade)
		{
			StopCoroutine(m_ieFade);
		}

		m_goFade.SetActive(true);
		m_goFade.transform.SetAsLastSibling();
		m_cgFade.blocksRaycasts = true;
		m_cgFade.alpha = from;

		m_ieFade = _Fade(from, to, duration, callback);
		StartCoroutine(m_ieFade);
	}

	private IEnumerator _Fade(float from, float to, float duration, UnityAction callback)
	{
		float time = 0f;
		while (time < duration)
		{
			time += Time.deltaTime;
			m_cgFade.alpha = Mathf.Lerp(from, to, time / duration);
			yield return null;
		}

		m_cgFade.alpha = to;
		if (to <= 0f)
		{
			m_goFade.SetActive(false);
		}
		m_ieFade = null;

		if (null != callback)
		{
			callback();
		}
	}

	/// <summary>
	/// The fade stays the last thing on the top layer while it is showing.
	/// </summary>
	private void KeepFadeOnTop()
	{
		if (m_goFade.activeSelf)
		{
			m_goFade.transform.SetAsLastSibling();
		}
	}
	#endregion
}
