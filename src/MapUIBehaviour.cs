/*
 * A base for world-space canvas UI attached to a map object such as a building, dragon or monster.
 * SetData parents the UI under the object, assigns the base camera, places it by object kind,
 * activates it, copies the render order and scales it. ResizeMapUI runs again on enable and on
 * each pinch, growing the UI as the camera zooms out. Enabling registers message observers and a
 * pinch listener, and disabling removes them. Hide hands the UI back to UIManager and may open
 * attendance or quest checks.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class MapUIBehaviour : MonoBehaviour, IPinchEvent
{
	//--------------------------------------------------------------------------------
	// 맵UI가 재사용되어 타입에 대한 정보가 필요한 경우
	private MapUIAttribute m_MapUIAttribute = null;
	//--------------------------------------------------------------------------------
	// [Default]
	[Header("[Default]")]
	[SerializeField]
	private RectTransform m_RectTransform = null;

	[SerializeField]
	private Canvas m_Canvas = null;

	[SerializeField]
	private GraphicRaycaster m_GraphicRaycaster = null;
	//--------------------------------------------------------------------------------
	// [Target Object]
	[Header("[Target Object]")]
	[SerializeField]
	private MapObject m_MapObject = null;

	private MapDragon m_MapDragon = null;

	private MapMonster m_MapMonster = null;

	private MapBuilding m_MapBuilding = null;
	//--------------------------------------------------------------------------------
	// [Position]
	[Header("[Position]")]
	[SerializeField]
	private Vector3 m_LocalPosForBuilding = Vector3.zero;

	[SerializeField]
	private Vector3 m_LocalPosForObject = Vector3.zero;
	//--------------------------------------------------------------------------------
	private bool isManagedState = false;

	/// <summary>
	/// Handlers run by OnButtonUI. Show and ClearButtonUIEvent drop them all.
	/// </summary>
	protected event UIEventDelegate m_OnButtonUIEvent = null;

	//================================================================================
	// Properties
	public Canvas canvas
	{
		get
		{
			if (null == m_Canvas) { m_Canvas = this.GetComponent<Canvas>(); }
			return m_Canvas;
		}
	}

	public RectTransform rectTransform
	{
		get
		{
			if (null == m_RectTransform) { m_RectTransform = this.GetComponent<RectTransform>(); }
			return m_RectTransform;
		}
	}

	public GraphicRaycaster graphicRaycaster
	{
		get
		{
			if (null == m_GraphicRaycaster) { m_GraphicRaycaster = this.GetComponent<GraphicRaycaster>(); }
			return m_GraphicRaycaster;
		}
	}

	public MapObject mapObject
	{
		get { return m_MapObject; }
		protected set { m_MapObject = value; }
	}

	public MapDragon mapDragon
	{
		get { return m_MapDragon; }
		protected set { m_MapDragon = value; }
	}

	public MapMonster mapMonster
	{
		get { return m_MapMonster; }
		protected set { m_MapMonster = value; }
	}

	public MapBuilding mapBuilding
	{
		get { return m_MapBuilding; }
		protected set { m_MapBuilding = value; }
	}

	public MapUIAttribute Attribute
	{
		get
		{
			if (null == m_MapUIAttribute)
			{
				// Reads only attributes declared on the concrete type (inherit false), taking the
				// first one.
				object[] attributes = this.GetType().GetCustomAttributes(typeof(MapUIAttribute), false);
				// A missing attribute is not cached, so every read repeats the reflection lookup.
				if (null == attributes || 0 >= attributes.Length) return null;
				m_MapUIAttribute = attributes[0] as MapUIAttribute;
			}
			return m_MapUIAttribute;
		}
		// Lets a reused UI be given the attribute of the type it now stands for.
		set { m_MapUIAttribute = value; }
	}

	public bool IsManagedState
	{
		get { return isManagedState; }
	}

	public virtual int LayerOrder
	{
		get { return this.canvas.sortingOrder; }
		set { this.canvas.sortingOrder = value; }
	}

	public virtual int RenderOrder
	{
		// The getter returns z truncated to int.
		get { return (int)this.rectTransform.localPosition.z; }
		// The setter stores value × -0.0001 as z; for example, order 50 gives z = -0.005.
		set { this.rectTransform.localPosition = new Vector3(this.rectTransform.localPosition.x, this.rectTransform.localPosition.y, value * -0.0001f); }
	}

	//================================================================================
	// Monobehaviour Function
	protected virtual void OnEnable()
	{
		ResizeMapUI();
		// Observers are bound by method name, so UpdateUI and TutorialSequenceUpdate must keep
		// these names.
		MessageManager.AddObserver("UPDATE_UI", "UpdateUI", this.gameObject);
		MessageManager.AddObserver("TUTORIAL_SEQUENCE_UPDATE", "TutorialSequenceUpdate", this.gameObject);
		TouchManager.AddListenerPinchEvent(this);
	}

	protected virtual void OnDisable()
	{
		// Removes every observer registered for this GameObject, including both added in OnEnable.
		MessageManager.RemoveObserver(this.gameObject);
		TouchManager.RemoveListenerPinchEvent(this);
	}

	private void Awake()
	{
		if (null == m_Canvas) { m_Canvas = this.GetComponent<Canvas>(); }
		// Runs any subclass override of Init once, when the component first wakes.
		Init();
	}

	protected void ClearButtonUIEvent()
	{
		this.m_OnButtonUIEvent = null;
	}

	private void RepositionMapUI()
	{
		// The type tests match the exact class or a direct subclass only; a deeper subclass falls
		// to the object branch.
		if (null == mapObject) return;

		// BUILDING
		if (mapObject.GetType() == typeof(MapBuilding) ||
			mapObject.GetType().BaseType == typeof(MapBuilding))
		{
			mapBuilding = (MapBuilding)mapObject;
			this.transform.localPosition = m_LocalPosForBuilding;
		}
		// OBJECT
		else
		{
			if (mapObject.GetType() == typeof(MapDragon) ||
				mapObject.GetType().BaseType == typeof(MapDragon))
			{
				mapDragon = (MapDragon)mapObject;
			}
			else if (mapObject.GetType() == typeof(MapMonster) ||
					 mapObject.GetType().BaseType == typeof(MapMonster))
			{
				mapMonster = (MapMonster)mapObject;
			}

			// Dragons, monsters and any other map object all share this offset.
			this.transform.localPosition = m_LocalPosForObject;
		}
	}

	public void ResizeMapUI()
	{
		// Leaves the scale untouched when there is no canvas, world camera or map camera.
		if (null == this.canvas || null == this.canvas.worldCamera || null == SingletoneObject<MapManager>.Instance.mapCamera)
		{
			return;
		}
		Vector3 scaleVector = Vector3.one * 0.01f;
		// Zoom range example: min 10 and max 50 give a threshold of 18. An orthographic size of 34
		// normalizes to 0.5, giving a scale of 0.01 × 1.125. Below 18 the scale stays at 0.01, and
		// at the max size it reaches 1.25 times that.
		float abovScaleSize = SingletoneObject<MapManager>.Instance.mapCamera.CameraMinSize * 1.8f;
		if (this.canvas.worldCamera.orthographicSize >= abovScaleSize)
		{
			float normalizedSize = (this.canvas.worldCamera.orthographicSize - abovScaleSize) / (SingletoneObject<MapManager>.Instance.mapCamera.CameraMaxSize - abovScaleSize);
			scaleVector = scaleVector * (1.0f + (normalizedSize * 0.25f));
		}
		this.transform.localScale = scaleVector;
	}

	//--------------------------------------------------------------------------------
	// Public Function
	public virtual void Init()
	{
		// Clears every target reference so a pooled UI starts empty.
		m_MapObject = null;
		m_MapDragon = null;
		m_MapMonster = null;
		m_MapBuilding = null;
	}

	public virtual void Knock()
	{
		if (null != this.canvas)
		{
			// Rebinds camera, position and scale, for example after reuse, and registers the pinch
			// listener again.
			this.canvas.worldCamera = SingletoneObject<MapManager>.Instance.baseCamera;
			RepositionMapUI();
			ResizeMapUI();
		}
		TouchManager.AddListenerPinchEvent(this);
	}

	public virtual void SetManagedState(bool value)
	{
		this.isManagedState = value;
	}

	public virtual void RefreshRenderOrder()
	{
		if (null == m_MapObject) return;
		this.RenderOrder = m_MapObject.RenderOrder;
	}

	/// <summary>
	/// Stores and classifies the object without reparenting, moving or resizing. A null argument
	/// throws on GetType.
	/// </summary>
	public virtual void SetMapObject(MapObject mapObject)
	{
		m_MapObject = mapObject;

		// BUILDING
		if (m_MapObject.GetType() == typeof(MapBuilding) ||
			m_MapObject.GetType().BaseType == typeof(MapBuilding))
		{
			m_MapBuilding = (MapBuilding)m_MapObject;
		}
		// OBJECT
		else if (m_MapObject.GetType() == typeof(MapDragon) ||
				 m_MapObject.GetType().BaseType == typeof(MapDragon))
		{
			m_MapDragon = (MapDragon)m_MapObject;
		}
		else if (m_MapObject.GetType() == typeof(MapMonster) ||
				 m_MapObject.GetType().BaseType == typeof(MapMonster))
		{
			m_MapMonster = (MapMonster)m_MapObject;
		}
	}

	public virtual void SetData(MapObject mapObject)
	{
		// The camera is set before positioning and scaling, because ResizeMapUI reads
		// canvas.worldCamera.
		this.transform.SetParent(mapObject.MapUIParent);
		if (null != this.canvas)
		{
			this.canvas.worldCamera = SingletoneObject<MapManager>.Instance.baseCamera;
		}
		m_MapObject = mapObject;
		RepositionMapUI();
		// Activating can run OnEnable, which resizes and registers observers; the final
		// ResizeMapUI repeats that with the position settled.
		this.gameObject.SetActive(true);
		RefreshRenderOrder();
		ResizeMapUI();
	}

	public virtual void Show()
	{
		m_OnButtonUIEvent = null;
		this.gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		if (null != m_MapBuilding)
			m_MapBuilding.DeactivateSelectEffect();

		SingletoneObject<UIManager>.Instance.HideMapUI(mapObject, this);

		// Follow-up runs only outside a tutorial and only when this is the currently open managed
		// map UI.
		if (false == TutorialManager.IsPlaying && this == SingletoneObject<UIManager>.Instance.OpenManagedMapUI)
		{
			// 출석보상 체크
			if (null != UserManager.USER && UserManager.USER.IsDailyReward && false == SingletoneObject<UIManager>.Instance.IsOpenUI<UIAttendance>())
			{
				// Attendance shows when a user exists, the daily reward is pending and attendance
				// is not already open; otherwise new quests are checked.
				SingletoneObject<UIManager>.Instance.Show<UIAttendance>().SetData();
			}
			else
			{
				// 일일 퀘스트 체크
				UserManager.USER.CheckNewQuest();
			}
		}
	}

	/// <summary>
	/// Empty hooks for subclasses.
	/// </summary>
	public virtual void PlaySoundShow()
	{
	}

	public virtual void PlaySoundHide()
	{
	}

	/// <summary>
	/// Run through the "UPDATE_UI" message observer registered in OnEnable.
	/// </summary>
	public virtual void UpdateUI(object param = null)
	{
	}

	public virtual void TutorialSequenceUpdate()
	{
	}

	//--------------------------------------------------------------------------------
	// Public UI Event Custom Function
	public virtual void OnButtonEscape()
	{
		Hide();
	}

	public virtual void OnButtonUI()
	{
		if (null != m_OnButtonUIEvent)
		{
			m_OnButtonUIEvent();
		}
	}

	//--------------------------------------------------------------------------------
	// IPinchEvent
	public void OnPinchUpdated(float offset, float zoomSpeed, bool isFirstTouchedUI)
	{
		// Ignores the pinch values and only rescales to the current camera size.
		ResizeMapUI();
	}
}
