// Stand-in for the Unity engine's UnityEngine.CircleCollider2D (the engine can't be had here): a
// real circle shape in the object's own space.
namespace UnityEngine
{
	/// <summary>
	/// A circle collider: radius about the offset, carried by the object's transform.
	/// </summary>
	public class CircleCollider2D : Collider2D
	{
		#region Properties

		public float radius { get; set; } = 0.5f;

		#endregion

		#region Methods

		internal override Bounds LocalShapeBounds() { return new Bounds(offset, new Vector3(radius * 2.0f, radius * 2.0f, 0.0f)); }

		/// <summary>
		/// Whether the world point, brought into the object's own space, lies in the circle.
		/// </summary>
		public override bool OverlapPoint(Vector2 point)
		{
			Transform t = transform;
			Vector3 local = t.InverseTransformPoint(new Vector3(point.x, point.y, t.position.z));
			return ((Vector2)local - offset).sqrMagnitude <= radius * radius;
		}

		#endregion
	}
}
