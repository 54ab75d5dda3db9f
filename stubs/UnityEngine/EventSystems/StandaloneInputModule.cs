// Stand-in for the Unity engine's UnityEngine.EventSystems.BaseInputModule and StandaloneInputModule
// (the engine can't be had here): each frame, before the scripts' Update, the event system's module
// reads Input's touches (the mouse when there are none), raycasts each pointer and sends the UI its
// pointer events as the engine's module does: enter and exit, down, up and click, the potential
// drag, begin drag, drag, drop and end drag.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary> Base of the modules that turn input into UI events. </summary>
	public abstract class BaseInputModule : UIBehaviour
	{
		/// <summary> Reads the input and sends the events of this frame. </summary>
		public abstract void Process();

		/// <summary> True when the pointer is over a UI object. </summary>
		public virtual bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}
	}

	/// <summary> The touch and mouse module of the engine. </summary>
	public class StandaloneInputModule : BaseInputModule
	{
		private const int MOUSE_LEFT_ID = -1;
		private const float CLICK_TIME = 0.3f;

		private readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();
		private readonly List<RaycastResult> m_RaycastResults = new List<RaycastResult>();

		/// <summary>
		/// Stand-in only, set by the host: the object that the next press lands on, as the host's
		/// finger is put on a named element (blank art has no layout to raycast against). Cleared
		/// by that press.
		/// </summary>
		public static GameObject pressTarget { get; set; }

		/// <summary>
		/// Stand-in only, set by the host: a named element that the finger is moved onto, and the
		/// point where it is: a raycast there finds it first, as it would find the element's art.
		/// </summary>
		public static GameObject overTarget { get; set; }
		public static Vector2 overPoint { get; set; }

		public override bool IsPointerOverGameObject(int pointerId)
		{
			PointerEventData data;
			return m_PointerData.TryGetValue(pointerId, out data) && data.pointerEnter != null;
		}

		public override void Process()
		{
			EventSystem eventSystem = GetComponent<EventSystem>();
			if (eventSystem == null)
				return;

			if (Input.touchCount > 0)
			{
				Touch[] touches = Input.touches;
				for (int i = 0; i < touches.Length; i++)
				{
					Touch touch = touches[i];
					bool released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
					ProcessPointer(eventSystem, touch.fingerId, touch.position, touch.phase == TouchPhase.Began, released);
					if (released)
						m_PointerData.Remove(touch.fingerId);
				}
				return;
			}
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) || m_PointerData.ContainsKey(MOUSE_LEFT_ID))
			{
				ProcessPointer(eventSystem, MOUSE_LEFT_ID, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0));
			}
		}

		#region Pointer
		private void ProcessPointer(EventSystem eventSystem, int pointerId, Vector2 position, bool pressed, bool released)
		{
			PointerEventData data;
			if (!m_PointerData.TryGetValue(pointerId, out data))
			{
				data = new PointerEventData(eventSystem);
				data.pointerId = pointerId;
				data.position = position;
				m_PointerData[pointerId] = data;
			}
			data.Reset();
			data.delta = pressed ? Vector2.zero : position - data.position;
			data.position = position;
			data.button = PointerEventData.InputButton.Left;

			eventSystem.RaycastAll(data, m_RaycastResults);
			RaycastResult hit = new RaycastResult();
			for (int i = 0; i < m_RaycastResults.Count; i++)
			{
				if (m_RaycastResults[i].gameObject != null)
				{
					hit = m_RaycastResults[i];
					break;
				}
			}
			if (pressed && pressTarget != null)
			{
				hit = new RaycastResult { gameObject = pressTarget, screenPosition = position };
				pressTarget = null;
			}
			data.pointerCurrentRaycast = hit;
			m_RaycastResults.Clear();

			GameObject currentOverGo = hit.gameObject;
			if (pressed)
			{
				ProcessPress(eventSystem, data, currentOverGo);
			}
			if (released)
			{
				ProcessRelease(data, currentOverGo);
				return;
			}
			if (!pressed)
			{
				HandlePointerExitAndEnter(data, currentOverGo);
			}
			ProcessDrag(eventSystem, data);
		}

		private void ProcessPress(EventSystem eventSystem, PointerEventData data, GameObject currentOverGo)
		{
			data.eligibleForClick = true;
			data.delta = Vector2.zero;
			data.dragging = false;
			data.useDragThreshold = true;
			data.pressPosition = data.position;
			data.pointerPressRaycast = data.pointerCurrentRaycast;

			// A press outside the selection's handler deselects it.
			GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
			if (selectHandler != eventSystem.currentSelectedGameObject)
				eventSystem.SetSelectedGameObject(null, data);

			HandlePointerExitAndEnter(data, currentOverGo);

			GameObject newPressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.pointerDownHandler);
			if (newPressed == null)
				newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);

			float time = Time.unscaledTime;
			if (newPressed == data.lastPress && time - data.clickTime < CLICK_TIME)
				data.clickCount++;
			else
				data.clickCount = 1;
			data.clickTime = time;

			data.pointerPress = newPressed;
			data.rawPointerPress = currentOverGo;
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);
			if (data.pointerDrag != null)
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
		}

		private void ProcessRelease(PointerEventData data, GameObject currentOverGo)
		{
			ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);

			GameObject pointerUpHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
			if (data.pointerPress != null && data.pointerPress == pointerUpHandler && data.eligibleForClick)
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
			else if (data.pointerDrag != null && data.dragging)
				ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.dropHandler);

			data.eligibleForClick = false;
			data.pointerPress = null;
			data.rawPointerPress = null;

			if (data.pointerDrag != null && data.dragging)
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
			data.dragging = false;
			data.pointerDrag = null;

			HandlePointerExitAndEnter(data, null);
		}

		/// <summary> A drag starts once the pointer leaves the drag threshold around the press. </summary>
		private void ProcessDrag(EventSystem eventSystem, PointerEventData data)
		{
			if (!data.IsPointerMoving() || data.pointerDrag == null)
				return;

			if (!data.dragging && (!data.useDragThreshold || (data.pressPosition - data.position).sqrMagnitude >= eventSystem.pixelDragThreshold * eventSystem.pixelDragThreshold))
			{
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
				data.dragging = true;
			}

			if (data.dragging)
			{
				// A drag is no click: the pressed object is let go.
				if (data.pointerPress != data.pointerDrag)
				{
					ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
					data.eligibleForClick = false;
					data.pointerPress = null;
					data.rawPointerPress = null;
				}
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
			}
		}

		/// <summary> Exit to the objects the pointer left, enter to those it came over (up to their common parent). </summary>
		private static void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnterTarget)
		{
			if (newEnterTarget == null || data.pointerEnter == null)
			{
				for (int i = 0; i < data.hovered.Count; i++)
					ExecuteEvents.Execute(data.hovered[i], data, ExecuteEvents.pointerExitHandler);
				data.hovered.Clear();
				if (newEnterTarget == null)
				{
					data.pointerEnter = null;
					return;
				}
			}
			if (data.pointerEnter == newEnterTarget)
				return;

			GameObject commonRoot = null;
			for (Transform t = newEnterTarget.transform; t != null && commonRoot == null; t = t.parent)
			{
				if (data.pointerEnter != null && data.pointerEnter.transform.IsChildOf(t))
					commonRoot = t.gameObject;
			}
			if (data.pointerEnter != null)
			{
				for (Transform t = data.pointerEnter.transform; t != null && (commonRoot == null || t.gameObject != commonRoot); t = t.parent)
				{
					ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
					data.hovered.Remove(t.gameObject);
				}
			}
			data.pointerEnter = newEnterTarget;
			for (Transform t = newEnterTarget.transform; t != null && t.gameObject != commonRoot; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
				data.hovered.Add(t.gameObject);
			}
		}
		#endregion
	}
}
