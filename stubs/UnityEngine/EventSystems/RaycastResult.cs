// Stand-in for the Unity engine's UnityEngine.EventSystems.RaycastResult (the engine can't be had here).
namespace UnityEngine.EventSystems
{
	/// <summary> One hit of a UI raycast. </summary>
	public struct RaycastResult
	{
		private GameObject m_GameObject;

		/// <summary> The object that was hit. </summary>
		public GameObject gameObject
		{
			get { return m_GameObject; }
			set { m_GameObject = value; }
		}

		public BaseRaycaster module;
		public float distance;
		public float index;
		public int depth;
		public int sortingLayer;
		public int sortingOrder;
		public Vector3 worldPosition;
		public Vector3 worldNormal;
		public Vector2 screenPosition;

		/// <summary> True when the hit has a raycaster and an object. </summary>
		public bool isValid
		{
			get { return module != null && gameObject != null; }
		}

		/// <summary> Empties the hit. </summary>
		public void Clear()
		{
			this = default(RaycastResult);
		}

		public override string ToString()
		{
			return isValid ? "Name: " + gameObject.name + "\nmodule: " + module + "\ndistance: " + distance + "\ndepth: " + depth : string.Empty;
		}
	}
}
