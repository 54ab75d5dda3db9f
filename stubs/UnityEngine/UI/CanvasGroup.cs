// Stand-in for the Unity engine's UnityEngine.CanvasGroup (the engine can't be had here): keeps the
// group's alpha and flags; the UI raycast and Selectable read them.
namespace UnityEngine
{
	/// <summary> Alpha, interactability and raycast blocking for a UI subtree. </summary>
	public class CanvasGroup : Behaviour, ICanvasRaycastFilter
	{
		private float m_Alpha = 1f;

		/// <summary> Opacity of the group, 0..1. </summary>
		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		/// <summary> Whether the group's Selectables take input. </summary>
		public bool interactable { get; set; } = true;

		/// <summary> Whether the group's graphics take raycasts. </summary>
		public bool blocksRaycasts { get; set; } = true;

		/// <summary> Whether groups higher up are ignored. </summary>
		public bool ignoreParentGroups { get; set; }

		/// <summary> A raycast passes only while the group blocks raycasts. </summary>
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			return blocksRaycasts;
		}
	}
}
