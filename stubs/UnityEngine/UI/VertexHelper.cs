// Stand-in for the Unity engine's UnityEngine.UI.VertexHelper (the engine can't be had here): the real
// vertex and index lists that a graphic fills and mesh effects modify.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary> Builds a UI mesh: vertex streams plus triangle indices. </summary>
	public class VertexHelper : IDisposable
	{
		private readonly List<Vector3> m_Positions = new List<Vector3>();
		private readonly List<Color32> m_Colors = new List<Color32>();
		private readonly List<Vector4> m_Uv0S = new List<Vector4>();
		private readonly List<Vector4> m_Uv1S = new List<Vector4>();
		private readonly List<Vector4> m_Uv2S = new List<Vector4>();
		private readonly List<Vector4> m_Uv3S = new List<Vector4>();
		private readonly List<Vector3> m_Normals = new List<Vector3>();
		private readonly List<Vector4> m_Tangents = new List<Vector4>();
		private readonly List<int> m_Indices = new List<int>();

		private static readonly Vector4 s_DefaultTangent = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
		private static readonly Vector3 s_DefaultNormal = Vector3.back;

		#region Lists
		/// <summary> Empties the mesh. </summary>
		public void Clear()
		{
			m_Positions.Clear();
			m_Colors.Clear();
			m_Uv0S.Clear();
			m_Uv1S.Clear();
			m_Uv2S.Clear();
			m_Uv3S.Clear();
			m_Normals.Clear();
			m_Tangents.Clear();
			m_Indices.Clear();
		}

		/// <summary> Number of vertices. </summary>
		public int currentVertCount { get { return m_Positions.Count; } }

		/// <summary> Number of triangle indices. </summary>
		public int currentIndexCount { get { return m_Indices.Count; } }

		public void Dispose()
		{
			Clear();
		}
		#endregion

		#region Vertices
		/// <summary> Reads vertex i into the given vertex. </summary>
		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex.position = m_Positions[i];
			vertex.color = m_Colors[i];
			vertex.uv0 = m_Uv0S[i];
			vertex.uv1 = m_Uv1S[i];
			vertex.uv2 = m_Uv2S[i];
			vertex.uv3 = m_Uv3S[i];
			vertex.normal = m_Normals[i];
			vertex.tangent = m_Tangents[i];
		}

		/// <summary> Writes the given vertex over vertex i. </summary>
		public void SetUIVertex(UIVertex vertex, int i)
		{
			m_Positions[i] = vertex.position;
			m_Colors[i] = vertex.color;
			m_Uv0S[i] = vertex.uv0;
			m_Uv1S[i] = vertex.uv1;
			m_Uv2S[i] = vertex.uv2;
			m_Uv3S[i] = vertex.uv3;
			m_Normals[i] = vertex.normal;
			m_Tangents[i] = vertex.tangent;
		}

		public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector4 uv2, Vector4 uv3, Vector3 normal, Vector4 tangent)
		{
			m_Positions.Add(position);
			m_Colors.Add(color);
			m_Uv0S.Add(uv0);
			m_Uv1S.Add(uv1);
			m_Uv2S.Add(uv2);
			m_Uv3S.Add(uv3);
			m_Normals.Add(normal);
			m_Tangents.Add(tangent);
		}

		public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector3 normal, Vector4 tangent)
		{
			AddVert(position, color, uv0, uv1, Vector4.zero, Vector4.zero, normal, tangent);
		}

		public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
		{
			AddVert(position, color, uv0, Vector4.zero, s_DefaultNormal, s_DefaultTangent);
		}

		public void AddVert(UIVertex v)
		{
			AddVert(v.position, v.color, v.uv0, v.uv1, v.uv2, v.uv3, v.normal, v.tangent);
		}
		#endregion

		#region Triangles
		/// <summary> Adds a triangle over three existing vertices. </summary>
		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			m_Indices.Add(idx0);
			m_Indices.Add(idx1);
			m_Indices.Add(idx2);
		}

		/// <summary> Adds four vertices and the two triangles of their quad. </summary>
		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int startIndex = currentVertCount;
			for (int i = 0; i < 4; i++)
				AddVert(verts[i]);
			AddTriangle(startIndex, startIndex + 1, startIndex + 2);
			AddTriangle(startIndex + 2, startIndex + 3, startIndex);
		}

		/// <summary> Adds vertices with their own indices (relative to the added vertices). </summary>
		public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
		{
			int startIndex = currentVertCount;
			if (verts != null)
			{
				for (int i = 0; i < verts.Count; i++)
					AddVert(verts[i]);
			}
			if (indices != null)
			{
				for (int i = 0; i < indices.Count; i++)
					m_Indices.Add(indices[i] + startIndex);
			}
		}

		/// <summary> Replaces the mesh's content with a list of triangles, three vertices each. </summary>
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			if (verts == null)
				return;
			int startIndex = currentVertCount;
			for (int i = 0; i < verts.Count; i++)
			{
				AddVert(verts[i]);
				m_Indices.Add(startIndex + i);
			}
		}

		/// <summary> Writes the mesh out as a list of triangles, three vertices each. </summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			if (stream == null)
				return;
			stream.Clear();
			for (int i = 0; i < m_Indices.Count; i++)
			{
				UIVertex v = new UIVertex();
				PopulateUIVertex(ref v, m_Indices[i]);
				stream.Add(v);
			}
		}
		#endregion
	}
}
