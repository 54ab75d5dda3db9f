// Stand-in for the Unity engine's UnityEngine.Gizmos (the engine can't be had here): scene-view
// drawing; nothing is rendered.
namespace UnityEngine
{
	/// <summary>
	/// Scene-view gizmo drawing, as the engine's Gizmos. Keeps the colour; draws nothing.
	/// </summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
