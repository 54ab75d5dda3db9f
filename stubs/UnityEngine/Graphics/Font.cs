// Stand-in for the Unity engine's UnityEngine.Font (the engine can't be had here): a named font asset
// with no glyphs.
namespace UnityEngine
{
	/// <summary>
	/// A font asset.
	/// </summary>
	public sealed class Font : Object
	{
		#region Constructors

		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		#endregion
	}
}
