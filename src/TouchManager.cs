using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Reads the pointer each frame (touches when there are any, the mouse otherwise) and hands the
/// gestures to the registered listeners: began, held, moved, ended, long touch and click for the
/// first finger, pinch for two. Nothing is dispatched while touch is turned off
/// (DisableTouchEvent) or UIManager blocks events; a gesture running at that moment is canceled.
/// It also carries the cursor mode of a drag from a list onto the map (plant, harvest, produce,
/// place a dragon) and the object that follows the finger meanwhile; both are cleared when the
/// finger is lifted.
/// </summary>
public class TouchManager : SingletoneObject<TouchManager>
{
	#region Define
	/// <summary> Seconds a finger is held still before a long touch is sent. </summary>
	private const float LONG_TOUCH_TIME = 0.5f;

	/// <summary> Pinch speed handed to the listeners (MapCamera scales it by its ZoomSpeed). </summary>
	private const float PINCH_ZOOM_SPEED = 1.0f;
	#endregion

	#region Variable
	private static List<ITouchEvent> g_ltTouchEvent = new List<ITouchEvent>();
	private static List<IPinchEvent> g_ltPinchEvent = new List<IPinchEvent>();

	private static bool g_bEnableTouch = true;

	private static Vector3 g_vecFollowScale = Vector3.one;

	/// <summary> A finger (or the mouse button) is down and its gesture is being followed. </summary>
	private bool m_bTouching;
	/// <summary> The gesture in progress came from Input's touches (not the mouse). </summary>
	private bool m_bTouchByFinger;
	private bool m_bFirstTouchedUI;
	private bool m_bMoved;
	private bool m_bLongTouched;
	private float m_fTouchTime;
	private Vector3 m_vecBeganPos;
	private Vector3 m_vecLastPos;

	private bool m_bPinching;
	private float m_fPinchLastDistance;
	#endregion

	#region Properties
	/// <summary> Set by GameScene once the intro camera pan is over; the main buttons wait for it. </summary>
	public static bool IsGameStartState { get; set; }

	/// <summary>
	/// Set when a UI element takes the touch as its own (an item pressed in a list): no pinch starts
	/// until the finger is lifted, which clears it.
	/// </summary>
	public static bool IsMultiTouchConfirmState { get; set; }

	public static ECursorMode CursorMode { get; private set; } = ECursorMode.NORMAL;

	/// <summary> The object carried under the finger while a cursor mode runs. </summary>
	public static GameObject CursorFollowGameObject { get; private set; }

	/// <summary> Screen position of the first finger of the running pinch (the zoom's focus). </summary>
	public static Vector3 FirstPinchPosToScreen { get; private set; }

	public static bool IsEnableTouchEvent { get { return g_bEnableTouch; } }
	#endregion

	#region Listener
	public static void AddListenerTouchEvent(ITouchEvent listener)
	{
		if (null != listener && !g_ltTouchEvent.Contains(listener))
		{
			g_ltTouchEvent.Add(listener);
		}
	}

	public static void RemoveListenerTouchEvent(ITouchEvent listener)
	{
		g_ltTouchEvent.Remove(listener);
	}

	public static void AddListenerPinchEvent(IPinchEvent listener)
	{
		if (null != listener && !g_ltPinchEvent.Contains(listener))
		{
			g_ltPinchEvent.Add(listener);
		}
	}

	public static void RemoveListenerPinchEvent(IPinchEvent listener)
	{
		g_ltPinchEvent.Remove(listener);
	}

	public static void EnableTouchEvent()
	{
		g_bEnableTouch = true;
	}

	/// <summary> Turns touch off; the gesture in progress is canceled on the next frame. </summary>
	public static void DisableTouchEvent()
	{
		g_bEnableTouch = false;
	}
	#endregion

	#region Init
	/// <summary>
	/// Called before every scene load: forgets the gesture in progress, the cursor mode and its
	/// follow object, and turns touch back on. Listeners stay; each removes itself when disabled.
	/// </summary>
	public void Init()
	{
		m_bTouching = false;
		m_bPinching = false;
		IsMultiTouchConfirmState = false;
		CursorFollowGameObjectClear();
		CursorMode = ECursorMode.NORMAL;
		g_bEnableTouch = true;
	}
	#endregion

	#region Cursor
	public void SetCursorMode(ECursorMode eCursorMode)
	{
		CursorMode = eCursorMode;
	}

