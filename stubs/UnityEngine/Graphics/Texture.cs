// Stand-in for the Unity engine's UnityEngine.Texture (the engine can't be had here): an image's
// size, with no pixels drawn.
namespace UnityEngine
{
	/// <summary>
	/// Base of the texture assets.
	/// </summary>
	public class Texture : Object
	{
		#region Fields

		private int m_Width;
		private int m_Height;

		#endregion

		#region Constructors

		protected Texture()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Width in pixels.
		/// </summary>
		public virtual int width { get { return m_Width; } set { m_Width = value; } }

		/// <summary>
		/// Height in pixels.
		/// </summary>
		public virtual int height { get { return m_Height; } set { m_Height = value; } }

		#endregion
	}
}
