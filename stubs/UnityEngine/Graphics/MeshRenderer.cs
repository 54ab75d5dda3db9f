// Stand-in for the Unity engine's UnityEngine.MeshRenderer (the engine can't be had here): a
// renderer with no mesh to draw; its bounds are what localBounds is set to.
namespace UnityEngine
{
	/// <summary>
	/// The renderer of a mesh (as Spine's skeletons use).
	/// </summary>
	public class MeshRenderer : Renderer
	{
	}
}
