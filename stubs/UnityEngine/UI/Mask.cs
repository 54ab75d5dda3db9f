// Stand-in for the Unity engine's UnityEngine.UI.Mask and RectMask2D (the engine can't be had here): they
// draw nothing, and refuse UI raycasts outside their rectangle, as the engine does.

namespace UnityEngine.UI
{
	/// <summary> Clips its children to its graphic. </summary>
	public class Mask : EventSystems.UIBehaviour, ICanvasRaycastFilter
	{
		private bool m_ShowMaskGraphic = true;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary> Whether the mask's own graphic is drawn. </summary>
		public bool showMaskGraphic
		{
			get { return m_ShowMaskGraphic; }
			set { m_ShowMaskGraphic = value; }
		}

		/// <summary> The graphic that gives the mask's shape. </summary>
		public Graphic graphic { get { return GetComponent<Graphic>(); } }

		/// <summary> True while the mask is active and has a graphic. </summary>
		public virtual bool MaskEnabled()
		{
			return IsActive() && graphic != null;
		}

		/// <summary> Raycasts pass only inside the mask's rectangle. </summary>
		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled)
				return true;
			return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
		}
	}

	/// <summary> Clips its children to its rectangle. </summary>
	public class RectMask2D : EventSystems.UIBehaviour, ICanvasRaycastFilter
	{
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary> The clipping rectangle in the mask's local space. </summary>
		public Rect canvasRect { get { return rectTransform.rect; } }

		/// <summary> Raycasts pass only inside the mask's rectangle. </summary>
		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled)
				return true;
			return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
		}
	}
}
