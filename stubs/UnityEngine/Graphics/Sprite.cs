// Stand-in for the Unity engine's UnityEngine.Sprite (the engine can't be had here): a part of a
// texture with its pivot and scale, and the real bounds they give.
namespace UnityEngine
{
	/// <summary>
	/// A 2D image: a rectangle of a texture, placed about a pivot.
	/// </summary>
	public sealed class Sprite : Object
	{
		#region Constructors

		private Sprite()
		{
			pixelsPerUnit = 100f;
		}

		#endregion

		#region Properties

		public Texture2D texture { get; private set; }

		/// <summary>
		/// The sprite's rectangle on its texture, in pixels.
		/// </summary>
		public Rect rect { get; private set; }

		/// <summary>
		/// The rectangle on the texture that holds the sprite (the same as rect: nothing is packed).
		/// </summary>
		public Rect textureRect { get { return rect; } }

		/// <summary>
		/// The pivot in pixels from the rectangle's bottom-left corner.
		/// </summary>
		public Vector2 pivot { get; private set; }

		public float pixelsPerUnit { get; private set; }

		/// <summary>
		/// The box the sprite covers in its own space, in world units: the rectangle's size over
		/// pixelsPerUnit, placed so that the pivot is at the origin.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
				return new Bounds(center, size);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// A sprite of the rect of the texture; pivot is relative to the rect (0 to 1 on each axis).
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
			return sprite;
		}

		#endregion
	}
}
