// Stand-in for the Unity engine's UnityEngine.WWW (the engine can't be had here): only the URL
// escaping the project uses, done for real.
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// The engine's old web request class; only its URL escaping is used here.
	/// </summary>
	public class WWW
	{
		/// <summary>
		/// Escapes text for a URL: letters, digits and -_. stay, a space becomes +, every other
		/// byte of its UTF-8 form becomes %XX.
		/// </summary>
		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null)
				return null;
			if (s.Length == 0)
				return string.Empty;
			return WWWForm.UrlEncode(e.GetBytes(s));
		}
	}
}
