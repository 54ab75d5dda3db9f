// Stand-in for the Unity engine's UnityEngine.QualitySettings (the engine can't be had here): keeps
// the values set; nothing is rendered.
namespace UnityEngine
{
	/// <summary>
	/// Rendering quality settings, as the engine's QualitySettings.
	/// </summary>
	public static class QualitySettings
	{
		/// <summary>Vertical blanks to wait between frames (0 = off).</summary>
		public static int vSyncCount { get; set; } = 1;
	}
}
