using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Outline drawn from eight copies of the mesh: the four sides and the four corners, each moved by
/// effectDistance. Thicker and rounder than Unity's four-copy Outline, for titles over busy art.
/// </summary>
public class Outline8 : Shadow
{
	#region Mesh
	/// <summary>
	/// Offsets of the eight copies, in units of effectDistance, drawn in this order behind the graphic.
	/// </summary>
	private static readonly Vector2[] OFFSETS =
	{
		new Vector2( 1f,  1f), new Vector2( 1f, -1f), new Vector2(-1f,  1f), new Vector2(-1f, -1f),
		new Vector2( 1f,  0f), new Vector2(-1f,  0f), new Vector2( 0f,  1f), new Vector2( 0f, -1f),
	};

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		List<UIVertex> verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);

		int neededCapacity = verts.Count * (OFFSETS.Length + 1);
		if (verts.Capacity < neededCapacity)
			verts.Capacity = neededCapacity;

		// Each pass turns the newest copy of the graphic into one outline copy and appends a fresh
		// copy, so the untouched graphic ends up last, over all eight.
		int start = 0;
		int end = verts.Count;
		for (int i = 0; i < OFFSETS.Length; i++)
		{
			ApplyShadowZeroAlloc(verts, effectColor, start, end, effectDistance.x * OFFSETS[i].x, effectDistance.y * OFFSETS[i].y);
			start = end;
			end = verts.Count;
		}

		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}
	#endregion
}
