// Stand-in for the Unity engine's UnityEngine.Camera (the engine can't be had here): no rendering,
// but the real screen/viewport/world conversions of an orthographic (or perspective) camera,
// from Screen.width/height and the camera's transform.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A camera component: its projection settings and the point conversions they give.
	/// </summary>
	public class Camera : Behaviour
	{
		#region Fields

		private float m_OrthographicSize = 5f;
		private float m_FieldOfView = 60f;
		private float m_Aspect = -1f;
		private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		#endregion

		#region Static

		/// <summary>
		/// The first enabled camera on an active object tagged "MainCamera", or null.
		/// </summary>
		public static Camera main
		{
			get
			{
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				if (tagged == null)
					return null;
				foreach (GameObject go in tagged)
				{
					if (go == null || !go.activeInHierarchy)
						continue;
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Whether the camera is orthographic (false: perspective, as the engine's default).
		/// </summary>
		public bool orthographic { get; set; }

		/// <summary>
		/// Kept for the code that sets them; nothing is drawn here.
		/// </summary>
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public float depth { get; set; }

		/// <summary>
		/// Half of the visible height in world units, for an orthographic camera.
		/// </summary>
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		/// <summary>
		/// Vertical field of view in degrees, for a perspective camera.
		/// </summary>
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

		/// <summary>
		/// Distance of the near plane in front of the camera, where screen rays start.
		/// </summary>
		public float nearClipPlane { get; set; } = 0.3f;

		/// <summary>
		/// Width over height of the camera's pixel area, unless set; ResetAspect goes back to that.
		/// </summary>
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
					return m_Aspect;
				float h = pixelRect.height;
				return h > 0f ? pixelRect.width / h : 1f;
			}
			set { m_Aspect = value; }
		}

		/// <summary>
		/// The part of the screen the camera draws to, in viewport units (0 to 1).
		/// </summary>
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		/// <summary>
		/// The part of the screen the camera draws to, in pixels.
		/// </summary>
		public Rect pixelRect
		{
			get
			{
				float w = Screen.width, h = Screen.height;
				return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		#endregion

		#region Methods

		public void ResetAspect() { m_Aspect = -1f; }

		/// <summary>
		/// Half the visible width and height at distance depth in front of the camera.
		/// </summary>
		private Vector2 HalfExtents(float distance)
		{
			float halfHeight = orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		/// <summary>
		/// Viewport point (0 to 1 across the camera's area; z = distance in front of the camera)
		/// of a world point.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			Vector2 half = HalfExtents(local.z);
			float vx = half.x != 0f ? (local.x / half.x + 1f) * 0.5f : 0.5f;
			float vy = half.y != 0f ? (local.y / half.y + 1f) * 0.5f : 0.5f;
			return new Vector3(vx, vy, local.z);
		}

		/// <summary>
		/// World point at a viewport point; z is the distance in front of the camera.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			Vector2 half = HalfExtents(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
			return t.position + t.rotation * local;
		}

		/// <summary>
		/// Screen point in pixels (z = distance in front of the camera) of a world point.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		/// <summary>
		/// World point at a screen point in pixels; z is the distance in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			return new Vector3(
				pr.width != 0f ? (position.x - pr.x) / pr.width : 0f,
				pr.height != 0f ? (position.y - pr.y) / pr.height : 0f,
				position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
		}

		/// <summary>
		/// The ray from the near plane through a screen point: along the camera's forward for an
		/// orthographic camera, away from the camera's position for a perspective one.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Transform t = transform;
			Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			Vector3 direction = orthographic ? t.rotation * Vector3.forward : origin - t.position;
			return new Ray(origin, direction);
		}

		#endregion
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}
}
