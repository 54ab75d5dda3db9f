// Stand-in for the Unity engine's UnityEngine.UI.ContentSizeFitter (the engine can't be had here): sizes
// its own rectangle to its layout's min or preferred size during layout.

namespace UnityEngine.UI
{
	/// <summary> Sizes its RectTransform to its content. </summary>
	public class ContentSizeFitter : EventSystems.UIBehaviour, ILayoutSelfController
	{
		/// <summary> How an axis is sized. </summary>
		public enum FitMode { Unconstrained, MinSize, PreferredSize }

		private FitMode m_HorizontalFit = FitMode.Unconstrained;
		private FitMode m_VerticalFit = FitMode.Unconstrained;

		public FitMode horizontalFit { get { return m_HorizontalFit; } set { if (m_HorizontalFit == value) return; m_HorizontalFit = value; SetDirty(); } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { if (m_VerticalFit == value) return; m_VerticalFit = value; SetDirty(); } }

		private RectTransform rectTransform { get { return transform as RectTransform; } }

		private void HandleSelfFittingAlongAxis(int axis)
		{
			FitMode fitting = axis == 0 ? m_HorizontalFit : m_VerticalFit;
			if (fitting == FitMode.Unconstrained)
				return;
			float size = fitting == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis);
			rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
		}

		public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }
		public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }

		protected void SetDirty()
		{
			if (!IsActive())
				return;
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetDirty();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			SetDirty();
		}
	}
}
