// Stand-in for the Unity engine's UnityEngine.EventSystems event data classes (the engine can't be had here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	#region AbstractEventData
	/// <summary> Event data that a handler can mark as used. </summary>
	public abstract class AbstractEventData
	{
		protected bool m_Used;

		/// <summary> True once a handler has used the event. </summary>
		public virtual bool used { get { return m_Used; } }

		public virtual void Reset() { m_Used = false; }
		public virtual void Use() { m_Used = true; }
	}
	#endregion

	#region BaseEventData
	/// <summary> Event data tied to an event system. </summary>
	public class BaseEventData : AbstractEventData
	{
		private readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}

		/// <summary> The object the event system has selected. </summary>
		public GameObject selectedObject
		{
			get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
			set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}
	#endregion

	#region PointerEventData
	/// <summary> Data of one pointer (touch or mouse) event. </summary>
	public class PointerEventData : BaseEventData
	{
		/// <summary> The mouse button the event came from (touches count as Left). </summary>
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		/// <summary> State of a button during the frame. </summary>
		public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			eligibleForClick = false;
			pointerId = -1;
			position = Vector2.zero;
			delta = Vector2.zero;
			pressPosition = Vector2.zero;
			clickTime = 0f;
			clickCount = 0;
			scrollDelta = Vector2.zero;
			useDragThreshold = true;
			dragging = false;
			button = InputButton.Left;
		}

		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }

		private GameObject m_PointerPress;

		/// <summary> The object that received the press; setting it keeps the previous one as lastPress. </summary>
		public GameObject pointerPress
		{
			get { return m_PointerPress; }
			set
			{
				if (m_PointerPress == value)
					return;
				lastPress = m_PointerPress;
				m_PointerPress = value;
			}
		}

		/// <summary> The camera of the raycaster that the current hit came from. </summary>
		public Camera enterEventCamera
		{
			get { return pointerCurrentRaycast.module == null ? null : pointerCurrentRaycast.module.eventCamera; }
		}

		/// <summary> The camera of the raycaster that the press hit came from. </summary>
		public Camera pressEventCamera
		{
			get { return pointerPressRaycast.module == null ? null : pointerPressRaycast.module.eventCamera; }
		}

		/// <summary> True when the pointer moved since the last event. </summary>
		public bool IsPointerMoving()
		{
			return delta.sqrMagnitude > 0f;
		}

		/// <summary> True when the scroll wheel moved. </summary>
		public bool IsScrolling()
		{
			return scrollDelta.sqrMagnitude > 0f;
		}
	}
	#endregion
}
