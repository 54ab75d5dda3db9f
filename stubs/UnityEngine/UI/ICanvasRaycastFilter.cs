// Stand-in for the Unity engine's UnityEngine.ICanvasRaycastFilter (the engine can't be had here).
namespace UnityEngine
{
	/// <summary> A component that can refuse a UI raycast at a screen point. </summary>
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}
