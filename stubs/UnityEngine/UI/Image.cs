// Stand-in for the Unity engine's UnityEngine.UI.Image (the engine can't be had here): keeps the sprite
// and fill settings, sizes itself to the sprite, and builds a quad (cut to the fill for linear fills).
namespace UnityEngine.UI
{
	/// <summary> A UI image showing a sprite. </summary>
	public class Image : MaskableGraphic, ILayoutElement
	{
		#region Enums
		/// <summary> How the sprite fills the rectangle. </summary>
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		/// <summary> How a Filled image fills. </summary>
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
		public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
		public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }
		#endregion

		private Sprite m_Sprite;
		private Sprite m_OverrideSprite;
		private Type m_Type = Type.Simple;
		private bool m_PreserveAspect;
		private bool m_FillCenter = true;
		private FillMethod m_FillMethod = FillMethod.Radial360;
		private float m_FillAmount = 1f;
		private bool m_FillClockwise = true;
		private int m_FillOrigin;

		#region Properties
		/// <summary> The sprite shown. </summary>
		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (m_Sprite == value)
					return;
				m_Sprite = value;
				SetAllDirty();
			}
		}

		/// <summary> A sprite shown instead of sprite while set; reads back the active sprite. </summary>
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
			set
			{
				if (m_OverrideSprite == value)
					return;
				m_OverrideSprite = value;
				SetAllDirty();
			}
		}

		public Type type
		{
			get { return m_Type; }
			set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { if (m_PreserveAspect == value) return; m_PreserveAspect = value; SetVerticesDirty(); }
		}

		public bool fillCenter
		{
			get { return m_FillCenter; }
			set { if (m_FillCenter == value) return; m_FillCenter = value; SetVerticesDirty(); }
		}

		public FillMethod fillMethod
		{
			get { return m_FillMethod; }
			set { if (m_FillMethod == value) return; m_FillMethod = value; m_FillOrigin = 0; SetVerticesDirty(); }
		}

		/// <summary> How much of a Filled image shows, clamped to 0..1. </summary>
		public float fillAmount
		{
			get { return m_FillAmount; }
			set
			{
				float clamped = Mathf.Clamp01(value);
				if (m_FillAmount == clamped)
					return;
				m_FillAmount = clamped;
				SetVerticesDirty();
			}
		}

		public bool fillClockwise
		{
			get { return m_FillClockwise; }
			set { if (m_FillClockwise == value) return; m_FillClockwise = value; SetVerticesDirty(); }
		}

		/// <summary> Where the fill starts (an Origin* value of the fill method). </summary>
		public int fillOrigin
		{
			get { return m_FillOrigin; }
			set { if (m_FillOrigin == value) return; m_FillOrigin = value; SetVerticesDirty(); }
		}

		/// <summary> Sprite pixels per UI unit: the sprite's pixels per unit over the canvas's. </summary>
		public float pixelsPerUnit
		{
			get
			{
				float spritePixelsPerUnit = 100f;
				Sprite active = overrideSprite;
				if (active != null)
					spritePixelsPerUnit = active.pixelsPerUnit;
				float referencePixelsPerUnit = 100f;
				Canvas c = canvas;
				if (c != null)
					referencePixelsPerUnit = c.referencePixelsPerUnit;
				return referencePixelsPerUnit > 0f ? spritePixelsPerUnit / referencePixelsPerUnit : 1f;
			}
		}
		#endregion

		#region Size
		/// <summary> Sizes the rectangle to the active sprite's pixel size. </summary>
		public override void SetNativeSize()
		{
			Sprite active = overrideSprite;
			if (active == null)
				return;
			float ppu = pixelsPerUnit;
			float w = active.rect.width / ppu;
			float h = active.rect.height / ppu;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(w, h);
			SetAllDirty();
		}
		#endregion

		#region Mesh
		/// <summary> A quad over the rectangle (kept to the sprite's aspect when asked), cut to the fill for linear fills. </summary>
		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			toFill.Clear();
			Rect r = GetPixelAdjustedRect();
			Sprite active = overrideSprite;
			if (m_PreserveAspect && active != null && active.rect.height > 0f && r.height > 0f)
			{
				float spriteRatio = active.rect.width / active.rect.height;
				float rectRatio = r.width / r.height;
				if (spriteRatio > rectRatio)
				{
					float h = r.width / spriteRatio;
					r = new Rect(r.x, r.y + (r.height - h) * 0.5f, r.width, h);
				}
				else
				{
					float w = r.height * spriteRatio;
					r = new Rect(r.x + (r.width - w) * 0.5f, r.y, w, r.height);
				}
			}

			float u0 = 0f, v0 = 0f, u1 = 1f, v1 = 1f;
			if (m_Type == Type.Filled)
			{
				if (m_FillAmount <= 0f)
					return;
				if (m_FillMethod == FillMethod.Horizontal)
				{
					float w = r.width * m_FillAmount;
					if (m_FillOrigin == (int)OriginHorizontal.Right) { r = new Rect(r.xMax - w, r.y, w, r.height); u0 = 1f - m_FillAmount; }
					else { r = new Rect(r.x, r.y, w, r.height); u1 = m_FillAmount; }
				}
				else if (m_FillMethod == FillMethod.Vertical)
				{
					float h = r.height * m_FillAmount;
					if (m_FillOrigin == (int)OriginVertical.Top) { r = new Rect(r.x, r.yMax - h, r.width, h); v0 = 1f - m_FillAmount; }
					else { r = new Rect(r.x, r.y, r.width, h); v1 = m_FillAmount; }
				}
			}

			Color32 color32 = color;
			toFill.AddVert(new Vector3(r.xMin, r.yMin), color32, new Vector4(u0, v0));
			toFill.AddVert(new Vector3(r.xMin, r.yMax), color32, new Vector4(u0, v1));
			toFill.AddVert(new Vector3(r.xMax, r.yMax), color32, new Vector4(u1, v1));
			toFill.AddVert(new Vector3(r.xMax, r.yMin), color32, new Vector4(u1, v0));
			toFill.AddTriangle(0, 1, 2);
			toFill.AddTriangle(2, 3, 0);
		}
		#endregion

		#region ILayoutElement
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0f; } }

		/// <summary> The active sprite's width in UI units. </summary>
		public virtual float preferredWidth
		{
			get
			{
				Sprite active = overrideSprite;
				return active == null ? 0f : active.rect.width / pixelsPerUnit;
			}
		}

		public virtual float flexibleWidth { get { return -1f; } }
		public virtual float minHeight { get { return 0f; } }

		/// <summary> The active sprite's height in UI units. </summary>
		public virtual float preferredHeight
		{
			get
			{
				Sprite active = overrideSprite;
				return active == null ? 0f : active.rect.height / pixelsPerUnit;
			}
		}

		public virtual float flexibleHeight { get { return -1f; } }
		public virtual int layoutPriority { get { return 0; } }
		#endregion
	}
}
