// Stand-in for the Unity engine's UnityEngine.UI.LayoutGroup (the engine can't be had here): collects the
// active, not ignored child rectangles, reports its own sizes and places children from the top left,
// aligned by childAlignment inside the padding.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary> Base of the components that place their children. </summary>
	public abstract class LayoutGroup : EventSystems.UIBehaviour, ILayoutElement, ILayoutGroup
	{
		private RectOffset m_Padding = new RectOffset();
		private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
		private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

		private Vector2 m_TotalMinSize = Vector2.zero;
		private Vector2 m_TotalPreferredSize = Vector2.zero;
		private Vector2 m_TotalFlexibleSize = Vector2.zero;

		#region Settings
		/// <summary> Space kept free inside the edges. </summary>
		public RectOffset padding
		{
			get { return m_Padding; }
			set { SetProperty(ref m_Padding, value); }
		}

		/// <summary> Where the children sit when they need less room than there is. </summary>
		public TextAnchor childAlignment
		{
			get { return m_ChildAlignment; }
			set { SetProperty(ref m_ChildAlignment, value); }
		}

		protected RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary> The children this group places. </summary>
		protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

		/// <summary> Sets a setting and, when it changed, queues a layout rebuild. </summary>
		protected void SetProperty<T>(ref T currentValue, T newValue)
		{
			if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
				return;
			currentValue = newValue;
			SetDirty();
		}

		/// <summary> Queues a layout rebuild. </summary>
		protected void SetDirty()
		{
			if (!IsActive())
				return;
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}
		#endregion

		#region ILayoutElement
		/// <summary> Collects the active children that take part in the layout. </summary>
		public virtual void CalculateLayoutInputHorizontal()
		{
			m_RectChildren.Clear();
			for (int i = 0; i < rectTransform.childCount; i++)
			{
				RectTransform rect = rectTransform.GetChild(i) as RectTransform;
				if (rect == null || !rect.gameObject.activeInHierarchy)
					continue;
				bool ignored = false;
				Component[] components = rect.GetComponents<Component>();
				for (int c = 0; c < components.Length; c++)
				{
					ILayoutIgnorer ignorer = components[c] as ILayoutIgnorer;
					Behaviour behaviour = components[c] as Behaviour;
					if (ignorer != null && (behaviour == null || behaviour.isActiveAndEnabled) && ignorer.ignoreLayout)
					{
						ignored = true;
						break;
					}
				}
				if (!ignored)
					m_RectChildren.Add(rect);
			}
		}

		public abstract void CalculateLayoutInputVertical();

		public virtual float minWidth { get { return GetTotalMinSize(0); } }
		public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
		public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
		public virtual float minHeight { get { return GetTotalMinSize(1); } }
		public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
		public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
		public virtual int layoutPriority { get { return 0; } }
		#endregion

		#region ILayoutController
		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();
		#endregion

		#region Helpers
		protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
		protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
		protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

		/// <summary> Where children needing the given space start on an axis, by padding and alignment. </summary>
		protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
		{
			float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
			float availableSpace = rectTransform.rect.size[axis];
			float surplusSpace = availableSpace - requiredSpace;
			float alignmentOnAxis = GetAlignmentOnAxis(axis);
			return (axis == 0 ? padding.left : padding.top) + surplusSpace * alignmentOnAxis;
		}

		/// <summary> 0, 0.5 or 1: start, middle or end of the axis. </summary>
		protected float GetAlignmentOnAxis(int axis)
		{
			if (axis == 0)
				return ((int)childAlignment % 3) * 0.5f;
			return ((int)childAlignment / 3) * 0.5f;
		}

		protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
		{
			m_TotalMinSize[axis] = totalMin;
			m_TotalPreferredSize[axis] = totalPreferred;
			m_TotalFlexibleSize[axis] = totalFlexible;
		}

		/// <summary> Places a child at pos from the top left edge on an axis, keeping its size. </summary>
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
		{
			SetChildAlongAxisWithScale(rect, axis, pos, 1.0f);
		}

		protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float scaleFactor)
		{
			if (rect == null)
				return;
			rect.anchorMin = Vector2.up;
			rect.anchorMax = Vector2.up;
			Vector2 anchoredPosition = rect.anchoredPosition;
			anchoredPosition[axis] = (axis == 0)
				? (pos + rect.sizeDelta[axis] * rect.pivot[axis] * scaleFactor)
				: (-pos - rect.sizeDelta[axis] * (1f - rect.pivot[axis]) * scaleFactor);
			rect.anchoredPosition = anchoredPosition;
		}

		/// <summary> Places and sizes a child on an axis. </summary>
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			SetChildAlongAxisWithScale(rect, axis, pos, size, 1.0f);
		}

		protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float size, float scaleFactor)
		{
			if (rect == null)
				return;
			rect.anchorMin = Vector2.up;
			rect.anchorMax = Vector2.up;
			Vector2 sizeDelta = rect.sizeDelta;
			sizeDelta[axis] = size;
			rect.sizeDelta = sizeDelta;
			Vector2 anchoredPosition = rect.anchoredPosition;
			anchoredPosition[axis] = (axis == 0)
				? (pos + size * rect.pivot[axis] * scaleFactor)
				: (-pos - size * (1f - rect.pivot[axis]) * scaleFactor);
			rect.anchoredPosition = anchoredPosition;
		}
		#endregion

		#region Messages
		protected override void OnEnable()
		{
			base.OnEnable();
			SetDirty();
		}

		protected override void OnDisable()
		{
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			base.OnDisable();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();
			SetDirty();
		}

		protected virtual void OnTransformChildrenChanged()
		{
			SetDirty();
		}
		#endregion
	}
}
