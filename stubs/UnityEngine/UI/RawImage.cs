// Stand-in for the Unity engine's UnityEngine.UI.RawImage (the engine can't be had here): keeps the
// texture and its UV rectangle.
namespace UnityEngine.UI
{
	/// <summary> A UI image showing a texture. </summary>
	public class RawImage : MaskableGraphic
	{
		private Texture m_Texture;
		private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		/// <summary> The texture shown. </summary>
		public Texture texture
		{
			get { return m_Texture; }
			set
			{
				if (m_Texture == value)
					return;
				m_Texture = value;
				SetVerticesDirty();
				SetMaterialDirty();
			}
		}

		/// <summary> The part of the texture shown, in UV coordinates. </summary>
		public Rect uvRect
		{
			get { return m_UVRect; }
			set
			{
				if (m_UVRect == value)
					return;
				m_UVRect = value;
				SetVerticesDirty();
			}
		}

		/// <summary> Sizes the rectangle to the shown part of the texture. </summary>
		public override void SetNativeSize()
		{
			if (m_Texture == null)
				return;
			int w = Mathf.RoundToInt(m_Texture.width * m_UVRect.width);
			int h = Mathf.RoundToInt(m_Texture.height * m_UVRect.height);
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(w, h);
		}

		/// <summary> A quad over the rectangle with the UV rectangle's coordinates. </summary>
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			Rect r = GetPixelAdjustedRect();
			Color32 color32 = color;
			vh.AddVert(new Vector3(r.xMin, r.yMin), color32, new Vector4(m_UVRect.xMin, m_UVRect.yMin));
			vh.AddVert(new Vector3(r.xMin, r.yMax), color32, new Vector4(m_UVRect.xMin, m_UVRect.yMax));
			vh.AddVert(new Vector3(r.xMax, r.yMax), color32, new Vector4(m_UVRect.xMax, m_UVRect.yMax));
			vh.AddVert(new Vector3(r.xMax, r.yMin), color32, new Vector4(m_UVRect.xMax, m_UVRect.yMin));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}
}
