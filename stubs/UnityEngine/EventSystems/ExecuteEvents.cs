// Stand-in for the Unity engine's UnityEngine.EventSystems.ExecuteEvents (the engine can't be had here):
// calls a handler interface on the enabled components of a target object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary> Sends events to the handler components of objects. </summary>
	public static class ExecuteEvents
	{
		/// <summary> Calls one handler method with the event data. </summary>
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		#region Validate
		/// <summary> Casts the event data to the type a handler expects. </summary>
		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T result = data as T;
			if (result == null)
				throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data == null ? "null" : data.GetType().ToString(), typeof(T)));
			return result;
		}
		#endregion

		#region Event functions
		private static readonly EventFunction<IPointerEnterHandler> s_PointerEnterHandler = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IPointerExitHandler> s_PointerExitHandler = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IInitializePotentialDragHandler> s_InitializePotentialDragHandler = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IBeginDragHandler> s_BeginDragHandler = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IDragHandler> s_DragHandler = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IEndDragHandler> s_EndDragHandler = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IDropHandler> s_DropHandler = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<IScrollHandler> s_ScrollHandler = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
		private static readonly EventFunction<ISelectHandler> s_SelectHandler = (h, d) => h.OnSelect(d);
		private static readonly EventFunction<IDeselectHandler> s_DeselectHandler = (h, d) => h.OnDeselect(d);
		private static readonly EventFunction<ISubmitHandler> s_SubmitHandler = (h, d) => h.OnSubmit(d);
		private static readonly EventFunction<ICancelHandler> s_CancelHandler = (h, d) => h.OnCancel(d);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return s_PointerEnterHandler; } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return s_PointerExitHandler; } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDownHandler; } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUpHandler; } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClickHandler; } }
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return s_InitializePotentialDragHandler; } }
		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDragHandler; } }
		public static EventFunction<IDragHandler> dragHandler { get { return s_DragHandler; } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDragHandler; } }
		public static EventFunction<IDropHandler> dropHandler { get { return s_DropHandler; } }
		public static EventFunction<IScrollHandler> scrollHandler { get { return s_ScrollHandler; } }
		public static EventFunction<ISelectHandler> selectHandler { get { return s_SelectHandler; } }
		public static EventFunction<IDeselectHandler> deselectHandler { get { return s_DeselectHandler; } }
		public static EventFunction<ISubmitHandler> submitHandler { get { return s_SubmitHandler; } }
		public static EventFunction<ICancelHandler> cancelHandler { get { return s_CancelHandler; } }
		#endregion

		#region Execute
		/// <summary>
		/// The target's components that take the event: those implementing T, and, for behaviours,
		/// only the enabled ones on an active object.
		/// </summary>
		private static List<T> GetEventList<T>(GameObject go) where T : IEventSystemHandler
		{
			List<T> results = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return results;

			Component[] components = go.GetComponents<Component>();
			for (int i = 0; i < components.Length; i++)
			{
				if (ShouldSendToComponent<T>(components[i]))
					results.Add((T)(IEventSystemHandler)components[i]);
			}
			return results;
		}

		private static bool ShouldSendToComponent<T>(Component component) where T : IEventSystemHandler
		{
			if (component == null || !(component is T))
				return false;

			Behaviour behaviour = component as Behaviour;
			if (behaviour != null)
				return behaviour.isActiveAndEnabled;
			return true;
		}

		/// <summary>
		/// Calls the handler on every component of the target that takes it, in component order.
		/// Returns true when at least one component handled it. A handler's exception is logged, as the engine does.
		/// </summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = GetEventList<T>(target);
			for (int i = 0; i < handlers.Count; i++)
			{
				try
				{
					functor(handlers[i], eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		/// <summary> Sends the event to the first object, from root up through its parents, that takes it. </summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			Transform t = root == null ? null : root.transform;
			while (t != null)
			{
				if (Execute(t.gameObject, eventData, callbackFunction))
					return t.gameObject;
				t = t.parent;
			}
			return null;
		}

		/// <summary> True when a component of the object takes the event. </summary>
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return GetEventList<T>(go).Count != 0;
		}

		/// <summary> The first object, from root up through its parents, that takes the event. </summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			Transform t = root == null ? null : root.transform;
			while (t != null)
			{
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
				t = t.parent;
			}
			return null;
		}
		#endregion
	}
}
