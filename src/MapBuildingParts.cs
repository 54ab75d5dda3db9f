using UnityEngine;

/// <summary>
/// One extra part of a building's art (a factory part: a wheel, a chimney, a crane), drawn with its
/// own renderers. It follows the building it sits under: MapBuilding hands on its sorting layer
/// and, when its draw order changes, has every part take the building's order again.
/// </summary>
public class MapBuildingParts : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Orders this part draws above (positive) or below (negative) its building.
	/// </summary>
	public int orderOffset = 1;

	private MapBuilding m_MapBuilding = null;
	#endregion

	#region Properties
	/// <summary>
	/// The building this part sits under.
	/// </summary>
	private MapBuilding MapBuilding
	{
		get
		{
			if (null == m_MapBuilding)
			{
				m_MapBuilding = GetComponentInParent<MapBuilding>();
			}
			return m_MapBuilding;
		}
	}
	#endregion

	#region Public Method
	/// <summary>
	/// Puts every renderer of the part on the given sorting layer.
	/// </summary>
	public void SetSortingLayer(string sortingLayerName)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.sortingLayerName = sortingLayerName;
		}
	}

	/// <summary>
	/// Draws the part at its building's order plus orderOffset. Example: a building at 32198 and an
	/// offset of 1 draw the part at 32199.
	/// </summary>
	public void UpdateOrder()
	{
		if (null == MapBuilding)
		{
			return;
		}

		int sortingOrder = MapBuilding.RenderOrder + orderOffset;
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.sortingOrder = sortingOrder;
		}
	}
	#endregion
}