	public void SetCusorFollowGameObject(GameObject goFollow)
	{
		SetCusorFollowGameObject(goFollow, Vector3.one);
	}

	/// <summary>
	/// goFollow is carried under the finger from the next frame on, at the given scale; callers hand
	/// it in hidden, and it is shown once it has been placed under the finger.
	/// </summary>
	public void SetCusorFollowGameObject(GameObject goFollow, Vector3 scale)
	{
		if (null != CursorFollowGameObject && CursorFollowGameObject != goFollow)
		{
			Destroy(CursorFollowGameObject);
		}

		CursorFollowGameObject = goFollow;
		g_vecFollowScale = scale;
	}

	/// <summary> Destroys the follow object, if any. </summary>
	public void CursorFollowGameObjectClear()
	{
		if (null != CursorFollowGameObject)
		{
			Destroy(CursorFollowGameObject);
		}
		CursorFollowGameObject = null;
	}

	private void UpdateCursorFollow(Vector3 screenPos)
	{
		if (null == CursorFollowGameObject || null == UIHelper.UICamera)
			return;

		Vector3 position = UIHelper.UICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
		position.z = CursorFollowGameObject.transform.position.z;
		CursorFollowGameObject.transform.position = position;
		CursorFollowGameObject.transform.localScale = g_vecFollowScale;

		if (!CursorFollowGameObject.activeSelf)
		{
			CursorFollowGameObject.SetActive(true);
		}
	}
	#endregion

	#region MonoBehaviour
	private void Update()
	{
		// While touch is off or the UI blocks events, nothing is read; a running gesture is broken off.
		if (!g_bEnableTouch || SingletoneObject<UIManager>.Instance.IsBlockEvent)
		{
			if (m_bTouching)
			{
				CancelTouch(m_vecLastPos);
			}
			m_bPinching = false;
			return;
		}

		if (Input.touchCount > 0)
		{
			UpdateTouch();
		}
		else
		{
			// A finger that left the list without an Ended phase ends its gesture where it was last.
			if (m_bTouching && m_bTouchByFinger)
			{
				EndTouch(m_vecLastPos);
			}
			m_bPinching = false;
			UpdateMouse();
		}
	}

	private void UpdateTouch()
	{
		Touch first = Input.GetTouch(0);
		Vector3 firstPos = first.position;

		// Two fingers pinch, unless a UI element took the touch as its own.
		if (Input.touchCount >= 2 && !IsMultiTouchConfirmState)
		{
			Touch second = Input.GetTouch(1);
			float distance = Vector2.Distance(first.position, second.position);

			if (!m_bPinching)
			{
				m_bPinching = true;
				m_fPinchLastDistance = distance;
				FirstPinchPosToScreen = firstPos;
				if (!m_bTouching)
				{
					m_bTouchByFinger = true;
					BeginTouch(firstPos, IsPointerOverUI(first.fingerId));
				}
				// A pinch is never a tap, a drag or a long touch of the first finger.
				m_bMoved = true;
				m_bLongTouched = true;
				return;
			}

			float offset = distance - m_fPinchLastDistance;
			m_fPinchLastDistance = distance;
			FirstPinchPosToScreen = firstPos;
			m_vecLastPos = firstPos;

			if (offset != 0f)
			{
				NotifyPinch(offset, PINCH_ZOOM_SPEED, m_bFirstTouchedUI);
			}
			return;
		}
		if (m_bPinching)
		{
			// The finger left after a pinch goes on from where it is, without a jump.
			m_bPinching = false;
			m_vecLastPos = firstPos;
		}

		switch (first.phase)
		{
			case TouchPhase.Began:
				m_bTouchByFinger = true;
				BeginTouch(firstPos, IsPointerOverUI(first.fingerId));
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				// A gesture starts only with a finger going down: one still held after its gesture
				// was canceled is left alone until it is lifted.
				if (m_bTouching)
				{
					HoldTouch(firstPos);
				}
				break;
			case TouchPhase.Ended:
				if (m_bTouching)
				{
					HoldTouch(firstPos);
					EndTouch(firstPos);
				}
				break;
			case TouchPhase.Canceled:
				if (m_bTouching)
				{
					CancelTouch(firstPos);
				}
				break;
		}
	}

