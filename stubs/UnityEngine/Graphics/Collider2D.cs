// Stand-in for the Unity engine's UnityEngine.Collider2D (the engine can't be had here): no physics
// step runs, but a collider's shape gives real bounds and point tests (used by Physics2D queries).
namespace UnityEngine
{
	/// <summary>
	/// Base of the 2D collider components.
	/// </summary>
	public class Collider2D : Behaviour
	{
		#region Properties

		/// <summary>
		/// Offset of the shape from the object's origin, in its own space.
		/// </summary>
		public Vector2 offset { get; set; }

		public bool isTrigger { get; set; }

		/// <summary>
		/// The world-space box around the shape.
		/// </summary>
		public Bounds bounds { get { return Renderer.TransformBounds(LocalShapeBounds(), transform); } }

		#endregion

		#region Methods

		/// <summary>
		/// The shape's box in the object's own space; an empty one at the offset here.
		/// </summary>
		internal virtual Bounds LocalShapeBounds() { return new Bounds(offset, Vector3.zero); }

		/// <summary>
		/// Whether the world point lies on the shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point) { return false; }

		#endregion
	}
}
