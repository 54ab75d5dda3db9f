// Stand-in for the Unity engine's UnityEngine.UIVertex (the engine can't be had here).
namespace UnityEngine
{
	/// <summary> One vertex of a UI mesh. </summary>
	public struct UIVertex
	{
		private static readonly Color32 s_DefaultColor = new Color32(255, 255, 255, 255);
		private static readonly Vector4 s_DefaultTangent = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);

		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector4 uv0;
		public Vector4 uv1;
		public Vector4 uv2;
		public Vector4 uv3;

		/// <summary> A white vertex at the origin facing the viewer. </summary>
		public static UIVertex simpleVert = new UIVertex
		{
			position = Vector3.zero,
			normal = Vector3.back,
			tangent = s_DefaultTangent,
			color = s_DefaultColor,
			uv0 = Vector4.zero,
			uv1 = Vector4.zero,
			uv2 = Vector4.zero,
			uv3 = Vector4.zero
		};
	}
}
