// Stand-in for the Unity engine's UnityEngine.Canvas (the engine can't be had here): keeps the canvas
// settings, and places a root canvas's RectTransform over the screen (overlay) or in front of its camera,
// as the engine does, so the UI's world positions are real.
namespace UnityEngine
{
	/// <summary> The root of a UI tree. </summary>
	public class Canvas : Behaviour
	{
		#region Settings
		/// <summary> Overlay, camera or world placement. </summary>
		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

		/// <summary> Order among canvases of the same sorting layer. </summary>
		public int sortingOrder { get; set; }

		/// <summary> Whether a nested canvas sorts on its own. </summary>
		public bool overrideSorting { get; set; }

		/// <summary> The camera of a ScreenSpaceCamera or WorldSpace canvas. </summary>
		public Camera worldCamera { get; set; }

		/// <summary> Distance from the camera of a ScreenSpaceCamera canvas. </summary>
		public float planeDistance { get; set; } = 100f;

		/// <summary> Sorting layer by name. </summary>
		public string sortingLayerName { get; set; } = "Default";

		/// <summary> Sorting layer by id. </summary>
		public int sortingLayerID { get; set; }

		/// <summary> Pixels per unit of sprites on this canvas. </summary>
		public float referencePixelsPerUnit { get; set; } = 100f;

		/// <summary> Whether the UI snaps to pixels. </summary>
		public bool pixelPerfect { get; set; }

		private float m_ScaleFactor = 1f;

		/// <summary> Scale of a screen-space canvas (the CanvasScaler sets it). </summary>
		public float scaleFactor
		{
			get { return m_ScaleFactor; }
			set { m_ScaleFactor = value > 0f ? value : 1f; }
		}
		#endregion

		#region Hierarchy
		/// <summary> The nearest enabled canvas above this one, or null. </summary>
		private Canvas parentCanvas
		{
			get
			{
				Transform t = transform.parent;
				while (t != null)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.enabled)
						return c;
					t = t.parent;
				}
				return null;
			}
		}

		/// <summary> True when no enabled canvas is above this one. </summary>
		public bool isRootCanvas { get { return parentCanvas == null; } }

		/// <summary> The topmost canvas of this tree. </summary>
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				Canvas parent = parentCanvas;
				while (parent != null)
				{
					root = parent;
					parent = parent.parentCanvas;
				}
				return root;
			}
		}
		#endregion

		#region Update
		/// <summary> Runs the pending layout and graphic rebuilds now. </summary>
		public static void ForceUpdateCanvases()
		{
			UnityEngine.UI.CanvasUpdateRegistry.PerformUpdate();
		}

		/// <summary>
		/// Places a screen-space canvas at the top of the scene: over the screen in pixels (overlay, or
		/// camera mode with no camera), or facing its camera at planeDistance, sized to the screen divided
		/// by scaleFactor. A canvas under another object is left where the code puts it, since blank
		/// placeholders carry no render mode of their own.
		/// </summary>
		internal void UpdateRootRect()
		{
			if (transform.parent != null || renderMode == RenderMode.WorldSpace)
				return;
			RectTransform rt = transform as RectTransform;
			if (rt == null)
				return;

			float width = Screen.width;
			float height = Screen.height;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.zero;
			rt.pivot = new Vector2(0.5f, 0.5f);
			rt.sizeDelta = new Vector2(width / m_ScaleFactor, height / m_ScaleFactor);

			Camera cam = worldCamera;
			if (renderMode == RenderMode.ScreenSpaceOverlay || cam == null)
			{
				rt.rotation = Quaternion.identity;
				rt.position = new Vector3(width * 0.5f, height * 0.5f, 0f);
				rt.localScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
				return;
			}

			float worldHeight = cam.orthographic
				? cam.orthographicSize * 2f
				: 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float scale = height > 0f ? worldHeight / height * m_ScaleFactor : 1f;
			Transform ct = cam.transform;
			rt.rotation = ct.rotation;
			rt.position = ct.position + ct.forward * planeDistance;
			rt.localScale = new Vector3(scale, scale, scale);
		}
		#endregion
	}
}