	private void UpdateMouse()
	{
		Vector3 mousePos = Input.mousePosition;

		if (Input.GetMouseButtonDown(0))
		{
			m_bTouchByFinger = false;
			BeginTouch(mousePos, IsPointerOverUI(-1));
		}
		else if (Input.GetMouseButton(0) && m_bTouching)
		{
			HoldTouch(mousePos);
		}

		// A press and release within one frame is a tap too.
		if (Input.GetMouseButtonUp(0) && m_bTouching)
		{
			HoldTouch(mousePos);
			EndTouch(mousePos);
		}
	}
	#endregion

	#region Gesture
	private void BeginTouch(Vector3 pos, bool isFirstTouchedUI)
	{
		m_bTouching = true;
		m_bFirstTouchedUI = isFirstTouchedUI;
		m_bMoved = false;
		m_bLongTouched = false;
		m_fTouchTime = 0f;
		m_vecBeganPos = pos;
		m_vecLastPos = pos;

		foreach (ITouchEvent listener in g_ltTouchEvent.ToArray())
		{
			listener.OnTouchBegan(pos, isFirstTouchedUI);
		}
	}

	/// <summary>
	/// The finger is down at pos: a move once it has left the drag threshold around where it began,
	/// a hold otherwise, and a long touch once held still long enough.
	/// </summary>
	private void HoldTouch(Vector3 pos)
	{
		m_fTouchTime += Time.deltaTime;

		if (!m_bMoved)
		{
			float threshold = null != EventSystem.current ? EventSystem.current.pixelDragThreshold : 0f;
			if (Vector2.Distance(pos, m_vecBeganPos) > threshold)
			{
				m_bMoved = true;
			}
		}

		if (m_bMoved && pos != m_vecLastPos)
		{
			Vector3 lastPos = m_vecLastPos;
			m_vecLastPos = pos;

			UpdateCursorFollow(pos);

			foreach (ITouchEvent listener in g_ltTouchEvent.ToArray())
			{
				listener.OnTouchMoved(lastPos, pos, m_bFirstTouchedUI);
			}
			return;
		}

		foreach (ITouchEvent listener in g_ltTouchEvent.ToArray())
		{
			listener.OnTouchStationary(pos, m_fTouchTime, m_bFirstTouchedUI);
		}

		if (!m_bMoved && !m_bLongTouched && m_fTouchTime >= LONG_TOUCH_TIME)
		{
			m_bLongTouched = true;

			foreach (ITouchEvent listener in g_ltTouchEvent.ToArray())
			{
				listener.OnLongTouched(pos, m_bFirstTouchedUI);
			}
		}
	}

	/// <summary> Ended, then a click when the finger neither dragged nor was held long. </summary>
	private void EndTouch(Vector3 pos)
	{
		bool isClick = !m_bMoved && !m_bLongTouched;
		bool isFirstTouchedUI = m_bFirstTouchedUI;
		m_bTouching = false;

		foreach (ITouchEvent listener in g_ltTouchEvent.ToArray())
		{
			listener.OnTouchEnded(pos, isFirstTouchedUI);
		}

		if (isClick)
		{
			foreach (ITouchEvent listener in g_ltTouchEvent.ToArray())
			{
				listener.OnClicked(pos, isFirstTouchedUI);
			}
		}

		ReleaseCursor();
	}

	private void CancelTouch(Vector3 pos)
	{
		m_bTouching = false;

		foreach (ITouchEvent listener in g_ltTouchEvent.ToArray())
		{
			listener.OnTouchCanceled(pos, m_bFirstTouchedUI);
		}

		ReleaseCursor();
	}

	/// <summary> A lifted finger ends the cursor mode and drops what it carried. </summary>
	private void ReleaseCursor()
	{
		IsMultiTouchConfirmState = false;
		CursorFollowGameObjectClear();
		CursorMode = ECursorMode.NORMAL;
	}

	private void NotifyPinch(float offset, float zoomSpeed, bool isFirstTouchedUI)
	{
		foreach (ITouchEvent listener in g_ltTouchEvent.ToArray())
		{
			listener.OnPinchUpdated(offset, zoomSpeed, isFirstTouchedUI);
		}

		foreach (IPinchEvent listener in g_ltPinchEvent.ToArray())
		{
			listener.OnPinchUpdated(offset, zoomSpeed, isFirstTouchedUI);
		}
	}

	private static bool IsPointerOverUI(int pointerId)
	{
		if (null == EventSystem.current)
			return false;

		return pointerId < 0 ? EventSystem.current.IsPointerOverGameObject() : EventSystem.current.IsPointerOverGameObject(pointerId);
	}
	#endregion
}
