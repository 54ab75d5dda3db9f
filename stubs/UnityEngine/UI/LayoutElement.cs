// Stand-in for the Unity engine's UnityEngine.UI.LayoutElement (the engine can't be had here): sizes an
// object asks of its layout group, over those of its other components (priority 1).

namespace UnityEngine.UI
{
	/// <summary> Overrides the layout sizes of its object (-1: not set). </summary>
	public class LayoutElement : EventSystems.UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		private bool m_IgnoreLayout;
		private float m_MinWidth = -1;
		private float m_MinHeight = -1;
		private float m_PreferredWidth = -1;
		private float m_PreferredHeight = -1;
		private float m_FlexibleWidth = -1;
		private float m_FlexibleHeight = -1;
		private int m_LayoutPriority = 1;

		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; SetDirty(); } }
		public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; SetDirty(); } }
		public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; SetDirty(); } }
		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; SetDirty(); } }
		public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; SetDirty(); } }
		public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; SetDirty(); } }
		public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; SetDirty(); } }
		public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; SetDirty(); } }

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		protected void SetDirty()
		{
			if (!IsActive())
				return;
			LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetDirty();
		}

		protected override void OnDisable()
		{
			LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
			base.OnDisable();
		}
	}
}
