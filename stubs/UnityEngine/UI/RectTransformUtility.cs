// Stand-in for the Unity engine's UnityEngine.RectTransformUtility (the engine can't be had here): real
// ray-to-rectangle math over the RectTransform's world placement, with a camera or none (overlay).
namespace UnityEngine
{
	/// <summary> Conversions between screen points and UI rectangles. </summary>
	public static class RectTransformUtility
	{
		#region Screen to rectangle
		/// <summary>
		/// The ray through a screen point: the camera's, or for no camera (screen overlay) a ray along +z
		/// starting 100 units in front of the screen point.
		/// </summary>
		private static void ScreenPointToRay(Camera cam, Vector2 screenPos, out Vector3 origin, out Vector3 direction)
		{
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
				origin = ray.origin;
				direction = ray.direction;
				return;
			}
			origin = new Vector3(screenPos.x, screenPos.y, -100f);
			direction = Vector3.forward;
		}

		/// <summary> Where the ray through a screen point meets the rectangle's plane, in world space. </summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector3.zero;
			Vector3 origin, direction;
			ScreenPointToRay(cam, screenPoint, out origin, out direction);

			Vector3 normal = rect.rotation * Vector3.back;
			Vector3 planePoint = rect.position;
			float denom = Vector3.Dot(direction, normal);
			if (Mathf.Abs(denom) < 1e-6f)
				return false;
			float distance = Vector3.Dot(planePoint - origin, normal) / denom;
			if (distance < 0f)
				return false;
			worldPoint = origin + direction * distance;
			return true;
		}

		/// <summary> A screen point in the rectangle's local space (pivot at the origin). </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 worldPoint;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
				return false;
			Vector3 local = rect.InverseTransformPoint(worldPoint);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		/// <summary> True when a screen point falls inside the rectangle (screen overlay). </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			return RectangleContainsScreenPoint(rect, screenPoint, null);
		}

		/// <summary> True when a screen point, seen through the camera, falls inside the rectangle. </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			if (rect == null)
				return false;
			Vector2 localPoint;
			if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint))
				return false;
			return rect.rect.Contains(localPoint);
		}
		#endregion

		#region World to screen
		/// <summary> A world point on the screen: through the camera, or its x and y for no camera. </summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
				return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 screen = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(screen.x, screen.y);
		}
		#endregion
	}
}
