/*
 * Holds the per-level dragon config row keyed by level. Each value is kept in an ObscuredInt and
 * converted on access, and Get returns the row for one level.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_dragon_lv)]

public class CfgDragonLv : DataBase
{
	private ObscuredInt _lv;
	public int lv { get{ return (int)_lv;} set{ _lv = (ObscuredInt)value;}}
	private ObscuredInt _soul;
	public int soul { get{ return (int)_soul;} set{ _soul = (ObscuredInt)value;}}
	private ObscuredInt _coin;
	public int coin { get{ return (int)_coin;} set{ _coin = (ObscuredInt)value;}}
	private ObscuredInt _up_stat;
	public int up_stat { get{ return (int)_up_stat;} set{ _up_stat = (ObscuredInt)value;}}
	private ObscuredInt _decrease_air_time;
	public int decrease_air_time { get{ return (int)_decrease_air_time;} set{ _decrease_air_time = (ObscuredInt)value;}}
	private ObscuredInt _increase_get_treasure;
	public int increase_get_treasure { get{ return (int)_increase_get_treasure;} set{ _increase_get_treasure = (ObscuredInt)value;}}

	public override CKey Key
	{
		get {
			if (key == null) {
				key = new CKey(lv);
			}
			return key;
		}
	}

	/// <summary>
	/// Returns null both when the table is not loaded and when the level has no row. For example,
	/// if levels 1 to N are configured, asking for N+1 gives null, so callers that look ahead a
	/// level should check the result.
	/// </summary>
	public static CfgDragonLv Get(int lv)
	{
		CKey key = new CKey(lv);
		var list = DataManager.GetCfgDictionary<CfgDragonLv>(false);
		if(list == null || !list.ContainsKey(key))
			return null;

		return list[key];
	}
}
