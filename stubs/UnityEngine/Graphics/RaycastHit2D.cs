// Stand-in for the Unity engine's UnityEngine.RaycastHit2D (the engine can't be had here): what a
// 2D ray query found.
namespace UnityEngine
{
	/// <summary>
	/// The result of a 2D ray query; converts to false when nothing was hit.
	/// </summary>
	public struct RaycastHit2D
	{
		#region Constructors

		internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
		{
			this.collider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
			this.fraction = fraction;
		}

		#endregion

		#region Properties

		public Collider2D collider { get; private set; }
		public Vector2 point { get; private set; }
		public Vector2 normal { get; private set; }
		public float distance { get; private set; }

		/// <summary>
		/// The distance as a part of the ray's length.
		/// </summary>
		public float fraction { get; private set; }

		public Transform transform { get { return collider != null ? collider.transform : null; } }

		#endregion

		#region Conversions

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }

		#endregion
	}
}
