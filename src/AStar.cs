using System.Collections.Generic;

/// <summary>
/// A* path search over the map's tiles. Steps go to the four neighbours of a tile (MapTile.NearTiles)
/// that can be walked on (MapTile.IsMovable), each costing the tile's Cost; the estimate is the
/// tile distance times the cheapest step, so the path found is the cheapest one.
/// </summary>
public class AStar
{
	#region Node
	/// <summary> Search state of one tile. </summary>
	private class Node
	{
		public MapTile tile;
		public Node parent;
		public int g;
		public int f;
		public bool closed;
	}
	#endregion

	#region Variable
	private static AStar g_instance = null;

	/// <summary> The cheapest step any tile costs (a road), which keeps the estimate admissible. </summary>
	private const int MIN_STEP_COST = 10;
	#endregion

	#region Properties
	public static AStar Instance
	{
		get
		{
			if (null == g_instance)
			{
				g_instance = new AStar();
			}
			return g_instance;
		}
	}
	#endregion

	#region Search
	/// <summary>
	/// Fills path with the tiles from the one after startTile up to endTile, in walking order, so
	/// path[0] is the next tile to step on. path is left empty when endTile can't be reached, isn't
	/// walkable, or is startTile itself.
	/// </summary>
	public void StarStart(MapTile startTile, MapTile endTile, ref List<MapTile> path)
	{
		if (null == path)
		{
			path = new List<MapTile>();
		}
		path.Clear();

		if (null == startTile || null == endTile || startTile == endTile || !endTile.IsMovable)
			return;

		Dictionary<MapTile, Node> dtNode = new Dictionary<MapTile, Node>();
		List<Node> ltOpen = new List<Node>();

		Node start = new Node { tile = startTile, g = 0, f = Estimate(startTile, endTile) };
		dtNode.Add(startTile, start);
		ltOpen.Add(start);

		while (ltOpen.Count > 0)
		{
			// The open node with the lowest f; ties go to the one found first.
			int best = 0;
			for (int i = 1; i < ltOpen.Count; i++)
			{
				if (ltOpen[i].f < ltOpen[best].f)
				{
					best = i;
				}
			}

			Node current = ltOpen[best];
			ltOpen.RemoveAt(best);
			current.closed = true;

			if (current.tile == endTile)
			{
				for (Node node = current; node.parent != null; node = node.parent)
				{
					path.Add(node.tile);
				}
				path.Reverse();
				return;
			}

			List<MapTile> nearTiles = current.tile.NearTiles;
			for (int i = 0; i < nearTiles.Count; i++)
			{
				MapTile next = nearTiles[i];
				if (null == next || !next.IsMovable)
					continue;

				int g = current.g + next.Cost;

				Node node;
				if (dtNode.TryGetValue(next, out node))
				{
					if (node.closed || g >= node.g)
						continue;

					node.parent = current;
					node.g = g;
					node.f = g + Estimate(next, endTile);
					continue;
				}

				node = new Node { tile = next, parent = current, g = g, f = g + Estimate(next, endTile) };
				dtNode.Add(next, node);
				ltOpen.Add(node);
			}
		}
	}

	private static int Estimate(MapTile from, MapTile to)
	{
		return (System.Math.Abs(from.X - to.X) + System.Math.Abs(from.Y - to.Y)) * MIN_STEP_COST;
	}
	#endregion
}
