/*
 * Lists the cash and friend counts needed to add each market slot, keyed by slot number. It offers
 * a dictionary lookup by slot and a count-based maximum.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_market_add_slot )]
public class CfgMarketAddSlot : DataBase {

	ObscuredInt _slot;
	ObscuredInt _need_cash_cnt;
	ObscuredInt _need_friend_cnt;
	public int slot { get { return _slot; } set { _slot = value; } }
	public int need_cash_cnt { get { return _need_cash_cnt; } set { _need_cash_cnt = value; } }
	public int need_friend_cnt { get { return _need_friend_cnt; } set { _need_friend_cnt = value; } }

	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (slot);
			return key;
		}
	}

	/// <summary>
	/// Returns null when the table is not loaded or has no row for Slot.
	/// </summary>
	public static CfgMarketAddSlot Get(int Slot) {
		CKey ckey = new CKey (Slot);
		Dictionary<CKey, CfgMarketAddSlot> dic = DataManager.GetCfgDictionary<CfgMarketAddSlot> ();
		if (dic == null || !dic.ContainsKey (ckey))
			return null;
		return dic [ckey] as CfgMarketAddSlot;
	}

	/// <summary>
	/// Returns the row count minus one, so a table with five rows returns 4.
	/// </summary>
	public static int GetMaxValue()
	{
		return DataManager.GetCfgDictionary<CfgMarketAddSlot> ().Count - 1;
	}
}
