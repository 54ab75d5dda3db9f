/*
 * Holds one row of the dock-upgrade config table, identified by the pair of type and extend_cnt.
 * Each value sits in an ObscuredInt from the anti-cheat library and is converted to and from int
 * on every get and set. Get scans the loaded row list for a matching pair.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table=ECfgType.t_cfg_dock_upgrade)]

public class CfgDockUpgrade : DataBase
{
	private ObscuredInt _type;
	public int type { get{ return (int)_type;} set{ _type = (ObscuredInt)value;}}
	private ObscuredInt _extend_cnt;
	public int extend_cnt { get{ return (int)_extend_cnt;} set{ _extend_cnt = (ObscuredInt)value;}}
	private ObscuredInt _open_lv;
	public int open_lv { get{ return (int)_open_lv;} set{ _open_lv = (ObscuredInt)value;}}
	private ObscuredInt _money_type;
	public int money_type { get{ return (int)_money_type;} set{ _money_type = (ObscuredInt)value;}}
	private ObscuredInt _price;
	public int price { get{ return (int)_price;} set{ _price = (ObscuredInt)value;}}

	public override CKey Key
	{
		// Key is built from type and extend_cnt on the first read and then cached in the inherited
		// key field. Changing either value after that first read leaves the key on the old pair.
		get {
			if (key == null) {
				key = new CKey(type,extend_cnt);
			}
			return key;
		}
	}

	public static CfgDockUpgrade Get(int type,int extend_cnt)
	{
		List<CfgDockUpgrade> cfgList = DataManager.GetCfgList<CfgDockUpgrade>(false);
		if(cfgList == null || cfgList.Count == 0)
			return null;
		// This is a linear scan: List.Find returns the first row matching both values, or null
		// when none does.
		CfgDockUpgrade cfg = cfgList.Find(item=> {
				return ( item.type == type && item.extend_cnt == extend_cnt);
			});
		return cfg;
	}
}
