// Stand-in for the Unity engine's UnityEngine.UI.BaseMeshEffect, Shadow and Outline (the engine can't be
// had here): real mesh effects over the graphic's VertexHelper, run when the graphic builds its mesh.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary> Base of the components that change their graphic's mesh. </summary>
	public abstract class BaseMeshEffect : EventSystems.UIBehaviour, IMeshModifier
	{
		/// <summary> The graphic on the same object. </summary>
		protected Graphic graphic { get { return GetComponent<Graphic>(); } }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (graphic != null)
				graphic.SetVerticesDirty();
		}

		protected override void OnDisable()
		{
			if (graphic != null)
				graphic.SetVerticesDirty();
			base.OnDisable();
		}

		/// <summary> Changes the mesh the graphic built. </summary>
		public abstract void ModifyMesh(VertexHelper vh);
	}

	/// <summary> Adds an offset, tinted copy of the mesh behind it. </summary>
	public class Shadow : BaseMeshEffect
	{
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		private bool m_UseGraphicAlpha = true;

		private const float kMaxEffectDistance = 600f;

		#region Settings
		public Color effectColor
		{
			get { return m_EffectColor; }
			set
			{
				m_EffectColor = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		/// <summary> The copy's offset, each axis kept within ±600. </summary>
		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set
			{
				value.x = Mathf.Clamp(value.x, -kMaxEffectDistance, kMaxEffectDistance);
				value.y = Mathf.Clamp(value.y, -kMaxEffectDistance, kMaxEffectDistance);
				if (m_EffectDistance == value)
					return;
				m_EffectDistance = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		/// <summary> Whether the copy's alpha is multiplied by the graphic's. </summary>
		public bool useGraphicAlpha
		{
			get { return m_UseGraphicAlpha; }
			set
			{
				m_UseGraphicAlpha = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}
		#endregion

		#region Mesh
		/// <summary>
		/// Copies verts[start..end) to the end of the list and moves the originals by (x, y) in the given
		/// colour, so the moved copy draws first and the graphic over it.
		/// </summary>
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			int neededCapacity = verts.Count + end - start;
			if (verts.Capacity < neededCapacity)
				verts.Capacity = neededCapacity;

			for (int i = start; i < end; ++i)
			{
				UIVertex vt = verts[i];
				verts.Add(vt);

				Vector3 v = vt.position;
				v.x += x;
				v.y += y;
				vt.position = v;
				Color32 newColor = color;
				if (m_UseGraphicAlpha)
					newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
				vt.color = newColor;
				verts[i] = vt;
			}
		}

		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			ApplyShadowZeroAlloc(verts, color, start, end, x, y);
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			List<UIVertex> output = new List<UIVertex>();
			vh.GetUIVertexStream(output);
			ApplyShadow(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
		#endregion
	}

	/// <summary> Adds four offset, tinted copies of the mesh: an outline. </summary>
	public class Outline : Shadow
	{
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);

			int neededCapacity = verts.Count * 5;
			if (verts.Capacity < neededCapacity)
				verts.Capacity = neededCapacity;

			int start = 0;
			int end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);

			start = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
