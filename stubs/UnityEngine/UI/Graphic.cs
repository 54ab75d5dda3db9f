// Stand-in for the Unity engine's UnityEngine.UI.Graphic (the engine can't be had here): keeps colour,
// material and raycast settings, builds its mesh through OnPopulateMesh and the mesh modifiers when it
// changes, and answers raycasts through the CanvasGroups, masks and canvases above it.

namespace UnityEngine.UI
{
	/// <summary> Base of every drawn UI element. </summary>
	public abstract class Graphic : EventSystems.UIBehaviour
	{
		private static Material s_DefaultUI;

		protected Material m_Material;
		private Color m_Color = Color.white;
		private bool m_RaycastTarget = true;
		private CanvasRenderer m_CanvasRenderer;

		#region Material
		/// <summary> The material UI graphics use when none is set. </summary>
		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
				{
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
					s_DefaultUI.name = "Default UI Material";
				}
				return s_DefaultUI;
			}
		}

		/// <summary> The material of this graphic when none is set. </summary>
		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

		/// <summary> The set material, or the default one. </summary>
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set
			{
				if (m_Material == value)
					return;
				m_Material = value;
				SetMaterialDirty();
			}
		}

		/// <summary> The material drawn with. </summary>
		public virtual Material materialForRendering { get { return material; } }
		#endregion

		#region Properties
		/// <summary> Base colour of the graphic. </summary>
		public virtual Color color
		{
			get { return m_Color; }
			set
			{
				if (m_Color == value)
					return;
				m_Color = value;
				SetVerticesDirty();
			}
		}

		/// <summary> Whether the graphic takes UI raycasts. </summary>
		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		/// <summary> The graphic's RectTransform. </summary>
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary> The nearest enabled canvas at or above the graphic. </summary>
		public Canvas canvas
		{
			get
			{
				Transform t = transform;
				while (t != null)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.isActiveAndEnabled)
						return c;
					t = t.parent;
				}
				return null;
			}
		}

		/// <summary> The renderer that keeps the graphic's tint (added on first use). </summary>
		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
					if (m_CanvasRenderer == null)
						m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				}
				return m_CanvasRenderer;
			}
		}
		#endregion

		#region Dirty
		/// <summary> Marks layout, mesh and material for rebuilding. </summary>
		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
			SetMaterialDirty();
		}

		/// <summary> Queues a layout rebuild of the graphic's layout root. </summary>
		public virtual void SetLayoutDirty()
		{
			if (!IsActive())
				return;
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}

		/// <summary> Queues the mesh to be built again at the end of the frame. </summary>
		public virtual void SetVerticesDirty()
		{
			if (!IsActive())
				return;
			CanvasUpdateRegistry.RegisterGraphicRebuild(this);
		}

		/// <summary> Nothing is drawn, so a material change needs no rebuild. </summary>
		public virtual void SetMaterialDirty() { }

		/// <summary> Builds the mesh: OnPopulateMesh, then every IMeshModifier on the object. </summary>
		internal void RebuildMesh()
		{
			using (VertexHelper vh = new VertexHelper())
			{
				OnPopulateMesh(vh);
				Component[] components = GetComponents<Component>();
				for (int i = 0; i < components.Length; i++)
				{
					IMeshModifier modifier = components[i] as IMeshModifier;
					if (modifier != null)
						modifier.ModifyMesh(vh);
				}
				canvasRenderer.vertexCount = vh.currentVertCount;
			}
		}

		/// <summary> Fills the mesh: by default one quad over the rectangle in the graphic's colour. </summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = GetPixelAdjustedRect();
			Color32 color32 = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), color32, new Vector4(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), color32, new Vector4(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), color32, new Vector4(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), color32, new Vector4(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		/// <summary> The rectangle the mesh covers (no pixel snapping here). </summary>
		public Rect GetPixelAdjustedRect()
		{
			return rectTransform.rect;
		}
		#endregion

		#region Messages
		protected override void OnEnable()
		{
			base.OnEnable();
			SetAllDirty();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			SetLayoutDirty();
			SetVerticesDirty();
		}

		protected override void OnTransformParentChanged()
		{
			SetAllDirty();
		}
		#endregion

		#region Size and fades
		/// <summary> Sizes the rectangle to the graphic's content (nothing for a plain graphic). </summary>
		public virtual void SetNativeSize() { }

		/// <summary> Fades the renderer's tint to a colour; nothing is drawn, so the end value applies at once. </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
		}

		/// <summary> Fades the renderer's tint (its rgb, its alpha or both) to a colour; the end value applies at once. </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			if (!useRGB && !useAlpha)
				return;
			Color current = canvasRenderer.GetColor();
			Color target = targetColor;
			if (!useRGB)
				target = new Color(current.r, current.g, current.b, targetColor.a);
			else if (!useAlpha)
				target = new Color(targetColor.r, targetColor.g, targetColor.b, current.a);
			canvasRenderer.SetColor(target);
		}

		/// <summary> Fades the renderer's alpha; the end value applies at once. </summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}
		#endregion

		#region Raycast
		/// <summary>
		/// Whether a raycast at the screen point reaches this graphic: every ICanvasRaycastFilter above it
		/// (CanvasGroups, masks) must pass, up to a group that ignores its parents or a canvas that sorts on its own.
		/// </summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled)
				return false;

			Transform t = transform;
			bool ignoreParentGroups = false;
			bool continueTraversal = true;
			while (t != null)
			{
				Component[] components = t.GetComponents<Component>();
				for (int i = 0; i < components.Length; i++)
				{
					Canvas c = components[i] as Canvas;
					if (c != null && c.overrideSorting)
						continueTraversal = false;

					ICanvasRaycastFilter filter = components[i] as ICanvasRaycastFilter;
					if (filter == null)
						continue;
					Behaviour behaviour = components[i] as Behaviour;
					if (behaviour != null && !behaviour.isActiveAndEnabled)
						continue;

					CanvasGroup group = components[i] as CanvasGroup;
					if (group != null)
					{
						if (!ignoreParentGroups && group.ignoreParentGroups)
						{
							ignoreParentGroups = true;
							if (!filter.IsRaycastLocationValid(sp, eventCamera))
								return false;
						}
						else if (!ignoreParentGroups && !filter.IsRaycastLocationValid(sp, eventCamera))
							return false;
					}
					else if (!filter.IsRaycastLocationValid(sp, eventCamera))
						return false;
				}
				if (!continueTraversal)
					break;
				t = t.parent;
			}
			return true;
		}
		#endregion
	}

	/// <summary> A graphic that masks can clip. </summary>
	public abstract class MaskableGraphic : Graphic
	{
		private bool m_Maskable = true;

		/// <summary> Whether masks above it clip this graphic. </summary>
		public bool maskable
		{
			get { return m_Maskable; }
			set { m_Maskable = value; }
		}

		/// <summary> The material after masking; nothing is drawn, so it is the base material. </summary>
		public virtual Material GetModifiedMaterial(Material baseMaterial)
		{
			return baseMaterial;
		}
	}
}
