// Stand-in for the Unity engine's UnityEngine.EventSystems.EventSystem (the engine can't be had here):
// keeps the selection, asks the raycasters, and has its input module send the pointer events each frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary> Keeps the UI selection and hands pointer events to the UI. </summary>
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;
		private int m_DragThreshold = 10;

		#region Current
		/// <summary> The enabled event system of the scene (the last one enabled). </summary>
		public static EventSystem current
		{
			get
			{
				s_EventSystems.RemoveAll(e => e == null);
				return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
			}
			set
			{
				int index = s_EventSystems.IndexOf(value);
				if (index >= 0)
				{
					s_EventSystems.RemoveAt(index);
					s_EventSystems.Insert(0, value);
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Remove(this);
			s_EventSystems.Insert(0, this);
		}

		protected override void OnDisable()
		{
			s_EventSystems.Remove(this);
			base.OnDisable();
		}
		#endregion

		#region Settings
		/// <summary> Pixels a pointer must move before a drag starts. </summary>
		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		/// <summary> Whether navigation events (move, submit, cancel) are sent. </summary>
		public bool sendNavigationEvents { get; set; } = true;

		/// <summary> The object selected first when the system starts. </summary>
		public GameObject firstSelectedGameObject { get; set; }
		#endregion

		#region Selection
		/// <summary> The selected object. </summary>
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		/// <summary> True while a selection change is running. </summary>
		public bool alreadySelecting { get { return m_SelectionGuard; } }

		/// <summary> Selects an object: the old one gets OnDeselect, the new one OnSelect. </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}

			m_SelectionGuard = true;
			if (selected == m_CurrentSelected)
			{
				m_SelectionGuard = false;
				return;
			}

			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		/// <summary> Selects an object with blank event data. </summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}
		#endregion

		#region Pointer
		/// <summary> The module that reads the input: the first enabled one on this object. </summary>
		public BaseInputModule currentInputModule
		{
			get
			{
				foreach (BaseInputModule module in GetComponents<BaseInputModule>())
				{
					if (module.IsActive())
						return module;
				}
				return null;
			}
		}

		/// <summary> The module reads the input and sends the UI its pointer events. </summary>
		protected virtual void Update()
		{
			if (current != this)
				return;
			BaseInputModule module = currentInputModule;
			if (module != null)
				module.Process();
		}

		/// <summary> True when the mouse pointer is over a UI object. </summary>
		public bool IsPointerOverGameObject()
		{
			return IsPointerOverGameObject(-1);
		}

		/// <summary> True when that pointer (a finger id, -1 for the mouse) is over a UI object. </summary>
		public bool IsPointerOverGameObject(int pointerId)
		{
			BaseInputModule module = currentInputModule;
			return module != null && module.IsPointerOverGameObject(pointerId);
		}

		/// <summary> Asks every enabled raycaster and sorts the hits front to back. </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			List<BaseRaycaster> modules = BaseRaycaster.raycasters;
			for (int i = 0; i < modules.Count; ++i)
			{
				BaseRaycaster module = modules[i];
				if (module == null || !module.IsActive())
					continue;
				module.Raycast(eventData, raycastResults);
			}
			raycastResults.Sort(RaycastComparer);
			if (StandaloneInputModule.overTarget != null && (eventData.position - StandaloneInputModule.overPoint).sqrMagnitude < 1f)
			{
				raycastResults.Insert(0, new RaycastResult { gameObject = StandaloneInputModule.overTarget, screenPosition = eventData.position });
			}
		}

		private static int RaycastComparer(RaycastResult lhs, RaycastResult rhs)
		{
			if (lhs.module != rhs.module)
			{
				if (lhs.module.sortOrderPriority != rhs.module.sortOrderPriority)
					return rhs.module.sortOrderPriority.CompareTo(lhs.module.sortOrderPriority);
				if (lhs.module.renderOrderPriority != rhs.module.renderOrderPriority)
					return rhs.module.renderOrderPriority.CompareTo(lhs.module.renderOrderPriority);
			}
			if (lhs.sortingLayer != rhs.sortingLayer)
				return rhs.sortingLayer.CompareTo(lhs.sortingLayer);
			if (lhs.sortingOrder != rhs.sortingOrder)
				return rhs.sortingOrder.CompareTo(lhs.sortingOrder);
			if (lhs.depth != rhs.depth)
				return rhs.depth.CompareTo(lhs.depth);
			if (lhs.distance != rhs.distance)
				return lhs.distance.CompareTo(rhs.distance);
			return lhs.index.CompareTo(rhs.index);
		}
		#endregion

		public override string ToString()
		{
			return "Selected: " + currentSelectedGameObject;
		}
	}
}
