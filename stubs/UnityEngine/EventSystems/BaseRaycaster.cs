// Stand-in for the Unity engine's UnityEngine.EventSystems.BaseRaycaster (the engine can't be had here):
// the enabled raycasters register themselves so the event system can ask each of them.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary> Base of the components that find what a pointer is over. </summary>
	public abstract class BaseRaycaster : UIBehaviour
	{
		private static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

		/// <summary> The enabled raycasters, in the order they were enabled. </summary>
		internal static List<BaseRaycaster> raycasters { get { return s_Raycasters; } }

		/// <summary> Adds to the list every hit at the pointer's position. </summary>
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

		/// <summary> The camera the hits are seen through (null for screen overlay). </summary>
		public abstract Camera eventCamera { get; }

		/// <summary> Sorting priority among raycasters (higher first). </summary>
		public virtual int sortOrderPriority { get { return int.MinValue; } }

		/// <summary> Render order priority among raycasters (higher first). </summary>
		public virtual int renderOrderPriority { get { return int.MinValue; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!s_Raycasters.Contains(this))
				s_Raycasters.Add(this);
		}

		protected override void OnDisable()
		{
			s_Raycasters.Remove(this);
			base.OnDisable();
		}
	}
}
