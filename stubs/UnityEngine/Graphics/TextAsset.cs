// Stand-in for the Unity engine's UnityEngine.TextAsset (the engine can't be had here): a text file
// asset keeping its text and bytes.
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A text or binary file asset.
	/// </summary>
	public class TextAsset : Object
	{
		#region Fields

		private readonly byte[] m_Bytes;

		#endregion

		#region Constructors

		/// <summary>
		/// An empty text asset.
		/// </summary>
		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The file's contents read as UTF-8.
		/// </summary>
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }

		/// <summary>
		/// The file's raw contents.
		/// </summary>
		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		#endregion

		#region Object

		public override string ToString() { return text; }

		#endregion
	}
}
