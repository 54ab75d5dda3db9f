// Stand-in for the Unity engine's UnityEngine.CanvasRenderer (the engine can't be had here): renders
// nothing, keeps the tint and alpha that cross-fades set.
namespace UnityEngine
{
	/// <summary> The renderer of one UI graphic. </summary>
	public class CanvasRenderer : Component
	{
		private Color m_Color = Color.white;

		/// <summary> Tint multiplied into the graphic's colour (cross-fades set it). </summary>
		public Color GetColor() { return m_Color; }
		public void SetColor(Color color) { m_Color = color; }

		/// <summary> Alpha of the tint. </summary>
		public float GetAlpha() { return m_Color.a; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }

		/// <summary> Whether the graphic is culled (by a RectMask2D). </summary>
		public bool cull { get; set; }

		/// <summary> Whether a fully transparent mesh is skipped. </summary>
		public bool cullTransparentMesh { get; set; }

		/// <summary> Number of vertices of the last mesh the graphic built. </summary>
		internal int vertexCount;

		/// <summary> Forgets the mesh. </summary>
		public void Clear() { vertexCount = 0; }
	}
}
