/*
 * Describes one player-level row keyed by lv, with its experience figure, reward, and per-level
 * limits on deliveries, quests, bank, merchants, action tickets and monsters. Each value is held
 * as an ObscuredInt and read through an int property that converts implicitly. Get scans the
 * loaded list for a matching lv, and LevelUpTotalExp reads exp from that row.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_lv )]
public class CfgLv : DataBase {

	ObscuredInt _lv;
	ObscuredInt _exp;
	ObscuredInt _reward_type;
	ObscuredInt _reward_cnt;
	ObscuredInt _delivery_cnt;
	ObscuredInt _delivery_item_cnt;
	ObscuredInt _delivery_delay;
	ObscuredInt _delivery_cooltime;
	ObscuredInt _quest_cnt;
	ObscuredInt _max_bank;
	ObscuredInt _merchant_cnt;
	ObscuredInt _summon_package_cnt;
	ObscuredInt _respawn_spot;
	ObscuredInt _max_action_ticket;
	ObscuredInt _daily_evaluation_price;
	ObscuredInt _daily_reward_value;
	ObscuredInt _max_monster;

	public int lv { get { return _lv; } set { _lv = value; } }
	public int exp { get { return _exp; } set { _exp = value; } }
	public int reward_type { get { return _reward_type; } set { _reward_type = value; } }
	public int reward_cnt { get { return _reward_cnt ; } set { _reward_cnt = value; } }
	public int delivery_cnt { get { return _delivery_cnt; } set { _delivery_cnt = value; } }
	public int delivery_item_cnt { get { return _delivery_item_cnt; } set { _delivery_item_cnt = value; } }
	public int delivery_delay { get { return _delivery_delay; } set { _delivery_delay = value; } }
	public int delivery_cooltime { get { return _delivery_cooltime; } set { _delivery_cooltime = value; } }
	public int quest_cnt { get { return _quest_cnt; } set { _quest_cnt = value; } }
	public int max_bank { get { return _max_bank; } set { _max_bank = value; } }
	public int merchant_cnt { get { return _merchant_cnt; } set { _merchant_cnt = value; } }
	public int summon_package_cnt { get { return _summon_package_cnt; } set { _summon_package_cnt = value; } }
	public int respawn_spot { get { return _respawn_spot; } set { _respawn_spot = value; } }
	public int max_action_ticket { get { return _max_action_ticket; } set { _max_action_ticket = value; } }
	public int daily_evaluation_price { get { return _daily_evaluation_price; } set { _daily_evaluation_price = value; } }
	public int daily_reward_value { get { return _daily_reward_value ; } set { _daily_reward_value = value; } }
	public int max_monster { get { return _max_monster; } set { _max_monster = value; } }

	/// <summary>
	/// Cached after the first read, so later changes to lv leave the key as it was.
	/// </summary>
	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (lv);
			return key;
		}
	}

	/// <summary>
	/// Linear search with List.Find that returns the first row whose lv equals level. It returns
	/// null when the list is missing, empty or has no such row.
	/// </summary>
	public static CfgLv Get(int level) {
		List<CfgLv> list = DataManager.GetCfgList<CfgLv> ();
		CfgLv cfg = null;
		if (list != null && list.Count > 0)
			cfg = list.Find (item => item.lv == level);
		return cfg;
	}

	/// <summary>
	/// Returns the exp field of the row for level, or 0 when Get finds nothing, so callers can't
	/// tell an unknown level from a stored zero.
	/// </summary>
	public static int LevelUpTotalExp(int level) {
		CfgLv cfg = Get (level);
		return cfg == null ? 0 : cfg.exp;
	}

}
