// Stand-in for the Unity engine's UnityEngine.BoxCollider2D (the engine can't be had here): a real
// box shape in the object's own space.
namespace UnityEngine
{
	/// <summary>
	/// A rectangle collider: size about the offset, carried by the object's transform.
	/// </summary>
	public class BoxCollider2D : Collider2D
	{
		#region Properties

		/// <summary>
		/// Width and height in the object's own space; 1 by 1 unless set.
		/// </summary>
		public Vector2 size { get; set; } = Vector2.one;

		#endregion

		#region Methods

		internal override Bounds LocalShapeBounds() { return new Bounds(offset, size); }

		/// <summary>
		/// Whether the world point, brought into the object's own space, lies in the box.
		/// </summary>
		public override bool OverlapPoint(Vector2 point)
		{
			Transform t = transform;
			Vector3 local = t.InverseTransformPoint(new Vector3(point.x, point.y, t.position.z));
			Vector2 half = size * 0.5f;
			return Mathf.Abs(local.x - offset.x) <= Mathf.Abs(half.x) && Mathf.Abs(local.y - offset.y) <= Mathf.Abs(half.y);
		}

		#endregion
	}
}
