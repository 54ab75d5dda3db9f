// Stand-in for the Unity engine's UnityEngine.UI.HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup
// and VerticalLayoutGroup (the engine can't be had here): the engine's row and column layout.
namespace UnityEngine.UI
{
	/// <summary> Places the children in a row or a column. </summary>
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		private float m_Spacing;
		private bool m_ChildForceExpandWidth = true;
		private bool m_ChildForceExpandHeight = true;
		private bool m_ChildControlWidth = true;
		private bool m_ChildControlHeight = true;
		private bool m_ChildScaleWidth;
		private bool m_ChildScaleHeight;
		private bool m_ReverseArrangement;

		#region Settings
		public float spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { SetProperty(ref m_ChildForceExpandWidth, value); } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { SetProperty(ref m_ChildForceExpandHeight, value); } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { SetProperty(ref m_ChildControlWidth, value); } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { SetProperty(ref m_ChildControlHeight, value); } }
		public bool childScaleWidth { get { return m_ChildScaleWidth; } set { SetProperty(ref m_ChildScaleWidth, value); } }
		public bool childScaleHeight { get { return m_ChildScaleHeight; } set { SetProperty(ref m_ChildScaleHeight, value); } }
		public bool reverseArrangement { get { return m_ReverseArrangement; } set { SetProperty(ref m_ReverseArrangement, value); } }
		#endregion

		#region Layout
		/// <summary> Sums (along the row) or takes the largest (across it) of the children's sizes. </summary>
		protected void CalcAlongAxis(int axis, bool isVertical)
		{
			float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
			bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
			bool useScale = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
			bool childForceExpandSize = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;

			float totalMin = combinedPadding;
			float totalPreferred = combinedPadding;
			float totalFlexible = 0;
			bool alongOtherAxis = isVertical ^ (axis == 1);
			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform child = rectChildren[i];
				float min, preferred, flexible;
				GetChildSizes(child, axis, controlSize, childForceExpandSize, out min, out preferred, out flexible);
				if (useScale)
				{
					float scaleFactor = child.localScale[axis];
					min *= scaleFactor;
					preferred *= scaleFactor;
					flexible *= scaleFactor;
				}
				if (alongOtherAxis)
				{
					totalMin = Mathf.Max(min + combinedPadding, totalMin);
					totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
					totalFlexible = Mathf.Max(flexible, totalFlexible);
				}
				else
				{
					totalMin += min + spacing;
					totalPreferred += preferred + spacing;
					totalFlexible += flexible;
				}
			}
			if (!alongOtherAxis && rectChildren.Count > 0)
			{
				totalMin -= spacing;
				totalPreferred -= spacing;
			}
			totalPreferred = Mathf.Max(totalMin, totalPreferred);
			SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
		}

		/// <summary> Places (and, when controlling sizes, sizes) the children on an axis. </summary>
		protected void SetChildrenAlongAxis(int axis, bool isVertical)
		{
			float size = rectTransform.rect.size[axis];
			bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
			bool useScale = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
			bool childForceExpandSize = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
			float alignmentOnAxis = GetAlignmentOnAxis(axis);
			bool alongOtherAxis = isVertical ^ (axis == 1);
			int count = rectChildren.Count;

			if (alongOtherAxis)
			{
				float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
				for (int n = 0; n < count; n++)
				{
					RectTransform child = rectChildren[m_ReverseArrangement ? count - 1 - n : n];
					float min, preferred, flexible;
					GetChildSizes(child, axis, controlSize, childForceExpandSize, out min, out preferred, out flexible);
					float scaleFactor = useScale ? child.localScale[axis] : 1f;
					float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
					float startOffset = GetStartOffset(axis, requiredSpace * scaleFactor);
					if (controlSize)
					{
						SetChildAlongAxisWithScale(child, axis, startOffset, requiredSpace, scaleFactor);
					}
					else
					{
						float offsetInCell = (requiredSpace - child.sizeDelta[axis]) * alignmentOnAxis;
						SetChildAlongAxisWithScale(child, axis, startOffset + offsetInCell, scaleFactor);
					}
				}
				return;
			}

			float pos = axis == 0 ? padding.left : padding.top;
			float itemFlexibleMultiplier = 0;
			float surplusSpace = size - GetTotalPreferredSize(axis);
			if (surplusSpace > 0)
			{
				if (GetTotalFlexibleSize(axis) == 0)
					pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
				else if (GetTotalFlexibleSize(axis) > 0)
					itemFlexibleMultiplier = surplusSpace / GetTotalFlexibleSize(axis);
			}

			float minMaxLerp = 0;
			if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
				minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));

			for (int n = 0; n < count; n++)
			{
				RectTransform child = rectChildren[m_ReverseArrangement ? count - 1 - n : n];
				float min, preferred, flexible;
				GetChildSizes(child, axis, controlSize, childForceExpandSize, out min, out preferred, out flexible);
				float scaleFactor = useScale ? child.localScale[axis] : 1f;
				float childSize = Mathf.Lerp(min, preferred, minMaxLerp);
				childSize += flexible * itemFlexibleMultiplier;
				if (controlSize)
				{
					SetChildAlongAxisWithScale(child, axis, pos, childSize, scaleFactor);
				}
				else
				{
					float offsetInCell = (childSize - child.sizeDelta[axis]) * alignmentOnAxis;
					SetChildAlongAxisWithScale(child, axis, pos + offsetInCell, scaleFactor);
				}
				pos += childSize * scaleFactor + spacing;
			}
		}

		/// <summary> A child's sizes: its layout sizes when controlled, else its current size. </summary>
		private void GetChildSizes(RectTransform child, int axis, bool controlSize, bool childForceExpand, out float min, out float preferred, out float flexible)
		{
			if (!controlSize)
			{
				min = child.sizeDelta[axis];
				preferred = min;
				flexible = 0;
			}
			else
			{
				min = LayoutUtility.GetMinSize(child, axis);
				preferred = LayoutUtility.GetPreferredSize(child, axis);
				flexible = LayoutUtility.GetFlexibleSize(child, axis);
			}
			if (childForceExpand)
				flexible = Mathf.Max(flexible, 1);
		}
		#endregion
	}

	/// <summary> Places the children in a row. </summary>
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void CalculateLayoutInputHorizontal()
		{
			base.CalculateLayoutInputHorizontal();
			CalcAlongAxis(0, false);
		}

		public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }
		public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
		public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
	}

	/// <summary> Places the children in a column. </summary>
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void CalculateLayoutInputHorizontal()
		{
			base.CalculateLayoutInputHorizontal();
			CalcAlongAxis(0, true);
		}

		public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }
		public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
		public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
	}
}
