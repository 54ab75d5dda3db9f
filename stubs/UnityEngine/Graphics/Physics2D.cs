// Stand-in for the Unity engine's UnityEngine.Physics2D (the engine can't be had here): no
// simulation, but real point and ray queries against the enabled 2D colliders of the active
// objects in the loaded scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// 2D physics queries.
	/// </summary>
	public static class Physics2D
	{
		#region Constants

		/// <summary>
		/// Every layer but "Ignore Raycast".
		/// </summary>
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		#endregion

		#region Methods

		/// <summary>
		/// The enabled colliders of active objects on the layers of layerMask.
		/// </summary>
		private static List<Collider2D> Candidates(int layerMask)
		{
			List<Collider2D> result = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
					result.Add(c);
			return result;
		}

		/// <summary>
		/// Every collider on the point, lowest z first.
		/// </summary>
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			List<Collider2D> found = Candidates(layerMask).FindAll(c => c.OverlapPoint(point));
			found.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
			return found.ToArray();
		}

		/// <summary>
		/// The collider on the point with the lowest z, or null.
		/// </summary>
		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			Collider2D[] found = OverlapPointAll(point, layerMask);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Every collider the ray meets within distance, nearest first (then lowest z). A collider
		/// holding the origin is met at distance 0; a zero direction meets only those.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			Vector2 dir = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Candidates(layerMask))
			{
				if (c.OverlapPoint(origin))
				{
					hits.Add(new RaycastHit2D(c, origin, -dir, 0f, 0f));
					continue;
				}
				if (dir == Vector2.zero)
					continue;
				Vector2 normal;
				float enter;
				if (IntersectBox(c.bounds, origin, dir, out enter, out normal) && enter <= distance)
				{
					float fraction = float.IsInfinity(distance) ? 0f : enter / distance;
					hits.Add(new RaycastHit2D(c, origin + dir * enter, normal, enter, fraction));
				}
			}
			hits.Sort((a, b) =>
			{
				int byDistance = a.distance.CompareTo(b.distance);
				return byDistance != 0 ? byDistance : a.transform.position.z.CompareTo(b.transform.position.z);
			});
			return hits.ToArray();
		}

		/// <summary>
		/// The first collider the ray meets within distance; a false hit when none.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
		}

		/// <summary>
		/// Where a ray starting outside the box enters it in x and y (slab test).
		/// </summary>
		private static bool IntersectBox(Bounds box, Vector2 origin, Vector2 dir, out float enter, out Vector2 normal)
		{
			enter = 0f;
			normal = Vector2.zero;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 min = box.min, max = box.max;
			for (int axis = 0; axis < 2; axis++)
			{
				float o = origin[axis], d = dir[axis];
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < min[axis] || o > max[axis])
						return false;
					continue;
				}
				float t1 = (min[axis] - o) / d;
				float t2 = (max[axis] - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					normal = Vector2.zero;
					normal[axis] = d > 0f ? -1f : 1f;
				}
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
					return false;
			}
			if (tMin < 0f)
				return false;
			enter = tMin;
			return true;
		}

		#endregion
	}
}
