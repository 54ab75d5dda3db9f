// Stand-in for the Unity engine's UnityEngine.RenderMode (the engine can't be had here).
namespace UnityEngine
{
	/// <summary> How a canvas is placed: over the screen, in front of a camera, or in the world. </summary>
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}
}
