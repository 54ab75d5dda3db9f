using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Round outline: copies of the mesh set on an ellipse whose radii are effectDistance, behind the
/// graphic. Used on item icons (UIItem's outline image) and faded with them by CurveAnimation
/// through effectColor.
/// </summary>
public class CircleOutline : Shadow
{
	#region Settings
	/// <summary>
	/// Number of copies around the circle; at least 4.
	/// </summary>
	[SerializeField]
	private int m_circleCount = 12;

	public int circleCount
	{
		get { return m_circleCount; }
		set
		{
			m_circleCount = Mathf.Max(4, value);
			if (graphic != null)
				graphic.SetVerticesDirty();
		}
	}
	#endregion

	#region Mesh
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		List<UIVertex> verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);

		int count = Mathf.Max(4, m_circleCount);
		int neededCapacity = verts.Count * (count + 1);
		if (verts.Capacity < neededCapacity)
			verts.Capacity = neededCapacity;

		// Copy i sits at angle 2πi/count; e.g. 12 copies every 30 degrees. As in Outline, each pass
		// leaves the unmoved graphic as the last, topmost copy.
		int start = 0;
		int end = verts.Count;
		for (int i = 0; i < count; i++)
		{
			float rad = 2f * Mathf.PI * i / count;
			ApplyShadowZeroAlloc(verts, effectColor, start, end, effectDistance.x * Mathf.Cos(rad), effectDistance.y * Mathf.Sin(rad));
			start = end;
			end = verts.Count;
		}

		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}
	#endregion
}
