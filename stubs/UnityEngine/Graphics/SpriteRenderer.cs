// Stand-in for the Unity engine's UnityEngine.SpriteRenderer (the engine can't be had here):
// nothing is drawn; it keeps the sprite and its draw settings, and its bounds are the sprite's.
namespace UnityEngine
{
	/// <summary>
	/// Draws a sprite in the scene.
	/// </summary>
	public class SpriteRenderer : Renderer
	{
		#region Constructors

		public SpriteRenderer()
		{
			sharedMaterial = Material.SpritesDefault;
		}

		#endregion

		#region Properties

		public Sprite sprite { get; set; }

		/// <summary>
		/// Tint of the sprite; white unless set.
		/// </summary>
		public Color color { get; set; } = Color.white;

		public bool flipX { get; set; }
		public bool flipY { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// The sprite's bounds, mirrored by flipX/flipY; empty without a sprite.
		/// </summary>
		protected override Bounds DrawnLocalBounds()
		{
			if (sprite == null)
				return new Bounds(Vector3.zero, Vector3.zero);
			Bounds b = sprite.bounds;
			Vector3 c = b.center;
			if (flipX)
				c.x = -c.x;
			if (flipY)
				c.y = -c.y;
			b.center = c;
			return b;
		}

		#endregion
	}
}
