// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState) (the engine
// can't be had here): nothing is drawn and nobody clicks an immediate-mode button.
namespace UnityEngine
{
	/// <summary>
	/// Immediate-mode GUI, as the engine's GUI. Nothing is drawn; Button is never clicked.
	/// </summary>
	public static class GUI
	{
		/// <summary>Draws a button; returns false, as nobody can click it here.</summary>
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }

		/// <summary>Draws a label: nothing is drawn here.</summary>
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	/// <summary>
	/// Look of an immediate-mode GUI element; keeps the values set.
	/// </summary>
	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	/// <summary>
	/// Look of a GUIStyle in one state.
	/// </summary>
	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}
}
