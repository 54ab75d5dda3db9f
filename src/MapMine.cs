/// <summary>
/// Mine: each slot digs one ore (BuildingInfo.qu, one product a slot, started from UIMineSlot).
/// Once the mine's own construction is done, every finished ore shows as a map item to collect,
/// and the mine animates while any slot is still digging.
/// </summary>
public class MapMine : MapBuilding
{
	#region Variables
	bool m_bActionState;
	#endregion

	#region Override Method
	public override void OnUpdate()
	{
		// While the mine itself is being built, the base update handles it and the slots are not
		// checked.
		if (BuildingInfo.et > 0)
		{
			base.OnUpdate();
			return;
		}

		Product product = null;

		// "action" plays while any slot is digging. Every finished ore asks for its map item on each
		// update.
		m_bActionState = false;

		for (int n = 0; n < BuildingInfo.qu.Count; n++)
		{
			product = BuildingInfo.qu[n];

			// An empty slot is neither digging nor finished.
			if (product.IsEmpty)
				continue;

			if (product.IsComplete)
				AddMapUIItem(product.pNo);
			else
				m_bActionState = true;
		}

		PlayAnimation(m_bActionState ? "action" : "idle");
	}

	/// <summary>
	/// The item icon stays while another finished ore with the same pNo is still in a slot.
	/// UIMineSlot takes the collected ore out of the queue before calling this.
	/// </summary>
	public override void RemoveMapUIItem(Product product)
	{
		for (int n = 0; n < BuildingInfo.qu.Count; n++)
		{
			if (product == BuildingInfo.qu[n]) continue;
			if (product.pNo == BuildingInfo.qu[n].pNo && BuildingInfo.qu[n].IsComplete) return;
		}

		if (BuildingInfo.qu.Count == 0)
			PlayAnimation("idle");

		base.RemoveMapUIItem(product);
	}
	#endregion
}
