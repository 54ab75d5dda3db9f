// Stand-in for the Unity engine's UnityEngine.UI.IMeshModifier (the engine can't be had here).
namespace UnityEngine.UI
{
	/// <summary> A component that changes the mesh its graphic built. </summary>
	public interface IMeshModifier
	{
		void ModifyMesh(VertexHelper verts);
	}
}
